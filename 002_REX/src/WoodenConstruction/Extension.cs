/*
 * Drives a roof-framing REX extension inside Revit. It picks one roof from the user's selection
 * and turns that roof's geometry into a connected set of surfaces. It then shows one tab per
 * member kind, builds the members on run, and saves its data back onto the roof when results are
 * shown. OnCreate must run before OnCreateLayout, because the layout counts openings on the
 * geometry that ParseSelectionBeam stores in Data. The Is*Active properties and SetFocusBackToWPF
 * only work between OnCreateLayout and OnClose, while the tab containers exist. Most lifecycle
 * callbacks also forward to a companion object that OnInitialize creates only for the Revit
 * product, and a false answer from it stops initialization, running or closing.
 */
namespace REX.WoodenConstruction
{
    using REX.Common;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Management;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Autodesk.REX.Common;
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using REX.WoodenConstruction.Main;
    using REX.WoodenConstruction.Main.ConcreteElements;
    using REX.WoodenConstruction.Main.ExtensionImplementation;
    using REX.WoodenConstruction.Main.Revit;
    using REX.WoodenConstruction.Resources.Dialogs;
    using ResourcesCore;
    using REX.WoodenConstruction.Resources.Dialogs.Viewers;
    using REX.WoodenConstruction.Resources.Other;
    using REX.WoodenConstruction.Resources.Strings;
    using REX.WoodenConstruction.Enums;
    using REX.WoodenConstruction.Resources.Persisters;
    using ElementViewer = REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;


    /// <summary>
    /// Rozbudowa aplikacji REX o jej logiczną część w wersji Lite.
    /// </summary>
    internal class Extension : REXExtension
    {
        /// <summary>
        /// Tab containers are built in OnCreateLayout and disposed and set to null in OnClose.
        /// Outside that window the Is*Active properties and SetFocusBackToWPF dereference null for
        /// these five.
        /// </summary>
        private TabContainer<RafterViewWPF> rafterView;
        private TabContainer<HipValleyViewWPF> hipValleyView;
        private TabContainer<RidgeViewWPF> ridgeView;
        private TabContainer<CollarViewWPF> collarView;
        private TabContainer<GriderViewWPF> griderView;
        /// <summary>
        /// Created only when the roof has at least one opening, so it stays null for roofs without
        /// openings; every member that reads it checks for null first.
        /// </summary>
        private TabContainer<OpeningViewWPF> openingView;
        /// <summary>
        /// Data and results objects are created in the constructor and handed out by Data/GetData
        /// and Results/GetResults, so they already exist when any lifecycle callback runs.
        /// </summary>
        private Data DataRef;
        private Results ResultsRef;
        /// <summary>
        /// The form and control are created lazily on the first GetForm or MainControl call and
        /// reused afterwards.
        /// </summary>
        private MainForm FormRef;
        private MainControl ControlRef;
        private ExtensionSettings ExtensionSettingsRef;
        private ExtensionAPI ExtensionAPIRef;
        /// <summary>
        /// Set in OnInitialize only when the host product is Revit; otherwise it stays null, and
        /// every forwarding call below checks it before use.
        /// </summary>
        private IREXExtension ExtensionRef;

        internal bool IsRafterActive
        {
            // Reads the flag that OnActivateLayout writes when the Rafters tab is selected or
            // left.
            get { return rafterView.GetChild.Activate; }
        }

        internal bool IsHipValleyActive
        {
            get { return hipValleyView.GetChild.Activate; }
        }

        internal bool IsRidgeActive
        {
            get { return ridgeView.GetChild.Activate; }
        }

        internal bool IsCollarActive
        {
            get { return collarView.GetChild.Activate; }
        }

        internal bool IsGriderActive
        {
            get { return griderView.GetChild.Activate; }
        }

        internal bool IsOpeningActive
        {
            // The Openings tab may never be created, so this returns false when it is missing
            // instead of throwing.
            get { return (openingView != null) && (openingView.GetChild.Activate); }
        }

        /// <summary>
        /// The roof chosen by ParseSelectionBeam; SetHost and OnShowResults act on it, and it stays
        /// null when no single roof was found.
        /// </summary>
        internal Autodesk.Revit.DB.RoofBase SelectedRoof { get; set; }
        /// <summary>
        /// One helper instance is shared across the whole extension. OnCreate calls Setup on it
        /// before ParseSelectionBeam uses GetHost and LoadFromHost. OnClear reads host ids through
        /// it, and OnShowResults saves data to the roof with it.
        /// </summary>
        private REX.Common.Revit.Parameters.REXParameters rexParameters = new REX.Common.Revit.Parameters.REXParameters();

        /// <summary>
        ///  Zwraca parametry REX.
        /// </summary>
        private REX.Common.Revit.Parameters.REXParameters Parameters
        {
            get { return this.rexParameters; }
        }

        /// <summary>
        /// Przechowuje ID roof na którym wykonywana jest operacja.
        /// </summary>
        private int HostId { get; set; }

        /// <summary>
        /// Ustawia parametr HostId na REX.
        /// </summary>
        /// <param name="instance"></param>
        internal void SetHost(FamilyInstance instance)
        {
            if (this.rexParameters != null)
            {
                // Records the selected roof as host of the given instance; nothing is written
                // while no roof is chosen or when the instance is null.
                if (this.SelectedRoof != null && instance != null)
                    this.rexParameters.SetHostId(this.SelectedRoof, instance);
            }
        }

        /// <summary>
        /// Uruchamia rozszerzenie
        /// </summary>
        private void RunExtensoin()
        {
        }

