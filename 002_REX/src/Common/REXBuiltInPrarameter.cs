using System;
using Autodesk.Revit.DB;

namespace REX.Common
{
    /// <summary>
    /// Built-in host parameters looked up by name when used, so one build works with host
    /// versions that number them differently.
    /// </summary>
    public class REXBuiltInPrarameter
    {
        public static readonly REXBuiltInPrarameter FAMILY_WIDTH = new REXBuiltInPrarameter("FAMILY_WIDTH_PARAM");
        public static readonly REXBuiltInPrarameter FAMILY_HEIGTH = new REXBuiltInPrarameter("FAMILY_HEIGHT_PARAM");
        public static readonly REXBuiltInPrarameter ALL_MODEL_DESCRIPTION = new REXBuiltInPrarameter("ALL_MODEL_DESCRIPTION");
        public static readonly REXBuiltInPrarameter ALL_MODEL_COST = new REXBuiltInPrarameter("ALL_MODEL_COST");

        private readonly string Name;

        private REXBuiltInPrarameter(string Name)
        {
            this.Name = Name;
        }

        public BuiltInParameter Value
        {
            get { return (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), Name); }
        }
    }
}
