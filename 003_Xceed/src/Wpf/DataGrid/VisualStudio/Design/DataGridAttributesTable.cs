/*
 * Builds the design-time metadata for the DataGrid types and hands it to the designer's
 * MetadataStore. Register creates one AttributeTableBuilder and passes it through private static
 * helpers that each add attributes to it. It then adds the default initializer feature, and only
 * after that turns the builder into a table and registers it. The helpers mark DataGridControl for
 * the toolbox, use BrowsableAttribute to show or hide chosen properties of the grid, column and
 * view types, and attach the surface provider and the context menu provider as features of
 * DataGridControl. The builder passed in is the only state the helpers share.
 */
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Xceed.Utils.Wpf;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;
using Microsoft.Windows.Design;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary>
  /// Register is the IRegisterMetadata entry point. The class keeps no fields, so each call to
  /// Register builds a fresh builder and adds a new table to MetadataStore.
  /// </summary>
  public class DataGridAttributesTable : IRegisterMetadata
  {

    public DataGridAttributesTable()
    {
    }

    public void Register()
    {
      // Every attribute must be added to this builder before CreateTable runs below, because the
      // table is made from what the builder holds at that point.
      AttributeTableBuilder builder = new AttributeTableBuilder();

      SetToolboxBrowsableAttributes( builder );
      SetBrowsableAttribute( builder );
      SetAdorners( builder );
      SetContextMenu( builder );

      // This class gives DataGridControl three FeatureAttributes: this initializer, the surface
      // provider in SetAdorners and the context menu provider in SetContextMenu.
      builder.AddCustomAttributes( typeof( DataGridControl ), new FeatureAttribute( typeof( DataGridControlDefaultInitializer ) ) );

      // Until this call, none of the attributes added above reach the designer.
      MetadataStore.AddAttributeTable( builder.CreateTable() );
    }

    private static void SetToolboxBrowsableAttributes( AttributeTableBuilder builder )
    {
      // Only DataGridControl is marked for the toolbox; this class gives columns and views no
      // toolbox attribute.
      builder.AddCustomAttributes( typeof( Xceed.Wpf.DataGrid.DataGridControl ), Microsoft.Windows.Design.ToolboxBrowsableAttribute.Yes );
    }

    /// <summary>
    /// Each DesignTimeHelper.SetAttribute call pairs a type and one BrowsableAttribute with a list
    /// of members. Lists with No hide those properties from the designer's property browser, and
    /// lists with Yes show them. Most members are dependency property fields, but the Column list
    /// also names CellValidationRules as a string.
    /// </summary>
    private static void SetBrowsableAttribute( AttributeTableBuilder builder )
    {
      // CardView
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.CardView ), BrowsableAttribute.No,
        Xceed.Wpf.DataGrid.Views.CardView.CardTitleTemplateProperty,
        Xceed.Wpf.DataGrid.Views.CardView.InsertionCardTitleTemplateProperty,
        Xceed.Wpf.DataGrid.Views.CardView.StatCardTitleTemplateProperty );

      // CardView gets two calls, one for each attribute value, because each call takes a single
      // BrowsableAttribute.
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.CardView ), BrowsableAttribute.Yes,
        Xceed.Wpf.DataGrid.Views.CardView.CardTitleBackgroundProperty,
        Xceed.Wpf.DataGrid.Views.CardView.CardTitleForegroundProperty,
        Xceed.Wpf.DataGrid.Views.CardView.HideEmptyCellsProperty );

      // Column
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Column ), BrowsableAttribute.No,
        Xceed.Wpf.DataGrid.Column.AutoFilterControlStyleProperty,
        Xceed.Wpf.DataGrid.Column.CellContentTemplateProperty,
        Xceed.Wpf.DataGrid.Column.CellContentTemplateSelectorProperty,
        Xceed.Wpf.DataGrid.Column.CellEditorProperty,
        Xceed.Wpf.DataGrid.Column.CellErrorStyleProperty,
        "CellValidationRules",
        Xceed.Wpf.DataGrid.Column.GroupValueTemplateProperty,
        Xceed.Wpf.DataGrid.Column.GroupValueTemplateSelectorProperty,
        Xceed.Wpf.DataGrid.Column.TitleTemplateProperty,
        Xceed.Wpf.DataGrid.Column.TitleTemplateSelectorProperty );

      // DataGridControl
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.DataGridControl ), BrowsableAttribute.No,
        Xceed.Wpf.DataGrid.DataGridControl.CellErrorStyleProperty,
        Xceed.Wpf.DataGrid.DataGridControl.DefaultGroupConfigurationProperty );

      // PrintTableView
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.PrintTableView ), BrowsableAttribute.Yes,
        Xceed.Wpf.DataGrid.Views.PrintTableView.DetailIndicatorWidthProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.FixedColumnCountProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.FixedColumnSplitterWidthProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.GroupLevelIndicatorWidthProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.HorizontalGridLineBrushProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.HorizontalGridLineThicknessProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.ShowFixedColumnSplitterProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.VerticalGridLineBrushProperty,
        Xceed.Wpf.DataGrid.Views.PrintTableView.VerticalGridLineThicknessProperty );

      // These properties are declared on PrintViewBase but registered under
      // typeof(PrintTableView), so the attribute is attached for the PrintTableView type.
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.PrintTableView ), BrowsableAttribute.No,
        Xceed.Wpf.DataGrid.Views.PrintViewBase.PageStyleProperty,
        Xceed.Wpf.DataGrid.Views.PrintViewBase.ProgressWindowContentTemplateProperty,
        Xceed.Wpf.DataGrid.Views.PrintViewBase.ProgressWindowStyleProperty );

      // TableView
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.TableView ), BrowsableAttribute.Yes,
        Xceed.Wpf.DataGrid.Views.TableView.DetailIndicatorWidthProperty,
        Xceed.Wpf.DataGrid.Views.TableView.FixedColumnCountProperty,
        Xceed.Wpf.DataGrid.Views.TableView.FixedColumnDropMarkPenProperty,
        Xceed.Wpf.DataGrid.Views.TableView.FixedColumnSplitterWidthProperty,
        Xceed.Wpf.DataGrid.Views.TableView.GroupLevelIndicatorWidthProperty,
        Xceed.Wpf.DataGrid.Views.TableView.HorizontalGridLineBrushProperty,
        Xceed.Wpf.DataGrid.Views.TableView.HorizontalGridLineThicknessProperty,
        Xceed.Wpf.DataGrid.Views.TableView.ShowFixedColumnSplitterProperty,
        Xceed.Wpf.DataGrid.Views.TableView.VerticalGridLineBrushProperty,
        Xceed.Wpf.DataGrid.Views.TableView.VerticalGridLineThicknessProperty );

      // UIViewBase
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.UIViewBase ), BrowsableAttribute.No,
        Xceed.Wpf.DataGrid.Views.UIViewBase.AutoFilterDropDownGlyphProperty,
        Xceed.Wpf.DataGrid.Views.UIViewBase.CurrentItemGlyphProperty,
        Xceed.Wpf.DataGrid.Views.UIViewBase.EditingRowGlyphProperty,
        Xceed.Wpf.DataGrid.Views.UIViewBase.InsertionRowGlyphProperty,
        Xceed.Wpf.DataGrid.Views.UIViewBase.ScrollTipContentTemplateProperty,
        Xceed.Wpf.DataGrid.Views.UIViewBase.ScrollTipContentTemplateSelectorProperty,
        Xceed.Wpf.DataGrid.Views.UIViewBase.ValidationErrorGlyphProperty );

      // ViewBase
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.ViewBase ), BrowsableAttribute.Yes,
        Xceed.Wpf.DataGrid.Views.UIViewBase.DropMarkOrientationProperty,
        Xceed.Wpf.DataGrid.Views.UIViewBase.DropMarkPenProperty );

      // Hides the sort, group and filter glyph properties and Theme for ViewBase.
      DesignTimeHelper.SetAttribute( builder, typeof( Xceed.Wpf.DataGrid.Views.ViewBase ), BrowsableAttribute.No,
        Xceed.Wpf.DataGrid.Views.ViewBase.AscendingSortGlyphProperty,
        Xceed.Wpf.DataGrid.Views.ViewBase.AutoFilterGlyphProperty,
        Xceed.Wpf.DataGrid.Views.ViewBase.CollapseGroupGlyphProperty,
        Xceed.Wpf.DataGrid.Views.ViewBase.DescendingSortGlyphProperty,
        Xceed.Wpf.DataGrid.Views.ViewBase.ExpandGroupGlyphProperty,
        Xceed.Wpf.DataGrid.Views.ViewBase.ThemeProperty );
    }

    /// <summary>
    /// Registers DesignTimeSurfaceProvider as a feature of DataGridControl, alongside the
    /// initializer and context menu features.
    /// </summary>
    private static void SetAdorners( AttributeTableBuilder builder )
    {
      // DesignTimeSurfaceProvider related to the DataGridControl
      builder.AddCustomAttributes( typeof( DataGridControl ), new FeatureAttribute( typeof( DesignTimeSurfaceProvider ) ) );
    }

    /// <summary>
    /// Attaches CustomContextMenuProvider, which adds the Configure and About items when a
    /// DataGridControl is selected.
    /// </summary>
    private static void SetContextMenu( AttributeTableBuilder builder )
    {
      builder.AddCustomAttributes( typeof( DataGridControl ), new FeatureAttribute( typeof( CustomContextMenuProvider ) ) );
    }
  }
}