        /// <summary>
        /// Wybiera belkę z aktywnego widoku.
        /// </summary>
        /// <returns></returns>
        private bool ParseSelectionBeam()
        {
            using (Autodesk.Revit.ApplicationServices.Application app = Revit.CommandData().Application.Application)
            {
                using (Autodesk.Revit.UI.UIDocument uiDoc = Revit.CommandData().Application.ActiveUIDocument)
                {
                    // Candidate roofs are every selected roof element plus the host roof of a
                    // selected member instance. Exactly one candidate is accepted below.
                    List<RoofBase> beams = new List<RoofBase>();
                    foreach (Element el in uiDoc.Selection.Elements)
                    {
                        RoofBase beam = el as RoofBase;
                        if (beam != null)
                            beams.Add(beam);

                        FamilyInstance instance = el as FamilyInstance;
                        if (instance != null)
                        {
                            // Only instances with these six names count as members placed by this
                            // module; any other family instance is ignored.
                            if (instance.Name == "DoubleCollar" || instance.Name == "SimpleCollar"
                            || instance.Name == "GirderBeam" || instance.Name == "HipValleyBeam" || instance.Name == "RafterBeam" || instance.Name == "RidgeBeam")
                            {
                                RoofBase host = rexParameters.GetHost(el) as RoofBase;
                                if (host != null)
                                {
                                    beams.Add(host);
                                    // The break ends the scan of the whole selection at the first
                                    // member whose host resolves, so later elements are not
                                    // examined. If a roof comes before a rafter hosted on it, that
                                    // roof is added twice, Count becomes 2, and the
                                    // multiple-selection message follows.
                                    break;
                                }
                            }
                        }
                    }
                    // Only a single candidate proceeds; zero or several lead to the message in the
                    // else branch and a false return.
                    if (beams.Count == 1)
                    {
                        this.SelectedRoof = beams[0];
                        this.Data.InitializeData(app);
                        // Sizes are derived from the total layer thickness. A thickness of 0.5
                        // gives rafter height 0.5, cutting 0.1 and width 0.2, all in Revit's
                        // internal length units.
                        this.Data.RoofSolidThicknesInterface = GetRoofThickness(this.SelectedRoof);
                        this.Data.RafterHeigth = this.Data.RoofSolidThicknesInterface;
                        this.Data.RafterCuting = 0.2 * this.Data.RafterHeigth;
                        this.Data.RafterWidth = 0.4 * this.Data.RafterHeigth;
                        // The fixed spacing is given in millimetres, unlike the thickness-based
                        // values above.
                        this.Data.FixedSpacing = 800; // mm
                        this.Data.StartMode = StartModeEnum.CreateRafterSystem;

                        // OnClear later compares this id with the host id stored on placed members
                        // to decide what to delete.
                        this.HostId = this.SelectedRoof.Id.IntegerValue;
                        // Data saved on the roof by OnShowResults in an earlier session takes
                        // precedence. Geometry is extracted from the roof itself only when no
                        // stored data is found.
                        bool hasData = rexParameters.LoadFromHost(this.SelectedRoof, REXSystem.DataOperationType.Data);
                        if (!hasData)
                        {
                            try
                            {
                                ExtractRoofGeometry(app, this.SelectedRoof);
                            }
                            catch (Exception)
                            {
                                // Any exception during extraction counts as an unsupported roof,
                                // for example ExtractRoofFaces indexing an empty list when no
                                // usable face remains. Returning false makes OnCreate close the
                                // extension.
                                MessageBox.Show(GetWindowForParent(), CommonStrings.UnsupportedRoof, CommonStrings.UnsuportedRoofCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return false;
                            }
                        }
                        else
                        {
                            // Loaded geometry goes through PostDeserialization instead of being
                            // extracted again.
                            this.Data.RoofGeometry.PostDeserialization();
                        }
                        // The static geometry reference on BeamSystemFace is set on both paths, so
                        // it always matches Data.RoofGeometry after a successful selection.
                        BeamSystemFace.RoofGeometry = this.Data.RoofGeometry;
                    }
                    else
                    {
                        // The body text is always SelectOneRoof; the caption is SelectionEmpty for
                        // zero candidates and MultipleSelection for two or more.
                        MessageBox.Show(GetWindowForParent(), CommonStrings.SelectOneRoof, beams.Count < 1 ? CommonStrings.SelectionEmpty : CommonStrings.MultipleSelection, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Zwraca wybrany typ jednostki, w zależności od wartości w UnitType
        /// </summary>
        /// <returns></returns>
        private String GetLengthUnit()
        {
            // Maps the project's length display unit to a short symbol. Both metre formats give
            // "m" and all three inch formats give "in". Any other unit gives an empty string, so
            // GetDimensionSymbol then returns "[]".
            FormatOptions fo = Revit.ActiveDocument.ProjectUnit.get_FormatOptions(UnitType.UT_Length);
            switch (fo.Units)
            {
                case DisplayUnitType.DUT_METERS:
                case DisplayUnitType.DUT_METERS_CENTIMETERS: return "m";
                case DisplayUnitType.DUT_CENTIMETERS: return "cm";
                case DisplayUnitType.DUT_MILLIMETERS: return "mm";
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES:
                case DisplayUnitType.DUT_FRACTIONAL_INCHES:
                case DisplayUnitType.DUT_DECIMAL_INCHES: return "in";
                case DisplayUnitType.DUT_DECIMAL_FEET: return "ft";
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Sprawdza czy projekt ustawiony jest w metrycznych jednostach.
        /// </summary>
        /// <returns></returns>
        internal Boolean IsLengthMetricUnits()
        {
            // True only for metres, metres-centimetres, centimetres and millimetres; feet, inches
            // and every other unit give false.
            FormatOptions fo = Revit.ActiveDocument.ProjectUnit.get_FormatOptions(UnitType.UT_Length);

            switch (fo.Units)
            {
                case DisplayUnitType.DUT_METERS:
                case DisplayUnitType.DUT_METERS_CENTIMETERS:
                case DisplayUnitType.DUT_CENTIMETERS:
                case DisplayUnitType.DUT_MILLIMETERS: return true;
                default: break;
            }
            return false;
        }

        /// <summary>
        /// Pobiera jednostke.
        /// </summary>
        /// <returns></returns>
        internal String GetDimensionSymbol()
        {
            // A project shown in millimetres yields "[mm]".
            return "[" + GetLengthUnit() + "]";
        }

        /// <summary>
        /// Tworzy instacje FamilyInstance.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="doc"></param>
        private void CreateFamilyInstance(Autodesk.Revit.ApplicationServices.Application app, Autodesk.Revit.DB.Document doc)
        {

        }

        /// <summary>
        /// Przycina belkę
        /// </summary>
        /// <param name="app"></param>
        /// <param name="doc"></param>
        private void CutDownBeam(Autodesk.Revit.ApplicationServices.Application app, Autodesk.Revit.DB.Document doc)
        {
            try
            {
                UIApplication uiApp = new UIApplication(app);

                Autodesk.Revit.UI.Selection.Selection sel = uiApp.ActiveUIDocument.Selection;
                var enumerator = sel.Elements.GetEnumerator();
                enumerator.MoveNext();
                FamilyInstance element = enumerator.Current as FamilyInstance;
                GeometryElement geo = element.get_Geometry(new Autodesk.Revit.DB.Options());
                foreach (GeometryObject go in geo.Objects)
                {
                    Solid so = go as Solid;
                    if (so != null)
                    {
                        EdgeArrayArray eaa = so.Edges;
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.System.SystemBase.Errors.AddError(ex.Message, ex.StackTrace, null, REXErrorLevel.Error);

            }
        }

        /// <summary>
        /// Zwraca grubość wybranej połaci
        /// </summary>
        /// <param name="roof"></param>
        /// <returns></returns>
        private double GetRoofThickness(RoofBase roof)
        {
            // Adds up every layer of the roof type's compound structure, so layers of 0.1 and 0.3
            // give 0.4. A null roof gives 0, and every rafter size derived from it is then 0.
            double thick = 0;


            if (roof != null)
            {

                foreach (CompoundStructureLayer csl in roof.RoofType.CompoundStructure.Layers)
                {
                    thick += csl.Thickness;
                }
            }
            return thick;
        }


        /// <summary>
        /// Getting Faces.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="roof"></param>
        private void ExtractRoofGeometry(Autodesk.Revit.ApplicationServices.Application app, RoofBase roof)
        {
            Options opt = app.Create.NewGeometryOptions();
            // Asks Revit to attach references to the returned faces and edges.
            opt.ComputeReferences = true;
            GeometryElement geomElem = roof.get_Geometry(opt);
            List<BeamSystemFace> newFaces = ExtractRoofFaces(app, geomElem);
            // The new wrapper is stored in Data and initialized with this extension. Only after
            // that does each face compute its beam positions.
            this.Data.RoofGeometry = new RoofGeometryWrapper(newFaces);
            this.Data.RoofGeometry.Initialize(this);
            newFaces.ForEach(x => x.CalculateBeamPositions());
        }

        /// <summary>
        /// Pobiera liste scian oraz napraw jej błędy.
        /// </summary>
        /// <param name="geomElem"></param>
        /// <returns></returns>
        private List<BeamSystemFace> ExtractFaces(GeometryElement geomElem)
        {
            List<BeamSystemFace> retList = new List<BeamSystemFace>();
            if (null != geomElem)
            {
                List<PlanarFace> fList = new List<PlanarFace>();
                PlanarFace tempFace = null;
                foreach (GeometryObject g in geomElem.Objects)
                {
                    if (g is Solid)
                    {

                        foreach (Face f in (g as Solid).Faces)
                        {
                            tempFace = (f as PlanarFace);
                            if (tempFace != null && tempFace.Normal.Z > 0)
                            {
                                fList.Add(tempFace);
                            }
                        }
                    }
                }
                {
                    //Collection
                    FaceCollection extractor = new FaceCollection(fList);

                    {
                        int index = 0;
                        uint id = 1;
                        foreach (PlanarFace planar in extractor.Extract())
                        {
                            BeamSystemFace face = new BeamSystemFace(planar, Revit.CommandData().Application.Application, index++);
                            face.Spacing.Base = 0.800000011920929;
                            face.Enumeratebeams(ref id);
                            retList.Add(face);

                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Pobiera faces dla roof.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="geomElem"></param>
        /// <returns></returns>
        private List<BeamSystemFace> ExtractRoofFaces(Autodesk.Revit.ApplicationServices.Application app, GeometryElement geomElem)
        {
            // Builds the surface list from the highest face outward through neighbouring faces.
            // Surfaces are numbered from 1 in the order they are found.
            List<BeamSystemFace> retList = new List<BeamSystemFace>();
            if (geomElem != null)
            {
                List<MainEdgeLoop> mainLoops = new List<MainEdgeLoop>();
                List<MainEdgeLoop> roofSurfaces = new List<MainEdgeLoop>();
                List<PlanarFace> tmp = new List<PlanarFace>();

                PlanarFace tempFace = null;
                MainEdgeLoop curLoop = null, topLoop = null;
                int belkaCounter = 0;

                //Pobranie wszystkich powerzchni typu PlanarFace tworzących roof 
                foreach (var x in geomElem.Objects)
                {
                    Solid so = x as Solid;
                    if (so != null)
                    {
                        foreach (Face f in so.Faces)
                        {
                            tempFace = f as PlanarFace;
                            if (tempFace != null)
                            {
                                //Odfiltrowanie podstaw 
                                if (Math.Abs(tempFace.Normal.Z) > 1e-06)
                                {
                                    curLoop = new MainEdgeLoop(app, tempFace);
                                    if (topLoop == null) topLoop = curLoop;
                                    // The strict comparison keeps the first loop met when two
                                    // loops share the highest MaxZ.
                                    if (curLoop.MaxZ > topLoop.MaxZ) topLoop = curLoop;
                                    mainLoops.Add(curLoop);
                                }
                                else
                                {
                                    belkaCounter++;
                                }
                            }
                        }
                    }
                }

                // Openings from all loops are gathered first. Every loop that shares an edge with
                // any opening is then removed before the search starts.
                List<MainEdgeLoop.RoofOpening> findOpenings = new List<MainEdgeLoop.RoofOpening>();
                mainLoops.ForEach(x => findOpenings.AddRange(x.Openings));
                List<MainEdgeLoop> toRemove = new List<MainEdgeLoop>();
                foreach (MainEdgeLoop loop in mainLoops)
                {
                    foreach (MainEdgeLoop.RoofOpening opening in findOpenings)
                    {
                        if (opening.ContainCommonEdge(loop))
                        {
                            toRemove.Add(loop);
                            break;
                        }
                    }
                }
                toRemove.ForEach(x => mainLoops.Remove(x));
                //Jeżeli podstawa roof nie jest na liście -> dalsze operacje bedą nieskuteczne. Należy szukać innej.
                if (!mainLoops.Contains(topLoop))
                {
                    // If the highest loop was removed with the opening loops, the first remaining
                    // loop with the greatest MaxZ replaces it. When no loops remain, FindAll
                    // returns an empty list and [0] throws, which ParseSelectionBeam reports as an
                    // unsupported roof.
                    topLoop = mainLoops.FindAll(y => y.MaxZ == mainLoops.Max(x => x.MaxZ))[0];
                }
                //zdejmuje podstawe i dodaje ja do listy roofSurfaces gdzie skladowane są powerzchnie router
                mainLoops.Remove(topLoop);
                roofSurfaces.Add(topLoop);
                //Szukanie kolidujących braci 
                List<MainEdgeLoop> tll = new List<MainEdgeLoop>();
                // Breadth-first growth, with each round looking for neighbours of the previous
                // round's loops among those not yet taken. tll gathers the round's finds, so a
                // loop touching two frontier loops is added once. Found loops leave mainLoops, so
                // they cannot be found again.
                var tempB = FindNeighbour(topLoop, mainLoops, tll);
                tempB.ForEach(x => mainLoops.Remove(x));
                tempB.ForEach(x => roofSurfaces.Add(x));
                // The loop stops when a round finds nothing new. Loops not linked to the top loop
                // through a chain of neighbours are left out of the result.
                while (tempB.Count > 0)
                {
                    foreach (MainEdgeLoop x in tempB)
                    {
                        tll.AddRange(FindNeighbour(x, mainLoops, tll));
                    }
                    tempB.Clear();
                    tempB.AddRange(tll);
                    tll.Clear();
                    tempB.ForEach(x => mainLoops.Remove(x));
                    tempB.ForEach(x => roofSurfaces.Add(x));
                }
                int faceIndex = 1;
                // Numbering follows discovery order: the top loop gets 1, its direct neighbours
                // get the next numbers, and so on outward.
                roofSurfaces.ForEach(x => retList.Add(new BeamSystemFace(x, faceIndex++)));
            }
            return retList;
        }
        /// <summary>
        /// Pobiera liste scian oraz napraw jej błędy.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="geomElem"></param>
        /// <returns></returns>
        private List<BeamSystemFace> NewExtractFaces(Autodesk.Revit.ApplicationServices.Application app, GeometryElement geomElem)
        {
            List<BeamSystemFace> retList = new List<BeamSystemFace>();
            if (geomElem != null)
            {
                List<MainEdgeLoop> mainLoops = new List<MainEdgeLoop>();
                List<MainEdgeLoop> roofSurfaces = new List<MainEdgeLoop>();
                List<PlanarFace> tmp = new List<PlanarFace>();

                PlanarFace tempFace = null;
                MainEdgeLoop topLoop = null;
                double maxZ = Double.MinValue, curMaxZ = Double.MinValue;
                MainEdgeLoop curLoop = null;
                foreach (GeometryObject g in geomElem.Objects)
                {
                    if (g is Solid)
                    {
                        foreach (Face f in (g as Solid).Faces)
                        {
                            tempFace = f as PlanarFace;
                            if (tempFace != null)
                            {
                                (tempFace.Normal).SetZ(0);
                                curLoop = new MainEdgeLoop(app, tempFace);
                                mainLoops.Add(curLoop);
                                curMaxZ = curLoop.Points.Max(helper => helper.Point.Z);
                                if (maxZ < curMaxZ)
                                {
                                    topLoop = curLoop;
                                    maxZ = curMaxZ;
                                }
                            }
                        }
                    }
                }
                if (!mainLoops.Contains(topLoop))
                {
                    topLoop = mainLoops.FindAll(y => y.MaxZ == mainLoops.Max(x => x.MaxZ))[0];
                }
                mainLoops.Remove(topLoop);
                roofSurfaces.Add(topLoop);
                List<MainEdgeLoop> bx = new List<MainEdgeLoop>();
                var tempB = FindNeighbour(topLoop, mainLoops, bx);
                tempB.ForEach(x => mainLoops.Remove(x));
                tempB.ForEach(x => roofSurfaces.Add(x));
                while (tempB.Count > 0)
                {
                    foreach (MainEdgeLoop x in tempB)
                    {
                        bx.AddRange(FindNeighbour(x, mainLoops, bx));
                    }
                    tempB.Clear();
                    tempB.AddRange(bx);
                    bx.Clear();
                    tempB.ForEach(x => mainLoops.Remove(x));
                    tempB.ForEach(x => roofSurfaces.Add(x));
                }
                roofSurfaces.ForEach(x => retList.Add(new BeamSystemFace(x, -1)));
            }
            return retList;
        }

        /// <summary>
        /// Usuwa powtarzające się powierzchnie, zostawiając najwyżej położoną.
        /// </summary>
        /// <param name="mainLoops"> Lista typu MainEdgeLoop.</param>
        /// <returns>Lista typu MainEdgeLoop.</returns>
        private List<MainEdgeLoop> RemovesSimilar(List<MainEdgeLoop> mainLoops)
        {
            List<MainEdgeLoop> retList = new List<MainEdgeLoop>();
            List<MainEdgeLoop> temp = new List<MainEdgeLoop>();
            List<MainEdgeLoop> partialResult = new List<MainEdgeLoop>();
            while (mainLoops.Count > 0)
            {
                var firstLoop = mainLoops[0];
                mainLoops.Remove(firstLoop);
                partialResult = mainLoops.FindAll(x => x.Count == firstLoop.Count);
                temp.Clear();
                foreach (MainEdgeLoop loop in partialResult)
                {
                    if (firstLoop.IsAlmostEqualXY(loop))
                    {
                        temp.Add(loop);
                    }
                }
                temp.ForEach(x => mainLoops.Remove(x));

                temp.Add(firstLoop);
                double maxZ = temp.Max(x => x.MaxZ);
                // firstLoop is appended last, so when MaxZ values tie, a duplicate found earlier wins.
                // For MaxZ values 3.0, 5.0 and 5.0, the first loop at 5.0 in temp is kept.
                retList.Add(temp.Find(x => x.MaxZ == maxZ));
            }
            return retList;
        }

        /// <summary>
        /// Szuka najbliżej strony i dodaje ją do retList.
        /// </summary>
        /// <param name="start">EdgeLoop od którego zaczyna sie szukanie. </param>
        /// <param name="population">Zbiór w którym wyszukiwane są powerzchnie.</param>
        /// <param name="retList">Lista tymczasowa z wyszukanymi powerzchniami.</param>
        private List<MainEdgeLoop> FindNeighbour(MainEdgeLoop start, List<MainEdgeLoop> population, List<MainEdgeLoop> partialResults)
        {
            // Returns the loops in population that are neighbours of start within a tolerance of
            // 0.2 and not already in partialResults. The population is not changed here; the
            // caller removes whatever is returned.
            List<MainEdgeLoop> potentionalList = new List<MainEdgeLoop>();
            foreach (MainEdgeLoop loop in population)
            {


                if (loop.WeAreNeighbors(start, 2e-1) && !partialResults.Contains(loop))
                {
                    potentionalList.Add(loop);
                }

            }
            return potentionalList;
        }

        /// <summary>
        /// Szuka najbliżej strony i dodaje ją do retList.
        /// </summary>
        /// <param name="start">EdgeLoop od którego zaczyna sie szukanie. </param>
        /// <param name="population">Zbiór w którym wyszukiwane są powerzchnie.</param>
        /// <param name="retList">Lista tymczasowa z wyszukanymi powerzchniami.</param>
        private List<MainEdgeLoop> FindNeighbour(MainEdgeLoop start, List<MainEdgeLoop> population)
        {
            List<MainEdgeLoop> potentionalList = new List<MainEdgeLoop>();
            foreach (MainEdgeLoop loop in population)
            {
                if (loop.WeAreNeighbors(start, 2e-1))
                {
                    potentionalList.Add(loop);
                }

            }
            return potentionalList;
        }

        /// <summary>
        /// Szuka najbliżej strony i dodaje ją do retList.
        /// </summary>
        /// <param name="start">EdgeLoop od którego zaczyna sie szukanie. </param>
        /// <param name="population">Zbiór w którym wyszukiwane są powerzchnie.</param>
        /// <param name="retList">Lista tymczasowa z wyszukanymi powerzchniami.</param>
        private List<MainEdgeLoop> FindNeighbour(MainEdgeLoop start, List<MainEdgeLoop> population, List<MainEdgeLoop> partialResults, double prec)
        {
            List<MainEdgeLoop> potentionalList = new List<MainEdgeLoop>();
            foreach (MainEdgeLoop loop in population)
            {


                if (loop.WeAreNeighbors(start, prec) && !partialResults.Contains(loop))
                {
                    potentionalList.Add(loop);
                }

            }
            return potentionalList;
        }

        /// <summary>
        /// Funkcja szukająca nachodzących na siebie powerzchni.
        /// </summary>
        /// <param name="start"> Powerzchnia startowa.</param>
        /// <param name="faceList"> powerzchnie wynikowe.</param>
        private void AddNeighbourFace(PlanarFace start, List<PlanarFace> faceList)
        {
            faceList.Add(start);
            foreach (EdgeArray edArr in start.EdgeLoops)
            {
                foreach (Edge ed in edArr)
                {
                    Face tempFace1 = ed.get_Face(0), tempFace2 = ed.get_Face(1);
                }
            }
        }

        public Extension(REXApplication App)
            : base(App)
        {
            // Creating these here means Data and Results are never null when the framework calls
            // the overrides below.
            DataRef = new Data(this);
            ResultsRef = new Results(this);
        }

        /// <summary>
        /// Called when the extension is initialized.
        /// </summary>
        /// <returns>True if the initialization is successful or false in any other case.</returns>
        public override bool OnInitialize()
        {
            // The companion object exists only for the Revit product. If its initialization fails,
            // base.OnInitialize is skipped and false is returned.
            if (this.ThisApplication.Context2.Product.Type == REXInterfaceType.Revit)
                ExtensionRef = new ExtensionRevit(this);
            if (ExtensionRef != null && !ExtensionRef.OnInitialize())
            {
                return false;
            }
            return base.OnInitialize();
        }

        /// <summary>
        /// Called on structure creation
        /// </summary>
        public override void OnCreate()
        {
            // Storehouse and RexValue are initialized before base.OnCreate, and defaults are
            // loaded after it. rexParameters.Setup must come before ParseSelectionBeam, which
            // calls GetHost and LoadFromHost on that helper.
            Storehouse.Instance.Init();
            RexValue.Init(this);
            base.OnCreate();
            DefaultValuesManager.LoadData();
            if (this.ThisApplication.Context2.Product.Type == REXInterfaceType.Revit)
            {
                this.rexParameters.Setup(this);
                // A failed selection closes the extension. A successful one sets the viewer
                // offsets from the roof geometry, which exists only on that path.
                if (!ParseSelectionBeam())
                    this.Close();
                else
                    this.SetRoofOffsets();

            }
            // The companion's OnCreate runs even after Close has been called for a failed
            // selection.
            if (ExtensionRef != null)
                ExtensionRef.OnCreate();
        }

        internal void SetFocusBackToWPF()
        {
            // Every tab container is dereferenced here, so this may only be called after
            // OnCreateLayout and before OnClose; the opening tab is skipped when it was never
            // created.
            rafterView.GetChild.SetFocusBackToWPF();
            hipValleyView.GetChild.SetFocusBackToWPF();
            ridgeView.GetChild.SetFocusBackToWPF();
            collarView.GetChild.SetFocusBackToWPF();
            griderView.GetChild.SetFocusBackToWPF();
            if (openingView != null)
                openingView.GetChild.SetFocusBackToWPF();
        }

        private void SetRoofOffsets()
        {
            // Starting from double.MaxValue, XOffset becomes the smallest X of any edge end on any
            // surface. Edges spanning X 2 to 10 and -1.5 to 4 give -1.5, and YOffset is found the
            // same way. With no surfaces, both offsets stay double.MaxValue.
            ElementViewer.Viewer.XOffset = double.MaxValue;
            double temp = 0;
            for (int i = 0; i < this.Data.RoofGeometry.RoofSurfaces.Count; i++)
            {
                temp = this.Data.RoofGeometry.RoofSurfaces[i].Min(edge => Math.Min(edge.End.X, edge.Start.X));
                ElementViewer.Viewer.XOffset = Math.Min(ElementViewer.Viewer.XOffset, temp);
            }
            ElementViewer.Viewer.YOffset = double.MaxValue;
            for (int i = 0; i < this.Data.RoofGeometry.RoofSurfaces.Count; i++)
            {
                temp = this.Data.RoofGeometry.RoofSurfaces[i].Min(edge => Math.Min(edge.End.Y, edge.Start.Y));
                ElementViewer.Viewer.YOffset = Math.Min(ElementViewer.Viewer.YOffset, temp);
            }
        }

        /// <summary>
        /// Called on dialogs creation
        /// </summary>
        public override void OnCreateDialogs()
        {
            base.OnCreateDialogs();
        }

        /// <summary>
        /// Called when controls are created
        /// </summary>
        public override void OnCreateLayout()
        {
            //This method is responsible for REX GUI creation
            //(creation of the Top Menu, Left Menu, Top Modules Bar, Status Bar, Right Panel, Title Bar and their fields)
            //and the layout references connection (REXLayoutItem.Dialog) - connection between any layout item and
            //a control (this control will be displayed in the main form control after the layout item selection).
            base.OnCreateLayout();

            //Getting the selected language currently set in Revit. It's to set CommonStrings and
            //CurrentThread's culture according to the currently set language.
            string language = string.Empty;
            bool isEx = false;
            try
            {
                // Follows Preferences, then RegionalSettings, then Selected, then Name by
                // reflection. Any failure along that chain, such as a missing member returning
                // null and the next call throwing, sets isEx.
                object engine = Context.Engine.Preferences;
                PropertyInfo rs = engine.GetType().GetProperty("RegionalSettings");
                object regionalSettings = rs.GetValue(engine, null);
                PropertyInfo selected = regionalSettings.GetType().GetProperty("Selected");
                object selectedRegion = selected.GetValue(regionalSettings, null);
                FieldInfo name = selectedRegion.GetType().GetField("Name");
                language = name.GetValue(selectedRegion) as String;
            }
            catch (Exception ex)
            {
                isEx = true;
            }
            if (isEx)
            {
                // The numeric language code is used as a fallback: 48 gives pl-PL, 33 gives fr-FR,
                // and any other value gives en-US.
                switch (ThisContext.Control.Language)
                {
                    case 48: language = "pl-PL"; break;
                    case 33: language = "fr-FR"; break;
                    default: language = "en-US"; break;
                }
            }

            CultureInfo ci = null;
            // Matching is by substring: a name containing "pl-PL" gives Polish, a name containing
            // "fr" (such as "fr-CA") gives fr-FR, and everything else gives en-US.
            if (language.Contains("pl-PL")) ci = new CultureInfo("pl-PL");
            else if (language.Contains("fr")) ci = new CultureInfo("fr-FR");
            else ci = new CultureInfo("en-US");


            // The culture is applied to CommonStrings and the current thread before SetCaption
            // runs and before the views are built, so strings looked up afterwards use it.
            CommonStrings.Culture = ci;
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;

            this.System.SetCaption();





            // Each tab view receives this extension and is wrapped in a container that becomes its
            // layout dialog.
            rafterView = new TabContainer<RafterViewWPF>(new RafterViewWPF(this));
            hipValleyView = new TabContainer<HipValleyViewWPF>(new HipValleyViewWPF(this));
            ridgeView = new TabContainer<RidgeViewWPF>(new RidgeViewWPF(this));
            collarView = new TabContainer<CollarViewWPF>(new CollarViewWPF(this));
            griderView = new TabContainer<GriderViewWPF>(new GriderViewWPF(this));

            //Setting the rex logo in structure from elements resource dictionary.
            UI.SetLogo(Properties.Resources.REX_logo);

            Layout.ConstOptions = 14336L;
            (Layout.ConstOptions) |= 515L;
            // The five member tabs are always added, in this order; the Openings tab may follow.
            Layout.AddLayout(new REXLayoutItem(REXLayoutItem.LayoutType.Layout, "Rafters", "Data", CommonStrings.Rafters, 2, rafterView, null, Images.rafter_ico));
            Layout.AddLayout(new REXLayoutItem(REXLayoutItem.LayoutType.Layout, "Hip/Valleys", "Data", CommonStrings.HipValleys, 2, hipValleyView, null, Images.hip_valley_beams));
            Layout.AddLayout(new REXLayoutItem(REXLayoutItem.LayoutType.Layout, "Ridges", "Data", CommonStrings.Ridges, 2, ridgeView, null, Images.ridge_ico));
            Layout.AddLayout(new REXLayoutItem(REXLayoutItem.LayoutType.Layout, "Collars", "Data", CommonStrings.Collars, 2, collarView, null, Images.collar_ico));
            Layout.AddLayout(new REXLayoutItem(REXLayoutItem.LayoutType.Layout, "Girders", "Data", CommonStrings.Girders, 2, griderView, null, Images.grider_ico));

            int openingCounter = 0;
            // Openings are counted over all surfaces, which needs Data.RoofGeometry from OnCreate.
            // The Openings tab is added only when the total is above zero, so openingView can stay
            // null.
            this.Data.RoofGeometry.RoofSurfaces.ForEach(surface => openingCounter += surface.Openings.Count);
            if (openingCounter > 0)
            {
                openingView = new TabContainer<OpeningViewWPF>(new OpeningViewWPF(this));
                Layout.AddLayout(new REXLayoutItem(REXLayoutItem.LayoutType.Layout, "Openings", "Data", CommonStrings.Openings, 2, openingView, null, Images.hole_ico));
            }

            // The title is built as "REX - ", then the localized name, 2011 and the configured
            // version number.
            GetForm().Text = string.Format("REX - {0} {1} {2}", CommonStrings.REXName, 2011, REX.WoodenConstruction.Configuration.Settings.Instance().VersionNumber);
            GetForm().Icon = Images.ico_main_rex;

            if (ExtensionRef != null)
            {
                ExtensionRef.OnCreateLayout();
            }
        }

        /// <summary>
        /// Called when setting the layout dialogs
        /// </summary>
        public override void OnSetDialogs()
        {
            //Here the default selected layout item is
            //chosen - the default displayed dialog.

            base.OnSetDialogs();

            // After the base call, the layout item "L1" is selected as the initially shown dialog.
            Layout.SelectLayout("L1");

            if (ExtensionRef != null)
            {
                ExtensionRef.OnSetDialogs();
            }

        }

        /// <summary>
        /// Called when the extension data is set
        /// </summary>
        public override void OnSetData()
        {
            base.OnSetData();
            if (ExtensionRef != null)
            {
                ExtensionRef.OnSetData();
            }
        }

        /// <summary>
        /// Called when the data is loaded
        /// </summary>
        /// <returns></returns>
        public override bool OnDataLoad()
        {
            return true;
        }

        /// <summary>
        /// Called when the data has been loaded
        /// </summary>
        /// <param name="Result">The load process return value</param>
        public override void OnDataLoaded(bool Result)
        {
        }

        /// <summary>
        /// Called when the data is saved
        /// </summary>
        /// <returns></returns>
        public override bool OnDataSave()
        {
            return true;
        }

        /// <summary>
        /// Called when the data has been saved
        /// </summary>
        /// <param name="Result">The save process return value</param>
        public override void OnDataSaved(bool Result)
        {
        }

        /// <summary>
        /// Called when the structure data is cleared
        /// </summary>
        /// <returns></returns>
        public override bool OnClear(out bool Implemented)
        {
            // Reports to the caller that clearing is handled here.
            Implemented = true;
            string[] enums = Enum.GetNames(typeof(FamilyEnum));
            // Collects structural framing family instances whose name equals the name of any
            // FamilyEnum member.
            IList<Element> list = new FilteredElementCollector(Revit.ActiveDocument).OfCategory(BuiltInCategory.OST_StructuralFraming).OfClass(typeof(FamilyInstance)).ToElements();
            list = list.OfType<FamilyInstance>().Where(x => enums.Contains(x.Name)).Cast<Element>().ToList();
            int hostId = 0;
            foreach (Element actorFamilyInstanceToDelete in list)
            {

                hostId = this.Parameters.GetHostId(actorFamilyInstanceToDelete);
                // Only members whose stored host id equals the current roof's id are deleted, so
                // members of other roofs stay. HostId keeps its default of 0 if ParseSelectionBeam
                // never set it.
                if (hostId == this.HostId)
                {
                    Revit.ActiveDocument.Delete(actorFamilyInstanceToDelete);
                }
            }



            return true;
        }

        /// <summary>
        /// Called when the data template is loaded
        /// </summary>
        /// <returns></returns>
        public override bool OnLoadTemplate()
        {
            return true;
        }

        /// <summary>
        /// Called when the data template is saved
        /// </summary>
        /// <returns></returns>
        public override bool OnSaveTemplate()
        {
            return true;
        }

        /// <summary>
        /// Called when the extension can run
        /// </summary>
        /// <returns></returns>
        public override bool OnCanRun()
        {
            // Running is allowed unless the companion object objects.
            bool bCanRun = true;
            if (ExtensionRef != null)
            {
                bCanRun &= ExtensionRef.OnCanRun();
            }
            return bCanRun;
        }

        /// <summary>
        /// Called when the extension runs
        /// </summary>
        public override void OnRun()
        {
            //Here you should place a code responsible for structure calculations.

            ExtensionContext.Control.ForceHideManager = true;
            base.OnRun();
            // The main form is hidden while the model is changed.
            UI.GetForm().Hide();

            using (Autodesk.Revit.ApplicationServices.Application app = Revit.Application())
            {
                var progress = this.System.SystemBase.Tools.Progress;
                progress.Header = "Progress";
                progress.Text = "Status";
                progress.Position = 0;
                // The constructing visitor is created from the current roof geometry before the
                // progress window is shown.
                var v = this.Data.RoofGeometry.CreateVisitror(app, this, typeof(ConstructingVisitor));
                progress.Show(GetWindowForParent());

                // Queued deletions run in their own subtransaction and are committed before new
                // members are built. A Revit SubTransaction needs an enclosing transaction already
                // open on the document. Ids of -1 or lower are skipped.
                SubTransaction st = new SubTransaction(Revit.ActiveDocument);
                st.Start();
                ElementId eitemp = null;
                foreach (int i in this.Data.RoofGeometry.DeletedElements)
                {
                    if (i > -1)
                    {
                        eitemp = new ElementId(i);
                        Revit.ActiveDocument.Delete(eitemp);
                    }
                }
                st.Commit();
                // The list is emptied after the commit, so a later run does not delete the same
                // ids again.
                this.Data.RoofGeometry.DeletedElements.Clear();
                // The visitor reports progress while it builds members; its results are gathered
                // only after the progress window is hidden.
                v.Execute(progress);
                progress.Hide();
                v.ExecutionResults();

                this.RunExtensoin();
                // Regenerating brings the document up to date with the deleted and new elements
                // before the companion's OnRun.
                Revit.ActiveDocument.Regenerate();

            }


            if (ExtensionRef != null)
            {
                ExtensionRef.OnRun();
            }
        }

        /// <summary>
        /// Called when the extension results are to be displayed
        /// </summary>
        public override void OnShowResults()
        {
            base.OnShowResults();
            if (this.ThisApplication.Context2.Product.Type == REXInterfaceType.Revit && SelectedRoof != null)
            {
                Autodesk.Revit.ApplicationServices.Application app = Revit.Application();
                // Data is saved on the roof before the post-constructing visitor runs.
                // LoadFromHost finds this data the next time ParseSelectionBeam selects the roof,
                // and extraction is then skipped.
                this.rexParameters.SaveToHost(this.SelectedRoof, REXSystem.DataOperationType.Data);
                var v = this.Data.RoofGeometry.CreateVisitror(app, this, typeof(PostConstructingVisitor));
                var postv = v as PostConstructingVisitor;
                // The visitor receives the same parameter helper that just saved the data, then
                // Execute and GetListId run in that order.
                postv.Parameters = this.rexParameters;
                postv.Execute();
                postv.GetListId();

                Units.UnitsBase.Precision("");

            }

            if (ExtensionRef != null)
            {

                ExtensionRef.OnShowResults();
            }

        }

        /// <summary>
        /// Called to check if the REX structure can be closed.
        /// </summary>
        /// <param name="Type">Closing Type (REXCanCloseType.Forced or REXCanCloseType.Optional)</param>
        /// <returns></returns>
        public override bool OnCanClose(REXCanCloseType Type)
        {
            // Both the companion and the base are always asked, and a false from either prevents
            // closing.
            bool bCanClose = true;
            if (ExtensionRef != null)
            {
                bCanClose &= ExtensionRef.OnCanClose(Type);
            }
            bCanClose &= base.OnCanClose(Type);
            return bCanClose;
        }

        /// <summary>
        /// Called when the extension has been closed
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            // The defaults the tabs collected are kept for the next session; OnCreate loads them.
            DefaultValuesManager.PersistData();
            // Guarded by rafterView, so a second OnClose, or a close before the layout was
            // created, skips disposal. Storehouse.Close here pairs with Init in OnCreate.
            if (this.ThisApplication.Context2.Product.Type == REXInterfaceType.Revit)
            {
                if (rafterView != null)
                {
                    rafterView.Dispose();
                    rafterView = null;
                    hipValleyView.Dispose();
                    hipValleyView = null;
                    ridgeView.Dispose();
                    ridgeView = null;
                    collarView.Dispose();
                    collarView = null;
                    griderView.Dispose();
                    griderView = null;
                    this.Data.CleanUp();
                    BeamSystemFace.Dispose();
                    Layout.DisposeControls();
                    Layout.Clear();
                    Storehouse.Instance.Close();
                }
            }
            if (ExtensionRef != null)
            {
                ExtensionRef.OnClose();
            }
        }

        /// <summary>
        /// Called when the layout menu item is active
        /// </summary>
        /// <param name="LItem">The layout menu item</param>
        /// <param name="Activate">The activation flag</param>
        public override void OnActivateLayout(REXLayoutItem LItem, bool Activate)
        {
            base.OnActivateLayout(LItem, Activate);
            if (LItem != null)
            {
                // Only tabs whose dialog implements IViewControl are handled. The Activate flag
                // set here is what the Is*Active properties read.
                IViewControl control = LItem.Dialog as IViewControl;
                if (control != null)
                {
                    control.GetChild.Activate = Activate;
                    if (Activate)
                    {
                        // On activation, the tab's viewer becomes the shared current viewer and
                        // the tab gets initial focus. The Openings tab also refreshes its view.
                        Storehouse.Instance.CurrentViewer = control.GetViewer();
                        control.GetChild.SetInitialFocus();
                        if (control.GetChild is OpeningViewWPF)
                            control.GetChild.View.RefreshOpeningView();
                    }
                }
            }
            if (ExtensionRef != null)
            {
                ExtensionRef.OnActivateLayout(LItem, Activate);
            }

        }

        /// <summary>
        /// Called when error is selected
        /// </summary>
        /// <param name="e"></param>
        public override void OnErrorSelected(REXErrorsEventArgs e)
        {
            base.OnErrorSelected(e);
            if (ExtensionRef != null)
            {
                ExtensionRef.OnErrorSelected(e);
            }
        }

        /// <summary>
        /// Called when the user changes language
        /// </summary>
        public override void OnPreferencesChanged()
        {
            // DFM's before and after calls wrap both the base handling and the companion handling
            // of the changed preferences.
            DFM.BeforeParamsChange();
            base.OnPreferencesChanged();

            if (ExtensionRef != null)
            {
                ExtensionRef.OnPreferencesChanged();
            }
            DFM.AfterParamsChange();
        }

        /// <summary>
        /// Called when the caller needs a text
        /// </summary>
        /// <param name="Name">The text name</param>
        /// <returns></returns>
        public override string OnGetText(string Name)
        {
            // Two names are answered from Texts directly. Otherwise a non-empty answer from the
            // companion wins, and failing that the Texts resource lookup is used, which yields
            // null for unknown names.
            if (Name == "REX_ModuleDescription")
            {
                return Texts.REX_ModuleDescription;
            }
            if (Name == "REX_VersionInfo")
            {
                return Texts.REX_VersionInfo;
            }

            if (ExtensionRef != null)
            {
                string sRet = ExtensionRef.OnGetText(Name);
                if (!String.IsNullOrEmpty(sRet))
                {
                    return sRet;
                }
            }

            return Texts.ResourceManager.GetString(Name);
        }

        /// <summary>
        /// Called when the structure need some user command execution
        /// </summary>
        /// <param name="CommandStruct">Command characteristics</param>
        /// <returns></returns>
        public override object OnCommand(ref REXCommand CommandStruct)
        {
            object ret = null;

            if (ExtensionRef != null)
            {
                // The companion is asked first. A null result means unhandled and falls through to
                // the base; any other value is returned as it is.
                ret = ExtensionRef.OnCommand(ref CommandStruct);
            }

            if (ret == null)
            {
                return base.OnCommand(ref CommandStruct);
            }

            return ret;
        }

        /// <summary>
        /// Called when the REX structure handle an external event
        /// </summary>
        /// <param name="EventStruct">Event characteristics</param>
        /// <returns></returns>
        public override object OnEvent(ref REXEvent EventStruct)
        {
            object ret = null;
            if (ExtensionRef != null)
            {
                // Same order as OnCommand: the companion first, then the base when the companion
                // returns null.
                ret = ExtensionRef.OnEvent(ref EventStruct);
            }

            if (ret == null)
            {
                return base.OnEvent(ref EventStruct);
            }

            return ret;
        }

        /// <summary>
        /// External accessibility command handling method
        /// </summary>
        /// <param name="CommandStruct">Command characteristics</param>
        /// <returns></returns>
        public override object Command(ref REXCommand CommandStruct)
        {
            return base.Command(ref CommandStruct);
        }

        /// <summary>
        /// External accessibility event handling method
        /// </summary>
        /// <param name="EventStruct">Event characteristics</param>
        /// <returns></returns>
        public override object Event(ref REXEvent EventStruct)
        {
            return base.Event(ref EventStruct);
        }

        /// <summary>
        /// Called on constructor complete event before any other method
        /// </summary>
        /// <returns></returns>
        public override bool Create()
        {
            return base.Create();
        }

        /// <summary>
        /// Called when the constructor setup stage is triggered before any other method
        /// </summary>
        public override void Setup()
        {
            base.Setup();
        }

        /// <summary>
        /// Get a pointer to the user control
        /// </summary>
        /// <returns></returns>
        public MainControl MainControl()
        {
            // Created on first request, then the same control is returned every time.
            if (object.ReferenceEquals(ControlRef, null))
            {
                ControlRef = new MainControl(this);
            }
            return ControlRef;
        }

        /// <summary>
        /// Get a pointer to the main window form
        /// </summary>
        /// <returns></returns>
        public override REXExtensionForm GetForm()
        {
            // Created on first request, then the same form is returned; OnCreateLayout sets its
            // title and icon.
            if (object.ReferenceEquals(FormRef, null))
            {
                FormRef = new MainForm(this);
            }
            return FormRef;
        }

        /// <summary>
        /// Get a pointer to the structure user control
        /// </summary>
        /// <returns></returns>
        public override  REXExtensionControl GetControl()
        {
            // Returns the same lazily created control as MainControl.
            return MainControl();
        }

        /// <summary>
        /// Pointer to the structure data
        /// </summary>
        public Data Data
        {
            get
            {
                return DataRef;
            }
        }

        /// <summary>
        /// Pointer to the structure results
        /// </summary>
        public Results Results
        {
            get
            {
                return ResultsRef;
            }
        }

        /// <summary>
        /// Get the structure external access API
        /// </summary>
        /// <returns></returns>
        public override object GetAPI()
        {
            // Created on first request and reused afterwards.
            if (ExtensionAPIRef == null)
            {
                ExtensionAPIRef = new ExtensionAPI(this);
            }
            return ExtensionAPIRef;
        }

        /// <summary>
        /// Get the structure static data
        /// </summary>
        /// <returns></returns>
        public override REXResults GetResults()
        {
            // The same object the Results property returns.
            return ResultsRef;
        }

        /// <summary>
        /// Get the structure dynamic data
        /// </summary>
        /// <returns></returns>
        public override REXData GetData()
        {
            // The same object the Data property returns.
            return DataRef;
        }

        /// <summary>
        /// Get the structure settings
        /// </summary>
        /// <returns></returns>
        public override REXExtensionSettings GetSettings()
        {
            // Created on first request and reused afterwards.
            if (ExtensionSettingsRef == null)
            {
                ExtensionSettingsRef = new ExtensionSettings(this);
            }
            return ExtensionSettingsRef;
        }
    }
}
