/*
 * Item policy that keeps a live list of every DataGridControl in the designer's model tree and
 * relays grid selection changes. On activation it subscribes to the current designer view and the
 * selection. Each time the view changes, the LayoutUpdated handler moves to the new view. Each
 * layout pass walks the model tree from the root, compares what it finds with the stored list, and
 * raises OnPolicyItemsChanged with the additions and removals. Selection changes go out through
 * the ISelectedModelItemChanged service. Deactivation removes every subscription.
 */
using System;
using System.Collections.Generic;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Policies;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Services;
using System.Windows;
using Microsoft.Windows.Design.Interaction;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class DesignTimeSurfacePolicy : ItemPolicy
  {
    /// <summary>
    /// The grids currently reported as policy items. Only OnLayoutUpdated changes this list.
    /// </summary>
    private List<ModelItem> m_items = new List<ModelItem>();
    /// <summary>
    /// The last grid announced as selected, or null. It decides whether a selection that is not a
    /// grid still needs a notification.
    /// </summary>
    private ModelItem       m_selectedDataGridModelItem = null;

    private SubscribeContextCallback<CurrentDesignerView> m_currentDesignerViewHandler;
    private SubscribeContextCallback<Selection>           m_currentSelectionHandler;
    /// <summary>
    /// Created once and reused, so the same delegate instance can be detached from the old view.
    /// </summary>
    private EventHandler                                  m_layoutUpdatedHandler;
    private DesignerView                                  m_currentDesignerView = null;

    public override IEnumerable<ModelItem> PolicyItems
    {
      get
      {
        return m_items;
      }
    }

    protected override void OnActivated ()
    {
      m_currentDesignerViewHandler = new SubscribeContextCallback<CurrentDesignerView>( this.OnCurrentDesignerViewChanged );
      m_currentSelectionHandler = new SubscribeContextCallback<Selection>( this.OnSelectionChanged );
      this.Context.Items.Subscribe<CurrentDesignerView>( m_currentDesignerViewHandler );
      this.Context.Items.Subscribe<Selection>( m_currentSelectionHandler );
    }

    protected override void OnDeactivated ()
    {
      // The LayoutUpdated handler is detached first, so the view stops calling into the policy
      // after deactivation.
      if( m_layoutUpdatedHandler != null
          && m_currentDesignerView != null )
      {
        m_currentDesignerView.LayoutUpdated -= m_layoutUpdatedHandler;
        m_currentDesignerView = null;
      }

      if( m_currentDesignerViewHandler != null )
      {
        this.Context.Items.Unsubscribe<CurrentDesignerView>( m_currentDesignerViewHandler );
        m_currentDesignerViewHandler = null;
      }

      if( m_currentSelectionHandler != null )
      {
        this.Context.Items.Unsubscribe<Selection>( m_currentSelectionHandler );
        m_currentSelectionHandler = null;
        m_selectedDataGridModelItem = null;
      }

      base.OnDeactivated();
    }
    
    private void OnCurrentDesignerViewChanged( CurrentDesignerView view )
    {
      // The handler is removed from the previous view before the new one is stored, so only one
      // view raises layout passes into the policy.
      if( m_layoutUpdatedHandler != null
          && m_currentDesignerView != null )
      {
        m_currentDesignerView.LayoutUpdated -= m_layoutUpdatedHandler;
      }

      // This may be null. No handler is attached then, and the item list is not refreshed until
      // another view arrives.
      m_currentDesignerView = view.View;

      if( m_currentDesignerView != null )
      {
        if( m_layoutUpdatedHandler == null )
        {
          m_layoutUpdatedHandler = new EventHandler( this.OnLayoutUpdated );
        }
        m_currentDesignerView.LayoutUpdated += m_layoutUpdatedHandler;
      }
    }

    private void OnSelectionChanged( Selection selection )
    {
      ModelItem selectedModelItem = selection.PrimarySelection;

      // When a grid becomes the primary selection, it is announced every time, even if it was
      // already selected.
      if(     selectedModelItem != null
          && selectedModelItem.ItemType == typeof( DataGridControl ) )
      {
        ISelectedModelItemChanged selectedModelItemChanged = this.Context.Services.GetRequiredService<ISelectedModelItemChanged>();
        selectedModelItemChanged.InvokeSelectedModelItemChanged( new SelectedModelItemChangedEventArgs( selectedModelItem ) );
        m_selectedDataGridModelItem = selectedModelItem;
      }
      else if( m_selectedDataGridModelItem != null )
      {
        // The args carry the new primary selection, which may be null or an item that is not a
        // grid. Each provider compares it with its own item and drops back to unselected opacity.
        ISelectedModelItemChanged selectedModelItemChanged = this.Context.Services.GetRequiredService<ISelectedModelItemChanged>();
        selectedModelItemChanged.InvokeSelectedModelItemChanged( new SelectedModelItemChangedEventArgs( selectedModelItem ) );
        m_selectedDataGridModelItem = null;
      }
    }

    private void OnLayoutUpdated( object sender, EventArgs e )
    {
      // If no ModelService is available, this layout pass changes nothing.
      ModelService modelService = this.Context.Services.GetService<ModelService>();

      if( modelService != null )
      {
        List<ModelItem> newItems = new List<ModelItem>();
        // Starts as a copy of every known item. The walk strikes out each one still found, so what
        // remains has left the tree. Example: known {A, B} and tree {B, C} give newItems {C} and
        // deletedItems {A}.
        List<ModelItem> deletedItems = new List<ModelItem>( m_items );

        DesignTimeSurfacePolicy.GetDataGridChilds( modelService.Root, m_items, newItems, deletedItems );

        if( newItems.Count > 0 || deletedItems.Count > 0 )
        {
          if( newItems.Count > 0 )
          {
            m_items.AddRange( newItems );
          }

          if( deletedItems.Count > 0 )
          {
            foreach( ModelItem removed in deletedItems )
            {
              m_items.Remove( removed );
            }
          }

          // Raised only when something changed, because this handler runs on every layout pass.
          this.OnPolicyItemsChanged( new PolicyItemsChangedEventArgs( this, newItems, deletedItems ) );
        }
      }
    }

    /// <summary>
    /// Depth-first walk that follows only each item's Content property, whether it holds a
    /// collection or a single value. Grids nested inside a grid's content are visited too.
    /// </summary>
    private static void GetDataGridChilds( ModelItem parentMI, List<ModelItem> oldItems, List<ModelItem> newItems, List<ModelItem> deletedItems )
    {
      if( parentMI.ItemType == typeof( DataGridControl ) )
      {
        // A grid already known stays tracked and is struck from the deletion candidates. An
        // unknown grid is queued as new.
        if( oldItems.Contains( parentMI ) )
        {
          deletedItems.Remove( parentMI );
        }
        else
        {
          newItems.Add( parentMI );
        }
      }

      ModelProperty contentMP = parentMI.Content;

      if( contentMP != null )
      {
        if( contentMP.IsCollection )
        {
          for( int index = 0; index < contentMP.Collection.Count; index++ )
          {
            DesignTimeSurfacePolicy.GetDataGridChilds( contentMP.Collection[index], oldItems, newItems, deletedItems );
          }
        }
        else
        {
          if( contentMP.Value != null )
          {
            DesignTimeSurfacePolicy.GetDataGridChilds( contentMP.Value, oldItems, newItems, deletedItems );
          }
        }
      }
    }
  }
}
