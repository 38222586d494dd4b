/*
 * Exposes the settings of one DataGridControl being edited in a WPF designer as bindable,
 * change-notifying properties that a configuration dialog can read and write. Each property is
 * resolved in layers: pending edits in a cache, then a snapshot of the view's values taken at
 * construction, then the grid's model item (mostly through ViewManager), then defaults read from a
 * private DataGridControl that carries the chosen view and theme. While the cache is active, which
 * is the default, setters only record edits. CommitCache then replays them through the same
 * setters with the cache turned off, so they reach the model, and then saves column and surface
 * changes. The class also builds the option lists for the dialog's pickers, and finds optional
 * theme-pack and 3D-view assemblies among the project's references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Xceed.Utils.Math;
using Xceed.Wpf.DataGrid.Views;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;
using Xceed.Wpf.DataGrid.Views.Surfaces;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary>
  /// A null from a nullable property, or the matching Is…Unknown flag being true, means the stored
  /// value has no single value of the expected type. Every setter raises PropertyChanged for both
  /// the property and its Is…Unknown companion, so bound editors can show an indeterminate state.
  /// </summary>
  public class DataGridConfigurationData : INotifyPropertyChanged
  {
    /// <summary>
    /// The order of the steps matters. The view manager must exist before anything reads the model,
    /// and the surface manager receives this half-built instance. ViewType must be readable before
    /// it is captured as the initial type. The snapshot is taken last, while the model still holds
    /// only the values from before editing.
    /// </summary>
    public DataGridConfigurationData( EditingContext editingContext, ModelItem gridModelItem )
    {
      m_editingContext = editingContext;
      m_gridMI = gridModelItem;

      // Every view-level read and write that is not cached goes through this manager, which wraps
      // the grid's model item.
      m_viewManager = new ViewManager( editingContext, gridModelItem );

      // The surface manager is handed this instance and saves its own edits when CommitCache runs.
      m_surfaceConfigurationsManager = new SurfaceConfigurationsManager( this );

      // GetValidViewType falls back to ViewManager.DefaultDataGridViewType when the grid's View is
      // unreadable, so CreateInstance always receives a type. Defaults for view properties are
      // later read from this instance.
      m_defaultValuesSourceDataGrid.View = ( UIViewBase )Activator.CreateInstance( this.GetValidViewType() );

      // Only a non-default theme is instantiated. With the default theme, the view's Theme stays
      // unset and reports its own default.
      if( this.GetValidThemeType() != ViewManager.DefaultThemeType )
      {
        ( ( ViewBase )m_defaultValuesSourceDataGrid.View ).Theme = ( Theme )Activator.CreateInstance( this.GetValidThemeType() );
      }

      // The ViewType setter compares against this. If the user picks the original type again, the
      // cached entry is dropped, and CommitCache then leaves the existing view in place instead of
      // replacing it.
      m_initialViewType = this.ViewType;

      // This needs the AssemblyReferences service from the editing context to find theme packs,
      // and it sets ThemePackWarningVisibility as a side effect.
      this.UpdateThemeItems();

      // The cache is active at this point and still empty, so every value captured here comes from
      // the model as it was loaded.
      this.SetInitialViewValues();
    }

    /// <summary>
    /// This follows the grid-level pattern also used by AllowColumnReorder, AllowColumnResize and
    /// AllowSort. A pending cached edit wins. Otherwise the value comes from ViewManager, which can
    /// return null when there is no single value. The metadata default only seeds the variable
    /// before the cache lookup.
    /// </summary>
    public bool? AllowAutoFilter
    {
      get
      {
        object value = ColumnManagerRow.AllowAutoFilterProperty.DefaultMetadata.DefaultValue;

        // GetCacheValue leaves value untouched on a miss, so a miss falls through to the
        // ViewManager read.
        if( !m_cacheActivated || !this.GetCacheValue( "AllowAutoFilter", ref value ) )
        {
          value = m_viewManager.AllowAutoFilter;
        }

        return ( bool? )value;
      }
      set
      {
        // The comparison uses the effective value, including any cached edit, so setting the same
        // value twice raises no events and adds no cache entry.
        if( this.AllowAutoFilter != value )
        {
          // While the cache is active the edit is only recorded. CommitCache later calls this same
          // setter with the cache off, which takes the else branch and writes through ViewManager.
          if( m_cacheActivated )
          {
            this.AddCacheValue( "AllowAutoFilter", value );
          }
          else
          {
            m_viewManager.AllowAutoFilter = value;
          }

          this.OnPropertyChanged( "AllowAutoFilter" );
          this.OnPropertyChanged( "IsAllowAutoFilterUnknown" );
        }
      }
    }
    /// <summary>
    /// This is derived from AllowAutoFilter and raises no event of its own; the AllowAutoFilter
    /// setter raises its name explicitly.
    /// </summary>
    public bool IsAllowAutoFilterUnknown
    {
      get
      {
        return !( this.AllowAutoFilter.HasValue );
      }
    }

    /// <summary>
    /// The ViewRelatedProperty attribute marks this as a property of the view object.
    /// SetInitialViewValues, ExportCardflowView3DStyle and ResetCardflowView3DProperties discover
    /// properties through it by reflection, so the C# property name must match the view's property
    /// name.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.CardView ) )]
    public bool? AllowCardResize
    {
      get
      {
        // GetViewPropertyValue resolves cache, then the initial snapshot, then the view model
        // item, then defaults, and can return any object.
        object value = this.GetViewPropertyValue( "AllowCardResize" );
        // Anything that is not a bool, such as null or an object of another type, is reported as
        // null, meaning unknown.
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        // SetViewPropertyValue both stores the value and raises the property and Is…Unknown
        // notifications, so this setter raises nothing itself.
        if( this.AllowCardResize != value )
        {
          this.SetViewPropertyValue( "AllowCardResize", value );
        }
      }
    }
    public bool IsAllowCardResizeUnknown
    {
      get
      {
        return !( this.AllowCardResize.HasValue );
      }
    }

    /// <summary>
    /// This has the same cache-then-ViewManager layering as AllowAutoFilter, with its default taken
    /// from ColumnManagerRow metadata.
    /// </summary>
    public bool? AllowColumnReorder
    {
      get
      {
        object value = ColumnManagerRow.AllowColumnReorderProperty.DefaultMetadata.DefaultValue;

        if( !m_cacheActivated || !this.GetCacheValue( "AllowColumnReorder", ref value ) )
        {
          value = m_viewManager.AllowColumnReorder;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.AllowColumnReorder != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "AllowColumnReorder", value );
          }
          else
          {
            m_viewManager.AllowColumnReorder = value;
          }

          this.OnPropertyChanged( "AllowColumnReorder" );
          this.OnPropertyChanged( "IsAllowColumnReorderUnknown" );
        }
      }
    }
    public bool IsAllowColumnReorderUnknown
    {
      get
      {
        return !( this.AllowColumnReorder.HasValue );
      }
    }

    public bool? AllowColumnResize
    {
      get
      {
        object value = ColumnManagerRow.AllowColumnResizeProperty.DefaultMetadata.DefaultValue;

        if( !m_cacheActivated || !this.GetCacheValue( "AllowColumnResize", ref value ) )
        {
          value = m_viewManager.AllowColumnResize;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.AllowColumnResize != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "AllowColumnResize", value );
          }
          else
          {
            m_viewManager.AllowColumnResize = value;
          }

          this.OnPropertyChanged( "AllowColumnResize" );
          this.OnPropertyChanged( "IsAllowColumnResizeUnknown" );
        }
      }
    }
    public bool IsAllowColumnResizeUnknown
    {
      get
      {
        return !( this.AllowColumnResize.HasValue );
      }
    }

    /// <summary>
    /// The same view-property pattern applies to the other bool, double and int properties below;
    /// only the view type named in the attribute differs.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public bool? IsCardFlippingEnabled
    {
      get
      {
        object value = this.GetViewPropertyValue( "IsCardFlippingEnabled" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.IsCardFlippingEnabled != value )
        {
          this.SetViewPropertyValue( "IsCardFlippingEnabled", value );
        }
      }
    }
    public bool IsIsCardFlippingEnabledUnknown
    {
      get
      {
        return !( this.IsCardFlippingEnabled.HasValue );
      }
    }

    /// <summary>
    /// The fallback default depends on the current view. Card views use GroupByControl's metadata
    /// and all others use HierarchicalGroupByControl's. That default is kept only when there is no
    /// cached edit and ViewManager reports that it found no value.
    /// </summary>
    public bool? AllowGroupingModification
    {
      get
      {
        object value = null;
        if( this.IsCardView )
        {
          value = GroupByControl.AllowGroupingModificationProperty.DefaultMetadata.DefaultValue;
        }
        else
        {
          value = HierarchicalGroupByControl.AllowGroupingModificationProperty.DefaultMetadata.DefaultValue;
        }

        if( !m_cacheActivated || !this.GetCacheValue( "AllowGroupingModification", ref value ) )
        {
          bool? newValue;
          // When this returns false the metadata default chosen above stays in place. When it
          // returns true, newValue may still be null, which is reported as unknown.
          if( m_viewManager.GetAllowGroupingModification( out newValue ) )
          {
            value = newValue;
          }
        }

        return ( bool? )value;
      }
      set
      {
        if( this.AllowGroupingModification != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "AllowGroupingModification", value );
          }
          else
          {
            // A null value is written to the model as false, even though the cache would have
            // stored null.
            m_viewManager.SetAllowGroupingModification( value.GetValueOrDefault() );
          }

          this.OnPropertyChanged( "AllowGroupingModification" );
          this.OnPropertyChanged( "IsAllowGroupingModificationUnknown" );
        }
      }
    }
    public bool IsAllowGroupingModificationUnknown
    {
      get
      {
        return !( this.AllowGroupingModification.HasValue );
      }
    }

    /// <summary>
    /// This mirrors AllowGroupingModification for the sort flag, including the view-dependent
    /// default and the null-to-false write.
    /// </summary>
    public bool? AllowGroupSort
    {
      get
      {
        object value = null;
        if( this.IsCardView )
        {
          value = GroupByControl.AllowSortProperty.DefaultMetadata.DefaultValue;
        }
        else
        {
          value = HierarchicalGroupByControl.AllowSortProperty.DefaultMetadata.DefaultValue;
        }

        if( !m_cacheActivated || !this.GetCacheValue( "AllowGroupSort", ref value ) )
        {
          bool? newValue;
          if( m_viewManager.GetAllowGroupSort( out newValue ) )
          {
            value = newValue;
          }
        }

        return ( bool? )value;
      }
      set
      {
        if( this.AllowGroupSort != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "AllowGroupSort", value );
          }
          else
          {
            m_viewManager.SetAllowGroupSort( value.GetValueOrDefault() );
          }

          this.OnPropertyChanged( "AllowGroupSort" );
          this.OnPropertyChanged( "IsAllowGroupSortUnknown" );
        }
      }
    }
    public bool IsAllowGroupSortUnknown
    {
      get
      {
        return !( this.AllowGroupSort.HasValue );
      }
    }

    public bool? AllowSort
    {
      get
      {
        object value = ColumnManagerRow.AllowSortProperty.DefaultMetadata.DefaultValue;

        if( !m_cacheActivated || !this.GetCacheValue( "AllowSort", ref value ) )
        {
          value = m_viewManager.AllowSort;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.AllowSort != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "AllowSort", value );
          }
          else
          {
            m_viewManager.AllowSort = value;
          }

          this.OnPropertyChanged( "AllowSort" );
          this.OnPropertyChanged( "IsAllowSortUnknown" );
        }
      }
    }
    public bool IsAllowSortUnknown
    {
      get
      {
        return !( this.AllowSort.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public bool? CameraLooksAtOriginOnX
    {
      get
      {
        object value = this.GetViewPropertyValue( "CameraLooksAtOriginOnX" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.CameraLooksAtOriginOnX != value )
        {
          this.SetViewPropertyValue( "CameraLooksAtOriginOnX", value );
        }
      }
    }
    public bool IsCameraLooksAtOriginOnXUnknown
    {
      get
      {
        return !( this.CameraLooksAtOriginOnX.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public bool? CameraLooksAtOriginOnY
    {
      get
      {
        object value = this.GetViewPropertyValue( "CameraLooksAtOriginOnY" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.CameraLooksAtOriginOnY != value )
        {
          this.SetViewPropertyValue( "CameraLooksAtOriginOnY", value );
        }
      }
    }
    public bool IsCameraLooksAtOriginOnYUnknown
    {
      get
      {
        return !( this.CameraLooksAtOriginOnY.HasValue );
      }
    }

    /// <summary>
    /// Double view properties use the same pattern as the bool ones: any stored value that is not a
    /// double reads as null and sets the matching Is…Unknown flag.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CameraRevolutionXAngle
    {
      get
      {
        object value = this.GetViewPropertyValue( "CameraRevolutionXAngle" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CameraRevolutionXAngle != value )
        {
          this.SetViewPropertyValue( "CameraRevolutionXAngle", value );
        }
      }
    }
    public bool IsCameraRevolutionXAngleUnknown
    {
      get
      {
        return !( this.CameraRevolutionXAngle.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CameraRevolutionYAngle
    {
      get
      {
        object value = this.GetViewPropertyValue( "CameraRevolutionYAngle" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CameraRevolutionYAngle != value )
        {
          this.SetViewPropertyValue( "CameraRevolutionYAngle", value );
        }
      }
    }
    public bool IsCameraRevolutionYAngleUnknown
    {
      get
      {
        return !( this.CameraRevolutionYAngle.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CameraXOffset
    {
      get
      {
        object value = this.GetViewPropertyValue( "CameraXOffset" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CameraXOffset != value )
        {
          this.SetViewPropertyValue( "CameraXOffset", value );
        }
      }
    }
    public bool IsCameraXOffsetUnknown
    {
      get
      {
        return !( this.CameraXOffset.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CameraYOffset
    {
      get
      {
        object value = this.GetViewPropertyValue( "CameraYOffset" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CameraYOffset != value )
        {
          this.SetViewPropertyValue( "CameraYOffset", value );
        }
      }
    }
    public bool IsCameraYOffsetUnknown
    {
      get
      {
        return !( this.CameraYOffset.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CameraZOffset
    {
      get
      {
        object value = this.GetViewPropertyValue( "CameraZOffset" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CameraZOffset != value )
        {
          this.SetViewPropertyValue( "CameraZOffset", value );
        }
      }
    }
    public bool IsCameraZOffsetUnknown
    {
      get
      {
        return !( this.CameraZOffset.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CardHeightToViewportRatio
    {
      get
      {
        object value = this.GetViewPropertyValue( "CardHeightToViewportRatio" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CardHeightToViewportRatio != value )
        {
          this.SetViewPropertyValue( "CardHeightToViewportRatio", value );
        }
      }
    }
    public bool IsCardHeightToViewportRatioUnknown
    {
      get
      {
        return !( this.CardHeightToViewportRatio.HasValue );
      }
    }

    /// <summary>
    /// Brush properties are read with an "as" cast, so an unset property and a non-Brush value both
    /// read as null. The companion flag tells the two apart.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.CardView ) )]
    public Brush CardTitleBackground
    {
      get
      {
        return this.GetViewPropertyValue( "CardTitleBackground" ) as Brush;
      }
      set
      {
        // Brushes are compared with the Media.Equals helper rather than by reference, so assigning
        // an equal brush again does not write to the model.
        if( !Xceed.Utils.Wpf.Media.Equals( this.CardTitleBackground, value ) )
        {
          this.SetViewPropertyValue( "CardTitleBackground", value );
        }
      }
    }
    public bool IsCardTitleBackgroundUnknown
    {
      get
      {
        object value = this.GetViewPropertyValue( "CardTitleBackground" );

        // Unlike the nullable properties, null counts as known here. The flag is true only when a
        // non-null object that is not a Brush is stored.
        return ( ( value != null ) && ( !( value is Brush ) ) );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardView ) )]
    public Brush CardTitleForeground
    {
      get
      {
        return this.GetViewPropertyValue( "CardTitleForeground" ) as Brush;
      }
      set
      {
        if( !Xceed.Utils.Wpf.Media.Equals( this.CardTitleForeground, value ) )
        {
          this.SetViewPropertyValue( "CardTitleForeground", value );
        }
      }
    }
    public bool IsCardTitleForegroundUnknown
    {
      get
      {
        object value = this.GetViewPropertyValue( "CardTitleForeground" );

        return ( ( value != null ) && ( !( value is Brush ) ) );
      }
    }

    /// <summary>
    /// This double property follows the same read and write path as the others, with an extra true
    /// flag passed to the attribute.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.CardView ), true )]
    public double? CardWidth
    {
      get
      {
        object value = this.GetViewPropertyValue( "CardWidth" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CardWidth != value )
        {
          this.SetViewPropertyValue( "CardWidth", value );
        }
      }
    }
    public bool IsCardWidthUnknown
    {
      get
      {
        return !( this.CardWidth.HasValue );
      }
    }

    /// <summary>
    /// The getter never returns null: an unknown stored value reads as None. That is why the setter
    /// also checks IsCellEditorDisplayConditionsUnknown. Without it, assigning None while the value
    /// is unknown would compare equal and be skipped.
    /// </summary>
    public CellEditorDisplayConditions CellEditorDisplayConditions
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.CellEditorDisplayConditionsProperty );
        if( !( value is CellEditorDisplayConditions ) )
        {
          value = CellEditorDisplayConditions.None;
        }

        return ( CellEditorDisplayConditions )value;
      }
      set
      {
        if( this.IsCellEditorDisplayConditionsUnknown || this.CellEditorDisplayConditions != value )
        {
          this.SetDataGridControlPropertyValue( "CellEditorDisplayConditions", value );

          // Each CEDC flag property is derived from this single enum and has no notification of
          // its own, so all of them are refreshed after any write.
          this.OnPropertyChanged( "CEDCRowIsBeingEdited" );
          this.OnPropertyChanged( "CEDCMouseOverCell" );
          this.OnPropertyChanged( "CEDCMouseOverRow" );
          this.OnPropertyChanged( "CEDCRowIsCurrent" );
          this.OnPropertyChanged( "CEDCCellIsCurrent" );
          this.OnPropertyChanged( "CEDCAlways" );
          this.OnPropertyChanged( "IsCellEditorDisplayConditionsUnknown" );
        }
      }
    }
    /// <summary>
    /// This checks the raw stored value instead of the getter, because the getter maps unknown
    /// values to None.
    /// </summary>
    public bool IsCellEditorDisplayConditionsUnknown
    {
      get
      {
        return !( this.GetDataGridControlPropertyValue( DataGridControl.CellEditorDisplayConditionsProperty ) is CellEditorDisplayConditions );
      }
    }
    /// <summary>
    /// Each CEDC property projects one bit of CellEditorDisplayConditions. For example, if the
    /// value is MouseOverRow | CellIsCurrent, this returns false, and setting it to true stores
    /// MouseOverRow | CellIsCurrent | RowIsBeingEdited through the combined property's setter.
    /// </summary>
    public bool? CEDCRowIsBeingEdited
    {
      get
      {
        if( !this.IsCellEditorDisplayConditionsUnknown )
        {
          return ( this.CellEditorDisplayConditions & CellEditorDisplayConditions.RowIsBeingEdited ) > 0;
        }

        return null;
      }
      set
      {
        // The setter reads value.Value, so assigning null throws InvalidOperationException.
        // Binding an unknown checkbox state back to this property is not supported.
        if( value.Value )
        {
          this.CellEditorDisplayConditions |= CellEditorDisplayConditions.RowIsBeingEdited;
        }
        else
        {
          this.CellEditorDisplayConditions &= ~CellEditorDisplayConditions.RowIsBeingEdited;
        }
      }
    }
    public bool? CEDCMouseOverCell
    {
      get
      {
        if( !this.IsCellEditorDisplayConditionsUnknown )
        {
          return ( this.CellEditorDisplayConditions & CellEditorDisplayConditions.MouseOverCell ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.CellEditorDisplayConditions |= CellEditorDisplayConditions.MouseOverCell;
        }
        else
        {
          this.CellEditorDisplayConditions &= ~CellEditorDisplayConditions.MouseOverCell;
        }
      }
    }
    public bool? CEDCMouseOverRow
    {
      get
      {
        if( !this.IsCellEditorDisplayConditionsUnknown )
        {
          return ( this.CellEditorDisplayConditions & CellEditorDisplayConditions.MouseOverRow ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.CellEditorDisplayConditions |= CellEditorDisplayConditions.MouseOverRow;
        }
        else
        {
          this.CellEditorDisplayConditions &= ~CellEditorDisplayConditions.MouseOverRow;
        }
      }
    }
    public bool? CEDCRowIsCurrent
    {
      get
      {
        if( !this.IsCellEditorDisplayConditionsUnknown )
        {
          return ( this.CellEditorDisplayConditions & CellEditorDisplayConditions.RowIsCurrent ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.CellEditorDisplayConditions |= CellEditorDisplayConditions.RowIsCurrent;
        }
        else
        {
          this.CellEditorDisplayConditions &= ~CellEditorDisplayConditions.RowIsCurrent;
        }
      }
    }
    public bool? CEDCCellIsCurrent
    {
      get
      {
        if( !this.IsCellEditorDisplayConditionsUnknown )
        {
          return ( this.CellEditorDisplayConditions & CellEditorDisplayConditions.CellIsCurrent ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.CellEditorDisplayConditions |= CellEditorDisplayConditions.CellIsCurrent;
        }
        else
        {
          this.CellEditorDisplayConditions &= ~CellEditorDisplayConditions.CellIsCurrent;
        }
      }
    }
    public bool? CEDCAlways
    {
      get
      {
        if( !this.IsCellEditorDisplayConditionsUnknown )
        {
          return ( this.CellEditorDisplayConditions & CellEditorDisplayConditions.Always ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.CellEditorDisplayConditions |= CellEditorDisplayConditions.Always;
        }
        else
        {
          this.CellEditorDisplayConditions &= ~CellEditorDisplayConditions.Always;
        }
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CenterCardXAngle
    {
      get
      {
        object value = this.GetViewPropertyValue( "CenterCardXAngle" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CenterCardXAngle != value )
        {
          this.SetViewPropertyValue( "CenterCardXAngle", value );
        }
      }
    }
    public bool IsCenterCardXAngleUnknown
    {
      get
      {
        return !( this.CenterCardXAngle.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? CenterCardYAngle
    {
      get
      {
        object value = this.GetViewPropertyValue( "CenterCardYAngle" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.CenterCardYAngle != value )
        {
          this.SetViewPropertyValue( "CenterCardYAngle", value );
        }
      }
    }
    public bool IsCenterCardYAngleUnknown
    {
      get
      {
        return !( this.CenterCardYAngle.HasValue );
      }
    }

    /// <summary>
    /// This raises no event of its own; it is refreshed by InvokeAllPropertyChanged when the view
    /// or theme type changes.
    /// </summary>
    public Visibility ChameleonVisibility
    {
      get
      {
        if( this.IsChameleonTheme )
          return Visibility.Visible;

        return Visibility.Collapsed;
      }
    }

    /// <summary>
    /// The FixedHeaders seed is replaced by ViewManager's value whenever no edit is cached.
    /// </summary>
    public GridLocation ColumnManagerRowLocation
    {
      get
      {
        object value = GridLocation.FixedHeaders;

        if( !m_cacheActivated || !this.GetCacheValue( "ColumnManagerRowLocation", ref value ) )
        {
          value = m_viewManager.GetColumnManagerRowLocation();
        }

        return ( GridLocation )value;
      }
      set
      {
        if( this.ColumnManagerRowLocation != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "ColumnManagerRowLocation", value );
          }
          else
          {
            m_viewManager.SetColumnManagerRowLocation( value );
          }

          this.OnPropertyChanged( "ColumnManagerRowLocation" );
          // HasColumnManagerRow is derived from this location, with None meaning absent, so it is
          // notified here.
          this.OnPropertyChanged( "HasColumnManagerRow" );
        }
      }
    }

    /// <summary>
    /// The collection is built on first access from the grid's Columns model collection. If the
    /// model has no such collection, this stays null and extraction is retried on every access.
    /// </summary>
    public ObservableCollection<ColumnItem> Columns
    {
      get
      {
        if( m_columns == null )
        {
          this.ExtractColumns();
        }

        return m_columns;
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public double? ColumnStretchMinWidth
    {
      get
      {
        object value = this.GetViewPropertyValue( "ColumnStretchMinWidth" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.ColumnStretchMinWidth != value )
        {
          this.SetViewPropertyValue( "ColumnStretchMinWidth", value );
        }
      }
    }
    public bool IsColumnStretchMinWidthUnknown
    {
      get
      {
        return !( this.ColumnStretchMinWidth.HasValue );
      }
    }

    /// <summary>
    /// This is false when the stretch mode is unknown or None, so the minimum width editor is
    /// enabled only for a known stretching mode.
    /// </summary>
    public bool ShouldEnableColumnStretchMinWidth
    {
      get
      {
        if( this.ColumnStretchMode.HasValue )
        {
          return ( this.ColumnStretchMode.Value != Views.ColumnStretchMode.None );
        }

        return false;
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public ColumnStretchMode? ColumnStretchMode
    {
      get
      {
        object value = this.GetViewPropertyValue( "ColumnStretchMode" );
        if( !( value is ColumnStretchMode ) )
        {
          value = null;
        }

        return ( ColumnStretchMode? )value;
      }
      set
      {
        if( this.ColumnStretchMode != value )
        {
          this.SetViewPropertyValue( "ColumnStretchMode", value );
          // The enabled state of the minimum width editor depends on the stretch mode, so it is
          // refreshed after each change.
          this.OnPropertyChanged( "ShouldEnableColumnStretchMinWidth" );
        }
      }
    }
    public bool IsColumnStretchModeUnknown
    {
      get
      {
        return !( this.ColumnStretchMode.HasValue );
      }
    }

    public EditingContext EditingContext
    {
      get
      {
        return m_editingContext;
      }
    }

    /// <summary>
    /// This has the same layering and the same unknown-as-None rule as CellEditorDisplayConditions,
    /// with the ET properties below projecting its bits.
    /// </summary>
    public EditTriggers EditTriggers
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.EditTriggersProperty );
        if( !( value is EditTriggers ) )
        {
          value = EditTriggers.None;
        }

        return ( EditTriggers )value;
      }
      set
      {
        // The unknown check allows None to be written over an unreadable value. Otherwise None
        // would compare equal to the fallback and be skipped.
        if( this.IsEditTriggersUnknown || this.EditTriggers != value )
        {
          this.SetDataGridControlPropertyValue( "EditTriggers", value );

          this.OnPropertyChanged( "ETBeginEditCommand" );
          this.OnPropertyChanged( "ETClickOnCurrentCell" );
          this.OnPropertyChanged( "ETSingleClick" );
          this.OnPropertyChanged( "ETCellIsCurrent" );
          this.OnPropertyChanged( "ETActivationGesture" );
          this.OnPropertyChanged( "ETRowIsCurrent" );
          this.OnPropertyChanged( "IsEditTriggersUnknown" );
        }
      }
    }
    public bool IsEditTriggersUnknown
    {
      get
      {
        return !( this.GetDataGridControlPropertyValue( DataGridControl.EditTriggersProperty ) is EditTriggers );
      }
    }
    /// <summary>
    /// The flag works like the CEDC properties. For example, if EditTriggers is SingleClick,
    /// setting this to true stores SingleClick | BeginEditCommand. A null assignment throws.
    /// </summary>
    public bool? ETBeginEditCommand
    {
      get
      {
        if( !this.IsEditTriggersUnknown )
        {
          return ( this.EditTriggers & EditTriggers.BeginEditCommand ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.EditTriggers |= EditTriggers.BeginEditCommand;
        }
        else
        {
          this.EditTriggers &= ~EditTriggers.BeginEditCommand;
        }
      }
    }
    public bool? ETClickOnCurrentCell
    {
      get
      {
        if( !this.IsEditTriggersUnknown )
        {
          return ( this.EditTriggers & EditTriggers.ClickOnCurrentCell ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.EditTriggers |= EditTriggers.ClickOnCurrentCell;
        }
        else
        {
          this.EditTriggers &= ~EditTriggers.ClickOnCurrentCell;
        }
      }
    }
    public bool? ETSingleClick
    {
      get
      {
        if( !this.IsEditTriggersUnknown )
        {
          return ( this.EditTriggers & EditTriggers.SingleClick ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.EditTriggers |= EditTriggers.SingleClick;
        }
        else
        {
          this.EditTriggers &= ~EditTriggers.SingleClick;
        }
      }
    }
    public bool? ETCellIsCurrent
    {
      get
      {
        if( !this.IsEditTriggersUnknown )
        {
          return ( this.EditTriggers & EditTriggers.CellIsCurrent ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.EditTriggers |= EditTriggers.CellIsCurrent;
        }
        else
        {
          this.EditTriggers &= ~EditTriggers.CellIsCurrent;
        }
      }
    }
    public bool? ETActivationGesture
    {
      get
      {
        if( !this.IsEditTriggersUnknown )
        {
          return ( this.EditTriggers & EditTriggers.ActivationGesture ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.EditTriggers |= EditTriggers.ActivationGesture;
        }
        else
        {
          this.EditTriggers &= ~EditTriggers.ActivationGesture;
        }
      }
    }
    public bool? ETRowIsCurrent
    {
      get
      {
        if( !this.IsEditTriggersUnknown )
        {
          return ( this.EditTriggers & EditTriggers.RowIsCurrent ) > 0;
        }

        return null;
      }
      set
      {
        if( value.Value )
        {
          this.EditTriggers |= EditTriggers.RowIsCurrent;
        }
        else
        {
          this.EditTriggers &= ~EditTriggers.RowIsCurrent;
        }
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? FieldOfView
    {
      get
      {
        object value = this.GetViewPropertyValue( "FieldOfView" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.FieldOfView != value )
        {
          this.SetViewPropertyValue( "FieldOfView", value );
        }
      }
    }
    public bool IsFieldOfViewUnknown
    {
      get
      {
        return !( this.FieldOfView.HasValue );
      }
    }

    /// <summary>
    /// This is an integer view property; any stored value that is not an int reads as null.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.TableView ), true )]
    public int? FixedColumnCount
    {
      get
      {
        object value = this.GetViewPropertyValue( "FixedColumnCount" );
        if( !( value is int ) )
        {
          value = null;
        }

        return ( int? )value;
      }
      set
      {
        if( this.FixedColumnCount != value )
        {
          this.SetViewPropertyValue( "FixedColumnCount", value );
        }
      }
    }
    public bool IsFixedColumnCountUnknown
    {
      get
      {
        return !( this.FixedColumnCount.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public double? FixedColumnSplitterWidth
    {
      get
      {
        object value = this.GetViewPropertyValue( "FixedColumnSplitterWidth" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.FixedColumnSplitterWidth != value )
        {
          this.SetViewPropertyValue( "FixedColumnSplitterWidth", value );
        }
      }
    }
    public bool IsFixedColumnSplitterWidthUnknown
    {
      get
      {
        return !( this.FixedColumnSplitterWidth.HasValue );
      }
    }

    /// <summary>
    /// This is read only when the valid theme type is or derives from ChameleonTheme. For any other
    /// theme it reads as null and so counts as unknown.
    /// </summary>
    [ThemeRelatedProperty( typeof( Views.CardflowView3D ), typeof( Views.ChameleonTheme ) )]
    public Color? GradientDarkColor
    {
      get
      {
        object value = null;

        if( this.IsChameleonTheme )
        {
          value = this.GetThemePropertyValue( ChameleonTheme.GradientDarkColorProperty );
          if( !( value is Color ) )
          {
            value = null;
          }
        }

        return ( Color? )value;
      }
      set
      {
        // An unknown value is always overwritten, even when the new value is also null. A known
        // value equal to the new one is skipped.
        if( ( !this.IsGradientDarkColorUnknown ) && ( this.GradientDarkColor == value ) )
          return;

        // Without a cache, this writes into the Theme object held by the view model item. If the
        // view has no item or no theme object, nothing is stored, but notifications are still
        // raised.
        this.SetThemePropertyValue( "GradientDarkColor", value );
      }
    }
    public bool IsGradientDarkColorUnknown
    {
      get
      {
        return !( this.GradientDarkColor.HasValue );
      }
    }

    [ThemeRelatedProperty( typeof( Views.CardflowView3D ), typeof( Views.ChameleonTheme ) )]
    public Color? GradientLightColor
    {
      get
      {
        object value = null;

        if( this.IsChameleonTheme )
        {
          value = this.GetThemePropertyValue( ChameleonTheme.GradientLightColorProperty );
          if( !( value is Color ) )
          {
            value = null;
          }
        }

        return ( Color? )value;
      }
      set
      {
        if( ( !this.IsGradientLightColorUnknown ) && ( this.GradientLightColor == value ) )
          return;

        this.SetThemePropertyValue( "GradientLightColor", value );
      }
    }
    public bool IsGradientLightColorUnknown
    {
      get
      {
        return !( this.GradientLightColor.HasValue );
      }
    }

    /// <summary>
    /// The FixedHeaders seed is replaced by ViewManager's value unless an edit is cached.
    /// </summary>
    public GridLocation GroupByControlLocation
    {
      get
      {
        object value = GridLocation.FixedHeaders;

        if( !m_cacheActivated || !this.GetCacheValue( "GroupByControlLocation", ref value ) )
        {
          value = m_viewManager.GetGroupByControlLocation();
        }

        return ( GridLocation )value;
      }
      set
      {
        if( this.GroupByControlLocation != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "GroupByControlLocation", value );
          }
          else
          {
            m_viewManager.SetGroupByControlLocation( value );
          }

          // Both the presence flag and the enabled state of NoGroupContent depend on this
          // location.
          this.OnPropertyChanged( "GroupByControlLocation" );
          this.OnPropertyChanged( "HasGroupByControl" );
          this.OnPropertyChanged( "ShouldEnableNoGroupContent" );
        }
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public double? GroupLevelIndicatorWidth
    {
      get
      {
        object value = this.GetViewPropertyValue( "GroupLevelIndicatorWidth" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.GroupLevelIndicatorWidth != value )
        {
          this.SetViewPropertyValue( "GroupLevelIndicatorWidth", value );
        }
      }
    }
    public bool IsGroupLevelIndicatorWidthUnknown
    {
      get
      {
        return !( this.GroupLevelIndicatorWidth.HasValue );
      }
    }

    /// <summary>
    /// This is true for any location other than None. It raises no event of its own and is notified
    /// by the ColumnManagerRowLocation setter.
    /// </summary>
    public bool HasColumnManagerRow
    {
      get
      {
        return ( this.ColumnManagerRowLocation != GridLocation.None );
      }
    }

    public bool HasGroupByControl
    {
      get
      {
        return ( this.GroupByControlLocation != GridLocation.None );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardView ) )]
    public bool? HideEmptyCells
    {
      get
      {
        object value = this.GetViewPropertyValue( "HideEmptyCells" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.HideEmptyCells != value )
        {
          this.SetViewPropertyValue( "HideEmptyCells", value );
        }
      }
    }
    public bool IsHideEmptyCellsUnknown
    {
      get
      {
        return !( this.HideEmptyCells.HasValue );
      }
    }

    /// <summary>
    /// The grid-line brush uses the same Brush pattern as CardTitleBackground.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public Brush HorizontalGridLineBrush
    {
      get
      {
        return this.GetViewPropertyValue( "HorizontalGridLineBrush" ) as Brush;
      }
      set
      {
        if( !Xceed.Utils.Wpf.Media.Equals( this.HorizontalGridLineBrush, value ) )
        {
          this.SetViewPropertyValue( "HorizontalGridLineBrush", value );
        }
      }
    }
    public bool IsHorizontalGridLineBrushUnknown
    {
      get
      {
        object value = this.GetViewPropertyValue( "HorizontalGridLineBrush" );

        // A non-null, non-Brush value makes this true; null is treated as known.
        return ( ( !( value is Brush ) ) && ( value != null ) );
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public double? HorizontalGridLineThickness
    {
      get
      {
        object value = this.GetViewPropertyValue( "HorizontalGridLineThickness" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.HorizontalGridLineThickness != value )
        {
          this.SetViewPropertyValue( "HorizontalGridLineThickness", value );
        }
      }
    }
    public bool IsHorizontalGridLineThicknessUnknown
    {
      get
      {
        return !( this.HorizontalGridLineThickness.HasValue );
      }
    }

    /// <summary>
    /// The attribute names no view type, so export and reset ignore this property, but
    /// SetInitialViewValues still considers it.
    /// </summary>
    [ViewRelatedProperty()]
    public GridLocation InsertionRowLocation
    {
      get
      {
        // None is only a seed. The result comes from the cache, the initial snapshot or
        // ViewManager.
        object value = GridLocation.None;

        if( !m_cacheActivated || !this.GetCacheValue( "InsertionRowLocation", ref value ) )
        {
          // While the cache is active, the snapshot value taken at construction is preferred over
          // the live model. Without a cache the value is always read from ViewManager.
          if( !m_cacheActivated || !this.GetInitialViewValue( "InsertionRowLocation", ref value ) )
          {
            value = m_viewManager.GetInsertionRowLocation();
          }
        }

        return ( GridLocation )value;
      }
      set
      {
        if( this.InsertionRowLocation != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "InsertionRowLocation", value );
          }
          else
          {
            m_viewManager.SetInsertionRowLocation( value );
          }

          this.OnPropertyChanged( "InsertionRowLocation" );
        }
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public bool? IsAlternatingRowStyleEnabled
    {
      get
      {
        object value = this.GetViewPropertyValue( "IsAlternatingRowStyleEnabled" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.IsAlternatingRowStyleEnabled != value )
        {
          this.SetViewPropertyValue( "IsAlternatingRowStyleEnabled", value );
        }
      }
    }
    public bool IsIsAlternatingRowStyleEnabledUnknown
    {
      get
      {
        return !( this.IsAlternatingRowStyleEnabled.HasValue );
      }
    }

    /// <summary>
    /// The check uses IsAssignableFrom, so any view type derived from CardView also counts. When
    /// the view type is unknown, the default view type is tested.
    /// </summary>
    public bool IsCardView
    {
      get
      {
        Type viewType = this.GetValidViewType();

        return typeof( CardView ).IsAssignableFrom( viewType );
      }
    }

    /// <summary>
    /// The check uses IsAssignableFrom, so themes derived from ChameleonTheme count too. An unknown
    /// theme is treated as the default theme type.
    /// </summary>
    public bool IsChameleonTheme
    {
      get
      {
        Type themeType = this.GetValidThemeType();

        return typeof( ChameleonTheme ).IsAssignableFrom( themeType );
      }
    }

    /// <summary>
    /// Grid-level properties like this one read through GetDataGridControlPropertyValue. A stored
    /// value that is not a bool reads as null.
    /// </summary>
    public bool? IsDeleteCommandEnabled
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.IsDeleteCommandEnabledProperty );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.IsDeleteCommandEnabled != value )
        {
          this.SetDataGridControlPropertyValue( "IsDeleteCommandEnabled", value );
        }
      }
    }
    public bool IsIsDeleteCommandEnabledUnknown
    {
      get
      {
        return !( this.IsDeleteCommandEnabled.HasValue );
      }
    }

    public bool IsTableView
    {
      get
      {
        Type viewType = this.GetValidViewType();

        return typeof( TableView ).IsAssignableFrom( viewType );
      }
    }

    public ItemScrollingBehavior? ItemScrollingBehavior
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.ItemScrollingBehaviorProperty );
        if( !( value is ItemScrollingBehavior ) )
        {
          value = null;
        }

        return ( ItemScrollingBehavior? )value;
      }
      set
      {
        if( this.ItemScrollingBehavior != value )
        {
          // SetDataGridControlPropertyValue raises the ItemScrollingBehavior notifications itself.
          // The next two lines refresh the checkbox view of the same value.
          this.SetDataGridControlPropertyValue( "ItemScrollingBehavior", value );

          this.OnPropertyChanged( "EnableRealTimeScrolling" );
          this.OnPropertyChanged( "IsEnableRealTimeScrollingUnknown" );
        }
      }
    }
    public bool IsItemScrollingBehaviorUnknown
    {
      get
      {
        return !( this.ItemScrollingBehavior.HasValue );
      }
    }

    /// <summary>
    /// This presents ItemScrollingBehavior as a checkbox: Immediate is true, any other known value
    /// is false, and unknown is null.
    /// </summary>
    public bool? EnableRealTimeScrolling
    {
      get
      {
        ItemScrollingBehavior? itemScrollingBehavior = this.ItemScrollingBehavior;

        if( itemScrollingBehavior == null )
        {
          return null;
        }

        return ( itemScrollingBehavior.Value == Xceed.Wpf.DataGrid.ItemScrollingBehavior.Immediate );
      }
      set
      {
        // A true value maps to Immediate and false maps to Deferred. A null value throws because
        // of .Value.
        if( value.Value )
        {
          this.ItemScrollingBehavior = Xceed.Wpf.DataGrid.ItemScrollingBehavior.Immediate;
        }
        else
        {
          this.ItemScrollingBehavior = Xceed.Wpf.DataGrid.ItemScrollingBehavior.Deferred;
        }
      }
    }
    /// <summary>
    /// This simply forwards to IsItemScrollingBehaviorUnknown.
    /// </summary>
    public bool IsEnableRealTimeScrollingUnknown
    {
      get
      {
        return this.IsItemScrollingBehaviorUnknown;
      }
    }

    public NavigationBehavior? NavigationBehavior
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.NavigationBehaviorProperty );
        if( !( value is NavigationBehavior ) )
        {
          value = null;
        }

        return ( NavigationBehavior? )value;
      }
      set
      {
        if( this.NavigationBehavior != value )
        {
          this.SetDataGridControlPropertyValue( "NavigationBehavior", value );
        }
      }
    }
    public bool IsNavigationBehaviorUnknown
    {
      get
      {
        return !( this.NavigationBehavior.HasValue );
      }
    }

    /// <summary>
    /// This is resolved from the cache, then ViewManager, then the metadata default of the group-by
    /// control that matches the current view. The "as string" cast turns non-string content into
    /// null, which counts as unknown and disables the NoGroupContent editor.
    /// </summary>
    public string NoGroupContent
    {
      get
      {
        object value = null;

        if( !m_cacheActivated || !this.GetCacheValue( "NoGroupContent", ref value ) )
        {
          // A false return means ViewManager found no value, so the control's metadata default is
          // used.
          if( !m_viewManager.GetNoGroupContent( ref value ) )
          {
            if( this.IsCardView )
            {
              value = GroupByControl.NoGroupContentProperty.DefaultMetadata.DefaultValue;
            }
            else
            {
              value = HierarchicalGroupByControl.NoGroupContentProperty.DefaultMetadata.DefaultValue;
            }
          }
        }

        return value as string;
      }
      set
      {
        if( this.NoGroupContent != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "NoGroupContent", value );
          }
          else
          {
            m_viewManager.SetNoGroupContent( value );
          }

          this.OnPropertyChanged( "NoGroupContent" );
          this.OnPropertyChanged( "IsNoGroupContentUnknown" );
        }
      }
    }
    /// <summary>
    /// Null from the cast above also counts as unknown, so non-string content is unknown.
    /// </summary>
    public bool IsNoGroupContentUnknown
    {
      get
      {
        return ( this.NoGroupContent == null );
      }
    }

    public bool? ReadOnly
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.ReadOnlyProperty );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.ReadOnly != value )
        {
          this.SetDataGridControlPropertyValue( "ReadOnly", value );
        }
      }
    }
    public bool IsReadOnlyUnknown
    {
      get
      {
        return !( this.ReadOnly.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public double? RowSelectorPaneWidth
    {
      get
      {
        object value = this.GetViewPropertyValue( "RowSelectorPaneWidth" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.RowSelectorPaneWidth != value )
        {
          this.SetViewPropertyValue( "RowSelectorPaneWidth", value );
        }
      }
    }
    public bool IsRowSelectorPaneWidthUnknown
    {
      get
      {
        return !( this.RowSelectorPaneWidth.HasValue );
      }
    }

    /// <summary>
    /// The value lives as a Setter in an implicit Style for ScrollTip in the grid's Resources, not
    /// as a grid property. The alias string is used as both the cache key and the notified property
    /// name.
    /// </summary>
    public HorizontalAlignment? ScrollTipHorizontalAlignment
    {
      get
      {
        // When no matching Style or Setter exists, the result is HorizontalAlignmentProperty's
        // metadata default.
        object value = this.GetResourceStyleSetterValue( typeof( ScrollTip ), FrameworkElement.HorizontalAlignmentProperty, "ScrollTipHorizontalAlignment" );
        if( !( value is HorizontalAlignment ) )
        {
          value = null;
        }

        return ( HorizontalAlignment? )value;
      }
      set
      {
        if( this.ScrollTipHorizontalAlignment != value )
        {
          // The helper raises "ScrollTipHorizontalAlignment" and
          // "IsScrollTipHorizontalAlignmentUnknown". The next line refreshes the combined flag.
          this.SetResourceStyleSetterValue( typeof( ScrollTip ), FrameworkElement.HorizontalAlignmentProperty, "ScrollTipHorizontalAlignment", value );
          this.OnPropertyChanged( "IsScrollTipAlignmentUnknown" );
        }
      }
    }
    public bool IsScrollTipHorizontalAlignmentUnknown
    {
      get
      {
        return !( this.ScrollTipHorizontalAlignment.HasValue );
      }
    }

    public VerticalAlignment? ScrollTipVerticalAlignment
    {
      get
      {
        object value = this.GetResourceStyleSetterValue( typeof( ScrollTip ), FrameworkElement.VerticalAlignmentProperty, "ScrollTipVerticalAlignment" );
        if( !( value is VerticalAlignment ) )
        {
          value = null;
        }

        return ( VerticalAlignment? )value;
      }
      set
      {
        if( this.ScrollTipVerticalAlignment != value )
        {
          this.SetResourceStyleSetterValue( typeof( ScrollTip ), FrameworkElement.VerticalAlignmentProperty, "ScrollTipVerticalAlignment", value );
          this.OnPropertyChanged( "IsScrollTipAlignmentUnknown" );
        }
      }
    }
    public bool IsScrollTipVerticalAlignmentUnknown
    {
      get
      {
        return !( this.ScrollTipVerticalAlignment.HasValue );
      }
    }
    /// <summary>
    /// This is true when either alignment is unknown. Both alignment setters notify it.
    /// </summary>
    public bool IsScrollTipAlignmentUnknown
    {
      get
      {
        return ( this.IsScrollTipHorizontalAlignmentUnknown || this.IsScrollTipVerticalAlignmentUnknown );
      }
    }

    public SelectionMode? SelectionMode
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.SelectionModeProperty );
        if( !( value is SelectionMode ) )
        {
          value = null;
        }

        return ( SelectionMode? )value;
      }
      set
      {
        if( this.SelectionMode != value )
        {
          this.SetDataGridControlPropertyValue( "SelectionMode", value );
        }
      }
    }
    public bool IsSelectionModeUnknown
    {
      get
      {
        return !( this.SelectionMode.HasValue );
      }
    }

    /// <summary>
    /// The setter has no equality check, so every assignment stores the pen and refreshes the three
    /// derived values. The pen helpers below assign it only after detecting a change.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.CardView ) )]
    public Pen SeparatorLinePen
    {
      get
      {
        return this.GetViewPropertyValue( "SeparatorLinePen" ) as Pen;
      }
      set
      {
        this.SetViewPropertyValue( "SeparatorLinePen", value );

        this.OnPropertyChanged( "SeparatorLinePenBrush" );
        this.OnPropertyChanged( "SeparatorLinePenDashStyle" );
        this.OnPropertyChanged( "SeparatorLinePenThickness" );
      }
    }
    /// <summary>
    /// Null counts as known, as with the brush flags. Only a non-Pen object makes this true.
    /// </summary>
    public bool IsSeparatorLinePenUnknown
    {
      get
      {
        object value = this.GetViewPropertyValue( "SeparatorLinePen" );

        return ( ( value != null ) && ( !( value is Pen ) ) );
      }
    }

    /// <summary>
    /// Pen parts are edited by building a new Pen and assigning it through SeparatorLinePen, never
    /// by mutating the stored pen. This keeps every change on the cache or model write path.
    /// </summary>
    public Brush SeparatorLinePenBrush
    {
      get
      {
        Pen pen = this.SeparatorLinePen;
        if( pen != null )
          return pen.Brush;

        return null;
      }
      set
      {
        if( !Xceed.Utils.Wpf.Media.Equals( this.SeparatorLinePenBrush, value ) )
        {
          Pen pen = this.SeparatorLinePen;
          Pen newPen = null;

          // With no pen yet, the thickness comes from the null thickness through
          // GetValueOrDefault, so it is 0. The dash style likewise reads as null.
          if( pen == null )
          {
            newPen = new Pen( value, this.SeparatorLinePenThickness.GetValueOrDefault() );
            newPen.DashStyle = this.SeparatorLinePenDashStyle;
          }
          else
          {
            // The existing pen is cloned so that its other settings carry over, while the stored
            // instance is not modified.
            newPen = pen.Clone();
            newPen.Brush = value;
          }

          this.SeparatorLinePen = newPen;
        }
      }
    }

    public DashStyle SeparatorLinePenDashStyle
    {
      get
      {
        Pen pen = this.SeparatorLinePen;
        if( pen != null )
          return pen.DashStyle;

        return null;
      }
      set
      {
        // DashStyle objects are compared with the != operator.
        if( this.SeparatorLinePenDashStyle != value )
        {
          Pen pen = this.SeparatorLinePen;
          Pen newPen = null;

          if( pen == null )
          {
            // When no pen exists yet, it is created from the current brush, which is null in that
            // case, and a thickness of 0.
            newPen = new Pen( this.SeparatorLinePenBrush, this.SeparatorLinePenThickness.GetValueOrDefault() );
          }
          else
          {
            newPen = pen.Clone();
          }

          newPen.DashStyle = value;
          this.SeparatorLinePen = newPen;
        }
      }
    }

    public double? SeparatorLinePenThickness
    {
      get
      {
        Pen pen = this.SeparatorLinePen;
        if( pen != null )
          return pen.Thickness;

        return null;
      }
      // A pen has no null thickness, so setting null does nothing. Otherwise, thicknesses within
      // the DoubleUtil.AreClose tolerance count as equal, so tiny rounding differences do not
      // store a new pen.
      set
      {
        double? oldValue = this.SeparatorLinePenThickness;

        if( value == null )
          return;

        if( ( ( oldValue == null ) && ( value != null ) ) || ( oldValue != null ) && ( value == null ) || !DoubleUtil.AreClose( oldValue.Value, value.Value ) )
        {
          Pen pen = this.SeparatorLinePen;
          Pen newPen = null;

          if( pen == null )
          {
            newPen = new Pen( this.SeparatorLinePenBrush, value.Value );
            newPen.DashStyle = this.SeparatorLinePenDashStyle;
          }
          else
          {
            newPen = pen.Clone();
            newPen.Thickness = value.Value;
          }

          this.SeparatorLinePen = newPen;
        }
      }
    }

    /// <summary>
    /// This is refreshed from the GroupByControlLocation setter only. It is true when a group-by
    /// control is shown and the text is readable as a string.
    /// </summary>
    public bool ShouldEnableNoGroupContent
    {
      get
      {
        return this.HasGroupByControl && ( this.NoGroupContent != null );
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public bool? ShowFixedColumnSplitter
    {
      get
      {
        object value = this.GetViewPropertyValue( "ShowFixedColumnSplitter" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.ShowFixedColumnSplitter != value )
        {
          this.SetViewPropertyValue( "ShowFixedColumnSplitter", value );
        }
      }
    }
    public bool IsShowFixedColumnSplitterUnknown
    {
      get
      {
        return !( this.ShowFixedColumnSplitter.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public bool? ShowReflections
    {
      get
      {
        object value = this.GetViewPropertyValue( "ShowReflections" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.ShowReflections != value )
        {
          this.SetViewPropertyValue( "ShowReflections", value );
        }
      }
    }
    public bool IsShowReflectionsUnknown
    {
      get
      {
        return !( this.ShowReflections.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public bool? ShowRowSelectorPane
    {
      get
      {
        object value = this.GetViewPropertyValue( "ShowRowSelectorPane" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.ShowRowSelectorPane != value )
        {
          this.SetViewPropertyValue( "ShowRowSelectorPane", value );
        }
      }
    }
    public bool IsShowRowSelectorPaneUnknown
    {
      get
      {
        return !( this.ShowRowSelectorPane.HasValue );
      }
    }

    /// <summary>
    /// The attribute names UIViewBase as the view type.
    /// </summary>
    [ViewRelatedProperty( typeof( Views.UIViewBase ) )]
    public bool? ShowScrollTip
    {
      get
      {
        object value = this.GetViewPropertyValue( "ShowScrollTip" );
        if( !( value is bool ) )
        {
          value = null;
        }

        return ( bool? )value;
      }
      set
      {
        if( this.ShowScrollTip != value )
        {
          this.SetViewPropertyValue( "ShowScrollTip", value );
        }
      }
    }
    public bool IsShowScrollTipUnknown
    {
      get
      {
        return !( this.ShowScrollTip.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public int? SideCardsCount
    {
      get
      {
        object value = this.GetViewPropertyValue( "SideCardsCount" );
        if( !( value is int ) )
        {
          value = null;
        }

        return ( int? )value;
      }
      set
      {
        if( this.SideCardsCount != value )
        {
          this.SetViewPropertyValue( "SideCardsCount", value );
        }
      }
    }
    public bool IsSideCardsCountUnknown
    {
      get
      {
        return !( this.SideCardsCount.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? SideCardsXSpacing
    {
      get
      {
        object value = this.GetViewPropertyValue( "SideCardsXSpacing" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.SideCardsXSpacing != value )
        {
          this.SetViewPropertyValue( "SideCardsXSpacing", value );
        }
      }
    }
    public bool IsSideCardsXSpacingUnknown
    {
      get
      {
        return !( this.SideCardsXSpacing.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? SideCardsXAngle
    {
      get
      {
        object value = this.GetViewPropertyValue( "SideCardsXAngle" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.SideCardsXAngle != value )
        {
          this.SetViewPropertyValue( "SideCardsXAngle", value );
        }
      }
    }
    public bool IsSideCardsXAngleUnknown
    {
      get
      {
        return !( this.SideCardsXAngle.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? SideCardsXOffset
    {
      get
      {
        object value = this.GetViewPropertyValue( "SideCardsXOffset" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.SideCardsXOffset != value )
        {
          this.SetViewPropertyValue( "SideCardsXOffset", value );
        }
      }
    }
    public bool IsSideCardsXOffsetUnknown
    {
      get
      {
        return !( this.SideCardsXOffset.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? SideCardsYAngle
    {
      get
      {
        object value = this.GetViewPropertyValue( "SideCardsYAngle" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.SideCardsYAngle != value )
        {
          this.SetViewPropertyValue( "SideCardsYAngle", value );
        }
      }
    }
    public bool IsSideCardsYAngleUnknown
    {
      get
      {
        return !( this.SideCardsYAngle.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? SideCardsZOffset
    {
      get
      {
        object value = this.GetViewPropertyValue( "SideCardsZOffset" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.SideCardsZOffset != value )
        {
          this.SetViewPropertyValue( "SideCardsZOffset", value );
        }
      }
    }
    public bool IsSideCardsZOffsetUnknown
    {
      get
      {
        return !( this.SideCardsZOffset.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.CardflowView3D ) )]
    public double? SideCardsZSpacing
    {
      get
      {
        object value = this.GetViewPropertyValue( "SideCardsZSpacing" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.SideCardsZSpacing != value )
        {
          this.SetViewPropertyValue( "SideCardsZSpacing", value );
        }
      }
    }
    public bool IsSideCardsZSpacingUnknown
    {
      get
      {
        return !( this.SideCardsZSpacing.HasValue );
      }
    }

    /// <summary>
    /// The list is owned by the surface configurations manager, which saves its own edits in
    /// CommitCache.
    /// </summary>
    public BindingList<SurfaceConfigurationItem> SurfaceConfigurationItems
    {
      get
      {
        return m_surfaceConfigurationsManager.SurfaceConfigurationItems;
      }
    }

    /// <summary>
    /// This is rebuilt in place by UpdateThemeItems, so a bound picker sees Clear and Add
    /// notifications instead of a new collection.
    /// </summary>
    public ObservableCollection<DictionaryEntry> ThemeItems
    {
      get
      {
        return m_themeItems;
      }
    }
    /// <summary>
    /// This fills ThemeItems for the current view type. The first entry is the default theme. It is
    /// followed by built-in themes that Theme.IsViewSupported accepts, then exported themes from
    /// theme-pack assemblies found among the project's references. At the end the warning
    /// visibility is updated.
    /// </summary>
    private void UpdateThemeItems()
    {
      if( m_themeItems == null )
      {
        m_themeItems = new ObservableCollection<DictionaryEntry>();
      }

      Type viewType = this.GetValidViewType();

      m_themeItems.Clear();

      // Views deriving from MultiSurfaceViewBase are offered the cardflow theme list, labelled
      // "Default". All other views get the system themes, labelled "System (auto)".
      if( typeof( MultiSurfaceViewBase ).IsAssignableFrom( viewType ) )
      {
        m_themeItems.Add( new DictionaryEntry( ViewManager.DefaultThemeType, "Default" ) );
        foreach( Type themeType in s_cardflowThemes )
        {
          if( Theme.IsViewSupported( viewType, themeType ) )
          {
            m_themeItems.Add( new DictionaryEntry( themeType, FormatThemeName( themeType.Name ) ) );
          }
        }
      }
      else
      {
        m_themeItems.Add( new DictionaryEntry( ViewManager.DefaultThemeType, "System (auto)" ) );
        foreach( Type themeType in s_systemThemes )
        {
          if( Theme.IsViewSupported( viewType, themeType ) )
          {
            m_themeItems.Add( new DictionaryEntry( themeType, FormatThemeName( themeType.Name ) ) );
          }
        }
      }

      Assembly themePack1Asm = null;
      Assembly themePack2Asm = null;

      string publicKeyToken = "";
      // This cast assumes the editing context holds an AssemblyReferences item. The list is
      // scanned twice: once to learn the naming suffix and once to find the packs.
      AssemblyReferences asmsRefs = ( AssemblyReferences )m_editingContext.Items.GetValue( typeof( AssemblyReferences ) );
      foreach( AssemblyName asmName in asmsRefs.ReferencedAssemblies )
      {
        // Only a reference named Xceed.Wpf.DataGrid whose public key token passes
        // IsXceedPublicKeyToken supplies the suffix.
        if( ( asmName.Name == "Xceed.Wpf.DataGrid" ) && IsXceedPublicKeyToken( asmName.GetPublicKeyToken() ) )
        {
          // The suffix is everything from ", Version=" onward in the grid assembly's full name, so
          // that a pack matches only when its version, culture and token equal the grid's. If no
          // match is found, the suffix stays empty and a pack must be referenced by its bare name.
          publicKeyToken = asmName.FullName.Substring( asmName.FullName.IndexOf( ", Version=" ) );
          break;
        }
      }

      string themePack1FullName = "Xceed.Wpf.DataGrid.ThemePack.1" + publicKeyToken;
      string themePack2FullName = "Xceed.Wpf.DataGrid.ThemePack.2" + publicKeyToken;

      // Each pack is loaded only when a referenced assembly's full name equals the built name
      // exactly.
      foreach( AssemblyName asmName in asmsRefs.ReferencedAssemblies )
      {
        if( asmName.FullName == themePack1FullName )
        {
          themePack1Asm = Assembly.Load( asmName );
        }
        else if( asmName.FullName == themePack2FullName )
        {
          themePack2Asm = Assembly.Load( asmName );
        }
      }

      if( themePack1Asm != null )
        this.AddThemesFromAssembly( viewType, themePack1Asm );

      if( themePack2Asm != null )
        this.AddThemesFromAssembly( viewType, themePack2Asm );

      // The warning is hidden only when both packs were loaded. Finding just one still shows it.
      this.ThemePackWarningVisibility = ( ( themePack1Asm != null ) && ( themePack2Asm != null ) ) ? Visibility.Collapsed : Visibility.Visible;
    }
    /// <summary>
    /// This adds every exported, non-abstract Theme subclass in the assembly that supports the
    /// given view. Themes added this way carry the same formatted display names as built-in ones.
    /// </summary>
    private void AddThemesFromAssembly( System.Type viewType, Assembly assembly )
    {
      Type[] exportedTypes = assembly.GetExportedTypes();

      foreach( Type type in exportedTypes )
      {
        if( typeof( Theme ).IsAssignableFrom( type ) && Theme.IsViewSupported( viewType, type ) && !type.IsAbstract )
        {
          m_themeItems.Add( new DictionaryEntry( type, DataGridConfigurationData.FormatThemeName( type.Name ) ) );
        }
      }
    }
    /// <summary>
    /// A null token returns false. Otherwise each byte is written as two lowercase hex digits and
    /// the result is compared with a fixed lowercased token string. An empty token produces an
    /// empty string and does not match.
    /// </summary>
    private static bool IsXceedPublicKeyToken( byte[] keyTokenArray )
    {
      if( keyTokenArray == null )
        return false;

      StringBuilder keyToken = new StringBuilder( keyTokenArray.Length * 2 );
      foreach( byte b in keyTokenArray )
      {
        keyToken.AppendFormat( "{0:x2}", b );
      }

      return ( keyToken.ToString() == "ba83ff368b7563c6".ToLower() );
    }
    /// <summary>
    /// This turns a type name into a display label. For example, "LunaNormalColorTheme" loses its
    /// trailing "Theme" (matched case-insensitively), giving "LunaNormalColor". The loop then
    /// produces "Luna normal color", and "ZuneNormalColorTheme" likewise becomes "Zune normal
    /// color".
    /// </summary>
    private static object FormatThemeName( string themeName )
    {
      if( themeName.ToLower().EndsWith( "theme" ) )
      {
        themeName = themeName.Substring( 0, themeName.Length - 5 );
      }

      int length = themeName.Length;
      // Names of fewer than two characters are returned unchanged after the suffix is stripped.
      // For example, a type named exactly "Theme" yields an empty label.
      if( length < 2 )
      {
        return themeName;
      }

      int i = 1;
      bool wordStart = false;
      // The first character is always copied as is, and the buffer is sized for the worst case of
      // a space before every letter.
      StringBuilder sb = new StringBuilder( themeName.Substring( 0, 1 ), length * 2 );

      for( ; i < length; i++ )
      {
        // wordStart is set by the first lowercase letter or digit and is never reset. Leading
        // capitals such as "AB" in "ABTest" are kept together, but after that every uppercase
        // letter starts a new lowercased word.
        if( char.IsLower( themeName[ i ] ) || char.IsDigit( themeName[ i ] ) )
        {
          wordStart = true;

          sb.Append( themeName[ i ] );
        }
        else if( wordStart )
        {
          sb.Append( ' ' );
          sb.Append( char.ToLower( themeName[ i ] ) );
        }
        else
        {
          sb.Append( themeName[ i ] );
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// This is set by UpdateThemeItems. The setter notifies only on an actual change.
    /// </summary>
    public Visibility ThemePackWarningVisibility
    {
      get
      {
        return m_themePackWarningVisibility;
      }
      set
      {
        if( value != m_themePackWarningVisibility )
        {
          m_themePackWarningVisibility = value;

          this.OnPropertyChanged( "ThemePackWarningVisibility" );
        }
      }
    }

    /// <summary>
    /// While the cache is active, the theme is taken from a cached edit or the initial snapshot. If
    /// only the view type was changed in the cache, the theme is that of the new default-value
    /// view. Otherwise it is read from the model. A null result means the default theme, and a type
    /// that is not a Theme is reported as null, meaning unknown.
    /// </summary>
    [ViewRelatedProperty()]
    public Type ThemeType
    {
      get
      {
        object value = null;
        bool valueFound = false;

        if( m_cacheActivated )
        {
          if( this.GetCacheValue( "ThemeType", ref value ) || this.GetInitialViewValue( "ThemeType", ref value ) )
          {
            valueFound = true;
          }
          else
          {
            // A changed view type means the model's view is no longer the one that will be saved,
            // so its theme is not used.
            object cachedViewType = null;
            if( this.GetCacheValue( "ViewType", ref cachedViewType ) )
            {
              // The default-value view's Theme is set by the ViewType setter only when the new
              // view supports the current theme. An unset Theme leaves the value null, which maps
              // to the default type below.
              object defaultValue = this.GetViewPropertyDefaultValue( "Theme" );
              if( defaultValue != null )
              {
                value = defaultValue.GetType();
              }

              valueFound = true;
            }
          }
        }

        if( !valueFound )
        {
          // This is reached when nothing was cached, including every read made while the cache is
          // off during CommitCache.
          ModelItem viewMI = m_viewManager.GetViewModelItem( false );
          if( viewMI != null )
          {
            ModelProperty themeProperty = viewMI.Properties.Find( ViewBase.ThemeProperty );

            if( themeProperty != null && themeProperty.IsSet )
            {
              // The type of the model's current Theme object is reported, not the object itself.
              value = themeProperty.Value.GetCurrentValue().GetType();
            }
          }
        }

        if( value == null )
        {
          value = ViewManager.DefaultThemeType;
        }
        else if( !typeof( Theme ).IsAssignableFrom( value as Type ) )
        {
          // A value that is not a Theme type, or not a Type at all, makes the theme unknown.
          value = null;
        }

        return value as Type;
      }
      set
      {
        if( this.ThemeType != value )
        {
          if( m_cacheActivated )
          {
            this.AddCacheValue( "ThemeType", value );
          }
          else
          {
            // Choosing the default theme, or null, clears the view's Theme property instead of
            // storing a default instance.
            if( ( value == null ) || ( value == ViewManager.DefaultThemeType ) )
            {
              this.ClearViewPropertyValue( "Theme" );
            }
            else
            {
              // For any other theme, a new model item of the chosen type is created and stored as
              // the view's Theme.
              this.SetViewPropertyValue( "Theme", ModelFactory.CreateItem( m_editingContext, value ) );
            }
          }

          // The default-value view is updated whether or not caching is on, so that later default
          // lookups reflect the selected theme.
          if( ( value == null ) || ( value == ViewManager.DefaultThemeType ) )
          {
            ( ( ViewBase )m_defaultValuesSourceDataGrid.View ).ClearValue( ViewBase.ThemeProperty );
          }
          else
          {
            ( ( ViewBase )m_defaultValuesSourceDataGrid.View ).Theme = ( Theme )Activator.CreateInstance( value );
          }

          // Notifications are raised only while caching. When CommitCache replays this setter with
          // the cache off, no events are raised.
          if( m_cacheActivated )
          {
            this.OnPropertyChanged( "ThemeType" );
            this.OnPropertyChanged( "IsThemeTypeUnknown" );

            // A theme change alters ChameleonVisibility, the gradient colors and theme-dependent
            // defaults, so every property is refreshed.
            this.InvokeAllPropertyChanged();
          }
        }
      }
    }
    /// <summary>
    /// This never returns null; an unknown theme is treated as ViewManager.DefaultThemeType.
    /// </summary>
    public Type GetValidThemeType()
    {
      Type themeType = this.ThemeType;
      if( themeType == null )
        themeType = ViewManager.DefaultThemeType;

      return themeType;
    }
    public bool IsThemeTypeUnknown
    {
      get
      {
        return ( this.ThemeType == null );
      }
    }

    public DataGridUpdateSourceTrigger? UpdateSourceTrigger
    {
      get
      {
        object value = this.GetDataGridControlPropertyValue( DataGridControl.UpdateSourceTriggerProperty );
        if( !( value is DataGridUpdateSourceTrigger ) )
        {
          value = null;
        }

        return ( DataGridUpdateSourceTrigger? )value;
      }
      set
      {
        if( this.UpdateSourceTrigger != value )
        {
          this.SetDataGridControlPropertyValue( "UpdateSourceTrigger", value );
        }
      }
    }
    public bool IsUpdateSourceTriggerUnknown
    {
      get
      {
        return !( this.UpdateSourceTrigger.HasValue );
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public Brush VerticalGridLineBrush
    {
      get
      {
        return this.GetViewPropertyValue( "VerticalGridLineBrush" ) as Brush;
      }
      set
      {
        if( !Xceed.Utils.Wpf.Media.Equals( this.VerticalGridLineBrush, value ) )
        {
          this.SetViewPropertyValue( "VerticalGridLineBrush", value );
        }
      }
    }
    public bool IsVerticalGridLineBrushUnknown
    {
      get
      {
        object value = this.GetViewPropertyValue( "VerticalGridLineBrush" );
        return ( !( value is Brush ) && value != null );
      }
    }

    [ViewRelatedProperty( typeof( Views.TableView ) )]
    public double? VerticalGridLineThickness
    {
      get
      {
        object value = this.GetViewPropertyValue( "VerticalGridLineThickness" );
        if( !( value is double ) )
        {
          value = null;
        }

        return ( double? )value;
      }
      set
      {
        if( this.VerticalGridLineThickness != value )
        {
          this.SetViewPropertyValue( "VerticalGridLineThickness", value );
        }
      }
    }
    public bool IsVerticalGridLineThicknessUnknown
    {
      get
      {
        return !( this.VerticalGridLineThickness.HasValue );
      }
    }

    /// <summary>
    /// The list is built once per instance, on first access. The 3D view entry is added only when a
    /// Views3D assembly with the grid assembly's suffix is referenced, and the warning visibility
    /// is set at the same time. Later changes to the project's references are not picked up.
    /// </summary>
    public List<DictionaryEntry> ViewItems
    {
      get
      {
        if( m_viewItems == null )
        {
          m_viewItems = new List<DictionaryEntry>( 4 );
          m_viewItems.Add( new DictionaryEntry( typeof( TableView ), "Table view" ) );
          m_viewItems.Add( new DictionaryEntry( typeof( CardView ), "Card view" ) );
          m_viewItems.Add( new DictionaryEntry( typeof( CompactCardView ), "Compact card view" ) );

          Assembly views3DAsm = null;
          // The suffix is found by the same search as in UpdateThemeItems, so the 3D assembly must
          // match the grid assembly's version, culture and token.
          string publicKeyToken = "";
          AssemblyReferences asmsRefs = ( AssemblyReferences )m_editingContext.Items.GetValue( typeof( AssemblyReferences ) );
          foreach( AssemblyName asmName in asmsRefs.ReferencedAssemblies )
          {
            if( ( asmName.Name == "Xceed.Wpf.DataGrid" ) && IsXceedPublicKeyToken( asmName.GetPublicKeyToken() ) )
            {
              publicKeyToken = asmName.FullName.Substring( asmName.FullName.IndexOf( ", Version=" ) );
              break;
            }
          }

          string views3DFullName = "Xceed.Wpf.DataGrid.Views3D" + publicKeyToken;

          foreach( AssemblyName asmName in asmsRefs.ReferencedAssemblies )
          {
            if( asmName.FullName == views3DFullName )
            {
              views3DAsm = Assembly.Load( asmName );
              break;
            }
          }

          if( views3DAsm != null )
          {
            m_viewItems.Add( new DictionaryEntry( typeof( CardflowView3D ), "Cardflow 3D view" ) );
          }

          this.Views3DWarningVisibility = ( ( views3DAsm != null ) ? Visibility.Collapsed : Visibility.Visible );
        }

        return m_viewItems;
      }
    }

    public ViewManager ViewManager
    {
      get
      {
        return m_viewManager;
      }
    }

    /// <summary>
    /// While caching, a pending view type wins. Otherwise the grid's View value is used: null means
    /// the default view type, and a value that is not a UIViewBase reads as null, meaning unknown.
    /// </summary>
    public Type ViewType
    {
      get
      {
        object value = null;

        if( !m_cacheActivated || !this.GetCacheValue( "ViewType", ref value ) )
        {
          // While caching, this helper first looks for a cache entry named "View" before reading
          // the model.
          object viewPropertyValue = this.GetDataGridControlPropertyValue( DataGridControl.ViewProperty );

          if( viewPropertyValue == null )
          {
            value = ViewManager.DefaultDataGridViewType;
          }
          else if( !typeof( UIViewBase ).IsAssignableFrom( viewPropertyValue.GetType() ) )
          {
            value = null;
          }
          else
          {
            value = viewPropertyValue.GetType();
          }
        }

        return value as Type;
      }
      set
      {
        // The setter has no equality check, so reassigning the same type still rebuilds the
        // default-value view and refreshes everything.
        if( m_cacheActivated )
        {
          // Choosing the type the grid had at construction drops the pending change. CommitCache
          // then leaves the model's view alone and does not reapply the snapshot values.
          if( value == m_initialViewType )
          {
            this.RemoveCacheValue( "ViewType" );
          }
          else
          {
            // InsertCacheValue keeps the ViewType entry at index 0, so CommitCache assigns the new
            // view before replaying any property that must be written onto it.
            this.InsertCacheValue( "ViewType", value );
          }
        }
        else
        {
          // Without a cache, which happens during CommitCache, the model immediately receives a
          // new view object of the chosen type.
          m_viewManager.AssignNewView( value );
        }

        // The default-value view is replaced even while caching, so defaults shown for unset
        // properties come from the newly chosen view type.
        m_defaultValuesSourceDataGrid.View = ( UIViewBase )Activator.CreateInstance( value );

        // The current theme is carried over only if it is not the default and the new view
        // supports it. Otherwise the new view keeps its own default theme.
        if( ( this.GetValidThemeType() != ViewManager.DefaultThemeType ) && Theme.IsViewSupported( value, this.ThemeType ) )
        {
          ( ( ViewBase )m_defaultValuesSourceDataGrid.View ).Theme = ( Theme )Activator.CreateInstance( this.ThemeType );
        }

        // Available themes depend on the view type, so the list is rebuilt.
        this.UpdateThemeItems();

        this.OnPropertyChanged( "ViewType" );
        this.OnPropertyChanged( "IsViewTypeUnknown" );

        // Nearly every view-related value and flag can change with the view type, so all
        // properties are notified.
        this.InvokeAllPropertyChanged();
      }
    }
    /// <summary>
    /// This never returns null; an unknown view is treated as ViewManager.DefaultDataGridViewType.
    /// </summary>
    public Type GetValidViewType()
    {
      Type viewType = this.ViewType;
      if( viewType == null )
        viewType = ViewManager.DefaultDataGridViewType;

      return viewType;
    }
    public bool IsViewTypeUnknown
    {
      get
      {
        return ( this.ViewType == null );
      }
    }

    public Visibility Views3DWarningVisibility
    {
      get
      {
        return m_views3DWarningVisibility;
      }
      set
      {
        if( value != m_views3DWarningVisibility )
        {
          m_views3DWarningVisibility = value;
          this.OnPropertyChanged( "Views3DWarningVisibility" );
        }
      }
    }

    /// <summary>
    /// These picker lists are static and lazily built, so they are shared by all instances. Keys
    /// are the stored values and the strings are display labels.
    /// </summary>
    public Dictionary<Views.ColumnStretchMode, string> ColumnStretchModeList
    {
      get
      {
        if( s_columnStretchModeList == null )
        {
          s_columnStretchModeList = new Dictionary<Views.ColumnStretchMode, string>();

          s_columnStretchModeList.Add( Views.ColumnStretchMode.None, "None (star stretching)" );
          s_columnStretchModeList.Add( Views.ColumnStretchMode.First, "Stretch first column" );
          s_columnStretchModeList.Add( Views.ColumnStretchMode.Last, "Stretch last column" );
          s_columnStretchModeList.Add( Views.ColumnStretchMode.All, "Stretch all columns" );
        }

        return s_columnStretchModeList;
      }
    }
    public Dictionary<DashStyle, string> DashStyleList
    {
      get
      {
        if( s_dashStyleList == null )
        {
          s_dashStyleList = new Dictionary<DashStyle, string>();

          s_dashStyleList.Add( DashStyles.Solid, "Solid" );
          s_dashStyleList.Add( DashStyles.Dot, "Dot" );
          s_dashStyleList.Add( DashStyles.Dash, "Dash" );
          s_dashStyleList.Add( DashStyles.DashDot, "DashDot" );
          s_dashStyleList.Add( DashStyles.DashDotDot, "DashDotDot" );
        }

        return s_dashStyleList;
      }
    }
    public Dictionary<GridLocation, string> GridLocationList
    {
      get
      {
        if( s_gridLocationList == null )
        {
          s_gridLocationList = new Dictionary<GridLocation, string>();

          s_gridLocationList.Add( GridLocation.None, "None" );
          s_gridLocationList.Add( GridLocation.FixedHeaders, "Fixed headers" );
          s_gridLocationList.Add( GridLocation.Headers, "Headers" );
          s_gridLocationList.Add( GridLocation.Footers, "Footers" );
          s_gridLocationList.Add( GridLocation.FixedFooters, "Fixed footers" );
        }

        return s_gridLocationList;
      }
    }
    public Dictionary<Xceed.Wpf.DataGrid.NavigationBehavior, string> NavigationBehaviorList
    {
      get
      {
        if( s_navigationBehaviorList == null )
        {
          s_navigationBehaviorList = new Dictionary<Xceed.Wpf.DataGrid.NavigationBehavior, string>();

          s_navigationBehaviorList.Add( Xceed.Wpf.DataGrid.NavigationBehavior.None, "None" );
          s_navigationBehaviorList.Add( Xceed.Wpf.DataGrid.NavigationBehavior.RowOnly, "Row-based" );
          s_navigationBehaviorList.Add( Xceed.Wpf.DataGrid.NavigationBehavior.CellOnly, "Cell-based" );
          s_navigationBehaviorList.Add( Xceed.Wpf.DataGrid.NavigationBehavior.RowOrCell, "Both" );
        }

        return s_navigationBehaviorList;
      }
    }
    /// <summary>
    /// The first preset key is the shared empty dictionary that stands for "Default".
    /// ApplyCardflowView3DStyle recognises it by reference and only resets the properties. The
    /// other presets load XAML files from this design assembly's Resources folder when their Source
    /// is set.
    /// </summary>
    public Dictionary<ResourceDictionary, string> CardflowView3DPresetList
    {
      get
      {
        if( s_cardflowView3DPresetList == null )
        {
          string assemblyPackUriInfo = "pack://application:,,,/Xceed.Wpf.DataGrid.VisualStudio.Design,Version=3.1.9069.14010;component/Resources/";

          s_cardflowView3DPresetList = new Dictionary<ResourceDictionary, string>();
          s_cardflowView3DPresetList.Add( s_defaultValuesResourceDictionary, "Default" );

          ResourceDictionary resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "ElevatedPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Elevated" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "CardStripPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Card strip" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "StepUpPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Step up" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "PerspectivePreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Perspective" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "TrainPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Train" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "HeroicPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Heroic" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "WingsPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Wings" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "BoxPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Box" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "CatwalkPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Catwalk" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "ShufflePreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Shuffle" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "CornerPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Corner" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "DominoPreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Domino" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "CubePreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Cube" );

          resDic = new ResourceDictionary();
          resDic.Source = new Uri( assemblyPackUriInfo + "BlackHolePreset.xaml" );
          s_cardflowView3DPresetList.Add( resDic, "Black hole" );
        }

        return s_cardflowView3DPresetList;
      }
    }
    public Dictionary<SelectionMode, string> SelectionModeList
    {
      get
      {
        if( s_selectionModeList == null )
        {
          s_selectionModeList = new Dictionary<SelectionMode, string>();

          s_selectionModeList.Add( System.Windows.Controls.SelectionMode.Single, "Single" );
          s_selectionModeList.Add( System.Windows.Controls.SelectionMode.Multiple, "Multiple" );
          s_selectionModeList.Add( System.Windows.Controls.SelectionMode.Extended, "Extended" );
        }

        return s_selectionModeList;
      }
    }
    public Dictionary<TextTrimming, string> TextTrimmingList
    {
      get
      {
        if( s_textTrimmingList == null )
        {
          s_textTrimmingList = new Dictionary<TextTrimming, string>();

          s_textTrimmingList.Add( TextTrimming.None, "No trimming" );
          s_textTrimmingList.Add( TextTrimming.WordEllipsis, "Word Ellipsis" );
          s_textTrimmingList.Add( TextTrimming.CharacterEllipsis, "Character Ellipsis" );
        }

        return s_textTrimmingList;
      }
    }
    public Dictionary<TextWrapping, string> TextWrappingList
    {
      get
      {
        if( s_textWrappingList == null )
        {
          s_textWrappingList = new Dictionary<TextWrapping, string>();

          s_textWrappingList.Add( TextWrapping.NoWrap, "No wrapping" );
          s_textWrappingList.Add( TextWrapping.Wrap, "Wrap" );
          s_textWrappingList.Add( TextWrapping.WrapWithOverflow, "Wrap with overflow" );
        }

        return s_textWrappingList;
      }
    }
    public Dictionary<DataGridUpdateSourceTrigger, string> UpdateSourceTriggerList
    {
      get
      {
        if( s_updateSourceTriggerList == null )
        {
          s_updateSourceTriggerList = new Dictionary<DataGridUpdateSourceTrigger, string>();

          s_updateSourceTriggerList.Add( DataGridUpdateSourceTrigger.RowEndingEdit, "Row ending edit" );
          s_updateSourceTriggerList.Add( DataGridUpdateSourceTrigger.CellEndingEdit, "Cell ending edit" );
          s_updateSourceTriggerList.Add( DataGridUpdateSourceTrigger.CellContentChanged, "Cell content changed" );
        }

        return s_updateSourceTriggerList;
      }
    }

    /// <summary>
    /// Built-in theme candidates for views that are not multi-surface. Each one is still filtered
    /// through Theme.IsViewSupported.
    /// </summary>
    private static Type[] s_systemThemes = new Type[]
    {
      typeof (ClassicSystemColorTheme), 
      typeof (LunaNormalColorTheme),
      typeof (LunaHomesteadTheme),
      typeof (LunaMetallicTheme),
      typeof (AeroNormalColorTheme),
      typeof (RoyaleNormalColorTheme),
      typeof (ZuneNormalColorTheme)
    };

    /// <summary>
    /// Built-in theme candidates for multi-surface views, also filtered by Theme.IsViewSupported.
    /// </summary>
    private static Type[] s_cardflowThemes = new Type[]
    {
      typeof (ChameleonTheme),
      typeof (ElementalBlackTheme),
      typeof (ElementalBlueTheme),
      typeof (ElementalSilverTheme)
    };

    /// <summary>
    /// This is an empty marker dictionary, compared by reference to mean "restore defaults" rather
    /// than loading a preset.
    /// </summary>
    private static ResourceDictionary s_defaultValuesResourceDictionary = new ResourceDictionary();
    private static Dictionary<ResourceDictionary, string> s_cardflowView3DPresetList = null;
    private static Dictionary<Views.ColumnStretchMode, string> s_columnStretchModeList = null;
    private static Dictionary<DashStyle, string> s_dashStyleList = null;
    private static Dictionary<GridLocation, string> s_gridLocationList = null;
    private static Dictionary<Xceed.Wpf.DataGrid.NavigationBehavior, string> s_navigationBehaviorList = null;
    private static Dictionary<SelectionMode, string> s_selectionModeList = null;
    private static Dictionary<TextTrimming, string> s_textTrimmingList = null;
    private static Dictionary<TextWrapping, string> s_textWrappingList = null;
    private static Dictionary<DataGridUpdateSourceTrigger, string> s_updateSourceTriggerList = null;

    /// <summary>
    /// Turning off caching makes every replayed setter write to the model. Entries are replayed in
    /// list order, so ViewType comes first. When the view type changed, snapshot values the user
    /// did not edit are then copied onto the new view. Columns and surfaces are saved next, and
    /// finally the pending edits are cleared and caching is turned back on.
    /// </summary>
    public void CommitCache()
    {
      Type configDataType = typeof( DataGridConfigurationData );
      bool viewTypeIsProcessed = false;
      List<string> processedPropertiesList = new List<string>();

      m_cacheActivated = false;

      for( int i = 0; i < m_cacheValueList.Count; i++ )
      {
        CacheEntry cacheEntry = m_cacheValueList[ i ];

        // Replaying ViewType means a new view object was assigned, and that object does not carry
        // over the old view's settings.
        if( cacheEntry.PropertyName == "ViewType" )
        {
          viewTypeIsProcessed = true;
        }

        processedPropertiesList.Add( cacheEntry.PropertyName );
        // Each cache key must be the exact name of a public property of this class, because the
        // value is replayed through that property's setter.
        configDataType.GetProperty( cacheEntry.PropertyName ).SetValue( this, cacheEntry.Value, null );
      }

      if( viewTypeIsProcessed )
      {
        for( int i = 0; i < m_initialViewCacheValueList.Count; i++ )
        {
          CacheEntry cacheEntry = m_initialViewCacheValueList[ i ];

          // Properties the user edited were already written from the cache, so only untouched
          // snapshot values are copied.
          if( !processedPropertiesList.Contains( cacheEntry.PropertyName ) )
          {
            PropertyInfo propInfo = configDataType.GetProperty( cacheEntry.PropertyName );
            // A value whose type cannot be assigned to the property is skipped instead of
            // attempting the conversion.
            if( propInfo.PropertyType.IsAssignableFrom( cacheEntry.Value.GetType() ) )
            {
              // Any exception from a setter is ignored, so a value the new view rejects does not
              // stop the remaining values or the column and surface saves.
              try
              {
                propInfo.SetValue( this, cacheEntry.Value, null );
              }
              catch
              {
              }
            }
          }
        }
      }

      this.SaveColumnsModifications();

      m_surfaceConfigurationsManager.SaveModifications();

      // Only pending edits are cleared. The initial snapshot and the initial view type keep their
      // construction-time contents.
      m_cacheValueList.Clear();
      m_cacheActivated = true;
    }

    /// <summary>
    /// Every CardflowView3D-tagged property is first reset to a fresh view's values. Then, unless
    /// the dictionary is null or the Default marker, the setters of the preset's CardflowView3D
    /// style are applied through this class's setters. While caching, these land in the cache like
    /// any other edit.
    /// </summary>
    public void ApplyCardflowView3DStyle( ResourceDictionary resourceDictionary )
    {
      this.ResetCardflowView3DProperties();

      if( ( resourceDictionary != null ) && ( resourceDictionary != s_defaultValuesResourceDictionary ) )
      {
        // A style keyed by the view type is preferred. If there is none, the first style found
        // whose TargetType is CardflowView3D is used.
        Style style = resourceDictionary[ typeof( CardflowView3D ) ] as Style;
        if( style == null )
        {
          foreach( object res in resourceDictionary.Values )
          {
            Style resStyle = res as Style;
            if( ( resStyle != null ) && ( resStyle.TargetType == typeof( CardflowView3D ) ) )
            {
              style = resStyle;
              break;
            }
          }
        }

        Type configDataType = typeof( DataGridConfigurationData );
        PropertyInfo propInfo;

        if( style != null )
        {
          foreach( Setter setter in style.Setters )
          {
            // Setters are matched to this class's properties by dependency property name, and any
            // setter with no matching property is ignored.
            propInfo = configDataType.GetProperty( setter.Property.Name );

            if( propInfo != null )
            {
              propInfo.SetValue( this, setter.Value, null );
            }
          }
        }
      }
    }

    /// <summary>
    /// This writes a ResourceDictionary holding one Style keyed by CardflowView3D. The Style
    /// contains a Setter only for CardflowView3D-tagged properties whose known value differs from a
    /// freshly created CardflowView3D. Null (unknown) values are skipped. A null file name throws
    /// ArgumentNullException.
    /// </summary>
    public void ExportCardflowView3DStyle( string fileName )
    {
      if( fileName == null )
        throw new ArgumentNullException( "fileName" );

      CardflowView3D view3D = new CardflowView3D();

      ResourceDictionary resDic = new ResourceDictionary();

      Style style = new Style( typeof( CardflowView3D ) );

      foreach( PropertyInfo propInfo in typeof( DataGridConfigurationData ).GetProperties() )
      {
        object[] attributes = propInfo.GetCustomAttributes( typeof( ViewRelatedPropertyAttribute ), true );
        if( attributes.Length > 0 )
        {
          ViewRelatedPropertyAttribute viewRelatedProperty = ( ViewRelatedPropertyAttribute )attributes[ 0 ];

          if( viewRelatedProperty.ViewType == typeof( CardflowView3D ) )
          {
            object viewPropValue = propInfo.GetValue( this, null );

            // Unknown values are null and never exported.
            if( viewPropValue != null )
            {
              // Only properties with a matching public static "<Name>Property" field on
              // CardflowView3D can be exported, because the Setter needs the DependencyProperty.
              FieldInfo dp = typeof( CardflowView3D ).GetField( propInfo.Name + "Property" );

              if( dp != null )
              {
                object defaultValue = typeof( CardflowView3D ).GetProperty( propInfo.Name ).GetValue( view3D, null );

                // object.Equals compares boxed values by value, so a double equal to the fresh
                // view's default is left out.
                if( !object.Equals( defaultValue, viewPropValue ) )
                {
                  DependencyProperty sourceDP = ( DependencyProperty )dp.GetValue( null );
                  style.Setters.Add( new Setter( sourceDP, viewPropValue ) );
                }
              }
            }
          }
        }
      }

      resDic.Add( typeof( CardflowView3D ), style );

      XmlWriterSettings xmlSettings = new XmlWriterSettings();
      xmlSettings.Indent = true;
      xmlSettings.OmitXmlDeclaration = true;

      // XamlWriter.Save serialises the dictionary as indented XAML without an XML declaration,
      // creating or overwriting the file.
      using( XmlWriter xmlWriter = XmlWriter.Create( fileName, xmlSettings ) )
      {
        System.Windows.Markup.XamlWriter.Save( resDic, xmlWriter );
      }
    }

    /// <summary>
    /// For each CardflowView3D-tagged property, any pending cached edit is dropped first. If the
    /// resulting effective value still differs from a fresh view's value, the fresh value is
    /// assigned through the setter. With caching on, the cache therefore ends up holding exactly
    /// those defaults that differ from the snapshot or model.
    /// </summary>
    private void ResetCardflowView3DProperties()
    {
      CardflowView3D view3D = new CardflowView3D();

      foreach( PropertyInfo propInfo in typeof( DataGridConfigurationData ).GetProperties() )
      {
        object[] attributes = propInfo.GetCustomAttributes( typeof( ViewRelatedPropertyAttribute ), true );
        if( attributes.Length > 0 )
        {
          ViewRelatedPropertyAttribute viewRelatedProperty = ( ViewRelatedPropertyAttribute )attributes[ 0 ];

          if( viewRelatedProperty.ViewType == typeof( CardflowView3D ) )
          {
            object defaultValue = typeof( CardflowView3D ).GetProperty( propInfo.Name ).GetValue( view3D, null );

            // Removing a cached edit changes the effective value without going through a setter,
            // so the notifications are raised here.
            if( this.RemoveCacheValue( propInfo.Name ) )
            {
              this.OnPropertyChanged( propInfo.Name );
              this.OnPropertyChanged( "Is" + propInfo.Name + "Unknown" );
            }

            if( !object.Equals( defaultValue, propInfo.GetValue( this, null ) ) )
            {
              propInfo.SetValue( this, defaultValue, null );
            }
          }
        }
      }
    }

    /// <summary>
    /// Only public instance properties declared on this class are notified, and each one is raised
    /// one at a time.
    /// </summary>
    private void InvokeAllPropertyChanged()
    {
      foreach( PropertyInfo propInfo in typeof( DataGridConfigurationData ).GetProperties( BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance ) )
      {
        this.OnPropertyChanged( propInfo.Name );
      }
    }

    /// <summary>
    /// A pending or snapshotted value keyed by a property name of this class. The value may be
    /// null, which means the property was set to unknown.
    /// </summary>
    private class CacheEntry
    {
      public CacheEntry( string propertyName, object value )
      {
        m_propertyName = propertyName;
        m_value = value;
      }

      public string PropertyName
      {
        get
        {
          return m_propertyName;
        }
        set
        {
          m_propertyName = value;
        }
      }
      public object Value
      {
        get
        {
          return m_value;
        }
        set
        {
          m_value = value;
        }
      }

      private object m_value;
      private string m_propertyName = string.Empty;
    }

    /// <summary>
    /// The cache key is the dependency property's Name, which must equal the name used by the
    /// matching setter. If nothing is cached, the value is taken from the grid model item when it
    /// is set there, and otherwise from the private default-value grid.
    /// </summary>
    private object GetDataGridControlPropertyValue( DependencyProperty dependencyProperty )
    {
      object value = dependencyProperty.DefaultMetadata.DefaultValue;

      if( !m_cacheActivated || !this.GetCacheValue( dependencyProperty.Name, ref value ) )
      {
        // The indexer assumes the grid model item exposes a property with this name.
        if( m_gridMI.Properties[ dependencyProperty.Name ].IsSet )
        {
          value = m_gridMI.Properties[ dependencyProperty.Name ].Value.GetCurrentValue();
        }
        else
        {
          // The default-value grid carries the currently chosen view, so its value for this
          // property is used as the default.
          value = m_defaultValuesSourceDataGrid.GetValue( dependencyProperty );
        }
      }

      return value;
    }

    /// <summary>
    /// The property name doubles as the model property name and the cache key. It is replayed by
    /// CommitCache through the public property of the same name.
    /// </summary>
    private void SetDataGridControlPropertyValue( string propertyName, object value )
    {
      if( m_cacheActivated )
      {
        this.AddCacheValue( propertyName, value );
      }
      else
      {
        m_gridMI.Properties[ propertyName ].SetValue( value );
      }

      this.OnPropertyChanged( propertyName );
      this.OnPropertyChanged( "Is" + propertyName + "Unknown" );
    }

    /// <summary>
    /// The lookup goes cache, then initial snapshot, then, if a new view type is pending, the new
    /// view's default. After that it uses the model view's set value, and finally the default-value
    /// view's value.
    /// </summary>
    private object GetViewPropertyValue( string propertyName )
    {
      object value = null;

      if( m_cacheActivated )
      {
        if( this.GetCacheValue( propertyName, ref value ) )
          return value;

        // While caching, snapshot values are returned even after a different view type has been
        // chosen. The editor keeps showing them because CommitCache copies them onto the new view.
        if( this.GetInitialViewValue( propertyName, ref value ) )
          return value;

        // The model's view is the old type in this case, so its values are ignored. The lookup
        // also overwrites value, but that result is discarded.
        if( this.GetCacheValue( "ViewType", ref value ) )
          return this.GetViewPropertyDefaultValue( propertyName );
      }

      // The false argument can yield null, which is handled by returning the default.
      ModelItem viewMI = m_viewManager.GetViewModelItem( false );
      if( viewMI == null )
        return this.GetViewPropertyDefaultValue( propertyName );

      ModelProperty propertyMP = viewMI.Properties.Find( propertyName );

      // An unset or missing property falls back to the default-value view, so the editor shows the
      // effective default rather than unknown.
      if( propertyMP == null || !propertyMP.IsSet )
        return this.GetViewPropertyDefaultValue( propertyName );

      return propertyMP.Value.GetCurrentValue();
    }

    /// <summary>
    /// This records which view-tagged properties are explicitly set on the view model item at
    /// construction, along with the theme's type and the current insertion row location. Nothing is
    /// recorded when the grid has no view model item.
    /// </summary>
    private void SetInitialViewValues()
    {
      ModelItem viewMI = m_viewManager.GetViewModelItem( false );

      if( viewMI != null )
      {
        object[] attributes;

        // Each property carrying ViewRelatedPropertyAttribute is looked up on the view model item
        // by its C# name. If the view has no property of that name, nothing is recorded for it.
        foreach( PropertyInfo propInfo in typeof( DataGridConfigurationData ).GetProperties( BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance ) )
        {
          attributes = propInfo.GetCustomAttributes( typeof( ViewRelatedPropertyAttribute ), true );

          if( attributes.Length > 0 )
          {
            ModelProperty propertyMP = viewMI.Properties.Find( propInfo.Name );

            if( propertyMP != null && propertyMP.IsSet )
            {
              m_initialViewCacheValueList.Add( new CacheEntry( propInfo.Name, propertyMP.Value.GetCurrentValue() ) );
            }
          }
        }

        {
          ModelProperty propertyMP = viewMI.Properties.Find( "Theme" );

          if( propertyMP != null && propertyMP.IsSet )
          {
            // The theme is stored as its model item type under "ThemeType", so that ThemeType and
            // CommitCache can treat it as a Type value.
            m_initialViewCacheValueList.Add( new CacheEntry( "ThemeType", propertyMP.Value.ItemType ) );
          }
        }

        // The insertion row location is always snapshotted when a view item exists, even if it was
        // never explicitly set.
        m_initialViewCacheValueList.Add( new CacheEntry( "InsertionRowLocation", m_viewManager.GetInsertionRowLocation() ) );
      }
    }

    /// <summary>
    /// Returns the first snapshot entry with this name. On a miss it returns false and leaves value
    /// untouched.
    /// </summary>
    private bool GetInitialViewValue( string propertyName, ref object value )
    {
      foreach( CacheEntry cacheEntry in m_initialViewCacheValueList )
      {
        if( cacheEntry.PropertyName == propertyName )
        {
          value = cacheEntry.Value;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The value is read by reflection from the CLR property on the default-value view. This
    /// returns null when the current view type has no property of that name, which the typed
    /// getters then report as unknown.
    /// </summary>
    private object GetViewPropertyDefaultValue( string propertyName )
    {
      PropertyInfo propInfo = m_defaultValuesSourceDataGrid.View.GetType().GetProperty( propertyName );

      if( propInfo != null )
        return propInfo.GetValue( m_defaultValuesSourceDataGrid.View, null );

      return null;
    }

    /// <summary>
    /// While caching, only the cache is written. Otherwise the value is written to the view model
    /// item, and if the write throws, a new view of the same type is assigned and the write is
    /// retried once. A second failure propagates.
    /// </summary>
    private void SetViewPropertyValue( string propertyName, object value )
    {
      if( m_cacheActivated )
      {
        this.AddCacheValue( propertyName, value );
      }
      else
      {
        // The true argument is used here and the result is not null-checked, unlike the read path.
        ModelItem viewMI = m_viewManager.GetViewModelItem( true );
        ModelProperty propertyMP = viewMI.Properties.Find( propertyName );

        if( propertyMP != null )
        {
          try
          {
            propertyMP.SetValue( value );
          }
          catch
          {
            // AssignNewView returns the model item of the freshly assigned view, which replaces
            // the old view along with any values set on it.
            viewMI = m_viewManager.AssignNewView( viewMI.ItemType );

            propertyMP = viewMI.Properties.Find( propertyName );
            propertyMP.SetValue( value );
          }
        }
      }

      // Notifications are raised only for names that are properties of this class. For example,
      // "Theme" written by the ThemeType setter raises nothing here.
      if( typeof( DataGridConfigurationData ).GetProperty( propertyName ) != null )
      {
        this.OnPropertyChanged( propertyName );
        this.OnPropertyChanged( "Is" + propertyName + "Unknown" );
      }
    }

    /// <summary>
    /// This always writes to the model and never touches the cache. Its only caller is the
    /// non-caching branch of the ThemeType setter.
    /// </summary>
    private void ClearViewPropertyValue( string propertyName )
    {
      ModelItem viewMI = m_viewManager.GetViewModelItem( true );
      ModelProperty propertyMP = viewMI.Properties.Find( propertyName );

      if( propertyMP != null )
      {
        propertyMP.ClearValue();
      }
    }

    /// <summary>
    /// The value is read from the Theme object stored on the view model item. If there is no cached
    /// edit, no view or theme item, or the property is unset, the dependency property's metadata
    /// default is returned.
    /// </summary>
    private object GetThemePropertyValue( DependencyProperty dependencyProperty )
    {
      object value = dependencyProperty.DefaultMetadata.DefaultValue;

      if( !m_cacheActivated || !this.GetCacheValue( dependencyProperty.Name, ref value ) )
      {
        ModelItem viewMI = m_viewManager.GetViewModelItem( false );
        if( viewMI != null )
        {
          ModelProperty themeMP = viewMI.Properties.Find( "Theme" );

          if( themeMP != null && themeMP.Value != null )
          {
            ModelProperty themeDPMP = themeMP.Value.Properties.Find( dependencyProperty.Name );

            if( themeDPMP != null && themeDPMP.IsSet )
            {
              value = themeDPMP.Value.GetCurrentValue();
            }
          }
        }
      }

      return value;
    }

    /// <summary>
    /// Without a cache, the value is written into the existing Theme object on the view model item.
    /// If there is no view item, no theme object or no such property, the value is silently not
    /// stored.
    /// </summary>
    private void SetThemePropertyValue( string propertyName, object value )
    {
      if( m_cacheActivated )
      {
        this.AddCacheValue( propertyName, value );
      }
      else
      {
        ModelItem viewMI = m_viewManager.GetViewModelItem( false );
        if( viewMI != null )
        {
          ModelProperty themeMP = viewMI.Properties.Find( "Theme" );

          if( themeMP != null && themeMP.Value != null )
          {
            ModelProperty themeDPMP = themeMP.Value.Properties.Find( propertyName );

            if( themeDPMP != null )
            {
              themeDPMP.SetValue( value );
            }
          }
        }
      }

      this.OnPropertyChanged( propertyName );
      this.OnPropertyChanged( "Is" + propertyName + "Unknown" );
    }

    /// <summary>
    /// Linear search for the first match. AddCacheValue keeps at most one entry per name, so the
    /// first match is also the only one.
    /// </summary>
    private bool GetCacheValue( string propertyName, ref object value )
    {
      foreach( CacheEntry cacheEntry in m_cacheValueList )
      {
        if( cacheEntry.PropertyName == propertyName )
        {
          value = cacheEntry.Value;
          return true;
        }
      }

      return false;
    }

    private object GetResourceStyleSetterValue( Type targetType, DependencyProperty sourceDP )
    {
      return this.GetResourceStyleSetterValue( targetType, sourceDP, null );
    }
    /// <summary>
    /// The grid's Resources are scanned for the first Style keyed by the target type, whether the
    /// key is a TypeExtension or a Type. Within that style, the first setter for sourceDP is used.
    /// Other styles with the same key are not examined.
    /// </summary>
    private object GetResourceStyleSetterValue( Type targetType, DependencyProperty sourceDP, string internalAlias )
    {
      object value = sourceDP.DefaultMetadata.DefaultValue;
      // The alias lets two values that share a dependency property type be cached and notified
      // under distinct names.
      string propertyName = ( internalAlias == null ) ? sourceDP.Name : internalAlias;

      if( !m_cacheActivated || !this.GetCacheValue( propertyName, ref value ) )
      {
        ModelItemDictionary resDictionaryMID = m_gridMI.Properties[ "Resources" ].Dictionary;

        if( resDictionaryMID != null )
        {
          foreach( KeyValuePair<ModelItem, ModelItem> kvp in resDictionaryMID )
          {
            TypeExtension keyTypeExtension = kvp.Key.GetCurrentValue() as TypeExtension;

            if( kvp.Value.ItemType == typeof( Style ) && ( ( ( keyTypeExtension != null ) && ( keyTypeExtension.Type == targetType ) ) || ( kvp.Key.GetCurrentValue() == targetType ) ) )
            {
              ModelItem styleMI = kvp.Value;
              ModelItemCollection styleSettersMIC = styleMI.Properties[ "Setters" ].Collection;

              foreach( ModelItem setterMI in styleSettersMIC )
              {
                if( setterMI.Properties[ "Property" ].Value.GetCurrentValue() == sourceDP )
                {
                  value = setterMI.Properties[ "Value" ].Value.GetCurrentValue();
                  break;
                }
              }

              // Only the first matching style is searched, whether or not it had a setter for this
              // property.
              break;
            }
          }
        }
      }

      return value;
    }

    private void SetResourceStyleSetterValue( Type targetType, DependencyProperty sourceDP, object value )
    {
      this.SetResourceStyleSetterValue( targetType, sourceDP, null, value );
    }
    /// <summary>
    /// Without a cache, this creates the Resources dictionary if it is unset, adds an implicit
    /// Style keyed by the target type if none exists, and then updates the existing setter for
    /// sourceDP or adds a new one.
    /// </summary>
    private void SetResourceStyleSetterValue( Type targetType, DependencyProperty sourceDP, string internalAlias, object value )
    {
      string propertyName = ( internalAlias == null ) ? sourceDP.Name : internalAlias;

      if( m_cacheActivated )
      {
        this.AddCacheValue( propertyName, value );
      }
      else
      {
        ModelProperty resDictionaryMP = m_gridMI.Properties[ "Resources" ];

        ModelItemDictionary resDictionaryMID;

        if( resDictionaryMP.IsSet )
        {
          resDictionaryMID = resDictionaryMP.Dictionary;
        }
        else
        {
          // SetValue returns the new model item, which is used as the resource dictionary for the
          // steps that follow.
          resDictionaryMID = resDictionaryMP.SetValue( new ResourceDictionary() ) as ModelItemDictionary;
        }

        ModelItem styleMI = null;

        foreach( KeyValuePair<ModelItem, ModelItem> kvp in resDictionaryMID )
        {
          TypeExtension keyTypeExtension = kvp.Key.GetCurrentValue() as TypeExtension;

          if( kvp.Value.ItemType == typeof( Style ) && ( ( ( keyTypeExtension != null ) && ( keyTypeExtension.Type == targetType ) ) || ( kvp.Key.GetCurrentValue() == targetType ) ) )
          {
            styleMI = kvp.Value;
            break;
          }
        }

        if( styleMI == null )
        {
          // Add returns the key's model item, and indexing with it gives the new Style's model
          // item.
          ModelItem resKeyMI = resDictionaryMID.Add( targetType, new Style( targetType ) );
          styleMI = resDictionaryMID[ resKeyMI ];
        }

        ModelItemCollection styleSettersMIC = styleMI.Properties[ "Setters" ].Collection;

        ModelItem setterMI = null;

        foreach( ModelItem tmpSetterMI in styleSettersMIC )
        {
          if( tmpSetterMI.Properties[ "Property" ].Value.GetCurrentValue() == sourceDP )
          {
            setterMI = tmpSetterMI;
            break;
          }
        }

        if( setterMI == null )
        {
          setterMI = ModelFactory.CreateItem( m_editingContext, typeof( Setter ) );
          setterMI.Properties[ "Property" ].SetValue( sourceDP );
          setterMI.Properties[ "Value" ].SetValue( value );

          styleSettersMIC.Add( setterMI );
        }
        else
        {
          setterMI.Properties[ "Value" ].SetValue( value );
        }
      }

      this.OnPropertyChanged( propertyName );
      this.OnPropertyChanged( "Is" + propertyName + "Unknown" );
    }

    /// <summary>
    /// Any earlier entry for the name is removed and the new one appended, so CommitCache replays
    /// edits in order of their last change. For example, setting A, then B, then A again replays B
    /// before A.
    /// </summary>
    private void AddCacheValue( string propertyName, object value )
    {
      foreach( CacheEntry cacheEntry in m_cacheValueList )
      {
        if( cacheEntry.PropertyName == propertyName )
        {
          m_cacheValueList.Remove( cacheEntry );
          break;
        }
      }

      m_cacheValueList.Add( new CacheEntry( propertyName, value ) );
    }

    /// <summary>
    /// This is used only for "ViewType". If the first entry is already ViewType, its value is
    /// replaced. Otherwise a new entry goes to the front, so the view is assigned before other
    /// properties are replayed.
    /// </summary>
    private void InsertCacheValue( string propertyName, object value )
    {
      if( m_cacheValueList.Count > 0 )
      {
        CacheEntry cacheEntry = m_cacheValueList[ 0 ];

        if( cacheEntry.PropertyName == "ViewType" )
        {
          cacheEntry.Value = value;
          return;
        }
      }

      m_cacheValueList.Insert( 0, new CacheEntry( propertyName, value ) );
    }

    /// <summary>
    /// Returns whether an entry was removed. ResetCardflowView3DProperties uses this to decide
    /// whether to raise notifications.
    /// </summary>
    private bool RemoveCacheValue( string propertyName )
    {
      foreach( CacheEntry cacheEntry in m_cacheValueList )
      {
        if( cacheEntry.PropertyName == propertyName )
        {
          m_cacheValueList.Remove( cacheEntry );
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Each model column becomes a ColumnItem, and its field name at extraction is recorded.
    /// SaveColumnsModifications can then find the model column even after the item's field name is
    /// edited.
    /// </summary>
    private void ExtractColumns()
    {
      ColumnItem columnItem;
      ModelItemCollection columnsMIC = m_gridMI.Properties[ "Columns" ].Collection;
      if( columnsMIC != null )
      {
        m_columns = new ObservableCollection<ColumnItem>();

        foreach( ModelItem columnMI in columnsMIC )
        {
          columnItem = CreateColumnFromModelItem( columnMI );

          m_columns.Add( columnItem );

          m_originalColumnNames.Add( columnItem, columnItem.GetRawFieldName() );
        }
      }
    }
    /// <summary>
    /// Copies each writable public property declared on ColumnItem from the column model property
    /// of the same name. Null model values are skipped, so those ColumnItem properties keep their
    /// own defaults.
    /// </summary>
    private static ColumnItem CreateColumnFromModelItem( ModelItem columnMI )
    {
      ColumnItem columnItem = new ColumnItem();

      ModelProperty columnMP;
      Type columnItemType = typeof( ColumnItem );
      foreach( PropertyInfo propInfo in columnItemType.GetProperties( BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance ) )
      {
        if( propInfo.CanWrite )
        {
          // The indexer assumes the Column model exposes every writable ColumnItem property name.
          columnMP = columnMI.Properties[ propInfo.Name ];

          if( columnMP.Value != null )
          {
            propInfo.SetValue( columnItem, columnMP.Value.GetCurrentValue(), null );
          }
        }
      }

      return columnItem;
    }
    /// <summary>
    /// Saving happens in three passes, each an undoable editing scope on the grid. First, existing
    /// model columns are updated and new ones added. Second, model columns no item refers to are
    /// removed. Third, model columns are moved to match the order of Columns.
    /// </summary>
    private void SaveColumnsModifications()
    {
      ModelItemCollection columnsMIC = m_gridMI.Properties[ "Columns" ].Collection;

      bool itemProcessed;
      object fieldName;
      List<ModelItem> processedItemList = new List<ModelItem>();

      foreach( ColumnItem columnItem in this.Columns )
      {
        itemProcessed = false;

        fieldName = columnItem.GetRawFieldName();
        // Extracted items are matched by their field name from extraction, so a renamed column
        // still updates its original model column. Items added later use their current name.
        if( m_originalColumnNames.ContainsKey( columnItem ) )
        {
          fieldName = m_originalColumnNames[ columnItem ];
        }

        foreach( ModelItem columnMI in columnsMIC )
        {
          // Model columns already matched are skipped, so two items with the same field name map
          // to two different model columns.
          if( object.Equals( fieldName, columnMI.Properties[ Column.FieldNameProperty ].Value.GetCurrentValue() ) && ( !processedItemList.Contains( columnMI ) ) )
          {
            ModelEditingScope transaction = m_gridMI.BeginEdit( "Modify Column " + fieldName );

            try
            {
              // The scope is completed only when UpdateColumnMI wrote something. Otherwise it is
              // reverted, so unchanged columns leave no undo entry.
              if( UpdateColumnMI( columnItem, columnMI ) )
              {
                transaction.Complete();
              }
              else
              {
                transaction.Revert();
              }
            }
            finally
            {
              if( transaction != null ) transaction.Dispose();
            }

            processedItemList.Add( columnMI );
            itemProcessed = true;
            break;
          }
        }

        // An item that matched no model column is added as a new Column.
        if( !itemProcessed )
        {
          ModelEditingScope transaction = m_gridMI.BeginEdit( "Add Column " + columnItem.FieldName.ToString() );

          try
          {
            ModelItem columnMI = ModelFactory.CreateItem( m_editingContext, typeof( Column ) );
            UpdateColumnMI( columnItem, columnMI );

            columnsMIC.Add( columnMI );

            transaction.Complete();
          }
          finally
          {
            if( transaction != null ) transaction.Dispose();
          }
        }
      }

      {
        // A copy is iterated for removal so that the live model collection is not modified while
        // it is being enumerated.
        List<ModelItem> removeColumnMIList = new List<ModelItem>( columnsMIC );
        foreach( ModelItem columnMI in columnsMIC )
        {
          fieldName = columnMI.Properties[ Column.FieldNameProperty ].Value.GetCurrentValue();

          foreach( ColumnItem columnItem in this.Columns )
          {
            // Matching here uses current names on both sides. Renamed columns were already updated
            // in the first pass, so they are kept.
            if( object.Equals( columnItem.GetRawFieldName(), fieldName ) )
            {
              removeColumnMIList.Remove( columnMI );
              break;
            }
          }
        }

        foreach( ModelItem columnMI in removeColumnMIList )
        {
          ModelEditingScope transaction = m_gridMI.BeginEdit( "Remove Column " + columnMI.Properties[ Column.FieldNameProperty ].Value.GetCurrentValue() );

          try
          {
            columnsMIC.Remove( columnMI );

            transaction.Complete();
          }
          finally
          {
            if( transaction != null ) transaction.Dispose();
          }
        }
      }

      {
        // All moves share one scope, which is reverted when the order already matched.
        ModelEditingScope transaction = m_gridMI.BeginEdit( "Reorder Columns" );

        try
        {
          bool columnsAreReordered = false;

          foreach( ColumnItem columnItem in this.Columns )
          {
            fieldName = columnItem.GetRawFieldName();

            foreach( ModelItem columnMI in columnsMIC )
            {
              if( object.Equals( fieldName, columnMI.Properties[ Column.FieldNameProperty ].Value.GetCurrentValue() ) )
              {
                int wantedIndex = this.Columns.IndexOf( columnItem );
                int columnMIIndex = columnsMIC.IndexOf( columnMI );

                // For example, with items [B, A] and model [A, B]: B is wanted at 0 but is at 1,
                // so Move(1, 0) gives [B, A]. A is then already at 1 and is skipped.
                if( wantedIndex == columnMIIndex )
                  break;

                columnsMIC.Move( columnMIIndex, wantedIndex );
                columnsAreReordered = true;

                break;
              }
            }
          }

          if( columnsAreReordered )
          {
            transaction.Complete();
          }
          else
          {
            transaction.Revert();
          }
        }
        finally
        {
          if( transaction != null ) transaction.Dispose();
        }
      }
    }
    /// <summary>
    /// Copies each non-null writable ColumnItem property onto the model column when it differs from
    /// the model's current value, or from the model default if the property is unset. Returns
    /// whether anything was written. Null item values never clear model values.
    /// </summary>
    private static bool UpdateColumnMI( ColumnItem column, ModelItem columnMI )
    {
      bool modified = false;

      ModelProperty columnMP;
      Type columnItemType = typeof( ColumnItem );
      object fieldValue;
      foreach( PropertyInfo propInfo in columnItemType.GetProperties( BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance ) )
      {
        if( propInfo.CanWrite )
        {
          columnMP = columnMI.Properties[ propInfo.Name ];
          fieldValue = propInfo.GetValue( column, null );

          if( fieldValue != null )
          {
            // Comparing against the default when unset avoids explicitly storing a value equal to
            // the default.
            if( !object.Equals( fieldValue, columnMP.IsSet ? columnMP.Value.GetCurrentValue() : columnMP.DefaultValue ) )
            {
              columnMP.SetValue( fieldValue );

              modified = true;
            }
          }
        }
      }

      return modified;
    }

    private ObservableCollection<ColumnItem> m_columns;
    private ObservableCollection<DictionaryEntry> m_themeItems;
    private List<DictionaryEntry> m_viewItems;
    /// <summary>
    /// This is captured once in the constructor and is not updated after CommitCache.
    /// </summary>
    private Type m_initialViewType;
    private EditingContext m_editingContext;
    private ModelItem m_gridMI;
    private SurfaceConfigurationsManager m_surfaceConfigurationsManager;
    private ViewManager m_viewManager;
    private Visibility m_themePackWarningVisibility = Visibility.Collapsed;
    private Visibility m_views3DWarningVisibility = Visibility.Collapsed;
    /// <summary>
    /// Starts true, so every edit is buffered until CommitCache. Only CommitCache turns it off, for
    /// the duration of the replay.
    /// </summary>
    private bool m_cacheActivated = true;
    /// <summary>
    /// Pending edits in replay order, with ViewType kept first by InsertCacheValue.
    /// </summary>
    private List<CacheEntry> m_cacheValueList = new List<CacheEntry>();
    /// <summary>
    /// Construction-time values of view properties that were explicitly set. Getters use them while
    /// caching, and CommitCache reapplies them after a view type change.
    /// </summary>
    private List<CacheEntry> m_initialViewCacheValueList = new List<CacheEntry>();
    /// <summary>
    /// Maps each extracted ColumnItem to its field name at extraction, for matching renamed columns
    /// on save.
    /// </summary>
    private Dictionary<ColumnItem, object> m_originalColumnNames = new Dictionary<ColumnItem, object>();
    /// <summary>
    /// A grid that is never shown. It holds the chosen view and theme so that defaults can be read
    /// for unset properties.
    /// </summary>
    private DataGridControl m_defaultValuesSourceDataGrid = new DataGridControl();

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raises the event for a single property name. Unknown-flag and derived names are raised
    /// explicitly by the setters that affect them.
    /// </summary>
    protected void OnPropertyChanged( string propertyName )
    {
      if( this.PropertyChanged != null )
      {
        this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
      }
    }
  }
}
