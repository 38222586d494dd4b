/*
 * Hosts an element viewer for rafters next to a data grid and edit boxes, and keeps two selections
 * in step: the beam system faces picked in the viewer and the rafters shown in the grid. Clicks in
 * the viewer arrive through the shared Storehouse ElementSelectionChanged event and add or remove
 * items in those two collections. Their CollectionChanged handlers then highlight shapes, draw
 * navigation points, rebind the grid and fill the width, height, spacing, cutting and type fields.
 * Edits in those fields are written back to every selected rafter or face, and the first item's
 * base value is stored in DefaultValuesManager. The constructor builds the viewer, Loaded attaches
 * the viewer and all handlers, and Dispose detaches them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.DataGrid;
using Autodesk.REX.Framework;
using REX.WoodenConstruction.Main;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Shapes;
using System.Collections;
using Xceed.Wpf.DataGrid.ValidationRules;
using CommunicationComponents;
using REX.WoodenConstruction.Main.ExtensionImplementation.Validation;
using ResourcesCore;
using REX.WoodenConstruction.Resources.Persisters;
using REX.WoodenConstruction.Enums;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;

namespace REX.WoodenConstruction.Resources.Dialogs
{
    /// <summary>
    /// Interaction logic for RafterViewWPF.xaml
    /// </summary>
    public partial class RafterViewWPF : UserControl, IWPFControl
    {
        // zmienne inne niz property
        private bool updating = false;
        /// <summary>
        /// Built in the constructor for the rafter element type and placed in panelViewer on
        /// Loaded. Its canvasMain holds the element shapes and the navigation points. It is null
        /// after Dispose.
        /// </summary>
        private Viewers.ElementViewer.Viewer viewer;
        /// <summary>
        /// True only while cbNormalizedValue_SelectionChanged writes the nominal width and height.
        /// The width and height TextChanged handlers then leave the combo selection in place
        /// instead of clearing it.
        /// </summary>
        private bool _isNormUpdated = false;
        /// <summary>
        /// Format string used for every value written into the text boxes; the constructor replaces
        /// it with the extension's precision.
        /// </summary>
        private string prec = "F3";
        /// <summary>
        /// Both collection handlers are kept in fields so Dispose can detach the same delegate
        /// instances that Loaded attached.
        /// </summary>
        private NotifyCollectionChangedEventHandler facesChange;
        private NotifyCollectionChangedEventHandler elementsChange;
        /// <summary>
        /// Kept for the same reason as the collection handlers: DisposeEventHandlers must remove
        /// exactly these instances from the shared Storehouse events.
        /// </summary>
        private EventHandler<Main.ExtensionImplementation.Events.EventArguments.EventArgs<System.Windows.Shapes.Shape>> elementSelectionChanged;
        private EventHandler<Main.ExtensionImplementation.Events.EventArguments.ScaleChangedEventsArgs> scaleChanged;
        /// <summary>
        /// Faces picked in the viewer. Adding a face pulls all its rafters into SelectedElements,
        /// and removing it takes them out again (see selectedFaces_CollectionChanged).
        /// </summary>
        private ObservableCollection<BeamSystemFace> selectedFaces = new ObservableCollection<BeamSystemFace>();
        /// <summary>
        /// One ellipse per selected face, drawn on the viewer canvas. The whole list is removed and
        /// rebuilt on every change of selectedFaces.
        /// </summary>
        private List<Ellipse> naviPoints = new List<Ellipse>();
        /// <summary>
        /// Cleared only while numericCutting_LostFocus rewrites the cutting text, so that rewrite
        /// is not applied to the faces by numericCutting_TextChanged.
        /// </summary>
        private bool numericCuttingTextChangedEnable = true;

        // property


        public ObservableCollection<Element> SelectedElements { get; set; }
        public Viewers.ElementViewer.Viewer View
        {
            get
            {
                return viewer;
            }
        }
        public bool Activate { get; set; }

        // konstruktory, destruktory
        internal RafterViewWPF(Extension ext)
        {
            // Must run first: the named XAML elements used below, such as panelViewer and the text
            // blocks, exist only after it.
            this.InitializeComponent();
            this.SelectedElements = new ObservableCollection<Element>();
            // The viewer shows only rafter-type business elements of this extension.
            this.viewer = new Viewers.ElementViewer.Viewer(ext, BusinessElementType.Rafter);
            this.viewer.Width = 802;
            this.viewer.BorderBrush = Brushes.Black;
            this.viewer.BorderThickness = new Thickness(1);
            // The height is copied from panelViewer, so the panel needs an explicit height in XAML
            // for the viewer to get one.
            this.viewer.Height = this.panelViewer.Height;
            this.dataGridRafters.KeyUp += new System.Windows.Input.KeyEventHandler(dataGridRafters_KeyUp);
            // From here on every displayed number is formatted with the extension's precision
            // instead of the initial three decimals.
            prec = ext.GetPrecision();

            // The nominal size list depends on whether the extension uses metric length units.
            this.cbNormalizedValue.ItemsSource = NominalSizeItem.GetItems(ext.IsLengthMetricUnits());
            this.cbNormalizedValue.SelectionChanged += cbNormalizedValue_SelectionChanged;

            // The same dimension symbol is shown beside the width, height and spacing fields and
            // beside the cutting field.
            string dimUnit = ext.GetDimensionSymbol();
            this.textBlock5.Text = dimUnit;
            this.textBlock6.Text = dimUnit;
            this.textBlock7.Text = dimUnit;
            this.tbCuttingUnit.Text = dimUnit;
        }

        /// <summary>
        /// Przelicza wielkosci elementow ustawionych za pomoca listy rozwijanej
        /// </summary>
        private void cbNormalizedValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting the two texts below raises numericWidth_TextChanged and
            // numericHeight_TextChanged, which push the values to all selected rafters and faces.
            var cb = sender as ComboBox;
            if (cb != null)
            {
                var item = cb.SelectedItem as NominalSizeItem;
                if (item != null)
                {
                    // Set before the writes and reset after, so the TextChanged handlers do not
                    // null the combo selection that caused them.
                    _isNormUpdated = true;

                    // Interface values are converted to display units and rounded to three
                    // decimals. For example, 3.14159 becomes "3.142" before it is parsed back by
                    // the width handler.
                    this.numericWidth.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(item.InterfaceWidth), 3).ToString();
                    this.numericHeight.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(item.InterfaceHeight), 3).ToString();

                    _isNormUpdated = false;
                }
            }
        }

        /// <summary>
        /// The collection handlers are detached first, so clearing SelectedElements below runs none
        /// of this control's refresh logic. The viewer is then taken out of the panel and disposed.
        /// </summary>
        public void Dispose()
        {
            this.selectedFaces.CollectionChanged -= facesChange;
            this.SelectedElements.CollectionChanged -= elementsChange;
            DisposeEventHandlers();
            facesChange = null;
            elementsChange = null;
            // The viewer is in the panel only after Loaded, so this check also covers a control
            // that was never loaded.
            if (this.panelViewer.Children.Contains(viewer))
            {
                this.panelViewer.Children.Remove(viewer);
            }
            this.viewer.Dispose();
            this.viewer = null;
            this.SelectedElements.Clear();
            this.SelectedElements = null;
            this.canvasMain.Children.Clear();
        }

        /// <summary>
        /// A Tab release while the grid still holds a validation error cancels the edit and drops
        /// the invalid cell value. This works together with dataGridRafters_KeyDown, which first
        /// tries to commit on Tab.
        /// </summary>
        void dataGridRafters_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Tab)
            {
                if (this.dataGridRafters.HasValidationError)
                {
                    this.dataGridRafters.CancelEdit();
                }
            }
        }

        // metody referujace do WPFa

        /// <summary>
        /// Wywolywana gdy komorka (mouse over) zyska focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cell_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Wywolywana gdy komorka (mouse over) straci focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cell_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Metoda anulujaca edycje tabeli jezeli wystapily bledy walidacji
        /// </summary>
        /// <param name="sender"></param>
        private void CancelEditIfError(object sender)
        {
            // Only a DataCell sender is checked, and the validation state is read from the whole
            // row, not just the cell.
            var cell = sender as Xceed.Wpf.DataGrid.DataCell;
            if (cell != null)
            {
                if (cell.ParentRow.HasValidationError)
                {
                    this.dataGridRafters.CancelEdit();
                }
            }
        }

        /// <summary>
        /// Odbiera focus controlce i przekazuje go do kontrolki WPF
        /// </summary>
        public void SetFocusBackToWPF()
        {
            // Moves keyboard focus to the tbFocus element of this control.
            this.tbFocus.Focus();
        }

        /// <summary>
        /// Wywolywana po opuszczeniu edytowanego pola i jego zwalidowaniu
        /// </summary>
        /// <param name="sender">Wywolujacy obiekt</param>
        /// <param name="e">Argumenty zdarzenia</param>
        void cell_EditEnded(object sender, RoutedEventArgs e)
        {
            var cell = sender as Xceed.Wpf.DataGrid.DataCell;
            if (cell != null)
            {
                var test = cell.HasValidationError;
            }
        }

        #region EventHandlers
        /// <summary>
        /// Wywolywana podczas zmian we wszystkich krokwiach
        /// </summary>
        /// <param name="sender">Wywolujacy obiekt</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void SelectedElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Highlights rafters added to the selection and un-highlights removed ones, then
            // rebinds the grid, refills the text boxes and enables the add and delete buttons only
            // when exactly one rafter is selected. Any exception in the body is caught and
            // dropped, so later steps are skipped silently.
            try
            {
                List<Shape> visuals;
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    // Every new item is cast to LinearElement; a different type throws, and the
                    // outer catch skips everything that follows.
                    foreach (LinearElement item in e.NewItems)
                    {
                        visuals = item.Visual.Where(vis => (vis.Tag as BusinessElementAndType).Element == item).ToList();
                        if (visuals.Count > 0)
                        {
                            if (visuals[0].Tag is BusinessElementAndType)
                            {
                                (visuals[0].Tag as BusinessElementAndType).IsSelected = true;
                                visuals[0].RefreshStroke(true);
                            }
                        }
                    }
                }

                // A Reset raised by Clear carries no OldItems, so this block only un-highlights
                // items reported by Remove. This is why the selection handlers empty the
                // collections with RemoveAt.
                if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
                {
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            // Each old item has its own try, so one item that fails does not stop
                            // the others from being un-highlighted.
                            try
                            {
                                visuals = (item as LinearElement).Visual.Where(vis => (vis.Tag as BusinessElementAndType).Element == item).ToList();
                                if (visuals.Count > 0)
                                {
                                    //if visual is already selected - deselect
                                    if (visuals[0].Tag is BusinessElementAndType)
                                    {
                                        (visuals[0].Tag as BusinessElementAndType).IsSelected = false;
                                        visuals[0].RefreshStroke(true);
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                RefreshMainGrid();
                RefreshTextBoxes();

                // Adding a neighbour or deleting works on SelectedElements[0] only, so these
                // buttons need exactly one selected rafter.
                this.btAddNextRafter.IsEnabled = SelectedElements.Count == 1;
                this.btAddPrevRafter.IsEnabled = SelectedElements.Count == 1;
                this.btDelete.IsEnabled = SelectedElements.Count == 1;

                if (SelectedElements.Count == 1)// Sprawdzanie czy rafterposition.nextbeamdisplay jest najbiizszą krokwią. Jeśli tak to przycisk jest wyłączony
                {
                    // The next-rafter button is disabled when the gap to the next beam leaves no
                    // room for another rafter. The limit is half this rafter's width plus the
                    // default rafter width, both in display units. Example: width 80 and default
                    // width 80 give a limit of 40 + 80 = 120, so a NextBeamDisplay of 110 disables
                    // the button.
                    if ((SelectedElements[0] as RafterPosition).NextBeamDisplay <= (SelectedElements[0].WidthDisplay / 2 + RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.RafterTab.Width)))
                    {
                        this.btAddNextRafter.IsEnabled = false;
                    }
                }
                if (SelectedElements.Count == 1)
                {
                    if ((SelectedElements[0] as RafterPosition).PrevBeamDisplay <= (SelectedElements[0].WidthDisplay / 2 + RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.RafterTab.Width)))
                    {
                        this.btAddPrevRafter.IsEnabled = false;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Each box shows the value only when every selected rafter shares it; otherwise width and
        /// height are blanked. With no selection nothing is touched.
        /// </summary>
        private void RefreshTextBoxes()
        {
            IEnumerable<RafterPosition> filtered;
            if (SelectedElements.Count > 0)
            {
                // Compares each rafter with the first one. Example: widths 80, 80 and 100 give a
                // match count of 2 against 3 selected, so the width box is emptied.
                if (SelectedElements.Where(element => element.WidthDisplay == SelectedElements[0].WidthDisplay).Count() == SelectedElements.Count)
                {
                    this.numericWidth.Text = SelectedElements[0].WidthDisplay.ToString(prec);
                }
                else
                {
                    this.numericWidth.Text = String.Empty;
                }

                if (SelectedElements.Where(element => element.HeightDisplay == SelectedElements[0].HeightDisplay).Count() == SelectedElements.Count)
                {
                    this.numericHeight.Text = SelectedElements[0].HeightDisplay.ToString(prec);
                }
                else
                {
                    this.numericHeight.Text = String.Empty;
                }

                // Unlike width and height, the cutting box is left as it was when the values
                // differ; it is not blanked.
                filtered = SelectedElements.Cast<RafterPosition>().Where(element => element.CuttingDisplay == (SelectedElements[0] as RafterPosition).CuttingDisplay);
                if (filtered.Count() == SelectedElements.Count)
                {
                    this.numericCutting.Text = (SelectedElements[0] as RafterPosition).Cutting.Display.ToString(prec);
                }
            }
        }

        // odswiezanie elementow w kontrolce
        private void RefreshMainGrid()
        {
            // inicjalizacja obsługi przeciągania 
            BeamSystemFace.MoveEnable = false;
            // The static BeamSystemFace.MoveEnable flag is turned off only while the grid is
            // rebound to SelectedElements, and turned back on right after.
            this.dataGridRafters.ItemsSource = SelectedElements;
            BeamSystemFace.MoveEnable = true;

            // Indexes 1 and 2 depend on the column order in the XAML. Each call appends one new
            // rule to each of these two columns.
            this.dataGridRafters.Columns[1].CellValidationRules.Add(new PrevBeamDisplayValidationRule());
            this.dataGridRafters.Columns[2].CellValidationRules.Add(new NextBeamDisplayValidationRule());
        }

        /// <summary>
        /// Reacts to faces entering or leaving the selection. It syncs the type combo, moves each
        /// face's rafters into or out of SelectedElements, highlights or un-highlights the face
        /// shape, rebuilds the navigation points, and then refreshes spacing, the enabled state of
        /// the fields and the text boxes.
        /// </summary>
        private void selectedFaces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            List<Shape> visuals;

            // Runs first, and changing SelectedIndex raises comboRafterType_SelectionChanged. When
            // all faces share a type, that handler writes the same type back; when they differ,
            // the index is -1 and no type is written.
            this.RefreshComboRafterType();

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (BeamSystemFace item in e.NewItems)
                {
                    // The rafters are copied with ToList before adding, and rafters already
                    // selected are skipped. Each Add raises SelectedElements_CollectionChanged, so
                    // the grid is refreshed once per added rafter.
                    foreach (var rafter in item.Rafters.ToList())
                    {
                        if (!this.SelectedElements.Contains(rafter))
                        {
                            this.SelectedElements.Add(rafter);
                        }
                    }

                    // Only face shapes that are children of the viewer canvas are considered, and
                    // only the first one gets the highlight.
                    visuals = item.Visual.Where(vis => viewer.canvasMain.Children.Contains(vis)).ToList();
                    if (visuals.Count > 0)
                    {
                        if (visuals[0].Tag is BusinessElementAndType)
                        {
                            (visuals[0].Tag as BusinessElementAndType).IsSelected = true;
                            visuals[0].RefreshStroke(true);
                        }
                    }
                }
            }

            // This is not tied to the action type: any change that reports OldItems un-highlights
            // those faces and removes their rafters from SelectedElements.
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    try
                    {
                        visuals = (item as Element).Visual.Where(vis => viewer.canvasMain.Children.Contains(vis)).ToList();
                        if (visuals.Count > 0)
                        {
                            //if visual is already selected - deselect
                            if (visuals[0].Tag is BusinessElementAndType)
                            {
                                (visuals[0].Tag as BusinessElementAndType).IsSelected = false;
                                visuals[0].RefreshStroke(true);
                            }
                        }

                        // Removing a rafter that is no longer in SelectedElements just returns
                        // false, so rafters already deselected one by one cause no error.
                        for (int i = 0; i < (item as BeamSystemFace).Rafters.Count; i++)
                        {
                            this.SelectedElements.Remove((item as BeamSystemFace).Rafters.ElementAt(i));
                        }
                    }
                    catch (Exception) { }
                }
            }

            // All old navigation points leave the canvas before new ones are drawn for the faces
            // still selected. With no faces selected, none are drawn.
            this.naviPoints.ForEach(point =>
                {
                    viewer.canvasMain.Children.Remove(point);
                });
            this.naviPoints.Clear();

            foreach (BeamSystemFace face in selectedFaces)
            {
                Ellipse point = VisualFactory.GetNaviPoint(face, viewer.NaviPoinrRadius);
                viewer.canvasMain.Children.Add(point);
                naviPoints.Add(point);
            }

            this.numericFixedSpacing.IsEnabled = selectedFaces.Count > 0;

            this.RefreshSpacing();

            {
                // The type combo and spacing field need at least one face. The cutting field also
                // needs combo index 1, which maps to the EndCut type.
                bool groupIsActive = selectedFaces.Count != 0;
                this.comboRafterType.IsEnabled = groupIsActive;
                this.numericFixedSpacing.IsEnabled = groupIsActive;
                this.numericCutting.IsEnabled = groupIsActive && this.comboRafterType.SelectedIndex == 1;

                this.RefreshTextBoxes();
            }
        }

        /// <summary>
        /// Odswieza wypełnienie pola rozstawu
        /// </summary>
        private void RefreshSpacing()
        {
            // Shows the fixed spacing only when all selected faces share it, and blanks it
            // otherwise. With no faces the box keeps its old text. Exceptions are dropped.
            try
            {
                if (selectedFaces.Count > 0)
                {
                    if (selectedFaces.Where(element => element.FixedSpacing == selectedFaces[0].FixedSpacing).Count() == selectedFaces.Count)
                    {
                        this.numericFixedSpacing.Text = selectedFaces[0].FixedSpacing.ToString(prec);
                    }
                    else
                    {
                        this.numericFixedSpacing.Text = "";
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Odswieza wypelnienie pola naciecia
        /// </summary>
        private void RefreshCutting()
        {
            try
            {
                if (selectedFaces.Count > 0)
                {
                    if (selectedFaces.Where(element => element.CutinngDisplay == selectedFaces[0].CutinngDisplay).Count() == selectedFaces.Count)
                    {
                        this.numericFixedSpacing.Text = selectedFaces[0].CutinngDisplay.ToString(prec);
                    }
                    else
                    {
                        this.numericFixedSpacing.Text = "";
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Odswieza zbiorowy typ krokwi
        /// </summary>
        private void RefreshComboRafterType()
        {
            // Index mapping: Normal is 0, EndCut is 1 and WithoutEndCut is 2. It must match both
            // the item order of comboRafterType and the switch in
            // comboRafterType_SelectionChanged. Mixed types give -1, and a type outside the three,
            // or no faces at all, leaves the index unchanged.
            if (selectedFaces.Count > 0)
            {
                if (selectedFaces.Where(element => element.RaftersType == selectedFaces[0].RaftersType).Count() == selectedFaces.Count)
                {
                    if (selectedFaces[0].RaftersType == RafterTypeEnum.EndCut)
                    {
                        this.comboRafterType.SelectedIndex = 1;
                    }
                    else if (selectedFaces[0].RaftersType == RafterTypeEnum.Normal)
                    {
                        this.comboRafterType.SelectedIndex = 0;
                    }
                    else if (selectedFaces[0].RaftersType == RafterTypeEnum.WithoutEndCut)
                    {
                        this.comboRafterType.SelectedIndex = 2;
                    }
                }
                else
                {
                    this.comboRafterType.SelectedIndex = -1;
                }
            }
        }

        // obsluga zdarzen Loaded
        /// <summary>
        /// Wywolywane po zaladowaniu sie kontrolki - inicjuje zdarzenia.
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The viewer joins the panel only here, not in the constructor. Making it the
            // Storehouse current viewer lets Events_ElementSelectionChanged accept clicks only
            // while this viewer is current.
            this.panelViewer.Children.Add(this.viewer);
            Storehouse.Instance.CurrentViewer = this.viewer;
            this.numericWidth.Focus();

            // Subscriptions are made on Loaded and undone in Dispose, so a loaded control stays
            // subscribed to the shared Storehouse events until Dispose runs.
            this.InitializeEventHandlers();

            this.facesChange = new NotifyCollectionChangedEventHandler(this.selectedFaces_CollectionChanged);
            this.elementsChange = new NotifyCollectionChangedEventHandler(this.SelectedElements_CollectionChanged);

            this.selectedFaces.CollectionChanged += facesChange;
            this.SelectedElements.CollectionChanged += elementsChange;
        }

        /// <summary>
        /// Wywolywane w celu pokazania updateów.
        /// </summary>
        void ShowUpdates()
        {
            // Shows the updates control inside the host window found through this visual's
            // HwndSource. A failed first attempt is retried once with the same call, and the outer
            // catch drops any remaining failure, including one from saving the time.
            try
            {
                HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
                try
                {
                    UpdatesHelper.ShowUpdatesControl(System.Windows.Forms.Control.FromChildHandle(source.Handle), Configuration.Settings.Instance());
                }
                catch
                {
                    UpdatesHelper.ShowUpdatesControl(System.Windows.Forms.Control.FromChildHandle(source.Handle), Configuration.Settings.Instance());
                }

                // The time of showing is stored, and only that setting is saved, through
                // SaveMemberOnly.
                Configuration.Settings.Instance().UpdateLastTimeValue = DateTime.Now;
                Configuration.Settings.Instance().SaveMemberOnly(() => Configuration.Settings.Instance().UpdateLastTimeValue);
            }
            catch
            {

            }
        }

        // eventy dotyczace klasy
        void InitializeEventHandlers()
        {
            // The delegates are kept in fields because Storehouse is a shared instance. Its events
            // hold these handlers, and so this control, until DisposeEventHandlers removes the
            // same instances.
            this.elementSelectionChanged = new EventHandler<Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape>>(this.Events_ElementSelectionChanged);
            this.scaleChanged = new EventHandler<Main.ExtensionImplementation.Events.EventArguments.ScaleChangedEventsArgs>(this.Events_ScaleChanged);

            Storehouse.Instance.Events.ElementSelectionChanged += this.elementSelectionChanged;
            Storehouse.Instance.Events.ScaleChanged += this.scaleChanged;
        }

        void DisposeEventHandlers()
        {
            Storehouse.Instance.Events.ElementSelectionChanged -= this.elementSelectionChanged;
            Storehouse.Instance.Events.ScaleChanged -= this.scaleChanged;

            this.elementSelectionChanged = null;
            this.scaleChanged = null;
        }

        private void Events_ScaleChanged(object sender, Main.ExtensionImplementation.Events.EventArguments.ScaleChangedEventsArgs e)
        {
            // Re-strokes every navigation point after a scale change.
            this.naviPoints.ForEach(point =>
            {
                point.RefreshStroke(true);
            });
        }

        public void SetInitialFocus()
        {
            this.numericWidth.Focus();
        }

        /// <summary>
        /// Turns viewer clicks into selection changes. A plain click replaces the whole selection
        /// with the clicked face or rafter, and Ctrl+click toggles the clicked item in its
        /// collection. Only RafterPosition and BeamSystemFace elements of rafter or face type are
        /// accepted.
        /// </summary>
        void Events_ElementSelectionChanged(object sender, Main.ExtensionImplementation.Events.EventArguments.EventArgs<Shape> e)
        {
            // Only DataGridException is caught here; any other exception from the handlers raised
            // below passes on to the caller.
            try
            {
                if (Storehouse.Instance.CurrentViewer == this.viewer && this.IsElementAllowedForSelection((e.Value.Tag as BusinessElementAndType).Element))
                {
                    if ((e.Value.Tag as BusinessElementAndType).BusinessElementType == BusinessElementType.Rafter
                        || (e.Value.Tag as BusinessElementAndType).BusinessElementType == BusinessElementType.Face)
                    {
                        if ((e.Value.Tag as BusinessElementAndType).Element is BeamSystemFace)
                        {
                            // The face branch reads the WinForms modifier state and the rafter
                            // branch reads the WPF Keyboard.Modifiers. Both test for equality, so
                            // Ctrl held together with another modifier, such as Ctrl+Shift, counts
                            // as a plain click.
                            if (System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control)
                            {
                                // Items are removed one at a time with RemoveAt instead of Clear,
                                // so each raises a Remove with OldItems and its shape is
                                // un-highlighted. Faces go first, which also drops their rafters,
                                // and any loose rafters are removed after.
                                while (selectedFaces.Count > 0)
                                {
                                    selectedFaces.RemoveAt(0);
                                }
                                while (SelectedElements.Count > 0)
                                {
                                    SelectedElements.RemoveAt(0);
                                }
                                // Adding the face pulls in all of its rafters through
                                // selectedFaces_CollectionChanged.
                                selectedFaces.Add((e.Value.Tag as BusinessElementAndType).Element as BeamSystemFace);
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
                            // A plain click on a rafter empties rafters first and faces second,
                            // then selects only the clicked rafter.
                            if (Keyboard.Modifiers != ModifierKeys.Control)
                            {
                                while (SelectedElements.Count > 0)
                                {
                                    SelectedElements.RemoveAt(0);
                                }
                                while (selectedFaces.Count > 0)
                                {
                                    selectedFaces.RemoveAt(0);
                                }
                                // Only the clicked rafter is selected; its face is not added to
                                // selectedFaces.
                                SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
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
            catch (DataGridException) { }
        }

        /// <summary>
        /// Shapes carrying any other element type are ignored by the selection logic.
        /// </summary>
        private bool IsElementAllowedForSelection(Element elem)
        {
            return (elem is RafterPosition) || (elem is BeamSystemFace);
        }
        #endregion

        #region DataElement PropertyChanged Dispathcers
        #region width
        /// <summary>
        /// Wywolywane przez poszczegolne elementy w celu powiadomienia o zmianie wartosci szerokosci. Ustawia we wszystkich zaladowanych elementach wartosc z kontrolki.
        /// </summary>
        /// <param name="sender">Wywolujacy obiekt</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void numericWidth_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // double.TryParse uses the current culture, the same one ToString(prec) uses when the
            // box is filled. Text that is no number yet is skipped.
            double width;
            // The updating flag is raised for the whole write, so grid TargetUpdated events do not
            // refill the text boxes while each rafter changes. ToList copies guard against the
            // collections changing during the loop.
            if (this.numericWidth.Text != "" && double.TryParse(this.numericWidth.Text, out width))
            {
                this.updating = true;
                SelectedElements.ToList().ForEach(element =>
                    {
                        element.WidthDisplay = width;
                    });

                this.selectedFaces.ToList().ForEach(
                    face =>
                    {
                        face.Width.Display = width;
                    });

                this.updating = false;

                if (SelectedElements.Count > 0)
                {
                    // The default is taken from the first rafter's base value after the write, not
                    // from the typed display text.
                    DefaultValuesManager.Instance.RafterTab.Width = SelectedElements[0].Width.Base;
                }

                // A width typed by hand no longer matches a nominal size, so the combo selection
                // is cleared unless the combo wrote this value.
                if (_isNormUpdated == false)
                {
                    cbNormalizedValue.SelectedValue = null;
                }
            }
        }
        #endregion

        #region height
        /// <summary>
        /// Wywolywane przez poszczegolne elementy w celu powiadomienia o zmianie wartosci wysokosci. Ustawia we wszystkich zaladowanych elementach wartosc z kontrolki
        /// </summary>
        /// <param name="sender">Wywolujacy obiekt</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void numericHeight_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            double height;
            // Same sequence as the width handler: write height to all selected rafters and faces
            // under the updating flag, store the first rafter's base height as default, and clear
            // the nominal combo unless it wrote the value.
            if (this.numericHeight.Text != "" && double.TryParse(this.numericHeight.Text, out height))
            {
                this.updating = true;

                var list = this.SelectedElements.ToList();
                list.ForEach(element =>
                    {
                        element.HeightDisplay = height;
                    });

                this.selectedFaces.ToList().ForEach(
                    face =>
                    {
                        face.Height.Display = height;
                    });

                this.updating = false;

                if (this.SelectedElements.Count > 0)
                {
                    DefaultValuesManager.Instance.RafterTab.Height = this.SelectedElements[0].Height.Base;
                }

                if (_isNormUpdated == false)
                {
                    cbNormalizedValue.SelectedValue = null;
                }
            }
        }
        #endregion

        #region fixedSpacing
        /// <summary>
        /// Wywolywane po aktualizacji wartosci w tabeli. Odswieza pola tekstowe.
        /// </summary>
        /// <param name="sender">Wywolujacy obiekt</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void dataGridRafters_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Skipped while a width or height write is in progress, because those handlers change
            // every rafter in turn.
            if (updating == false)
            {
                RefreshTextBoxes();
            }
        }

        /// <summary>
        /// Wywolywane przy zmianie wartosci rozstawu. Przelicza polozenia krokwi we wszystkich zaznaczonych plaszczyznach.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericFixedSpacing_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Recomputes rafter positions on every selected face when the spacing binding updates
            // its target.
            this.selectedFaces.ToList().ForEach(
                face =>
                {
                    face.CalculateBeamPositions();
                });
        }
        #endregion

        #endregion

        #region EventHandlers

        #region UserControl_PreviewKeyDown
        /// <summary>
        /// Wywolywane podczas gdy kontrolka ma input focus i uzytkownik nacisnal przycisk na klawiaturze.
        /// </summary>
        /// <param name="sender">Wywolujacy obiekt.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Key presses are forwarded to the shared event hub, tagged with the rafter element
            // type.
            Storehouse.Instance.Events.OnKeyDown(BusinessElementType.Rafter, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key);
        }
        #endregion

        #region UserControl_PreviewMouseWheel
        /// <summary>
        /// Wywolywane podczas korzytstania ze scrolla.
        /// </summary>
        /// <param name="sender">Wywolujacy obiekt.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input is forwarded with this control's viewer, so the hub knows which viewer
            // it belongs to.
            Storehouse.Instance.Events.OnMouseWheel(BusinessElementType.Rafter, e.MouseDevice, e.Timestamp, e.Delta, viewer);
        }
        #endregion

        #region comboRafterType_SelectionChanged
        /// <summary>
        /// Wywolywana podczas zmiany wartosci typu rafters.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboRafterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means the faces disagree or the combo was cleared, and then no face
            // type is changed. Otherwise one type is written to every selected face.
            if (this.comboRafterType.SelectedIndex != -1)
            {
                RafterTypeEnum type = RafterTypeEnum.Normal;

                switch (this.comboRafterType.SelectedIndex)
                {
                    case 1:
                        type = RafterTypeEnum.EndCut;
                        break;
                    case 0:
                        type = RafterTypeEnum.Normal;
                        break;
                    case 2:
                        type = RafterTypeEnum.WithoutEndCut;
                        break;
                }

                this.selectedFaces.ToList().ForEach((element) =>
                {
                    element.RaftersType = type;
                });
            }

            // numericCutting can still be null if this fires before that field is assigned.
            if (this.numericCutting != null)
            {
                this.numericCutting.IsEnabled = this.comboRafterType.SelectedIndex == 1;
            }
        }
        #endregion

        #region numericFixedSpacing_LostFocus
        /// <summary>
        /// Applies a typed spacing only when it differs enough from the current one. It then
        /// redraws the view and rebuilds the selection so the rafters that now exist are listed.
        /// </summary>
        private void numericFixedSpacing_LostFocus(object sender, RoutedEventArgs e)
        {
            // Holds the spacing shared by all selected faces, or 0 when they differ or none are
            // selected.
            double commonFixedSpacing = 0;

            for (int i = 0, ie = selectedFaces.Count; i < ie; i++)
            {
                if (i == 0)
                {
                    commonFixedSpacing = selectedFaces[i].FixedSpacing;
                }
                else if (commonFixedSpacing != selectedFaces[i].FixedSpacing)
                {
                    commonFixedSpacing = 0;
                    break;
                }
            }

            double result;
            // The new spacing is applied only when it differs from the common one by more than
            // 0.1. Example: common 60 with 60.05 typed is ignored, but 65 is applied. When faces
            // differ, the common value is 0, so any value above 0.1 is applied to all of them.
            if (string.IsNullOrEmpty(this.numericFixedSpacing.Text) == false
                    && double.TryParse(this.numericFixedSpacing.Text, out result)
                    && Math.Abs(commonFixedSpacing - result) > 0.1)
            {
                // Raised while positions are recalculated, so grid target updates do not refill
                // the text boxes halfway through.
                this.updating = true;
                foreach (BeamSystemFace face in selectedFaces)
                {
                    face.FixedSpacing = result;
                    face.CalculateBeamPositions();
                }

                viewer.RefreshRafterView();

                this.updating = false;
            }

            viewer.Zoom();
            viewer.UnZoom();
            // The faces may hold new rafters now, so the selected rafters are emptied first, as a
            // plain click does. Each face is then taken out and put back, so its rafters and
            // highlight are rebuilt while every face stays selected.
            while (SelectedElements.Count > 0)
            {
                SelectedElements.RemoveAt(0);
            }
            this.selectedFaces.ToList().ForEach(
                face =>
                {
                    this.selectedFaces.Remove(face);
                    this.selectedFaces.Add(face);
                });

        }
        #endregion

        #endregion

        #region dataGridRafters_MouseEnter and Leave

        /// <summary>
        /// The flag is set while the pointer is over the grid and cleared when it leaves.
        /// </summary>
        private void dataGridRafters_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.viewer.MouseWheelHijacked = true;
        }

        private void dataGridRafters_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The viewer is null after Dispose, so a late MouseLeave must not touch it.
            if (this.viewer != null)
            {
                this.viewer.MouseWheelHijacked = false;
            }
        }
        #endregion

        #region Add Next Rafter

        /// <summary>
        /// Inserts a rafter on the next side of the single selected rafter, redraws, and then
        /// raises a selection event for this rafter's canvas shape.
        /// </summary>
        private void btAddNextRafter_Click(object sender, RoutedEventArgs e)
        {
            RafterPosition position = this.SelectedElements[0] as RafterPosition;

            position.ParentFace.AddRafter(position, true);

            this.viewer.RefreshRafterView();

            // The event goes through Events_ElementSelectionChanged as a plain click unless Ctrl
            // is held. That reselects the rafter, so the grid and the button states reflect the
            // new neighbour distances.
            Storehouse.Instance.Events.OnElementSelectionChanged(
                position.Visual
                .Where(vis => viewer.canvasMain.Children.Contains(vis))
                .FirstOrDefault<Shape>());

        }
        #endregion

        #region Add Prev Rafter

        /// <summary>
        /// Same steps as btAddNextRafter_Click, but passes false to AddRafter, the other side from
        /// the next-rafter button.
        /// </summary>
        private void btAddPrevRafter_Click(object sender, RoutedEventArgs e)
        {
            RafterPosition position = this.SelectedElements[0] as RafterPosition;

            position.ParentFace.AddRafter(position, false);

            this.viewer.RefreshRafterView();

            Storehouse.Instance.Events.OnElementSelectionChanged(
                position.Visual
                    .Where(vis => viewer.canvasMain.Children.Contains(vis))
                    .FirstOrDefault<Shape>());
        }
        #endregion

        #region Delete Rafter
        /// <summary>
        /// Usunięcie Raftera z listy poprzez klawisz del.
        /// </summary>		
        private void dataGridRafters_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Only the rows selected in the grid are removed: the other rafters leave the
                // selection first, since RemoveSelectedRafters removes every rafter in
                // SelectedElements.
                if (0 == this.dataGridRafters.SelectedItems.Count)
                {
                    MessageBox.Show(CommonStrings.SelectElementsInGridToRemoveThem);
                    return;
                }

                if (MessageBox.Show(CommonStrings.AreUSure2DeleteSelectedRafters, "Potwierdzenie", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Rafters not selected in the grid leave SelectedElements first. The list is
                    // copied with ToList, because removing while enumerating the
                    // ObservableCollection would throw.
                    foreach (var element in this.SelectedElements.Where(rafter => !this.dataGridRafters.SelectedItems.Contains(rafter)).ToList())
                        this.SelectedElements.Remove(element);
                    this.RemoveSelectedRafters();
                }
            }
        }

        /// <summary>
        /// Removes every rafter in SelectedElements from its parent face, empties the selection,
        /// redraws, and disables the buttons that need exactly one rafter. Every element must be a
        /// RafterPosition, or the Cast throws.
        /// </summary>
        private void RemoveSelectedRafters()
        {
            foreach (RafterPosition rafter in this.SelectedElements.Cast<RafterPosition>())
            {
                rafter.ParentFace.RemoveRafter(rafter);
            }

            int counter;
            // The counter only sets how many removals run; each pass removes index 0. Example: 3
            // items give counters 2, 1 and 0, which is three removals. RemoveAt is used so each
            // removal reports OldItems and its shape is un-highlighted.
            for (counter = this.SelectedElements.Count - 1; 0 <= counter; counter--)
            {
                this.SelectedElements.RemoveAt(0);
            }
            this.viewer.RefreshRafterView();

            // The selection is empty now, so the buttons are disabled directly.
            this.btDelete.IsEnabled = false;
            this.btAddPrevRafter.IsEnabled = false;
            this.btAddNextRafter.IsEnabled = false;
        }

        #endregion

        #region prawidlowa wartosc rozstawu
        /// <summary>
        /// Zapisuje wartosc rozstawu jako default
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericFixedSpacing_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The default spacing is read from the first face's stored Spacing base value, not
            // parsed from the typed text.
            if (this.numericFixedSpacing.Text != "" && selectedFaces.Count > 0)
            {
                DefaultValuesManager.Instance.RafterTab.Spacing = this.selectedFaces[0].Spacing.Base;
            }
        }
        #endregion

        #region cutting

        /// <summary>
        /// Wywolywana podczas zmiany wartosci naciecia krokwi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericCutting_TextChanged(object sender, TextChangedEventArgs e)
        {
            // False only while numericCutting_LostFocus rewrites the text, so that rewrite reaches
            // no face.
            if (this.numericCuttingTextChangedEnable)
            {
                double cutting;
                // A valid value is written to every selected face and stored as default; an
                // invalid one only turns the box red, and the faces keep their old cutting.
                if (!string.IsNullOrEmpty(this.numericCutting.Text) && double.TryParse(this.numericCutting.Text, out cutting) && selectedFaces.Count > 0)
                {
                    if (this.ValidateCutting(cutting))
                    {
                        this.numericCutting.PaintAsValid();
                        this.selectedFaces.ToList().ForEach(
                        face =>
                        {
                            face.CutinngDisplay = cutting;
                        });

                        // The default comes from the first face's base value after the write.
                        DefaultValuesManager.Instance.RafterTab.Cutting = this.selectedFaces[0].Cutting.Base;
                    }
                    else
                    {
                        this.numericCutting.PaintAsInvalid();
                    }
                }
            }
        }

        /// <summary>
        /// Wyznacza maksymalna wartoc nacicia krokwi dla podanego stopnia nachylenia
        /// </summary>
        /// <param name="cutting"></param>
        /// <returns></returns>
        private bool ValidateCutting(double cutting)
        {
            // With no selected face, no cutting is valid.
            if (this.selectedFaces.Count > 0)
            {
                var maxCutting = this.selectedFaces.Min(bsf => bsf.MaximumCutting);

                // Open range from 0 to the smallest MaximumCutting of the selected faces. Example:
                // maxima 12.4 and 15 give a limit of 12.4, so 12 passes while 12.4 and 0 fail.
                return cutting > 0 && cutting < maxCutting;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Obsługa przycisku delete krokwi
        /// </summary>		
        private void btDelete_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the Delete key, this removes every rafter in SelectedElements, not only the
            // rows highlighted in the grid.
            if (0 == this.SelectedElements.Count)
            {
                MessageBox.Show(CommonStrings.SelectElementsInGridToRemoveThem);
                return;
            }

            if (MessageBox.Show(CommonStrings.AreUSure2DeleteSelectedRafters, "Potwierdzenie", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Removing the rafters also empties SelectedElements; the grid is then rebound to
                // that empty collection.
                this.RemoveSelectedRafters();
                this.RefreshMainGrid();
            }
        }

        /// <summary>
        /// Wywoływane podczas tracenia focusu.
        /// </summary>		
        private void numericCutting_LostFocus(object sender, RoutedEventArgs e)
        {
            var cuting = sender as Xceed.Wpf.Controls.NumericTextBox;
            // A border equal to Brushes.Red marks a rejected value. It is replaced by the floor of
            // the smallest allowed cutting, for example 12.4 becomes "12", or by empty text when
            // no face is selected.
            if (cuting != null && cuting.BorderBrush.Equals(Brushes.Red))
            {
                // This replacement only fixes the display; with the guard off, it is not written
                // to the faces.
                this.numericCuttingTextChangedEnable = false;
                if (this.selectedFaces.Count > 0)
                    cuting.Text = Math.Floor(this.selectedFaces.Min(bsf => bsf.MaximumCutting)).ToString();
                else
                    cuting.Text = string.Empty;
                this.numericCuttingTextChangedEnable = true;

                cuting.PaintAsValid();
            }
        }

        /// <summary>
        /// Wywoływane podczas zmiany włączenia i wyłączenia kontrolki.
        /// </summary>
        private void numericCutting_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A disabled box turns light gray. When it is enabled again, a non-empty value is
            // checked against the current faces and painted valid or invalid, and an empty box
            // turns white.
            if (this.numericCutting.IsEnabled == false)
            {
                this.numericCutting.Background = Brushes.LightGray;
            }
            else
            {
                if (!string.IsNullOrEmpty(this.numericCutting.Text))
                {
                    if (this.ValidateCutting(double.Parse(this.numericCutting.Text)))
                    {
                        this.numericCutting.PaintAsValid();
                    }
                    else
                    {
                        this.numericCutting.PaintAsInvalid();
                    }
                }
                else
                {
                    this.numericCutting.Background = Brushes.White;
                }
            }
        }

        #region IWPFControl Members
        private void Canvas_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        private void dataGridRafters_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab first tries to commit the edit. A commit rejected with DataGridException is
            // cancelled, so the invalid value is dropped before focus moves on.
            if (e.Key == Key.Tab)
            {
                try
                {
                    this.dataGridRafters.EndEdit();
                }
                catch (Xceed.Wpf.DataGrid.DataGridException)
                {
                    this.dataGridRafters.CancelEdit();
                }
            }
        }
    }
}
