/*
 * A WPF panel for editing the width, height, end-cut type and cutting of hip and valley elements
 * that are picked in an embedded element viewer. Shape clicks arrive through the shared Storehouse
 * selection event. That handler rebuilds or toggles SelectedElements, and the collection's
 * CollectionChanged handler then refreshes the text boxes, the type combo, shape highlighting and
 * the hip/valley images. Edits in the boxes and combos flow the other way: they are written into
 * every selected element, and the first element's base value is stored as a default in
 * DefaultValuesManager. The viewer is attached on Loaded, and Dispose unhooks the Storehouse event
 * and releases the viewer.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using REX.WoodenConstruction.Main;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;
using REX.WoodenConstruction.Resources.Persisters;
using WF = System.Windows.Forms;

#endregion

namespace REX.WoodenConstruction.Resources.Dialogs
{
  /// <summary>
  /// Interaction logic for HipValleyViewWPF.xaml
  /// </summary>
  public partial class HipValleyViewWPF : UserControl, IWPFControl
  {
    #region Fields

    private Extension underlyingExtension;
    private Viewers.ElementViewer.Viewer viewer;
    /// <summary>
    /// True only while cbNormalizedValue_SelectionChanged writes width and height, so the
    /// text-changed handlers keep the nominal-size selection instead of clearing it.
    /// </summary>
    private bool _isNormUpdated;

    /// <summary>
    /// Delegates are kept in fields so DisposeEventHandlers can detach the same instances that
    /// InitializeEventHandlers attached.
    /// </summary>
    private System.Collections.Specialized.NotifyCollectionChangedEventHandler collectionChange;
    private EventHandler<EventArgs<System.Windows.Shapes.Shape>> elementSelectionChanged;

    #endregion

    #region Properties

    /// <summary>
    /// Later code casts these items to HipValley, which relies on Events_ElementSelectionChanged
    /// admitting only elements that pass IsElementAllowedForSelection.
    /// </summary>
    private ObservableCollection<Element> SelectedElements { get; set; }

    /// <summary>
    /// Gets the view.
    /// </summary>
    /// <value>
    /// The view.
    /// </value>
    public Viewers.ElementViewer.Viewer View
    {
      get { return viewer; }
    }

    public bool Activate { get; set; }

    #endregion
    /// <summary>
    /// Numeric format for displayed values; the constructor replaces it with the extension's
    /// precision.
    /// </summary>
    private string prec = "F3";

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="HipValleyViewWPF"/> class.
    /// </summary>
    /// <param name="ext">The ext.</param>
    internal HipValleyViewWPF(Extension ext)
    {
      // Must run first, because the following lines read panelViewer.Height and fill controls
      // declared in XAML.
      InitializeComponent();

      // The collection must exist before InitializeEventHandlers subscribes to its
      // CollectionChanged.
      SelectedElements = new ObservableCollection<Element>();
      underlyingExtension = ext;
      viewer = new Viewers.ElementViewer.Viewer(underlyingExtension, BusinessElementType.HipValley);
      viewer.Width = 802;
      viewer.BorderBrush = System.Windows.Media.Brushes.Black;
      viewer.BorderThickness = new Thickness(1);
      // The viewer is sized here but only added to panelViewer in UserControl_Loaded.
      viewer.Height = panelViewer.Height;

      InitializeEventHandlers();

      prec = ExtensionMethods.GetPrecision(ext);
      cbNormalizedValue.ItemsSource = NominalSizeItem.GetItems(ext.IsLengthMetricUnits());
      cbNormalizedValue.SelectionChanged += new SelectionChangedEventHandler(cbNormalizedValue_SelectionChanged);

      string dimSymbol = ext.GetDimensionSymbol();
      textBlock5.Text = dimSymbol;
      textBlock6.Text = dimSymbol;
      textBlock7.Text = dimSymbol;

    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Picking a nominal size copies its interface width and height, converted for display and
    /// rounded to 3 decimals, into the two text boxes. The _isNormUpdated flag around these writes
    /// stops the text-changed handlers from resetting the combo that just supplied the values.
    /// </summary>
    void cbNormalizedValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb != null)
      {
        NominalSizeItem nmsi = cb.SelectedItem as NominalSizeItem;
        if (nmsi != null)
        {
          _isNormUpdated = true;
          numericWidth.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(nmsi.InterfaceWidth), 3).ToString();
          numericHeight.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(nmsi.InterfaceHeight), 3).ToString();
          _isNormUpdated = false;
        }
      }
    }
    #endregion

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    public void Dispose()
    {
      // Detaches from the shared Storehouse event first, so a later click in any viewer cannot
      // reach this disposed control.
      DisposeEventHandlers();

      underlyingExtension = null;

      // The viewer is only present if Loaded ran, so removal is conditional.
      if (panelViewer.Children.Contains(viewer)) panelViewer.Children.Remove(viewer);
      viewer.Dispose();
      viewer = null;

      // The handlers are already detached at this point, so clearing the collection triggers no
      // refresh against the released viewer.
      SelectedElements.Clear(); 
      SelectedElements = null;
      canvasMain.Children.Clear();
    }

    private bool IsElementAllowedForSelection(Element elem)
    {
      return elem is HipValley ? true : false;
    }

    // EVENTS, DELEGATES and HANDLERS FOR IT

    #region Panels Values

    private void numericWidth_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Empty or unparsable text changes nothing. Otherwise the value becomes the Display width of
      // each selected element, the first element's Base width becomes the hip/valley default, and
      // a typed value deselects the nominal size.
      double width;
      if (numericWidth.Text != string.Empty && double.TryParse(numericWidth.Text, out width))
      {
        SelectedElements.ToList().ForEach(element => element.Width.Display = width);

        if (SelectedElements.Count > 0) DefaultValuesManager.Instance.HipValleyTab.Width = ((SelectedElements[0] as HipValley).Width.Base);
        if (!_isNormUpdated) cbNormalizedValue.SelectedValue = null;
      }
    }

    /// <summary>
    /// Shows a value only when every selected element shares it. For example, widths 100, 100 and
    /// 120 give a count of 2 against 3, so the box is emptied. An empty selection leaves all boxes
    /// untouched.
    /// </summary>
    private void RefreshTextBoxes()
    {
      if (SelectedElements.Count > 0)
      {
        //Check if all selected elements have same width
        if (SelectedElements.Where(element => element.WidthDisplay == SelectedElements[0].WidthDisplay).Count() == SelectedElements.Count)
          numericWidth.Text = SelectedElements[0].WidthDisplay.ToString(prec);
        else
          numericWidth.Text = string.Empty;

        //Check if all selected elements have same height
        if (SelectedElements.Where(element => element.HeightDisplay == SelectedElements[0].HeightDisplay).Count() == SelectedElements.Count)
          numericHeight.Text = SelectedElements[0].HeightDisplay.ToString(prec);
        else
          numericHeight.Text = string.Empty;
        
        // Cutting is shown only if the first element's value passes ValidateCutting and every
        // element has the same value; otherwise the box shows zero in the current precision.
        double firstCutting = (SelectedElements[0] as HipValley).DisplayCutting;
        if (ValidateCutting(firstCutting) && SelectedElements.Where(element => (element as HipValley).DisplayCutting == firstCutting).Count() == SelectedElements.Count)
          numericFixedSpacing.Text = (SelectedElements[0] as HipValley).Cutting.Display.ToString(prec);
        else
          numericFixedSpacing.Text = 0.0.ToString(prec);
      }
    }

    /// <summary>
    /// Panel values are refreshed before highlighting. Added items are highlighted, and removed
    /// items are unhighlighted only when the event carries OldItems.
    /// </summary>
    private void SelectedElements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      RefreshTextBoxes();
      RefreshHVCombo();

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        foreach (Element item in e.NewItems)
          RefreshShapeSelection(item, true);

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
        if (e.OldItems != null)
          foreach (Element item in e.OldItems)
            RefreshShapeSelection(item, false);

      RefreshImages();
    }

    /// <summary>
    /// Each image is fully opaque when at least one selected element is of that kind and half
    /// transparent otherwise, so an empty selection dims both.
    /// </summary>
    private void RefreshImages()
    {
      if (SelectedElements.Cast<HipValley>().Where(hv => hv is Hip).Count() > 0)
        imageHip.Opacity = 1;
      else
        imageHip.Opacity = 0.5;

      if (SelectedElements.Cast<HipValley>().Where(hv => hv is Valley).Count() > 0)
        imageValley.Opacity = 1;
      else
        imageValley.Opacity = 0.5;
    }

    /// <summary>
    /// Finds the visual whose tag points back to this element, sets its selected flag and redraws
    /// its stroke.
    /// </summary>
    private static void RefreshShapeSelection(Element item, bool isSelected)
    {
      //bring matching shape and set it's IsSelected and refresh stroke
      System.Windows.Shapes.Shape shape = item.Visual.Where(vis => ((vis.Tag as BusinessElementAndType).Element == item)).FirstOrDefault();
      if (shape != null && shape.Tag is BusinessElementAndType)
      {
        (shape.Tag as BusinessElementAndType).IsSelected = isSelected;
        shape.RefreshStroke(true);
      }
    }
    #endregion

    #region Panels Values

    /// <summary>
    /// Maps the shared type to a combo index: Normal is 0, EndCut is 1 and any other type is 2.
    /// This order must match the switch in comboHipValleyType_SelectionChanged. Mixed types give
    /// -1, a blank combo.
    /// </summary>
    private void RefreshHVCombo()
    {
      if (SelectedElements.Count > 0)
      {
        //Check if all selected elements have same hip/valley type
        if (SelectedElements.Where(element => (element as HipValley).HipValleyType == (SelectedElements[0] as HipValley).HipValleyType).Count() == SelectedElements.Count)
        {
          if ((SelectedElements[0] as HipValley).HipValleyType == REX.WoodenConstruction.Enums.RafterTypeEnum.EndCut)
            comboHipValleyType.SelectedIndex = 1;
          else if ((SelectedElements[0] as HipValley).HipValleyType == REX.WoodenConstruction.Enums.RafterTypeEnum.Normal)
            comboHipValleyType.SelectedIndex = 0;
          else
            comboHipValleyType.SelectedIndex = 2;
        }
        else
          comboHipValleyType.SelectedIndex = -1;
      }
    }
    #endregion

    #region Control Events

    /// <summary>
    /// Sets the focus back to WPF control (for initial focus).
    /// </summary>
    public void SetFocusBackToWPF()
    {
      tbFocus.Focus();
    }

    #endregion
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Adding the viewer here ties it to the control's visual lifetime; Dispose removes it again.
      panelViewer.Children.Add(viewer);
      numericWidth.Focus();
    }

    private void InitializeEventHandlers()
    {
      this.collectionChange = new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.SelectedElements_CollectionChanged);
      this.elementSelectionChanged = new EventHandler<EventArgs<System.Windows.Shapes.Shape>>(this.Events_ElementSelectionChanged);
      this.SelectedElements.CollectionChanged += this.collectionChange;
      // Storehouse is a shared singleton, so this subscription keeps the control reachable until
      // DisposeEventHandlers runs.
      Storehouse.Instance.Events.ElementSelectionChanged += this.elementSelectionChanged;
    }

    private void DisposeEventHandlers()
    {
      // Detaches in reverse order of attachment and nulls the delegates so they are not reused.
      Storehouse.Instance.Events.ElementSelectionChanged -= this.elementSelectionChanged;
      this.SelectedElements.CollectionChanged -= this.collectionChange;
      this.collectionChange = null;
      this.elementSelectionChanged = null;
    }
    private void Events_ElementSelectionChanged(object sender, EventArgs<System.Windows.Shapes.Shape> e)
    {
      // Ignores clicks from other viewers, shapes of other business types and elements that fail
      // IsElementAllowedForSelection. The shape's Tag is expected to be a BusinessElementAndType.
      if (Storehouse.Instance.CurrentViewer == viewer &&
                (e.Value.Tag as BusinessElementAndType).BusinessElementType == BusinessElementType.HipValley &&
                this.IsElementAllowedForSelection((e.Value.Tag as BusinessElementAndType).Element))
      {
        // Unless the modifiers are exactly Ctrl, the selection is replaced by the clicked element;
        // Ctrl with another key also replaces. Removing items one at a time raises Remove events
        // with OldItems, so each old shape is unhighlighted. With Ctrl alone, the clicked element
        // is toggled in or out.
        if (WF.Control.ModifierKeys != WF.Keys.Control)
        {
          while (this.SelectedElements.Count > 0) this.SelectedElements.RemoveAt(0);
          this.SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
        }
        else
        {
          if (this.SelectedElements.Contains((e.Value.Tag as BusinessElementAndType).Element))
            this.SelectedElements.Remove((e.Value.Tag as BusinessElementAndType).Element);
          else
            this.SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
        }
      }
    }

    public void SetInitialFocus()
    {
      numericWidth.Focus();
    }

    /// <summary>
    /// Mirrors numericWidth_TextChanged for height, including the default update and the
    /// nominal-size reset.
    /// </summary>
    private void numericHeight_TextChanged(object sender, TextChangedEventArgs e)
    {
      double height;
      if (numericHeight.Text != "" && double.TryParse(numericHeight.Text, out height))
      {
        SelectedElements.ToList().ForEach(element => element.Height.Display = height);

        if (SelectedElements.Count > 0) DefaultValuesManager.Instance.HipValleyTab.Height = ((SelectedElements[0] as HipValley).Height.Base);
        if (!_isNormUpdated) cbNormalizedValue.SelectedValue = null;
      }
    }

    private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Forwards keys to the shared event stream, tagged as coming from the hip/valley panel.
      Main.ExtensionImplementation.Storehouse.Instance.Events.OnKeyDown(BusinessElementType.HipValley, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key);
    }

    private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Forwards wheel input together with this panel's viewer, presumably for zooming that
      // viewer.
      Main.ExtensionImplementation.Storehouse.Instance.Events.OnMouseWheel(BusinessElementType.HipValley, e.MouseDevice, e.Timestamp, e.Delta, viewer);
    }

    /// <summary>
    /// A blank selection (-1, for mixed types) writes nothing to the elements. The cutting box is
    /// enabled only when index 1 (EndCut) is chosen.
    /// </summary>
    private void comboHipValleyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (SelectedElements != null && comboHipValleyType.SelectedIndex != -1)
      {
        // Normal is kept as the fallback for an index outside 0 to 2.
        REX.WoodenConstruction.Enums.RafterTypeEnum type = Enums.RafterTypeEnum.Normal;
        switch (comboHipValleyType.SelectedIndex)
        {
          case 1:
            type = Enums.RafterTypeEnum.EndCut;
            break;
          case 0:
            type = Enums.RafterTypeEnum.Normal;
            break;
          case 2:
            type = Enums.RafterTypeEnum.WithoutEndCut;
            break;
        }
        SelectedElements.Cast<HipValley>().ToList().ForEach(element => element.HipValleyType = type);
      }
      try
      {
        numericFixedSpacing.IsEnabled =
          (comboHipValleyType.SelectedIndex == 1);
      }
      catch (NullReferenceException) { }
    }

    /// <summary>
    /// Cleared by numericFixedSpacing_LostFocus while it rewrites the text, so that rewrite is not
    /// pushed into the elements.
    /// </summary>
    bool numericCuttingTextChangedEnable = true;
    /// <summary>
    /// The text is applied only when it parses, there is a selection and ValidateCutting passes; an
    /// invalid value is painted invalid and not stored. With no selection, the box is cleared.
    /// </summary>
    private void numericFixedSpacing_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (numericCuttingTextChangedEnable)
      {
        double cutting;
        if (!String.IsNullOrEmpty(numericFixedSpacing.Text) && Double.TryParse(numericFixedSpacing.Text, out cutting))
        {
          if (SelectedElements.Count > 0)
          {
            if (ValidateCutting(cutting))
            {
              numericFixedSpacing.PaintAsValid();
              SelectedElements.Cast<HipValley>().ToList().ForEach(hv => hv.DisplayCutting = cutting);
              DefaultValuesManager.Instance.HipValleyTab.Cutting = ((SelectedElements[0] as Main.ConcreteElements.HipValley).Cutting.Base);
            }
            else
              numericFixedSpacing.PaintAsInvalid();

          }
          else
            numericFixedSpacing.Text = string.Empty;
        }
      }

    }

    /// <summary>
    /// Validates the cutting.
    /// </summary>
    /// <param name="displayCutting">The display cutting.</param>
    /// <returns></returns>
    private bool ValidateCutting(double displayCutting)
    {
      // Valid cutting lies strictly between 0 and the smallest MaximumCutting of the selection.
      // For example, maxima 50 and 40 give a limit of 40, so 39.9 passes while 40 and 0 fail. An
      // empty selection fails.
      if (SelectedElements.Count > 0)
      {
        double maximumAllowedCutting = SelectedElements.Cast<HipValley>().Min(hv => hv.MaximumCutting);

        if (displayCutting > 0 && displayCutting < maximumAllowedCutting)
          return true;
        else
          return false;
      }
      //no selected elements
      return false;
    }

    /// <summary>
    /// When focus leaves a box with a red border, the text is reset to the floor of the smallest
    /// DisplayCutting in the selection, or emptied if nothing is selected. For example, 12.7 and
    /// 15.2 give "12". The flag keeps this reset from being written to the elements.
    /// </summary>
    private void numericFixedSpacing_LostFocus(object sender, RoutedEventArgs e)
    {
      Xceed.Wpf.Controls.NumericTextBox ntbFixedSpacing = sender as Xceed.Wpf.Controls.NumericTextBox;
      if (ntbFixedSpacing != null && ntbFixedSpacing.BorderBrush.Equals(System.Windows.Media.Brushes.Red))
      {
        numericCuttingTextChangedEnable = false;
        if (SelectedElements.Count > 0)
          ntbFixedSpacing.Text = Math.Floor(SelectedElements.Cast<HipValley>().Min(hv => hv.DisplayCutting)).ToString();
        else
          ntbFixedSpacing.Text = string.Empty;
        numericCuttingTextChangedEnable = true;
        ntbFixedSpacing.PaintAsValid();
      }
    }
  }
}
