// Stand-in for the Visual Studio WPF designer (Microsoft.Windows.Design.Metadata): attribute tables and the metadata store.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace Microsoft.Windows.Design.Metadata
{
  /// <summary>
  /// Implemented by a design assembly; the designer calls Register when it loads the assembly.
  /// </summary>
  public interface IRegisterMetadata
  {
    void Register();
  }

  /// <summary>
  /// Attributes added to types and their members at design time, keyed by type and member name
  /// (an empty name for the type itself).
  /// </summary>
  public sealed class AttributeTable
  {
    private readonly Dictionary<Type, Dictionary<string, List<Attribute>>> m_attributes;

    internal AttributeTable( Dictionary<Type, Dictionary<string, List<Attribute>>> attributes )
    {
      m_attributes = attributes;
    }

    internal IEnumerable<Attribute> GetCustomAttributes( Type ownerType, string memberName )
    {
      Dictionary<string, List<Attribute>> members;
      List<Attribute> attributes;
      if( m_attributes.TryGetValue( ownerType, out members ) && members.TryGetValue( memberName, out attributes ) )
      {
        return attributes;
      }
      return new Attribute[ 0 ];
    }
  }

  public class AttributeTableBuilder
  {
    private readonly Dictionary<Type, Dictionary<string, List<Attribute>>> m_attributes = new Dictionary<Type, Dictionary<string, List<Attribute>>>();

    public void AddCustomAttributes( Type type, params Attribute[] attributes )
    {
      this.Add( type, string.Empty, attributes );
    }

    public void AddCustomAttributes( Type ownerType, MemberInfo member, params Attribute[] attributes )
    {
      this.Add( ownerType, member.Name, attributes );
    }

    public void AddCustomAttributes( Type ownerType, DependencyProperty dependencyProperty, params Attribute[] attributes )
    {
      this.Add( ownerType, dependencyProperty.Name, attributes );
    }

    /// <summary>
    /// The table is a copy: what is added to the builder afterwards does not reach it.
    /// </summary>
    public AttributeTable CreateTable()
    {
      Dictionary<Type, Dictionary<string, List<Attribute>>> copy = new Dictionary<Type, Dictionary<string, List<Attribute>>>();
      foreach( KeyValuePair<Type, Dictionary<string, List<Attribute>>> type in m_attributes )
      {
        copy[ type.Key ] = new Dictionary<string, List<Attribute>>();
        foreach( KeyValuePair<string, List<Attribute>> member in type.Value )
        {
          copy[ type.Key ][ member.Key ] = new List<Attribute>( member.Value );
        }
      }
      return new AttributeTable( copy );
    }

    private void Add( Type ownerType, string memberName, Attribute[] attributes )
    {
      Dictionary<string, List<Attribute>> members;
      if( !m_attributes.TryGetValue( ownerType, out members ) )
      {
        members = new Dictionary<string, List<Attribute>>();
        m_attributes[ ownerType ] = members;
      }

      List<Attribute> list;
      if( !members.TryGetValue( memberName, out list ) )
      {
        list = new List<Attribute>();
        members[ memberName ] = list;
      }
      list.AddRange( attributes );
    }
  }

  public static class MetadataStore
  {
    private static readonly List<AttributeTable> s_tables = new List<AttributeTable>();

    public static void AddAttributeTable( AttributeTable table )
    {
      s_tables.Add( table );
    }

    /// <summary>
    /// The attributes every registered table gives the type and its base types.
    /// </summary>
    internal static IEnumerable<Attribute> GetAttributes( Type type )
    {
      for( Type t = type; t != null; t = t.BaseType )
      {
        foreach( AttributeTable table in s_tables )
        {
          foreach( Attribute attribute in table.GetCustomAttributes( t, string.Empty ) )
          {
            yield return attribute;
          }
        }
      }
    }
  }
}
