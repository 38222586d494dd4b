/*
 * A WPF user control for adding, editing, moving and removing girders on roof beam-system faces
 * shown in an embedded Viewer. Clicks raised through Storehouse.Instance.Events fill two
 * observable collections: clicked faces and clicked Grider elements. Their CollectionChanged
 * handlers restyle shapes, redraw navigation points, and refresh the bounds labels, text boxes,
 * button label and enablement. The position box is checked against the narrowest
 * GriderMinPos/GriderMaxPos range over the selected faces plus the parent faces of selected
 * girders. One button either creates a girder on each selected face or removes the selected
 * girders. UserControl_Loaded subscribes to the shared events and makes the viewer current, and
 * Dispose undoes both.
 */
namespace REX.WoodenConstruction.Resources.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using REX.WoodenConstruction.Main;
    using REX.WoodenConstruction.Main.Abstract;
    using REX.WoodenConstruction.Main.ConcreteElements;
    using REX.WoodenConstruction.Main.ExtensionImplementation;
    using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;
    using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;
    using REX.WoodenConstruction.Resources.Persisters;

    /// <summary>
    /// Logique d'interaction pour GriderViewWPF.xaml
    /// </summary>
    public partial class GriderViewWPF : UserControl, IWPFControl
    {
        #region Private fields
            #region Fields

        /// <summary>
        /// Supplies precision, unit symbol, unit system and levels. It is set to null in Dispose,
        /// so nothing that reads it may run after disposal.
        /// </summary>
        private Extension underlyingExtension;
        /// <summary>
        /// Created in the constructor and added to panelViewer on Loaded. Handlers compare it with
        /// Storehouse.Instance.CurrentViewer so they ignore events while another viewer is current.
        /// </summary>
        private Viewer viewer;
       
        /// <summary>
        /// Delegate instances are kept so DisposeEventHandlers can unsubscribe exactly the
        /// instances InitializeEventHandlers added.
        /// </summary>
        private EventHandler<EventArgs<Shape>> elementSelectionChanged;
        private EventHandler<ScaleChangedEventsArgs> scaleChanged;
        #endregion

            #region Collections
        /// <summary>
        /// Faces chosen in the viewer. A plain click empties this and SelectedElements before
        /// adding one item, but a Ctrl-click adds only here, so both collections can be non-empty
        /// at once.
        /// </summary>
        private ObservableCollection<BeamSystemFace> selectedFaces = new ObservableCollection<BeamSystemFace>();
        /// <summary>
        /// Ellipses currently drawn on the viewer canvas for the selected faces, kept so the next
        /// change can remove them and a scale change can restroke them.
        /// </summary>
        private List<Ellipse> naviPoints = new List<Ellipse>();
        /// <summary>
        /// True only while cbNormalizedValue_SelectionChanged writes width and height, so the
        /// TextChanged handlers leave the nominal-size combo selected.
        /// </summary>
        private bool _isNormUpdated = false;
        #endregion


        /// <summary>
        /// Unit symbol from the extension, shown next to the size fields and appended to the
        /// min/max labels.
        /// </summary>
        private string dimensionUnit;
        /// <summary>
        /// Format string for width and height text. The constructor replaces this initial value
        /// with the extension's precision.
        /// </summary>
        private string prec = "F3";
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets SelectedElements.
        /// In this type of UserControl which is implemented as specific element property type of UserControl
        /// This property holds selected specific elements.
        /// </summary>
        public ObservableCollection<Element> SelectedElements
        {
            // Holds the clicked non-face elements. Only Grider and BeamSystemFace pass
            // IsElementAllowedForSelection, and faces go to selectedFaces, so several methods cast
            // every item here to Grider.
            get;
            set;
        }

        /// <summary>
        /// Gets View controll.
        /// Contains visual representation of element in dialog viewer
        /// </summary>
        public Viewer View
        {
            // Returns null after Dispose.
            get { return viewer; }
        }
     
        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if activate; otherwise, <c>false</c>.
        /// </value>
        /// 
        public bool Activate { get; set; }
        #endregion
        #region Contructor And Dispose
        /// <summary>
        /// Initializes a new instance of the <see cref="GriderViewWPF"/> class.
        /// </summary>
        internal GriderViewWPF(Extension ext)
        {
            // Creates the XAML controls; everything below references them, so this must come
            // first.
            InitializeComponent();
            SelectedElements = new ObservableCollection<Element>();
            // Both collections are watched from the start, so any later Add or Remove drives the
            // refresh handlers.
            SelectedElements.CollectionChanged += this.SelectedElements_CollectionChanged;
            selectedFaces.CollectionChanged += selectedFaces_CollectionChanged;
            underlyingExtension = ext;
           
            // Initialize viewer
            viewer = new Viewer(underlyingExtension, BusinessElementType.Grider);
            // The width is fixed, and the height follows the hosting panel's XAML height.
            viewer.Width = 802;
            viewer.BorderBrush = System.Windows.Media.Brushes.Black;
            viewer.BorderThickness = new Thickness(1);
            viewer.Height = panelViewer.Height;

            // The levels list must be bound before any selection handler reads
            // comboAddGriderLevels.SelectedItem.
            this.InitializeCombos();
           
            // Overrides the "F3" default, so every later ToString(prec) uses the extension's
            // precision.
            prec = underlyingExtension.GetPrecision();
            // The nominal-size list depends on metric or imperial units. The handler is attached
            // after ItemsSource is set, so filling the list raises no size writes.
            cbNormalizedValue.ItemsSource = NominalSizeItem.GetItems(ext.IsLengthMetricUnits());
            cbNormalizedValue.SelectionChanged += cbNormalizedValue_SelectionChanged;
            dimensionUnit = this.underlyingExtension.GetDimensionSymbol();
            
            // Four unit labels share the same symbol.
            this.textBlock4.Text = dimensionUnit;
            this.textBlock5.Text = dimensionUnit;
            this.textBlock6.Text = dimensionUnit;
            this.textBlock11.Text = dimensionUnit;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cbNormalizedValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cbNormalizedValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies a chosen nominal size into the width and height boxes. Interface values are
            // converted to display units and rounded to three decimals; for example 0.12345
            // becomes 0.123 before conversion to text.
            ComboBox cb = sender as ComboBox;

            if (cb != null)
            {
                NominalSizeItem item = cb.SelectedItem as NominalSizeItem;
                if (item != null)
                {
                    // Setting Text raises the TextChanged handlers immediately. Without the flag,
                    // the width write would reset this combo to null before the height is written.
                    _isNormUpdated = true;
                    numericWidth.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(item.InterfaceWidth), 3).ToString();
                    numericHeight.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(item.InterfaceHeight), 3).ToString();
                    _isNormUpdated = false;
                }
            }
        }

        /// <summary>
        /// Release unmanaged resources and make other clean ups.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribes from the shared events first, so no handler runs against the viewer
            // being torn down below.
            this.DisposeEventHandlers();
            this.underlyingExtension = null;

            // The viewer is only in the panel if Loaded has run.
            if (panelViewer.Children.Contains(this.viewer))
            {
                panelViewer.Children.Remove(this.viewer);
            }

            viewer.Dispose();
            viewer = null;

            // Clears this control's own canvas, not viewer.canvasMain.
            canvasMain.Children.Clear();
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Refreshes the minim position in relation to ridge.
        /// </summary>
        private void RefreshPosition()
        {
        }

        /// <summary>
        /// Refreshes the griders' position value from the text box.
        /// </summary>
        private void RefreshGriderZValue()
        {
                // Keeps only Grider items from the selection.
                List<Grider> selectedGriders = new List<Grider>();
                SelectedElements.ToList().ForEach(
                elem =>
                {
                    if (elem is Grider)
                    {
                        selectedGriders.Add(elem as Grider);
                    }
                });

            // With no girders selected, the position box is left as it is.
            if (selectedGriders.Count > 0)
            {
                bool allHaveSameZValue = true;
                // Compares neighbouring girders. One girder skips the loop and counts as uniform.
                // Base positions 2.5, 2.5, 3.0 stop at the second pair, and the box is left
                // unchanged.
                for (int i = 1; i < selectedGriders.Count; i++)
                {
                    if (selectedGriders[i - 1].BasePosition != selectedGriders[i].BasePosition)
                    {
                        allHaveSameZValue = false;
                        break;
                    }
                }
                if (allHaveSameZValue)
                {
                    // With a level, the value shown is the height above that level's elevation;
                    // for example BasePosition 10 and elevation 4 give 6 before display
                    // conversion. Without a level, it is the distance below the face's
                    // MaxVerticalBase.
                    var selectedLevel = comboAddGriderLevels.SelectedItem as Autodesk.Revit.DB.Level;
                    double valueToDisplay;
                    if (selectedLevel != null)
                    {
                        valueToDisplay = RexValue.ConvertLengthInterfaceToDisplayValue(selectedGriders[0].BasePosition - selectedLevel.Elevation);
                    }
                    else
                    {
                        valueToDisplay = RexValue.ConvertLengthInterfaceToDisplayValue(selectedGriders[0].ParentFace.MaxVerticalBase - selectedGriders[0].BasePosition);
                    }

                    // Always two decimals, unlike the size boxes, which use prec.
                    numericAddGriderPosition.Text = valueToDisplay.ToString("f2");
                }
            }

        }

        /// <summary>
        /// Selected faces collection changed event handler.
        /// </summary>
        /// <param name="sender">Sender argument.</param>
        /// <param name="e">Event argument.</param>
        private void selectedFaces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Selection styling and navigation points are only updated while this control's viewer
            // is current; the refreshes after this block run regardless.
            if (Storehouse.Instance.CurrentViewer == viewer)
            {
                RefreshMinMaxValues();
                // For an Add, only the element's first shape that is actually on the viewer canvas
                // is marked selected and restroked.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (Element element in e.NewItems.Cast<Element>())
                    {
                        Shape visual = element.Visual.Where(vis => viewer.canvasMain.Children.Contains(vis)).FirstOrDefault();
                        if (visual != null)
                        {
                            BusinessElementAndType tag = visual.Tag as BusinessElementAndType;
                            if (tag != null)
                            {
                                tag.IsSelected = true;
                            }

                            visual.RefreshStroke(true);
                        }
                    }
                }
                else
                {
                    // A Reset carries no OldItems, so in that case no shape is restyled here.
                    if (e.OldItems != null)
                    {
                        foreach (object item in e.OldItems)
                        {
                            // A failure for one removed item is swallowed, so the remaining items
                            // are still deselected.
                            try
                            {
                                List<Shape> visuals = (item as Element).Visual.Where(vis => viewer.canvasMain.Children.Contains(vis)).ToList();
                                if (visuals.Count > 0 && visuals[0].Tag is BusinessElementAndType)
                                {
                                    (visuals[0].Tag as BusinessElementAndType).IsSelected = false;
                                    visuals[0].RefreshStroke(true);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // Navigation points are rebuilt from scratch on every change: old ellipses are
                // removed from the canvas, then one is drawn per selected face.
                naviPoints.ForEach(point => viewer.canvasMain.Children.Remove(point));
                naviPoints.Clear();
                foreach (BeamSystemFace face in selectedFaces)
                {
                    Ellipse naviPoint = VisualFactory.GetNaviPoint(face, viewer.NaviPoinrRadius);
                    viewer.canvasMain.Children.Add(naviPoint);
                    naviPoints.Add(naviPoint);
                }

                // ValidateZValue at the end of this handler may disable the button again.
                if (selectedFaces.Count > 0)
                {
                    btAddGriders.IsEnabled = true;
                }
                else
                {
                    btAddGriders.IsEnabled = false;
                }
            }

            // Selecting faces with no girders selected resets the size boxes to the stored
            // defaults, which are held in base units.
            if (selectedFaces.Count > 0 && SelectedElements.Count == 0)
            {
                this.numericHeight.Text = RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.GriderTab.Height).ToString(prec);
                this.numericWidth.Text = RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.GriderTab.Width).ToString(prec);
            }

            this.RefreshBottomElementsEnableness();
            this.RefreshH1Value();
            
            // Proposes the midpoint of the first face's range, rounded to two decimals; for
            // example min 1.0 and max 4.0 give 2.5. Writing Text runs
            // numericAddGriderPosition_TextChanged, which validates.
            if (selectedFaces.Count > 0)
            {
                this.numericAddGriderPosition.Text = Math.Round(((selectedFaces[0].GriderMinPos + selectedFaces[0].GriderMaxPos) / 2), 2).ToString();
            }

            // Repaints the position box and may disable the button when the value is out of range.
            this.ValidateZValue();
        }

        /// <summary>
        /// With nothing selected, the position controls are disabled and cleared. Otherwise they
        /// are enabled, and a face-only selection with no position mode gets mode 0.
        /// </summary>
        private void RefreshBottomElementsEnableness()
        {
            if (selectedFaces.Count == 0 && SelectedElements.Count == 0)
            {
                this.numericAddGriderPosition.IsEnabled = false;
                this.comboAddGriderPosition.IsEnabled = false;
                // Setting index -1 raises comboAddGriderPosition_SelectionChanged, which disables
                // and clears the level combo.
                this.comboAddGriderPosition.SelectedIndex = -1;
                this.comboAddGriderLevels.SelectedItem = null;
            }
            else
            {
                this.numericAddGriderPosition.IsEnabled = true;
                this.comboAddGriderPosition.IsEnabled = true;
                if (this.comboAddGriderPosition.SelectedIndex == -1 && SelectedElements.Count == 0)
                {
                    this.comboAddGriderPosition.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the elements collection.
        /// It indicates selection changes and recalculates toggle visibility and content accordingly.
        /// </summary>
        /// <param name="sender">
        /// sender parameter.
        /// </param>
        /// <param name="e">
        /// e parameter.
        /// </param>
        private void SelectedElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Restyles each added or removed element's shape, then refreshes bounds, button label
            // and text boxes. Exceptions there are swallowed, but enablement and validation below
            // still run.
            try
            {
                // Refresh shapes in viewer.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (Element item in e.NewItems)
                    {
                        RefreshShapesSelection(item, true);
                    }
                }

                // Clear() raises Reset with OldItems null, so shapes of cleared elements are not
                // restyled here.
                if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
                {
                    if (e.OldItems != null)
                    {
                        foreach (Element item in e.OldItems)
                        {
                            RefreshShapesSelection(item, false);
                        }
                    }
                }

                RefreshMinMaxValues();
                this.RefreshButtonLabel();
                this.RefreshTextBoxes();
            }
            catch (Exception)
            {
            }

            this.RefreshBottomElementsEnableness();
            this.ValidateZValue();
        }

        /// <summary>
        /// The single button has two roles. With only girders selected it removes them. With only
        /// faces selected it adds girders. With both or neither it shows Add and is disabled.
        /// </summary>
        private void RefreshButtonLabel()
        {
            if (selectedFaces.Count == 0 && SelectedElements.Count > 0)
            {
                btAddGriders.Content = ResourcesCore.CommonStrings.RemoveGirders;
                btAddGriders.IsEnabled = true;
            }
            else if (selectedFaces.Count > 0 && SelectedElements.Count == 0)
            {
                btAddGriders.Content = ResourcesCore.CommonStrings.AddGirder;
                btAddGriders.IsEnabled = true;
            }
            else
            {
                btAddGriders.Content = ResourcesCore.CommonStrings.AddGirder;
                btAddGriders.IsEnabled = false;
            }
        }

        /// <summary>
        /// Refreshes the shapes selection.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        private static void RefreshShapesSelection(Element item, bool isSelected)
        {
            // Finds the shape whose tag points back to this item. Every shape in item.Visual must
            // carry a BusinessElementAndType tag, or the lambda throws; both callers catch that.
            Shape visual = item.Visual.Where(vis => (vis.Tag as BusinessElementAndType).Element == item).FirstOrDefault();

                if (visual != null && visual.Tag is BusinessElementAndType)
                {
                    (visual.Tag as BusinessElementAndType).IsSelected = isSelected;
                    visual.RefreshStroke(true);
                }
        }

        /// <summary>
        /// Refreshes the text boxes' values.
        /// </summary>
        private void RefreshTextBoxes()
        {
            // Each field shows the value shared by all selected elements, or is blank when values
            // differ. For example, widths 100, 100, 120 match the first only twice, 2 ≠ 3, so
            // width is blank.
            if (SelectedElements.Count > 0)
            {
                if (SelectedElements.Where(element => element.WidthDisplay == SelectedElements[0].WidthDisplay).Count() == SelectedElements.Count)
                {
                    this.numericWidth.Text = SelectedElements[0].WidthDisplay.ToString(prec);
                }
                else
                {
                    this.numericWidth.Text = string.Empty;
                }

                if (SelectedElements.Where(element => element.HeightDisplay == SelectedElements[0].HeightDisplay).Count() == SelectedElements.Count)
                {
                    this.numericHeight.Text = SelectedElements[0].HeightDisplay.ToString(prec);
                }
                else
                {
                    this.numericHeight.Text = string.Empty;
                }

                // Cast<Grider> requires every selected element to be a Grider.
                if (SelectedElements.Cast<Grider>().Where(element => element.DisplayPosition == (SelectedElements[0] as Grider).DisplayPosition).Count() == SelectedElements.Count)
                {
                    this.numericAddGriderPosition.Text = Math.Round(SelectedElements.Cast<Grider>().ToList()[0].DisplayPosition, 2).ToString();

                }
                else
                {
                    this.numericAddGriderPosition.Text = string.Empty;
                }

                // A common non-null level switches to mode 1 and selects that level. A common null
                // level switches to mode 0. Mixed levels clear the position text and both combos.
                if (SelectedElements.Cast<Grider>().Where(element => element.SelectedLevel == (SelectedElements[0] as Grider).SelectedLevel).Count() == SelectedElements.Count)
                {
                    if ((SelectedElements[0] as Grider).SelectedLevel != null)
                    {
                        this.comboAddGriderPosition.SelectedIndex = 1;
                        this.comboAddGriderLevels.SelectedItem = (SelectedElements[0] as Grider).SelectedLevel;
                        this.comboAddGriderLevels.IsEnabled = true;
                    }
                    else
                    {
                        this.comboAddGriderPosition.SelectedIndex = 0;
                        this.comboAddGriderLevels.IsEnabled = false;
                    }
                }
                else
                {
                    this.numericAddGriderPosition.Text = string.Empty;
                    this.comboAddGriderPosition.SelectedIndex = -1;
                    this.comboAddGriderLevels.SelectedIndex = -1;
                
                }
            }
        }

        /// <summary>
        /// Gets all selected griders.
        /// </summary>
        /// <returns></returns>
        private List<Grider> GetSelectedGriders()
        {
            // Filters SelectedElements to Grider items, preserving order.
            List<Grider> selectedGriders = new List<Grider>();
            SelectedElements.ToList().ForEach(element =>
                {
                    if (element is Grider)
                    {
                        selectedGriders.Add(element as Grider);
                    }
                });

            return selectedGriders;
        }

        /// <summary>
        /// Determines whether the specified element is selectable in this view.
        /// </summary>
        /// <param name="elem">The elem.</param>
        /// <returns>
        /// <c>true</c> if selectable; otherwise, <c>false</c>.
        /// </returns>
        private bool IsElementAllowedForSelection(Element elem)
        {
            // Only girders and faces react to clicks in this view; other shapes are ignored.
            return elem is Grider || elem is BeamSystemFace;
        }

        /// <summary>
        /// The UserControl_Loaded event implementation.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes first, then attaches the viewer and makes it current so the CurrentViewer
            // checks in the handlers pass.
            this.InitializeEventHandlers();

            panelViewer.Children.Add(viewer);
            Storehouse.Instance.CurrentViewer = viewer;
            this.numericWidth.Focus();
            // Writing Text runs numericWidth_TextChanged, which stores the same value back as the
            // default and refreshes H1.
            numericWidth.Text = RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.GriderTab.Width).ToString(prec);
            numericHeight.Text = RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.GriderTab.Height).ToString(prec);
        }

        /// <summary>
        /// Initializes the event handlers.
        /// </summary>
        private void InitializeEventHandlers()
        {
            // Keeps the delegates in fields for later removal.
            elementSelectionChanged = new EventHandler<EventArgs<Shape>>(this.Events_ElementSelectionChanged);
            scaleChanged = new EventHandler<ScaleChangedEventsArgs>(this.Events_ScaleChanged);
            Storehouse.Instance.Events.ElementSelectionChanged += elementSelectionChanged;
            Storehouse.Instance.Events.ScaleChanged += scaleChanged;
        }

        /// <summary>
        /// Disposes the event handlers.
        /// </summary>
        private void DisposeEventHandlers()
        {
            // Removing the stored instances detaches exactly what InitializeEventHandlers added.
            // If these are null, the removals have no effect.
            Storehouse.Instance.Events.ElementSelectionChanged -= elementSelectionChanged;
            Storehouse.Instance.Events.ScaleChanged -= scaleChanged;

            elementSelectionChanged = null;
            scaleChanged = null;
        }

        /// <summary>
        /// Handles the ScaleChanged event of the Events control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.ScaleChangedEventsArgs"/> instance containing the event data.</param>
        private void Events_ScaleChanged(object sender, ScaleChangedEventsArgs e)
        {
            // Navigation points are restroked on zoom.
            this.naviPoints.ForEach(point => point.RefreshStroke(true));
        }
        #endregion

        #region UIControl Event Handlers

        public void SetInitialFocus()
        {
            // Moves the keyboard focus to the width box.
            this.numericWidth.Focus();
        }

        /// <summary>
        /// The UserControl_PreviewKeyDown event implementation.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard input is forwarded to the shared events, tagged with the Grider element
            // type.
            Storehouse.Instance.Events.OnKeyDown(BusinessElementType.Grider, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key);
        }

        /// <summary>
        /// Removes the selected girders.
        /// </summary>
        private void RemoveSelectedGirders()
        {
            // Each girder is detached from its parent face. Only non-negative Ids are added to the
            // roof geometry's DeletedElements. SelectedElements itself is not modified while
            // iterating.
            foreach (Grider element in SelectedElements)
            {
                element.ParentFace.Griders.Remove(element);
                if (element.Id > -1)
                {
                    BeamSystemFace.RoofGeometry.DeletedElements.Add(element.Id);
                }
            }

            // Redraws the viewer after the girders are removed.
            this.viewer.RefreshGriderView();
        }

        /// <summary>
        /// The UserControl_PreviewMouseWheel event implementation.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input is forwarded along with this viewer, tagged with the Grider element
            // type.
            Storehouse.Instance.Events.OnMouseWheel(BusinessElementType.Grider, e.MouseDevice, e.Timestamp, e.Delta, this.viewer);
        }

        /// <summary>
        /// The btAddGriders_Click event implementation.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void btAddGriders_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same role rule as RefreshButtonLabel: only girders selected means remove,
            // anything else means try to add.
            if (this.selectedFaces.Count == 0 && this.SelectedElements.Count > 0)
            {
                this.RemoveSelectedGirders();
            }
            else
            {
                double zValue;

                // The && chain short-circuits, so TryParse runs only on non-empty text, and
                // ValidateZValue, which also repaints, runs only after a successful parse.
                if (!string.IsNullOrEmpty(numericAddGriderPosition.Text)
                    && double.TryParse(this.numericAddGriderPosition.Text, out zValue)
                    && this.ValidateZValue()
                    && this.selectedFaces.Count > 0
                    && !string.IsNullOrEmpty(numericHeight.Text)
                    && !string.IsNullOrEmpty(numericWidth.Text) 
                    && !string.IsNullOrEmpty(numericH1.Text))
                {
                    foreach (var face in this.selectedFaces)
                    {
                        // One girder per selected face, all at the same z, width, height and H1
                        // taken from the boxes.
                        face.CreateGrider(zValue, double.Parse(numericWidth.Text), double.Parse(numericHeight.Text), numericH1.GetValue().Value);
                    }

                    this.viewer.RefreshGriderView();
                }
            }
        }

        /// <summary>
        /// Event handler that tracks when a new line is clicked.
        /// </summary>
        /// <param name="sender">Sender object demand default.</param>
        /// <param name="e">Event argument containing clicked shape.</param>
        private void Events_ElementSelectionChanged(object sender, EventArgs<Shape> e)
        {
            // Reads the clicked shape's Tag as BusinessElementAndType, so any shape raising this
            // event must carry that tag.
            if (Storehouse.Instance.CurrentViewer == viewer && IsElementAllowedForSelection((e.Value.Tag as BusinessElementAndType).Element))
            {
                if ((e.Value.Tag as BusinessElementAndType).BusinessElementType == BusinessElementType.Grider
                    || (e.Value.Tag as BusinessElementAndType).BusinessElementType == BusinessElementType.Face)
                {
                    if ((e.Value.Tag as BusinessElementAndType).Element is BeamSystemFace)
                    {
                        // Any modifier state other than exactly Ctrl, including Ctrl+Shift,
                        // replaces the selection. Exactly Ctrl toggles the clicked face.
                        if (Keyboard.Modifiers != ModifierKeys.Control)
                        {
                            // RemoveAt one by one raises Remove events with OldItems, so each
                            // shape is deselected. A Clear would raise Reset with no OldItems.
                            while (this.selectedFaces.Count > 0)
                            {
                                this.selectedFaces.RemoveAt(0);
                            }

                            while (this.SelectedElements.Count > 0)
                            {
                                this.SelectedElements.RemoveAt(0);
                            }

                            // The Add runs selectedFaces_CollectionChanged, which redraws
                            // navigation points and proposes a position.
                            this.selectedFaces.Add((e.Value.Tag as BusinessElementAndType).Element as BeamSystemFace);
                        }
                        else
                        {
                            if (this.selectedFaces.Contains((e.Value.Tag as BusinessElementAndType).Element as BeamSystemFace))
                            {
                                this.selectedFaces.Remove((e.Value.Tag as BusinessElementAndType).Element as BeamSystemFace);
                            }
                            else
                            {
                                this.selectedFaces.Add((e.Value.Tag as BusinessElementAndType).Element as BeamSystemFace);
                            }
                        }
                    }
                    else
                    {
                        // Same rule for girders: replace the selection unless exactly Ctrl is
                        // held, in which case toggle.
                        if (Keyboard.Modifiers != ModifierKeys.Control)
                        {
                            while (this.SelectedElements.Count > 0)
                            {
                                this.SelectedElements.RemoveAt(0);
                            }

                            while (this.selectedFaces.Count > 0)
                            {
                                this.selectedFaces.RemoveAt(0);
                            }

                            this.SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
                        }
                        else
                        {
                            if (this.SelectedElements.Contains((e.Value.Tag as BusinessElementAndType).Element))
                            {
                                this.SelectedElements.Remove((e.Value.Tag as BusinessElementAndType).Element);
                            }
                            else
                            {
                                this.SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The numericWidth_TextChanged event implementation.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void numericWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Applies the typed width to every selected element and stores it, converted to base
            // units, as the default. Parse errors are swallowed, leaving elements and default
            // untouched.
            try
            {
            if (numericWidth.Text != string.Empty)
            {
            double width = double.Parse(numericWidth.Text);
                this.SelectedElements.ToList().ForEach(element => element.WidthDisplay = width);
                    DefaultValuesManager.Instance.GriderTab.Width = RexValue.ConvertLengthDisplayToBaseValue(width);
                    // H1 depends on width, so it is recomputed here.
                    RefreshH1Value();

                    // A manual edit deselects the nominal size. During the combo's own write the
                    // flag keeps it selected.
                    if (!this._isNormUpdated)
                    {
                        this.cbNormalizedValue.SelectedValue = null;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The numericHeight_TextChanged event implementation.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void numericHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Height uses TryParse, so invalid text is ignored. H1 is not refreshed because
            // RefreshH1Value uses only width.
            double height;
            if (numericHeight.Text != string.Empty && double.TryParse(this.numericHeight.Text, out height))
            {
                this.SelectedElements.ToList().ForEach(element => element.HeightDisplay = height);
                DefaultValuesManager.Instance.GriderTab.Height = RexValue.ConvertLengthDisplayToBaseValue(height);

                if (!this._isNormUpdated)
                {
                    this.cbNormalizedValue.SelectedValue = null;
                }
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the comboAddGriderPosition control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void comboAddGriderPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Does nothing to the combos if either reference is null.
            if (this.comboAddGriderLevels != null &&
                this.comboAddGriderPosition != null)
            {
                // Index 1 measures position from a level; index 0 does not and clears the level.
                this.comboAddGriderLevels.IsEnabled = this.comboAddGriderPosition.SelectedIndex == 1;
                if (!this.comboAddGriderLevels.IsEnabled)
                {
                    this.comboAddGriderLevels.SelectedIndex = -1;
                }

                if (this.comboAddGriderPosition.SelectedIndex == 0)
                {
                    // The description image follows the mode. Index 1 also preselects the first
                    // level, which runs comboAddGriderLevels_SelectionChanged.
                    this.imageDescription.Source = new BitmapImage(new System.Uri("/WoodenConstruction;component/Resources/Girder03.png", System.UriKind.Relative));
                }
                else
                {
                    this.imageDescription.Source = new BitmapImage(new System.Uri("/WoodenConstruction;component/Resources/Girder04.png", System.UriKind.Relative));
                    this.comboAddGriderLevels.SelectedIndex = 0;
                }
            }

            // In mode 0 every selected girder's level is cleared; the Cast requires all items to
            // be Grider.
            if (this.SelectedElements != null && this.comboAddGriderPosition.SelectedIndex == 0)
            {
                this.SelectedElements.Cast<Grider>().ToList().ForEach(grider =>
                    {
                        grider.SelectedLevel = null;
                    });
            }

            this.ValidateZValue();
        }

        /// <summary>
        /// Initializes the combos.
        /// </summary>
        private void InitializeCombos()
        {
            // Levels come from the extension's data and are listed by their Name property.
            this.comboAddGriderLevels.ItemsSource = underlyingExtension.Data.Levels;
            this.comboAddGriderLevels.DisplayMemberPath = "Name";
        }

        /// <summary>
        /// Handles the TextChanged event of the numericAddGriderPosition control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void numericAddGriderPosition_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Removes every 'e' and '+' so exponent notation cannot be entered; for example "1e+3"
            // becomes "13". The rewrite re-enters this handler once, and that pass changes
            // nothing.
            var senderTextBox = sender as Xceed.Wpf.Controls.NumericTextBox;
            string uiText = senderTextBox.Text;
            string internal_text = senderTextBox.Text.Replace("e", "").Replace("+", "");

            if (uiText != internal_text)
            {
                senderTextBox.Text = internal_text;
                // Moves the caret to the end after the rewrite.
                senderTextBox.SelectionStart = senderTextBox.Text.Length;
            }

            this.ValidateZValue();
        }

        /// <summary>
        /// Validate newly set position of griders.
        /// </summary>
        /// <returns>True if the value is valid.</returns>
        private bool ValidateZValue()
        {
            try
            {
                // The range is the intersection over all affected faces. For faces with [1,5] and
                // [2,4] it is [2,4], so 4.5 fails.
                List<BeamSystemFace> facesList = GetFacesAndContextFaces();

                if (facesList.Count > 0)
                {
                    if (numericAddGriderPosition.Text == string.Empty)
                    {
                        this.numericAddGriderPosition.PaintAsInvalid();
                        btAddGriders.IsEnabled = false;
                        return false;
                    }

                    // Only mode 1 uses the level combo. Otherwise null is written to every face,
                    // even when validation later fails.
                    Autodesk.Revit.DB.Level selectedLvl = null;
                    if (this.comboAddGriderPosition.SelectedIndex == 1)
                    {
                        selectedLvl = this.comboAddGriderLevels.SelectedItem as Autodesk.Revit.DB.Level; 
                    }

                    facesList.ToList().ForEach(face => face.SelectedLevel = selectedLvl);

                    double lowerBound = 0;
                    double upperBound = 0;

                    lowerBound = facesList.Max(face => face.GriderMinPos);
                    upperBound = facesList.Min(face => face.GriderMaxPos);

                    // Unparseable text throws and is caught below, which paints the box invalid.
                    double newZVal = double.Parse(numericAddGriderPosition.Text);
                    if (newZVal <= upperBound && newZVal >= lowerBound)
                    {
                        this.numericAddGriderPosition.PaintAsValid();
                        // A valid value enables Add only when faces are selected.
                        if (selectedFaces.Count() > 0)
                        {
                            btAddGriders.IsEnabled = true;
                        }

                        return true;
                    }

                    this.numericAddGriderPosition.PaintAsInvalid();
                    // With girders selected, an invalid value leaves the button enabled so Remove
                    // still works.
                    if (SelectedElements.Count == 0)
                    {
                        btAddGriders.IsEnabled = false;
                    }

                    return false;
                }
                else
                {
                    // With no affected faces, the box is painted invalid and the button is left as
                    // it is.
                    this.numericAddGriderPosition.PaintAsInvalid();
                    return false;
                }
            }
            catch
            {
                this.numericAddGriderPosition.PaintAsInvalid();
                return false;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the comboAddGriderLevels control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void comboAddGriderLevels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the chosen level to the selected faces and to the parent faces of selected
            // girders. The refreshes below then use it: bounds, validation, the level label and
            // the common girder position.
            var selectedLevel = comboAddGriderLevels.SelectedItem as Autodesk.Revit.DB.Level;
            this.selectedFaces.ToList().ForEach(face => face.SelectedLevel = selectedLevel);
            var selectedGriders = this.GetSelectedGriders();
            selectedGriders.ForEach(
                grider =>
                {
                    grider.ParentFace.SelectedLevel = selectedLevel;
                });

            this.RefreshMinMaxValues();
            this.ValidateZValue();
            this.RefreshLevelDescription();
            this.RefreshGriderZValue();
        }

        private void RefreshLevelDescription()
        {
            // Builds "Name: elevation unit" with the elevation rounded to two decimals, or clears
            // the label when no level is chosen.
            var level = this.comboAddGriderLevels.SelectedItem as Autodesk.Revit.DB.Level;
            if (level != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(level.Name);
                sb.Append(": ");
                sb.Append(Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(level.Elevation), 2).ToString());
                sb.Append(" ");
                sb.Append(ResourcesCore.CommonStrings.MilimetersUnit);
                this.tbLevelName.Text = sb.ToString();
            }
            else
            {
                this.tbLevelName.Text = string.Empty;
            }
        }

       
        /// <summary>
        /// Refreshes the H1 value.
        /// </summary>
        private void RefreshH1Value()
        {
            // With no faces, H1 is blanked and nothing else happens.
            if (selectedFaces.Count == 0)
            {
                numericH1.Text = string.Empty;
                return;
            }

            if (!string.IsNullOrEmpty(numericWidth.Text))
            {
                // H1 = sin(slope of the last selected face) × width, with the slope passed to
                // Math.Sin as radians. For example, a slope of 0.5236 and width 200 give 100.
                numericH1.Text = Math.Round(Math.Sin(selectedFaces.Last().SlopeAngel.Interface) * numericWidth.GetValue().Value, 2).ToString();
            }
        }
    
        /// <summary>
        /// Refreshes the min max values of the selected faces.
        /// </summary>
        private void RefreshMinMaxValues()
        {
             // Uses the same intersection as ValidateZValue. When a level is selected, the upper
             // bound is written to tbMinValue and the lower bound to tbMaxValue.
             List<BeamSystemFace> facesList = GetFacesAndContextFaces();
            if (facesList.Count > 0)
            {
                double lowerBound = facesList.Max(face => face.GriderMinPos);
                double upperBound = facesList.Min(face => face.GriderMaxPos);
                if (comboAddGriderLevels.SelectedItem == null)
                {
                    tbMaxValue.Text = upperBound.ToString();
                    tbMinValue.Text = lowerBound.ToString();
                }
                else
                {
                    tbMaxValue.Text = lowerBound.ToString();
                    tbMinValue.Text = upperBound.ToString();
                }

                // The unit symbol is appended to both labels.
                string unit = string.Format(" {0}", this.dimensionUnit);
                tbMaxValue.Text += unit;
                tbMinValue.Text += unit;
            }
            else
            {
                tbMaxValue.Text = string.Empty;
                tbMinValue.Text = string.Empty;
            }
        }

        /// <summary>
        /// Selected faces first, then each distinct parent face of the selected girders, so a face
        /// is never counted twice in the bounds.
        /// </summary>
        private List<BeamSystemFace> GetFacesAndContextFaces()
        {
            var selectedGriders = this.GetSelectedGriders();
            List<BeamSystemFace> facesList = new List<BeamSystemFace>();
            foreach (BeamSystemFace face in this.selectedFaces)
            {
                facesList.Add(face);
            }
                
            selectedGriders.ForEach(grider =>
                {
                    if (!facesList.Contains(grider.ParentFace))
                    {
                        facesList.Add(grider.ParentFace);
                    }
                });

            return facesList;
        }

        /// <summary>
        /// Handles the ImageFailed event of the imageDescription control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.ExceptionRoutedEventArgs"/> instance containing the event data.</param>
        private void imageDescription_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sets the focus back to WPF.
        /// </summary>
        public void SetFocusBackToWPF()
        {
            // Moves keyboard focus to tbFocus.
            this.tbFocus.Focus();
        }

        private void numericAddGriderPosition_LostFocus(object sender, RoutedEventArgs e)
        {
            // Moves the selected girders to the typed position. Move returns new girders, so the
            // selection is cleared, the view redrawn, and the returned girders selected instead.
            var selected = this.GetSelectedGriders();
             if (SelectedElements.Count > 0 && SelectedElements[0] is Grider
                && !string.IsNullOrEmpty(numericAddGriderPosition.Text)
                && this.ValidateZValue())
            {
                List<Grider> newGriders = new List<Grider>();

                foreach (var grider in selected)
                {
                    newGriders.AddRange(grider.Move(double.Parse(numericAddGriderPosition.Text)));
                }

                this.SelectedElements.Clear();
                this.viewer.RefreshGriderView();

                newGriders.ForEach(el => { this.SelectedElements.Add(el); });
            }
             // Validates again, independently of the move above, and reports out-of-range only
             // while Activate is true.
             if (ValidateZValue() == false && Activate)
             {
                 System.Windows.MessageBox.Show(ResourcesCore.CommonStrings.PositionOutOfRange, ResourcesCore.CommonStrings.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                   
             }
        }

        /// <summary>
        /// A cut height is valid strictly between 0 and the smallest HeightDisplay of the selected
        /// faces; for heights 300 and 250, only 0 &lt; x &lt; 250 passes. No faces gives false.
        /// </summary>
        private bool ValidateH1(double cutting)
        {
            if (selectedFaces.Count > 0)
            {
                double max = selectedFaces.Min(bsf => bsf.HeightDisplay);
                return cutting > 0 && cutting < max;
            }
            return false;
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void numericH1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // No numeric value paints the box invalid. With a value but no faces selected, the
            // current paint is left unchanged.
            double? val = numericH1.GetValue();
            if (val.HasValue)
            {
                
                if (selectedFaces.Count > 0)
                {
                    if (ValidateH1(val.Value))
                    {
                        numericH1.PaintAsValid();
                    }
                    else
                    {
                        numericH1.PaintAsInvalid();
                    }
                }
            }
            else
            {
                this.numericH1.PaintAsInvalid();
                return;
            }
        }
        #endregion
    }
}
