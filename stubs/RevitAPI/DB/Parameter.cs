// Stand-in for the host CAD program's API (Autodesk.Revit.DB): element parameters that keep the value last set.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId
    }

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
        YZ_JUSTIFICATION
    }

    public class Definition
    {
        internal Definition(string name)
        {
            Name = name;
            ParameterGroup = BuiltInParameterGroup.INVALID;
        }

        public string Name { get; private set; }

        public ParameterType ParameterType { get; private set; }

        public BuiltInParameterGroup ParameterGroup { get; private set; }
    }

    /// <summary>A parameter's storage type is that of the value last set (None before any).</summary>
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

        public StorageType StorageType
        {
            get
            {
                if (value is int) return StorageType.Integer;
                if (value is double) return StorageType.Double;
                if (value is string) return StorageType.String;
                if (value is ElementId) return StorageType.ElementId;
                return StorageType.None;
            }
        }

        public bool Set(double value) { this.value = value; return true; }
        public bool Set(int value) { this.value = value; return true; }
        public bool Set(string value) { this.value = value; return true; }
        public bool Set(ElementId value) { this.value = value; return true; }

        public double AsDouble() { return value is double ? (double)value : 0; }
        public int AsInteger() { return value is int ? (int)value : 0; }
        public string AsString() { return value as string; }
        public ElementId AsElementId() { return value as ElementId; }

        public string AsValueString()
        {
            return value is ElementId ? ((ElementId)value).IntegerValue.ToString() : value == null ? null : value.ToString();
        }
    }

    public class ParameterSet : List<Parameter>
    {
    }
}
