/*
 * Hosts a UI element supplied by the caller. The constructors store it and set the title and an
 * optional icon, and Form_Loaded later places it as the only child of the Container panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;



namespace CommonControls.Containers
{
    /// <summary>
    /// Interaction logic for WPFWindow.xaml
    /// </summary>
    public partial class WPFWindow : Window
    {
        System.Windows.UIElement elem;         

        public WPFWindow(System.Windows.UIElement elem, string title)
        {            
            this.elem = elem;
            InitializeComponent();
            this.Title = title;
        }

        public WPFWindow(System.Windows.UIElement elem, string title, System.Windows.Media.ImageSource ico)
        {
            this.elem = elem;
            InitializeComponent();
            this.Title = title;
            // A null icon returns early so the window keeps its default icon.
            if (ico == null)
                return;

            this.Icon = ico;
        }

        private void Form_Loaded(object sender, RoutedEventArgs e)
        {            
            // Clearing first drops any existing children so elem is left alone in the panel.
            Container.Children.Clear();
            Container.Children.Add(elem);            
        }
    }
}
