/*
 * This is a Windows Forms dialog that hosts a WPF configuration control, built from the designer's
 * editing context and the grid's model item. The form closes itself when the hosted control raises
 * RequestFormClose. On closing, it saves its location and size as text under a per-user registry
 * key. At construction it restores them, but only if the saved rectangle overlaps a screen's
 * working area by more than 50 pixels in both width and height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Microsoft.Win32;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Model;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
    public partial class ConfigurationForm : Form
    {
        ConfigurationUserControl m_configControl;

        public ConfigurationForm(EditingContext editingContext, ModelItem gridModelItem)
        {
            // This must run first because it creates elementHost1, which the next lines use.
            // LoadWindowBounds runs last so that saved bounds override the designer's values.
            InitializeComponent();
            this.m_configControl = new ConfigurationUserControl(editingContext, gridModelItem);
            this.elementHost1.Child = this.m_configControl;
            this.m_configControl.RequestFormClose += new ConfigurationUserControl.RequestFormCloseEventHandler(m_configControl_RequestFormClose);
            this.LoadWindowBounds();
        }

        /// <summary>
        /// Both saving and loading read and write this single key.
        /// </summary>
        private static readonly string RegKeyPath = @"Software\Xceed Software\Xceed DataGrid for WPF\3.1\Designer";
        /// <summary>
        /// These converters turn a Point or Size into text such as "100, 200" and parse that text
        /// back.
        /// </summary>
        private PointConverter m_pointConverter = new PointConverter();
        private SizeConverter m_sizeConverter = new SizeConverter();

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Opens the key for writing, or creates it if it is missing. If both fail, nothing is
            // saved, but closing continues.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(RegKeyPath, true);
            if (key == null)
                key = Registry.CurrentUser.CreateSubKey(RegKeyPath);

            if (key != null)
            {
                key.SetValue("ConfigurationFormLocation", this.m_pointConverter.ConvertTo(this.Location, typeof(string)).ToString());
                key.SetValue("ConfigurationFormSize", this.m_sizeConverter.ConvertTo(this.Size, typeof(string)).ToString());
            }

            // Bounds are written before base.OnClosing raises Closing, so they are saved even if a
            // handler then cancels the close.
            base.OnClosing(e);
        }

        private void LoadWindowBounds()
        {
            RegistryKey key;
            if ((key = Registry.CurrentUser.OpenSubKey(RegKeyPath, true)) != null)
            {
                // Any failure, such as a missing value whose GetValue result is null or text that
                // cannot be parsed, is swallowed and leaves the current bounds in place.
                try
                {
                    Rectangle bounds = new Rectangle();
                    bounds.Location = (Point)this.m_pointConverter.ConvertFrom(key.GetValue("ConfigurationFormLocation").ToString());
                    bounds.Size = (Size)m_sizeConverter.ConvertFrom(key.GetValue("ConfigurationFormSize").ToString());

                    if (!bounds.IsEmpty)
                    {
                        // For example, a form saved at (3000, 100) on a screen whose working area
                        // ends at x = 3020 overlaps by only 20 pixels in width, so it is not
                        // restored.
                        Screen screen = Screen.FromPoint(bounds.Location);
                        Rectangle possibleBounds = screen.WorkingArea;
                        possibleBounds.Intersect(bounds);
                        if (possibleBounds.Width > 50 && possibleBounds.Height > 50)
                        {
                            this.Location = bounds.Location;
                            this.Size = bounds.Size;
                        }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Closing here runs OnClosing, which saves the current bounds.
        /// </summary>
        private void m_configControl_RequestFormClose(object sender, EventArgs args)
        {
            this.Close();
        }
    }
}
