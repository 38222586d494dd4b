using System;
using System.Reflection;
using Xceed.Wpf.DataGrid.VisualStudio.Design;
using Xunit;

namespace Xceed.Tests
{
  public class DoubleUtilTests
  {
    // DoubleUtil is internal. Granting this assembly access would make Mono read the design
    // assembly's attributes, whose theme attribute is a WPF type Mono cannot load, so the helper
    // is reached through reflection.
    private static bool AreClose( double value1, double value2 )
    {
      MethodInfo areClose = typeof( ColumnItem ).Assembly.GetType( "Xceed.Utils.Math.DoubleUtil" ).GetMethod( "AreClose" );
      return ( bool )areClose.Invoke( null, new object[] { value1, value2 } );
    }

    [Fact]
    public void AreCloseWithinTheAbsoluteTolerance()
    {
      Assert.True( AreClose( 0.5, 0.5000015 ) );
      Assert.False( AreClose( 0.5, 0.50001 ) );
      Assert.False( AreClose( 0.50001, 0.5 ) );
    }
  }
}
