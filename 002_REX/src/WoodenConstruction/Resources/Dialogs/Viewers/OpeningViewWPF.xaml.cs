/*
 * Hosts an element viewer for roof openings next to a form for the width, height, D1, D2 and
 * vertical-beam type of the opening picked in that viewer. The extension-taking constructor builds
 * the viewer and the unit labels, and the Loaded handler docks the viewer, makes it the shared
 * current viewer, fills width and height from the stored defaults and only then subscribes to
 * events. A selection event from the shared Storehouse replaces the content of selectedOpenings,
 * and its CollectionChanged handler redraws the highlight and the side rafters, refreshes the
 * fields and revalidates D1 and D2. The confirm button writes the field values back into the
 * selected openings. Dispose unsubscribes from the Storehouse events and releases the viewer.
 */
using static REX.WoodenConstruction.MainEdgeLoop;using System;using System.Collections.Generic;using System.Collections.ObjectModel;using System.Collections.Specialized;using System.Linq;using System.Windows;using System.Windows.Controls;using System.Windows.Input;using System.Windows.Media;using System.Windows.Shapes;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers
{
    using View = Resources.Dialogs.Viewers.ElementViewer.Viewer;
    using Res = ResourcesCore.CommonStrings;
    using Main.ExtensionImplementation;
    using Main.ExtensionImplementation.Events.EventArguments;
    using Persisters;
    using ElementViewer;

    public partial class OpeningViewWPF : UserControl, IWPFControl
    {
        #region Private Fields

        /// <summary>
        /// Holds the openings picked in the viewer; the CollectionChanged handler throws once it
        /// has more than one item, so every path that adds to it first empties it.
        /// </summary>
        private ObservableCollection<RoofOpening> selectedOpenings = new ObservableCollection<RoofOpening>();
        private bool _activate;

        private string precision;
        private Extension underlyingExtension;
        private View viewer;
        
        /// <summary>
        /// The delegates are kept in fields so that DisposeEventHandlers can detach the same
        /// instances that InitializeEventHandlers attached.
        /// </summary>
        private EventHandler<EventArgs<Shape>> elementSelectionChanged;
        private NotifyCollectionChangedEventHandler openingsChanged;

        /// <summary>
        /// True while the nominal-size combo box is writing width and height, so that the
        /// TextChanged handlers this triggers do not reset the combo box selection.
        /// </summary>
        private bool _isNormUpdated = false;
        #endregion

        #region Public Properties

        /// <summary>
        /// Turning the control off empties the selection one item at a time, so each removal
        /// unhighlights its opening and removes its side rafters.
        /// </summary>
        public bool Activate
        {
            get => _activate;
            set
            {
                _activate = value;
                if (!value)
                {
                    // RemoveAt is used instead of Clear because Clear raises a Reset event with no
                    // OldItems, and the collection handler would then skip unhighlighting.
                    while (selectedOpenings.Count > 0)
                        selectedOpenings.RemoveAt(0);
                }
            }
        }

        public View View
        {
            get { return viewer; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Starts as null and is only created by the extension-taking constructor; the width and
        /// height handlers push their values to every element it holds.
        /// </summary>
        private ObservableCollection<Main.Abstract.Element> SelectedElements { get; set; } = null;

        #endregion

        #region ctors

        public OpeningViewWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so that the XAML controls exist before
        /// they are configured here; the viewer is only built here and is added to the panel later,
        /// in UserControl_Loaded.
        /// </summary>
        internal OpeningViewWPF(Extension ext) : this()
        {
            SelectedElements = new ObservableCollection<Main.Abstract.Element>();

            underlyingExtension = ext;
            double defaultValue = 0.0;

            // The viewer is built for openings only and given a fixed 802 by 390 size with a
            // one-pixel black border.
            viewer = new View(underlyingExtension, BusinessElementType.Opening);
            viewer.Width = 802.0;
            viewer.BorderBrush = Brushes.Black;
            viewer.BorderThickness = new Thickness(1.0);
            viewer.Height = 390.0;
            // The precision string is used as the numeric format for every value this control
            // writes into a text box.
            precision = underlyingExtension.GetPrecision();
            string suffix = ext.GetDimensionSymbol();
            // The nominal sizes offered depend on whether the extension uses metric length units.
            cbNormalizedValue.ItemsSource = NominalSizeItem.GetItems(ext.IsLengthMetricUnits());
            cbNormalizedValue.SelectionChanged += CbNormalizedValue_SelectionChanged;

            this.textBlock5.Text = suffix;
            this.textBlock6.Text = suffix;
            this.textBlock7.Text = suffix;
            this.textBlock9.Text = suffix;
            this.numericD1.Text = defaultValue.ToString(precision);
            this.numericD2.Text = defaultValue.ToString(precision);
        }

        /// <summary>
        /// Picking a nominal size writes its width and height, converted to display units and
        /// rounded to three decimals (0.89999 becomes "0.9"), into the two size boxes.
        /// </summary>
        private void CbNormalizedValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null) {
                var normItem = comboBox.SelectedItem as NominalSizeItem;
                if (normItem != null) {
                    // The flag is set around both writes because each write fires the TextChanged
                    // handlers synchronously, and without it they would clear the selection just
                    // made.
                    _isNormUpdated = true;
                    numericWidth.Text = Math.Round(Main.RexValue.ConvertLengthInterfaceToDisplayValue(normItem.InterfaceWidth), 3).ToString();
                    numericHeight.Text = Math.Round(Main.RexValue.ConvertLengthInterfaceToDisplayValue(normItem.InterfaceHeight), 3).ToString();
                    _isNormUpdated = false;
                }
            }
        }

        #endregion

        #region IWPFForm implementation

        /// <summary>
        /// Detaches the events first, so the shared Storehouse no longer calls into this control
        /// while the viewer is being taken down.
        /// </summary>
        public void Dispose()
        {
            DisposeEventHandlers();

            underlyingExtension = null;

            if (panelViewer.Children.Contains(viewer))
                panelViewer.Children.Remove(viewer);

            viewer.Dispose();
            viewer = null;
            canvasMain.Children.Clear();
        }

        #endregion

        #region Event Handlers


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            panelViewer.Children.Add(viewer);
            // Marks this viewer as current; Events_ElementSelectionChanged ignores selections
            // unless this assignment still holds.
            Storehouse.Instance.CurrentViewer = viewer;
            numericWidth.Focus();
            // Fills the size boxes with the last width and height stored as defaults, converted
            // from base to display units.
            this.numericWidth.Text = 
                Main.RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.OpeningTab.Width)
                .ToString(precision);

            this.numericHeight.Text =
                Main.RexValue.ConvertLengthBaseToDisplayValue(DefaultValuesManager.Instance.OpeningTab.Height)
                .ToString(precision);

            // Subscribes last, after the size boxes have been filled.
            InitializeEventHandlers();
        }

        private void InitializeEventHandlers()
        {
            elementSelectionChanged = new EventHandler<EventArgs<Shape>>(Events_ElementSelectionChanged);
            openingsChanged = new NotifyCollectionChangedEventHandler(selectedOpenings_CollectionChanged);

            Storehouse.Instance.Events.ElementSelectionChanged += elementSelectionChanged;
            selectedOpenings.CollectionChanged += openingsChanged;
        }

        /// <summary>
        /// Unsubscribes the same delegate instances that were attached and then drops them.
        /// </summary>
        private void DisposeEventHandlers()
        {
            Storehouse.Instance.Events.ElementSelectionChanged -= elementSelectionChanged;
            selectedOpenings.CollectionChanged -= openingsChanged;
            elementSelectionChanged = null;
            openingsChanged = null;
        }

        /// <summary>
        /// Keeps the viewer in step with the selection: an added opening gets its on-canvas visual
        /// highlighted and its left and right rafters drawn, and a removed one has both undone.
        /// </summary>
        private void selectedOpenings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Enforces the single-selection rule; the exception is raised after the item is
            // already in the collection.
            if (selectedOpenings.Count > 1)
                throw new InvalidOperationException("Only one opening may be selected at a time");

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var visuals = (e.NewItems[0] as RoofOpening).Visual;
                // Among the opening's visuals, only those currently on the viewer canvas are used,
                // and the first of them carries the highlight.
                var visual = visuals.Where(vis => viewer.canvasMain.Children.Contains(vis)).ToList();
                if (visual.Count > 0 && visual[0].Tag is Resources.Dialogs.Viewers.ElementViewer.BusinessElementAndType)
                {
                    (visual[0].Tag as Resources.Dialogs.Viewers.ElementViewer.BusinessElementAndType).IsSelected = true;
                    visual[0].RefreshStroke(true);
                    viewer.DrawSideRafter((e.NewItems[0] as RoofOpening).LeftRafter);
                    viewer.DrawSideRafter((e.NewItems[0] as RoofOpening).RightRafter);
                }
            }
            else
            {
                // OldItems is null for a Reset action, so in that case nothing is unhighlighted.
                if (e.OldItems != null)
                {
                    var visuals = (e.OldItems[0] as RoofOpening).Visual;
                    var visual = visuals.Where(vis => viewer.canvasMain.Children.Contains(vis)).ToList();
                    if (visual.Count > 0 && visual[0].Tag is Resources.Dialogs.Viewers.ElementViewer.BusinessElementAndType)
                    {
                        (visual[0].Tag as Resources.Dialogs.Viewers.ElementViewer.BusinessElementAndType).IsSelected = false;
                        visual[0].RefreshStroke(true);
                        viewer.RemoveSideRafter((e.OldItems[0] as RoofOpening).LeftRafter);
                        viewer.RemoveSideRafter((e.OldItems[0] as RoofOpening).RightRafter);
                    }
                }
            }
            // The confirm button reads Modify when the selected opening is marked as modified, and
            // Add otherwise, including when nothing is selected.
            RefreshTextboxes();

            //if an existing opening is selected, the literal will display "ModifyOpenings"
            if (selectedOpenings.Count > 0 && selectedOpenings[0].IsModified)
                btConfirm.Content = Res.ModifyOpenings;
            else
                btConfirm.Content = Res.AddOpenings;

            // The D1 and D2 checks are run by hand because their limits depend on the selected
            // opening, which has just changed.
            numericD1_TextChanged(null, null);
            numericD2_TextChanged(null, null);
        }

        public void SetFocusBackToWPF()
        {
            tbFocus.Focus();
        }

        /// <summary>
        /// For each field, the value is shown only when every selected opening shares it and is
        /// blanked otherwise; with no selection the fields are left as they are.
        /// </summary>
        private void RefreshTextboxes()
        {
            if (selectedOpenings.Count > 0)
            {
                if (selectedOpenings.Where(element => element.WidthDisplay == selectedOpenings[0].WidthDisplay).Count() == selectedOpenings.Count)
                {
                    this.numericWidth.Text = selectedOpenings[0].WidthDisplay.ToString(precision);                  
                }
                else
                {
                    this.numericWidth.Text = "";                 
                }

                if (selectedOpenings.Where(element => element.HeightDisplay == selectedOpenings[0].HeightDisplay).Count() == selectedOpenings.Count)
                {
                    this.numericHeight.Text = selectedOpenings[0].HeightDisplay.ToString(precision);
                }
                else
                {
                    this.numericHeight.Text = "";
                }

                if (selectedOpenings.Where(element => element.VisualD1 == selectedOpenings[0].VisualD1).Count() == selectedOpenings.Count)
                {
                    this.numericD1.Text = selectedOpenings[0].VisualD1.ToString(precision);
                }
                else
                {
                    this.numericD1.Text ="";
                }

                if (selectedOpenings.Where(element => element.VisualD2 == selectedOpenings[0].VisualD2).Count() == selectedOpenings.Count)
                {
                    this.numericD2.Text = selectedOpenings[0].VisualD2.ToString(precision);
                }
                else
                {
                   this.numericD2.Text="";
                }

                // The vertical-beam type is cast to its combo box index, so the enum order must
                // match the item order; -1 clears the selection.
                if (selectedOpenings.Where(element => element.VerticalBeamsType == selectedOpenings[0].VerticalBeamsType).Count() == selectedOpenings.Count)
                {
                    comboBoxExchangeType.SelectedIndex = (int)selectedOpenings[0].VerticalBeamsType;
                }
                else
                {
                    comboBoxExchangeType.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Handles selections raised by any viewer, acting only when this control's viewer is the
        /// current one and the clicked shape is tagged as an opening.
        /// </summary>
        private void Events_ElementSelectionChanged(object sender, EventArgs<Shape> e)
        {
            if (Storehouse.Instance.CurrentViewer == viewer)
            {
                if (IsElementAllowedForSelection(e.Value.Tag as Resources.Dialogs.Viewers.ElementViewer.BusinessElementAndType))
                {
                    // Emptying before adding keeps the collection at one item; each RemoveAt also
                    // unhighlights the previous opening.
                    while (selectedOpenings.Count > 0)
                        selectedOpenings.RemoveAt(0);
                    selectedOpenings.Add((e.Value.Tag as Resources.Dialogs.Viewers.ElementViewer.BusinessElementAndType).Element as RoofOpening);
                }
            }
        }

        private bool IsElementAllowedForSelection(Resources.Dialogs.Viewers.ElementViewer.BusinessElementAndType businessElementAndType)
        {
            return businessElementAndType.BusinessElementType == BusinessElementType.Opening;
        }

        /// <summary>
        /// Keyboard and mouse-wheel input is forwarded to the shared events, tagged as opening
        /// input.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Storehouse.Instance.Events.OnKeyDown(BusinessElementType.Opening, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key);
        }

        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Storehouse.Instance.Events.OnMouseWheel(BusinessElementType.Opening, e.MouseDevice, e.Timestamp, e.Delta, viewer);
        }

        /// <summary>
        /// Text that fails to parse throws inside the try block and is silently ignored, so partial
        /// input such as "-" changes nothing.
        /// </summary>
        private void numericWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            try { 
            if (this.numericWidth.Text != "")
            {
                double newValue = Double.Parse(this.numericWidth.Text);
                SelectedElements.ToList().ForEach(element => element.WidthDisplay = newValue);
                    // Stores the new width in base units as the default used the next time the
                    // control loads.
                    DefaultValuesManager.Instance.OpeningTab.Width = Main.RexValue.ConvertLengthDisplayToBaseValue(newValue);
                    // A width typed by hand no longer matches a nominal size, so the combo box
                    // selection is cleared.
                    if (!_isNormUpdated)
                        cbNormalizedValue.SelectedValue = null;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Works like the width handler, but uses TryParse and skips text that cannot be parsed.
        /// </summary>
        private void numericHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            double newValue;
            if (this.numericHeight.Text != "" && Double.TryParse(this.numericHeight.Text, out newValue))
            {
                SelectedElements.ToList().ForEach(element => element.HeightDisplay = newValue);
                DefaultValuesManager.Instance.OpeningTab.Height = Main.RexValue.ConvertLengthDisplayToBaseValue(newValue);
                if (!_isNormUpdated)
                    cbNormalizedValue.SelectedValue = null;
            }
        }

        /// <summary>
        /// Disables the D2 inputs when the first exchange type is chosen.
        /// </summary>
        private void comboBoxExchangeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check guards the case where the handler runs before canvasD2 is assigned.
            if (canvasD2 != null)
                canvasD2.IsEnabled = comboBoxExchangeType.SelectedIndex != 0;
        }

        /// <summary>
        /// Applies the form to each selected opening, rebuilds it with UpdateOpening and refreshes
        /// its highlighted visual; on failed validation only a message is shown, and in both cases
        /// the button text becomes Modify.
        /// </summary>
        private void btConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateConfirm())
            {
                var d1 = (this.numericD1.GetValue());
                var d2 = (this.numericD2.GetValue());
                var width = this.numericWidth.GetValue();
                var height = this.numericHeight.GetValue();
                
                foreach (var opening in selectedOpenings)
                {
                    // A D1 or D2 text that does not parse to a number is stored as 0.
                    opening.VisualD1 = d1 == null ? 0 : d1.Value;
                    // D2 is written only while its box is enabled, so an exchange type that
                    // disables it leaves the opening's D2 unchanged.
                    if (this.numericD2.IsEnabled)
                    {
                        opening.VisualD2 = d2 == null ? 0 : d2.Value;
                    }                    
                    opening.Width.Display = width.Value;
                    opening.Height.Display = height.Value;
                    opening.UpdateOpening();

                    opening.Visual.Where(vis => viewer.canvasMain.Children.Contains(vis)).First().RefreshStroke(true);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(Res.IncorrectData);
            }

            ((System.Windows.Controls.Button)sender).Content = Res.ModifyOpenings;
        }

        /// <summary>
        /// Requires non-empty D1 and D2 text and parsable width and height; the D1 and D2 limit
        /// checks are not applied here.
        /// </summary>
        private bool ValidateConfirm()
        {
            return !this.numericD2.Text.Equals("") &&
                   !this.numericD1.Text.Equals("") &&
                   this.numericWidth.GetValue() != null &&
                   this.numericHeight.GetValue() != null;
        }

        public void SetInitialFocus()
        {
            this.numericWidth.Focus();
        }

        /// <summary>
        /// D1 is valid only with a selected opening and a value from 0 to that opening's
        /// D1DisplayMax; with a maximum of 1.5, an entry of 2 is painted invalid.
        /// </summary>
        private void numericD1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (selectedOpenings.Count == 0) 
            { 
                this.numericD1.PaintAsInvalid(); 
                return; 
            }
            var value = this.numericD1.GetValue();
            if (value != null && value >= 0 && value <= selectedOpenings[0].D1DisplayMax)
                this.numericD1.PaintAsValid();
            else
                this.numericD1.PaintAsInvalid();
        }

        /// <summary>
        /// Checks D2 the same way against D2DisplayMax of the first selected opening.
        /// </summary>
        private void numericD2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (selectedOpenings.Count == 0)
            {
                this.numericD2.PaintAsInvalid();
                return;
            }
            var value = this.numericD2.GetValue();
            if (value != null && value >= 0 && value <= selectedOpenings[0].D2DisplayMax)
                this.numericD2.PaintAsValid();
            else
                this.numericD2.PaintAsInvalid();
        }

        #endregion
    }
}
