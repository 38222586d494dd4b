using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using REX.Common.Parameters;

namespace Autodesk.REX.Common.Revit.Parameters
{
    /// <summary>
    /// Module data in the parameters of the elements of the host's active document; project data
    /// goes to the document's project information.
    /// </summary>
    public class REXBaseParameters : REXParametersControl2<Application, Element>
    {
        /// <summary>
        /// Progress of binding the module's parameters to the document; a host that must bind
        /// them reports through these.
        /// </summary>
        public virtual void OnStartBinding(int Length)
        {
        }

        public virtual void OnStepBinding()
        {
        }

        public virtual void OnEndBinding()
        {
        }

        /// <summary>
        /// Whether the project of the application's active document holds this module's data.
        /// </summary>
        public bool Exists(Application RevitApp)
        {
            Document Doc = ActiveDocument(RevitApp);
            return Doc != null && State(Doc.ProjectInformation) != REXParameter.ParameterState.None;
        }

        private static Document ActiveDocument(Application RevitApp)
        {
            if (RevitApp == null)
                return null;
            UIDocument UIDoc = new UIApplication(RevitApp).ActiveUIDocument;
            return UIDoc != null ? UIDoc.Document : null;
        }

        protected override bool HasParameter(Element Element, string Name)
        {
            return Element.get_Parameter(Name) != null;
        }

        protected override string GetParameter(Element Element, string Name)
        {
            Parameter Param = Element.get_Parameter(Name);
            return Param != null ? Param.AsString() : null;
        }

        protected override bool SetParameter(Element Element, string Name, string Value)
        {
            Parameter Param = Element.get_Parameter(Name);
            return Param != null && Param.Set(Value);
        }

        protected override int GetElementId(Element Element)
        {
            return Element.Id.IntegerValue;
        }

        protected override Element GetElement(int Id)
        {
            Document Doc = ActiveDocument(AppRef);
            return Doc != null ? Doc.GetElement(new ElementId(Id)) : null;
        }

        protected override Element GetProjectElement()
        {
            Document Doc = ActiveDocument(AppRef);
            return Doc != null ? Doc.ProjectInformation : null;
        }
    }
}
