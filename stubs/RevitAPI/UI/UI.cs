// Stand-in for the host CAD program's API (Autodesk.Revit.UI): the user interface side of the host and its external commands.
using System;
using Autodesk.Revit.Collections;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Cancelled,
        Failed
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class UIApplication
    {
        public UIApplication(ApplicationServices.Application application)
        {
            Application = application;
        }

        public ApplicationServices.Application Application { get; private set; }

        /// <summary>The application's active document; null while none is open.</summary>
        public UIDocument ActiveUIDocument
        {
            get { return Application.ActiveUIDocument; }
        }
    }

    public class UIDocument : IDisposable
    {
        internal UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection();
        }

        public Document Document { get; private set; }

        public Selection.Selection Selection { get; private set; }

        public void Dispose()
        {
        }
    }

    /// <summary>What the host hands an external command: the application and the journal data.</summary>
    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
            Data = new StringStringMap();
        }

        public UIApplication Application { get; private set; }

        public StringStringMap Data { get; private set; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>The elements the user has selected; a host selects by inserting into Elements.</summary>
    public class Selection
    {
        internal Selection()
        {
            Elements = new ElementSet();
        }

        public ElementSet Elements { get; private set; }
    }
}
