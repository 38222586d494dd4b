/*
 * Keeps a child DataGridControl in step with a DataGridConfigurationData object taken from the
 * DataContext, so that configuration values reshape the grid's view, theme, header and footer
 * templates and multi-surface configurations. OnContentChanged captures the grid. OnApplyTemplate
 * then runs once both the grid and the data exist: it binds grid and view properties to the data,
 * subscribes to its change notifications and replays every public property once. Incoming changes
 * are routed by reflection, either to an "On<Name>Changed" method chosen by
 * ViewRelatedPropertyAttribute or to a same-named theme property chosen by
 * ThemeRelatedPropertyAttribute. Header and footer rows are shared static DataTemplates inserted
 * into the view's four header and footer collections and found again by reference or by the
 * element type they produce.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.DataGrid.Views;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;
using Xceed.Wpf.DataGrid.Views.Surfaces;
using Xceed.Wpf.DataGrid.VisualStudio.Design.SampleData;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary>
  /// Content may only be a DataGridControl or null. Most methods dereference m_childDataGrid and
  /// its View directly, so they assume a grid has been set.
  /// </summary>
  public class DataGridMarshallerControl : ContentControl
  {
    #region Static Constructor

    /// <summary>
    /// Loads the five templates once from a new DataGridMarshallerResourceDictionary. Every
    /// instance of the control shares the same DataTemplate objects, which is what lets the
    /// CardView removal methods find them by reference equality.
    /// </summary>
    static DataGridMarshallerControl()
    {
      DataGridMarshallerResourceDictionary resources = new DataGridMarshallerResourceDictionary();
      DataGridMarshallerControl.ColumnManagerRowTemplate = ( DataTemplate )resources[ "columnManagerRowTemplate" ];
      DataGridMarshallerControl.GroupByControlTemplate = ( DataTemplate )resources[ "groupByControlTemplate" ];
      DataGridMarshallerControl.HierarchicalGroupByControlTemplate = ( DataTemplate )resources[ "hierarchicalGroupByControlTemplate" ];
      DataGridMarshallerControl.InsertionRowTemplate = ( DataTemplate )resources[ "insertionRowTemplate" ];
      DataGridMarshallerControl.DualHeaderTemplate = ( DataTemplate )resources[ "dualHeaderTemplate" ];
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Must run after OnContentChanged has stored the grid. If either the grid or a
    /// DataGridConfigurationData DataContext is missing, nothing is bound or subscribed.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      m_data = this.DataContext as DataGridConfigurationData;

      if( ( m_data != null ) && ( m_childDataGrid != null ) )
      {
        // Grid bindings come first, including the ViewType binding, which can replace the view.
        // The view bindings are then made against whichever view is current after that.
        this.SetupDirectDataGridBindings();
        this.SetupDataGridViewBindings();

        m_data.PropertyChanged += new PropertyChangedEventHandler( m_data_PropertyChanged );

        // Replays each public property so that instance handlers such as OnThemeTypeChanged and
        // OnInsertionRowLocationChanged receive the initial data values. UpdateViewProperty
        // ignores properties that do not qualify.
        foreach( PropertyInfo property in typeof( DataGridConfigurationData ).GetProperties( BindingFlags.Instance | BindingFlags.Public ) )
        {
          this.UpdateViewProperty( property.Name );
        }

        // Aligns the theme's surface configurations with the current items before list changes
        // start arriving through the ListChanged subscription below.
        this.UpdateSurfaceConfigurations();

        m_data.SurfaceConfigurationItems.ListChanged += new ListChangedEventHandler( SurfaceConfigurationItems_ListChanged );
      }
    }

    /// <summary>
    /// Replaces the grid's items with the sample Northwind collection view, passing true unless the
    /// current view is a CardflowView3D. When the view has any items, the first one is selected.
    /// </summary>
    public void SetItemsSource()
    {
      m_childDataGrid.ItemsSource = DataProvider.GetNorthwindCollectionView( !( m_childDataGrid.View is CardflowView3D ) );
      if( m_childDataGrid.Items.Count > 0 )
      {
        m_childDataGrid.SelectedItem = m_childDataGrid.Items[ 0 ];
      }
    }

    protected override void OnContentChanged( object oldContent, object newContent )
    {
      base.OnContentChanged( oldContent, newContent );

      // Null content is allowed and simply clears m_childDataGrid. Any other non-grid content
      // throws NotSupportedException.
      if( ( newContent != null ) && !( newContent is DataGridControl ) )
      {
        throw new NotSupportedException( "The child must be a DataGridControl." );
      }

      m_childDataGrid = newContent as DataGridControl;

      if( m_childDataGrid == null )
        return;

      // Reapplies locations already held by the dependency properties to the new grid. A value of
      // None needs no template, so it is skipped.
      GridLocation gridLocation = ( GridLocation )this.GetValue( DataGridMarshallerControl.GroupByControlLocationProperty );
      if( gridLocation != GridLocation.None )
      {
        this.UpdateGroupByControlTemplate( gridLocation );
      }

      gridLocation = ( GridLocation )this.GetValue( DataGridMarshallerControl.ColumnManagerRowLocationProperty );
      if( gridLocation != GridLocation.None )
      {
        this.UpdateColumnManagerRowTemplate( gridLocation );
      }
    }

    #endregion

    #region Property Changed Callbacks

    /// <summary>
    /// Change callback for ColumnManagerRowLocationProperty. It only fires when the bound value
    /// actually differs from the previous one.
    /// </summary>
    private static void OnColumnManagerRowLocationChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      ( ( DataGridMarshallerControl )sender ).UpdateColumnManagerRowTemplate( ( GridLocation )e.NewValue );
    }

    /// <summary>
    /// Card views pair the column manager row with the group-by control: when both share a location
    /// they become one DualHeaderTemplate. Example: both at Headers gives Headers = [Dual]. Moving
    /// the column manager row to Footers first turns that Dual back into GroupBy, then inserts
    /// ColumnManagerRowTemplate at Footers[0], because the locations no longer match.
    /// </summary>
    private void UpdateColumnManagerRowTemplate( GridLocation gridLocation )
    {
      if( m_childDataGrid.View is CardView )
      {
        this.CardViewRemoveColumnManagerRow();

        if( ( GridLocation )this.GetValue( DataGridMarshallerControl.GroupByControlLocationProperty ) == gridLocation )
        {
          // At this point any dual header has already become a GroupByControlTemplate. Removing
          // group-by templates here clears it before a single dual header is inserted at the top
          // of the shared location.
          this.CardViewRemoveGroupByControl();
          this.AddDataTemplateInLocation( 0, DataGridMarshallerControl.DualHeaderTemplate, gridLocation );
        }
        else
        {
          this.AddDataTemplateInLocation( 0, DataGridMarshallerControl.ColumnManagerRowTemplate, gridLocation );
        }
      }
      else if( m_childDataGrid.View is CardflowView3D )
      {
        //Do nothing, we don't want to have any visible headers or footers when it's the 3d cardflow
      }
      else
      {
        // Table-style views: RemoveDataTemplate removes at most one ColumnManagerRow template per
        // collection, and does nothing before the control is loaded. The new template is appended
        // at the end of its collection.
        this.RemoveDataTemplate( typeof( ColumnManagerRow ) );

        if( gridLocation != GridLocation.None )
        {
          this.AddDataTemplateInLocation( -1, DataGridMarshallerControl.ColumnManagerRowTemplate, gridLocation );
        }
      }
    }

    private void CardViewRemoveColumnManagerRow()
    {
      this.CardViewRemoveColumnManagerRow( ( ( ViewBase )m_childDataGrid.View ).FixedHeaders );
      this.CardViewRemoveColumnManagerRow( ( ( ViewBase )m_childDataGrid.View ).Headers );
      this.CardViewRemoveColumnManagerRow( ( ( ViewBase )m_childDataGrid.View ).Footers );
      this.CardViewRemoveColumnManagerRow( ( ( ViewBase )m_childDataGrid.View ).FixedFooters );
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift entries still to be visited. A dual header
    /// is replaced in place by the group-by template, keeping its position when only the column
    /// manager row leaves.
    /// </summary>
    private void CardViewRemoveColumnManagerRow( ObservableCollection<DataTemplate> headersFooters )
    {
      for( int i = headersFooters.Count - 1; i >= 0; i-- )
      {
        if( headersFooters[ i ] == DataGridMarshallerControl.ColumnManagerRowTemplate )
        {
          headersFooters.RemoveAt( i );
        }
        else if( headersFooters[ i ] == DataGridMarshallerControl.DualHeaderTemplate )
        {
          headersFooters.RemoveAt( i );
          headersFooters.Insert( i, DataGridMarshallerControl.GroupByControlTemplate );
        }
      }
    }

    /// <summary>
    /// Change callback for GroupByControlLocationProperty. It forwards to
    /// UpdateGroupByControlTemplate, the mirror of UpdateColumnManagerRowTemplate.
    /// </summary>
    private static void OnGroupByControlLocationChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      ( ( DataGridMarshallerControl )sender ).UpdateGroupByControlTemplate( ( GridLocation )e.NewValue );
    }

    private void UpdateGroupByControlTemplate( GridLocation gridLocation )
    {
      if( m_childDataGrid.View is CardView )
      {
        this.CardViewRemoveGroupByControl();

        if( ( GridLocation )this.GetValue( DataGridMarshallerControl.ColumnManagerRowLocationProperty ) == gridLocation )
        {
          // Any dual header has already become a ColumnManagerRowTemplate. Removing column manager
          // rows clears it so that one dual header can represent both.
          this.CardViewRemoveColumnManagerRow();
          this.AddDataTemplateInLocation( 0, DataGridMarshallerControl.DualHeaderTemplate, gridLocation );
        }
        else
        {
          this.AddDataTemplateInLocation( 0, DataGridMarshallerControl.GroupByControlTemplate, gridLocation );
        }
      }
      else if( m_childDataGrid.View is CardflowView3D )
      {
        //Do nothing, we don't want to have any visible headers or footers when it's the 3d cardflow
      }
      else
      {
        // Non-card views use the hierarchical group-by template. It is inserted at index 0, so it
        // sits above every other template in its collection.
        this.RemoveDataTemplate( typeof( HierarchicalGroupByControl ) );

        if( gridLocation != GridLocation.None )
        {
          this.AddDataTemplateInLocation( 0, DataGridMarshallerControl.HierarchicalGroupByControlTemplate, gridLocation );
        }
      }
    }

    private void CardViewRemoveGroupByControl()
    {
      this.CardViewRemoveGroupByControl( ( ( ViewBase )m_childDataGrid.View ).FixedHeaders );
      this.CardViewRemoveGroupByControl( ( ( ViewBase )m_childDataGrid.View ).Headers );
      this.CardViewRemoveGroupByControl( ( ( ViewBase )m_childDataGrid.View ).Footers );
      this.CardViewRemoveGroupByControl( ( ( ViewBase )m_childDataGrid.View ).FixedFooters );
    }

    /// <summary>
    /// Mirror of the column manager removal: group-by templates are dropped, and a dual header
    /// becomes a column manager row at the same index.
    /// </summary>
    private void CardViewRemoveGroupByControl( ObservableCollection<DataTemplate> headersFooters )
    {
      for( int i = headersFooters.Count - 1; i >= 0; i-- )
      {
        if( headersFooters[ i ] == DataGridMarshallerControl.GroupByControlTemplate )
        {
          headersFooters.RemoveAt( i );
        }
        else if( headersFooters[ i ] == DataGridMarshallerControl.DualHeaderTemplate )
        {
          headersFooters.RemoveAt( i );
          headersFooters.Insert( i, DataGridMarshallerControl.ColumnManagerRowTemplate );
        }
      }
    }

    /// <summary>
    /// Found by name and invoked through reflection from UpdateViewProperty with the current
    /// InsertionRowLocation value from the data.
    /// </summary>
    private void OnInsertionRowLocationChanged( object newValue )
    {
      this.UpdateInsertionRowTemplate( ( GridLocation )newValue );
    }

    private void UpdateInsertionRowTemplate( GridLocation gridLocation )
    {
      // Commits any edit in progress before the insertion row template is taken out of its
      // collection.
      if( m_childDataGrid.IsBeingEdited )
      {
        m_childDataGrid.EndEdit();
      }

      // Removes the first InsertionRow template from each collection; a new one is appended unless
      // the location is None.
      this.RemoveDataTemplate( typeof( InsertionRow ) );

      if( gridLocation != GridLocation.None )
      {
        this.AddDataTemplateInLocation( -1, DataGridMarshallerControl.InsertionRowTemplate, gridLocation );
      }
    }

    #region ScrollTip Properties

    private static void OnScrollTipHorizontalAlignmentChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      ( ( DataGridMarshallerControl )sender ).UpdateImplicitScrollTipStyle();
    }

    private static void OnScrollTipVerticalAlignmentChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      ( ( DataGridMarshallerControl )sender ).UpdateImplicitScrollTipStyle();
    }

    /// <summary>
    /// Invoked through reflection from UpdateViewProperty. Null, the default theme type, or a type
    /// that does not derive from Theme all clear the view's Theme. Any other type is instantiated
    /// through its parameterless constructor.
    /// </summary>
    private void OnThemeTypeChanged( object newValue )
    {
      Type themeType = newValue as Type;

      if( ( newValue == null ) || ( newValue == ViewManager.DefaultThemeType ) || !typeof( Theme ).IsAssignableFrom( themeType ) )
      {
        ( ( ViewBase )m_childDataGrid.View ).Theme = null;
      }
      else
      {
        ( ( ViewBase )m_childDataGrid.View ).Theme = ( Theme )Activator.CreateInstance( themeType );

        // A new multi-surface theme starts with its own surface configurations, so they are
        // rebuilt from the data items.
        if( typeof( MultiSurfaceTheme ).IsAssignableFrom( themeType ) )
        {
          this.UpdateSurfaceConfigurations();
        }

        // The fresh theme instance starts without the configured values, so every theme-related
        // property is pushed into it again.
        foreach( PropertyInfo property in typeof( DataGridConfigurationData ).GetProperties( BindingFlags.Instance | BindingFlags.Public ) )
        {
          this.UpdateThemeProperty( property.Name );
        }
      }
    }

    /// <summary>
    /// The property is private and is only given values through the ViewType binding made in
    /// SetupDirectDataGridBindings, which exists only once m_data and the grid are set. A null type
    /// falls back to TableView. Default headers and footers are turned off, so the view's
    /// collections hold only the templates this control adds.
    /// </summary>
    private static void OnViewTypeChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      DataGridMarshallerControl control = ( DataGridMarshallerControl )sender;
      Type viewType = ( e.NewValue == null ) ? typeof( TableView ) : ( Type )e.NewValue;

      DataGridControl dataGrid = control.m_childDataGrid;
      UIViewBase view = ( UIViewBase )Activator.CreateInstance( viewType );
      view.UseDefaultHeadersFooters = false;
      dataGrid.View = view;

      // Bindings made earlier target the previous view object, so view-related properties are
      // bound again on the new one.
      control.SetupDataGridViewBindings();

      if( view is CardflowView3D )
      {
        // Grouping is cleared when switching to the 3D cardflow view.
        if( dataGrid.Items.GroupDescriptions.Count > 0 )
        {
          dataGrid.Items.GroupDescriptions.Clear();
        }
      }
      else
      {
        //Case: View Properties - GroupByControlLocation, ColumnManagerRowLocation.
        if( typeof( CardflowView3D ).IsAssignableFrom( ( Type )e.OldValue ) )
        {
          //When we go back to standard view (tableview, cardview), groupby controls don't automatically appear until the loaded event.
          //So we have to wait for the loaded event and then re-evelate the groups.
          control.Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Loaded, new GenericHandler( control.UpdateGrouping ) );
        }

        // The new view starts with empty header and footer collections, so templates for the
        // configured locations are added again.
        if( control.m_data.GroupByControlLocation != GridLocation.None )
        {
          control.UpdateGroupByControlTemplate( control.m_data.GroupByControlLocation );
        }
        if( control.m_data.ColumnManagerRowLocation != GridLocation.None )
        {
          control.UpdateColumnManagerRowTemplate( control.m_data.ColumnManagerRowLocation );
        }
      }

      // Updates the implicit ScrollTip style held in the grid's resources after the view change.
      control.UpdateImplicitScrollTipStyle();
    }

    /// <summary>
    /// Queued at Loaded priority after leaving the cardflow view. It adds a single grouping by
    /// "SupplierName" rather than restoring whatever grouping existed before.
    /// </summary>
    private void UpdateGrouping()
    {
      m_childDataGrid.Items.GroupDescriptions.Add( new DataGridGroupDescription( "SupplierName" ) );
    }
    #endregion
    #endregion

    #region Private Methods

    /// <summary>
    /// Grid-level settings are bound straight onto the grid. The rest are bound onto this control's
    /// private dependency properties. Of those, only ViewType, ColumnManagerRowLocation,
    /// GroupByControlLocation and the two scroll tip alignments register change callbacks.
    /// </summary>
    private void SetupDirectDataGridBindings()
    {
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.CellEditorDisplayConditionsProperty, this.CreateBinding( "CellEditorDisplayConditions" ) );
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.EditTriggersProperty, this.CreateBinding( "EditTriggers" ) );
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.IsDeleteCommandEnabledProperty, this.CreateBinding( "IsDeleteCommandEnabled" ) );
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.ItemScrollingBehaviorProperty, this.CreateBinding( "ItemScrollingBehavior" ) );
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.NavigationBehaviorProperty, this.CreateBinding( "NavigationBehavior" ) );
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.ReadOnlyProperty, this.CreateBinding( "ReadOnly" ) );
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.SelectionModeProperty, this.CreateBinding( "SelectionMode" ) );
      BindingOperations.SetBinding( m_childDataGrid, DataGridControl.UpdateSourceTriggerProperty, this.CreateBinding( "UpdateSourceTrigger" ) );

      BindingOperations.SetBinding( this, DataGridMarshallerControl.ViewTypeProperty, this.CreateBinding( "ViewType" ) );

      BindingOperations.SetBinding( this, DataGridMarshallerControl.AllowAutoFilterProperty, this.CreateBinding( "AllowAutoFilter" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.AllowColumnReorderProperty, this.CreateBinding( "AllowColumnReorder" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.AllowColumnResizeProperty, this.CreateBinding( "AllowColumnResize" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.AllowGroupingModificationProperty, this.CreateBinding( "AllowGroupingModification" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.AllowGroupSortProperty, this.CreateBinding( "AllowGroupSort" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.AllowSortProperty, this.CreateBinding( "AllowSort" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.ColumnManagerRowLocationProperty, this.CreateBinding( "ColumnManagerRowLocation" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.GroupByControlLocationProperty, this.CreateBinding( "GroupByControlLocation" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.NoGroupContentProperty, this.CreateBinding( "NoGroupContent" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.ScrollTipHorizontalAlignmentProperty, this.CreateBinding( "ScrollTipHorizontalAlignment" ) );
      BindingOperations.SetBinding( this, DataGridMarshallerControl.ScrollTipVerticalAlignmentProperty, this.CreateBinding( "ScrollTipVerticalAlignment" ) );
    }

    /// <summary>
    /// Binds all the fields identified by the ViewRelatedPropertyAttribute to the current view,
    /// using the specified property name, property type, default mode, and default value.
    /// </summary>
    private void SetupDataGridViewBindings()
    {
      // Only the first ViewRelatedPropertyAttribute on each property is read.
      foreach( PropertyInfo property in typeof( DataGridConfigurationData ).GetProperties( BindingFlags.Instance | BindingFlags.Public ) )
      {
        // For each property:
        // 1. Get the list of ViewRelatedPropertyAttribute
        object[] viewPropertyAttributes = property.GetCustomAttributes( typeof( ViewRelatedPropertyAttribute ), true );

        if( viewPropertyAttributes.Length > 0 )
        {
          // If there's any, check if one of them applies to the current view
          ViewRelatedPropertyAttribute viewRelatedPropertyAttribute = ( ViewRelatedPropertyAttribute )viewPropertyAttributes[ 0 ];

          // A null ViewType marks properties handled by UpdateViewProperty instead. A non-null
          // ViewType is bound only when the current view is that type or derives from it.
          if( ( viewRelatedPropertyAttribute.ViewType != null ) && viewRelatedPropertyAttribute.ViewType.IsAssignableFrom( m_childDataGrid.View.GetType() ) )
          {
            // If a relevant one is found, get the FieldInfo (same member as the DependencyProperty), or get it from the base view otherwise
            FieldInfo field = m_childDataGrid.View.GetType().GetField( property.Name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy );

            if( field != null )
            {
              DependencyProperty dependencyProperty = field.GetValue( null ) as DependencyProperty;

              // Create a binding with the Mode parameter, then bind the DependencyProperty to that binding.
              if( dependencyProperty != null )
              {
                // TwoWay attributes let changes made on the view flow back into the configuration
                // data; all others are OneWay.
                BindingOperations.SetBinding( m_childDataGrid.View, dependencyProperty, this.CreateBinding( property.Name, ( viewRelatedPropertyAttribute.TwoWay ) ? BindingMode.TwoWay : BindingMode.OneWay ) );
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets a Binding to the property of the same name as the specified one in the DataContext class
    /// </summary>
    /// <param name="path">The name of the property on the DataContext to bind to</param>
    private Binding CreateBinding( string path )
    {
      return this.CreateBinding( path, BindingMode.OneWay );
    }

    /// <summary>
    /// Gets a Binding to the property of the same name as the specified one in the DataContext class
    /// </summary>
    /// <param name="path">The name of the property on the DataContext to bind to</param>
    /// <param name="bindingMode">The Binding mode (OneWay by default)</param>
    private Binding CreateBinding( string path, BindingMode bindingMode )
    {
      // The source is m_data as it is when the binding is created, not the DataContext. The
      // PropertyChanged trigger makes two-way bindings write back immediately.
      Binding binding = new Binding( path );
      binding.Mode = bindingMode;
      binding.Source = m_data;
      binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

      return binding;
    }

    private void RemoveDataTemplate( Type type )
    {
      // Nothing is removed while the view is missing or the control is not yet loaded.
      if( ( m_childDataGrid.View == null ) || ( !this.IsLoaded ) )
        return;

      this.RemoveDataTemplate( type, ( ( ViewBase )m_childDataGrid.View ).FixedHeaders );
      this.RemoveDataTemplate( type, ( ( ViewBase )m_childDataGrid.View ).Headers );
      this.RemoveDataTemplate( type, ( ( ViewBase )m_childDataGrid.View ).Footers );
      this.RemoveDataTemplate( type, ( ( ViewBase )m_childDataGrid.View ).FixedFooters );
    }

    private void RemoveDataTemplate( Type type, ObservableCollection<DataTemplate> observableCollection )
    {
      // Stops after the first match, so each call removes at most one template per collection.
      for( int i = 0; i < observableCollection.Count; i++ )
      {
        DataTemplate dataTemplate = observableCollection[ i ];
        Type dataTemplateObjectType = null;

        // The element type comes from the root of the template's visual tree when there is one.
        // Otherwise LoadContent instantiates the template's content to inspect its type.
        if( dataTemplate.VisualTree != null )
        {
          dataTemplateObjectType = dataTemplate.VisualTree.Type;
        }
        else
        {
          object content = dataTemplate.LoadContent();
          if( content != null )
          {
            dataTemplateObjectType = content.GetType();
          }
        }

        // IsAssignableFrom also matches element types derived from the requested type.
        if( ( dataTemplateObjectType != null ) && type.IsAssignableFrom( dataTemplateObjectType ) )
        {
          observableCollection.RemoveAt( i );
          return;
        }
      }
    }



    /// <summary>
    /// Maps a location to one of the view's four header and footer collections. None, a null view,
    /// or an unmapped location adds nothing. A negative index appends: with two templates already
    /// in Headers, -1 inserts at index 2.
    /// </summary>
    private void AddDataTemplateInLocation( int insertionIndex, DataTemplate newDataTemplate, GridLocation gridLocation )
    {
      if( gridLocation == GridLocation.None )
        return;

      if( m_childDataGrid.View == null )
        return;

      ObservableCollection<DataTemplate> observableCollection = null;

      if( gridLocation == GridLocation.FixedHeaders )
      {
        observableCollection = ( ( ViewBase )m_childDataGrid.View ).FixedHeaders;
      }
      else if( gridLocation == GridLocation.Headers )
      {
        observableCollection = ( ( ViewBase )m_childDataGrid.View ).Headers;
      }
      else if( gridLocation == GridLocation.Footers )
      {
        observableCollection = ( ( ViewBase )m_childDataGrid.View ).Footers;
      }
      else if( gridLocation == GridLocation.FixedFooters )
      {
        observableCollection = ( ( ViewBase )m_childDataGrid.View ).FixedFooters;
      }

      if( observableCollection != null )
      {
        if( insertionIndex < 0 )
        {
          insertionIndex = observableCollection.Count;
        }

        observableCollection.Insert( insertionIndex, newDataTemplate );
      }
    }

    #region ScrollTip Properties

    /// <summary>
    /// Rebuilds the implicit ScrollTip style from scratch, adding a setter only for alignments that
    /// differ from the defaults. With both values at their defaults the style is empty.
    /// </summary>
    private void UpdateImplicitScrollTipStyle()
    {
      Style scrollTipStyle = new Style( typeof( ScrollTip ) );

      object value = this.GetValue( DataGridMarshallerControl.ScrollTipHorizontalAlignmentProperty );
      if( ( value is HorizontalAlignment ) && !object.Equals( value, FrameworkElement.HorizontalAlignmentProperty.DefaultMetadata.DefaultValue ) )
      {
        scrollTipStyle.Setters.Add( new Setter( FrameworkElement.HorizontalAlignmentProperty, value ) );
      }

      value = this.GetValue( DataGridMarshallerControl.ScrollTipVerticalAlignmentProperty );
      // This compares against the control's own property default, which was registered as
      // FrameworkElement's VerticalAlignment default.
      if( ( value is VerticalAlignment ) && !object.Equals( value, DataGridMarshallerControl.ScrollTipVerticalAlignmentProperty.DefaultMetadata.DefaultValue ) )
      {
        scrollTipStyle.Setters.Add( new Setter( FrameworkElement.VerticalAlignmentProperty, value ) );
      }

      // Remove comes first because ResourceDictionary.Add throws when the key is already present.
      m_childDataGrid.Resources.Remove( typeof( ScrollTip ) );
      m_childDataGrid.Resources.Add( typeof( ScrollTip ), scrollTipStyle );
    }
    #endregion

    #endregion

    #region Data Update Methods

    /// <summary>
    /// Expects propertyName to name a public property of DataGridConfigurationData, because the
    /// reflected property is used without a null check. Returns true when any
    /// ThemeRelatedPropertyAttribute matches both the current view type and theme type, even if a
    /// null value leaves the theme untouched.
    /// </summary>
    private bool UpdateThemeProperty( string propertyName )
    {
      bool modified = false;

      PropertyInfo property = typeof( DataGridConfigurationData ).GetProperty( propertyName );
      object[] themeRelatedPropertyAttributes = property.GetCustomAttributes( typeof( ThemeRelatedPropertyAttribute ), true );

      if( ( themeRelatedPropertyAttributes.Length > 0 ) && ( m_childDataGrid.View != null ) && ( ( ViewBase )m_childDataGrid.View ).Theme != null )
      {
        Type viewType = m_childDataGrid.View.GetType();
        Type themeType = ( ( ViewBase )m_childDataGrid.View ).Theme.GetType();

        for( int i = 0; i < themeRelatedPropertyAttributes.Length; i++ )
        {
          if( ( ( ThemeRelatedPropertyAttribute )themeRelatedPropertyAttributes[ i ] ).ViewType.IsAssignableFrom( viewType ) && ( ( ThemeRelatedPropertyAttribute )themeRelatedPropertyAttributes[ i ] ).ThemeType.IsAssignableFrom( themeType ) )
          {
            object value = property.GetValue( m_data, null );

            if( value != null )
            {
              // Writes the value to the theme property of the same name, looked up on the runtime
              // theme type.
              themeType.GetProperty( propertyName ).SetValue( ( ( ViewBase )m_childDataGrid.View ).Theme, value, null );
            }

            modified = true;
          }
        }
      }

      return modified;
    }

    /// <summary>
    /// Handles only properties whose first ViewRelatedPropertyAttribute has a null ViewType.
    /// Properties tied to a specific view type go through bindings instead. Returns true for a
    /// handled property even when no matching method exists.
    /// </summary>
    private bool UpdateViewProperty( string propertyName )
    {
      bool modified = false;

      PropertyInfo property = typeof( DataGridConfigurationData ).GetProperty( propertyName );
      object[] viewRelatedPropertyAttributes = property.GetCustomAttributes( typeof( ViewRelatedPropertyAttribute ), true );

      if( ( viewRelatedPropertyAttributes.Length > 0 ) && ( ( ( ViewRelatedPropertyAttribute )viewRelatedPropertyAttributes[ 0 ] ).ViewType == null ) )
      {
        // "ThemeType" resolves to OnThemeTypeChanged, for example. The Instance flag excludes the
        // static dependency property callbacks, so only the single-argument instance handlers can
        // match.
        MethodInfo method = typeof( DataGridMarshallerControl ).GetMethod( "On" + propertyName + "Changed",
                                                                          BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic );

        if( method != null )
        {
          method.Invoke( this, new object[] { property.GetValue( m_data, null ) } );
        }

        modified = true;
      }

      return modified;
    }

    private void UpdateSurfaceConfigurations()
    {
      // Only multi-surface views take part. A missing or non-multi-surface theme is replaced by
      // the default theme instance.
      MultiSurfaceViewBase multiSurfaceView = m_childDataGrid.View as MultiSurfaceViewBase;
      bool configurationChanged = false;

      if( multiSurfaceView != null )
      {
        MultiSurfaceTheme theme = multiSurfaceView.Theme as MultiSurfaceTheme;

        if( theme == null )
        {
          theme = SurfaceConfigurationsManager.GetDefaultThemeInstance();
          multiSurfaceView.Theme = theme;
        }

        int i = 0;
        // First pass: compares the surface configuration type of each item with the theme's entry
        // at the same position. Items that map to no type are skipped without advancing i.
        foreach( SurfaceConfigurationItem item in m_data.SurfaceConfigurationItems )
        {
          Type surfaceConfigurationType = SurfaceConfigurationsManager.GetSurfaceConfigurationTypeForItem( item );

          if( surfaceConfigurationType != null )
          {
            if( ( theme.SurfaceConfigurations.Count <= i ) || ( surfaceConfigurationType != theme.SurfaceConfigurations[ i ].GetType() ) )
            {
              configurationChanged = true;
              break;
            }

            i++;
          }
        }

        // Catches extra theme entries. Example: items map to [A, null, B] and the theme holds [A,
        // B, C]; i ends at 2, which differs from the count of 3, so the list is rebuilt.
        if( theme.SurfaceConfigurations.Count != i )
        {
          configurationChanged = true;
        }

        if( configurationChanged )
        {
          // Rebuild: each item with a known type gets a new configuration and its cardflow
          // surfaces, keeping the theme list aligned with the non-null items.
          theme.SurfaceConfigurations.Clear();

          foreach( SurfaceConfigurationItem item in m_data.SurfaceConfigurationItems )
          {
            Type surfaceConfigurationType = SurfaceConfigurationsManager.GetSurfaceConfigurationTypeForItem( item );

            if( surfaceConfigurationType != null )
            {
              SurfaceConfiguration surfaceConfiguration = ( SurfaceConfiguration )Activator.CreateInstance( surfaceConfigurationType );
              CardflowView3D.SetSurfaces( surfaceConfiguration, SurfaceConfigurationsManager.GetCardflowView3DSurfacesForItem( item ) );
              theme.SurfaceConfigurations.Add( surfaceConfiguration );
            }
          }
        }

        // Third pass: i again counts only items with a known type, so it indexes the matching
        // theme entry. The title region values are set, or cleared when null, using the property
        // of the concrete theme.
        i = 0;
        foreach( SurfaceConfigurationItem item in m_data.SurfaceConfigurationItems )
        {
          Type surfaceConfigurationType = SurfaceConfigurationsManager.GetSurfaceConfigurationTypeForItem( item );

          if( surfaceConfigurationType != null )
          {
            if( theme is ElementalBlackTheme )
            {
              if( item.TitleRegionPosition != null )
              {
                // The item's TitleRegionPosition value is cast to the position enum of the current
                // theme family.
                theme.SurfaceConfigurations[ i ].SetValue( ElementalBlackTheme.TitleRegionPositionProperty, ( ElementalTitleRegionPosition )( item.TitleRegionPosition.Value ) );
              }
              else
              {
                theme.SurfaceConfigurations[ i ].ClearValue( ElementalBlackTheme.TitleRegionPositionProperty );
              }
            }
            else if( theme is ElementalBlueTheme )
            {
              if( item.TitleRegionPosition != null )
              {
                theme.SurfaceConfigurations[ i ].SetValue( ElementalBlueTheme.TitleRegionPositionProperty, ( ElementalTitleRegionPosition )( item.TitleRegionPosition.Value ) );
              }
              else
              {
                theme.SurfaceConfigurations[ i ].ClearValue( ElementalBlueTheme.TitleRegionPositionProperty );
              }
            }
            else if( theme is ElementalSilverTheme )
            {
              if( item.TitleRegionPosition != null )
              {
                theme.SurfaceConfigurations[ i ].SetValue( ElementalSilverTheme.TitleRegionPositionProperty, ( ElementalTitleRegionPosition )( item.TitleRegionPosition.Value ) );
              }
              else
              {
                theme.SurfaceConfigurations[ i ].ClearValue( ElementalSilverTheme.TitleRegionPositionProperty );
              }
            }
            else if( theme is ChameleonTheme )
            {
              if( item.TitleRegionOrientation != null )
              {
                theme.SurfaceConfigurations[ i ].SetValue( ChameleonTheme.TitleRegionOrientationProperty, item.TitleRegionOrientation.Value );
              }
              else
              {
                theme.SurfaceConfigurations[ i ].ClearValue( ChameleonTheme.TitleRegionOrientationProperty );
              }

              if( item.TitleRegionPosition != null )
              {
                theme.SurfaceConfigurations[ i ].SetValue( ChameleonTheme.TitleRegionPositionProperty, ( ChameleonTitleRegionPosition )( item.TitleRegionPosition.Value ) );
              }
              else
              {
                theme.SurfaceConfigurations[ i ].ClearValue( ChameleonTheme.TitleRegionPositionProperty );
              }
            }

            i++;
          }
        }

        if( configurationChanged )
        {
          // Items are refreshed only when the configuration list was rebuilt.
          m_childDataGrid.Items.Refresh();
        }
      }
    }
    #endregion

    #region Private Event Handlers

    private void m_data_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Properties that UpdateViewProperty does not handle, including those covered by bindings,
      // are then tried as theme properties.
      if( !this.UpdateViewProperty( e.PropertyName ) )
      {
        this.UpdateThemeProperty( e.PropertyName );
      }
    }

    private void SurfaceConfigurationItems_ListChanged( object sender, ListChangedEventArgs e )
    {
      // Every list change re-runs the full comparison, which rebuilds the configurations only when
      // their types or count no longer match.
      this.UpdateSurfaceConfigurations();
    }
    #endregion

    #region Private Members

    //Dependency Properties
    private static readonly DependencyProperty AllowAutoFilterProperty = DependencyProperty.Register( "AllowAutoFilter", typeof( bool ), typeof( DataGridMarshallerControl ),
                                                                                                      new UIPropertyMetadata( true ) );
    /// <summary>
    /// Like AllowAutoFilterProperty, the Allow* properties default to true and register no change
    /// callback. They exist as targets of the bindings in SetupDirectDataGridBindings.
    /// </summary>
    private static readonly DependencyProperty AllowColumnReorderProperty = DependencyProperty.Register( "AllowColumnReorder", typeof( bool ), typeof( DataGridMarshallerControl ),
                                                                                                         new UIPropertyMetadata( true ) );
    private static readonly DependencyProperty AllowColumnResizeProperty = DependencyProperty.Register( "AllowColumnResize", typeof( bool ), typeof( DataGridMarshallerControl ),
                                                                                                        new UIPropertyMetadata( true ) );
    private static readonly DependencyProperty AllowGroupingModificationProperty = DependencyProperty.Register( "AllowGroupingModification", typeof( bool ), typeof( DataGridMarshallerControl ),
                                                                                                        new UIPropertyMetadata( true ) );
    private static readonly DependencyProperty AllowGroupSortProperty = DependencyProperty.Register( "AllowGroupSort", typeof( bool ), typeof( DataGridMarshallerControl ),
                                                                                                    new UIPropertyMetadata( true ) );
    private static readonly DependencyProperty AllowSortProperty = DependencyProperty.Register( "AllowSort", typeof( bool ), typeof( DataGridMarshallerControl ),
                                                                                                new UIPropertyMetadata( true ) );
    /// <summary>
    /// Both location properties default to None. An initial bound value of None therefore raises no
    /// callback and adds no template.
    /// </summary>
    private static readonly DependencyProperty ColumnManagerRowLocationProperty = DependencyProperty.Register( "ColumnManagerRowLocation", typeof( GridLocation ), typeof( DataGridMarshallerControl ),
                                                                                                              new UIPropertyMetadata( GridLocation.None, new PropertyChangedCallback( OnColumnManagerRowLocationChanged ) ) );
    private static readonly DependencyProperty GroupByControlLocationProperty = DependencyProperty.Register( "GroupByControlLocation", typeof( GridLocation ), typeof( DataGridMarshallerControl ),
                                                                                                             new UIPropertyMetadata( GridLocation.None, new PropertyChangedCallback( OnGroupByControlLocationChanged ) ) );
    private static readonly DependencyProperty NoGroupContentProperty = DependencyProperty.Register( "NoGroupContent", typeof( object ), typeof( DataGridMarshallerControl ),
                                                                                                    new UIPropertyMetadata( null ) );
    /// <summary>
    /// Defaults copy FrameworkElement's alignment defaults, which UpdateImplicitScrollTipStyle
    /// compares against when deciding whether to add setters.
    /// </summary>
    private static readonly DependencyProperty ScrollTipHorizontalAlignmentProperty = DependencyProperty.Register( "ScrollTipHorizontalAlignment", typeof( HorizontalAlignment ), typeof( DataGridMarshallerControl ),
                                                                                                                   new UIPropertyMetadata( FrameworkElement.HorizontalAlignmentProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback( OnScrollTipHorizontalAlignmentChanged ) ) );
    private static readonly DependencyProperty ScrollTipVerticalAlignmentProperty = DependencyProperty.Register( "ScrollTipVerticalAlignment", typeof( VerticalAlignment ), typeof( DataGridMarshallerControl ),
                                                                                                                 new UIPropertyMetadata( FrameworkElement.VerticalAlignmentProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback( OnScrollTipVerticalAlignmentChanged ) ) );
    /// <summary>
    /// Defaults to TableView. OnViewTypeChanged runs only when the bound value differs from this
    /// default, so an initial TableView setting leaves the grid's existing view in place.
    /// </summary>
    private static readonly DependencyProperty ViewTypeProperty = DependencyProperty.Register( "ViewType", typeof( Type ), typeof( DataGridMarshallerControl ),
                                                                                               new UIPropertyMetadata( typeof( TableView ), new PropertyChangedCallback( OnViewTypeChanged ) ) );

    //Member Variables
    private DataGridControl m_childDataGrid;
    /// <summary>
    /// Set in OnApplyTemplate. It is the source of every binding created by CreateBinding.
    /// </summary>
    private DataGridConfigurationData m_data;

    /// <summary>
    /// Shared by every instance and compared by reference in the CardView removal methods.
    /// </summary>
    private static readonly DataTemplate ColumnManagerRowTemplate;
    private static readonly DataTemplate GroupByControlTemplate;
    private static readonly DataTemplate HierarchicalGroupByControlTemplate;
    private static readonly DataTemplate InsertionRowTemplate;
    /// <summary>
    /// Used only in card views, when the column manager row and the group-by control share a
    /// location.
    /// </summary>
    private static readonly DataTemplate DualHeaderTemplate;

    /// <summary>
    /// Parameterless delegate used to queue UpdateGrouping through Dispatcher.BeginInvoke.
    /// </summary>
    private delegate void GenericHandler();
    #endregion
  }
}
