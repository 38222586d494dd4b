/*
 * Code-behind that only loads its XAML. The surface provider stretches this control under the
 * surface control in the same adorner panel, so it covers the adorned grid.
 */
using System.Windows.Controls;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Policies;
using Microsoft.Windows.Design.Interaction;
using System.Windows;
using Xceed.Utils.Wpf;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
    /// <summary>
    /// Interaction logic for DesignTimeSurfaceBackgroundControl.xaml
    /// </summary>
    public partial class DesignTimeSurfaceBackgroundControl : UserControl
    {
        public DesignTimeSurfaceBackgroundControl()
        {
            this.InitializeComponent();
        }
    }
}
