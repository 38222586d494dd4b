// Stand-in for the host CAD program's API (Autodesk.Revit.ApplicationServices): the running host application.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application : IDisposable
    {
        public Application(string versionName, string versionBuild)
        {
            VersionName = versionName;
            VersionBuild = versionBuild;
            Create = new Creation.Application();
        }

        public string VersionName { get; private set; }

        public string VersionBuild { get; private set; }

        public Creation.Application Create { get; private set; }

        /// <summary>The document last opened, as shown in the user interface.</summary>
        internal UIDocument ActiveUIDocument { get; private set; }

        internal void Open(Document document)
        {
            ActiveUIDocument = new UIDocument(document);
        }

        public void Dispose()
        {
        }
    }
}
