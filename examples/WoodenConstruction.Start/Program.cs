using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using REX.WoodenConstruction;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace WoodenConstruction.Start
{
    /// <summary>
    /// Does what the host does to run the add-in: a document with a gable roof on a level, the roof
    /// selected, the command data built and the add-in's external command executed.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            RevitApplication app = new RevitApplication("Structure 2011", "20100615_2115");
            Document doc = new Document(app, DisplayUnit.METRIC);
            new Level(doc, "Level 1", 10);

            // Two slopes meeting at a ridge along X: eaves at z = 10, ridge at z = 16.
            XYZ eaveSouthW = new XYZ(0, 0, 10), eaveSouthE = new XYZ(30, 0, 10);
            XYZ ridgeW = new XYZ(0, 12, 16), ridgeE = new XYZ(30, 12, 16);
            XYZ eaveNorthW = new XYZ(0, 24, 10), eaveNorthE = new XYZ(30, 24, 10);
            Solid solid = new Solid(new Face[]
            {
                new PlanarFace(new[] { eaveSouthW, eaveSouthE, ridgeE, ridgeW }),
                new PlanarFace(new[] { ridgeW, ridgeE, eaveNorthE, eaveNorthW })
            });
            RoofType roofType = new RoofType(doc, "Timber roof", new CompoundStructure(new[]
            {
                new CompoundStructureLayer(0.07), new CompoundStructureLayer(0.66), new CompoundStructureLayer(0.1)
            }));
            RoofBase roof = new RoofBase(doc, "Gable roof", roofType, solid);

            UIApplication uiApp = new UIApplication(app);
            uiApp.ActiveUIDocument.Selection.Elements.Insert(roof);
            ExternalCommandData commandData = new ExternalCommandData(uiApp);
            ElementSet elements = new ElementSet();
            string message = "";

            Result result = new DirectRevitAccess().Execute(commandData, ref message, elements);
            Console.WriteLine("Result: " + result);
            Console.WriteLine("Message: " + message);

            // The add-in's licence watchdog thread runs until the add-in is disposed; like a host,
            // end the process as a whole.
            Environment.Exit(0);
        }
    }
}
