using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.REX.Common;

namespace REX.Common
{
    /// <summary>
    /// Расширенные методы REXController
    /// </summary>
    internal static class REXController
    {
        /// <summary>
        /// A single cached instance shared by every context; it stays null after a failed load, so
        /// loading is tried again on the next call.
        /// </summary>
        private static IREXLocalCommon localCommon;

        /// <summary>
        /// Устанавливает строку контекста, в которой происходит вызов
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="Name">The name.</param>
        public static void SetRunContext(ref REXContext Context, string Name)
        {
            // The key is checked first so an existing entry is overwritten in place and Add is
            // only used for a new key; the same pattern is used by every setter below.
            if (Context.Extension.References.ContainsKey("REX_RunContext"))
            {
                Context.Extension.References["REX_RunContext"] = Name;
            }
            else
            {
                Context.Extension.References.Add("REX_RunContext", Name);
            }
        }

        /// <summary>
        /// Устанавливает строку контекста, в которой происходит вызов API
        /// </summary>
        /// <param name="Context">The context.</param>
        public static void SetAPIRunContext(ref REXContext Context)
        {
            if (Context.Extension.References.ContainsKey("REX_RunContext"))
            {
                // The API run context is the product type name rather than a caller-supplied
                // string.
                Context.Extension.References["REX_RunContext"] = Context.Product.Type.ToString();
            }
            else
            {
                Context.Extension.References.Add("REX_RunContext", Context.Product.Type.ToString());
            }
        }

