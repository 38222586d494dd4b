// Stand-in for the Visual Studio WPF designer (Microsoft.Windows.Design.Interaction): selection, designer view, context menus and adorners.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Interaction
{
  /// <summary>
  /// The selected items; the first one is the primary selection.
  /// </summary>
  public class Selection : ContextItem
  {
    private readonly ModelItem[] m_selectedObjects;

    public Selection()
      : this( new ModelItem[ 0 ] )
    {
    }

    public Selection( params ModelItem[] selectedObjects )
    {
      m_selectedObjects = selectedObjects;
    }

    public ModelItem PrimarySelection
    {
      get { return m_selectedObjects.FirstOrDefault(); }
    }
  }

  public static class SelectionOperations
  {
    public static Selection SelectOnly( EditingContext context, ModelItem itemToSelect )
    {
      Selection selection = new Selection( itemToSelect );
      context.Items.SetValue( selection );
      return selection;
    }
  }

  /// <summary>
  /// The design surface showing the document.
  /// </summary>
  public class DesignerView : Decorator
  {
    public DesignerView( EditingContext context )
    {
      this.Context = context;
    }

    public EditingContext Context { get; private set; }
  }

  public class CurrentDesignerView : ContextItem
  {
    public CurrentDesignerView( DesignerView view )
    {
      this.View = view;
    }

    public DesignerView View { get; private set; }
  }

  public abstract class ContextMenuProvider : FeatureProvider
  {
    private readonly Collection<MenuAction> m_items = new Collection<MenuAction>();

    public Collection<MenuAction> Items
    {
      get { return m_items; }
    }
  }

  /// <summary>
  /// Its menu shows when an item of its type is the primary selection.
  /// </summary>
  public abstract class PrimarySelectionContextMenuProvider : ContextMenuProvider
  {
  }

  public class MenuAction
  {
    public MenuAction( string displayName )
    {
      this.DisplayName = displayName;
    }

    public string DisplayName { get; private set; }

    public Uri ImageUri { get; set; }

    public event EventHandler<MenuActionEventArgs> Execute;

    /// <summary>
    /// What the designer does when the user picks the item.
    /// </summary>
    public void Invoke( EditingContext context )
    {
      if( this.Execute != null )
      {
        this.Execute( this, new MenuActionEventArgs( context ) );
      }
    }
  }

  public class MenuActionEventArgs : EventArgs
  {
    public MenuActionEventArgs( EditingContext context )
    {
      this.Context = context;
      this.Selection = ( Selection )context.Items.GetValue( typeof( Selection ) );
    }

    public EditingContext Context { get; private set; }

    public Selection Selection { get; private set; }
  }

  public abstract class AdornerProvider : FeatureProvider
  {
    private readonly Collection<UIElement> m_adorners = new Collection<UIElement>();

    public EditingContext Context { get; internal set; }

    public Collection<UIElement> Adorners
    {
      get { return m_adorners; }
    }

    protected internal virtual void Activate( ModelItem item, DependencyObject view )
    {
    }

    protected internal virtual void Deactivate()
    {
    }
  }

  public enum AdornerStretch
  {
    None,
    Stretch,
  }

  /// <summary>
  /// Terms of an adorner's size and position, each a factor of the adorned content's size plus
  /// an offset; terms of one kind add up.
  /// </summary>
  public class AdornerPlacementCollection
  {
    private readonly List<Tuple<int, double, double>> m_terms = new List<Tuple<int, double, double>>();

    public void SizeRelativeToContentWidth( double factor, double offset )
    {
      m_terms.Add( Tuple.Create( 0, factor, offset ) );
    }

    public void SizeRelativeToContentHeight( double factor, double offset )
    {
      m_terms.Add( Tuple.Create( 1, factor, offset ) );
    }

    public void PositionRelativeToContentWidth( double factor, double offset )
    {
      m_terms.Add( Tuple.Create( 2, factor, offset ) );
    }

    public void PositionRelativeToContentHeight( double factor, double offset )
    {
      m_terms.Add( Tuple.Create( 3, factor, offset ) );
    }

    // The value of one kind of term for the content's size; the fallback when there is none.
    internal double Compute( int kind, Size contentSize, double fallback )
    {
      IEnumerable<Tuple<int, double, double>> terms = m_terms.Where( term => term.Item1 == kind );
      if( !terms.Any() )
      {
        return fallback;
      }

      double contentLength = ( kind % 2 == 0 ) ? contentSize.Width : contentSize.Height;
      return terms.Sum( term => term.Item2 * contentLength + term.Item3 );
    }
  }

  /// <summary>
  /// Lays its children over the adorned content, which has the panel's size.
  /// </summary>
  public class AdornerPanel : Panel
  {
    public static readonly DependencyProperty PlacementsProperty = DependencyProperty.RegisterAttached( "Placements", typeof( AdornerPlacementCollection ), typeof( AdornerPanel ),
      new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.AffectsParentArrange ) );
    public static readonly DependencyProperty HorizontalStretchProperty = DependencyProperty.RegisterAttached( "HorizontalStretch", typeof( AdornerStretch ), typeof( AdornerPanel ),
      new FrameworkPropertyMetadata( AdornerStretch.None ) );
    public static readonly DependencyProperty VerticalStretchProperty = DependencyProperty.RegisterAttached( "VerticalStretch", typeof( AdornerStretch ), typeof( AdornerPanel ),
      new FrameworkPropertyMetadata( AdornerStretch.None ) );

    public static void SetPlacements( UIElement adorner, AdornerPlacementCollection placements )
    {
      adorner.SetValue( PlacementsProperty, placements );
    }

    public static void SetHorizontalStretch( UIElement adorner, AdornerStretch stretch )
    {
      adorner.SetValue( HorizontalStretchProperty, stretch );
    }

    public static void SetVerticalStretch( UIElement adorner, AdornerStretch stretch )
    {
      adorner.SetValue( VerticalStretchProperty, stretch );
    }

    protected override Size MeasureOverride( Size availableSize )
    {
      foreach( UIElement child in this.InternalChildren )
      {
        child.Measure( availableSize );
      }
      return new Size();
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
      foreach( UIElement child in this.InternalChildren )
      {
        AdornerPlacementCollection placements = ( AdornerPlacementCollection )child.GetValue( PlacementsProperty ) ?? new AdornerPlacementCollection();
        child.Arrange( new Rect( placements.Compute( 2, finalSize, 0 ), placements.Compute( 3, finalSize, 0 ),
                                 Math.Max( 0, placements.Compute( 0, finalSize, child.DesiredSize.Width ) ),
                                 Math.Max( 0, placements.Compute( 1, finalSize, child.DesiredSize.Height ) ) ) );
      }
      return finalSize;
    }
  }
}
