using Autodesk.REX.Common;

namespace REX.Common
{
    /// <summary>
    /// The extension's units: the engine's unit categories, with values converted between base,
    /// display and interface units. Power is the dimension of the value in the category.
    /// </summary>
    public class REXUnits : REXExtensionObject
    {
        public enum EnumUnits
        {
            Dimensions_Length = 0,
            Dimensions_Angle = 1
        }

        public REXUnits(REXExtension Ext) : base(Ext)
        {
        }

        /// <summary>
        /// The engine's units, which hold the categories.
        /// </summary>
        public REXEngineUnits UnitsBase
        {
            get { return ThisContext.Engine.Units; }
        }

        /// <summary>
        /// The name of the category in the engine.
        /// </summary>
        public static string GetUnitName(EnumUnits Unit)
        {
            return Unit.ToString();
        }

        public string DisplayName(string UnitName, double Power)
        {
            return UnitsBase.DisplayName(UnitName, Power);
        }

        /// <summary>Display value to base value.</summary>
        public double Base(double Value, string UnitName, double Power)
        {
            return UnitsBase.Base(Value, UnitName, Power);
        }

        /// <summary>Interface value to base value.</summary>
        public double Base(double Value, string UnitName, double Power, REXInterfaceType Type)
        {
            return UnitsBase.Base(Value, UnitName, Power, Type);
        }

        public double Base(double Value, string UnitName, double Power, string InterfaceName)
        {
            return UnitsBase.Base(Value, UnitName, Power, InterfaceName);
        }

        /// <summary>Base value to display value.</summary>
        public double Display(double Value, string UnitName, double Power)
        {
            return UnitsBase.Display(Value, UnitName, Power);
        }

        /// <summary>Base value to interface value.</summary>
        public double Interface(double Value, string UnitName, double Power, REXInterfaceType Type)
        {
            return UnitsBase.Interface(Value, UnitName, Power, Type);
        }

        public double Interface(double Value, string UnitName, double Power, string InterfaceName)
        {
            return UnitsBase.Interface(Value, UnitName, Power, InterfaceName);
        }

        /// <summary>Interface value to display value.</summary>
        public double I2D(double Value, string UnitName, double Power, REXInterfaceType Type)
        {
            return UnitsBase.I2D(Value, UnitName, Power, Type);
        }

        public double I2D(double Value, string UnitName, double Power, string InterfaceName)
        {
            return UnitsBase.I2D(Value, UnitName, Power, InterfaceName);
        }

        /// <summary>Value in the unit UnitDefinition names to base value.</summary>
        public double CalculateToBase(double Value, double Power, string UnitDefinition)
        {
            return UnitsBase.CalculateToBase(Value, Power, UnitDefinition);
        }

        public double CalculateFromBase(double Value, double Power, string UnitDefinition)
        {
            return UnitsBase.CalculateFromBase(Value, Power, UnitDefinition);
        }
    }
}