        /// <summary>
        /// Возвращает путь к каталогу с шаблонами
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetTemplatePath(ref REXContext Context)
        {
            // An unset template path gives an empty string, not null.
            if (Context.Extension.References.ContainsKey("REX_TemplatePath"))
            {
                return (string)Context.Extension.References["REX_TemplatePath"];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Устанавливает окно, к которому будут привязываться создаваемые окна расширения
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ParentWindow">The parent window.</param>
        public static void SetParent(REXContext Context, IWin32Window ParentWindow)
        {
            // Both SetParent overloads write the same key, so the stored value may be an
            // IWin32Window or an IntPtr, whichever was set last; readers must accept either.
            if (Context.Extension.References.ContainsKey("REX_Parent"))
            {
                Context.Extension.References["REX_Parent"] = ParentWindow;
            }
            else
            {
                Context.Extension.References.Add("REX_Parent", ParentWindow);
            }
        }

        /// <summary>
        /// Устанавливает окно, к которому будут привязываться создаваемые и текущие окна расширения
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ParentWindow">The parent window.</param>
        public static void SetParentCurrent(REXContext Context, IWin32Window ParentWindow)
        {
            // Kept under its own key, separate from REX_Parent, so both parents can be set
            // independently.
            if (Context.Extension.References.ContainsKey("REX_ParentCurrent"))
            {
                Context.Extension.References["REX_ParentCurrent"] = ParentWindow;
            }
            else
            {
                Context.Extension.References.Add("REX_ParentCurrent", ParentWindow);
            }
        }

        /// <summary>
        /// Устанавливает окно, к которому будут привязываться создаваемые окна расширения
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ParentWindow">The parent window.</param>
        public static void SetParent(REXContext Context, System.IntPtr ParentWindow)
        {
            if (Context.Extension.References.ContainsKey("REX_Parent"))
            {
                Context.Extension.References["REX_Parent"] = ParentWindow;
            }
            else
            {
                Context.Extension.References.Add("REX_Parent", ParentWindow);
            }
        }

        /// <summary>
        /// Устанавливает окно, к которому будут привязываться создаваемые и текущие окна расширения
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ParentWindow">The parent window.</param>
        public static void SetParentCurrent(REXContext Context, System.IntPtr ParentWindow)
        {
            if (Context.Extension.References.ContainsKey("REX_ParentCurrent"))
            {
                Context.Extension.References["REX_ParentCurrent"] = ParentWindow;
            }
            else
            {
                Context.Extension.References.Add("REX_ParentCurrent", ParentWindow);
            }
        }

        /// <summary>
        /// Устанавливает путь к каталогу с шаблонами
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="TemplatePath">The template path.</param>
        public static void SetTemplatePath(ref REXContext Context, string TemplatePath)
        {
            if (Context.Extension.References.ContainsKey("REX_TemplatePath"))
            {
                Context.Extension.References["REX_TemplatePath"] = TemplatePath;
            }
            else
            {
                Context.Extension.References.Add("REX_TemplatePath", TemplatePath);
            }
        }

        /// <summary>
        /// Возвращает имя продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetProductName(ref REXContext Context)
        {
            // Falls back to the product type name when the name is missing or stored as an empty
            // string.
            string ReturnData = "";
            if (Context.Product.Data.ContainsKey("REX_ProductName"))
            {
                ReturnData = Context.Product.Data["REX_ProductName"];
            }
            if (ReturnData == "")
            {
                ReturnData = Context.Product.Type.ToString();
            }
            return ReturnData;
        }

        /// <summary>
        /// Устанавливает имя продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ProductName">Name of the product.</param>
        public static void SetProductName(ref REXContext Context, string ProductName)
        {
            if (Context.Product.Data.ContainsKey("REX_ProductName"))
            {
                Context.Product.Data["REX_ProductName"] = ProductName;
            }
            else
            {
                Context.Product.Data.Add("REX_ProductName", ProductName);
            }
        }

        /// <summary>
        /// Возвращает имя поддуктса
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetProductSubName(ref REXContext Context)
        {
            // An unset sub-name gives an empty string; GetProductData and SetProductData treat
            // that as "no sub-name".
            if (Context.Product.Data.ContainsKey("REX_ProductSubName"))
            {
                return Context.Product.Data["REX_ProductSubName"];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Устанавливает имя поддуктса
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ProductSubName">Name of the product sub.</param>
        public static void SetProductSubName(ref REXContext Context, string ProductSubName)
        {
            if (Context.Product.Data.ContainsKey("REX_ProductSubName"))
            {
                Context.Product.Data["REX_ProductSubName"] = ProductSubName;
            }
            else
            {
                Context.Product.Data.Add("REX_ProductSubName", ProductSubName);
            }
        }

        /// <summary>
        /// Возвращает имя поддуктса по умолчанию
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetProductSubNameDefault(ref REXContext Context)
        {
            if (Context.Product.Data.ContainsKey("REX_ProductSubNameDefault"))
            {
                return Context.Product.Data["REX_ProductSubNameDefault"];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Устанавливает имя поддуктса по умолчанию
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ProductSubNameDefault">Name of the product sub default.</param>
        public static void SetProductSubNameDefault(ref REXContext Context, string ProductSubNameDefault)
        {
            if (Context.Product.Data.ContainsKey("REX_ProductSubNameDefault"))
            {
                Context.Product.Data["REX_ProductSubNameDefault"] = ProductSubNameDefault;
            }
            else
            {
                Context.Product.Data.Add("REX_ProductSubNameDefault", ProductSubNameDefault);
            }
        }

        /// <summary>
        /// Возвращает имя версии продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetProductVersionName(ref REXContext Context)
        {
            // The version name is held directly on Product, not in the Data dictionary, unlike the
            // ProductVersion value below.
            return Context.Product.VersionName;
        }

        /// <summary>
        /// Устанавливает имя версии продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ProductVersionName">Name of the product version.</param>
        public static void SetProductVersionName(ref REXContext Context, string ProductVersionName)
        {
            Context.Product.VersionName = ProductVersionName;
        }

        /// <summary>
        /// Возвращает контекстную версию продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetProductVersion(ref REXContext Context)
        {
            // This key has no REX_ prefix and is separate from Product.VersionName.
            if (Context.Product.Data.ContainsKey("ProductVersion"))
            {
                return Context.Product.Data["ProductVersion"];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Устанавливает контекстную версию продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="ProductVersion">The product version.</param>
        public static void SetProductVersion(ref REXContext Context, string ProductVersion)
        {
            if (Context.Product.Data.ContainsKey("ProductVersion"))
            {
                Context.Product.Data["ProductVersion"] = ProductVersion;
            }
            else
            {
                Context.Product.Data.Add("ProductVersion", ProductVersion);
            }
        }

        /// <summary>
        /// Возвращает путь к файлу продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetProductURL(ref REXContext Context)
        {
            // Goes through GetProductData so the value can be specific to the product name and
            // sub-name.
            return GetProductData(ref Context, "REX_URL");
        }

        /// <summary>
        /// Устанавливает путь к файлу продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="URL">The URL.</param>
        public static void SetProductURL(ref REXContext Context, string URL)
        {
            SetProductData(ref Context, "REX_URL", URL);
        }

        /// <summary>
        /// Возвращает путь к фыйлу обратной связи продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <returns></returns>
        public static string GetProductFeedbackURL(ref REXContext Context)
        {
            return GetProductData(ref Context, "REX_FeedbackURL");
        }

        /// <summary>
        /// Устанавливает путь к фыйлу обратной связи продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="URL">The URL.</param>
        public static void SetProductFeedbackURL(ref REXContext Context, string URL)
        {
            SetProductData(ref Context, "REX_FeedbackURL", URL);
        }

        /// <summary>
        /// Возвращает данные о продукте
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="DataName">Name of the data.</param>
        /// <returns></returns>
        public static string GetProductData(ref REXContext Context, string DataName)
        {
            // Builds candidate keys from most to least specific and returns the first non-empty
            // value. Example: DataName "REX_URL", product "P", sub-name "S" tries "REX_URL.S",
            // "REX_URL.P.S", "REX_URL.P", then "REX_URL".
            string ProductName = GetProductName(ref Context);
            string ProductSubName = GetProductSubName(ref Context);
            string ReturnValue = "";
            List<string> TestList = new List<string>();
            // The default sub-name is used only for this lookup; SetProductData does not apply it
            // when writing.
            if (ProductSubName == "")
            {
                if (Context.Product.Data.ContainsKey("REX_ProductSubNameDefault"))
                {
                    ProductSubName = Context.Product.Data["REX_ProductSubNameDefault"];
                }
            }

            if (ProductSubName != "")
            {
                TestList.Add(DataName + "." + ProductSubName);

                if (ProductName != "")
                {
                    TestList.Add(DataName + "." + ProductName + "." + ProductSubName);
                }
            }

            if (ProductName != "")
            {
                TestList.Add(DataName + "." + ProductName);
            }

            TestList.Add(DataName);

            foreach (string TestString in TestList)
            {
                if (Context.Product.Data.ContainsKey(TestString))
                {
                    ReturnValue = Context.Product.Data[TestString];
                }
                // An entry holding an empty string does not end the search, so it falls through to
                // the less specific keys.
                if (!string.IsNullOrEmpty(ReturnValue))
                {
                    break;
                }
            }
            // An empty string when no candidate key holds a value.
            return ReturnValue;
        }

        /// <summary>
        /// Устанавливает данные о продукте
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="DataName">Name of the data.</param>
        /// <param name="DataValue">The data value.</param>
        public static void SetProductData(ref REXContext Context, string DataName, string DataValue)
        {
            // Writes only the most specific key. Example: "REX_URL" with product "P" and sub-name
            // "S" is stored as "REX_URL.P.S", which GetProductData checks after "REX_URL.S".
            string ProductName = GetProductName(ref Context);
            string ProductSubName = GetProductSubName(ref Context);
            if (ProductName != "")
            {
                DataName = DataName + "." + ProductName;
            }
            if (ProductSubName != "")
            {
                DataName = DataName + "." + ProductSubName;
            }
            if (Context.Product.Data.ContainsKey(DataName))
            {
                Context.Product.Data[DataName] = DataValue;
            }
            else
            {
                Context.Product.Data.Add(DataName, DataValue);
            }
        }

        /// <summary>
        /// Возвращает полный путь к изображению продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="Env">The env.</param>
        /// <param name="IntType">Type of the int.</param>
        /// <param name="Small">if set to <c>true</c> [small].</param>
        /// <returns></returns>
        public static string GetProductBitmapFullPath(REXContext Context, REXEnvironment Env, REXInterfaceType IntType, bool Small)
        {
            REXContext TmpContext;
            // A different interface type needs its own product data, so a temporary context is
            // loaded for it on every call; Core and None reuse the caller's context.
            if (Context.Product.Type != IntType)
            {
                if (IntType != REXInterfaceType.Core && IntType != REXInterfaceType.None)
                {
                    TmpContext = new REXContext();
                    TmpContext.Product.Type = IntType;
                    Env.LoadProduct(ref TmpContext);
                }
                else
                {
                    TmpContext = Context;
                }
            }
            else
            {
                TmpContext = Context;
            }

            // The Small flag picks the 16 or 32 pixel bitmap key, resolved with the same name and
            // sub-name rules as other product data.
            string BitmapName = REXController.GetProductData(ref TmpContext, Small ? "REX_Bitmap_16" : "REX_Bitmap_32");
            if (!string.IsNullOrEmpty(BitmapName))
            {
                // The bitmap folder is taken for the product type of the context actually used;
                // null is returned when the name is empty or the file does not exist.
                string BitmapFullName = System.IO.Path.Combine(Env.GetPath(REXEnvironment.PathType.Bitmap, TmpContext.Product.Type.ToString()), BitmapName);
                if (System.IO.File.Exists(BitmapFullName))
                    return BitmapFullName;
            }
            return null;
        }

        /// <summary>
        /// Возвращает полный путь к изображению продукта
        /// </summary>
        /// <param name="Context">The context.</param>
        /// <param name="Env">The env.</param>
        /// <param name="Small">if set to <c>true</c> [small].</param>
        /// <returns></returns>
        public static string GetProductBitmapFullPath(REXContext Context, REXEnvironment Env, bool Small)
        {
            // Uses the current product type, so no extra product is loaded.
            return GetProductBitmapFullPath(Context, Env, Context.Product.Type, Small);
        }

        /// <summary>
        /// Запрашивает автономное расширение Revit на получение API
        /// </summary>
        /// <param name="App">The app.</param>
        /// <returns></returns>
        public static object QueryAPIObject(IREXApplication2 App)
        {
            // Every exception is swallowed, so a failed command, a null result and a null App all
            // return null alike.
            try
            {
                if (App == null)
                {
                    return null;
                }

                REXCommand Cmd = new REXCommand(REXCommandType.GetAPI, "APIInterface");
                return App.Command(ref Cmd);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// запустить
        /// </summary>
        /// <param name="App">The app.</param>
        /// <returns></returns>
        public static object CommandRun(IREXApplication2 App)
        {
            // Same contract as QueryAPIObject: null on a null App or on any exception.
            try
            {
                if (App == null)
                {
                    return null;
                }

                REXCommand Cmd = new REXCommand(REXCommandType.Run);
                return App.Command(ref Cmd);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Gets the REX local common.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public static IREXLocalCommon GetREXLocalCommon(ref REXContext context)
        {
            // The assembly is resolved for the version name of the first context that loads it
            // successfully; later calls return that cached instance whatever context they pass.
            if (localCommon == null)
            {
                try
                {
                    string ProductVersionName = GetProductVersionName(ref context);
                    System.Reflection.Assembly vAssembly = REXAssemblies.Resolve(null,
                        new System.ResolveEventArgs("REX.Foundation, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"), ProductVersionName,
                        System.Reflection.Assembly.GetExecutingAssembly());
                    // The type is created by name; any failure to load or create it leaves the
                    // cache null.
                    localCommon = (IREXLocalCommon)vAssembly.CreateInstance("REX.Common.REXLocalCommon");
                }
                catch
                {
                }
            }
            return localCommon;
        }
    }
}
