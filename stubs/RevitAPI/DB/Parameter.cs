// Stand-in for the host CAD program's API (Autodesk.Revit.DB): element parameters that keep the value last set.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum ParameterType
    {
        Invalid,
        Length
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1
    }

    public enum BuiltInParameter
    {
        ALL_MODEL_MARK = -1001203,
        ALL_MODEL_DESCRIPTION,
        ALL_MODEL_COST,
        FAMILY_WIDTH_PARAM,
        FAMILY_HEIGHT_PARAM,
        SECTION_NAME,
        STRUCTURAL_BEAM_END0_ELEVATION,
        STRUCTURAL_ELEVATION_AT_BOTTOM,
        YZ_JUSTIFICATION,
        STRUCTURAL_ANALYTICAL_MODEL
    }

    public class Definition
    {
        internal Definition()
        {
            ParameterGroup = BuiltInParameterGroup.INVALID;
        }

        public ParameterType ParameterType { get; private set; }

        public BuiltInParameterGroup ParameterGroup { get; private set; }
    }

    /// <summary>A parameter keeps the value last set; AsString reads it back when it is text.</summary>
    public class Parameter
    {
        private object value;

        internal Parameter(Definition definition)
        {
            Definition = definition;
        }

        public Definition Definition { get; private set; }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Set(double value) { this.value = value; return true; }
        public bool Set(int value) { this.value = value; return true; }
        public bool Set(string value) { this.value = value; return true; }

        public string AsString() { return value as string; }
    }

    public class ParameterSet : List<Parameter>
    {
    }
}
