using System.Collections.Generic;

namespace REX.Common.Parameters
{
    /// <summary>
    /// One module's data in the parameters of host elements. Every value is a named text
    /// parameter; there are two sets of names, the current one and the other one chosen with
    /// UseParameters(true). This base stores one module per element: its name (Extension), the
    /// element's id (Id, telling a copied element from the original) and its strings in the Data
    /// slots. A host supplies the element access.
    /// </summary>
    public class REXParametersControl<TApplication, TElement>
    {
        private const int DATA_SLOTS = 5;
        private const string CurrentSetPrefix = "REX2_";
        private const string OtherSetPrefix = "REX_";

        protected TApplication AppRef;
        protected int VersionLoaded;

        private DelegateGetExtensionName GetExtensionNameRef;
        private bool OtherSet;

        #region Host access
        /// <summary>
        /// Element access of the host; without a host no element has parameters.
        /// </summary>
        protected virtual bool HasParameter(TElement Element, string Name)
        {
            return false;
        }

        protected virtual string GetParameter(TElement Element, string Name)
        {
            return null;
        }

        protected virtual bool SetParameter(TElement Element, string Name, string Value)
        {
            return false;
        }

        protected virtual int GetElementId(TElement Element)
        {
            return -1;
        }

        protected virtual TElement GetElement(int Id)
        {
            return default(TElement);
        }

        protected virtual TElement GetProjectElement()
        {
            return default(TElement);
        }
        #endregion

        public virtual bool Setup(TApplication App, DelegateGetExtensionName GetExtensionName)
        {
            AppRef = App;
            GetExtensionNameRef = GetExtensionName;
            return Valid();
        }

        public bool Valid()
        {
            return AppRef != null && GetExtensionNameRef != null;
        }

        /// <summary>
        /// The module's name under which its data is kept.
        /// </summary>
        public string ExtensionName
        {
            get { return GetExtensionNameRef(REXExtensionNameContext.DataSerialization); }
        }

        /// <summary>
        /// Other true selects the other set of names; no argument goes back to the current set.
        /// </summary>
        protected void UseParameters(bool Other = false)
        {
            OtherSet = Other;
        }

        #region Values
        private string ParameterName(REXParameter.ParameterType Type, int Index)
        {
            string Name = (OtherSet ? OtherSetPrefix : CurrentSetPrefix) + Type.ToString();
            if (Index >= 0)
                Name += Index.ToString();
            return Name;
        }

        protected bool ValidParameter(TElement Element, REXParameter.ParameterType Type)
        {
            return HasParameter(Element, ParameterName(Type, -1));
        }

        protected string GetValue(TElement Element, REXParameter.ParameterType Type)
        {
            return GetParameter(Element, ParameterName(Type, -1));
        }

        protected bool SetValue(TElement Element, REXParameter.ParameterType Type, ref string Value)
        {
            return SetParameter(Element, ParameterName(Type, -1), Value);
        }

        protected string GetValueData(TElement Element, int Index)
        {
            return GetParameter(Element, ParameterName(REXParameter.ParameterType.Data, Index));
        }

        protected bool SetValueData(TElement Element, ref string Value, int Index)
        {
            return SetParameter(Element, ParameterName(REXParameter.ParameterType.Data, Index), Value);
        }

        protected string GetValueBuffer(TElement Element, int Index)
        {
            return GetParameter(Element, ParameterName(REXParameter.ParameterType.Buffer, Index));
        }

        protected bool SetValueBuffer(TElement Element, ref string Value, int Index)
        {
            return SetParameter(Element, ParameterName(REXParameter.ParameterType.Buffer, Index), Value);
        }

        protected List<REXExtensionModule> GetExtensions(TElement Element)
        {
            return REXExtensionModule.GetExtensions(GetValue(Element, REXParameter.ParameterType.Extensions));
        }

        protected bool SetExtensions(TElement Element, ref List<REXExtensionModule> Extensions)
        {
            string Value = REXExtensionModule.BuildExtensions(ref Extensions);
            return SetValue(Element, REXParameter.ParameterType.Extensions, ref Value);
        }

