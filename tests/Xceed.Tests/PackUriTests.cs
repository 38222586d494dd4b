using System.Reflection;
using Xceed.Wpf.DataGrid.VisualStudio.Design;
using Xunit;

namespace Xceed.Tests
{
  public class PackUriTests
  {
    // The context menu icons load from this assembly only when the pack URI names it as built.
    [Fact]
    public void TheMenuIconUrisNameTheBuiltAssembly()
    {
      string packUri = ( string )typeof( CustomContextMenuProvider ).GetField( "CurrentAssemblyPackUri", BindingFlags.NonPublic | BindingFlags.Static ).GetRawConstantValue();
      AssemblyName built = typeof( CustomContextMenuProvider ).Assembly.GetName();

      Assert.Equal( "pack://application:,,,/" + built.Name + ",Version=" + built.Version, packUri );
    }
  }
}
