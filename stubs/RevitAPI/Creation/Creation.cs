// Stand-in for the host CAD program's API (Autodesk.Revit.Creation): factories of geometry and of document elements.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        internal Application() { }

        /// <summary>A line through the two points; only bound lines (segments) are made.</summary>
        public Line NewLine(XYZ start, XYZ end, bool bound)
        {
            return new Line(start, end);
        }

        public Options NewGeometryOptions()
        {
            return new Options();
        }
    }

    public class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document)
        {
            this.document = document;
        }

        /// <summary>Places an instance of the type along the curve (the level is where it is hosted; it does not move it).</summary>
        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            if (symbol == null)
                throw new Exceptions.ArgumentNullException("symbol");
            return new FamilyInstance(document, symbol, curve, structuralType);
        }
    }
}
