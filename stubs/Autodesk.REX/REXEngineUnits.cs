// Stand-in for the extension framework's units engine: unit categories, conversions, category events (Autodesk.REX.Common).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.REX.Common
{
    public delegate void REXUnitsCategorySettingsHandler(object sender, ref REXUnitsCategorySettingsEventArgs e);

    /// <summary>
    /// One category offered to the host: ExternalUnitId is the host's unit type name, Data holds
    /// "Id" (the display unit) and "Suffix" (null hides the unit symbol).
    /// </summary>
    public class REXUnitsCategorySettingsEventArgs : EventArgs
    {
        public string Name;
        public object ExternalUnitId;
        public double Precision;
        public bool Exponential;
        public Dictionary<string, object> Data = new Dictionary<string, object>();
    }

    /// <summary>
    /// Unit categories by name ("Dimensions_Length", "Dimensions_Angle"). A value is kept in three
    /// units: base (SI: metres, radians), display (the category's display unit) and interface
    /// (the host's internal units: feet, radians, whatever the interface type). Power is the
    /// dimension, e.g. 2 for an area in a length category. An unknown category converts 1:1.
    /// </summary>
    public class REXEngineUnits
    {
        private class Unit
        {
            public double Factor;
            public string Symbol;
            public Unit(double Factor, string Symbol) { this.Factor = Factor; this.Symbol = Symbol; }
        }

        private class Category
        {
            public string HostUnitId;
            public double InterfaceFactor;
            public string DisplayUnit;
            public double Precision;
            public bool Exponential;
            public bool ShowSymbol = true;
            public REXUnitsDisplayTypes DisplayType;
        }

        /// <summary>
        /// Display units by the host's names; Factor is the base value of one unit.
        /// </summary>
        private static readonly Dictionary<string, Unit> Units = new Dictionary<string, Unit>
        {
            { "DUT_METERS", new Unit(1.0, "m") },
            { "DUT_METERS_CENTIMETERS", new Unit(1.0, "m") },
            { "DUT_CENTIMETERS", new Unit(0.01, "cm") },
            { "DUT_MILLIMETERS", new Unit(0.001, "mm") },
            { "DUT_DECIMAL_FEET", new Unit(0.3048, "ft") },
            { "DUT_FEET_FRACTIONAL_INCHES", new Unit(0.3048, "ft") },
            { "DUT_DECIMAL_INCHES", new Unit(0.0254, "in") },
            { "DUT_FRACTIONAL_INCHES", new Unit(0.0254, "in") },
            { "DUT_DECIMAL_DEGREES", new Unit(Math.PI / 180.0, "°") },
        };

        private readonly Dictionary<string, Category> Categories = new Dictionary<string, Category>();
        private static readonly Category NoUnit = new Category { InterfaceFactor = 1.0, Precision = 0.01, ShowSymbol = false, DisplayType = REXUnitsDisplayTypes.eDisplayGeneral };

        public event REXUnitsCategorySettingsHandler CategoryEventHandler;

        /// <summary>
        /// Lengths show in millimetres in the metric system and in inches otherwise; angles in
        /// degrees.
        /// </summary>
        public REXEngineUnits(REXUnitsSystemType UnitsSystem)
        {
            bool Metric = UnitsSystem == REXUnitsSystemType.UnitsMetric;
            Categories.Add("Dimensions_Length", new Category
            {
                HostUnitId = "UT_Length",
                InterfaceFactor = 0.3048,
                DisplayUnit = Metric ? "DUT_MILLIMETERS" : "DUT_DECIMAL_INCHES",
                Precision = Metric ? 1.0 : 0.01,
                DisplayType = REXUnitsDisplayTypes.eDisplayText
            });
            Categories.Add("Dimensions_Angle", new Category
            {
                InterfaceFactor = 1.0,
                DisplayUnit = "DUT_DECIMAL_DEGREES",
                Precision = 0.01,
                DisplayType = REXUnitsDisplayTypes.eDisplayAngle
            });
        }

        /// <summary>
        /// Offers the categories the host has a unit type for (lengths) to the handlers of the host
        /// product Type, then takes the display unit, precision, format and symbol they set.
        /// Without a host product nothing is offered.
        /// </summary>
        public void SetCategories(REXInterfaceType Type)
        {
            if (Type == REXInterfaceType.None || Type == REXInterfaceType.Undefined)
                return;

            foreach (KeyValuePair<string, Category> Pair in Categories)
            {
                Category Cat = Pair.Value;
                if (Cat.HostUnitId == null)
                    continue;
                REXUnitsCategorySettingsEventArgs e = new REXUnitsCategorySettingsEventArgs();
                e.Name = Pair.Key;
                e.ExternalUnitId = Cat.HostUnitId;
                e.Precision = Cat.Precision;
                e.Exponential = Cat.Exponential;
                e.Data.Add("Id", Cat.DisplayUnit);
                e.Data.Add("Suffix", Cat.ShowSymbol ? Units[Cat.DisplayUnit].Symbol : null);

                if (CategoryEventHandler != null)
                    CategoryEventHandler(this, ref e);

                object Id;
                if (e.Data.TryGetValue("Id", out Id) && Id is string && Units.ContainsKey((string)Id))
                    Cat.DisplayUnit = (string)Id;
                object Suffix;
                Cat.ShowSymbol = !e.Data.TryGetValue("Suffix", out Suffix) || Suffix != null;
                Cat.Precision = e.Precision;
                Cat.Exponential = e.Exponential;
            }
        }

        private Category Find(string UnitName)
        {
            Category Cat;
            return UnitName != null && Categories.TryGetValue(UnitName, out Cat) ? Cat : NoUnit;
        }

        private double DisplayFactor(string UnitName, double Power)
        {
            Category Cat = Find(UnitName);
            return Cat.DisplayUnit == null ? 1.0 : Math.Pow(Units[Cat.DisplayUnit].Factor, Power);
        }

        private double InterfaceFactor(string UnitName, double Power)
        {
            return Math.Pow(Find(UnitName).InterfaceFactor, Power);
        }

        public REXUnitsDisplayTypes DisplayType(string UnitName)
        {
            return Find(UnitName).DisplayType;
        }

        /// <summary>
        /// The rounding increment in display units; the same for every power.
        /// </summary>
        public double Precision(string UnitName)
        {
            return Find(UnitName).Precision;
        }

        public double Precision(string UnitName, double Power)
        {
            return Precision(UnitName);
        }

        public bool Exponential(string UnitName)
        {
            return Find(UnitName).Exponential;
        }

        public string DecimalSeparatorDisplay
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        /// <summary>
        /// The display unit's symbol, with the power after it when it is not 1 ("mm2").
        /// </summary>
        public string DisplayName(string UnitName, double Power)
        {
            Category Cat = Find(UnitName);
            if (!Cat.ShowSymbol || Cat.DisplayUnit == null)
                return "";
            return Units[Cat.DisplayUnit].Symbol + (Power != 1 ? Power.ToString(CultureInfo.InvariantCulture) : "");
        }

        /// <summary>Display value to base value.</summary>
        public double Base(double Value, string UnitName, double Power)
        {
            return Value * DisplayFactor(UnitName, Power);
        }

        /// <summary>Base value to display value.</summary>
        public double Display(double Value, string UnitName, double Power)
        {
            return Value / DisplayFactor(UnitName, Power);
        }

        /// <summary>Interface value to base value.</summary>
        public double Base(double Value, string UnitName, double Power, REXInterfaceType Type)
        {
            return Value * InterfaceFactor(UnitName, Power);
        }

        public double Base(double Value, string UnitName, double Power, string InterfaceName)
        {
            return Value * InterfaceFactor(UnitName, Power);
        }

        /// <summary>Base value to interface value.</summary>
        public double Interface(double Value, string UnitName, double Power, REXInterfaceType Type)
        {
            return Value / InterfaceFactor(UnitName, Power);
        }

        public double Interface(double Value, string UnitName, double Power, string InterfaceName)
        {
            return Value / InterfaceFactor(UnitName, Power);
        }

        /// <summary>Interface value to display value.</summary>
        public double I2D(double Value, string UnitName, double Power, REXInterfaceType Type)
        {
            return Display(Base(Value, UnitName, Power, Type), UnitName, Power);
        }

        public double I2D(double Value, string UnitName, double Power, string InterfaceName)
        {
            return Display(Base(Value, UnitName, Power, InterfaceName), UnitName, Power);
        }

        /// <summary>
        /// Value in the display unit named by UnitDefinition (e.g. "DUT_CENTIMETERS") to base;
        /// an unknown unit converts 1:1.
        /// </summary>
        public double CalculateToBase(double Value, double Power, string UnitDefinition)
        {
            Unit U;
            return Units.TryGetValue(UnitDefinition ?? "", out U) ? Value * Math.Pow(U.Factor, Power) : Value;
        }

        public double CalculateFromBase(double Value, double Power, string UnitDefinition)
        {
            Unit U;
            return Units.TryGetValue(UnitDefinition ?? "", out U) ? Value / Math.Pow(U.Factor, Power) : Value;
        }
    }
}
