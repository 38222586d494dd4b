/*
 * Opens a help topic by URL in a running Visual Studio instance. It gets the active DTE object and
 * its Help object, then resolves a COM type by CLSID and late-binds DisplayTopicFromURL on that
 * Help object. A null result from any lookup shows an error message box and returns. Exceptions
 * from the final invocation are also shown in a message box instead of being thrown.
 */
using System;
using EnvDTE;
using System.Windows;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  public static class EnvDTEHelper
  {
    public static void ShowHelpTopic( string url )
    {
      // The as cast yields null when the active object is not a DTE.
      DTE visualStudio = Marshal.GetActiveObject( "VisualStudio.DTE.9.0" ) as DTE;

      if( visualStudio == null )
      {
        MessageBox.Show( "Unable to extract Visual Studio application instance.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand );
        return;
      }

      object obj = visualStudio.GetObject( "Help" );

      if( obj == null )
      {
        MessageBox.Show( "Unable to extract Visual Studio Help interface.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand );
        return;
      }

      Type vsHelp2 = Type.GetTypeFromCLSID( new Guid( "78413D2D-0492-4A9B-AB25-730633679977" ) );

      if( vsHelp2 == null )
      {
        MessageBox.Show( "Unable to load Visual Studio Help COM interface.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand );
        return;
      }

      try
      {
        vsHelp2.InvokeMember( "DisplayTopicFromURL", BindingFlags.InvokeMethod, null, obj, new object[] { url } );
      }
      catch( Exception ex )
      {
        MessageBox.Show( ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand );
      }
    }
  }
}
