/*
 * Builds a DataGridCollectionView over sample product data for the designer's demo grid. A DataSet
 * is filled from embedded XML schema and data resources, and each product row gets photo bytes
 * from resource images. The Products table's default view is then wrapped, optionally grouped by
 * SupplierName, and distinct-value calculation is turned off for all but three fields.
 */
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Xceed.Wpf.DataGrid;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design.SampleData
{
  public class DataProvider
  {
      #region Static Methods

      public static DataGridCollectionView GetNorthwindCollectionView( bool initialGrouping )
      {
          DataSet ds = new DataSet();
          Assembly asm = typeof( DataProvider ).Assembly;

          // The schema is read first so that ReadXml in Auto mode loads data into the declared
          // tables and columns instead of inferring them.
          using( Stream northwindSchemaStream = asm.GetManifestResourceStream( "Xceed.Wpf.DataGrid.VisualStudio.Design.SampleData.northwindSchema.xml" ) )
          {
              ds.ReadXmlSchema( northwindSchemaStream );
          }

          using( Stream northwindDataStream = asm.GetManifestResourceStream( "Xceed.Wpf.DataGrid.VisualStudio.Design.SampleData.northwind.xml" ) )
          {
              ds.ReadXml( northwindDataStream, XmlReadMode.Auto );
          }

          // Fixes the DataSet's culture-dependent comparisons to en-US regardless of the machine's
          // culture.
          ds.Locale = new CultureInfo( "en-US" );

          FillProductPhotos( ds );

          DataGridCollectionView dataSource = new DataGridCollectionView( ds.Tables["Products"].DefaultView );

          if( initialGrouping )
          {
              dataSource.GroupDescriptions.Add( new DataGridGroupDescription( "SupplierName" ) );
          }

          dataSource.AutoFilterMode = AutoFilterMode.And;
          DeactivateFilter( dataSource, new List<string>()
              {
                  "SupplierName",
                  "CategoryName",
                  "ReorderDate"
                  } );

          return dataSource;
      }

      /// <summary>
      /// Fields named in the list keep distinct-value calculation; every other item property has it
      /// set to false. For example, ProductName would be turned off while CategoryName stays on.
      /// </summary>
      private static void DeactivateFilter( DataGridCollectionView dataSource, List<string> excludedFieldNames )
      {
          foreach( DataGridItemProperty dataItem in dataSource.ItemProperties )
          {
              if( !excludedFieldNames.Contains( dataItem.Name ) )
              {
                  dataItem.CalculateDistinctValues = false;
              }
          }
      }

      /// <summary>
      /// Each ProductID needs a matching image resource. The key is an underscore plus the id
      /// padded to at least two digits, so 7 gives "_07", 12 gives "_12" and 105 gives "_105".
      /// </summary>
      private static void FillProductPhotos( DataSet northwindDataSet )
      {
          DataTable productTable = northwindDataSet.Tables["Products"];

          foreach( DataRow productRow in productTable.Rows )
          {
              int id = ( int )productRow["ProductID"];
              string resourceKey = string.Format( "_{0}", id.ToString( "0#" ) );
              using( Image img = ( Image )Properties.Resources.ResourceManager.GetObject( resourceKey ) )
              {
                  using( MemoryStream stream = new MemoryStream() )
                  {
                      img.Save( stream, ImageFormat.Jpeg );
                      productRow["Photo"] = stream.ToArray();
                  }
              }
          }

          // Accepting changes returns the rows to Unchanged, so the added photos do not show as
          // pending edits.
          productTable.AcceptChanges();
      }

      #endregion
  }
}
