// Stand-in for the host CAD program's API (Autodesk.Revit.DB): an in-memory document holding elements by id.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public enum DisplayUnit
    {
        METRIC
    }

    public class Document
    {
        private readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        private int nextId = 1;

        /// <summary>Opens an empty document and makes it the application's active document.</summary>
        public Document(Application application, DisplayUnit displayUnitSystem)
        {
            DisplayUnitSystem = displayUnitSystem;
            ProjectUnit = new ProjectUnit();
            Create = new Creation.Document(this);
            ProjectInformation = new ProjectInfo(this);
            application.Open(this);
        }

        public Creation.Document Create { get; private set; }

        public DisplayUnit DisplayUnitSystem { get; private set; }

        public ProjectUnit ProjectUnit { get; private set; }

        /// <summary>The element holding the project's own data.</summary>
        public ProjectInfo ProjectInformation { get; private set; }

        internal IEnumerable<Element> Elements
        {
            get { return elements.Values; }
        }

        internal ElementId Add(Element element)
        {
            elements.Add(nextId, element);
            return new ElementId(nextId++);
        }

        public Element GetElement(ElementId id)
        {
            Element element;
            elements.TryGetValue(id.IntegerValue, out element);
            return element;
        }

        public void Delete(ElementId elementId)
        {
            elements.Remove(elementId.IntegerValue);
        }

        public void Delete(Element element)
        {
            Delete(element.Id);
        }

        /// <summary>
        /// Loads the family in the file (a placeholder: only its name counts). The family is named
        /// after the file name without extension. Returns false if the file does not exist or the
        /// document already has a family of that name.
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            family = null;
            string name = Path.GetFileNameWithoutExtension(filename);
            if (!File.Exists(filename) || elements.Values.OfType<Family>().Any(f => f.Name == name))
                return false;
            family = new Family(this, name);
            return true;
        }

        public void Regenerate()
        {
        }
    }

    /// <summary>Groups changes; the document applies every change at once, so there is nothing to hold back.</summary>
    public class SubTransaction
    {
        public SubTransaction(Document document)
        {
        }

        public void Start()
        {
        }

        public void Commit()
        {
        }
    }
}
