/*
 * Marks a property as tied to a view type and theme type pair. It may be applied several times to
 * one property and is not inherited. The constructor rejects null types and pairs that
 * Theme.IsViewSupported refuses.
 */
using System;
using Xceed.Wpf.DataGrid.Views;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  [AttributeUsage( AttributeTargets.Property, AllowMultiple = true, Inherited = false )]
  public sealed class ThemeRelatedPropertyAttribute : Attribute
  {
      public ThemeRelatedPropertyAttribute( Type viewType, Type themeType )
      {
          if( viewType == null )
              throw new ArgumentNullException( "viewType" );

          if( themeType == null )
              throw new ArgumentNullException( "themeType" );

          // An unsupported pair throws ApplicationException naming both full type names. Because
          // attribute constructors run when the attribute is retrieved through reflection, the
          // error surfaces at that point.
          if( !Theme.IsViewSupported( viewType, themeType ) )
          {
              throw new ApplicationException( "The specified theme (" + themeType.FullName + ") is not supported by the specified view (" + viewType.FullName + ")." );
          }

          m_viewType = viewType;
          m_themeType = themeType;
      }

      public Type ThemeType
      {
          get { return m_themeType; }
      }

      public Type ViewType
      {
          get { return m_viewType; }
      }

      private readonly Type m_themeType;
      private readonly Type m_viewType;
  }
}