        protected REXExtensionModule GetExtensionModule(TElement Element, string Name)
        {
            return GetExtensions(Element).Find(x => x.Name == Name);
        }
        #endregion

        #region Hooks
        public virtual bool OnSaveToString(ref string[] Strings, REXSystem.DataOperationType OperationType)
        {
            return true;
        }

        public virtual bool OnLoadFromString(ref string[] Strings, REXSystem.DataOperationType OperationType)
        {
            return true;
        }
        #endregion

        #region Storage
        public virtual REXParameter.ParameterState State(TElement Element)
        {
            return StateOf(Element);
        }

        private REXParameter.ParameterState StateOf(TElement Element)
        {
            string Id = GetValue(Element, REXParameter.ParameterType.Id);
            if (string.IsNullOrEmpty(Id))
                return REXParameter.ParameterState.None;
            return Id == GetElementId(Element).ToString() ? REXParameter.ParameterState.Ok : REXParameter.ParameterState.Copied;
        }

        public virtual bool SaveToHost(TElement Element, REXSystem.DataOperationType OperationType)
        {
            return SaveToHost(Element, OperationType, true);
        }

        /// <summary>
        /// SaveData false writes only the name and the id.
        /// </summary>
        public virtual bool SaveToHost(TElement Element, REXSystem.DataOperationType OperationType, bool SaveData)
        {
            if (Element == null || !ValidParameter(Element, REXParameter.ParameterType.Extension))
                return false;

            string Name = ExtensionName;
            SetValue(Element, REXParameter.ParameterType.Extension, ref Name);
            string Id = GetElementId(Element).ToString();
            SetValue(Element, REXParameter.ParameterType.Id, ref Id);

            if (SaveData)
            {
                string[] Strings = new string[1];
                if (!OnSaveToString(ref Strings, OperationType))
                    return false;
                for (int i = 0; i < DATA_SLOTS; i++)
                {
                    string Value = (Strings != null && i < Strings.Length && Strings[i] != null) ? Strings[i] : "";
                    SetValueData(Element, ref Value, i);
                }
            }
            return true;
        }

        public virtual bool LoadFromHost(TElement Element, REXSystem.DataOperationType OperationType)
        {
            return LoadFromHost(Element, OperationType, false);
        }

        /// <summary>
        /// Loads only data this module stored. Header only checks that there is some.
        /// </summary>
        public virtual bool LoadFromHost(TElement Element, REXSystem.DataOperationType OperationType, bool Header)
        {
            if (Element == null)
                return false;
            REXParameter.ParameterState _State = StateOf(Element);
            if (_State != REXParameter.ParameterState.Ok && _State != REXParameter.ParameterState.Copied)
                return false;
            if (GetValue(Element, REXParameter.ParameterType.Extension) != ExtensionName)
                return false;
            if (Header)
                return true;

            List<string> Strings = new List<string>();
            for (int i = 0; i < DATA_SLOTS; i++)
            {
                string Value = GetValueData(Element, i);
                if (string.IsNullOrEmpty(Value))
                    break;
                Strings.Add(Value);
            }
            string[] Data = Strings.ToArray();
            return OnLoadFromString(ref Data, OperationType);
        }

        public virtual bool SetHostId(TElement HostElement, TElement Element)
        {
            if (HostElement == null || Element == null)
                return false;
            string Value = GetElementId(HostElement).ToString();
            return SetValue(Element, REXParameter.ParameterType.ReferTo, ref Value);
        }

        /// <summary>
        /// -1 when no host is recorded.
        /// </summary>
        public virtual int GetHostId(TElement Element)
        {
            int Id;
            if (Element != null && int.TryParse(GetValue(Element, REXParameter.ParameterType.ReferTo), out Id))
                return Id;
            return -1;
        }

        public TElement GetHost(TElement Element)
        {
            int Id = GetHostId(Element);
            if (Id == -1)
                return default(TElement);
            return GetElement(Id);
        }
        #endregion
    }
}
