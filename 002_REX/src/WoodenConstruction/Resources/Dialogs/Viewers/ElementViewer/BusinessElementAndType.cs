/*
 * Pairs an element with its business type and a selection flag; the parameterless constructor
 * leaves the element null and unselected for later assignment.
 */
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ExtensionImplementation;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer
{
    class BusinessElementAndType
    {
        public Element Element { get; set; }
        public BusinessElementType BusinessElementType { get; set; }
        public bool IsSelected { get; set; }

        public BusinessElementAndType()
        {
        }

        public BusinessElementAndType(Element element, BusinessElementType type)
        {
            Element = element;
            BusinessElementType = type;
        }
    }
}
