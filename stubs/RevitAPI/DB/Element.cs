// Stand-in for the host CAD program's API (Autodesk.Revit.DB): elements of an in-memory document, with ids, names, parameters and locations.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; private set; }
    }

    /// <summary>
    /// An element of a document. Parameters are kept by name or built-in key; asking for one the
    /// element does not hold yet adds it empty, so anything set on an element can be read back.
    /// </summary>
    public class Element
    {
        private readonly Dictionary<string, Parameter> namedParameters = new Dictionary<string, Parameter>();
        private readonly Dictionary<BuiltInParameter, Parameter> builtInParameters = new Dictionary<BuiltInParameter, Parameter>();
        private readonly List<GeometryObject> geometry = new List<GeometryObject>();
        private readonly string name;

        /// <summary>Adds the element to the document, which gives it the next free id.</summary>
        protected Element(Document document, string name)
        {
            this.name = name;
            Id = document.Add(this);
        }

        public ElementId Id { get; private set; }

        public string Name
        {
            get { return name; }
        }

        public Location Location { get; internal set; }

        internal BuiltInCategory Category { get; set; }

        public ParameterSet ParametersMap
        {
            get
            {
                var set = new ParameterSet();
                set.AddRange(namedParameters.Values);
                set.AddRange(builtInParameters.Values);
                return set;
            }
        }

        public Parameter get_Parameter(string name)
        {
            Parameter parameter;
            if (!namedParameters.TryGetValue(name, out parameter))
                namedParameters[name] = parameter = new Parameter(new Definition());
            return parameter;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            Parameter parameter;
            if (!builtInParameters.TryGetValue(parameterId, out parameter))
                builtInParameters[parameterId] = parameter = new Parameter(new Definition());
            return parameter;
        }

        /// <summary>The element's geometry: the solids it was built from (none for most elements).</summary>
        public GeometryElement get_Geometry(Options options)
        {
            return new GeometryElement(geometry);
        }

        protected void AddGeometry(GeometryObject geometryObject)
        {
            geometry.Add(geometryObject);
        }

        public void Dispose()
        {
        }
    }

    public class ElementSet : List<Element>
    {
        public void Insert(Element element)
        {
            if (!Contains(element))
                Add(element);
        }
    }

    public abstract class Location
    {
    }

    public class LocationCurve : Location
    {
        internal LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; private set; }
    }

    public class Level : Element
    {
        public Level(Document document, string name, double elevation) : base(document, name)
        {
            Elevation = elevation;
        }

        public double Elevation { get; private set; }
    }

    public class ProjectInfo : Element
    {
        internal ProjectInfo(Document document) : base(document, "Project Information") { }
    }

    public class View : Element
    {
        internal View(Document document, string name) : base(document, name) { }
    }

    public class Opening : Element
    {
        internal Opening(Document document, string name) : base(document, name) { }
    }

    /// <summary>A family loaded from a file, named after the file; it has one type of the same name.</summary>
    public class Family : Element
    {
        internal Family(Document document, string name) : base(document, name)
        {
            Symbols = new FamilySymbolSet();
            Symbols.Add(new FamilySymbol(document, name));
        }

        public FamilySymbolSet Symbols { get; private set; }
    }

    public class FamilySymbol : Element
    {
        internal FamilySymbol(Document document, string name) : base(document, name) { }
    }

    public class FamilySymbolSet : List<FamilySymbol>
    {
        public int Size
        {
            get { return Count; }
        }

        public FamilySymbolSetIterator ForwardIterator()
        {
            return new FamilySymbolSetIterator(this, false);
        }

        public FamilySymbolSetIterator ReverseIterator()
        {
            return new FamilySymbolSetIterator(this, true);
        }
    }

    public class FamilySymbolSetIterator : APIIterator
    {
        internal FamilySymbolSetIterator(FamilySymbolSet set, bool reverse) : base(set, reverse) { }
    }

    /// <summary>An instance of a family type, named after the type; a beam is structural framing.</summary>
    public class FamilyInstance : Element
    {
        internal FamilyInstance(Document document, FamilySymbol symbol, Curve curve, Structure.StructuralType structuralType)
            : base(document, symbol.Name)
        {
            Location = new LocationCurve(curve);
            if (structuralType == Structure.StructuralType.Beam)
                Category = BuiltInCategory.OST_StructuralFraming;
        }
    }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer(double thickness)
        {
            Thickness = thickness;
        }

        public double Thickness { get; private set; }
    }

    public class CompoundStructure
    {
        public CompoundStructure(IEnumerable<CompoundStructureLayer> layers)
        {
            Layers = layers.ToList();
        }

        public IList<CompoundStructureLayer> Layers { get; private set; }
    }

    public class RoofType : Element
    {
        public RoofType(Document document, string name, CompoundStructure compoundStructure) : base(document, name)
        {
            CompoundStructure = compoundStructure;
        }

        public CompoundStructure CompoundStructure { get; private set; }
    }

    /// <summary>A roof of the given type whose geometry is the given solid.</summary>
    public class RoofBase : Element
    {
        public RoofBase(Document document, string name, RoofType roofType, Solid solid) : base(document, name)
        {
            RoofType = roofType;
            AddGeometry(solid);
        }

        public RoofType RoofType { get; private set; }
    }

    public class BeamSystem : Element
    {
        internal BeamSystem(Document document, string name) : base(document, name) { }
    }
}
