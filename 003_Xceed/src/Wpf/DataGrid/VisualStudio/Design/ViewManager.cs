/*
 * Lets a visual designer edit a DataGridControl's View in the design-time model. It reads and
 * writes the ColumnManagerRow and group-by control settings, and it moves those two elements and
 * the InsertionRow among the view's FixedHeaders, Headers, Footers and FixedFooters collections.
 * Non-card views hold each element in its own DataTemplate. CardView puts a Border-wrapped
 * ColumnManagerRow and a GroupByControl together in one DockPanel template. Any change first calls
 * GetViewModelItemWithHeadersFooters(true), which may create the view, rewrite it in property
 * element syntax, or turn off UseDefaultHeadersFooters and add explicit elements.
 * HeadersFootersConfiguration takes a snapshot of the current settings before any element is
 * rebuilt or removed, so the new elements keep them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Microsoft.Windows.Design.Model;
using Xceed.Wpf.DataGrid.Views;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary>
  /// Each instance works on one grid model item. The only state it keeps between calls is the flag
  /// that records whether this instance has already written the view in property element syntax.
  /// </summary>
  public class ViewManager
  {
    /// <summary>
    /// The view type that GetViewModelItem(true) creates when the grid has no UIViewBase-derived
    /// view.
    /// </summary>
    public static readonly Type DefaultDataGridViewType = typeof( Xceed.Wpf.DataGrid.Views.TableView );
    /// <summary>
    /// Refers to the private empty NoTheme class declared at the end of ViewManager.
    /// </summary>
    public static readonly Type DefaultThemeType = typeof( NoTheme );

    /// <summary>
    /// Passed to every ModelFactory.CreateItem call, so each new item belongs to the designer's
    /// editing context.
    /// </summary>
    private Microsoft.Windows.Design.EditingContext m_editingContext;
    /// <summary>
    /// The grid's model item. Its View property is the root of every read and write in this class.
    /// </summary>
    private ModelItem m_gridMI;
    /// <summary>
    /// Set to true only at the end of AssignNewView. After that, IsViewInAttributeSyntax returns
    /// false without looking at the model.
    /// </summary>
    private bool m_viewCreatedWithPropertyElementSyntax;

    public ViewManager( Microsoft.Windows.Design.EditingContext editingContext, ModelItem gridModelItem )
    {
      m_editingContext = editingContext;
      m_gridMI = gridModelItem;
    }

    /// <summary>
    /// Returns the dependency property's default when the view uses default headers/footers or has
    /// no ColumnManagerRow. It returns null when the stored value is not a bool, and otherwise the
    /// stored bool.
    /// </summary>
    public bool? AllowAutoFilter
    {
      get
      {
        var colManagerRowMI = default( ModelItem );
        // Passing false never changes the model. It returns null while the grid has no view or the
        // view still uses default headers/footers.
        var viewMI = this.GetViewModelItemWithHeadersFooters( false );
        if( viewMI != null )
        {
          colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        }

        if( colManagerRowMI != null )
        {
          var o = colManagerRowMI.Properties[ ColumnManagerRow.AllowAutoFilterProperty ].Value.GetCurrentValue();
          // A value that is set but is not a bool, such as a binding, is reported as null, so the
          // cast below cannot throw.
          if( ( o != null ) && ( !( o is bool ) ) )
          {
            o = null;
          }
          return ( bool? )o;
        }
        else
        {
          // Nothing explicit can be read, so the value the ColumnManagerRow would have by default
          // is reported.
          return ( bool )ColumnManagerRow.AllowAutoFilterProperty.DefaultMetadata.DefaultValue;
        }
      }
      set
      {
        // Passing true may create a view, rewrite it in property element syntax, or add explicit
        // default headers, each inside its own editing scope.
        var viewMI = this.GetViewModelItemWithHeadersFooters( true );
        // The row can be missing if its location was set to None. In that case the value is
        // dropped.
        var colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        if( colManagerRowMI != null )
        {
          // A null value is written as false, because GetValueOrDefault turns null into false.
          colManagerRowMI.Properties[ ColumnManagerRow.AllowAutoFilterProperty ].SetValue( value.GetValueOrDefault() );
        }
      }
    }

    /// <summary>
    /// Follows the same read and write rules as AllowAutoFilter, using the column reorder property
    /// of the ColumnManagerRow.
    /// </summary>
    public bool? AllowColumnReorder
    {
      get
      {
        var colManagerRowMI = default( ModelItem );
        var viewMI = this.GetViewModelItemWithHeadersFooters( false );
        if( viewMI != null )
        {
          colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        }

        if( colManagerRowMI != null )
        {
          var o = colManagerRowMI.Properties[ ColumnManagerRow.AllowColumnReorderProperty ].Value.GetCurrentValue();
          if( ( o != null ) && ( !( o is bool ) ) )
          {
            o = null;
          }
          return ( bool? )o;
        }
        else
        {
          return ( bool )ColumnManagerRow.AllowColumnReorderProperty.DefaultMetadata.DefaultValue;
        }
      }
      set
      {
        var viewMI = this.GetViewModelItemWithHeadersFooters( true );
        var colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        if( colManagerRowMI != null )
        {
          colManagerRowMI.Properties[ ColumnManagerRow.AllowColumnReorderProperty ].SetValue( value.GetValueOrDefault() );
        }
      }
    }

    /// <summary>
    /// Follows the same read and write rules as AllowAutoFilter, using the column resize property.
    /// </summary>
    public bool? AllowColumnResize
    {
      get
      {
        ModelItem colManagerRowMI = default( ModelItem );
        var viewMI = this.GetViewModelItemWithHeadersFooters( false );
        if( viewMI != null )
        {
          colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        }

        if( colManagerRowMI != null )
        {
          object o = colManagerRowMI.Properties[ ColumnManagerRow.AllowColumnResizeProperty ].Value.GetCurrentValue();
          if( ( o != null ) && ( !( o is bool ) ) )
          {
            o = null;
          }
          return ( bool? )o;
        }
        else
        {
          return ( bool )ColumnManagerRow.AllowColumnResizeProperty.DefaultMetadata.DefaultValue;
        }
      }
      set
      {
        var viewMI = this.GetViewModelItemWithHeadersFooters( true );
        var colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        if( colManagerRowMI != null )
        {
          colManagerRowMI.Properties[ ColumnManagerRow.AllowColumnResizeProperty ].SetValue( value.GetValueOrDefault() );
        }
      }
    }

    /// <summary>
    /// Follows the same read and write rules as AllowAutoFilter, using the sort property of the
    /// ColumnManagerRow.
    /// </summary>
    public bool? AllowSort
    {
      get
      {
        var colManagerRowMI = default( ModelItem );
        var viewMI = this.GetViewModelItemWithHeadersFooters( false );
        if( viewMI != null )
        {
          colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        }

        if( colManagerRowMI != null )
        {
          var o = colManagerRowMI.Properties[ ColumnManagerRow.AllowSortProperty ].Value.GetCurrentValue();
          if( ( o != null ) && ( !( o is bool ) ) )
          {
            o = null;
          }
          return ( bool? )o;
        }
        else
        {
          return ( bool )ColumnManagerRow.AllowSortProperty.DefaultMetadata.DefaultValue;
        }
      }
      set
      {
        var viewMI = this.GetViewModelItemWithHeadersFooters( true );
        var colManagerRowMI = ViewManager.ExtractColumnManagerRowModelItem( viewMI );
        if( colManagerRowMI != null )
        {
          colManagerRowMI.Properties[ ColumnManagerRow.AllowSortProperty ].SetValue( value.GetValueOrDefault() );
        }
      }
    }

    /// <summary>
    /// Returns true whenever a group-by item exists in explicit headers/footers. The out value is
    /// the stored bool, or null when the stored value is not a bool. It returns false and null
    /// while default headers/footers are in use.
    /// </summary>
    public bool GetAllowGroupingModification( out bool? allowGroupingModification )
    {
      var foundMI = false;
      var groupByControlMI = default( ModelItem );
      var viewMI = this.GetViewModelItemWithHeadersFooters( false );
      allowGroupingModification = default( bool? );
      if( viewMI != null )
      {
        groupByControlMI = ViewManager.ExtractGroupByControlModelItem( viewMI );
        if( groupByControlMI != null )
        {
          var o = groupByControlMI.Properties[ GroupByControl.AllowGroupingModificationProperty ].Value.GetCurrentValue();
          if( o is bool )
          {
            allowGroupingModification = ( bool? )o;
          }
          // Finding the item is reported apart from the value, so HeadersFootersConfiguration can
          // tell "no group-by control" from "value not a bool".
          foundMI = true;
        }
      }
      return foundMI;
    }
    public void SetAllowGroupingModification( bool allowGroupingModification )
    {
      // Forces explicit headers/footers first, so a group-by item normally exists unless its
      // location was set to None.
      var viewMI = this.GetViewModelItemWithHeadersFooters( true );
      var groupByControlMI = ViewManager.ExtractGroupByControlModelItem( viewMI );
      if( groupByControlMI != null )
      {
        groupByControlMI.Properties[ GroupByControl.AllowGroupingModificationProperty ].SetValue( allowGroupingModification );
      }
    }

    /// <summary>
    /// Follows the same return rules as GetAllowGroupingModification for the sort flag read from
    /// the group-by item.
    /// </summary>
    public bool GetAllowGroupSort( out bool? allowGroupSort )
    {
      var foundMI = false;
      var groupByControlMI = default( ModelItem );
      var viewMI = this.GetViewModelItemWithHeadersFooters( false );
      allowGroupSort = default( bool? );
      if( viewMI != null )
      {
        groupByControlMI = ViewManager.ExtractGroupByControlModelItem( viewMI );
        if( groupByControlMI != null )
        {
          var o = groupByControlMI.Properties[ ColumnManagerRow.AllowSortProperty ].Value.GetCurrentValue();
          if( o is bool )
          {
            allowGroupSort = ( bool? )o;
          }
          foundMI = true;
        }
      }
      return foundMI;
    }
    /// <summary>
    /// Writes the sort flag to the group-by item found after making headers/footers explicit.
    /// Nothing happens if there is no such item.
    /// </summary>
    public void SetAllowGroupSort( bool allowGroupSort )
    {
      var viewMI = this.GetViewModelItemWithHeadersFooters( true );
      var groupByControlMI = ViewManager.ExtractGroupByControlModelItem( viewMI );
      if( groupByControlMI != null )
      {
        groupByControlMI.Properties[ ColumnManagerRow.AllowSortProperty ].SetValue( allowGroupSort );
      }
    }

    /// <summary>
    /// Uses ref so the caller's value is kept when nothing is found. The return value says whether
    /// a group-by item exists, even when its type matches neither branch.
    /// </summary>
    public bool GetNoGroupContent( ref object noGroupContent )
    {
      var foundMI = false;
      var viewMI = this.GetViewModelItemWithHeadersFooters( false );
      if( viewMI != null )
      {
        var groupByControlMI = ViewManager.ExtractGroupByControlModelItem( viewMI );
        if( groupByControlMI != null )
        {
          // Card views hold a GroupByControl and other views a HierarchicalGroupByControl. Each
          // type has its own NoGroupContent property, so the item type picks which one is read.
          if( typeof( GroupByControl ).IsAssignableFrom( groupByControlMI.ItemType ) )
          {
            noGroupContent = groupByControlMI.Properties[ GroupByControl.NoGroupContentProperty ].Value.GetCurrentValue();
          }
          else if( typeof( HierarchicalGroupByControl ).IsAssignableFrom( groupByControlMI.ItemType ) )
          {
            noGroupContent = groupByControlMI.Properties[ HierarchicalGroupByControl.NoGroupContentProperty ].Value.GetCurrentValue();
          }
          foundMI = true;
        }
      }
      return foundMI;
    }
    public void SetNoGroupContent( object noGroupContent )
    {
      // Creates explicit headers/footers if needed before looking up the group-by item that
      // receives the content.
      var viewMI = this.GetViewModelItemWithHeadersFooters( true );
      var groupByControlMI = ViewManager.ExtractGroupByControlModelItem( viewMI );
      if( groupByControlMI != null )
      {
        groupByControlMI.Properties[ GroupByControl.NoGroupContentProperty ].SetValue( noGroupContent );
      }
    }

    /// <summary>
    /// A View value that does not derive from UIViewBase is treated as no view. With
    /// createIfNeeded, a missing view is created with the default type, and a view still in
    /// attribute syntax is replaced by a new one of the same type.
    /// </summary>
    public ModelItem GetViewModelItem( bool createIfNeeded )
    {
      var viewMI = m_gridMI.Properties[ DataGridControl.ViewProperty ].Value;
      // The filter lets later code index the headers/footers collections, which only views of this
      // family expose.
      if( ( viewMI != null ) && !( typeof( Xceed.Wpf.DataGrid.Views.UIViewBase ).IsAssignableFrom( viewMI.ItemType ) ) )
      {
        viewMI = null;
      }

      if( createIfNeeded )
      {
        if( viewMI == null )
        {
          // AssignNewView also sets m_viewCreatedWithPropertyElementSyntax, so later calls skip
          // the attribute-syntax test.
          viewMI = AssignNewView( DefaultDataGridViewType );
        }
        else if( IsViewInAttributeSyntax() )
        {
          //We have to define the View using property element Syntax because we need to know what the View contains.
          viewMI = AssignNewView( viewMI.ItemType );
        }
      }
      return viewMI;
    }

    /// <summary>
    /// Replaces the grid's view with a new item of viewType. Throws for null or for types not
    /// derived from UIViewBase. Header and footer items move to the new view. If the old view had
    /// explicit headers/footers, its ColumnManagerRow and group-by control are rebuilt in the
    /// layout of the new view type at their old positions.
    /// </summary>
    public ModelItem AssignNewView( Type viewType )
    {
      if( viewType == null )
      {
        throw new ArgumentNullException( "viewType" );
      }

      if( !( typeof( Xceed.Wpf.DataGrid.Views.UIViewBase ).IsAssignableFrom( viewType ) ) )
      {
        throw new ArgumentException( "The view must derive from UIViewBase.", "viewType" );
      }

      var viewMI = default( ModelItem );

      // Must be built before anything is cleared or replaced. Its constructor reads the current
      // view, and later reads would only see defaults.
      HeadersFootersConfiguration configToApply = new HeadersFootersConfiguration( this );

      // The clear is committed in its own scope. The GetViewModelItem call below then sees no old
      // view, so nothing is copied over in this case.
      if( IsViewInAttributeSyntax() )
      {
        //This is a Grid.View
        using( ModelEditingScope editingScope = m_gridMI.BeginEdit( "Remove attribute syntax view assignation" ) )
        {
          m_gridMI.Properties[ DataGridControl.ViewProperty ].ClearValue();
          editingScope.Complete();
        }
      }

      using( ModelEditingScope editingScope = m_gridMI.BeginEdit( "Create a new View" ) )
      {
        var oldViewMI = this.GetViewModelItem( false );
        var oldFixedHeadersItems = new List<ModelItem>();
        var oldHeadersItems = new List<ModelItem>();
        var oldFootersItems = new List<ModelItem>();
        var oldFixedFootersItems = new List<ModelItem>();
        // Index -1 with location None means "not found". They keep these values unless the old
        // view has explicit headers/footers, in which case the loops below skip nothing and
        // rebuild nothing.
        var oldColumnManagerRowLocation = GridLocation.None;
        var oldGroupByControlLocation = GridLocation.None;
        int oldColumnManagerRowIndex = -1;
        int oldGroupByControlIndex = -1;
        if( oldViewMI != null )
        {
          oldFixedHeadersItems.AddRange( oldViewMI.Properties[ ViewBase.FixedHeadersProperty ].Collection );
          oldHeadersItems.AddRange( oldViewMI.Properties[ ViewBase.HeadersProperty ].Collection );
          oldFootersItems.AddRange( oldViewMI.Properties[ ViewBase.FootersProperty ].Collection );
          oldFixedFootersItems.AddRange( oldViewMI.Properties[ ViewBase.FixedFootersProperty ].Collection );
          // Positions are only looked up when the old view explicitly turned off default
          // headers/footers. Only then do its elements exist in the collections.
          if( ( configToApply.IsUseDefaultHeadersFootersSet ) && ( configToApply.UseDefaultHeadersFooters == false ) )
          {
            ViewManager.GetStandardHeadersFootersInfo( oldViewMI, ref oldColumnManagerRowIndex, ref oldColumnManagerRowLocation,
                                                                  ref oldGroupByControlIndex, ref oldGroupByControlLocation );
          }
        }

        // SetValue returns the model item that was stored, so later edits act on the view that now
        // belongs to the grid.
        viewMI = m_gridMI.Properties[ DataGridControl.ViewProperty ].SetValue( ModelFactory.CreateItem( m_editingContext, viewType ) );
        // The old view's UseDefaultHeadersFooters is copied only if it was set locally, so an
        // unset value stays unset.
        if( configToApply.IsUseDefaultHeadersFootersSet )
        {
          viewMI.Properties[ ViewBase.UseDefaultHeadersFootersProperty ].SetValue( configToApply.UseDefaultHeadersFooters );
        }

        // Copies every old item except the slot holding the ColumnManagerRow or group-by control.
        // For a card view both can be the same dual-header template. Those slots are rebuilt below
        // in the form the new view type needs.
        for( var i = 0; i < oldFixedHeadersItems.Count; i++ )
        {
          if( ( ( oldColumnManagerRowIndex != i ) || ( oldColumnManagerRowLocation != GridLocation.FixedHeaders ) ) &&
              ( ( oldGroupByControlIndex != i ) || ( oldGroupByControlLocation != GridLocation.FixedHeaders ) ) )
          {
            viewMI.Properties[ ViewBase.FixedHeadersProperty ].Collection.Add( oldFixedHeadersItems[ i ] );
          }
        }
        for( var i = 0; i < oldHeadersItems.Count; i++ )
        {
          if( ( ( oldColumnManagerRowIndex != i ) || ( oldColumnManagerRowLocation != GridLocation.Headers ) ) &&
              ( ( oldGroupByControlIndex != i ) || ( oldGroupByControlLocation != GridLocation.Headers ) ) )
          {
            viewMI.Properties[ ViewBase.HeadersProperty ].Collection.Add( oldHeadersItems[ i ] );
          }
        }
        for( var i = 0; i < oldFootersItems.Count; i++ )
        {
          if( ( ( oldColumnManagerRowIndex != i ) || ( oldColumnManagerRowLocation != GridLocation.Footers ) ) &&
              ( ( oldGroupByControlIndex != i ) || ( oldGroupByControlLocation != GridLocation.Footers ) ) )
          {
            viewMI.Properties[ ViewBase.FootersProperty ].Collection.Add( oldFootersItems[ i ] );
          }
        }
        for( var i = 0; i < oldFixedFootersItems.Count; i++ )
        {
          if( ( ( oldColumnManagerRowIndex != i ) || ( oldColumnManagerRowLocation != GridLocation.FixedFooters ) ) &&
              ( ( oldGroupByControlIndex != i ) || ( oldGroupByControlLocation != GridLocation.FixedFooters ) ) )
          {
            viewMI.Properties[ ViewBase.FixedFootersProperty ].Collection.Add( oldFixedFootersItems[ i ] );
          }
        }

        // A card view holds both elements in one DockPanel template. Both go into one dual header
        // when they shared a collection, and each gets its own otherwise.
        if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
        {
          if( oldGroupByControlLocation == oldColumnManagerRowLocation )
          {
            if( oldGroupByControlLocation != GridLocation.None )
            {
              // When both came from the same collection, the lower index is used. For a card
              // source both indices point at the same template. For a table source with the
              // group-by control at 0 and the row at 1, the dual header goes in at 0.
              ViewManager.GetCollectionModelProperty( viewMI, oldGroupByControlLocation ).Collection.Insert(
                Math.Min( oldColumnManagerRowIndex, oldGroupByControlIndex ), this.CreateCardViewDualHeader( true, true, configToApply ) );
            }
          }
          else
          {
            if( oldColumnManagerRowLocation != GridLocation.None )
            {
              ViewManager.GetCollectionModelProperty( viewMI, oldColumnManagerRowLocation ).Collection.Insert( oldColumnManagerRowIndex,
                                                                                                               this.CreateCardViewDualHeader( false, true, configToApply ) );
            }
            if( oldGroupByControlLocation != GridLocation.None )
            {
              ViewManager.GetCollectionModelProperty( viewMI, oldGroupByControlLocation ).Collection.Insert( oldGroupByControlIndex,
                                                                                                            this.CreateCardViewDualHeader( true, false, configToApply ) );
            }
          }
        }
        else
        {
          // Inserting in ascending index order puts each element back at its old position. For
          // example, old Headers [GroupBy, Row, X] are copied as [X]; the group-by goes in at 0
          // giving [GroupBy, X], then the row at 1 giving [GroupBy, Row, X]. With equal indices
          // from a card source, the row goes in first and the group-by control in front of it.
          if( ( oldGroupByControlLocation != GridLocation.None ) && ( oldGroupByControlIndex < oldColumnManagerRowIndex ) )
          {
            ViewManager.GetCollectionModelProperty( viewMI, oldGroupByControlLocation ).Collection.Insert( oldGroupByControlIndex,
                                                                                                          this.CreateTableViewGroupByControlTemplate( configToApply ) );
          }
          if( oldColumnManagerRowLocation != GridLocation.None )
          {
            // Non-card views expect each header element wrapped in its own DataTemplate whose
            // content is the element.
            ModelItem dataTemplate = ModelFactory.CreateItem( m_editingContext, typeof( DataTemplate ) );
            dataTemplate.Content.SetValue( this.CreateGenericColumnManagerRow( configToApply ) );
            ViewManager.GetCollectionModelProperty( viewMI, oldColumnManagerRowLocation ).Collection.Insert( oldColumnManagerRowIndex, dataTemplate );
          }
          if( ( oldGroupByControlLocation != GridLocation.None ) && ( oldGroupByControlIndex >= oldColumnManagerRowIndex ) )
          {
            ViewManager.GetCollectionModelProperty( viewMI, oldGroupByControlLocation ).Collection.Insert( oldGroupByControlIndex,
                                                                                                          this.CreateTableViewGroupByControlTemplate( configToApply ) );
          }
        }

        // From now on the view is known to be in property element syntax, so
        // IsViewInAttributeSyntax can answer without looking at the model.
        m_viewCreatedWithPropertyElementSyntax = true;

        editingScope.Complete();
      }

      return viewMI;
    }

    /// <summary>
    /// Returns FixedHeaders while the view uses default headers/footers or does not exist.
    /// Otherwise it returns where the row actually is, which is None when it has been removed.
    /// </summary>
    public GridLocation GetColumnManagerRowLocation()
    {
      var location = GridLocation.FixedHeaders;
      var viewMI = this.GetViewModelItemWithHeadersFooters( false );
      if( viewMI != null )
      {
        if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
        {
          location = this.GetCardViewColumnManagerRowLocation( viewMI );
        }
        else
        {
          location = ViewManager.GetElementLocation( viewMI, typeof( ColumnManagerRow ) );
        }
      }
      return location;
    }
    /// <summary>
    /// Card views move the row inside the dual-header DockPanels. Other views remove its
    /// DataTemplate from the current collection and insert a new one in the target collection. A
    /// value of None maps to no collection, so the row is only removed.
    /// </summary>
    public void SetColumnManagerRowLocation( GridLocation value )
    {
      var viewMI = this.GetViewModelItemWithHeadersFooters( true );
      // Groups the removal and the insertion into one named edit on the view.
      using( ModelEditingScope editingScope = viewMI.BeginEdit( "Change ColumnManagerRow location" ) )
      {
        if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
        {
          this.SetCardViewColumnManagerRowLocation( viewMI, value );
        }
        else
        {
          ModelProperty locationMP = GetCollectionModelProperty( viewMI, this.GetColumnManagerRowLocation() );
          // The snapshot is taken before the row is removed. Once the row is gone, the getters
          // fall back to defaults and the row's flags would be lost.
          var configToApply = new HeadersFootersConfiguration( this );
          if( locationMP != null )
          {
            RemoveElementFromLocation( typeof( ColumnManagerRow ), locationMP );
          }
          locationMP = GetCollectionModelProperty( viewMI, value );
          if( locationMP != null )
          {
            // The new row goes just after the last group-by template in the target collection, or
            // at 0 if there is none. For example, [GroupBy, InsertionRow] gives index 1, which
            // yields [GroupBy, Row, InsertionRow].
            int index = 0;
            for( int i = 0; i < locationMP.Collection.Count; i++ )
            {
              ModelItem tryMI = locationMP.Collection[ i ];
              if( ( typeof( DataTemplate ).IsAssignableFrom( tryMI.ItemType ) ) && ( tryMI.Content.Value != null ) &&
                  ( typeof( HierarchicalGroupByControl ).IsAssignableFrom( tryMI.Content.Value.ItemType ) ) )
              {
                index = i + 1;
              }
            }
            ModelItem dataTemplate = ModelFactory.CreateItem( m_editingContext, typeof( DataTemplate ) );
            dataTemplate.Content.SetValue( this.CreateGenericColumnManagerRow( configToApply ) );
            locationMP.Collection.Insert( index, dataTemplate );
          }
        }

        editingScope.Complete();
      }
    }

    /// <summary>
    /// Returns FixedHeaders when no explicit headers/footers exist. Non-card views search for a
    /// HierarchicalGroupByControl, and card views for a dual header holding a GroupByControl.
    /// </summary>
    public GridLocation GetGroupByControlLocation()
    {
      var location = GridLocation.FixedHeaders;
      var viewMI = this.GetViewModelItemWithHeadersFooters( false );
      if( viewMI != null )
      {
        if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
        {
          location = this.GetCardViewGroupByControlLocation( viewMI );
        }
        else
        {
          location = GetElementLocation( viewMI, typeof( HierarchicalGroupByControl ) );
        }
      }
      return location;
    }
    /// <summary>
    /// Follows the same plan as SetColumnManagerRowLocation. The configuration snapshot is again
    /// taken before the old group-by control is removed.
    /// </summary>
    public void SetGroupByControlLocation( GridLocation value )
    {
      var viewMI = this.GetViewModelItemWithHeadersFooters( true );
      using( ModelEditingScope editingScope = viewMI.BeginEdit( "Change Group by Box location" ) )
      {
        if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
        {
          this.SetCardViewGroupByControlLocation( viewMI, value );
        }
        else
        {
          ModelProperty locationMP = GetCollectionModelProperty( viewMI, this.GetGroupByControlLocation() );
          var configToApply = new HeadersFootersConfiguration( this );
          if( locationMP != null )
          {
            RemoveElementFromLocation( typeof( HierarchicalGroupByControl ), locationMP );
          }
          locationMP = GetCollectionModelProperty( viewMI, value );
          if( locationMP != null )
          {
            ModelItem dataTemplate = this.CreateTableViewGroupByControlTemplate( configToApply );
            // The group-by template is always put at the top of the target collection.
            locationMP.Collection.Insert( 0, dataTemplate );
          }
        }

        editingScope.Complete();
      }
    }

    /// <summary>
    /// Returns None while default headers/footers are in use, unlike the other two elements, which
    /// report FixedHeaders in that case.
    /// </summary>
    public GridLocation GetInsertionRowLocation()
    {
      GridLocation location = GridLocation.None;
      var viewMI = this.GetViewModelItemWithHeadersFooters( false );
      if( viewMI != null )
      {
        location = GetElementLocation( viewMI, typeof( InsertionRow ) );
      }
      return location;
    }
    /// <summary>
    /// Moves the InsertionRow template from its current collection to the end of the target
    /// collection. None only removes it. The new row gets no copied settings.
    /// </summary>
    public void SetInsertionRowLocation( GridLocation value )
    {
      var viewMI = this.GetViewModelItemWithHeadersFooters( true );
      using( ModelEditingScope editingScope = viewMI.BeginEdit( "Change InsertionRow location" ) )
      {
        ModelProperty locationMP = GetCollectionModelProperty( viewMI, this.GetInsertionRowLocation() );
        if( locationMP != null )
        {
          RemoveElementFromLocation( typeof( InsertionRow ), locationMP );
        }
        locationMP = GetCollectionModelProperty( viewMI, value );
        if( locationMP != null )
        {
          ModelItem dataTemplate = ModelFactory.CreateItem( m_editingContext, typeof( DataTemplate ) );
          dataTemplate.Content.SetValue( ModelFactory.CreateItem( m_editingContext, typeof( InsertionRow ) ) );
          locationMP.Collection.Add( dataTemplate );
        }
        editingScope.Complete();
      }
    }

    /// <summary>
    /// Returns the view only when it has explicit headers/footers. With createIfNeeded it turns a
    /// default-layout view into an explicit one. It does this by setting UseDefaultHeadersFooters
    /// to false and adding a ColumnManagerRow and group-by control, so the later lookups find real
    /// items to edit.
    /// </summary>
    private ModelItem GetViewModelItemWithHeadersFooters( bool createIfNeeded )
    {
      ModelItem viewMI = this.GetViewModelItem( false );
      // Worked out from the view as it stood before any creation. A view that has to be created
      // counts as default, so it always receives explicit headers.
      bool isDefault = ( viewMI == null ) || ( ( bool )viewMI.Properties[ ViewBase.UseDefaultHeadersFootersProperty ].Value.GetCurrentValue() );

      if( createIfNeeded )
      {
        // An existing view in property element syntax is kept as it is. Otherwise
        // GetViewModelItem(true) creates it or rewrites it.
        if( ( viewMI == null ) || this.IsViewInAttributeSyntax() )
        {
          viewMI = this.GetViewModelItem( true ); //We need the viewMI in any of those circumstances.
        }
        if( isDefault )
        {
          // Built while the view is still default, so its getters return dependency-property
          // defaults and the group-by values stay unset.
          HeadersFootersConfiguration configToApply = new HeadersFootersConfiguration( this );
          using( ModelEditingScope editingScope = viewMI.BeginEdit( "Create default Headers/Footers content" ) )
          {
            viewMI.Properties[ ViewBase.UseDefaultHeadersFootersProperty ].SetValue( false );
            if( typeof( Xceed.Wpf.DataGrid.Views.TableView ).IsAssignableFrom( viewMI.ItemType ) )
            {
              ModelItem dataTemplate = ModelFactory.CreateItem( m_editingContext, typeof( DataTemplate ) );
              dataTemplate.Content.SetValue( this.CreateGenericColumnManagerRow( configToApply ) );
              // Both templates are inserted at index 0, so the group-by template, inserted second,
              // ends up first: [GroupBy, Row, ...existing items].
              viewMI.Properties[ ViewBase.FixedHeadersProperty ].Collection.Insert( 0, dataTemplate );
              dataTemplate = this.CreateTableViewGroupByControlTemplate( configToApply );
              viewMI.Properties[ ViewBase.FixedHeadersProperty ].Collection.Insert( 0, dataTemplate );
            }
            else if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
            {
              // A card view gets a single DockPanel template holding both elements.
              viewMI.Properties[ ViewBase.FixedHeadersProperty ].Collection.Insert( 0,
                this.CreateCardViewDualHeader( true, true, configToApply ) );
            }

            editingScope.Complete();
          }
        }
      }
      else
      {
        // A default-layout view has no editable elements, so callers receive null as if there were
        // no view.
        if( isDefault )
        {
          viewMI = null;
        }
      }

      return viewMI;
    }

    /// <summary>
    /// Returns true when a view value exists but holds no collection items and no locally set
    /// non-dictionary property. Such a view carries no content to inspect, so GetViewModelItem
    /// rewrites it in property element syntax before editing.
    /// </summary>
    private bool IsViewInAttributeSyntax()
    {
      if( m_viewCreatedWithPropertyElementSyntax )
      {
        return false;
      }

      var result = false;

      var viewMI = m_gridMI.Properties[ DataGridControl.ViewProperty ].Value;
      if( viewMI != null )
      {
        result = true;
        // One non-empty collection or one set scalar property is enough to show the view is
        // written with element content.
        foreach( ModelProperty viewProperty in viewMI.Properties )
        {
          if( viewProperty.IsCollection )
          {
            if( viewProperty.Collection.Count > 0 )
            {
              result = false;
              break;
            }
          }
          else if( ( viewProperty.IsSet ) && ( !viewProperty.IsDictionary ) )
          {
            result = false;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Checks the four collections in layout order and returns the first whose first dual header
    /// holds the row. Only that first DockPanel template in each collection is looked at. Returns
    /// None if no collection matches.
    /// </summary>
    private GridLocation GetCardViewColumnManagerRowLocation( ModelItem viewMI )
    {
      var location = GridLocation.None;
      var foundDataTemplateMI = default( ModelItem );
      var containsGroupByControl = false;
      var containsColumnManagerRow = false;
      //Looking for the DataTemplate holding the dockpanel containing both elements.
      if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedHeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow )
          && ( containsColumnManagerRow != false ) )
      {
        location = GridLocation.FixedHeaders;
      }
      else if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.HeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow )
               && ( containsColumnManagerRow != false ) )
      {
        location = GridLocation.Headers;
      }
      else if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow )
               && ( containsColumnManagerRow != false ) )
      {
        location = GridLocation.Footers;
      }
      else if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedFootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) )
      {
        if( containsColumnManagerRow != false )
        {
          location = GridLocation.FixedFooters;
        }
      }
      
      return location;
    }
    /// <summary>
    /// Removes the row's Border from its current dual header, and drops the template when the
    /// DockPanel is left empty. It then puts the row into the target collection's dual header, or
    /// into a new dual header holding only the row.
    /// </summary>
    private void SetCardViewColumnManagerRowLocation( ModelItem viewMI, GridLocation value )
    {
      ModelProperty locationMP = GetCollectionModelProperty( viewMI, this.GetCardViewColumnManagerRowLocation( viewMI ) );
      var configToApply = new HeadersFootersConfiguration( this );
      if( locationMP != null )
      {
        ModelItem foundDataTemplateMI;
        bool containsGroupByControl;
        bool containsColumnManagerRow;
        // The current location came from the same search, so a non-null collection here means a
        // dual header was found.
        ViewManager.GetCardViewDualHeader( locationMP, out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow );
        ModelItemCollection dockPanelChildren = foundDataTemplateMI.Content.Value.Content.Collection;
        foreach( ModelItem child in dockPanelChildren )//We can't use IndexOf as it fails because Border has a content.
        {
          if( ( child.ItemType == typeof( Border ) ) && ( child.Content.Value.ItemType == typeof( ColumnManagerRow ) ) )
          {
            // The loop breaks right after Remove, so the enumerator is never advanced over the
            // changed collection.
            dockPanelChildren.Remove( child );
            if( dockPanelChildren.Count == 0 )
            {
              locationMP.Collection.Remove( foundDataTemplateMI );
            }
            break;
          }
        }
      }
      locationMP = GetCollectionModelProperty( viewMI, value );
      if( locationMP != null )
      {
        ModelItem foundDataTemplateMI;
        bool containsGroupByControl;
        bool containsColumnManagerRow;
        if( ViewManager.GetCardViewDualHeader( locationMP, out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) )
        {
          var dockPanel = foundDataTemplateMI.Content.Value;
          // The Border goes in at position 0 of Children, ahead of the group-by control, which
          // stays the last child.
          dockPanel.Properties[ "Children" ].Collection.Insert( 0, this.CreateCardViewBorderColumnManagerRow( configToApply ) );
        }
        else
        {
          locationMP.Collection.Insert( 0, this.CreateCardViewDualHeader( false, true, configToApply ) );
        }
      }
    }
    /// <summary>
    /// Wraps a new ColumnManagerRow in a Border docked to the right, whose height follows the
    /// group-by control in the same DockPanel.
    /// </summary>
    private ModelItem CreateCardViewBorderColumnManagerRow( HeadersFootersConfiguration configToApply )
    {
      ModelItem border = ModelFactory.CreateItem( m_editingContext, typeof( Border ) );
      // Finds the element by the name "groupByControl", which every card-view group-by control
      // created here receives. If that element is missing, the 60.0 fallback height applies.
      var heightBinding = new Binding( "ActualHeight" )
      {
        ElementName = "groupByControl",
        Mode = BindingMode.OneWay,
        FallbackValue = 60.0
      };
      border.Properties[ DockPanel.DockProperty ].SetValue( Dock.Right );
      // The Binding object itself is stored as the property value, so the designer keeps it as a
      // binding rather than a fixed height.
      border.Properties[ FrameworkElement.HeightProperty ].SetValue( heightBinding );
      border.Content.SetValue( this.CreateGenericColumnManagerRow( configToApply ) );
      return border;
    }

    /// <summary>
    /// Matches GetCardViewColumnManagerRowLocation but looks for the group-by flag. Only the first
    /// dual header of each collection counts.
    /// </summary>
    private GridLocation GetCardViewGroupByControlLocation( ModelItem viewMI )
    {
      var location = GridLocation.None;
      var foundDataTemplateMI = default( ModelItem );
      var containsGroupByControl = false;
      var containsColumnManagerRow = false;
      //Looking for the DataTemplate holding the dockpanel containing both elements.
      if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedHeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow )
          && ( containsGroupByControl != false ) )
      {
        location = GridLocation.FixedHeaders;
      }
      else if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.HeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow )
               && ( containsGroupByControl != false ) )
      {
        location = GridLocation.Headers;
      }
      else if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow )
               && ( containsGroupByControl != false ) )
      {
        location = GridLocation.Footers;
      }
      else if( ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedFootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) )
      {
        if( containsGroupByControl != false )
        {
          location = GridLocation.FixedFooters;
        }
      }

      return location;
    }

    /// <summary>
    /// Builds the non-card group-by element: a HierarchicalGroupByControl inside a DataTemplate.
    /// </summary>
    private ModelItem CreateTableViewGroupByControlTemplate( HeadersFootersConfiguration configToApply )
    {
      ModelItem dataTemplate = ModelFactory.CreateItem( m_editingContext, typeof( DataTemplate ) );
      var groupByControlMI = this.CreateGenericGroupByControlModelItem( configToApply, true );
      // The attached property is set to false on the group-by control inside the template.
      groupByControlMI.Properties[ TableView.CanScrollHorizontallyProperty ].SetValue( false );
      dataTemplate.Content.SetValue( groupByControlMI );

      return dataTemplate;
    }
    /// <summary>
    /// Only writes values that were captured and differ from the type's default, so the generated
    /// markup stays minimal. Card views ask for GroupByControl and other views for
    /// HierarchicalGroupByControl.
    /// </summary>
    private ModelItem CreateGenericGroupByControlModelItem( HeadersFootersConfiguration configToApply, bool useHierarchicalGroupByControl )
    {
      ModelItem groupByControlMI;
      if( useHierarchicalGroupByControl )
      {
        groupByControlMI = ModelFactory.CreateItem( m_editingContext, typeof( HierarchicalGroupByControl ) );
        if( ( configToApply.IsAllowGroupingModificationSet ) && ( configToApply.AllowGroupingModification != ( bool )HierarchicalGroupByControl.AllowGroupingModificationProperty.DefaultMetadata.DefaultValue ) )
        {
          groupByControlMI.Properties[ HierarchicalGroupByControl.AllowGroupingModificationProperty ].SetValue( configToApply.AllowGroupingModification );
        }
        if( ( configToApply.IsAllowGroupSortSet ) && ( configToApply.AllowGroupSort != ( bool )HierarchicalGroupByControl.AllowSortProperty.DefaultMetadata.DefaultValue ) )
        {
          groupByControlMI.Properties[ HierarchicalGroupByControl.AllowSortProperty ].SetValue( configToApply.AllowGroupSort );
        }
        // Here != compares the two object references, not their contents.
        if( ( configToApply.IsNoGroupContentSet ) && ( configToApply.NoGroupContent != HierarchicalGroupByControl.NoGroupContentProperty.DefaultMetadata.DefaultValue ) )
        {
          groupByControlMI.Properties[ HierarchicalGroupByControl.NoGroupContentProperty ].SetValue( configToApply.NoGroupContent );
        }
      }
      else
      {
        groupByControlMI = ModelFactory.CreateItem( m_editingContext, typeof( GroupByControl ) );
        if( ( configToApply.IsAllowGroupingModificationSet ) && ( configToApply.AllowGroupingModification != ( bool )GroupByControl.AllowGroupingModificationProperty.DefaultMetadata.DefaultValue ) )
        {
          groupByControlMI.Properties[ GroupByControl.AllowGroupingModificationProperty ].SetValue( configToApply.AllowGroupingModification );
        }
        if( ( configToApply.IsAllowGroupSortSet ) && ( configToApply.AllowGroupSort != ( bool )GroupByControl.AllowSortProperty.DefaultMetadata.DefaultValue ) )
        {
          groupByControlMI.Properties[ GroupByControl.AllowSortProperty ].SetValue( configToApply.AllowGroupSort );
        }
        if( ( configToApply.IsNoGroupContentSet ) && ( configToApply.NoGroupContent != GroupByControl.NoGroupContentProperty.DefaultMetadata.DefaultValue ) )
        {
          groupByControlMI.Properties[ GroupByControl.NoGroupContentProperty ].SetValue( configToApply.NoGroupContent );
        }
      }
      return groupByControlMI;
    }
    /// <summary>
    /// These four flags are plain bools in the configuration, so there is no "is set" check. A flag
    /// is written only when it differs from the ColumnManagerRow default.
    /// </summary>
    private ModelItem CreateGenericColumnManagerRow( HeadersFootersConfiguration configToApply )
    {
      ModelItem colManagerRowMI = ModelFactory.CreateItem( m_editingContext, typeof( ColumnManagerRow ) );
      if( configToApply.AllowAutoFilter != ( bool )ColumnManagerRow.AllowAutoFilterProperty.DefaultMetadata.DefaultValue )
      {
        colManagerRowMI.Properties[ ColumnManagerRow.AllowAutoFilterProperty ].SetValue( configToApply.AllowAutoFilter );
      }
      if( configToApply.AllowColumnReorder != ( bool )ColumnManagerRow.AllowColumnReorderProperty.DefaultMetadata.DefaultValue )
      {
        colManagerRowMI.Properties[ ColumnManagerRow.AllowColumnReorderProperty ].SetValue( configToApply.AllowColumnReorder );
      }
      if( configToApply.AllowColumnResize != ( bool )ColumnManagerRow.AllowColumnResizeProperty.DefaultMetadata.DefaultValue )
      {
        colManagerRowMI.Properties[ ColumnManagerRow.AllowColumnResizeProperty ].SetValue( configToApply.AllowColumnResize );
      }
      if( configToApply.AllowSort != ( bool )ColumnManagerRow.AllowSortProperty.DefaultMetadata.DefaultValue )
      {
        colManagerRowMI.Properties[ ColumnManagerRow.AllowSortProperty ].SetValue( configToApply.AllowSort );
      }
      return colManagerRowMI;
    }
    /// <summary>
    /// Mirrors SetCardViewColumnManagerRowLocation for the group-by control. Removing it can empty
    /// the dual header, which then removes the template.
    /// </summary>
    private void SetCardViewGroupByControlLocation( ModelItem viewMI, GridLocation value )
    {
      ModelProperty locationMP = GetCollectionModelProperty( viewMI, this.GetCardViewGroupByControlLocation( viewMI ) );
      var configToApply = new HeadersFootersConfiguration( this );
      if( locationMP != null )
      {
        ModelItem foundDataTemplateMI;
        bool containsGroupByControl;
        bool containsColumnManagerRow;
        ViewManager.GetCardViewDualHeader( locationMP, out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow );
        ModelItemCollection dockPanelChildren = foundDataTemplateMI.Content.Value.Content.Collection;
        foreach( ModelItem child in dockPanelChildren )
        {
          // The exact type is matched, unlike the IsAssignableFrom test used in
          // ExtractGroupByControlModelItem.
          if( child.ItemType == typeof( GroupByControl ) )
          {
            dockPanelChildren.Remove( child );
            if( dockPanelChildren.Count == 0 )
            {
              locationMP.Collection.Remove( foundDataTemplateMI );
            }
            break;
          }
        }
      }
      locationMP = GetCollectionModelProperty( viewMI, value );
      if( locationMP != null )
      {
        ModelItem foundDataTemplateMI = null;
        bool containsGroupByControl;
        bool containsColumnManagerRow;
        if( ViewManager.GetCardViewDualHeader( locationMP, out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) )
        {
          var dockPanel = foundDataTemplateMI.Content.Value;
          ModelItem groupByControl = this.CreateGenericGroupByControlModelItem( configToApply, false );
          // The Border's height binding uses this name. Without it the Border falls back to 60.
          groupByControl.Properties[ FrameworkElement.NameProperty ].SetValue( "groupByControl" );
          // Added at the end of Children, so it stays after any ColumnManagerRow Border.
          dockPanel.Properties[ "Children" ].Collection.Add( groupByControl );
        }
        else
        {
          locationMP.Collection.Insert( 0, this.CreateCardViewDualHeader( true, false, configToApply ) );
        }
      }
    }
    /// <summary>
    /// Builds a DataTemplate whose content is a DockPanel. It holds the Border-wrapped row first,
    /// if asked for, then the named group-by control. This is the layout the card-view searches
    /// expect.
    /// </summary>
    private ModelItem CreateCardViewDualHeader( bool addGroupByControl, bool addColumnManagerRow, HeadersFootersConfiguration configToApply )
    {
      ModelItem dataTemplate = ModelFactory.CreateItem( m_editingContext, typeof( DataTemplate ) );
      ModelItem dockPanel = ModelFactory.CreateItem( m_editingContext, typeof( DockPanel ) );
      // A minimum height keeps the header visible when the group-by control is absent.
      dockPanel.Properties[ FrameworkElement.MinHeightProperty ].SetValue( 60.0 );
      dataTemplate.Content.SetValue( dockPanel );
      if( addColumnManagerRow )
      {
        dockPanel.Properties[ "Children" ].Collection.Add( this.CreateCardViewBorderColumnManagerRow( configToApply ) );
      }
      if( addGroupByControl )
      {
        ModelItem groupByControl = this.CreateGenericGroupByControlModelItem( configToApply, false );
        groupByControl.Properties[ FrameworkElement.NameProperty ].SetValue( "groupByControl" );
        dockPanel.Properties[ "Children" ].Collection.Add( groupByControl );
      }
      return dataTemplate;
    }
    /// <summary>
    /// Same search, with both "contains" flags thrown away.
    /// </summary>
    private static bool GetCardViewDualHeader( ModelProperty containingCollectionMP, out ModelItem foundDataTemplateMI )
    {
      bool trash, trash2;
      return GetCardViewDualHeader( containingCollectionMP, out foundDataTemplateMI, out trash, out trash2 );
    }
    /// <summary>
    /// Returns the first template in the collection whose content is a DockPanel holding a
    /// GroupByControl, or a Border around a ColumnManagerRow. The flags describe only that
    /// template. It returns false with null and both flags false when none is found.
    /// </summary>
    private static bool GetCardViewDualHeader( ModelProperty containingCollectionMP, out ModelItem foundDataTemplateMI, out bool containsGroupByControl, out bool containsColumnManagerRow )
    {
      foundDataTemplateMI = null;
      containsColumnManagerRow = false;
      containsGroupByControl = false;
      foreach( var tryDataTemplateMI in containingCollectionMP.Collection )
      {
        var tryDockPanelMI = tryDataTemplateMI.Content.Value;
        // Templates whose content is not a DockPanel, such as non-card header templates, are
        // skipped.
        if( ( tryDockPanelMI != null ) && ( tryDockPanelMI.ItemType == typeof( DockPanel ) ) )
        {
          foreach( ModelItem child in tryDockPanelMI.Properties[ "Children" ].Collection )
          {
            if( child.ItemType == typeof( GroupByControl ) )
            {
              foundDataTemplateMI = tryDataTemplateMI;
              containsGroupByControl = true;
            }
            if( ( child.ItemType == typeof( Border ) ) && ( child.Content.Value != null ) &&
                ( child.Content.Value.ItemType == typeof( ColumnManagerRow ) ) )
            {
              foundDataTemplateMI = tryDataTemplateMI;
              containsColumnManagerRow = true;
            }
          }

          // Every child of the DockPanel is checked before returning, so both flags are filled for
          // this template.
          if( foundDataTemplateMI != null )
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Removes only the first template whose content is assignable to type. A second matching
    /// template in the same collection is left in place.
    /// </summary>
    private static void RemoveElementFromLocation( Type type, ModelProperty locationMP )
    {
      ModelItem dataTypeContent;
      foreach( var dataTemplateMI in locationMP.Collection )
      {
        dataTypeContent = dataTemplateMI.Content.Value;
        if( ( dataTypeContent != null ) && ( type.IsAssignableFrom( dataTypeContent.ItemType ) ) )
        {
          locationMP.Collection.Remove( dataTemplateMI );
          break; //We can't continue or we'll throw an exception since we are modifying a collection we iterate on.
        }
      }
    }

    /// <summary>
    /// Maps a location to the matching view collection property. None maps to null, which callers
    /// treat as "no collection".
    /// </summary>
    private static ModelProperty GetCollectionModelProperty( ModelItem viewMI, GridLocation gridLocation )
    {
      var modelProperty = default( ModelProperty );

      switch( gridLocation )
      {
        case GridLocation.FixedHeaders:
          modelProperty = viewMI.Properties[ ViewBase.FixedHeadersProperty ];
          break;
        case GridLocation.Headers:
          modelProperty = viewMI.Properties[ ViewBase.HeadersProperty ];
          break;
        case GridLocation.Footers:
          modelProperty = viewMI.Properties[ ViewBase.FootersProperty ];
          break;
        case GridLocation.FixedFooters:
          modelProperty = viewMI.Properties[ ViewBase.FixedFootersProperty ];
          break;
      }

      return modelProperty;
    }

    /// <summary>
    /// The order FixedHeaders, Headers, Footers, FixedFooters decides which copy wins when an
    /// element appears in more than one collection.
    /// </summary>
    private static GridLocation GetElementLocation( ModelItem viewMI, Type type )
    {
      if( ExtractElementModelItem( viewMI, ViewBase.FixedHeadersProperty, type ) != null )
      {
        return GridLocation.FixedHeaders;
      }
      if( ExtractElementModelItem( viewMI, ViewBase.HeadersProperty, type ) != null )
      {
        return GridLocation.Headers;
      }
      if( ExtractElementModelItem( viewMI, ViewBase.FootersProperty, type ) != null )
      {
        return GridLocation.Footers;
      }
      if( ExtractElementModelItem( viewMI, ViewBase.FixedFootersProperty, type ) != null )
      {
        return GridLocation.FixedFooters;
      }
      return GridLocation.None;
    }

    /// <summary>
    /// Returns the content of the first DataTemplate in the collection whose content type is
    /// assignable to type. Items of any other type are skipped.
    /// </summary>
    private static ModelItem ExtractElementModelItem( ModelItem viewMI, DependencyProperty viewLocationCollectionProperty,
      Type type )
    {
      ModelProperty mp = viewMI.Properties[ viewLocationCollectionProperty ];
      if( mp.Collection.Count > 0 )
      {
        foreach( var dataTemplateMI in mp.Collection )
        {
          if( ( dataTemplateMI.ItemType == typeof( DataTemplate ) ) &&
               ( type.IsAssignableFrom( dataTemplateMI.Content.Value.ItemType ) ) )
          {
            return dataTemplateMI.Content.Value;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Searches the four collections in the same order as GetElementLocation and returns the first
    /// match, or null.
    /// </summary>
    private static ModelItem ExtractElementModelItem( ModelItem viewMI, Type type )
    {
      ModelItem dataTypeContent = ExtractElementModelItem( viewMI, ViewBase.FixedHeadersProperty, type );
      if( dataTypeContent != null )
      {
        return dataTypeContent;
      }

      dataTypeContent = ExtractElementModelItem( viewMI, ViewBase.HeadersProperty, type );
      if( dataTypeContent != null )
      {
        return dataTypeContent;
      }

      dataTypeContent = ExtractElementModelItem( viewMI, ViewBase.FootersProperty, type );
      if( dataTypeContent != null )
      {
        return dataTypeContent;
      }

      dataTypeContent = ExtractElementModelItem( viewMI, ViewBase.FixedFootersProperty, type );
      return dataTypeContent;
    }

    /// <summary>
    /// Returns the ColumnManagerRow item itself, not its template, so callers can read and write
    /// its properties directly. Returns null when the view is null or has no row.
    /// </summary>
    private static ModelItem ExtractColumnManagerRowModelItem( ModelItem viewMI )
    {
      if( viewMI == null )
      {
        return null;
      }

      if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
      {
        var foundDataTemplateMI = default( ModelItem );
        var containsGroupByControl = false;
        var containsColumnManagerRow = false;
        //Looking for the DataTemplate holding the dockpanel containing both elements.
        if( !ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedHeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) || !containsColumnManagerRow )
        {
          if( !ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.HeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) || !containsColumnManagerRow )
          {
            if( !ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) || !containsColumnManagerRow )
            {
              ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedFootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow );
            }
          }
        }
        // foundDataTemplateMI is non-null here, because the flag is only set when a template was
        // found.
        if( containsColumnManagerRow )
        {
          // The found DataTemplate's content is the DockPanel, whose content collection is its
          // Children.
          foreach( var child in foundDataTemplateMI.Content.Value.Content.Collection )
          {
            if( ( typeof( Border ).IsAssignableFrom( child.ItemType ) ) && ( child.Content.Value != null ) &&
                ( typeof( ColumnManagerRow ).IsAssignableFrom( child.Content.Value.ItemType ) ) )
            {
              return child.Content.Value;
            }
          }
        }
      }
      else
      {
        return ViewManager.ExtractElementModelItem( viewMI, typeof( ColumnManagerRow ) );
      }

      return null;
    }

    /// <summary>
    /// Card views yield their GroupByControl child, and other views their
    /// HierarchicalGroupByControl. The two getters over NoGroupContent therefore see different item
    /// types depending on the view.
    /// </summary>
    private static ModelItem ExtractGroupByControlModelItem( ModelItem viewMI )
    {
      if( viewMI == null )
      {
        return null;
      }

      if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( viewMI.ItemType ) )
      {
        var foundDataTemplateMI = default( ModelItem );
        var containsGroupByControl = false;
        var containsColumnManagerRow = false;
        //Looking for the DataTemplate holding the dockpanel containing both elements.
        if( !ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedHeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) || !containsGroupByControl )
        {
          if( !ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.HeadersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) || !containsGroupByControl )
          {
            if( !ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) || !containsGroupByControl )
            {
              ViewManager.GetCardViewDualHeader( viewMI.Properties[ ViewBase.FixedFootersProperty ], out foundDataTemplateMI, out containsGroupByControl, out containsColumnManagerRow );
            }
          }
        }
        if( containsGroupByControl )
        {
          foreach( var child in foundDataTemplateMI.Content.Value.Content.Collection )
          {
            if( typeof( GroupByControl ).IsAssignableFrom( child.ItemType ) )
            {
              return child;
            }
          }
        }
      }
      else
      {
        // For non-card views only a HierarchicalGroupByControl template counts as the group-by
        // control.
        return ViewManager.ExtractElementModelItem( viewMI, typeof( HierarchicalGroupByControl ) );
      }

      return null;
    }

    /// <summary>
    /// Fills in the index and collection of the old view's ColumnManagerRow and group-by control,
    /// for AssignNewView to rebuild. The refs keep the caller's -1/None when an element is not
    /// found.
    /// </summary>
    private static void GetStandardHeadersFootersInfo( ModelItem oldView, ref int oldColumnManagerRowIndex,
                                               ref GridLocation oldColumnManagerRowLocation, ref int oldGroupByControlIndex, ref GridLocation oldGroupByControlLocation )
    {
      if( typeof( Xceed.Wpf.DataGrid.Views.CardView ).IsAssignableFrom( oldView.ItemType ) )
      {
        // Scans in layout order. GetCardViewStandardHeadersFootersInfo only fills a pair whose
        // index is still negative, so the first collection holding the element wins.
        ViewManager.GetCardViewStandardHeadersFootersInfo( oldView, GridLocation.FixedHeaders, ref oldColumnManagerRowIndex, ref oldColumnManagerRowLocation,
                                                           ref oldGroupByControlIndex, ref oldGroupByControlLocation );
        ViewManager.GetCardViewStandardHeadersFootersInfo( oldView, GridLocation.Headers, ref oldColumnManagerRowIndex, ref oldColumnManagerRowLocation,
                                                           ref oldGroupByControlIndex, ref oldGroupByControlLocation );
        ViewManager.GetCardViewStandardHeadersFootersInfo( oldView, GridLocation.Footers, ref oldColumnManagerRowIndex, ref oldColumnManagerRowLocation,
                                                           ref oldGroupByControlIndex, ref oldGroupByControlLocation );
        ViewManager.GetCardViewStandardHeadersFootersInfo( oldView, GridLocation.FixedFooters, ref oldColumnManagerRowIndex, ref oldColumnManagerRowLocation,
                                                           ref oldGroupByControlIndex, ref oldGroupByControlLocation );
      }
      else
      {
        ViewManager.GetStandardHeadersFootersInfo( oldView, typeof( ColumnManagerRow ), ref oldColumnManagerRowIndex, ref oldColumnManagerRowLocation );
        ViewManager.GetStandardHeadersFootersInfo( oldView, typeof( HierarchicalGroupByControl ), ref oldGroupByControlIndex, ref oldGroupByControlLocation );
      }
    }

    /// <summary>
    /// Searches the four collections in order. The index is the position of the element's
    /// DataTemplate, which is the Parent of the found content. Both refs stay unchanged when the
    /// element is missing.
    /// </summary>
    private static void GetStandardHeadersFootersInfo( ModelItem oldView, Type elementType, ref int oldIndex, ref GridLocation oldGridLocation )
    {
      var foundMI = default( ModelItem );
      var location = GridLocation.FixedHeaders;
      foundMI = ViewManager.ExtractElementModelItem( oldView, ViewBase.FixedHeadersProperty, elementType );
      if( foundMI == null )
      {
        location = GridLocation.Headers;
        foundMI = ViewManager.ExtractElementModelItem( oldView, ViewBase.HeadersProperty, elementType );
      }
      if( foundMI == null )
      {
        location = GridLocation.Footers;
        foundMI = ViewManager.ExtractElementModelItem( oldView, ViewBase.FootersProperty, elementType );
      }
      if( foundMI == null )
      {
        location = GridLocation.FixedFooters;
        foundMI = ViewManager.ExtractElementModelItem( oldView, ViewBase.FixedFootersProperty, elementType );
      }
      if( foundMI != null )
      {
        // IndexOf is called with the template, not the content, because the collection holds
        // templates.
        oldIndex = ViewManager.GetCollectionModelProperty( oldView, location ).Collection.IndexOf( foundMI.Parent );
        oldGridLocation = location;
      }
    }
    /// <summary>
    /// Records the position of the first dual header in one collection for each element it
    /// contains. A ColumnManagerRow and GroupByControl in the same template get the same index.
    /// </summary>
    private static void GetCardViewStandardHeadersFootersInfo( ModelItem oldView, GridLocation gridLocation, ref int oldColumnManagerRowIndex,
                                                       ref GridLocation oldColumnManagerRowLocation, ref int oldGroupByControlIndex, ref GridLocation oldGroupByControlLocation )
    {
      ModelProperty mp = ViewManager.GetCollectionModelProperty( oldView, gridLocation );
      ModelItem dataTemplateMI;
      var containsGroupByControl = false;
      var containsColumnManagerRow = false;
      if( ViewManager.GetCardViewDualHeader( mp, out dataTemplateMI, out containsGroupByControl, out containsColumnManagerRow ) )
      {
        // Only the first location found is recorded. Later calls on other collections cannot
        // overwrite it.
        if( ( containsColumnManagerRow ) && ( oldColumnManagerRowIndex < 0 ) )
        {
          oldColumnManagerRowIndex = mp.Collection.IndexOf( dataTemplateMI );
          oldColumnManagerRowLocation = gridLocation;
        }
        if( ( containsGroupByControl ) && ( oldGroupByControlIndex < 0 ) )
        {
          oldGroupByControlIndex = mp.Collection.IndexOf( dataTemplateMI );
          oldGroupByControlLocation = gridLocation;
        }
      }
    }

    /// <summary>
    /// An empty Theme subclass. DefaultThemeType is this type.
    /// </summary>
    private class NoTheme : Theme { }

    /// <summary>
    /// A snapshot of the current header/footer settings, read through the ViewManager getters. Its
    /// constructor uses only read-only paths, so building it never changes the model. Nullable
    /// fields record whether a group-by item or a local UseDefaultHeadersFooters value existed.
    /// </summary>
    private class HeadersFootersConfiguration
    {
      private bool m_allowAutoFilter;
      private bool m_allowColumnReorder;
      private bool m_allowColumnResize;
      private bool? m_allowGroupingModification;
      private bool? m_allowGroupSort;
      private bool m_allowSort;
      private object m_noGroupContent;
      private bool m_isNoGroupContentSet;
      private bool? m_useDefaultHeadersFooters;

      public HeadersFootersConfiguration( ViewManager viewManager )
      {
        // A null getter result, meaning a non-bool stored value, is stored as false.
        m_allowAutoFilter = viewManager.AllowAutoFilter.GetValueOrDefault();
        m_allowColumnReorder = viewManager.AllowColumnReorder.GetValueOrDefault();
        m_allowColumnResize = viewManager.AllowColumnResize.GetValueOrDefault();
        m_allowSort = viewManager.AllowSort.GetValueOrDefault();
        // "Set" here means a group-by item exists, even if its value was not read, so its
        // NoGroupContent is written when it differs from the default.
        m_isNoGroupContentSet = viewManager.GetNoGroupContent( ref m_noGroupContent );
        bool? groupingModification;
        // An item found with a non-bool value becomes false: set but false.
        if( viewManager.GetAllowGroupingModification( out groupingModification ) )
        {
          m_allowGroupingModification = groupingModification.GetValueOrDefault();
        }
        bool? groupSort;
        if( viewManager.GetAllowGroupSort( out groupSort ) )
        {
          m_allowGroupSort = groupSort.GetValueOrDefault();
        }
        // Only a locally set value is captured. An inherited or default value leaves this unset,
        // and AssignNewView then leaves the new view's property alone.
        var viewMI = viewManager.GetViewModelItem( false );
        if( ( viewMI != null ) && ( ( viewMI.Properties[ ViewBase.UseDefaultHeadersFootersProperty ].IsSet ) ) )
        {
          m_useDefaultHeadersFooters = ( bool )viewMI.Properties[ ViewBase.UseDefaultHeadersFootersProperty ].Value.GetCurrentValue();
        }
      }

      public bool AllowAutoFilter
      {
        get
        {
          return m_allowAutoFilter;
        }
      }
      public bool AllowColumnReorder
      {
        get
        {
          return m_allowColumnReorder;
        }
      }
      public bool AllowColumnResize
      {
        get
        {
          return m_allowColumnResize;
        }
      }
      /// <summary>
      /// Reads as false when no group-by item was found. Callers check
      /// IsAllowGroupingModificationSet first.
      /// </summary>
      public bool AllowGroupingModification
      {
        get
        {
          return m_allowGroupingModification.GetValueOrDefault();
        }
      }
      public bool IsAllowGroupingModificationSet
      {
        get
        {
          return m_allowGroupingModification.HasValue;
        }
      }
      public bool AllowGroupSort
      {
        get
        {
          return m_allowGroupSort.GetValueOrDefault();
        }
      }
      public bool IsAllowGroupSortSet
      {
        get
        {
          return m_allowGroupSort.HasValue;
        }
      }
      public bool AllowSort
      {
        get
        {
          return m_allowSort;
        }
      }
      public object NoGroupContent
      {
        get
        {
          return m_noGroupContent;
        }
      }
      public bool IsNoGroupContentSet
      {
        get
        {
          return m_isNoGroupContentSet;
        }
      }
      /// <summary>
      /// Reads as false when the view did not set it. AssignNewView checks
      /// IsUseDefaultHeadersFootersSet before using it.
      /// </summary>
      public bool UseDefaultHeadersFooters
      {
        get
        {
          return m_useDefaultHeadersFooters.GetValueOrDefault();
        }
      }
      public bool IsUseDefaultHeadersFootersSet
      {
        get
        {
          return m_useDefaultHeadersFooters.HasValue;
        }
      }
    }
  }
}
