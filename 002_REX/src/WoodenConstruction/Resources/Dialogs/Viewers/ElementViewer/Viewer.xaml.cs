/*
 * Draws one roof-structure element type (ridges, rafters, hip/valleys, griders or collars) over
 * the roof faces and openings on a zoomable, pannable WPF canvas, and lets the user drag a rafter
 * to a new position. RefreshData, run when the control loads, builds shapes through VisualFactory
 * from ext.Data.RoofGeometry, adds them to canvasMain, selects a first element and fits the scale
 * to canvasParent. Zoom, scale, element-mouse and global-mouse notifications arrive through the
 * shared Storehouse.Instance.Events hub, so several Viewer instances may receive each one. Each
 * handler therefore checks that this instance is Storehouse.Instance.CurrentViewer, is the event
 * sender, or matches the event's element type. A rafter drag goes from Events_ElementMouseDown to
 * canvasMain_MouseMove and ends in MouseUp, sharing currentlyBeingMovedShape, the
 * characteristic-point ellipses and prevVisitedPositionByMouse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using XYZ = Autodesk.Revit.DB.XYZ;

using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;

using System.ComponentModel;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer
{
    /// <summary>
    /// Interaction logic for Viewer.xaml
    /// </summary>
    public partial class Viewer : UserControl, IViewerConfiguration
    {
        private Extension ext;
        /// <summary>
        /// Element type this viewer shows; it picks the drawing branch in RefreshData and filters
        /// mouse-wheel events.
        /// </summary>
        private BusinessElementType elementType;

        /// <summary>
        /// One collection per drawn kind, so each kind can be cleared, restroked on scale change or
        /// labelled independently of the rest of canvasMain's children.
        /// </summary>
        private ObservableCollection<Shape> collarShapes = new ObservableCollection<Shape>();
        private ObservableCollection<Shape> collarCandidatesShapes = new ObservableCollection<Shape>();
        private ObservableCollection<Shape> ridgeShapes = new ObservableCollection<Shape>();
        private ObservableCollection<Shape> rafterShapes = new ObservableCollection<Shape>();
        private ObservableCollection<Shape> griderShapes = new ObservableCollection<Shape>();
        private ObservableCollection<Shape> hipValleyShapes = new ObservableCollection<Shape>();
        private ObservableCollection<Shape> faceShapes = new ObservableCollection<Shape>();
        private ObservableCollection<Shape> openingShapes = new ObservableCollection<Shape>();
        private ObservableCollection<TextBlock> labels = new ObservableCollection<TextBlock>();
        /// <summary>
        /// Ellipses marking the dragged rafter's face characteristic points; they exist only while
        /// a drag is in progress, and each ellipse's Tag holds its Point3.
        /// </summary>
        private ObservableCollection<Ellipse> characteristicPoints = new ObservableCollection<Ellipse>();
        /// <summary>
        /// Non-null exactly while a rafter drag is in progress; MouseUp resets it to null.
        /// </summary>
        private ShapePhantom currentlyBeingMovedShape;
        /// <summary>
        /// Starts as a detached ellipse, so the first deselect in canvasMain_MouseMove recolours an
        /// ellipse that is not on the canvas.
        /// </summary>
        private Ellipse selectedCharacteristicPoint = new Ellipse();

        /// <summary>
        /// Handlers are kept in fields so DisposeEventHandlers can unsubscribe the same delegate
        /// instances it subscribed.
        /// </summary>
        private EventHandler<RoofsMouseWheelEventArgs> mousewheel;
        private EventHandler<ScaleChangedEventsArgs> scaleChanged;
        private EventHandler<REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape>> elementMouseDown;
        private EventHandler<REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape>> elementMouseUp;
        private EventHandler globalMouseUp;
        private ObservableCollection<System.Windows.Shapes.Line> sideRafters = new ObservableCollection<Line>();

        /// <summary>
        /// Last mouse position in canvasParent coordinates; canvasMain_MouseMove measures drag and
        /// pan distances from it.
        /// </summary>
        private Point prevVisitedPositionByMouse = new Point();
        /// <summary>
        /// Additive scale increment: one wheel notch changes the scale factor by 0.4, for example
        /// from 1.0 to 1.4.
        /// </summary>
        private double zoomStep = 0.4;
        /// <summary>
        /// Gap in pixels kept between the fitted faces and the viewer edges by
        /// SetInitialZoomAndPan.
        /// </summary>
        private double margin = 20;

        private List<REX.WoodenConstruction.Main.Abstract.Element> allBusinessElements = new List<REX.WoodenConstruction.Main.Abstract.Element>();

        private DependencyPropertyDescriptor _selectedItemDescriptor;

        #region IViewerConfiguration
        public bool ShowCollars { get; set; }
        public bool ShowRidges { get; set; }
        public bool ShowRafters { get; set; }
        public bool ShowGriders { get; set; }
        public bool ShowHipValleys { get; set; }
        public bool ShowPossibleAndPAndPairedRafters { get; set; }
        public bool IFacesSelectable { get; set; }
        public Type ElementsToSelectWhenAreaSelected { get; set; }
        public LinearElementType ElementType { get; set; }
        #endregion

        internal Viewer(Extension ext, BusinessElementType elementType)
        {
            // The shared-event subscriptions made here hold a reference to this viewer until
            // Dispose removes them.
            InitializeComponent();

            this.ext = ext;
            this.elementType = elementType;
            InitializeEventHandlers();
        }

        internal void Dispose()
        {
            // Dispose must be called, or the shared event hub keeps delivering events to this
            // instance.
            DisposeEventHandlers();
            ext = null;
        }

        /// <summary>
        /// Moves the model-to-canvas offset, which is static and so shared by every viewer. Mouse
        /// positions are turned into model coordinates by adding XOffset and YOffset.
        /// </summary>
        internal void TranslateBy(double x, double y)
        {
            Viewer.XOffset += x;
            Viewer.YOffset += y;
        }

        /// <summary>
        /// Mirrors the canvas ScaleTransform factor and is updated only in Events_ScaleChanged. It
        /// is 0 until the first scale event reaches this viewer.
        /// </summary>
        public double CurrentScale { get; private set; }

        /// <summary>
        /// Prefers the first collar candidate over the first existing collar; with neither, no
        /// selection event is raised.
        /// </summary>
        public void SelectFirstCollar()
        {
            // First try to select a collar candidate
            if (this.collarCandidatesShapes.Count > 0)
            {
                Storehouse.Instance.Events.OnElementSelectionChanged(this.collarCandidatesShapes[0]);
            }
            // If there are no candidates, then try to select a collar
            else if (this.collarShapes.Count > 0)
            {
                Storehouse.Instance.Events.OnElementSelectionChanged(this.collarShapes[0]);
            }
        }

        /// <summary>
        /// Faces and openings are built and drawn first, so they lie beneath the element shapes
        /// added afterwards. Each branch then draws its kind and raises a selection for the first
        /// shape. SetInitialZoomAndPan then fits the view, which needs at least one face.
        /// </summary>
        internal void RefreshData()
        {
            // CreateVisualFaces appends to faceShapes and openingShapes without clearing them
            // first.
            CreateVisualFaces();
            this.DrawFace();

            switch (this.elementType)
            {
                case BusinessElementType.Ridge:
                    this.DrawRidges();
                    this.DrawLabels(BusinessElementType.Ridge);

                    if (this.ridgeShapes.Count > 0)
                    {
                        Storehouse.Instance.Events.OnElementSelectionChanged(this.ridgeShapes[0]);
                    }

                    break;
                case BusinessElementType.Rafter:
                    // Rafter mode selects the first face rather than a rafter.
                    this.RefreshRafterView();

                    if (this.faceShapes.Count > 0)
                    {
                        Storehouse.Instance.Events.OnElementSelectionChanged(this.faceShapes[0]);
                    }

                    break;
                case BusinessElementType.HipValley:
                    this.DrawHipValleys();
                    this.DrawLabels(BusinessElementType.HipValley);

                    if (this.hipValleyShapes.Count > 0)
                    {
                        Storehouse.Instance.Events.OnElementSelectionChanged(this.hipValleyShapes[0]);
                    }

                    break;
                case BusinessElementType.Grider:
                    // When the roof has no griders, the first face is selected instead.
                    this.RefreshGriderView();

                    if (this.griderShapes.Count > 0)
                    {
                        Storehouse.Instance.Events.OnElementSelectionChanged(this.griderShapes[0]);
                    }
                    else if (this.faceShapes.Count > 0)
                    {
                        Storehouse.Instance.Events.OnElementSelectionChanged(this.faceShapes[0]);
                    }

                    break;
                case BusinessElementType.Collar:
                    // When both collars and candidates exist, two selection events are raised and
                    // the candidate's comes last.
                    this.RefreshCollarView();

                    if (this.collarShapes.Count > 0)
                    {
                        Storehouse.Instance.Events.OnElementSelectionChanged(this.collarShapes[0]);
                    }

                    if (this.collarCandidatesShapes.Count > 0)
                    {
                        Storehouse.Instance.Events.OnElementSelectionChanged(this.collarCandidatesShapes[0]);
                    }

                    break;
                case BusinessElementType.CollarCandidate:
                    break;
                case BusinessElementType.Face:
                    break;
                case BusinessElementType.Opening:
                    break;

            }

            SetInitialZoomAndPan();
        }

        /// <summary>
        /// Radius derived in SetInitialZoomAndPan as 3% of the smaller face extent.
        /// </summary>
        internal double NaviPoinrRadius { get; private set; }

        /// <summary>
        /// Fits all faces into the viewer. Example: a 840x640 viewer and faces reaching x=400,
        /// y=200 give scaleForX=(840-40)/400=2 and scaleForY=(640-40)/200=3, so the scale is 2 and
        /// the radius is 6. Max throws InvalidOperationException when faceShapes is empty.
        /// </summary>
        private void SetInitialZoomAndPan()
        {
            double faceLength = faceShapes.Max(face => face.GetMostRightCoordinate());
            double faceWidth = faceShapes.Max(face => face.GetMostBottomCoordinate());

            double viewerHeight = canvasParent.ActualHeight;
            double viewerWidth = canvasParent.ActualWidth;

            double scaleForX = (viewerWidth - 2 * margin) / faceLength;
            double scaleForY = (viewerHeight - 2 * margin) / faceWidth;

            // Extents are measured in canvas units, before scaling, so the radius is in canvas
            // units too.
            this.NaviPoinrRadius = Math.Min(faceLength, faceWidth) * 0.03;

            // Zoom(target) sets the scale absolutely and does not pan around the mouse.
            this.Zoom(Math.Min(scaleForX, scaleForY));

            // Centres the faces horizontally using CurrentScale, which holds the new value only
            // once the scale-changed event has come back to Events_ScaleChanged. In the example
            // above: 420 - 200*2 = 20.
            Canvas.SetLeft(canvasMain, viewerWidth / 2 - (faceLength / 2 * this.CurrentScale));
            // Canvas.Left/Top are set here, and PanByOffset and the automatic pans read them back.
            // Before they are set, Canvas.GetLeft/GetTop return NaN.
            Canvas.SetTop(canvasMain, this.margin);
        }

        /// <summary>
        /// Shapes are first collected from every ridge's candidate list and only then added to the
        /// canvas. Like the other Draw methods, this appends and leaves clearing to the caller.
        /// </summary>
        private void DrawCollarCandidates(bool isInitial)
        {
            this.ext.Data.RoofGeometry.RidgePositons.ForEach(ridge =>
            {
                ridge.CollarCandidateList.ForEach(candidate =>
                {
                    this.collarCandidatesShapes.Add(VisualFactory.GetCollarCandidateShape(candidate, isInitial));
                });
            });

            this.collarCandidatesShapes.ToList().ForEach(shape =>
            {
                this.canvasMain.Children.Add(shape);
            });

            if (this.collarCandidatesShapes.Count > 0)
            {
                // Listens for StrokeThickness changes on the first candidate line only.
                this._selectedItemDescriptor = DependencyPropertyDescriptor.FromProperty(Shape.StrokeThicknessProperty, typeof(Line));
                this._selectedItemDescriptor.AddValueChanged(this.collarCandidatesShapes[0], this.PropertyChangedDelegate);
            }
        }

        private void PropertyChangedDelegate(object sender, EventArgs e)
        {
        }

        private void DrawCollars(bool isInitial)
        {
            this.ext.Data.RoofGeometry.RidgePositons.ForEach(ridge =>
            {
                ridge.Collars.ForEach(collar =>
                {
                    this.collarShapes.Add(VisualFactory.GetCollarShape(collar, isInitial));
                });
            });

            this.collarShapes.ToList().ForEach(shape =>
            {
                this.canvasMain.Children.Add(shape);
            });
        }

        /// <summary>
        /// Griders are gathered per roof face, while collars are gathered per ridge.
        /// </summary>
        private void DrawGriders(bool isInitial)
        {
            this.ext.Data.RoofGeometry.RoofSystemFaces.ForEach(face =>
            {
                face.Griders.ForEach(grider =>
                {
                    this.griderShapes.Add(VisualFactory.GetGriderShape(grider, isInitial));
                });
            });

            this.griderShapes.ToList().ForEach(shape =>
            {
                this.canvasMain.Children.Add(shape);
            });
        }

        private void DrawHipValleys()
        {
            this.ext.Data.RoofGeometry.HipValleyPositons.ForEach(hv =>
            {
                this.hipValleyShapes.Add(VisualFactory.GetHipValleyShape(hv));
            });

            this.hipValleyShapes.ToList().ForEach(shape =>
            {
                this.canvasMain.Children.Add(shape);
            });
        }

        private void DrawRafters(bool isInitial)
        {
            this.ext.Data.RoofGeometry.RoofSystemFaces.ForEach(face =>
            {
                // ToList takes a snapshot of each face's rafters before the visuals are created.
                face.Rafters.ToList().ForEach(rafter =>
                {
                    this.rafterShapes.Add(VisualFactory.GetRafterShape(rafter, isInitial));
                });
            });

            this.rafterShapes.ToList().ForEach(shape =>
           {
               this.canvasMain.Children.Add(shape);
           });
        }

        private void DrawRidges()
        {
            this.ext.Data.RoofGeometry.RidgePositons.ForEach(ridge =>
            {
                this.ridgeShapes.Add(VisualFactory.GetRidgeShape(ridge));
            });

            this.ridgeShapes.ToList().ForEach(shape =>
            {
                this.canvasMain.Children.Add(shape);
            });
        }

        /// <summary>
        /// One face shape per roof face, plus any number of opening polygons that VisualFactory
        /// reports for that face.
        /// </summary>
        private void CreateVisualFaces()
        {
            foreach (BeamSystemFace face in this.ext.Data.RoofGeometry.RoofSystemFaces)
            {
                this.faceShapes.Add(VisualFactory.GetFace(face, BusinessElementType.Face));

                foreach (Polygon polygon in VisualFactory.GetOpening(face, BusinessElementType.Opening))
                {
                    this.openingShapes.Add(polygon);
                }
            }
        }

        private void DrawFace()
        {
            this.faceShapes.ToList().ForEach(face =>
            {
                this.canvasMain.Children.Add(face);
            });

            this.openingShapes.ToList().ForEach(face =>
            {
                this.canvasMain.Children.Add(face);
            });
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.RefreshData();
        }

        /// <summary>
        /// Each handler is created once and stored, so the same delegate can be removed later.
        /// </summary>
        private void InitializeEventHandlers()
        {
            mousewheel = new EventHandler<RoofsMouseWheelEventArgs>(Events_MouseWheel);
            scaleChanged = new EventHandler<ScaleChangedEventsArgs>(Events_ScaleChanged);
            elementMouseDown = new EventHandler<REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape>>(Events_ElementMouseDown);
            elementMouseUp = new EventHandler<REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape>>(Events_ElementMouseUp);
            globalMouseUp = new EventHandler(Events_GlobalMouseUp);

            Storehouse.Instance.Events.MouseWheel += mousewheel;
            Storehouse.Instance.Events.ScaleChanged += scaleChanged;
            Storehouse.Instance.Events.ElementMouseDown += elementMouseDown;
            Storehouse.Instance.Events.ElementMouseUp += elementMouseUp;
            Storehouse.Instance.Events.GlobalMouseUp += globalMouseUp;
        }

        private void DisposeEventHandlers()
        {
            Storehouse.Instance.Events.MouseWheel -= mousewheel;
            Storehouse.Instance.Events.ScaleChanged -= scaleChanged;
            Storehouse.Instance.Events.ElementMouseDown -= elementMouseDown;
            Storehouse.Instance.Events.ElementMouseUp -= elementMouseUp;
            Storehouse.Instance.Events.GlobalMouseUp -= globalMouseUp;

            mousewheel = null;
            scaleChanged = null;
            elementMouseDown = null;
            elementMouseUp = null;
            globalMouseUp = null;
        }

        private void Events_GlobalMouseUp(object sender, EventArgs e)
        {
            MouseUp();
        }

        private void Events_ElementMouseUp(object sender, REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape> e)
        {
            MouseUp();
        }

        /// <summary>
        /// Ends a rafter drag, whether triggered by an element mouse-up, the global mouse-up or the
        /// mouse leaving the grid. Only the current viewer with an active drag does anything. A
        /// click without movement just removes the phantom and the point markers.
        /// </summary>
        private void MouseUp()
        {
            if (Storehouse.Instance.CurrentViewer == this && currentlyBeingMovedShape != null)
            {
                if (!this.currentlyBeingMovedShape.HasMoved)
                {
                    this.canvasMain.Children.Remove(this.currentlyBeingMovedShape.Phantom);
                    this.characteristicPoints.ToList().ForEach(ell => this.canvasMain.Children.Remove(ell));
                    this.characteristicPoints.Clear();
                    this.currentlyBeingMovedShape = null;
                    return;
                }

                Point currentMouseXYPosition = Mouse.GetPosition(canvasMain);
                // Converts the release position to model coordinates by adding the static offsets
                // and asks the rafter's face to move it. The dragged shape's Tag must wrap a
                // RafterPosition. Rafters are redrawn only when MoveRafter reports true.
                if (((this.currentlyBeingMovedShape.OriginalShape.Tag as BusinessElementAndType).Element as RafterPosition)
                    .ParentFace.MoveRafter((this.currentlyBeingMovedShape.OriginalShape.Tag as BusinessElementAndType).Element as RafterPosition, new XYZ(currentMouseXYPosition.X + Viewer.XOffset, currentMouseXYPosition.Y + Viewer.YOffset, 0)))
                {
                    this.RefreshRafterView();
                }

                // Cleanup runs whether or not the move was accepted.
                this.canvasMain.Children.Remove(this.currentlyBeingMovedShape.Phantom);
                this.currentlyBeingMovedShape = null;

                this.characteristicPoints.ToList().ForEach(ell =>
                {
                    this.canvasMain.Children.Remove(ell);
                });
                this.characteristicPoints.Clear();
            }
        }

        /// <summary>
        /// Starts a drag in the current viewer only, and not while an opening is active. The
        /// pressed shape is assumed to be a Line, and a light-gray phantom copy follows the mouse.
        /// </summary>
        private void Events_ElementMouseDown(object sender, REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape> e)
        {
            if (this == Storehouse.Instance.CurrentViewer && !ext.IsOpeningActive)
            {
                this.currentlyBeingMovedShape = new ShapePhantom();
                this.currentlyBeingMovedShape.OriginalShape = e.Value as Line;
                this.currentlyBeingMovedShape.Phantom = CreatePhantom(e.Value as Line);
                CreateCharacteristicPoints();
            }
        }

        /// <summary>
        /// Places one marker per characteristic point of the dragged rafter's face, centred by
        /// offsetting half the ellipse size. The Point3 goes into Tag, so canvasMain_MouseMove can
        /// match it against GetPointInRange's result. Nothing is drawn while the current scale is
        /// 0.
        /// </summary>
        private void CreateCharacteristicPoints()
        {
            if (Storehouse.Instance.CurrentViewer.CurrentScale != 0)
            {
                foreach (Point3 point in ((currentlyBeingMovedShape.OriginalShape.Tag as BusinessElementAndType).Element as RafterPosition)
                .ParentFace.CharacteristicPoints)
                {
                    Ellipse ell = VisualFactory.GetCharacteristicPoint(((currentlyBeingMovedShape.OriginalShape.Tag as BusinessElementAndType).Element as RafterPosition)
                .ParentFace);
                    Canvas.SetLeft(ell, point.XVisual - ell.Width / 2);
                    Canvas.SetTop(ell, point.YVisual - ell.Height / 2);
                    ell.Tag = point;
                    this.characteristicPoints.Add(ell);
                    this.canvasMain.Children.Add(ell);
                }
            }
        }

        /// <summary>
        /// Builds a guide line through the original rafter, spanning x from -10 to 1000, or y from
        /// -10 to 1000 for a vertical line. The vertical case is handled apart because
        /// GetYCoordinate divides by X2 - X1.
        /// </summary>
        private Line CreatePhantom(Line original)
        {
            Line phantom = new Line();
            if (original.X1 == original.X2)
            {
                phantom.Y1 = -10;
                phantom.Y2 = 1000;
                phantom.X1 = phantom.X2 = original.X1;
            }
            else
            {
                phantom.X1 = -10;
                phantom.X2 = 1000;
                phantom.Y1 = GetYCoordinate(phantom.X1, original);
                phantom.Y2 = GetYCoordinate(phantom.X2, original);
            }
            phantom.Opacity = 0.6;
            // Stroke width is divided by the scale so it looks constant on screen; a width of 2 at
            // scale 4 becomes 0.5 canvas units, which renders as 2 pixels.
            phantom.StrokeThickness = ViewerConfig.RafterLineWidth / Storehouse.Instance.CurrentViewer.CurrentScale;
            phantom.Stroke = Brushes.LightGray;
            this.canvasMain.Children.Add(phantom);
            return phantom;
        }

        /// <summary>
        /// Linear interpolation on the line through the two endpoints. Example: (0,0)-(10,5) gives
        /// y=-5 at x=-10 and y=500 at x=1000.
        /// </summary>
        private double GetYCoordinate(double proposedX, Line baseLine)
        {
            return (baseLine.Y2 - baseLine.Y1) * (proposedX - baseLine.X1) / (baseLine.X2 - baseLine.X1) + baseLine.Y1;
        }

        /// <summary>
        /// Reacts only to scale events this viewer raised. Every kept shape is restroked; openings
        /// are refreshed with false while all other shapes use true.
        /// </summary>
        private void Events_ScaleChanged(object sender, ScaleChangedEventsArgs e)
        {
            if (sender == this)
            {
                CurrentScale = e.CurrentScale;

                collarShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(true);
                });

                collarCandidatesShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(true);
                });

                hipValleyShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(true);
                });

                rafterShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(true);
                }
                );

                ridgeShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(true);
                }
                );

                griderShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(true);
                }
                );

                faceShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(true);
                }
                );

                openingShapes.ToList().ForEach(shape =>
                {
                    shape.RefreshStroke(false);
                }
                );

                // All labels are resized first, then each is placed against the Line held in its
                // Tag.
                labels.ToList().ForEach(label =>
                    {
                        label.RefreshSize();
                    }
                );

                labels.ToList().ForEach(label =>
                        {
                            label.RefreshLabelPosition(label.Tag as Line);
                        }
                    );
            }
        }

        /// <summary>
        /// Every viewer receives the wheel event; only the one whose element type matches acts, and
        /// only when MouseWheelHijacked is false. A zero delta counts as zoom out.
        /// </summary>
        private void Events_MouseWheel(object sender, RoofsMouseWheelEventArgs e)
        {
            if (!MouseWheelHijacked && this.elementType == e.ElementType)
            {
                if (e.Delta > 0)
                {
                    this.Zoom();
                }
                else
                {
                    this.UnZoom();
                }
            }
        }

        /// <summary>
        /// Set from outside to stop wheel zooming in this viewer.
        /// </summary>
        public bool MouseWheelHijacked { get; set; }

        /// <summary>
        /// Static, so the canvas-to-model offset is shared by all Viewer instances.
        /// </summary>
        public static double XOffset { get; set; }
        public static double YOffset { get; set; }

        private void canvasGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles only the current viewer. While dragging, it moves the phantom and highlights the
        /// characteristic point in range; otherwise a held right button pans.
        /// prevVisitedPositionByMouse is updated on every move, so each step measures only the
        /// latest movement.
        /// </summary>
        private void canvasMain_MouseMove(object sender, MouseEventArgs e)
        {
            if (this == Storehouse.Instance.CurrentViewer)
            {
                if (currentlyBeingMovedShape != null)
                {
                    currentlyBeingMovedShape.HasMoved = true;

                    Point viewerMousePosition = Mouse.GetPosition(canvasParent);
                    // The distance is in screen pixels of canvasParent.
                    Point distance = new Point(viewerMousePosition.X - prevVisitedPositionByMouse.X, Mouse.GetPosition(canvasParent).Y - prevVisitedPositionByMouse.Y);

                    // Converted to canvas units because the phantom lives inside the scaled
                    // canvas; 8 pixels at scale 2 move it by 4 units.
                    distance.X /= this.CurrentScale;
                    distance.Y /= this.CurrentScale;

                    currentlyBeingMovedShape.Phantom.X1 += distance.X;
                    currentlyBeingMovedShape.Phantom.Y1 += distance.Y;
                    currentlyBeingMovedShape.Phantom.X2 += distance.X;
                    currentlyBeingMovedShape.Phantom.Y2 += distance.Y;

                    currentlyBeingMovedShape.Phantom.RefreshCoordinates();

                    Point actualMousePosition = Mouse.GetPosition(this.canvasMain);

                    // Asks the face for the characteristic point in range of the mouse, in model
                    // coordinates. A null result means none is in range.
                    Point3 closestPostionVisual = ((currentlyBeingMovedShape.OriginalShape.Tag as BusinessElementAndType).Element as RafterPosition)
                .ParentFace.GetPointInRange(new XYZ(actualMousePosition.X + Viewer.XOffset, actualMousePosition.Y + Viewer.YOffset, 0));

                    // The previous highlight is always cleared first, so at most the matching
                    // marker stays highlighted.
                    if (this.selectedCharacteristicPoint != null)
                    {
                        DeselectCharacteristicPoint(this.selectedCharacteristicPoint);
                        this.selectedCharacteristicPoint = null;
                    }

                    if (closestPostionVisual != null)
                    {
                        for (int i = 0; i < this.characteristicPoints.Count; i++)
                        {
                            if (closestPostionVisual.Equals(this.characteristicPoints[i].Tag))
                            {
                                this.selectedCharacteristicPoint = this.characteristicPoints[i];
                                SelectCharacteristicPoint(this.selectedCharacteristicPoint);
                            }
                        }
                    }
                }
                else
                {
                    // Panning is not divided by the scale, because canvasMain's Left/Top are in
                    // canvasParent pixels.
                    if (Mouse.RightButton == MouseButtonState.Pressed)
                    {
                        Mouse.OverrideCursor = Cursors.Hand;
                        Point viewerMousePosition = Mouse.GetPosition(canvasParent);
                        Point distance = new Point(viewerMousePosition.X - prevVisitedPositionByMouse.X, viewerMousePosition.Y - prevVisitedPositionByMouse.Y);
                        this.PanByOffset(distance.X, distance.Y);
                    }
                    else
                    {
                        Mouse.OverrideCursor = null;
                    }
                }

                prevVisitedPositionByMouse = Mouse.GetPosition(canvasParent);
            }
        }

        /// <summary>
        /// The highlighted marker gets a chartreuse-to-green radial gradient; deselecting restores
        /// the plain green fill.
        /// </summary>
        private void SelectCharacteristicPoint(Ellipse ell)
        {
            RadialGradientBrush brush = new RadialGradientBrush();
            brush.ColorInterpolationMode = ColorInterpolationMode.ScRgbLinearInterpolation;
            brush.GradientStops.Add(new GradientStop(Colors.Chartreuse, 0.0));
            brush.GradientStops.Add(new GradientStop(Colors.Green, 1.0));
            ell.Fill = brush;
        }

        private void DeselectCharacteristicPoint(Ellipse ell)
        {
            ell.Fill = Brushes.Green;
        }

        /// <summary>
        /// Shifts canvasMain relative to its current Left/Top, so SetInitialZoomAndPan must have
        /// set them first.
        /// </summary>
        internal void PanByOffset(double x, double y)
        {
            double newLeft = Canvas.GetLeft(canvasMain) + x;
            double newTop = Canvas.GetTop(canvasMain) + y;

            Canvas.SetLeft(canvasMain, newLeft);
            Canvas.SetTop(canvasMain, newTop);
        }

        public void Zoom(double targetValue)
        {
            // Sets an absolute uniform scale. canvasMain's RenderTransform must be a
            // ScaleTransform. The pan is not adjusted here, and the scale event is raised with
            // this viewer as sender.
            Transform rt = canvasMain.RenderTransform;

            (rt as ScaleTransform).ScaleX = targetValue;
            (rt as ScaleTransform).ScaleY = targetValue;

            Storehouse.Instance.Events.OnScaleChanged((rt as ScaleTransform).ScaleX, this);
        }

        /// <summary>
        /// Adds zoomStep to both axes, then pans so the point under the mouse stays fixed.
        /// </summary>
        public void Zoom()
        {
            Transform rt = canvasMain.RenderTransform;
            (rt as ScaleTransform).ScaleX += zoomStep;
            (rt as ScaleTransform).ScaleY += zoomStep;

            AutomaticPanForZoom((rt as ScaleTransform).ScaleX);

            Storehouse.Instance.Events.OnScaleChanged((rt as ScaleTransform).ScaleX, this);
        }

        /// <summary>
        /// Steps down only while the result stays above 0.01: from 0.5 it goes to 0.1, but from 0.4
        /// the call is ignored and no event is raised.
        /// </summary>
        public void UnZoom()
        {
            Transform rt = canvasMain.RenderTransform;

            if ((rt as ScaleTransform).ScaleX - zoomStep > 0.01)
            {
                (rt as ScaleTransform).ScaleX -= zoomStep;
                (rt as ScaleTransform).ScaleY -= zoomStep;

                AutomaticPanForUnzoom((rt as ScaleTransform).ScaleX);

                Storehouse.Instance.Events.OnScaleChanged((rt as ScaleTransform).ScaleX, this);
            }
        }

        /// <summary>
        /// coef is the new-to-old scale ratio, for example 1.4/1.0 = 1.4. Multiplying Left by coef
        /// and then subtracting mouse*(coef-1) keeps the content under the cursor still. With
        /// Left=100 and mouse x=300, the result is 140 - 120 = 20, so the cursor-to-origin distance
        /// grows from 200 to 280 = 200*1.4. Values are rounded to two decimals.
        /// </summary>
        private void AutomaticPanForZoom(double scale)
        {
            Point mousePosition = Mouse.GetPosition(this.canvasParent);
            mousePosition.X = Math.Round(mousePosition.X, 2);
            mousePosition.Y = Math.Round(mousePosition.Y, 2);
            double coef = scale / (scale - zoomStep);

            double currentTop = Canvas.GetTop(canvasMain);
            double currentLeft = Canvas.GetLeft(canvasMain);

            double futureNewTop = currentTop * coef;
            double futureNewLeft = currentLeft * coef;

            Canvas.SetLeft(canvasMain, futureNewLeft);
            Canvas.SetTop(canvasMain, futureNewTop);

            double mousePositionNewX = Math.Round(mousePosition.X * coef, 2);
            double mousePositionNewY = Math.Round(mousePosition.Y * coef, 2);

            double xdif = Math.Round(mousePositionNewX - mousePosition.X, 2);
            double ydif = Math.Round(mousePositionNewY - mousePosition.Y, 2);

            futureNewLeft = Canvas.GetLeft(canvasMain) - xdif;
            futureNewTop = Canvas.GetTop(canvasMain) - ydif;

            Canvas.SetLeft(canvasMain, futureNewLeft);
            Canvas.SetTop(canvasMain, futureNewTop);

        }

        /// <summary>
        /// Same pan as for zoom in, with coef = new/old = scale/(scale+zoomStep). Here the values
        /// are not rounded.
        /// </summary>
        private void AutomaticPanForUnzoom(double scale)
        {
            Point mousePosition = Mouse.GetPosition(this.canvasParent);
            double coef = scale / (scale + zoomStep);

            double currentTop = Canvas.GetTop(canvasMain);
            double currentLeft = Canvas.GetLeft(canvasMain);

            double futureNewTop = currentTop * coef;
            double futureNewLeft = currentLeft * coef;

            Canvas.SetLeft(canvasMain, futureNewLeft);
            Canvas.SetTop(canvasMain, futureNewTop);

            double mousePositionNewX = mousePosition.X * coef;
            double mousePositionNewY = mousePosition.Y * coef;

            double xdif = mousePositionNewX - mousePosition.X;
            double ydif = mousePositionNewY - mousePosition.Y;

            futureNewLeft = Canvas.GetLeft(canvasMain) - xdif;
            futureNewTop = Canvas.GetTop(canvasMain) - ydif;

            Canvas.SetLeft(canvasMain, futureNewLeft);
            Canvas.SetTop(canvasMain, futureNewTop);
        }

        private void canvasMain_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the hand cursor set during a right-button pan.
            Mouse.OverrideCursor = null;
        }

        private void UserControl_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Makes this viewer the current one, which the drag, move and element-mouse-down
            // handlers require.
            Storehouse.Instance.CurrentViewer = this;
        }

        private void UserControl_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Broadcasts mouse-up to every subscribed viewer; MouseUp lets only the current viewer
            // with a drag act.
            Storehouse.Instance.Events.OnGlobalMouseUp();
        }

        private void canvasGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the grid ends a drag as if released at the current mouse position, so a
            // moved rafter is still submitted to MoveRafter.
            this.MouseUp();
        }

        /// <summary>
        /// Removes all collar and candidate shapes, redraws them with isInitial false, then
        /// notifies listeners through OnCollarsRefreshed.
        /// </summary>
        public void RefreshCollarView()
        {
            this.ClearCollars();
            this.ClearCollarCandidates();
            this.DrawCollars(false);
            this.DrawCollarCandidates(false);
            Storehouse.Instance.Events.OnCollarsRefreshed();
        }

        /// <summary>
        /// Each shape is removed from the canvas and from its business element's Visual list, so
        /// the element no longer holds a discarded shape. Each shape's Tag must be a
        /// BusinessElementAndType.
        /// </summary>
        private void ClearCollars()
        {
            foreach (Shape item in this.collarShapes)
            {
                this.canvasMain.Children.Remove(item);
                (item.Tag as BusinessElementAndType).Element.Visual.Remove(item);
            }
            this.collarShapes.Clear();

            this.ClearLabels();

            this.DrawLabels(BusinessElementType.Collar);
        }

        private void ClearCollarCandidates()
        {
            foreach (Shape item in this.collarCandidatesShapes)
            {
                this.canvasMain.Children.Remove(item);
                (item.Tag as BusinessElementAndType).Element.Visual.Remove(item);
            }
            this.collarCandidatesShapes.Clear();
        }

        /// <summary>
        /// Gridders are redrawn and all labels removed; no grider labels are drawn here.
        /// </summary>
        internal void RefreshGriderView()
        {
            this.ClearGriders();
            this.DrawGriders(false);
            this.ClearLabels();
        }

        private void ClearGriders()
        {
            foreach (Shape item in this.griderShapes)
            {
                this.canvasMain.Children.Remove(item);
                (item.Tag as BusinessElementAndType).Element.Visual.Remove(item);
            }
            this.griderShapes.Clear();
        }

        /// <summary>
        /// Rebuilds rafters and their labels, then zooms in and straight back out. Scale and pan
        /// end up where they were, apart from the two-decimal rounding in the zoom-in pan. Both
        /// steps raise scale events, so the new shapes and labels get strokes and sizes for the
        /// current scale.
        /// </summary>
        internal void RefreshRafterView()
        {
            this.ClearRafters();
            this.DrawRafters(false);
            this.ClearLabels();

            this.DrawLabels(BusinessElementType.Rafter);

            this.labels.ToList().ForEach(label =>
                     {
                         label.RefreshLabelPosition(label.Tag as Line);
                     }
                 );

            this.Zoom();
            this.UnZoom();
        }

        /// <summary>
        /// Removes side rafters, then uses the same zoom-in/zoom-out pair to raise scale events.
        /// </summary>
        internal void RefreshOpeningView()
        {
            this.ClearSideRafters();
            this.Zoom();
            this.UnZoom();
        }

        /// <summary>
        /// Each side-rafter line is removed from the canvas and from the Visual list of both the
        /// left and right rafters of every opening. Each opening polygon's Tag must wrap a
        /// MainEdgeLoop.RoofOpening.
        /// </summary>
        private void ClearSideRafters()
        {
            foreach (Line item in this.sideRafters)
            {
                this.canvasMain.Children.Remove(item);

                foreach (Polygon polygon in openingShapes)
                {
                    if (((polygon.Tag as BusinessElementAndType).Element as MainEdgeLoop.RoofOpening)
     .RightRafter != null)
                    {
                        ((polygon.Tag as BusinessElementAndType).Element as MainEdgeLoop.RoofOpening)
     .RightRafter.Visual.Remove(item);
                    }
                    if (((polygon.Tag as BusinessElementAndType).Element as MainEdgeLoop.RoofOpening)
     .LeftRafter != null)
                    {
                        ((polygon.Tag as BusinessElementAndType).Element as MainEdgeLoop.RoofOpening)
     .LeftRafter.Visual.Remove(item);
                    }
                }

            }
            this.sideRafters.Clear();
        }

        private void ClearLabels()
        {
            foreach (TextBlock item in this.labels)
            {
                this.canvasMain.Children.Remove(item);
            }
            this.labels.Clear();
        }

        private void ClearRafters()
        {
            foreach (Shape item in this.rafterShapes)
            {
                this.canvasMain.Children.Remove(item);
                (item.Tag as BusinessElementAndType).Element.Visual.Remove(item);
            }
            this.rafterShapes.Clear();
        }

        /// <summary>
        /// Faces get no labels, and Opening is not handled, so both cases add nothing.
        /// </summary>
        internal void DrawLabels(BusinessElementType type)
        {
            switch (type)
            {
                case BusinessElementType.Ridge:
                    this.DrawLabels(this.ridgeShapes);
                    break;
                case BusinessElementType.Rafter:
                    this.DrawLabels(this.rafterShapes);
                    break;
                case BusinessElementType.HipValley:
                    this.DrawLabels(this.hipValleyShapes);
                    break;
                case BusinessElementType.Grider:
                    this.DrawLabels(this.griderShapes);
                    break;
                case BusinessElementType.Collar:
                    this.DrawLabels(this.collarShapes);
                    break;
                case BusinessElementType.CollarCandidate:
                    this.DrawLabels(this.collarCandidatesShapes);
                    break;
                case BusinessElementType.Face:
                    break;
            }
        }

        /// <summary>
        /// Adds one TextBlock per shape, treating each shape as a Line. Labels are appended to the
        /// existing ones.
        /// </summary>
        private void DrawLabels(ObservableCollection<Shape> shapes)
        {
            foreach (Shape item in shapes)
            {
                TextBlock label = VisualFactory.GetLabel(item as Line);
                this.labels.Add(label);
                this.canvasMain.Children.Add(label);
            }
        }

        /// <summary>
        /// A null rafter is ignored; otherwise its shape is drawn and recorded in sideRafters, so
        /// ClearSideRafters and RemoveSideRafter can find it.
        /// </summary>
        public void DrawSideRafter(REX.WoodenConstruction.Main.ConcreteElements.RafterPosition arg)
        {
            if (arg != null)
            {
                Shape shape = VisualFactory.GetRafterShape(arg, false);

                this.sideRafters.Add(shape as Line);
                this.canvasMain.Children.Add(shape);
            }
        }

        /// <summary>
        /// Removes every visual of the rafter from the canvas. Only lines that were side rafters
        /// are then dropped from arg.Visual, after enumerating it, so it is not changed mid-loop.
        /// </summary>
        public void RemoveSideRafter(REX.WoodenConstruction.Main.ConcreteElements.RafterPosition arg)
        {
            List<Shape> shapesToBeRemoved = new List<Shape>();
            foreach (Line item in arg.Visual)
            {
                this.canvasMain.Children.Remove(item);

                if (this.sideRafters.Remove(item))
                {
                    shapesToBeRemoved.Add(item);
                }
            }
            foreach (Shape item in shapesToBeRemoved)
            {
                arg.Visual.Remove(item);
            }
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
