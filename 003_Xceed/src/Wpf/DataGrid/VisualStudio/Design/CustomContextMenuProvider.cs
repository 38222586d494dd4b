/*
 * Supplies the designer's context menu for the selected control with two items: one opens the grid
 * configuration form and the other opens the about form. The constructor builds both MenuActions,
 * wires their Execute handlers, sets their icons from this assembly's resources and adds them to
 * Items, so the menu is complete as soon as the provider is created.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.ComponentModel.Design;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Forms;
using System.Windows.Controls;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Interaction;
using System.ComponentModel.Design.Serialization;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public class CustomContextMenuProvider : PrimarySelectionContextMenuProvider
  {
    /// <summary>
    /// The menu icon URIs are built from this string. Its assembly name and version must match this
    /// assembly, or the icons will not load.
    /// </summary>
    const string CurrentAssemblyPackUri = "pack://application:,,,/Xceed.Wpf.DataGrid.VisualStudio.Design,Version=3.1.9069.14010";

    private MenuAction m_aboutMenuAction;
    private MenuAction m_configureGridMenuAction;

    public CustomContextMenuProvider()
    {
      //Configuration
      m_configureGridMenuAction = new MenuAction( "Co&nfigure..." );
      m_configureGridMenuAction.Execute += new EventHandler<MenuActionEventArgs>( m_configureGridMenuAction_Execute );
      // The icon URI is the assembly pack URI followed by ";component/" and the resource path, so
      // the image is loaded from inside this assembly.
      m_configureGridMenuAction.ImageUri = new Uri( CurrentAssemblyPackUri + ";component/Resources/ConfigureGrid.png" );
      // Configure is added first, ahead of About.
      Items.Add( m_configureGridMenuAction );


      //About Dialog
      m_aboutMenuAction = new MenuAction( "&About Xceed DataGrid for WPF..." );
      m_aboutMenuAction.Execute += new EventHandler<MenuActionEventArgs>( this.m_aboutMenuAction_Execute );
      m_aboutMenuAction.ImageUri = new Uri( CurrentAssemblyPackUri + ";component/Resources/About.bmp" );
      Items.Add( m_aboutMenuAction );
    }

    private void m_configureGridMenuAction_Execute( object sender, MenuActionEventArgs e )
    {
      // The form receives the editing context and the primary selection, which is the model item
      // the menu was opened on, so it edits that item. ShowDialog blocks until the form closes.
      ConfigurationForm f = new ConfigurationForm( e.Context, e.Selection.PrimarySelection );
      f.ShowDialog();
    }

    private void m_aboutMenuAction_Execute( object sender, MenuActionEventArgs e )
    {
      // The about form needs no context or selection.
      AboutForm f = new AboutForm();
      f.ShowDialog();
    }
  }
}
