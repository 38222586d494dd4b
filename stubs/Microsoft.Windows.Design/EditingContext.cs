// Stand-in for the Visual Studio WPF designer (Microsoft.Windows.Design): the editing context with its context items and services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design
{
  public delegate void SubscribeContextCallback<TContextItemType>( TContextItemType item ) where TContextItemType : ContextItem;

  /// <summary>
  /// What one designer session shares: context items, services, the model items of its objects
  /// and the editing scopes open on them.
  /// </summary>
  public class EditingContext
  {
    private readonly ContextItemManager m_items = new ContextItemManager();
    private readonly ServiceManager m_services = new ServiceManager();
    internal readonly ConditionalWeakTable<object, ModelItem> ModelItems = new ConditionalWeakTable<object, ModelItem>();
    internal readonly List<ModelEditingScope> OpenScopes = new List<ModelEditingScope>();

    public ContextItemManager Items
    {
      get { return m_items; }
    }

    public ServiceManager Services
    {
      get { return m_services; }
    }
  }

  public abstract class ContextItem
  {
  }

  public class ContextItemManager
  {
    private readonly Dictionary<Type, ContextItem> m_values = new Dictionary<Type, ContextItem>();
    private readonly Dictionary<Type, Delegate> m_subscribers = new Dictionary<Type, Delegate>();

    /// <summary>
    /// An item never set is made with its parameterless constructor and kept.
    /// </summary>
    public ContextItem GetValue( Type itemType )
    {
      ContextItem value;
      if( !m_values.TryGetValue( itemType, out value ) )
      {
        value = ( ContextItem )Activator.CreateInstance( itemType );
        m_values[ itemType ] = value;
      }
      return value;
    }

    public void SetValue( ContextItem value )
    {
      m_values[ value.GetType() ] = value;

      Delegate callback;
      if( m_subscribers.TryGetValue( value.GetType(), out callback ) && callback != null )
      {
        callback.DynamicInvoke( value );
      }
    }

    /// <summary>
    /// A subscriber is first told of the item already there, if one is.
    /// </summary>
    public void Subscribe<TContextItemType>( SubscribeContextCallback<TContextItemType> callback ) where TContextItemType : ContextItem
    {
      Delegate existing;
      m_subscribers.TryGetValue( typeof( TContextItemType ), out existing );
      m_subscribers[ typeof( TContextItemType ) ] = Delegate.Combine( existing, callback );

      ContextItem value;
      if( m_values.TryGetValue( typeof( TContextItemType ), out value ) )
      {
        callback( ( TContextItemType )value );
      }
    }

    public void Unsubscribe<TContextItemType>( SubscribeContextCallback<TContextItemType> callback ) where TContextItemType : ContextItem
    {
      Delegate existing;
      if( m_subscribers.TryGetValue( typeof( TContextItemType ), out existing ) )
      {
        m_subscribers[ typeof( TContextItemType ) ] = Delegate.Remove( existing, callback );
      }
    }
  }

  public class ServiceManager
  {
    private readonly Dictionary<Type, object> m_services = new Dictionary<Type, object>();

    public void Publish<TServiceType>( TServiceType serviceInstance ) where TServiceType : class
    {
      m_services[ typeof( TServiceType ) ] = serviceInstance;
    }

    public TServiceType GetService<TServiceType>() where TServiceType : class
    {
      object service;
      m_services.TryGetValue( typeof( TServiceType ), out service );
      return service as TServiceType;
    }

    public TServiceType GetRequiredService<TServiceType>() where TServiceType : class
    {
      TServiceType service = this.GetService<TServiceType>();
      if( service == null )
      {
        throw new NotSupportedException( "The service " + typeof( TServiceType ).FullName + " is not published." );
      }
      return service;
    }
  }

  /// <summary>
  /// The assemblies the edited project references.
  /// </summary>
  public class AssemblyReferences : ContextItem
  {
    private readonly AssemblyName[] m_referencedAssemblies;

    public AssemblyReferences()
      : this( new AssemblyName[ 0 ] )
    {
    }

    public AssemblyReferences( IEnumerable<AssemblyName> referencedAssemblies )
    {
      m_referencedAssemblies = referencedAssemblies.ToArray();
    }

    public IEnumerable<AssemblyName> ReferencedAssemblies
    {
      get { return m_referencedAssemblies; }
    }
  }

  [AttributeUsage( AttributeTargets.Class )]
  public sealed class ToolboxBrowsableAttribute : Attribute
  {
    public static readonly ToolboxBrowsableAttribute Yes = new ToolboxBrowsableAttribute( true );

    public ToolboxBrowsableAttribute( bool browsable )
    {
    }
  }
}
