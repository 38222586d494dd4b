// Stand-in for the host CAD program's API (Autodesk.Revit.DB): the project's display units.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum UnitType
    {
        UT_Length
    }

    public enum DisplayUnitType
    {
        DUT_METERS,
        DUT_CENTIMETERS,
        DUT_MILLIMETERS,
        DUT_DECIMAL_FEET,
        DUT_FEET_FRACTIONAL_INCHES,
        DUT_FRACTIONAL_INCHES,
        DUT_DECIMAL_INCHES,
        DUT_METERS_CENTIMETERS
    }

    public enum UnitSymbolType
    {
        UST_NONE
    }

    /// <summary>How values of one unit type are shown: unit, rounding (in that unit) and symbol.</summary>
    public class FormatOptions
    {
        public DisplayUnitType Units { get; set; }

        public double Rounding { get; set; }

        public UnitSymbolType Unitsymbol { get; }
    }

    /// <summary>
    /// The format of each unit type. A (metric) project starts in millimetres rounded to 1; the
    /// options returned can be changed.
    /// </summary>
    public class ProjectUnit
    {
        private readonly Dictionary<UnitType, FormatOptions> formats = new Dictionary<UnitType, FormatOptions>();

        internal ProjectUnit()
        {
        }

        public FormatOptions get_FormatOptions(UnitType unitType)
        {
            FormatOptions options;
            if (!formats.TryGetValue(unitType, out options))
            {
                options = new FormatOptions { Units = DisplayUnitType.DUT_MILLIMETERS, Rounding = 1 };
                formats.Add(unitType, options);
            }
            return options;
        }
    }
}
