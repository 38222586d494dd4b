using Autodesk.REX.Common;
using REX.Common;
using REX.WoodenConstruction.Enums;

namespace REX.WoodenConstruction.Main
{
    /// <summary>
    /// A value kept in base units and read or written in interface (host) or display units
    /// through the units of the extension given to Init.
    /// </summary>
    public class RexValue
    {
        private static Extension ext;
        private readonly string unitName;
        private readonly REXInterfaceType interfaceType;

        internal RexValue(REXUnits.EnumUnits unit)
            : this(unit, REXInterfaceType.Revit)
        {
        }

        internal RexValue(REXUnits.EnumUnits unit, REXInterfaceType type)
        {
            unitName = REXUnits.GetUnitName(unit);
            interfaceType = type;
        }

        internal static Extension Ext
        {
            get { return ext; }
        }

        internal static void Init(Extension extension)
        {
            ext = extension;
        }

        internal double Base { get; set; }

        internal double Interface
        {
            get { return ext.Units.Interface(Base, unitName, 1, interfaceType); }
            set { Base = ext.Units.Base(value, unitName, 1, interfaceType); }
        }

        internal double Display
        {
            get { return ext.Units.Display(Base, unitName, 1); }
            set { Base = ext.Units.Base(value, unitName, 1); }
        }

        internal double this[UnitInterfaceEnum unit]
        {
            get
            {
                switch (unit)
                {
                    case UnitInterfaceEnum.Display: return Display;
                    case UnitInterfaceEnum.Revit: return Interface;
                    default: return Base;
                }
            }
        }

        internal static double ConvertLengthInterfaceToDisplayValue(double value)
        {
            return new RexValue(REXUnits.EnumUnits.Dimensions_Length) { Interface = value }.Display;
        }

        internal static double ConvertLengthBaseToDisplayValue(double value)
        {
            return new RexValue(REXUnits.EnumUnits.Dimensions_Length) { Base = value }.Display;
        }

        internal static double ConvertLengthDisplayToBaseValue(double value)
        {
            return new RexValue(REXUnits.EnumUnits.Dimensions_Length) { Display = value }.Base;
        }
    }
}
