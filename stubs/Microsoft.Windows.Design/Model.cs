// Stand-in for the Visual Studio WPF designer (Microsoft.Windows.Design.Model): the editable model of the objects in the markup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Windows.Design.Features;

namespace Microsoft.Windows.Design.Model
{
  /// <summary>
  /// Wraps one object of the edited document; one item per object and context. Values set
  /// through its properties are the markup: they are kept here, and are also given to the object
  /// wherever the object's property accepts them (a template's content, say, stays in the model
  /// only).
  /// </summary>
  public class ModelItem
  {
    private readonly EditingContext m_context;
    private readonly object m_instance;
    internal readonly Dictionary<object, ModelItem> SetValues = new Dictionary<object, ModelItem>();

    internal ModelItem( EditingContext context, object instance )
    {
      m_context = context;
      m_instance = instance;
    }

    internal EditingContext Context
    {
      get { return m_context; }
    }

    public Type ItemType
    {
      get { return m_instance.GetType(); }
    }

    /// <summary>
    /// The item whose property or collection last held this one.
    /// </summary>
    public ModelItem Parent { get; private set; }

    public ModelPropertyCollection Properties
    {
      get { return new ModelPropertyCollection( this ); }
    }

    /// <summary>
    /// The property named by the type's ContentPropertyAttribute, or null.
    /// </summary>
    public ModelProperty Content
    {
      get
      {
        ContentPropertyAttribute content = ( ContentPropertyAttribute )Attribute.GetCustomAttribute( this.ItemType, typeof( ContentPropertyAttribute ), true );
        return ( content == null ) ? null : this.Properties.Find( content.Name );
      }
    }

    public object GetCurrentValue()
    {
      return m_instance;
    }

    public ModelEditingScope BeginEdit( string description )
    {
      return new ModelEditingScope( m_context, description );
    }

    internal static ModelItem Wrap( EditingContext context, object value, ModelItem parent )
    {
      ModelItem item = value as ModelItem;
      if( ( item == null ) && ( value != null ) && !context.ModelItems.TryGetValue( value, out item ) )
      {
        if( value is IDictionary )
        {
          item = new ModelItemDictionary( context, value );
        }
        else if( value is IList )
        {
          item = new ModelItemCollection( context, value );
        }
        else
        {
          item = new ModelItem( context, value );
        }
        context.ModelItems.Add( value, item );
      }

      if( item != null )
      {
        item.Parent = parent;
      }
      return item;
    }
  }

  public class ModelPropertyCollection : IEnumerable<ModelProperty>
  {
    private readonly ModelItem m_owner;

    internal ModelPropertyCollection( ModelItem owner )
    {
      m_owner = owner;
    }

    public ModelProperty this[ string name ]
    {
      get { return this.Find( name ); }
    }

    public ModelProperty this[ DependencyProperty dependencyProperty ]
    {
      get { return this.Find( dependencyProperty ); }
    }

    /// <summary>
    /// A dependency property of that name wins over a plain one; null when the type has neither.
    /// </summary>
    public ModelProperty Find( string name )
    {
      DependencyProperty dependencyProperty = ( m_owner.GetCurrentValue() is DependencyObject ) ? FindDependencyProperty( m_owner.ItemType, name ) : null;
      PropertyInfo property = FindProperty( m_owner.ItemType, name );

      if( ( dependencyProperty == null ) && ( property == null ) )
      {
        return null;
      }
      return new ModelProperty( m_owner, name, dependencyProperty, property );
    }

    /// <summary>
    /// Also takes attached properties, which have no plain property on the item.
    /// </summary>
    public ModelProperty Find( DependencyProperty dependencyProperty )
    {
      PropertyInfo property = dependencyProperty.OwnerType.IsAssignableFrom( m_owner.ItemType ) ? FindProperty( m_owner.ItemType, dependencyProperty.Name ) : null;
      return new ModelProperty( m_owner, dependencyProperty.Name, dependencyProperty, property );
    }

