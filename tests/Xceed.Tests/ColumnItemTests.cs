using System.Collections.Generic;
using Xceed.Wpf.DataGrid.VisualStudio.Design;
using Xunit;

namespace Xceed.Tests
{
  public class ColumnItemTests
  {
    [Fact]
    public void AValueOfAnotherTypeIsKeptButShownAsUnknown()
    {
      ColumnItem column = new ColumnItem();

      column.MaxWidth = "wide";
      Assert.Null( column.MaxWidth );
      Assert.True( column.IsMaxWidthUnknown );

      column.MaxWidth = 40d;
      Assert.Equal( 40d, column.MaxWidth );
      Assert.False( column.IsMaxWidthUnknown );

      column.MaxWidth = null;
      Assert.False( column.IsMaxWidthUnknown );

      column.FieldName = 12;
      Assert.Null( column.FieldName );
      Assert.Equal( 12, column.GetRawFieldName() );
    }

    [Fact]
    public void AChangeNotifiesTheValueAndItsUnknownFlag()
    {
      ColumnItem column = new ColumnItem();
      List<string> changed = new List<string>();
      column.PropertyChanged += ( sender, e ) => changed.Add( e.PropertyName );

      column.IsMainColumn = true;

      Assert.Equal( new[] { "IsMainColumn", "IsIsMainColumnUnknown" }, changed );
    }
  }
}
