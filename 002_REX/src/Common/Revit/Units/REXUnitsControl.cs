/*
 * Copies the active Revit document's project unit formats into the REX units engine's categories.
 * Setup, also reached through Update, takes the active document and passes it to SetREXCategories.
 * That method keeps the document in TempRevitDoc and subscribes Units_CategoryEventHandler only
 * while SetCategories runs. When the engine raises the event, the handler maps the external unit
 * id to a Revit UnitType, and SetUnitCategory writes rounding, suffix and unit id back into the
 * event arguments.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.REX.Common;
using REX.Common;

namespace REX.Common.Revit.Units
{
    internal class REXUnitsControl : REXExtensionObject
    {
        /// <summary>
        /// Holds the document only while SetREXCategories runs, because the event handler reads it
        /// from here; at every other time it is null.
        /// </summary>
        private Document TempRevitDoc;

        // Конструктор
        public REXUnitsControl(REXExtension Ext) : base(Ext) { }

        // Выставление единиц измерения при загрузке расширения
        public bool Setup()
        {
            Document Doc;

            Doc = this.ThisExtension.Revit.ActiveDocument;

            // Without an open document there are no project units to read, so the categories are
            // left untouched and false is returned.
            if (Doc == null)
            {
                return (false);
            }
            else
                return (SetREXCategories(Doc));
        }

        public void Update()
        {
            this.Setup();
        }

        /// <summary>
        /// Выставляются единицы измерения
        /// </summary>
        /// <param name="Doc">Revit Document</param>
        /// <returns>Возвращает True, если удалось вытащить информацию об единицах измерения</returns>
        private bool SetREXCategories(Document Doc)
        {
            // The document must be stored before subscribing, because the handler can be called
            // during SetCategories and dereferences TempRevitDoc.
            TempRevitDoc = Doc;
            this.ThisContext.Engine.Units.CategoryEventHandler +=
                                new REXUnitsCategorySettingsHandler(Units_CategoryEventHandler);
            this.ThisContext.Engine.Units.SetCategories(this.ThisContext.Product.Type);
            // Unsubscribing with a new delegate works because delegates compare equal by target
            // and method. A handler left attached would run later with TempRevitDoc null.
            this.ThisContext.Engine.Units.CategoryEventHandler -=
                                new REXUnitsCategorySettingsHandler(Units_CategoryEventHandler);

            TempRevitDoc = null;
            return true;
        }
        /// <summary>
        /// Обрабатывается события, которые вызывает инклюдированный файл, посылает параметры
        /// </summary>
        /// <param name="sender">Определяет объект, вызывающий событие (здесь - инклюдированный файл)</param>
        /// <param name="e">Аргументы событий</param>
        private void Units_CategoryEventHandler(Object sender, ref REXUnitsCategorySettingsEventArgs e)
        {
            try
            {
                // A string id is parsed case-insensitively as a UnitType name; a name that is not
                // a member throws and is logged in the catch below.
                if (e.ExternalUnitId.GetType().Equals(typeof(String)))
                {
                    object Temp;
                    Temp = Enum.Parse(typeof(UnitType), (string)e.ExternalUnitId, true);
                    if (Temp.GetType().Equals(typeof(Int32))
                        ||
                        Temp.GetType().Equals(typeof(UnitType)))
                    {
                        SetUnitCategory(TempRevitDoc.ProjectUnit.get_FormatOptions((UnitType)Temp), ref e);
                    }
                }
                else if (e.ExternalUnitId.GetType().Equals(typeof(Int32)))
                {
                    // An integer id is compared with each UnitType value; if none matches, e is
                    // left unchanged.
                    foreach (int Temp in Enum.GetValues(typeof(UnitType)))
                    {
                        if (Temp.Equals((Int32)e.ExternalUnitId))
                        {
                            SetUnitCategory(TempRevitDoc.ProjectUnit.get_FormatOptions((UnitType)Temp), ref e);
                            return;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure while mapping or reading the format is logged together with the
                // category name and is not rethrown.
                REXLogger.Set("REX Engine:");
                REXLogger.Log(REXLogger.Level.LOG, "Setting unit exception!: " + e.Name, ex);
            }
        }

        private void SetUnitCategory(FormatOptions FOptions, ref REXUnitsCategorySettingsEventArgs e)
        {
            // Precision takes the format's rounding value unchanged.
            e.Precision = FOptions.Rounding;
            if (e.Data.ContainsKey("Suffix"))
            {
                // Removed first so that the Add below never meets an existing Suffix key.
                e.Data.Remove("Suffix");
            }

            try
            {
                // Suffix is null when Revit shows no unit symbol and an empty string otherwise; if
                // reading the symbol throws, it falls back to null.
                if (FOptions.Unitsymbol == UnitSymbolType.UST_NONE)
                {
                    e.Data.Add("Suffix", null);

                }
                else
                    e.Data.Add("Suffix", "");
            }
            catch (Exception)
            {
                e.Data.Add("Suffix", null);
            }

            object Value;
            // Id is replaced only when the engine already supplied one, and it then holds the name
            // of the format's display unit.
            if (e.Data.TryGetValue("Id", out Value))
            {
                e.Data.Remove("Id");
                e.Data.Add("Id", FOptions.Units.ToString());
                e.Exponential = false; // указываем, что длина должна быть не в экспоненциальном значении, а в числовом
            }
        }
    }
}
