/*
 * Extension methods on the WPF TreeView that walk the generated item containers level by level,
 * either to expand every node or to find a data item, then select, scroll to and focus it. Both
 * walks ask each level's ItemContainerGenerator for the TreeViewItem of each item and skip items
 * that have no container yet. When expanding a node has not yet produced child containers, they
 * attach a one-shot StatusChanged handler that resumes the walk after generation finishes. In that
 * case part of the work runs after the public method has returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;

namespace CommonControls.TreeViewHelper
{
    /// <summary>
    /// Helpers class for Tree views
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// Expand all tree view items
        /// </summary>
        /// <param name="treeView">The target TreeView</param>
        public static void ExpandAll(this TreeView treeView)
        {
            // The walk starts at the TreeView itself, since it is the ItemsControl holding the
            // root items.
            ExpandAllItems(treeView);
        }

        /// <summary>
        /// The parent must be an ItemsControl; otherwise the 'as' casts give null and reading Items
        /// throws a NullReferenceException.
        /// </summary>
        private static void ExpandAllItems(object parent)
        {
            foreach (var item in (parent as ItemsControl).Items)
            {
                // ContainerFromItem gives null for an item whose container is not generated, so
                // that item and everything below it are skipped.
                TreeViewItem currentContainer = (parent as ItemsControl).ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                // Leaf nodes are left as they are, since there is nothing to expand.
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;
                    // Expanding is what makes the child containers get generated, so recursion can
                    // only run at once if generation is already complete.
                    if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        ExpandAllItems(currentContainer);
                    }
                    else
                    {
                        // The handler is first declared as null so the delegate can refer to
                        // itself and unsubscribe.
                        EventHandler eh = null;
                        eh = new EventHandler(delegate
                        {
                            // StatusChanged fires on every status change, so the handler waits for
                            // ContainersGenerated and then removes itself so it runs once.
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                ExpandAllItems(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                }
            }
        }

        /// <summary>
        /// Expand TreeViewItem and select it
        /// </summary>
        /// <param name="treeView">The target TreeView</param>
        /// <param name="item">The item to select</param>
        public static void SelectItem(this TreeView treeView, object item)
        {
            // The bool result is dropped, and a match found later by a deferred handler is not
            // reported either.
            SelectItemIn(treeView, item);
        }

        /// <summary>
        /// Direct children are checked first, and only then are child nodes expanded and searched.
        /// The result is true only when the match is found without waiting for container
        /// generation.
        /// </summary>
        private static bool SelectItemIn(object parent, object itemToSelect)
        {
            foreach (var item in (parent as ItemsControl).Items)
            {
                TreeViewItem currentContainer = (parent as ItemsControl).ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null)
                {
                    // Both sides are typed object, so == compares references: an equal but
                    // distinct instance, or a boxed value, does not match.
                    if (item == itemToSelect)
                    {
                        currentContainer.IsSelected = true;
                        currentContainer.BringIntoView();
                        currentContainer.Focus();
                        return true;
                    }
                }
            }

            //Not found?
            foreach (var item in (parent as ItemsControl).Items)
            {
                TreeViewItem currentContainer = (parent as ItemsControl).ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    // Expand
                    bool wasExpanded = currentContainer.IsExpanded;
                    currentContainer.IsExpanded = true;
                    if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        if (SelectItemIn(currentContainer, itemToSelect))
                        {
                            return true;
                        }
                        currentContainer.IsExpanded = wasExpanded;
                    }
                    else
                    {
                        // The loop does not wait for this handler and goes on to the siblings, so
                        // several subtrees may be searched later. A subtree searched this way
                        // without a match is set to collapsed, whatever its state was before.
                        EventHandler eh = null;
                        eh = new EventHandler(delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                if (!SelectItemIn(currentContainer, itemToSelect))
                                {
                                    currentContainer.IsExpanded = false;
                                }
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });

                        // We need mor time to generate children
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                }
            }
            // Not found
            return false;
        }

    }
}
