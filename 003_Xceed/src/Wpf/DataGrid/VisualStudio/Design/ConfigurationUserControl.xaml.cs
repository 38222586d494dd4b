/*
 * Provides a designer dialog panel for configuring a data grid's view and columns. The constructor
 * wraps the editing context and grid model item in a DataGridConfigurationData that becomes the
 * DataContext, and the tab set is rebuilt from its ViewType now and whenever that property
 * changes. Column buttons and keys add, remove and reorder items directly in m_data.Columns. OK
 * commits the cached settings and Cancel does not, but both go through InvokeCloseForm, which
 * records the current tab in a static per-grid dictionary and raises RequestFormClose. The next
 * panel opened for the same grid reads that dictionary to reopen the same tab.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Windows.Design.Model;
using Xceed.Wpf.DataGrid.Views;
using Xceed.Wpf.DataGrid.VisualStudio.Design.Properties;
using Microsoft.Windows.Design;
using Xceed.Wpf.DataGrid.Samples.Views3D;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary>
  /// Interaction logic for ConfigurationUserControl.xaml
  /// </summary>
  public partial class ConfigurationUserControl : UserControl
  {
      #region Constructors

      /// <summary>
      /// InitializeComponent has to run first because UpdateTabItems and the tab restore below use
      /// the named tabs and the demo grid. Subscribing to PropertyChanged keeps the visible tabs
      /// matched to ViewType for the life of the panel.
      /// </summary>
      public ConfigurationUserControl( EditingContext editingContext, ModelItem gridModelItem )
      {
          this.InitializeComponent();

          m_data = new DataGridConfigurationData( editingContext, gridModelItem );
          m_data.PropertyChanged += this.m_data_PropertyChanged;
          m_gridModelItem = gridModelItem;

          this.DataContext = m_data;
          this.UpdateTabItems();
          // A saved index is reused only if that tab is visible under the current view type. For
          // example, a saved card flow tab is ignored after the grid has switched to a TableView,
          // and the tab control keeps its default selection.
          if( GridsSelectedTabIndex.ContainsKey( m_gridModelItem ) )
          {
              if( ( ( TabItem )( tabControl.Items[ GridsSelectedTabIndex[ m_gridModelItem ] ] ) ).Visibility == System.Windows.Visibility.Visible )
              {
                  tabControl.SelectedIndex = GridsSelectedTabIndex[ m_gridModelItem ];
              }
          }

          // Work that needs the loaded visual tree, such as the demo grid's items source and the
          // presets combo wiring, is deferred to Loaded.
          this.Loaded += this.ConfigurationUserControl_Loaded;
      }

      #endregion Constructors

      #region Events

      /// <summary>
      /// Raised by InvokeCloseForm from both OK and Cancel, after the selected tab has been
      /// recorded; the host is expected to close the form.
      /// </summary>
      public delegate void RequestFormCloseEventHandler( object sender, EventArgs args );

      public event RequestFormCloseEventHandler RequestFormClose;

      #endregion

      #region Methods

      #region attached properties
      /// <summary>
      /// The attached IsValueUnknown flag defaults to false; these accessors just read and write it
      /// on any DependencyObject.
      /// </summary>
      public static bool GetIsValueUnknown( DependencyObject obj )
      {
          return ( bool )obj.GetValue( IsValueUnknownProperty );
      }

      public static void SetIsValueUnknown( DependencyObject obj, bool value )
      {
          obj.SetValue( IsValueUnknownProperty, value );
      }

      public static readonly DependencyProperty IsValueUnknownProperty = DependencyProperty.RegisterAttached( "IsValueUnknown", typeof( bool ), typeof( ConfigurationUserControl ), new UIPropertyMetadata( false ) );

      #endregion

      /// <summary>
      /// The type checks run in order and the first match wins, so a view type assignable to more
      /// than one of these is handled by the earliest branch. A type that matches none, or a null
      /// ViewType (IsAssignableFrom returns false for null), leaves every tab and the Photo column
      /// as they were. Only the CardflowView3D branch shows the demo grid's Photo column and the
      /// card, camera and surface tabs, and it is also the only branch that hides the
      /// headers/footers and behavior tabs.
      /// </summary>
      private void UpdateTabItems()
      {
          Type viewType = m_data.ViewType;

          if( typeof( TableView ).IsAssignableFrom( viewType ) )
          {
              tableViewTabItem.Visibility = Visibility.Visible;
              cardViewTabItem.Visibility = Visibility.Collapsed;
              cardFlowView3DTabItem.Visibility = Visibility.Collapsed;
              cardSettingsTabItem.Visibility = Visibility.Collapsed;
              cameraSettingsTabItem.Visibility = Visibility.Collapsed;
              surfacesTabItem.Visibility = Visibility.Collapsed;
              headersFootersTabItem.Visibility = Visibility.Visible;
              behaviorTabItem.Visibility = Visibility.Visible;
              demoDataGrid.Columns[ "Photo" ].Visible = false;
          }
          else if( typeof( CompactCardView ).IsAssignableFrom( viewType ) )
          {
              tableViewTabItem.Visibility = Visibility.Collapsed;
              cardViewTabItem.Visibility = Visibility.Visible;
              cardFlowView3DTabItem.Visibility = Visibility.Collapsed;
              cardSettingsTabItem.Visibility = Visibility.Collapsed;
              cameraSettingsTabItem.Visibility = Visibility.Collapsed;
              surfacesTabItem.Visibility = Visibility.Collapsed;
              headersFootersTabItem.Visibility = Visibility.Visible;
              behaviorTabItem.Visibility = Visibility.Visible;
              demoDataGrid.Columns[ "Photo" ].Visible = false;
          }
          else if( typeof( CardView ).IsAssignableFrom( viewType ) )
          {
              tableViewTabItem.Visibility = Visibility.Collapsed;
              cardViewTabItem.Visibility = Visibility.Visible;
              cardFlowView3DTabItem.Visibility = Visibility.Collapsed;
              cardSettingsTabItem.Visibility = Visibility.Collapsed;
              cameraSettingsTabItem.Visibility = Visibility.Collapsed;
              surfacesTabItem.Visibility = Visibility.Collapsed;
              headersFootersTabItem.Visibility = Visibility.Visible;
              behaviorTabItem.Visibility = Visibility.Visible;
              demoDataGrid.Columns[ "Photo" ].Visible = false;
          }
          else if( typeof( CardflowView3D ).IsAssignableFrom( viewType ) )
          {
              tableViewTabItem.Visibility = Visibility.Collapsed;
              cardViewTabItem.Visibility = Visibility.Collapsed;
              cardFlowView3DTabItem.Visibility = Visibility.Visible;
              cardSettingsTabItem.Visibility = Visibility.Visible;
              cameraSettingsTabItem.Visibility = Visibility.Visible;
              surfacesTabItem.Visibility = Visibility.Visible;
              headersFootersTabItem.Visibility = Visibility.Collapsed;
              behaviorTabItem.Visibility = Visibility.Collapsed;
              demoDataGrid.Columns[ "Photo" ].Visible = true;
          }
      }

      private void AddColumn()
      {
          int columnNumber = 0;
          bool exists = true;
          String fieldName = "DataSourceFieldName0";

          //If there are already columns with default names generated by this tool, try finding a new 
          //unique name to avoid conflict (we would like to avoid adding as many columns as necessary to
          //find a unique name, so we generate this loop)
          while( exists )
          {
              // Numbering starts at 1 and rises until no column uses the name. For example, with
              // DataSourceFieldName1 and DataSourceFieldName2 present, the loop ends at 3. A gap
              // is reused, so with only DataSourceFieldName2 present the result is 1.
              columnNumber++;
              exists = false;
              fieldName = "DataSourceFieldName" + columnNumber.ToString();

              foreach( ColumnItem column in m_data.Columns )
              {
                  if( ( string )( column.FieldName ) == fieldName )
                  {
                      exists = true;
                      break;
                  }
              }
          }

          ColumnItem newColumnItem = new ColumnItem();

          // Seeds the new item with a plain Column's default values. Each writable public property
          // declared on ColumnItem is copied from the same-named property of the Column, so every
          // such property must exist on Column, or GetProperty returns null and the call fails.
          Column newColumn = new Column();
          Type columnType = typeof( Column );
          foreach( PropertyInfo propertyInfo in typeof( ColumnItem ).GetProperties( BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly ) )
          {
              if( propertyInfo.CanWrite )
              {
                  propertyInfo.SetValue( newColumnItem, columnType.GetProperty( propertyInfo.Name ).GetValue( newColumn, null ), null );
              }
          }

          // This is the same number the loop settled on, so the field name is unique and the title
          // matches it, e.g. DataSourceFieldName3 and "Column Header 3".
          newColumnItem.FieldName = "DataSourceFieldName" + columnNumber.ToString();
          newColumnItem.Title = "Column Header " + columnNumber.ToString();

          m_data.Columns.Add( newColumnItem );

          // Leaves the new column as the only selected item and the current item, so it is ready
          // to edit right away.
          columnManagerGrid.SelectedItems.Clear();
          columnManagerGrid.SelectedItem = newColumnItem;
          columnManagerGrid.CurrentItem = newColumnItem;
      }

      private void DeleteSelectedColumns()
      {
          // The selection is copied to an array first so that the removal loop does not enumerate
          // a selection that shrinks as its items leave the collection.
          ColumnItem[] selectedColumns = new ColumnItem[ columnManagerGrid.SelectedItems.Count ];
          columnManagerGrid.SelectedItems.CopyTo( selectedColumns, 0 );

          // The index of the first selected row is taken before removal, and afterward the row
          // that slides into that position is selected. For example, with five columns and index 4
          // removed, four remain, the index is clamped to 3 and the last column is selected. When
          // nothing is selected the index stays 0 and the first column is selected if any remain.
          // When every column is removed the index becomes -1 and the selection is cleared.
          int selectedIndex = 0;
          if( selectedColumns.Length > 0 )
          {
              selectedIndex = columnManagerGrid.SelectedIndex;
          }

          foreach( ColumnItem column in selectedColumns )
          {
              m_data.Columns.Remove( column );
          }

          if( selectedIndex >= columnManagerGrid.Items.Count ) { selectedIndex = columnManagerGrid.Items.Count - 1; }

          if( selectedIndex >= 0 )
          {
              object itemToSelect = columnManagerGrid.Items[ selectedIndex ];
              columnManagerGrid.SelectedItem = itemToSelect;
              columnManagerGrid.CurrentItem = itemToSelect;
          }
          else
          {
              columnManagerGrid.SelectedItem = null;
          }

      }

      private void InvokeCloseForm()
      {
          // Storing the tab under this grid's model item lets the next panel for the same grid
          // reopen on it, as the constructor does.
          GridsSelectedTabIndex[ m_gridModelItem ] = this.tabControl.SelectedIndex;

          if( this.RequestFormClose != null )
          {
              this.RequestFormClose( this, EventArgs.Empty );
          }
      }

      #endregion Methods

      #region Event handlers

      /// <summary>
      /// The presets handler is attached only after the selection is cleared, so clearing it here
      /// cannot apply a preset.
      /// </summary>
      private void ConfigurationUserControl_Loaded( object sender, RoutedEventArgs e )
      {
          this.demoDataGridMarshaller.SetItemsSource();
          if( this.columnManagerGrid.Items.Count > 0 )
              this.columnManagerGrid.SelectedItem = this.columnManagerGrid.Items[ 0 ];
          this.PresetsComboBox.SelectedItem = null;
          this.PresetsComboBox.SelectionChanged += this.PresetsComboBox_SelectionChanged;
      }

      private void okButton_Click( object sender, RoutedEventArgs e )
      {
          // The finally block closes the form even if CommitCache throws; the exception still
          // propagates after the close.
          try
          {
              m_data.CommitCache();
          }
          finally
          {
              this.InvokeCloseForm();
          }
      }

      private void cancelButton_Click( object sender, RoutedEventArgs e )
      {
          // Closes without calling CommitCache, so settings cached in m_data are not committed.
          this.InvokeCloseForm();
      }

      private void m_data_PropertyChanged( object sender, PropertyChangedEventArgs e )
      {
          // Only a ViewType change affects which tabs are shown; other property changes are
          // ignored here.
          if( e.PropertyName == "ViewType" )
          {
              this.UpdateTabItems();
          }
      }

      private void additionalFeaturesComboBox_SelectionChanged( object sender, SelectionChangedEventArgs e )
      {
          // Indexes 0 to 7 each open one help topic. Any other index, including -1 when nothing is
          // selected, does nothing.
          switch( this.additionalFeaturesComboBox.SelectedIndex )
          {
              case 0:  // Providing data (DataGridContext)
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Providing_Data.html" );
                  break;
              case 1:  // Custom Cell Editors
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Custom_Cell_Editors.html" );
                  break;
              case 2:  // Validating Data
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Validating_Data.html" );
                  break;
              case 3:  // Reporting -> Printing and Exporting
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Printing_and_Exporting.html" );
                  break;
              case 4:  // Grouping Data
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Grouping_Data.html" );
                  break;
              case 5:  // MasterDetail
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/MasterDetail.html" );
                  break;
              case 6:  // Filtering Data
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Filtering_Data.html" );
                  break;
              case 7:  // Statistical functions
                  EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Statistical_Functions.html" );
                  break;
          }
      }
      #region Help

      /// <summary>
      /// Each help button opens one fixed topic through EnvDTEHelper.ShowHelpTopic.
      /// </summary>
      private void CardFlowView3DHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/CardFlow_View.html" );
      }

      private void CardViewHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Card_Views.html" );
      }

      private void ColumnsHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Column_Class.html" );
      }

      private void EditingDataHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Editing_Data.html" );
      }

      private void HeadersFootersHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Group_Configurations.html" );
      }

      private void SurfacesHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Surface_Configurations.html" );
      }

      private void StylesHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Styles.html" );
      }

      private void TableViewHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Table_View.html" );
      }

      private void ViewThemeHelp_Click( object sender, RoutedEventArgs e )
      {
          EnvDTEHelper.ShowHelpTopic( "ms-help://Xceed.Wpf.DataGrid/Documentation/Views_and_Themes.html" );
      }
      #endregion Help

      /// <summary>
      /// The combo acts like a command list. Applying a preset resets the selection to null, which
      /// raises this handler again and hits the null guard. The same preset can then be picked
      /// again.
      /// </summary>
      private void PresetsComboBox_SelectionChanged( object sender, SelectionChangedEventArgs e )
      {
          if( this.PresetsComboBox.SelectedItem == null )
              return;

          // If the selected value is not a ResourceDictionary, the as cast passes null to
          // ApplyCardflowView3DStyle.
          m_data.ApplyCardflowView3DStyle( this.PresetsComboBox.SelectedValue as ResourceDictionary );
          this.PresetsComboBox.SelectedItem = null;
      }

      private void ExportViewSettings_Clicked( object sender, RoutedEventArgs e )
      {
          var filename = ViewImportExportManager.AskForExportFileName();

          // An empty file name from the export prompt skips the export.
          if( filename.Length > 0 )
          {
              m_data.ExportCardflowView3DStyle( filename );
          }
      }

      private void ImportViewSettings_Clicked( object sender, RoutedEventArgs e )
      {
          var dictionary = ViewImportExportManager.AskForResourceDictionary();

          // A null dictionary from the import prompt leaves the current style untouched.
          if( dictionary != null )
          {
              m_data.ApplyCardflowView3DStyle( dictionary );
          }
      }

      private void AddColumnButton_Click( object sender, RoutedEventArgs e )
      {
          this.AddColumn();
      }

      private void RemoveColumnButton_Click( object sender, RoutedEventArgs e )
      {
          this.DeleteSelectedColumns();
      }

      private void MoveColumnDownButton_Click( object sender, RoutedEventArgs e )
      {
          ColumnItem selectedItem = this.columnManagerGrid.SelectedItem as ColumnItem;
          if( selectedItem != null )
          {
              int selectedIndex = m_data.Columns.IndexOf( selectedItem );
              // The last column cannot move down; only a selected ColumnItem is moved.
              if( selectedIndex < m_data.Columns.Count - 1 )
              {
                  m_data.Columns.Move( selectedIndex, selectedIndex + 1 );
              }
          }
      }

      private void MoveColumnUpButton_Click( object sender, RoutedEventArgs e )
      {
          ColumnItem selectedItem = this.columnManagerGrid.SelectedItem as ColumnItem;
          if( selectedItem != null )
          {
              int selectedIndex = m_data.Columns.IndexOf( selectedItem );
              // The first column cannot move up.
              if( selectedIndex > 0 )
              {
                  m_data.Columns.Move( selectedIndex, selectedIndex - 1 );
              }
          }
      }

      private void columnManagerGrid_KeyDown( object sender, System.Windows.Input.KeyEventArgs e )
      {
          // Insert and Delete give the column grid keyboard equivalents of the add and remove
          // buttons.
          if( e.Key == Key.Insert )
              this.AddColumn();
          else if( e.Key == Key.Delete )
              this.DeleteSelectedColumns();
      }

      /// <summary>
      /// Shared by every instance and keyed by grid model item. Entries are added or overwritten in
      /// InvokeCloseForm and are not removed in this class.
      /// </summary>
      static private Dictionary<ModelItem, int> GridsSelectedTabIndex = new Dictionary<ModelItem, int>();

      private DataGridConfigurationData m_data;
      private ModelItem m_gridModelItem;

      private void IsMainColumn_Checked( object sender, RoutedEventArgs e )
      {
          // Keeps at most one main column: every other column whose IsMainColumn holds a boxed
          // true is cleared. Values that are not bool, such as null, are left alone.
          foreach( ColumnItem column in columnManagerGrid.Items )
          {
              if( column != ( ColumnItem )( columnManagerGrid.SelectedItem ) && column.IsMainColumn is bool && ( bool )( column.IsMainColumn ) == true )
              {
                  column.IsMainColumn = false;
              }
          }
      }
      #endregion Event handlers
  }
}