    public IEnumerator<ModelProperty> GetEnumerator()
    {
      HashSet<string> names = new HashSet<string>();
      foreach( PropertyInfo property in m_owner.ItemType.GetProperties( BindingFlags.Public | BindingFlags.Instance ) )
      {
        if( ( property.GetIndexParameters().Length == 0 ) && names.Add( property.Name ) )
        {
          yield return this.Find( property.Name );
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    // Searched from the most derived type up, so a property hidden with "new" resolves to the
    // derived one.
    private static PropertyInfo FindProperty( Type type, string name )
    {
      for( Type t = type; t != null; t = t.BaseType )
      {
        PropertyInfo property = t.GetProperty( name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly );
        if( ( property != null ) && ( property.GetIndexParameters().Length == 0 ) )
        {
          return property;
        }
      }
      return null;
    }

    private static DependencyProperty FindDependencyProperty( Type type, string name )
    {
      for( Type t = type; t != null; t = t.BaseType )
      {
        FieldInfo field = t.GetField( name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly );
        if( field != null )
        {
          return field.GetValue( null ) as DependencyProperty;
        }
      }
      return null;
    }
  }

  public class ModelProperty
  {
    private readonly ModelItem m_owner;
    private readonly string m_name;
    private readonly DependencyProperty m_dependencyProperty;
    private readonly PropertyInfo m_property;

    internal ModelProperty( ModelItem owner, string name, DependencyProperty dependencyProperty, PropertyInfo property )
    {
      m_owner = owner;
      m_name = name;
      m_dependencyProperty = dependencyProperty;
      m_property = property;
    }

    private Type PropertyType
    {
      get { return ( m_dependencyProperty != null ) ? m_dependencyProperty.PropertyType : m_property.PropertyType; }
    }

    public bool IsCollection
    {
      get { return typeof( IList ).IsAssignableFrom( this.PropertyType ); }
    }

    public bool IsDictionary
    {
      get { return typeof( IDictionary ).IsAssignableFrom( this.PropertyType ); }
    }

    /// <summary>
    /// Set in the model, or holding a local value on the object.
    /// </summary>
    public bool IsSet
    {
      get { return m_owner.SetValues.ContainsKey( this.Key ) || ( ( m_dependencyProperty != null ) && ( this.ReadLocalValue() != DependencyProperty.UnsetValue ) ); }
    }

    public object DefaultValue
    {
      get
      {
        if( m_dependencyProperty != null )
        {
          return m_dependencyProperty.GetMetadata( m_owner.ItemType ).DefaultValue;
        }

        DefaultValueAttribute defaultValue = ( DefaultValueAttribute )Attribute.GetCustomAttribute( m_property, typeof( DefaultValueAttribute ) );
        return ( defaultValue == null ) ? null : defaultValue.Value;
      }
    }

    /// <summary>
    /// The value set in the model, else the object's current value; null for null.
    /// </summary>
    public ModelItem Value
    {
      get
      {
        ModelItem value;
        if( m_owner.SetValues.TryGetValue( this.Key, out value ) )
        {
          return value;
        }

        DependencyObject dependencyObject = m_owner.GetCurrentValue() as DependencyObject;
        object current = ( ( m_dependencyProperty != null ) && ( dependencyObject != null ) ) ? dependencyObject.GetValue( m_dependencyProperty )
                       : ( m_property != null ) ? m_property.GetValue( m_owner.GetCurrentValue(), null ) : null;
        return ModelItem.Wrap( m_owner.Context, current, m_owner );
      }
    }

    public ModelItemCollection Collection
    {
      get { return this.Value as ModelItemCollection; }
    }

    public ModelItemDictionary Dictionary
    {
      get { return this.Value as ModelItemDictionary; }
    }

    public ModelItem SetValue( object value )
    {
      ModelItem item = ModelItem.Wrap( m_owner.Context, value, m_owner );
      this.Change( true, item, ( item == null ) ? null : item.GetCurrentValue() );
      return item;
    }

    public void ClearValue()
    {
      this.Change( false, null, DependencyProperty.UnsetValue );
    }

    private object Key
    {
      get { return ( object )m_dependencyProperty ?? m_name; }
    }

    private void Change( bool set, ModelItem item, object instanceValue )
    {
      ModelItem oldItem;
      bool wasSet = m_owner.SetValues.TryGetValue( this.Key, out oldItem );
      object oldInstanceValue = this.ReadLocalValue();

      this.Apply( set, item, instanceValue );
      ModelEditingScope.Record( m_owner.Context, () => this.Apply( wasSet, oldItem, oldInstanceValue ) );
    }

    private void Apply( bool set, ModelItem item, object instanceValue )
    {
      if( set )
      {
        m_owner.SetValues[ this.Key ] = item;
      }
      else
      {
        m_owner.SetValues.Remove( this.Key );
      }

      object instance = m_owner.GetCurrentValue();
      DependencyObject dependencyObject = instance as DependencyObject;
      if( ( m_dependencyProperty != null ) && ( dependencyObject != null ) && !m_dependencyProperty.ReadOnly )
      {
        if( instanceValue == DependencyProperty.UnsetValue )
        {
          dependencyObject.ClearValue( m_dependencyProperty );
        }
        else if( m_dependencyProperty.IsValidValue( instanceValue ) )
        {
          dependencyObject.SetValue( m_dependencyProperty, instanceValue );
        }
      }
      else if( ( m_property != null ) && m_property.CanWrite && ( instanceValue != DependencyProperty.UnsetValue )
               && ( ( instanceValue == null ) ? !m_property.PropertyType.IsValueType : m_property.PropertyType.IsInstanceOfType( instanceValue ) ) )
      {
        m_property.SetValue( instance, instanceValue, null );
      }
    }

    // The object's own value of the property: the local value of a dependency property, the
    // current value of a plain one.
    private object ReadLocalValue()
    {
      DependencyObject dependencyObject = m_owner.GetCurrentValue() as DependencyObject;
      if( ( m_dependencyProperty != null ) && ( dependencyObject != null ) )
      {
        return dependencyObject.ReadLocalValue( m_dependencyProperty );
      }
      if( ( m_property != null ) && m_property.CanRead )
      {
        return m_property.GetValue( m_owner.GetCurrentValue(), null );
      }
      return DependencyProperty.UnsetValue;
    }
  }

  /// <summary>
  /// An item wrapping a list; changes go to the list itself.
  /// </summary>
  public class ModelItemCollection : ModelItem, IEnumerable<ModelItem>
  {
    internal ModelItemCollection( EditingContext context, object list )
      : base( context, list )
    {
    }

    private IList List
    {
      get { return ( IList )this.GetCurrentValue(); }
    }

    public int Count
    {
      get { return this.List.Count; }
    }

    public ModelItem this[ int index ]
    {
      get
      {
        return ModelItem.Wrap( this.Context, this.List[ index ], this.Parent );
      }
      set
      {
        object old = this.List[ index ];
        this.List[ index ] = ModelItem.Wrap( this.Context, value, this.Parent ).GetCurrentValue();
        ModelEditingScope.Record( this.Context, () => this.List[ index ] = old );
      }
    }

    public void Add( ModelItem item )
    {
      this.Insert( this.Count, item );
    }

    public void Insert( int index, ModelItem item )
    {
      this.List.Insert( index, ModelItem.Wrap( this.Context, item, this.Parent ).GetCurrentValue() );
      ModelEditingScope.Record( this.Context, () => this.List.RemoveAt( index ) );
    }

    public int IndexOf( ModelItem item )
    {
      return ( item == null ) ? -1 : this.List.IndexOf( item.GetCurrentValue() );
    }

    public bool Remove( ModelItem item )
    {
      int index = this.IndexOf( item );
      if( index < 0 )
      {
        return false;
      }
      this.RemoveAt( index );
      return true;
    }

    public void RemoveAt( int index )
    {
      object old = this.List[ index ];
      this.List.RemoveAt( index );
      ModelEditingScope.Record( this.Context, () => this.List.Insert( index, old ) );
    }

    public void Move( int fromIndex, int toIndex )
    {
      object moved = this.List[ fromIndex ];
      this.List.RemoveAt( fromIndex );
      this.List.Insert( toIndex, moved );
      ModelEditingScope.Record( this.Context, () => { this.List.RemoveAt( toIndex ); this.List.Insert( fromIndex, moved ); } );
    }

    // By index, so an item removed while enumerating does not break the enumeration.
    public IEnumerator<ModelItem> GetEnumerator()
    {
      for( int i = 0; i < this.Count; i++ )
      {
        yield return this[ i ];
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }

  /// <summary>
  /// An item wrapping a dictionary (resources); changes go to the dictionary itself.
  /// </summary>
  public class ModelItemDictionary : ModelItem, IEnumerable<KeyValuePair<ModelItem, ModelItem>>
  {
    internal ModelItemDictionary( EditingContext context, object dictionary )
      : base( context, dictionary )
    {
    }

    private IDictionary Dictionary
    {
      get { return ( IDictionary )this.GetCurrentValue(); }
    }

    public ModelItem this[ ModelItem key ]
    {
      get { return ModelItem.Wrap( this.Context, this.Dictionary[ key.GetCurrentValue() ], this.Parent ); }
    }

    /// <summary>
    /// Returns the key's item.
    /// </summary>
    public ModelItem Add( object key, object value )
    {
      ModelItem keyItem = ModelItem.Wrap( this.Context, key, this.Parent );
      this.Dictionary.Add( keyItem.GetCurrentValue(), ModelItem.Wrap( this.Context, value, this.Parent ).GetCurrentValue() );
      ModelEditingScope.Record( this.Context, () => this.Dictionary.Remove( keyItem.GetCurrentValue() ) );
      return keyItem;
    }

    public IEnumerator<KeyValuePair<ModelItem, ModelItem>> GetEnumerator()
    {
      List<KeyValuePair<ModelItem, ModelItem>> entries = new List<KeyValuePair<ModelItem, ModelItem>>();
      foreach( DictionaryEntry entry in this.Dictionary )
      {
        entries.Add( new KeyValuePair<ModelItem, ModelItem>( ModelItem.Wrap( this.Context, entry.Key, this.Parent ), ModelItem.Wrap( this.Context, entry.Value, this.Parent ) ) );
      }
      return entries.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }

  /// <summary>
  /// Groups changes: Complete keeps them (an enclosing scope can still revert them), Revert or a
  /// Dispose without Complete undoes them, newest first. Changes made with no scope open stay.
  /// </summary>
  public class ModelEditingScope : IDisposable
  {
    private readonly EditingContext m_context;
    private readonly List<Action> m_undo = new List<Action>();
    private bool m_ended;

    internal ModelEditingScope( EditingContext context, string description )
    {
      m_context = context;
      context.OpenScopes.Add( this );
    }

    public void Complete()
    {
      this.End();
      if( m_context.OpenScopes.Count > 0 )
      {
        m_context.OpenScopes[ m_context.OpenScopes.Count - 1 ].m_undo.AddRange( m_undo );
      }
    }

    public void Revert()
    {
      this.End();
      for( int i = m_undo.Count - 1; i >= 0; i-- )
      {
        m_undo[ i ]();
      }
    }

    public void Dispose()
    {
      if( !m_ended )
      {
        this.Revert();
      }
    }

    internal static void Record( EditingContext context, Action undo )
    {
      if( context.OpenScopes.Count > 0 )
      {
        context.OpenScopes[ context.OpenScopes.Count - 1 ].m_undo.Add( undo );
      }
    }

    private void End()
    {
      m_ended = true;
      m_context.OpenScopes.Remove( this );
    }
  }

  public static class ModelFactory
  {
    public static ModelItem CreateItem( EditingContext context, Type itemType )
    {
      return ModelItem.Wrap( context, Activator.CreateInstance( itemType ), null );
    }
  }

  /// <summary>
  /// Gives an item its first values when it is added to the document.
  /// </summary>
  public abstract class DefaultInitializer : FeatureProvider
  {
    public virtual void InitializeDefaults( ModelItem item )
    {
    }
  }
}
