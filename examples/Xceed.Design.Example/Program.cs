using System;
using System.Collections.Generic;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Services;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.VisualStudio.Design;

namespace Xceed.Design.Example
{
  /// <summary>
  /// Plays the designer: registers the design assembly's metadata, puts a grid with two columns in
  /// a document, lets the default initializer size it, lays the design surface over it, selects it
  /// and picks "Configure..." in its context menu, then prints what the dialog left in the document.
  /// </summary>
  internal static class Program
  {
    [STAThread]
    private static void Main()
    {
      new DataGridAttributesTable().Register();

      EditingContext context = new EditingContext();
      context.Items.SetValue( new AssemblyReferences( new[] { typeof( DataGridControl ).Assembly.GetName() } ) );

      ModelItem grid = ModelFactory.CreateItem( context, typeof( DataGridControl ) );
      context.Services.Publish( new ModelService( grid ) );
      foreach( string fieldName in new[] { "ProductName", "UnitPrice" } )
      {
        ModelItem column = ModelFactory.CreateItem( context, typeof( Column ) );
        column.Properties[ "FieldName" ].SetValue( fieldName );
        grid.Properties[ "Columns" ].Collection.Add( column );
      }

      context.Items.SetValue( new CurrentDesignerView( new DesignerView( context ) ) );
      FeatureManager features = new FeatureManager( context );
      foreach( DefaultInitializer initializer in features.CreateFeatureProviders( typeof( DefaultInitializer ), grid ) )
      {
        initializer.InitializeDefaults( grid );
      }
      Console.WriteLine( "New grid: {0} x {1}", grid.Properties[ "Width" ].Value.GetCurrentValue(), grid.Properties[ "Height" ].Value.GetCurrentValue() );

      // The design surface over the grid is dimmed until the grid is the primary selection.
      IEnumerable<FeatureProvider> surfaces = features.CreateFeatureProviders( typeof( AdornerProvider ), grid );
      SelectionOperations.SelectOnly( context, grid );
      foreach( AdornerProvider surface in surfaces )
      {
        Console.WriteLine( "Surface opacity: {0}", ( ( AdornerPanel )surface.Adorners[ 0 ] ).Children[ 1 ].Opacity );
      }
      foreach( ContextMenuProvider menu in features.CreateFeatureProviders( typeof( ContextMenuProvider ), grid ) )
      {
        foreach( MenuAction action in menu.Items )
        {
          if( action.DisplayName.Replace( "&", "" ) == "Configure..." )
          {
            action.Invoke( context );
          }
        }
      }

      ModelItem view = grid.Properties[ "View" ].Value;
      Console.WriteLine( "View: {0}", ( view == null ) ? "(none)" : view.ItemType.Name );
      foreach( ModelItem column in grid.Properties[ "Columns" ].Collection )
      {
        Console.WriteLine( "Column: {0}", column.Properties[ "FieldName" ].Value.GetCurrentValue() );
      }
    }
  }
}
