using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using FeatureTools;
using REX.WoodenConstruction;
using Xunit;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace REX.Tests
{
    /// <summary>
    /// The host's start of the add-in on a selected roof. Under Mono it ends where the extension,
    /// whose fields hold WPF views, is constructed: before the licence check.
    /// </summary>
    [Collection("Host")]
    public class StartTests
    {
        [Fact]
        public void StartOnSelectedRoofFailsWithTheWpfLoadErrorAsMessage()
        {
            RevitApplication app = new RevitApplication("Structure 2011", "20100615_2115");
            Document doc = new Document(app, DisplayUnit.METRIC);
            new Level(doc, "Level 1", 10);
            XYZ ridgeW = new XYZ(0, 12, 16), ridgeE = new XYZ(30, 12, 16);
            Solid solid = new Solid(new Face[]
            {
                new PlanarFace(new[] { new XYZ(0, 0, 10), new XYZ(30, 0, 10), ridgeE, ridgeW }),
                new PlanarFace(new[] { ridgeW, ridgeE, new XYZ(30, 24, 10), new XYZ(0, 24, 10) })
            });
            RoofType roofType = new RoofType(doc, "Timber roof", new CompoundStructure(new[] { new CompoundStructureLayer(0.83) }));
            UIApplication uiApp = new UIApplication(app);
            uiApp.ActiveUIDocument.Selection.Elements.Insert(new RoofBase(doc, "Gable roof", roofType, solid));
            string message = "";

            // The application attaches its licence message handlers and starts the licence
            // watchdog; it is never disposed, so they are put back here.
            var errors = ProcessControl.ErrorMessageFunction;
            var infos = ProcessControl.InfoMessageFunction;
            var logs = ProcessControl.LogMessageFunction;
            try
            {
                Result result = new DirectRevitAccess().Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());

                Assert.Equal(Result.Failed, result);
                Assert.StartsWith("Could not load type of field 'REX.WoodenConstruction.Extension:rafterView'", message);
                Assert.Contains("PresentationCore", message);
            }
            finally
            {
                FeatureTools.Enumerable.SetDefaults();
                ProcessControl.SetDefaults();
                REX.WoodenConstruction.Application.DatabaseTemporaryTable = null;
                ProcessControl.ErrorMessageFunction = errors;
                ProcessControl.InfoMessageFunction = infos;
                ProcessControl.LogMessageFunction = logs;
            }
        }
    }
}
