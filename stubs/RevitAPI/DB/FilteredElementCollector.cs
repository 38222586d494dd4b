// Stand-in for the host CAD program's API (Autodesk.Revit.DB): querying a document's elements by class and category.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID,
        OST_StructuralFraming
    }

    public abstract class ElementFilter
    {
        internal abstract bool PassesFilter(Element element);
    }

    /// <summary>Passes elements of the class or of classes derived from it.</summary>
    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;

        public ElementClassFilter(Type type)
        {
            this.type = type;
        }

        internal override bool PassesFilter(Element element)
        {
            return type.IsInstanceOfType(element);
        }
    }

    /// <summary>The document's elements (in id order) narrowed by each filter applied.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> elements;

        public FilteredElementCollector(Document document)
        {
            elements = document.Elements.OrderBy(element => element.Id.IntegerValue).ToList();
        }

        public FilteredElementCollector OfClass(Type type)
        {
            return WherePasses(new ElementClassFilter(type));
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            elements = elements.Where(element => element.Category == category).ToList();
            return this;
        }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            elements = elements.Where(filter.PassesFilter).ToList();
            return this;
        }

        public IList<Element> ToElements()
        {
            return elements.ToList();
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
