// Stands in for Telerik UI for WPF's Telerik.Windows.Controls.RadTreeView (not served on NuGet): a plain WPF
// TreeView with the members the project calls. ExpandAll/CollapseAll set IsExpanded on every item container;
// BringPathIntoView walks the items level by level along a PathSeparator-separated path (an item's text is the
// property named by WPF's TextSearch.TextPath, else its ToString()), expands each one and brings the last into view.
using System;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTreeView : TreeView
    {
        public string PathSeparator { get; set; } = "\\";

        public void ExpandAll()
        {
            SetExpanded(this, true);
        }

        public void CollapseAll()
        {
            SetExpanded(this, false);
        }

        public void BringPathIntoView(string path)
        {
            ItemsControl parent = this;
            TreeViewItem container = null;
            foreach (string part in path.Split(new[] { PathSeparator }, StringSplitOptions.None))
            {
                container = null;
                foreach (object item in parent.Items)
                {
                    if (TextOf(item) == part)
                    {
                        container = parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        break;
                    }
                }
                if (container == null)
                {
                    return;
                }
                container.IsExpanded = true;
                container.UpdateLayout();
                parent = container;
            }
            container?.BringIntoView();
        }

        private static void SetExpanded(ItemsControl parent, bool expanded)
        {
            foreach (object item in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem container)
                {
                    container.IsExpanded = expanded;
                    if (expanded)
                    {
                        // Lays the item out so that its children get their containers.
                        container.UpdateLayout();
                    }
                    SetExpanded(container, expanded);
                }
            }
        }

        private string TextOf(object item)
        {
            string textPath = TextSearch.GetTextPath(this);
            if (!string.IsNullOrEmpty(textPath) && item != null)
            {
                return Convert.ToString(item.GetType().GetProperty(textPath)?.GetValue(item, null));
            }
            if (item is HeaderedItemsControl headered)
            {
                return Convert.ToString(headered.Header);
            }
            return Convert.ToString(item);
        }
    }
}
