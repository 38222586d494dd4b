/*
 * Bridges the designer's model tree and an editable list of SurfaceConfigurationItem for a view
 * deriving from MultiSurfaceViewBase. On first read, the list is built from the
 * SurfaceConfigurations collection of the view's theme. Each of the four cardflow surfaces (Left,
 * Center, Right, Back) that no existing entry claims then gets a blank item. SaveModifications
 * writes the list back inside one editing scope, matching list and model collection index by
 * index. Reset refills the list with one blank item per surface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Windows.Design.Model;
using Xceed.Wpf.DataGrid.Views;
using Xceed.Wpf.DataGrid.Views.Surfaces;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
   public class SurfaceConfigurationsManager
   {
      public SurfaceConfigurationsManager( DataGridConfigurationData dataGridConfigurationData )
      {
         m_data = dataGridConfigurationData;
      }

      /// <summary>
      /// Built lazily on the first get. Because m_surfaceConfigurationItems is never set back to
      /// null, later reads return the same list and do not re-read the model.
      /// </summary>
      public BindingList<SurfaceConfigurationItem> SurfaceConfigurationItems
      {
         get
         {
            if( m_surfaceConfigurationItems == null )
            {
               this.ExtractSurfaceConfigurations();
            }

            return m_surfaceConfigurationItems;
         }
      }

      /// <summary>
      /// The new item is built from m_data only, with no backing model item. It is added through
      /// the property, so the list is extracted first if it does not exist yet.
      /// </summary>
      public SurfaceConfigurationItem AddSurfaceConfiguration()
      {
         SurfaceConfigurationItem newItem = new SurfaceConfigurationItem( m_data );

         SurfaceConfigurationItems.Add( newItem );
         return newItem;
      }

      public void SaveModifications()
      {
         ModelItem viewModelItem = m_data.ViewManager.GetViewModelItem( true );

         if( viewModelItem == null )
            return;

         // Only MultiSurfaceViewBase views carry the Theme property written below, so any other
         // view is left untouched.
         if( !typeof( MultiSurfaceViewBase ).IsAssignableFrom( viewModelItem.ItemType ) )
            return;

         // An empty list returns before any scope opens, so the model's configurations are never
         // trimmed to zero by the removal loop below.
         if( this.SurfaceConfigurationItems == null || this.SurfaceConfigurationItems.Count == 0 )
            return;

         using( ModelEditingScope editingScope = viewModelItem.BeginEdit( "SurfaceConfigurations modification" ) )
         {
            // With no theme set, a default theme is assigned so there is a SurfaceConfigurations
            // collection to write into. The assignment is made inside the scope and is undone by
            // Revert when nothing else changed.
            if( !viewModelItem.Properties[ MultiSurfaceViewBase.ThemeProperty ].IsSet )
            {
               viewModelItem.Properties[ MultiSurfaceViewBase.ThemeProperty ].SetValue( SurfaceConfigurationsManager.GetDefaultThemeInstance() );
            }

            ModelItem themeItem = viewModelItem.Properties[ MultiSurfaceViewBase.ThemeProperty ].Value;

            bool hasChanges = false;
            SurfaceConfigurationItem surfaceConfigurationItem;

            ModelItemCollection surfaceConfigurationsItemCollection = themeItem.Properties[ "SurfaceConfigurations" ].Collection;

            // i indexes the item list and the model collection in step. Removing an item does not
            // advance i, so the next item slides into slot i and is matched against model entry i.
            int i = 0;
            while( i < this.SurfaceConfigurationItems.Count )
            {
               surfaceConfigurationItem = this.SurfaceConfigurationItems[ i ];

               if( !surfaceConfigurationItem.HasRegions )
               {
                  // We always remove, even elements that are now invalid, but that are already in the
                  // surfaceConfigurationsItemCollection, in order to adapt their index

                  this.SurfaceConfigurationItems.RemoveAt( i );
                  continue;
               }

               if( surfaceConfigurationsItemCollection.Count > i )
               {
                  Type surfaceConfigurationType = SurfaceConfigurationsManager.GetSurfaceConfigurationTypeForItem( surfaceConfigurationItem );

                  // The type differs when the item's region flags changed. For example, an item
                  // that had image and title regions and now also uses data maps to
                  // CompleteSurfaceConfiguration. The old entry is replaced by a fresh instance,
                  // which the next call then fills.
                  if( surfaceConfigurationsItemCollection[ i ].ItemType != surfaceConfigurationType )
                  {
                     surfaceConfigurationsItemCollection[ i ] = ModelFactory.CreateItem( m_data.EditingContext, surfaceConfigurationType );
                     hasChanges = true;
                  }

                  if( ( SurfaceConfigurationsManager.UpdateSurfaceConfigurationMI( surfaceConfigurationItem, surfaceConfigurationsItemCollection[ i ] ) ) )
                  {
                     hasChanges = true;
                  }
               }
               else
               {
                  hasChanges = true;
                  // An item beyond the end of the model collection is appended. The new entry
                  // lands at index i, which keeps both sequences aligned.
                  this.AddSurfaceConfiguration( surfaceConfigurationsItemCollection, surfaceConfigurationItem );
               }

               i++;
            }

            // After the loop, i equals the number of kept items, and every model entry from i on
            // is surplus. For example, 3 kept items against 5 model entries removes two.
            while( surfaceConfigurationsItemCollection.Count > i )
            {
               hasChanges = true;
               surfaceConfigurationsItemCollection.RemoveAt( i );
            }

            // Complete commits every edit made in the scope together. Revert discards them all.
            // For example, if every item lacked regions and the theme was unset, the list empties,
            // nothing is added, and the default theme assignment is rolled back.
            if( hasChanges )
            {
               editingScope.Complete();
            }
            else
            {
               editingScope.Revert();
            }
         }
      }

      /// <summary>
      /// Reset expects the list to have been built already, such as by reading
      /// SurfaceConfigurationItems. It leaves the model untouched until SaveModifications runs.
      /// </summary>
      public void Reset()
      {
         m_surfaceConfigurationItems.Clear();
         this.CreateBlankSurfaceConfigurations( new List<CardflowView3DSurfaces>( s_completeSurfaceList ) );
      }

      /// <summary>
      /// Used when the view has no theme set, so that saving has a collection to fill.
      /// </summary>
      public static MultiSurfaceTheme GetDefaultThemeInstance()
      {
         return new ElementalBlackTheme();
      }

      /// <summary>
      /// Maps the three region flags to one of seven configuration types. For example, image and
      /// data without title gives ImageAndDataSurfaceConfiguration. All three false gives null,
      /// which AddSurfaceConfiguration treats as nothing to add.
      /// </summary>
      public static Type GetSurfaceConfigurationTypeForItem( SurfaceConfigurationItem item )
      {
         Type surfaceConfigurationType = null;

         if( item.UseImageRegion )
         {
            if( item.UseTitleRegion )
            {
               if( item.UseDataRegion )
               {
                  surfaceConfigurationType = typeof( CompleteSurfaceConfiguration );
               }
               else
               {
                  surfaceConfigurationType = typeof( ImageAndTitleSurfaceConfiguration );
               }
            }
            else
            {
               if( item.UseDataRegion )
               {
                  surfaceConfigurationType = typeof( ImageAndDataSurfaceConfiguration );
               }
               else
               {
                  surfaceConfigurationType = typeof( ImageSurfaceConfiguration );
               }
            }
         }
         else
         {
            if( item.UseTitleRegion )
            {
               if( item.UseDataRegion )
               {
                  surfaceConfigurationType = typeof( TitleAndDataSurfaceConfiguration );
               }
               else
               {
                  surfaceConfigurationType = typeof( TitleSurfaceConfiguration );
               }
            }
            else
            {
               if( item.UseDataRegion )
               {
                  surfaceConfigurationType = typeof( DataSurfaceConfiguration );
               }
            }
         }

         return surfaceConfigurationType;
      }

      /// <summary>
      /// Combines the four surface flags into one bitmask. For example, left and back set gives
      /// Left | Back; no flags set gives None.
      /// </summary>
      public static CardflowView3DSurfaces GetCardflowView3DSurfacesForItem( SurfaceConfigurationItem item )
      {
         CardflowView3DSurfaces surfaces = CardflowView3DSurfaces.None;

         if( item.IsBackSurface )
            surfaces |= CardflowView3DSurfaces.Back;

         if( item.IsCenterSurface )
            surfaces |= CardflowView3DSurfaces.Center;

         if( item.IsLeftSurface )
            surfaces |= CardflowView3DSurfaces.Left;

         if( item.IsRightSurface )
            surfaces |= CardflowView3DSurfaces.Right;

         return surfaces;
      }

      /// <summary>
      /// The model item is filled before it is added, so it enters the collection already
      /// configured.
      /// </summary>
      private void AddSurfaceConfiguration( ModelItemCollection surfaceConfigurationsMI, SurfaceConfigurationItem item )
      {
         Type surfaceConfigurationType = SurfaceConfigurationsManager.GetSurfaceConfigurationTypeForItem( item );

         if( surfaceConfigurationType != null )
         {
            ModelItem surfaceConfigurationMI = ModelFactory.CreateItem(
               m_data.EditingContext,
               surfaceConfigurationType );

            SurfaceConfigurationsManager.UpdateSurfaceConfigurationMI( item, surfaceConfigurationMI );
            surfaceConfigurationsMI.Add( surfaceConfigurationMI );
         }
      }

      /// <summary>
      /// Both updates run in every case, with no short-circuit. The item's own properties are
      /// therefore written even when the surfaces already changed.
      /// </summary>
      private static bool UpdateSurfaceConfigurationMI( SurfaceConfigurationItem item, ModelItem surfaceConfigurationMI )
      {
         bool hasChanges = SurfaceConfigurationsManager.UpdateSurfacesMIProperty(
            surfaceConfigurationMI,
            SurfaceConfigurationsManager.GetCardflowView3DSurfacesForItem( item ) );

         if( item.UpdateSurfaceConfigurationMI( surfaceConfigurationMI ) )
         {
            hasChanges = true;
         }

         return hasChanges;
      }

      /// <summary>
      /// Writes only when the wanted flags differ from the current ones. Any combination above None
      /// is stored. None clears the property instead of storing it explicitly.
      /// </summary>
      private static bool UpdateSurfacesMIProperty( ModelItem surfaceConfigurationMI, CardflowView3DSurfaces surfaces )
      {
         var currentSurfaces = ( CardflowView3DSurfaces )surfaceConfigurationMI.Properties[ CardflowView3D.SurfacesProperty ].Value.GetCurrentValue();
         bool hasChanges = false;

         if( surfaces != currentSurfaces )
         {
            if( surfaces > CardflowView3DSurfaces.None )
            {
               surfaceConfigurationMI.Properties[ CardflowView3D.SurfacesProperty ].SetValue( surfaces );
            }
            else
            {
               surfaceConfigurationMI.Properties[ CardflowView3D.SurfacesProperty ].ClearValue();
            }

            hasChanges = true;
         }

         return hasChanges;
      }

      /// <summary>
      /// Reading passes false to GetViewModelItem, while saving passes true. If the view is
      /// missing, its theme is unset, or the theme is not a MultiSurfaceTheme, the list ends up
      /// holding only blank items for all four surfaces. For example, a model with a single
      /// configuration covering Left and Center yields that item plus blank items for Right and
      /// Back.
      /// </summary>
      private void ExtractSurfaceConfigurations()
      {
         var unclaimedSurfaces = new List<CardflowView3DSurfaces>( s_completeSurfaceList );

         m_surfaceConfigurationItems = new BindingList<SurfaceConfigurationItem>();

         ModelItem viewMI = m_data.ViewManager.GetViewModelItem( false );

         if( viewMI != null )
         {
            ModelProperty theme = viewMI.Properties[ MultiSurfaceViewBase.ThemeProperty ];

            if( theme.IsSet )
            {
               ModelItem themeMI = theme.Value;

               if( typeof( MultiSurfaceTheme ).IsAssignableFrom( themeMI.ItemType ) )
               {
                  ModelItemCollection surfaceConfigurationMIs = themeMI.Properties[ "SurfaceConfigurations" ].Collection;

                  if( surfaceConfigurationMIs.Count > 0 )
                  {
                     SurfaceConfigurationItem surfaceConfigurationItem_Temp;

                     foreach( ModelItem surfaceConfigurationMI in surfaceConfigurationMIs )
                     {
                        surfaceConfigurationItem_Temp = new SurfaceConfigurationItem( m_data, surfaceConfigurationMI );

                        // Several model entries may claim the same surface. List.Remove removes
                        // the first match and simply returns false when the value is already gone,
                        // so repeated claims do no harm.
                        if( surfaceConfigurationItem_Temp.IsLeftSurface )
                        {
                           unclaimedSurfaces.Remove( CardflowView3DSurfaces.Left );
                        }

                        if( surfaceConfigurationItem_Temp.IsCenterSurface )
                        {
                           unclaimedSurfaces.Remove( CardflowView3DSurfaces.Center );
                        }

                        if( surfaceConfigurationItem_Temp.IsRightSurface )
                        {
                           unclaimedSurfaces.Remove( CardflowView3DSurfaces.Right );
                        }

                        if( surfaceConfigurationItem_Temp.IsBackSurface )
                        {
                           unclaimedSurfaces.Remove( CardflowView3DSurfaces.Back );
                        }

                        m_surfaceConfigurationItems.Add( surfaceConfigurationItem_Temp );
                     }
                  }
               }
            }
         }

         this.CreateBlankSurfaceConfigurations( unclaimedSurfaces );
      }

      /// <summary>
      /// Each entry yields one blank item with exactly one surface flag set. The items are added in
      /// the order of the given list.
      /// </summary>
      private void CreateBlankSurfaceConfigurations( List<CardflowView3DSurfaces> surfaces )
      {
         SurfaceConfigurationItem surfaceConfigurationItem_NotSet;

         foreach( CardflowView3DSurfaces surface in surfaces )
         {
            surfaceConfigurationItem_NotSet = new SurfaceConfigurationItem( m_data );

            if( surface == CardflowView3DSurfaces.Left )
            {
               surfaceConfigurationItem_NotSet.IsLeftSurface = true;
            }
            else if( surface == CardflowView3DSurfaces.Center )
            {
               surfaceConfigurationItem_NotSet.IsCenterSurface = true;
            }
            else if( surface == CardflowView3DSurfaces.Right )
            {
               surfaceConfigurationItem_NotSet.IsRightSurface = true;
            }
            else if( surface == CardflowView3DSurfaces.Back )
            {
               surfaceConfigurationItem_NotSet.IsBackSurface = true;
            }

            m_surfaceConfigurationItems.Add( surfaceConfigurationItem_NotSet );
         }
      }

      /// <summary>
      /// Fixes the order in which blank items appear. Unclaimed surfaces are removed from a copy of
      /// this array, never from the array itself.
      /// </summary>
      private static readonly CardflowView3DSurfaces[] s_completeSurfaceList = new CardflowView3DSurfaces[]
         {
            CardflowView3DSurfaces.Left ,
            CardflowView3DSurfaces.Center,
            CardflowView3DSurfaces.Right,
            CardflowView3DSurfaces.Back
         };

      /// <summary>
      /// Null until SurfaceConfigurationItems is first read. After that, the list is shared by
      /// saving, adding and Reset.
      /// </summary>
      private BindingList<SurfaceConfigurationItem> m_surfaceConfigurationItems;
      private DataGridConfigurationData m_data;
   }
}
