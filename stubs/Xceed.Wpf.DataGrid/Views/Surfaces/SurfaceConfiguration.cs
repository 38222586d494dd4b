// Stand-in for the WPF data grid runtime (Xceed.Wpf.DataGrid.Views.Surfaces): surface
// configurations, one type per combination of image, title and data regions.
using System.Windows;

namespace Xceed.Wpf.DataGrid.Views.Surfaces
{
  public abstract class SurfaceConfiguration : DependencyObject
  {
  }

  public class ImageSurfaceConfiguration : SurfaceConfiguration
  {
  }

  public class TitleSurfaceConfiguration : SurfaceConfiguration
  {
  }

  public class DataSurfaceConfiguration : SurfaceConfiguration
  {
  }

  public class ImageAndTitleSurfaceConfiguration : SurfaceConfiguration
  {
  }

  public class ImageAndDataSurfaceConfiguration : SurfaceConfiguration
  {
  }

  public class TitleAndDataSurfaceConfiguration : SurfaceConfiguration
  {
  }

  public class CompleteSurfaceConfiguration : SurfaceConfiguration
  {
  }
}
