/*
 * Marks a property, at most once and without inheritance, with an optional view type and a two-way
 * flag. The parameterless constructor leaves them null and false, and the one-argument form sets
 * twoWay false.
 */
using System;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  [AttributeUsage( AttributeTargets.Property, AllowMultiple = false, Inherited = false )]
  public sealed class ViewRelatedPropertyAttribute : Attribute
  {
    private readonly Type m_viewType;
    private readonly bool m_twoWay;


    public ViewRelatedPropertyAttribute() : this( null, false )
    {
    }

    public ViewRelatedPropertyAttribute( Type viewType ) : this( viewType, false )
    {
    }

    public ViewRelatedPropertyAttribute( Type viewType, bool twoWay )
    {
      m_viewType = viewType;
      m_twoWay = twoWay;
    }

    public Type ViewType
    {
      get
      {
        return m_viewType;
      }
    }

    public bool TwoWay
    {
      get
      {
        return m_twoWay;
      }
    }
  }
}
