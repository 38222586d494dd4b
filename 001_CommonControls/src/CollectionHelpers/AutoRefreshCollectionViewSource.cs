/*
 * Refreshes a CollectionViewSource's view when an item property used for sorting or grouping
 * changes. When Source changes, the old collection and its items are unsubscribed and the new ones
 * subscribed. Collection change events keep item subscriptions in step with adds, removes,
 * replaces and resets. An item's PropertyChanged leads to View.Refresh only when the property name
 * matches a sort description or a property group description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;

namespace CommonControls.CollectionHelpers
{
    public class AutoRefreshCollectionViewSource : CollectionViewSource
    {
        #region Overrides of CollectionViewSource

        /// <summary>
        /// Called when <see cref="P:System.Windows.Data.CollectionViewSource.Source"/> property value changes.
        /// </summary>
        /// <param name="oldSource">The old value of the Source property.</param>
        /// <param name="newSource">The new value of the Source property.</param>
        protected override void OnSourceChanged(object oldSource, object newSource)
        {
            // The old source is detached before the new one is attached, so old items stop
            // triggering refreshes of this view.
            if (oldSource != null)
            {
                HandleSource(oldSource, true);
            }
            if (newSource != null)
            {
                HandleSource(newSource, false);
            }

            base.OnSourceChanged(oldSource, newSource);
        }
        #endregion
        #region Private
        /// <summary>
        /// Holds every item currently subscribed. A reset uses it to detach items that are no
        /// longer reachable through the collection. An item added twice is listed twice, and each
        /// removal drops one entry.
        /// </summary>
        private readonly List<INotifyPropertyChanged> _attachedItems = new List<INotifyPropertyChanged>();

        /// <summary>
        /// Example: with a sort on "Name", a change to "Name" refreshes the view, while a change to
        /// "Age" with no matching sort or group does nothing. Group descriptions that are not
        /// PropertyGroupDescription never match.
        /// </summary>
        private void OnGroupsOrSortsChanged(object o, PropertyChangedEventArgs x)
        {
            bool refresh = false;

            foreach (SortDescription sort in SortDescriptions)
            {
                if (sort.PropertyName == x.PropertyName)
                {
                    refresh = true;
                    break;
                }
            }

            if (!refresh)
            {
                foreach (GroupDescription group in GroupDescriptions)
                {
                    var propertyGroup = group as PropertyGroupDescription;
                    if (propertyGroup != null && propertyGroup.PropertyName == x.PropertyName)
                    {
                        refresh = true;
                        break;
                    }
                }
            }

            if (refresh)
            {
                this.View.Refresh();
            }
        }

        /// <summary>
        /// Added items are attached and removed items are detached. Replaced items are swapped and
        /// a reset re-attaches the collection's current items. A move changes no subscriptions.
        /// </summary>
        private void OnSourceCollectionChanged(object o, NotifyCollectionChangedEventArgs x)
        {
            // Move is not handled because the same items stay in the collection and keep their
            // subscriptions.
            switch (x.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    RegisterCollectionItems(x.NewItems, false);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RegisterCollectionItems(x.OldItems, true);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    RegisterCollectionItems(x.OldItems, true);
                    RegisterCollectionItems(x.NewItems, false);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // The list is copied first because detaching removes entries from
                    // _attachedItems, and changing a list while enumerating it throws. The sender
                    // is then enumerated to subscribe to its current items.
                    RegisterCollectionItems(_attachedItems.ToArray(), true);
                    RegisterCollectionItems((IEnumerable)o, false);
                    break;
            }
        }

        private void RegisterCollectionItem(object o, bool remove)
        {
            // Items that do not implement INotifyPropertyChanged cannot report changes, so they
            // are skipped.
            if (o is INotifyPropertyChanged i)
            {
                if (remove)
                {
                    i.PropertyChanged -= OnGroupsOrSortsChanged;
                    _attachedItems.Remove(i);
                }
                else
                {
                    i.PropertyChanged += OnGroupsOrSortsChanged;
                    _attachedItems.Add(i);
                }
            }
        }

        private void RegisterCollectionItems(IEnumerable o, bool remove)
        {
            foreach (var q in o)
            {
                RegisterCollectionItem(q, remove);
            }
        }

        private void HandleSource(object o, bool remove)
        {
            if (o is INotifyCollectionChanged i)
            {
                if (remove)
                {
                    i.CollectionChanged -= OnSourceCollectionChanged;
                }
                else
                {
                    i.CollectionChanged += OnSourceCollectionChanged;
                }
            }
            // Items are registered even when the source lacks collection notifications, but later
            // additions then go unnoticed. A source that is not IEnumerable makes this cast throw.
            RegisterCollectionItems((IEnumerable)o, remove);
        }

        #endregion
    }
}
