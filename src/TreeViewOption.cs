/*
 * Shared tree operations for the binding level editors, all working on the root level collection.
 * Adding extends the chain of first children at its deepest level and names the new level with the
 * lowest unused default index. Deleting removes a node from its parent's children or from the root
 * list, moves the selection to a neighbour, and restores one root level if the root list becomes
 * empty.
 */
using Forguncy.CustomMenu.Controls;
using Forguncy.CustomMenu.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Forguncy.CustomMenu
{
    public class TreeViewOption
    {
        public static void AddChildNodeToLastLevel(ObservableCollection<BindingLevelViewModel> bindingLevels, System.Func<BindingLevelViewModel, bool> canNotAddChild=null)
        {
            var lastNode = GetLastBindingLevelViewModel(bindingLevels);
            if (lastNode == null)
            {
                return;
            }

            // The callback returns true to veto the add, as the mobile menu editor does once a
            // second level exists.
            if (canNotAddChild != null && canNotAddChild.Invoke(lastNode))
            {
                return;
            }

            var childNode = lastNode.CreateChild(true);
            childNode.LevelName = GetNewNodeName(bindingLevels[0]);
            childNode.IsSelected = true;
            lastNode.ChildBindingLevels.Add(childNode);
        }

        private static BindingLevelViewModel GetLastBindingLevelViewModel(ObservableCollection<BindingLevelViewModel> bindingLevels)
        {
            // Follows only the first entry at each depth, so a chain of root, child and grandchild
            // returns the grandchild.
            if (bindingLevels.Count <= 0)
            {
                return null;
            }
            var root = bindingLevels[0];
            if (root.ChildBindingLevels.Count == 0)
            {
                return root;
            }
            return GetLastBindingLevelViewModel(root.ChildBindingLevels);
        }
        private static string GetNewNodeName(BindingLevelViewModel bindingLevelViewModel)
        {
            List<string> levelNames = new List<string>();
            while (bindingLevelViewModel != null)
            {
                levelNames.Add(bindingLevelViewModel.LevelName);
                bindingLevelViewModel = bindingLevelViewModel.ChildBindingLevels.Count == 0 ? null : bindingLevelViewModel.ChildBindingLevels[0];
            }

            // Tries index 1, 2, 3 and so on against the names on the first-child chain and returns
            // the first formatted name not in use; when the names for 1 and 2 are taken, it
            // returns the one for 3.
            for (int index = 1; ; index++)
            {
                var defaultName = Resources.BindingTreeItemEditor_DefaultNodeName;
                if (levelNames.FirstOrDefault(item => item == string.Format(defaultName, index)) == null)
                {
                    return string.Format(defaultName, index);
                }
            }
        }
        public static void DeleteNode(ObservableCollection<BindingLevelViewModel> bindingLevels, BindingLevelViewModel node)
        {
            if (node == null)
            {
                return;
            }

            // Root levels have no parent, so they are removed from bindingLevels itself.
            ObservableCollection<BindingLevelViewModel> nodeCollection = node.ParentViewModel?.ChildBindingLevels ?? bindingLevels;
            int deleteNodeIndex = nodeCollection.IndexOf(node);
            nodeCollection.RemoveAt(deleteNodeIndex);
            // Selects the sibling that moved into the removed index, or the new last sibling when
            // the last one was removed. Deleting B from A, B, C selects C; deleting C selects B.
            if (nodeCollection.Count > deleteNodeIndex)
            {
                nodeCollection[deleteNodeIndex].IsSelected = true;
            }
            else if (nodeCollection.Count > 0)
            {
                nodeCollection[nodeCollection.Count - 1].IsSelected = true;
            }

            // When the only root is deleted, a replacement created through the deleted node's
            // CreateChild is added with the index 1 default name, so the root list is not left
            // empty.
            if (bindingLevels.Count == 0)
            {
                BindingLevelViewModel childNode = node.CreateChild(false);
                childNode.LevelName = string.Format(Resources.BindingTreeItemEditor_DefaultNodeName, 1);
                childNode.IsSelected = true;
                bindingLevels.Add(childNode);
            }
        }
    }
}
