// Stand-in for the Visual Studio WPF designer (Microsoft.Windows.Design.Policies): item policies, which choose the items a feature applies to.
using System;
using System.Collections.Generic;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Policies
{
  public abstract class ItemPolicy
  {
    public EditingContext Context { get; private set; }

    public abstract IEnumerable<ModelItem> PolicyItems { get; }

    internal void Activate( EditingContext context )
    {
      this.Context = context;
      this.OnActivated();
    }

    protected virtual void OnActivated()
    {
    }

    protected virtual void OnDeactivated()
    {
    }

    // Nothing in this stand-in follows a policy's items: the feature manager makes providers
    // for the item it is given.
    protected void OnPolicyItemsChanged( PolicyItemsChangedEventArgs e )
    {
    }
  }

  public class PolicyItemsChangedEventArgs : EventArgs
  {
    public PolicyItemsChangedEventArgs( ItemPolicy policy, IEnumerable<ModelItem> itemsAdded, IEnumerable<ModelItem> itemsRemoved )
    {
    }
  }

  [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
  public sealed class UsesItemPolicyAttribute : Attribute
  {
    public UsesItemPolicyAttribute( Type itemPolicyType )
    {
      this.ItemPolicyType = itemPolicyType;
    }

    public Type ItemPolicyType { get; private set; }
  }
}
