// Stand-in for the Visual Studio WPF designer (Microsoft.Windows.Design.Features): feature providers, their connectors and the feature manager.
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Policies;

namespace Microsoft.Windows.Design.Features
{
  /// <summary>
  /// A designer extension the metadata attaches to a type through FeatureAttribute.
  /// </summary>
  public abstract class FeatureProvider
  {
  }

  [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
  public sealed class FeatureAttribute : Attribute
  {
    public FeatureAttribute( Type featureProviderType )
    {
      this.FeatureProviderType = featureProviderType;
    }

    public Type FeatureProviderType { get; private set; }
  }

  [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
  public sealed class FeatureConnectorAttribute : Attribute
  {
    public FeatureConnectorAttribute( Type featureConnectorType )
    {
      this.FeatureConnectorType = featureConnectorType;
    }

    public Type FeatureConnectorType { get; private set; }
  }

  /// <summary>
  /// One per feature manager and connector type, made before the first provider that names it.
  /// </summary>
  public abstract class FeatureConnector<TFeatureProviderType> where TFeatureProviderType : FeatureProvider
  {
    private readonly FeatureManager m_manager;

    protected FeatureConnector( FeatureManager manager )
    {
      m_manager = manager;
    }

    protected EditingContext Context
    {
      get { return m_manager.Context; }
    }
  }

  public class FeatureManager
  {
    private readonly EditingContext m_context;
    private readonly Dictionary<Type, object> m_connectors = new Dictionary<Type, object>();
    private readonly Dictionary<Type, ItemPolicy> m_policies = new Dictionary<Type, ItemPolicy>();

    public FeatureManager( EditingContext context )
    {
      m_context = context;
    }

    public EditingContext Context
    {
      get { return m_context; }
    }

    /// <summary>
    /// Makes the providers of the given kind that the metadata store attaches to the item's type,
    /// after the connectors and item policies they name. An adorner provider is activated on the
    /// item, whose object is its view.
    /// </summary>
    public IEnumerable<FeatureProvider> CreateFeatureProviders( Type featureProviderType, ModelItem item )
    {
      List<FeatureProvider> providers = new List<FeatureProvider>();

      foreach( Attribute attribute in MetadataStore.GetAttributes( item.ItemType ) )
      {
        FeatureAttribute feature = attribute as FeatureAttribute;
        if( ( feature == null ) || !featureProviderType.IsAssignableFrom( feature.FeatureProviderType ) )
        {
          continue;
        }

        foreach( FeatureConnectorAttribute connector in feature.FeatureProviderType.GetCustomAttributes( typeof( FeatureConnectorAttribute ), true ) )
        {
          if( !m_connectors.ContainsKey( connector.FeatureConnectorType ) )
          {
            m_connectors[ connector.FeatureConnectorType ] = Activator.CreateInstance( connector.FeatureConnectorType, this );
          }
        }

        foreach( UsesItemPolicyAttribute policy in feature.FeatureProviderType.GetCustomAttributes( typeof( UsesItemPolicyAttribute ), true ) )
        {
          if( !m_policies.ContainsKey( policy.ItemPolicyType ) )
          {
            ItemPolicy itemPolicy = ( ItemPolicy )Activator.CreateInstance( policy.ItemPolicyType );
            m_policies[ policy.ItemPolicyType ] = itemPolicy;
            itemPolicy.Activate( m_context );
          }
        }

        FeatureProvider provider = ( FeatureProvider )Activator.CreateInstance( feature.FeatureProviderType );
        AdornerProvider adornerProvider = provider as AdornerProvider;
        if( adornerProvider != null )
        {
          adornerProvider.Context = m_context;
          adornerProvider.Activate( item, item.GetCurrentValue() as DependencyObject );
        }
        providers.Add( provider );
      }

      return providers;
    }
  }
}
