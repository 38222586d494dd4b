/*
 * Binds Windows Forms controls that implement IUnitObject to a unit name and an integer power, and
 * keeps them in a table keyed by name. Values move between three levels named in the method names:
 * display (the control's own value), base, and interface. Interface reads go through base first,
 * and interface writes go to base and then to display, with every conversion done by
 * ThisExtension.Units. Registration attaches this object's handlers to the control, and the
 * m_ObjectInit flag, raised around programmatic writes, keeps those writes from firing the
 * Error/Ok events. BeforeParamsChange saves every value and limit in base units so that
 * AfterParamsChange can reapply them after the unit settings change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.REX.Common;
using Autodesk.REX.Controls.Common;

namespace REX.Common
{
    /// <summary>
    /// An instance holds no conversion logic of its own. It picks the entry for a control, decides
    /// which ThisExtension.Units method and overload fits that entry, and passes the result to the
    /// control or the caller.
    /// </summary>
    public class REXDFM : REXExtensionObject
    {
        #region Private Attributes
        /// <summary>
        /// Raised from UnitObject_TextChanged for an edit made while m_ObjectInit is clear. Error
        /// is raised when the control's state is anything but GoodState, and Ok is raised
        /// otherwise.
        /// </summary>
        public event EventHandlerChange ControlUnitObjectError;
        public event EventHandlerChange ControlUnitObjectOk;
        /// <summary>
        /// Raised on each LostFocus of a registered control without any state check. It is also
        /// raised on Return through UnitObject_PreviewKeyDown.
        /// </summary>
        public event EventHandlerLost ControlUnitObjectLostFocus;


        /// <summary>
        /// Guard flag. The setters and range methods raise it around their writes so that
        /// UnitObject_TextChanged skips its events, and the handler raises it while it fires its
        /// own events.
        /// </summary>
        bool m_ObjectInit;
        /// <summary>
        /// When false, registering a second control under a key already in the table is refused.
        /// When true, the new entry replaces the old one.
        /// </summary>
        bool m_AllowReplaceObject;

        /// <summary>
        /// Selects the Units overload for every interface conversion: eInterfaceRevitSpecific uses
        /// m_interfaceName, and any other value is passed as the enum itself.
        /// </summary>
        REXInterfaceType m_interfaceType;
        /// <summary>
        /// Read only when m_interfaceType is eInterfaceRevitSpecific. Both non-string constructors
        /// set it to "Common".
        /// </summary>
        string m_interfaceName;

        /// <summary>
        /// The key is the name given at registration, which defaults to GetUniqueName but may be a
        /// custom name. Lookups by control scan the values by unique name instead of using this
        /// key.
        /// </summary>
        Dictionary<string, FormsControlData> m_ObjectControl;
        #endregion

        #region Subclass Definition FormsControlData
        /// <summary>
        /// Uses for internal management controls.
        /// </summary>
        private class FormsControlData
        {
            #region Attributes
            /// <summary>
            /// power and nameUnit are passed to every Base, Display, Interface and I2D call made
            /// for this control. power comes either from the Tag or from the caller.
            /// </summary>
            public int power;
            public string nameUnit;

            /// <summary>
            /// GetObject(IUnitObject) and RemoveUnitObject(IUnitObject) match entries on this
            /// control's GetUniqueName.
            /// </summary>
            public IUnitObject UnitObject;

            /// <summary>
            /// These hold the caller's validators. The control itself is given Validate or
            /// ValidateComplex, which convert the value and then forward it here.
            /// </summary>
            public event UserValidation EventUserValidate;
            public event UserValidationComplex EventUserValidateComplex;

            /// <summary>
            /// val_list, val, min and max are written only by BeforeParamsChange, in base units,
            /// and are read back only by AfterParamsChange.
            /// </summary>
            public List<double> val_list;

            public double val;

            public double min;

            public double max;

            /// <summary>
            /// When present with a non-empty UnitDefinition, this switches the entry's conversions
            /// to CalculateToBase and CalculateFromBase (see IsDisplayDef). Otherwise it only
            /// shaped the control at registration.
            /// </summary>
            public DisplayDefinition displayUnitDef;
            #endregion

            #region Constructors
            /// <summary>
            /// New Constructor.
            /// </summary>
            public FormsControlData()
            {
                // Creating the list here means AfterParamsChange on a complex control gets an
                // empty list rather than null when no snapshot was taken.
                val_list = new List<double>();
            }
            #endregion

            #region Public Methods
            /// <summary>
            /// This is an assignment, not +=, so a later call replaces the previous validator and
            /// null removes it.
            /// </summary>
            public void SetUserValidation(UserValidation ValidFunction)
            {
                EventUserValidate = ValidFunction;
            }

            public void SetUserValidationComplex(UserValidationComplex ValidFunction)
            {
                EventUserValidateComplex = ValidFunction;
            }

            /// <summary>
            /// With no validator set, the result is true, so the entry accepts every value.
            /// </summary>
            public bool InvokeUserValidation(double Value)
            {
                if (EventUserValidate != null)
                {
                    return EventUserValidate(Value, UnitObject);
                }

                return true;
            }

            /// <summary>
            /// Works the same way as InvokeUserValidation for list values: with no validator set,
            /// the result is true.
            /// </summary>
            public bool InvokeUserValidationComplex(List<double> Values)
            {
                if (EventUserValidateComplex != null)
                {
                    return EventUserValidateComplex(Values, UnitObject);
                }

                return true;
            }
            #endregion
        }
        #endregion

        #region Public Definitions
        /// <summary>
        /// Display settings that SetUnitObject copies onto a control. The field defaults give power
        /// 1, an empty symbol and "." as separator.
        /// </summary>
        public class DisplayDefinition
        {
            #region Lokal Attributes
            /// <summary>
            /// ReadFromCategory never fills UnitDefinition. Only a caller that sets it makes
            /// IsDisplayDef true and routes conversions through CalculateToBase and
            /// CalculateFromBase.
            /// </summary>
            public string UnitDefinition;
            public double Power = 1;
            public string UnitSymbol = "";
            public string Separator = ".";
            public REXUnitsDisplayTypes DisplayType;
            public double RoundingIncrement;
            public bool EngineeringFormat; 
            #endregion

            public DisplayDefinition()
            {
            }

            /// <summary>
            /// Compares field by field, using exact equality for Power and RoundingIncrement.
            /// Anything that is not a DisplayDefinition, null included, falls back to object
            /// reference equality and so compares false.
            /// </summary>
            public override bool Equals(object obj)
            {
                DisplayDefinition other = obj as DisplayDefinition;

                if (other != null)
                {
                    return other.DisplayType == this.DisplayType &&
                            other.EngineeringFormat == this.EngineeringFormat &&
                            other.Power == this.Power &&
                            other.RoundingIncrement == this.RoundingIncrement &&
                            other.Separator == this.Separator &&
                            other.UnitDefinition == this.UnitDefinition &&
                            other.UnitSymbol == this.UnitSymbol;
                }

                return base.Equals(obj);
            }

            /// <summary>
            /// Both category constructors fill every field except UnitDefinition, which keeps its
            /// default.
            /// </summary>
            public DisplayDefinition(REXUnits Units, string UnitName, double Power)
            {
                ReadFromCategory(Units, UnitName, Power);
            }

            public DisplayDefinition(REXUnits Units, REXUnits.EnumUnits UnitType, double Power)
            {
                ReadFromCategory(Units, UnitType, Power);
            }

            /// <summary>
            /// Turns the enum into its unit name and reuses the string path, so both overloads give
            /// the same result for the same unit.
            /// </summary>
            public void ReadFromCategory(REXUnits Units, REXUnits.EnumUnits UnitType, double Power)
            {
                ReadFromCategory(Units, REXUnits.GetUnitName(UnitType), Power);
            }

            public void ReadFromCategory(REXUnits Units, string UnitName, double Power)
            {
                // An empty name or "UC_Text" skips the DisplayType lookup and displays as general.
                // The precision, exponential, display-name and separator queries below still run
                // with that name.
                if (UnitName == "" || UnitName == "UC_Text")
                {
                    DisplayType = REXUnitsDisplayTypes.eDisplayGeneral;
                }
                else
                {
                    DisplayType = Units.UnitsBase.DisplayType(UnitName);
                }

                this.Power = Power;
                // Rounding increment and symbol depend on Power. The display type, exponential
                // flag and separator are read per unit name only.
                RoundingIncrement = Units.UnitsBase.Precision(UnitName, Power);
                EngineeringFormat = Units.UnitsBase.Exponential(UnitName);
                UnitSymbol = Units.DisplayName(UnitName, Power);
                Separator = Units.UnitsBase.DecimalSeparatorDisplay; 
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Takes the interface type from the running product. m_interfaceName is "Common" and
        /// matters only if that type is eInterfaceRevitSpecific.
        /// </summary>
        public REXDFM(REXExtension extension) : base(extension)
        {
            m_interfaceType = extension.Context.Product.Type;
            m_interfaceName = "Common";

            m_ObjectControl = new Dictionary<string, FormsControlData>();
        }

        /// <summary>
        /// The caller chooses the interface type. If it passes eInterfaceRevitSpecific, the name
        /// used for conversions is "Common".
        /// </summary>
        public REXDFM(REXExtension extension, REXInterfaceType contextWork) : base(extension)
        {
            m_interfaceType = contextWork;
            m_interfaceName = "Common";

            m_ObjectControl = new Dictionary<string, FormsControlData>();
        }

        /// <summary>
        /// Forces the Revit-specific path, so every interface conversion passes contextWorkName
        /// instead of an enum value.
        /// </summary>
        public REXDFM(REXExtension extension, string contextWorkName) : base(extension)
        {
            m_interfaceType = REXInterfaceType.eInterfaceRevitSpecific;
            m_interfaceName = contextWorkName;

            m_ObjectControl = new Dictionary<string, FormsControlData>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Empties the table and clears the guard flag. The handlers attached to controls at
        /// registration are left on those controls.
        /// </summary>
        public void Clear()
        {
            m_ObjectInit = false;
            m_ObjectControl.Clear();
        }
        #endregion

        #region Public Properties
        public int Count
        {
            get
            {
                return m_ObjectControl.Count;
            }
        }
        /// <summary>
        /// AddUnitObject reads this value both before it builds an entry and again when it stores
        /// that entry.
        /// </summary>
        public bool AllowReplaceObject
        {
            get
            {
                return m_AllowReplaceObject;
            }
            set
            {
                m_AllowReplaceObject = value;
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Any state other than GoodState counts, so controls in EmptyState are listed too. The
        /// order follows the table's enumeration.
        /// </summary>
        public List<IUnitObject> GetObjectsOfNotOkState()
        {
            List<IUnitObject> list = new List<IUnitObject>();

            foreach(FormsControlData data_obj in m_ObjectControl.Values)
            {
                if(data_obj.UnitObject.GetState() != EControlState.GoodState)
                {
                    list.Add(data_obj.UnitObject);
                }
            }

            return list;
        }
        #endregion

        #region Add/Remove Control To Object
        /// <summary>
        /// Function uses for automatically adding all controls in UserControl.
        /// </summary>
        /// <param name="myUserControl">The UserControl on which the controls are located.</param>
        public void CreateGroupControl(UserControl myUserControl)
        {
            CreateGroupControl(myUserControl.Controls);
        }
        /// <summary>
        /// Function uses for automatically adding all controls in list Controls.
        /// </summary>
        /// <param name="controls">A list of controls.</param>
        public void CreateGroupControl(Control.ControlCollection controls)
        {
            // Walks the tree depth first. A unit control is registered and its own children are
            // still searched. Each control is stored under its unique name, with unit and power
            // parsed from its Tag, and a refused registration such as a duplicate name is ignored.
            IUnitObject tempControl;

            foreach (Control ctr in controls)
            {
                tempControl = ctr as IUnitObject;

                if (tempControl != null)
                {
                    AddUnitObject(tempControl);
                }

                if (ctr.Controls.Count > 0)
                {
                    CreateGroupControl(ctr.Controls);
                }
            }
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        public bool AddUnitObject(IUnitObject myUnitObject)
        {
            // The key defaults to the control's unique name, so two controls reporting the same
            // name collide.
            return AddUnitObject(myUnitObject, myUnitObject.GetUniqueName());
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        public bool AddDisplayUnitObject(IUnitObject myUnitObject, DisplayDefinition displayUnitDef)
        {
            return AddDisplayUnitObject(myUnitObject, myUnitObject.GetUniqueName(), displayUnitDef);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <param name="nameUnitObject">Specifies the name of object</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        public bool AddUnitObject(IUnitObject myUnitObject, string nameUnitObject)
        {
            // These defaults are overwritten by the parser. For example, a Tag of "m2,3" gives
            // unit "m2" and power 3.
            int power = 1;
            string unit = "";
            GetUnitandPowerformString(myUnitObject.Tag, out unit, out power);

            return AddUnitObject(myUnitObject, nameUnitObject, unit, power);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <param name="nameUnitObject">Specifies the name of object</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        public bool AddDisplayUnitObject(IUnitObject myUnitObject, string nameUnitObject, DisplayDefinition displayUnitDef)
        {
            int power = 1;
            string unit = "";
            // The Tag supplies the unit name and power. The DisplayDefinition then gets that power
            // written into it by the core overload.
            GetUnitandPowerformString(myUnitObject.Tag, out unit, out power);

            return AddUnitObject(myUnitObject, nameUnitObject, unit, power, displayUnitDef);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <param name="UnitType">Specifies the type of units of measurement</param>
        /// <param name="power">Specifies the dimension of unit</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        public bool AddUnitObject(IUnitObject myUnitObject, REXUnits.EnumUnits UnitType, int power)
        {
            // The enum overloads only translate UnitType to its unit name. From then on the name
            // flows exactly like one parsed from a Tag.
            string unit = REXUnits.GetUnitName(UnitType);
            return AddUnitObject(myUnitObject, myUnitObject.GetUniqueName(), unit, power);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        public bool AddDisplayUnitObject(IUnitObject myUnitObject, REXUnits.EnumUnits UnitType, int power, DisplayDefinition displayUnitDef)
        {
            string unit = REXUnits.GetUnitName(UnitType);
            return AddUnitObject(myUnitObject, myUnitObject.GetUniqueName(), unit, power, displayUnitDef);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <param name="nameUnitObject">Specifies the name of object</param>
        /// <param name="UnitType">Specifies the type of units of measurement</param>
        /// <param name="power">Specifies the dimension of unit</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        public bool AddUnitObject(IUnitObject myUnitObject, string nameUnitObject, REXUnits.EnumUnits UnitType, int power)
        {
            string unit = REXUnits.GetUnitName(UnitType);
            return AddUnitObject(myUnitObject, nameUnitObject, unit, power);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <param name="nameUnitObject">Specifies the name of object</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        public bool AddDisplayUnitObject(IUnitObject myUnitObject, string nameUnitObject, REXUnits.EnumUnits UnitType, int power, DisplayDefinition displayUnitDef)
        {
            string unit = REXUnits.GetUnitName(UnitType);
            return AddUnitObject(myUnitObject, nameUnitObject, unit, power, displayUnitDef);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <param name="nameUnitObject">Specifies the name of object</param>
        /// <param name="UnitType">Specifies the type of units of measurement</param>
        /// <param name="power">Specifies the dimension of unit</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        private bool AddUnitObject(IUnitObject myUnitObject, string nameUnitObject, string UnitType, int power)
        {
            // With no DisplayDefinition, the control is configured from ThisExtension.Units using
            // the unit name and power alone.
            DisplayDefinition displayUnitDef = null;

            return AddUnitObject(myUnitObject, nameUnitObject, UnitType, power, displayUnitDef);
        }

        /// <summary>
        /// Function uses for simultaneous writing objects of type IUnitObject and other information that is associated with it.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to bind the data.</param>
        /// <param name="nameUnitObject">Specifies the name of object</param>
        /// <param name="unitType">Specifies the type of units of measurement</param>
        /// <param name="power">Specifies the dimension of unit</param>
        /// <returns>
        /// True - Object is added.
        /// False - object is not added.
        /// </returns>
        private bool AddUnitObject(IUnitObject myUnitObject, string nameUnitObject, string unitType, int power, DisplayDefinition displayUnitDef)
        {
            // A null control is rejected with false and nothing is stored.
            if (myUnitObject != null)
            {
                // The duplicate check runs before any handler is attached, so a refused control
                // gets no handlers from this call.
                if (!m_AllowReplaceObject && m_ObjectControl.ContainsKey(nameUnitObject))
                {
                    return false;
                }

                FormsControlData new_obj = new FormsControlData();

                // Handlers are attached every time execution reaches this point, including when an
                // existing entry is being replaced.
                myUnitObject.AddTextChangedHandler(UnitObject_TextChanged);
                myUnitObject.AddLostFocusHandler(UnitObject_LostFocus);
                myUnitObject.AddEnabledChangedHandler(UnitObject_EnableChange);

                new_obj.UnitObject = myUnitObject;
                new_obj.power = power;
                new_obj.nameUnit = unitType;
                new_obj.displayUnitDef = displayUnitDef;

                // Set class UnitObject Values
                if(displayUnitDef != null)
                {
                    // This writes to the caller's object, which is a reference. A
                    // DisplayDefinition shared by several controls ends up holding the power of
                    // the last control registered with it.
                    displayUnitDef.Power = power;   // Set the Power manually Always
                    // SetUnitObject resets the control before applying data type, separator,
                    // format, rounding and symbol. Any value already in the control is therefore
                    // not relied on.
                    SetUnitObject(myUnitObject, displayUnitDef);
                }
                else
                {
                    SetUnitObject(myUnitObject, unitType, power);
                }

                // A new key is stored and reported with true.
                if (!m_ObjectControl.ContainsKey(nameUnitObject))
                {
                    m_ObjectControl.Add(nameUnitObject, new_obj);
                    return true;
                }
                else if (m_AllowReplaceObject)
                {
                    // Replacement swaps the whole entry, so validators and snapshot values of the
                    // old entry are not carried over.
                    m_ObjectControl[nameUnitObject] = new_obj;
                }
            }

            return false;
        }

        /// <summary>
        /// Function uses for removing data object from DataForms.
        /// </summary>
        /// <param name="myUnitObject">Specifies the object to remove.</param>
        /// <returns>
        /// True - Object is Remove.
        /// False - object is not Remove.
        /// </returns>
        public bool RemoveUnitObject(IUnitObject myUnitObject)
        {
            // Matches on GetUniqueName rather than on the key, because a control may have been
            // stored under a custom name. Only the first match is removed.
            Dictionary<string, FormsControlData>.Enumerator en = m_ObjectControl.GetEnumerator();

            while (en.MoveNext())
            {
                KeyValuePair<string, FormsControlData> kv = en.Current;
                FormsControlData fcd = kv.Value;

                if (fcd.UnitObject.GetUniqueName().CompareTo(myUnitObject.GetUniqueName()) == 0)
                {
                    // The method returns right after Remove, so the enumerator is never advanced
                    // after the dictionary changed, which would throw.
                    m_ObjectControl.Remove(kv.Key);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Function uses for removing data object from DataForms.
        /// </summary>
        /// <param name="nameUnitObject">Specifies the object to remove.</param>
        /// <returns>
        /// True - Object is Remove.
        /// False - object is not Remove.
        /// </returns>
        public bool RemoveUnitObject(string nameUnitObject)
        {
            // Removes by key only. Handlers and validators stay on the control.
            if (m_ObjectControl.ContainsKey(nameUnitObject))
            {
                m_ObjectControl.Remove(nameUnitObject);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Function uses for change the way Validation.
        /// </summary>
        /// <param name="fcd">Class object to be changed.</param>
        /// <param name="myFunction">Specifies Function Validations.</param>
        /// <returns>
        /// True - Function Validations change.
        /// False - Function Validations is not change.
        /// </returns>        
        private bool SetUserValidFunction(FormsControlData fcd, UserValidation myFunction)
        {
            // Given a function, the control receives this class's Validate wrapper and the entry
            // keeps the user function. Given null, both are cleared. A null entry, meaning an
            // unregistered control, changes nothing.
            if (fcd != null)
            {
                if (myFunction != null)
                {
                    // The order of these two calls does not matter, because Validate reads the
                    // entry's validator only when the control calls it.
                    fcd.UnitObject.SetUserValidation(Validate);
                    fcd.SetUserValidation(myFunction.Invoke);
                }
                else
                {
                    fcd.UnitObject.SetUserValidation(null);
                    fcd.SetUserValidation(null);
                }
            }

            return false;
        }

        /// <summary>
        /// Function uses for change the way Validation.
        /// </summary>
        /// <param name="fcd">Class object to be changed.</param>
        /// <param name="myFunction">Specifies Function Validations.</param>
        /// <returns>
        /// True - Function Validations change.
        /// False - Function Validations is not change.
        /// </returns>        
        private bool SetUserValidFunctionComplex(FormsControlData fcd, UserValidationComplex myFunction)
        {
            // Mirrors SetUserValidFunction for list values, wiring ValidateComplex into the
            // control.
            if (fcd != null)
            {
                if (myFunction != null)
                {
                    fcd.UnitObject.SetUserValidationComplex(ValidateComplex);
                    fcd.SetUserValidationComplex(myFunction.Invoke);
                }
                else
                {
                    fcd.UnitObject.SetUserValidationComplex(null);
                    fcd.SetUserValidationComplex(null);
                }
            }

            return false;
        }

        /// <summary>
        /// Function uses for change the way Validation.
        /// </summary>
        /// <param name="myUnitObject">Class object to be changed.</param>
        /// <param name="myFunction">Specifies Function Validations.</param>
        /// <returns>
        /// True - Function Validations change.
        /// False - Function Validations is not change.
        /// </returns>
        public bool SetUserValidFunction(IUnitObject myUnitObject, UserValidation myFunction)
        {
            // The lookup is by unique name, so an unregistered control yields a null entry and no
            // change.
            FormsControlData fcd = GetObject(myUnitObject);

            return SetUserValidFunction(fcd, myFunction);
        }

        /// <summary>
        /// Function uses for change the way Validation.
        /// </summary>
        /// <param name="myUnitObject">Class object to be changed.</param>
        /// <param name="myFunction">Specifies Function Validations.</param>
        /// <returns>
        /// True - Function Validations change.
        /// False - Function Validations is not change.
        /// </returns>
        public bool SetUserValidFunctionComplex(IUnitObject myUnitObject, UserValidationComplex myFunction)
        {
            FormsControlData fcd = GetObject(myUnitObject);

            return SetUserValidFunctionComplex(fcd, myFunction);
        }

        /// <summary>
        /// Function uses for change the way Validation.
        /// </summary>
        /// <param name="myUnitObject">Class object to be changed.</param>
        /// <param name="myFunction">Specifies Function Validations.</param>
        /// <returns>
        /// True - Function Validations change.
        /// False - Function Validations is not change.
        /// </returns>
        public bool SetUserValidFunction(string myUnitObject, UserValidation myFunction)
        {
            // The lookup is by registration key, so a misspelled name yields a null entry and no
            // change.
            FormsControlData fcd = GetObject(myUnitObject);

            return SetUserValidFunction(fcd, myFunction);
        }

        /// <summary>
        /// Function uses for change the way Validation.
        /// </summary>
        /// <param name="myUnitObject">Class object to be changed.</param>
        /// <param name="myFunction">Specifies Function Validations.</param>
        /// <returns>
        /// True - Function Validations change.
        /// False - Function Validations is not change.
        /// </returns>
        public bool SetUserValidFunctionComplex(string myUnitObject, UserValidationComplex myFunction)
        {
            FormsControlData fcd = GetObject(myUnitObject);

            return SetUserValidFunctionComplex(fcd, myFunction);
        }

        /// <summary>
        /// The control calls this with its own displayed value. The value is converted with
        /// Units.Base using nameUnit and power, and the result goes to the user validator. It uses
        /// nameUnit even when the entry has a DisplayDefinition, and a control no longer in the
        /// table passes.
        /// </summary>
        private bool Validate(double Value, IUnitObject UnitObject)
        {
            FormsControlData fcd = GetObject(UnitObject);

            if (fcd != null)
            {
                double val = ThisExtension.Units.Base(Value, fcd.nameUnit, fcd.power);

                return fcd.InvokeUserValidation(val);
            }
            return true;
        }

        private bool ValidateComplex(List<double> Value, IUnitObject UnitObject)
        {

            // Each element is converted separately with the entry's nameUnit and power, and list
            // order is kept for the user validator.
            FormsControlData fcd = GetObject(UnitObject);

            if (fcd != null)
            {
                List<double> list = new List<double>();
                foreach (double vl in Value)
                {
                    list.Add(ThisExtension.Units.Base(vl, fcd.nameUnit, fcd.power));
                }
                return fcd.InvokeUserValidationComplex(list);
            }

            return true;
        }
        #endregion

        #region Get Data
        /// <summary>
        /// The function uses for writing data from a field in the base of programm.
        /// </summary>
        /// <param name="nameUnitObject">Specifies the class object from which the data is read.</param>
        public double GetDataInterface(string nameUnitObject)
        {
            // An unknown name yields 0.0, like every other failure of the private overload.
            return GetDataInterface(GetObject(nameUnitObject));
        }

        /// <summary>
        /// The function uses for writing data from a field in the base of programm.
        /// </summary>
        /// <param name="myUnitObject">Specifies the class object from which the data is read.</param>
        public double GetDataInterface(IUnitObject myUnitObject)
        {
            return GetDataInterface(GetObject(myUnitObject));
        }

        /// <summary>
        /// Reads the base value through GetDataBase and converts it to interface units with
        /// Units.Interface, picking the name or enum overload by m_interfaceType. It returns 0.0
        /// for an unregistered control, a state other than Good or Empty, an OnlyString control, or
        /// any exception, so 0.0 alone does not show that a value was read.
        /// </summary>
        private double GetDataInterface(FormsControlData fcd)
        {
            try
            {
                if (fcd != null)
                {
                    IUnitObject cnt = fcd.UnitObject;

                    // EmptyState counts as readable here, so what the control's GetValue returns
                    // when empty decides the result.
                    if (cnt.GetState() == EControlState.GoodState
                        || cnt.GetState() == EControlState.EmptyState)
                    {
                        if (cnt.DataType != EControlType.OnlyString)
                        {
                            double val = GetDataBase(fcd);

                            if(m_interfaceType == REXInterfaceType.eInterfaceRevitSpecific)
                            {
                                return ThisExtension.Units.Interface(val, fcd.nameUnit, fcd.power, m_interfaceName);
                            }

                            return ThisExtension.Units.Interface(val, fcd.nameUnit, fcd.power, m_interfaceType);
                        }
                    }
                }
            }
            catch
            {
            }

            return 0.0;
        }

        public List<double> GetComplexDataInterface(string nameUnitObject)
        {
            return GetComplexDataInterface(GetObject(nameUnitObject));
        }

        public List<double> GetComplexDataInterface(IUnitObject myUnitObject)
        {
            return GetComplexDataInterface(GetObject(myUnitObject));
        }

        /// <summary>
        /// Follows the GetDataInterface path for each element. Failures give an empty list instead
        /// of 0.0, and an exception part-way through leaves the elements already converted in the
        /// returned list.
        /// </summary>
        private List<double> GetComplexDataInterface(FormsControlData fcd)
        {
            List<double> list = new List<double>();
            try
            {
                if (fcd != null)
                {
                    IUnitObject cnt = fcd.UnitObject;

                    if (cnt.GetState() == EControlState.GoodState
                        || cnt.GetState() == EControlState.EmptyState)
                    {
                        if (cnt.DataType != EControlType.OnlyString)
                        {
                            List<double> cont_list = GetComplexDataBase(fcd);

                            foreach (double cont_obj in cont_list)
                            {
                                if (m_interfaceType == REXInterfaceType.eInterfaceRevitSpecific)
                                {
                                    list.Add(ThisExtension.Units.Interface(cont_obj, fcd.nameUnit, fcd.power, m_interfaceName));
                                }
                                else
                                {
                                    list.Add(ThisExtension.Units.Interface(cont_obj, fcd.nameUnit, fcd.power, m_interfaceType));
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return list;
        }

        public List<double> GetComplexDataBase(string nameUnitObject)
        {
            return GetComplexDataBase(GetObject(nameUnitObject));
        }

        public List<double> GetComplexDataBase(IUnitObject myUnitObject)
        {
            return GetComplexDataBase(GetObject(myUnitObject));
        }

        /// <summary>
        /// Entries with a usable DisplayDefinition convert through CalculateToBase with its
        /// UnitDefinition, and the others through Units.Base with nameUnit. Failures give an empty
        /// or partial list.
        /// </summary>
        private List<double> GetComplexDataBase(FormsControlData fcd)
        {
            List<double> list = new List<double>();
            try
            {
                if (fcd != null)
                {
                    IUnitObject cnt = fcd.UnitObject;

                    if (cnt.GetState() == EControlState.GoodState
                        || cnt.GetState() == EControlState.EmptyState)
                    {
                        if (cnt.DataType != EControlType.OnlyString)
                        {
                            List<double> cont_list = cnt.GetComplexDoubleValue();

                            foreach (double cont_obj in cont_list)
                            {
                                if(IsDisplayDef(fcd))
                                {
                                    list.Add(ThisExtension.Units.CalculateToBase(cont_obj, fcd.power, fcd.displayUnitDef.UnitDefinition));
                                }
                                else
                                {
                                    list.Add(ThisExtension.Units.Base(cont_obj, fcd.nameUnit, fcd.power));
                                }  
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return list;
        }

        public double GetDataBase(string nameUnitObject)
        {
            return GetDataBase(GetObject(nameUnitObject));
        }

        public double GetDataBase(IUnitObject myUnitObject)
        {
            return GetDataBase(GetObject(myUnitObject));
        }

        /// <summary>
        /// Converts the control's current value to base units, with the same DisplayDefinition
        /// choice as the list version. GetDataInterface and BeforeParamsChange are built on this
        /// method.
        /// </summary>
        private double GetDataBase(FormsControlData fcd)
        {
            try
            {
                if (fcd != null)
                {
                    IUnitObject cnt = fcd.UnitObject;

                    if (cnt.GetState() == EControlState.GoodState
                        || cnt.GetState() == EControlState.EmptyState)
                    {
                        if (cnt.DataType != EControlType.OnlyString)
                        {
                            if(IsDisplayDef(fcd))
                            {
                                return ThisExtension.Units.CalculateToBase(cnt.GetValue(), fcd.power, fcd.displayUnitDef.UnitDefinition);
                            }

                            return ThisExtension.Units.Base(cnt.GetValue(), fcd.nameUnit, fcd.power);
                        }
                    }
                }
            }
            catch
            {
            }

            return 0.0;
        }

        public double GetDataDisplay(string nameUnitObject)
        {
            return GetDataDisplay(GetObject(nameUnitObject));
        }

        public double GetDataDisplay(IUnitObject myUnitObject)
        {
            return GetDataDisplay(GetObject(myUnitObject));
        }

        /// <summary>
        /// Returns the control's own value without conversion, under the same state and OnlyString
        /// checks, and returns 0.0 otherwise.
        /// </summary>
        private double GetDataDisplay(FormsControlData fcd)
        {
            try
            {
                if (fcd != null)
                {
                    IUnitObject cnt = fcd.UnitObject;

                    if (cnt.GetState() == EControlState.GoodState
                        || cnt.GetState() == EControlState.EmptyState)
                    {
                        if (cnt.DataType != EControlType.OnlyString)
                        {
                            return cnt.GetValue();
                        }
                    }
                }
            }
            catch
            {
            }

            return 0.0;
        }

        public List<double> GetComplexDataDisplay(string nameUnitObject)
        {
            return GetComplexDataDisplay(GetObject(nameUnitObject));
        }

        public List<double> GetComplexDataDisplay(IUnitObject myUnitObject)
        {
            return GetComplexDataDisplay(GetObject(myUnitObject));
        }

        /// <summary>
        /// No conversion happens here. Every failure path gives a new empty list.
        /// </summary>
        private List<double> GetComplexDataDisplay(FormsControlData fcd)
        {
            try
            {
                if (fcd != null)
                {
                    IUnitObject cnt = fcd.UnitObject;

                    if (cnt.GetState() == EControlState.GoodState
                        || cnt.GetState() == EControlState.EmptyState)
                    {
                        if (cnt.DataType != EControlType.OnlyString)
                        {
                            return cnt.GetComplexDoubleValue();
                        }
                    }
                }
            }
            catch
            {
            }

            return new List<double>();
        }

        public string GetDataText(string nameUnitObject)
        {
            return GetDataText(GetObject(nameUnitObject));
        }

        public string GetDataText(IUnitObject myUnitObject)
        {
            return GetDataText(GetObject(myUnitObject));
        }

        /// <summary>
        /// Returns the text whatever the DataType or state. An unregistered control gives an empty
        /// string.
        /// </summary>
        private string GetDataText(FormsControlData fcd)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;
                return cnt.Text;
            }

            return "";
        }
        #endregion

        #region Set Data
        public bool SetDataInterface(string nameUnitObject, double Value)
        {
            return SetDataInterface(GetObject(nameUnitObject), Value);
        }

        public bool SetDataInterface(IUnitObject myUnitObject, double Value)
        {
            return SetDataInterface(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// The interface value goes to base units with Units.Base (name or enum overload by
        /// m_interfaceType) and then through SetDataBase to display units before it reaches the
        /// control. True means the write was issued, not that the control accepted the value.
        /// </summary>
        private bool SetDataInterface(FormsControlData fcd, double Value)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    // SetDataBase clears the flag itself, so the reset below only repeats it.
                    m_ObjectInit = true;

                    if(m_interfaceType == REXInterfaceType.eInterfaceRevitSpecific)
                    {
                        Value = ThisExtension.Units.Base(Value, fcd.nameUnit, fcd.power, m_interfaceName);
                    }
                    else
                    {
                        Value = ThisExtension.Units.Base(Value, fcd.nameUnit, fcd.power, m_interfaceType);
                    }


                    SetDataBase(fcd, Value);

                    m_ObjectInit = false;

                    return true;
                }
            }

            return false;
        }

        public bool ValidateDataInterface(string nameUnitObject, double Value)
        {
            return ValidateDataInterface(GetObject(nameUnitObject), Value);
        }

        public bool ValidateDataInterface(IUnitObject myUnitObject, double Value)
        {
            return ValidateDataInterface(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// Only controls that also implement IUnitObject2 can be checked, and all others return
        /// false. The value goes from interface to base, and ValidateDataBase then asks the control
        /// about it without writing anything.
        /// </summary>
        private bool ValidateDataInterface(FormsControlData fcd, double Value)
        {
            if (fcd != null)
            {
                IUnitObject2 cnt = fcd.UnitObject as IUnitObject2;

                if (cnt == null) return false;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    if (m_interfaceType == REXInterfaceType.eInterfaceRevitSpecific)
                    {
                        Value = ThisExtension.Units.Base(Value, fcd.nameUnit, fcd.power, m_interfaceName);
                    }
                    else
                    {
                        Value = ThisExtension.Units.Base(Value, fcd.nameUnit, fcd.power, m_interfaceType);
                    }


                    return ValidateDataBase(fcd, Value);
                }
            }

            return false;
        }

        public bool SetComplexDataInterface(string nameUnitObject, List<double> Value)
        {
            return SetComplexDataInterface(GetObject(nameUnitObject), Value);
        }

        public bool SetComplexDataInterface(IUnitObject myUnitObject, List<double> Value)
        {
            return SetComplexDataInterface(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// Each interface value is converted to base and the whole list is handed to
        /// SetComplexDataBase. Value must not be null, since it is enumerated with no try block
        /// around it.
        /// </summary>
        private bool SetComplexDataInterface(FormsControlData fcd, List<double> Value)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    m_ObjectInit = true;

                    List<double> base_list = new List<double>();
                    foreach(double cont_obj in Value)
                    {
                        if (m_interfaceType == REXInterfaceType.eInterfaceRevitSpecific)
                        {
                            base_list.Add(ThisExtension.Units.Base(cont_obj, fcd.nameUnit, fcd.power, m_interfaceName));
                        }
                        else
                        {
                            base_list.Add(ThisExtension.Units.Base(cont_obj, fcd.nameUnit, fcd.power, m_interfaceType));
                        }
                    }


                    SetComplexDataBase(fcd, base_list);

                    m_ObjectInit = false;

                    return true;
                }
            }

            return false;
        }

        public bool SetComplexDataBase(string nameUnitObject, List<double> Value)
        {
            return SetComplexDataBase(GetObject(nameUnitObject), Value);
        }

        public bool SetComplexDataBase(IUnitObject myUnitObject, List<double> Value)
        {
            return SetComplexDataBase(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// Every base value is converted to display units, with CalculateFromBase for a usable
        /// DisplayDefinition and Units.Display otherwise. The control then receives the whole list
        /// in one SetComplexValue call.
        /// </summary>
        private bool SetComplexDataBase(FormsControlData fcd, List<double> Value)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    m_ObjectInit = true;

                    List<double> display_list = new List<double>();
                    foreach (double cont_obj in Value)
                    {
                        if (IsDisplayDef(fcd))
                        {
                            display_list.Add(ThisExtension.Units.CalculateFromBase(cont_obj, fcd.power, fcd.displayUnitDef.UnitDefinition));
                        }
                        else
                        {
                            display_list.Add(ThisExtension.Units.Display(cont_obj, fcd.nameUnit, fcd.power));
                        }
                    }


                    cnt.SetComplexValue(display_list);

                    m_ObjectInit = false;

                    return true;
                }
            }

            return false;
        }

        public bool SetDataBase(string nameUnitObject, double Value)
        {
            return SetDataBase(GetObject(nameUnitObject), Value);
        }

        public bool SetDataBase(IUnitObject myUnitObject, double Value)
        {
            return SetDataBase(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// Single-value counterpart of SetComplexDataBase. It uses the same pair of conversions as
        /// GetDataBase but in the opposite direction, so a value written here and read back passes
        /// through Display and then Base.
        /// </summary>
        private bool SetDataBase(FormsControlData fcd, double Value)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    m_ObjectInit = true;
                         
                    if (IsDisplayDef(fcd))
                    {
                        cnt.SetValue(ThisExtension.Units.CalculateFromBase(Value, fcd.power, fcd.displayUnitDef.UnitDefinition));
                    }
                    else
                    {
                        cnt.SetValue(ThisExtension.Units.Display(Value, fcd.nameUnit, fcd.power));
                    }
                    
                    m_ObjectInit = false;

                    return true;
                }
            }

            return false;
        }

        public bool ValidateDataBase(string nameUnitObject, double Value)
        {
            return ValidateDataBase(GetObject(nameUnitObject), Value);
        }

        public bool ValidateDataBase(IUnitObject myUnitObject, double Value)
        {
            return ValidateDataBase(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// Converts the base value to display units exactly as SetDataBase does, then returns the
        /// control's ValidateValue answer. The value itself is not set.
        /// </summary>
        private bool ValidateDataBase(FormsControlData fcd, double Value)
        {
            if (fcd != null)
            {
                IUnitObject2 cnt = fcd.UnitObject as IUnitObject2;

                if (cnt == null) return false;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    m_ObjectInit = true;

                    if (IsDisplayDef(fcd))
                    {
                        return cnt.ValidateValue(ThisExtension.Units.CalculateFromBase(Value, fcd.power, fcd.displayUnitDef.UnitDefinition));
                    }
                    else
                    {
                        return cnt.ValidateValue(ThisExtension.Units.Display(Value, fcd.nameUnit, fcd.power));
                    }
                }
            }
            return false;
        }

        public bool SetDataDisplay(string nameUnitObject, double Value)
        {
            return SetDataDisplay(GetObject(nameUnitObject), Value);
        }

        public bool SetDataDisplay(IUnitObject myUnitObject, double Value)
        {
            return SetDataDisplay(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// Writes the value as given, with no unit conversion, still skipping OnlyString controls.
        /// </summary>
        private bool SetDataDisplay(FormsControlData fcd, double Value)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    m_ObjectInit = true;
                    cnt.SetValue(Value);
                    m_ObjectInit = false;

                    return true;
                }
            }

            return false;
        }

        public bool ValidateDataDisplay(string nameUnitObject, double Value)
        {
            return ValidateDataDisplay(GetObject(nameUnitObject), Value);
        }

        public bool ValidateDataDisplay(IUnitObject myUnitObject, double Value)
        {
            return ValidateDataDisplay(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// No conversion is done. Only IUnitObject2 controls can answer, and the answer comes from
        /// their ValidateValue.
        /// </summary>
        private bool ValidateDataDisplay(FormsControlData fcd, double Value)
        {
            if (fcd != null)
            {
                IUnitObject2 cnt = fcd.UnitObject as IUnitObject2;

                if (cnt == null) return false;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    return cnt.ValidateValue(Value);
                }
            }

            return false;
        }

        public bool SetComplexDataDisplay(string nameUnitObject, List<double> Value)
        {
            return SetComplexDataDisplay(GetObject(nameUnitObject), Value);
        }

        public bool SetComplexDataDisplay(IUnitObject myUnitObject, List<double> Value)
        {
            return SetComplexDataDisplay(GetObject(myUnitObject), Value);
        }

        private bool SetComplexDataDisplay(FormsControlData fcd, List<double> Value)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;

                if (cnt.DataType != EControlType.OnlyString)
                {
                    m_ObjectInit = true;

                    cnt.SetComplexValue(Value);

                    m_ObjectInit = false;

                    return true;
                }
            }

            return false;
        }

        public string SetDataText(string nameUnitObject, string Value)
        {
            return SetDataText(GetObject(nameUnitObject), Value);
        }

        public string SetDataText(IUnitObject myUnitObject, string Value)
        {
            return SetDataText(GetObject(myUnitObject), Value);
        }

        /// <summary>
        /// Unlike the numeric setters, this neither checks DataType nor raises m_ObjectInit, so it
        /// also writes into OnlyString controls.
        /// </summary>
        private string SetDataText(FormsControlData fcd, string Value)
        {
            if (fcd != null)
            {
                IUnitObject cnt = fcd.UnitObject;
                cnt.SetValue(Value);
            }

            return "";
        }
        #endregion

        #region Set Ranges
        public bool SetInterfaceMaxValue(string nameUnitObject, bool CheckVal, double baseVal)
        {
            return SetInterfaceMaxValue(GetObject(nameUnitObject), CheckVal, baseVal);
        }

        public bool SetInterfaceMaxValue(IUnitObject myUnitObject, bool CheckVal, double baseVal)
        {
            return SetInterfaceMaxValue(GetObject(myUnitObject), CheckVal, baseVal);
        }

        /// <summary>
        /// RangeMaxCheck is set first, then RangeMax takes baseVal converted with Units.I2D. That
        /// call takes the interface name or enum type, like the other interface paths.
        /// </summary>
        private bool SetInterfaceMaxValue(FormsControlData fcd, bool CheckVal, double baseVal)
        {
            if (fcd != null)
            {
                m_ObjectInit = true;

                fcd.UnitObject.RangeMaxCheck = CheckVal;

                if(m_interfaceType == REXInterfaceType.eInterfaceRevitSpecific)
                {
                    fcd.UnitObject.RangeMax = ThisExtension.Units.I2D(baseVal, fcd.nameUnit, fcd.power, m_interfaceName);
                }
                else
                {
                    fcd.UnitObject.RangeMax = ThisExtension.Units.I2D(baseVal, fcd.nameUnit, fcd.power, m_interfaceType);
                }

                m_ObjectInit = false;

                return true;
            }

            return false;
        }

        public bool SetBaseMaxValue(string nameUnitObject, bool CheckVal, double baseVal)
        {
            return SetBaseMaxValue(GetObject(nameUnitObject), CheckVal, baseVal);
        }

        public bool SetBaseMaxValue(IUnitObject myUnitObject, bool CheckVal, double baseVal)
        {
            return SetBaseMaxValue(GetObject(myUnitObject), CheckVal, baseVal);
        }

        /// <summary>
        /// Base variant: the limit is converted with Units.Display using nameUnit and power,
        /// ignoring any DisplayDefinition. AfterParamsChange uses this to restore limits saved by
        /// BeforeParamsChange.
        /// </summary>
        private bool SetBaseMaxValue(FormsControlData fcd, bool CheckVal, double baseVal)
        {
            if (fcd != null)
            {
                m_ObjectInit = true;

                fcd.UnitObject.RangeMaxCheck = CheckVal;
                fcd.UnitObject.RangeMax = ThisExtension.Units.Display(baseVal, fcd.nameUnit, fcd.power);

                m_ObjectInit = false;

                return true;
            }

            return false;
        }

        public bool SetInterfaceMinValue(string nameUnitObject, bool CheckVal, double baseVal)
        {
            return SetInterfaceMinValue(GetObject(nameUnitObject), CheckVal, baseVal);
        }

        public bool SetInterfaceMinValue(IUnitObject myUnitObject, bool CheckVal, double baseVal)
        {
            return SetInterfaceMinValue(GetObject(myUnitObject), CheckVal, baseVal);
        }

        /// <summary>
        /// Same as SetInterfaceMaxValue for the lower limit: the flag is set first, then RangeMin
        /// through Units.I2D.
        /// </summary>
        private bool SetInterfaceMinValue(FormsControlData fcd, bool CheckVal, double baseVal)
        {
            if (fcd != null)
            {
                m_ObjectInit = true;

                fcd.UnitObject.RangeMinCheck = CheckVal;

                if (m_interfaceType == REXInterfaceType.eInterfaceRevitSpecific)
                {
                    fcd.UnitObject.RangeMin = ThisExtension.Units.I2D(baseVal, fcd.nameUnit, fcd.power, m_interfaceName);
                }
                else
                {
                    fcd.UnitObject.RangeMin = ThisExtension.Units.I2D(baseVal, fcd.nameUnit, fcd.power, m_interfaceType);
                }

                m_ObjectInit = false;

                return true;
            }

            return false;
        }

        public bool SetBaseMinValue(string nameUnitObject, bool CheckVal, double baseVal)
        {
            return SetBaseMinValue(GetObject(nameUnitObject), CheckVal, baseVal);
        }

        public bool SetBaseMinValue(IUnitObject myUnitObject, bool CheckVal, double baseVal)
        {
            return SetBaseMinValue(GetObject(myUnitObject), CheckVal, baseVal);
        }

        /// <summary>
        /// Same as SetBaseMaxValue for the lower limit, converted with Units.Display.
        /// </summary>
        private bool SetBaseMinValue(FormsControlData fcd, bool CheckVal, double baseVal)
        {
            if (fcd != null)
            {
                m_ObjectInit = true;

                fcd.UnitObject.RangeMinCheck = CheckVal;
                fcd.UnitObject.RangeMin = ThisExtension.Units.Display(baseVal, fcd.nameUnit, fcd.power);

                m_ObjectInit = false;

                return true;
            }

            return false;
        }
        #endregion

        #region Repeat Param
        /// <summary>
        /// The function checks each control and check current value. If current value not valid set to Default value.
        /// </summary>
        public void AfterParamsChange()
        {
            // Meant to follow BeforeParamsChange: each entry is reconfigured under the current
            // unit settings and refilled from its saved snapshot.
            foreach (FormsControlData obj in m_ObjectControl.Values)
            {
                AfterParamsChange(obj);
            }
        }

        /// <summary>
        /// Resets the control, then derives DataType from the definition. Text display or any Power
        /// above 1 gives OnlyByte, and that test comes first, so an angle with Power 2 becomes
        /// OnlyByte while Power 1 gives WithDMS_Digital. Time gives WithHM, and general or any
        /// other type leaves OnlyString, which the numeric getters and setters skip.
        /// </summary>
        private void SetUnitObject(IUnitObject myUnitObject, DisplayDefinition displayDef)
        {
            myUnitObject.Reset();

            // Get the EControlType
            EControlType type = EControlType.OnlyString;

            if(displayDef.DisplayType == REXUnitsDisplayTypes.eDisplayText || displayDef.Power > 1)
            {
                type = EControlType.OnlyByte;
            }
            // If rotations
            else if(displayDef.DisplayType == REXUnitsDisplayTypes.eDisplayAngle)
            {
                type = EControlType.WithDMS_Digital;
            }
            // If hours/minutes
            else if(displayDef.DisplayType == REXUnitsDisplayTypes.eDisplayTime)
            {
                type = EControlType.WithHM;
            }
            else if (displayDef.DisplayType == REXUnitsDisplayTypes.eDisplayGeneral)
            {
                type = EControlType.OnlyString;
            }

            myUnitObject.DataType = type;
            if (string.IsNullOrEmpty(displayDef.Separator))
            {
                myUnitObject.Separator = displayDef.Separator;
            }
            else
            {
                myUnitObject.Separator = displayDef.Separator;
            }
            // Format flag, rounding increment and symbol are copied exactly as they are, an empty
            // symbol included.
            myUnitObject.EngineeringFormat = displayDef.EngineeringFormat;
            myUnitObject.RoundingIncrement = displayDef.RoundingIncrement;
            myUnitObject.UnitSymbol = displayDef.UnitSymbol;          
        }

        /// <summary>
        /// Builds a fresh definition from ThisExtension.Units on each call, so the control picks up
        /// whatever the unit settings are at that moment.
        /// </summary>
        private void SetUnitObject(IUnitObject myUnitObject, string UnitName, double Power)
        {
            SetUnitObject(myUnitObject, new DisplayDefinition(ThisExtension.Units, UnitName, Power));
        }

        /// <summary>
        /// The function checks each control and check current value. If current value not valid set to Default value.
        /// </summary>
        /// <param name="fcd">class object, from which we take info abot object</param>
        private bool AfterParamsChange(FormsControlData fcd)
        {
            // The range-check flags are read before SetUnitObject runs Reset on the control, and
            // they are passed back together with the saved limits.
            IUnitObject cnt = fcd.UnitObject;

            if (cnt != null)
            {
                bool maxCheck = fcd.UnitObject.RangeMaxCheck;
                bool minCheck = fcd.UnitObject.RangeMinCheck;

                // Uses nameUnit and power only, so a DisplayDefinition given at registration is
                // not reapplied here.
                SetUnitObject(cnt, fcd.nameUnit, fcd.power);

                // Limits and values come from the snapshot fields in base units and are converted
                // to display units under the new settings. Without a prior BeforeParamsChange they
                // are 0.0 and an empty list.
                SetBaseMaxValue(fcd, maxCheck, fcd.max);
                SetBaseMinValue(fcd, minCheck, fcd.min);

                if (cnt.Complex)
                {
                    // Goes through the public IUnitObject overload, which finds the entry again by
                    // unique name before writing.
                    SetComplexDataBase(cnt, fcd.val_list);
                }
                else
                {
                    SetDataBase(cnt, fcd.val);
                }
            }

            return false;
        }

        /// <summary>
        /// The function checks each control and check current value. If current value not valid set to Default value.
        /// </summary>
        public void BeforeParamsChange()
        {
            // Call this before unit settings change, so that every control's value and limits are
            // saved in base units while the old settings still apply.
            foreach (FormsControlData obj in m_ObjectControl.Values)
            {
                BeforeParamsChange(obj);
            }
        }

        /// <summary>
        /// The function checks each control and check current value. If current value not valid set to Default value.
        /// </summary>
        /// <param name="fcd">class object, to which we write info</param>
        private bool BeforeParamsChange(FormsControlData fcd)
        {
            IUnitObject cnt = fcd.UnitObject;

            if (cnt != null)
            {
                // A complex control saves its list and a simple one its single value, and the
                // other field keeps whatever it held before.
                if (cnt.Complex)
                {
                    fcd.val_list = GetComplexDataBase(cnt);
                }
                else
                {
                    fcd.val = GetDataBase(cnt);
                }
                
                // Limits are read from RangeMin and RangeMax through Units.Base, ignoring any
                // DisplayDefinition, whether or not the range checks are on.
                fcd.min = ThisExtension.Units.Base(cnt.RangeMin, fcd.nameUnit, fcd.power);
                fcd.max = ThisExtension.Units.Base(cnt.RangeMax, fcd.nameUnit, fcd.power);

                return true;
            }

            return false;
        }
        #endregion

        #region Events Handlers
        public delegate void EventHandlerChange(IUnitObject sender);
        public delegate void EventHandlerLost(IUnitObject sender);

        /// <summary>
        /// Does nothing while m_ObjectInit is set, so programmatic writes raise no events. For an
        /// edit, it sets the flag so that subscribers writing to controls do not trigger further
        /// events, then raises Error for any state but GoodState, EmptyState included, and Ok
        /// otherwise.
        /// </summary>
        private void UnitObject_TextChanged(object sender, EventArgs e)
        {
            if (!m_ObjectInit)
            {
                m_ObjectInit = true;

                IUnitObject ctr = (IUnitObject)sender;

                if (ctr.GetState() != EControlState.GoodState || ctr.GetState() == EControlState.EmptyState)
                {
                    if (ControlUnitObjectError != null)
                    {
                        ControlUnitObjectError(ctr);
                    }
                }
                else
                    if (ControlUnitObjectOk != null)
                    {
                        ControlUnitObjectOk(ctr);
                    }
            }
            m_ObjectInit = false;
        }

        private void UnitObject_EnableChange(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Passes the control straight to subscribers with no state or guard check.
        /// </summary>
        private void UnitObject_LostFocus(object sender, EventArgs e)
        {
            IUnitObject ctr = (IUnitObject)sender;

            if (ControlUnitObjectLostFocus != null)
            {
                ControlUnitObjectLostFocus(ctr);
            }
        }

        private void UnitObject_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Treats the Return key as a focus loss by forwarding to the LostFocus handler.
            if (e.KeyCode == Keys.Return)
            {
                UnitObject_LostFocus(sender, e);
            }
        }
        #endregion

        #region Operating Whith FormsControlData Function
        /// <summary>
        /// A linear scan by GetUniqueName, so it finds entries stored under a custom key too. If
        /// several entries share a unique name, the first in enumeration order wins, and an
        /// unregistered control gives null.
        /// </summary>
        private FormsControlData GetObject(IUnitObject myUnitObject)
        {
            Dictionary<string, FormsControlData>.Enumerator en = m_ObjectControl.GetEnumerator();

            while (en.MoveNext())
            {
                KeyValuePair<string, FormsControlData> kv = en.Current;
                FormsControlData fcd = kv.Value;

                if (fcd.UnitObject.GetUniqueName().CompareTo(myUnitObject.GetUniqueName()) == 0)
                {
                    return fcd;
                }
            }

            return null;
        }

        /// <summary>
        /// A key lookup that gives null for an unknown name. Every public overload taking a name
        /// relies on this null to fail quietly.
        /// </summary>
        private FormsControlData GetObject(string name)
        {
            FormsControlData fcd;
            if (m_ObjectControl.TryGetValue(name, out fcd))
            {
                return fcd;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// The unit is the Tag text up to the first space, comma or period. With no separator it is
        /// the whole text, and a separator at index 0 gives an empty unit. The power is the first
        /// single digit after that separator: "m2,3" gives "m2" and 3, ",2" gives "" and 2, and "m
        /// Pow12" gives 1. A null Tag keeps "" and 1.
        /// </summary>
        private void GetUnitandPowerformString(object str, out string unit, out int power)
        {
            int numb = 0;
            unit = "";
            power = 1;

            //This function can take the Tag string and parse it returning the Units and the Power
            //Object represent the Tag and must be conversit to a string
            //Example: m Pow1 return Unit = m and Power = 1
            if (str != null)
            {
                string s = str.ToString();
                unit = s;

                for (numb = 0; numb < s.ToString().Length; numb++)
                {
                    String control = s.Substring(numb, 1);
                    if (control == " " || control == "," || control == ".")
                    {
                        if (numb >= 1)
                        {
                            unit = s.Substring(0, numb);
                            break;
                        }
                        else
                        {
                            unit = "";
                            break;
                        }
                    }
                }

                // Int32.TryParse sets power to 0 on every failed character. So "m Pow", with no
                // digit after the space, ends with power 0, while "m" alone never enters this loop
                // and keeps 1.
                for (int j = numb + 1; j < s.Length; j++)
                {
                    String digit = s.Substring(j, 1);

                    if (Int32.TryParse(digit, out power))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only a definition with a non-empty UnitDefinition qualifies. One built by
        /// ReadFromCategory alone fails this test, so its entry converts with nameUnit and power.
        /// </summary>
        private bool IsDisplayDef(FormsControlData fcd)
        {
            return fcd.displayUnitDef != null && !string.IsNullOrEmpty(fcd.displayUnitDef.UnitDefinition);
        }
    }
}
