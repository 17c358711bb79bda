using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ZalveLor.Helpers
{
    /// <summary>
    /// Helper to aid in working with the visual tree.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// Gets the direct parent of the element, even if it isn't a Visual or Visual3D.  If <paramref name="recurseIntoPopup"/> is true and
        /// the element is a Popup with a placement target, the placement target will be returned as the parent.
        /// </summary>
        /// <param name="element">Element for which to retrieve the parent</param>
        /// <param name="recurseIntoPopup">Whether or not to get the placement target if the element is a Popup</param>
        /// <returns>Direct parent, possibly the Popup's placement target</returns>
        private static DependencyObject GetParent(DependencyObject element, bool recurseIntoPopup)
        {
            // Popups are checked first so that a popup's placement target wins over its logical
            // parent. This is how a search climbs out of popup content and back to the control
            // that opened the popup.
            if (recurseIntoPopup)
            {
                var popup = element as Popup;
                if (popup?.PlacementTarget != null)
                    return popup.PlacementTarget;
            }

            // Only a Visual has a visual parent to ask for. Anything else, or a visual root, falls
            // back to the logical Parent and then to TemplatedParent.
            var visual = element as Visual;
            DependencyObject parent = visual == null ? null : VisualTreeHelper.GetParent(visual);

            if (parent != null)
                return parent;

            var frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
            {
                // When both are null the result is null, and IsDescendantOf stops climbing.
                parent = frameworkElement.Parent ?? frameworkElement.TemplatedParent;
            }
            else
            {
                var frameworkContentElement = element as FrameworkContentElement;
                if (frameworkContentElement != null)
                    parent = frameworkContentElement.Parent ?? frameworkContentElement.TemplatedParent;
            }

            return parent;
        }

        /// <summary>
        /// Checks if an element is a descendant of another element, looking through Popups
        /// </summary>
        /// <param name="element">Element to look within</param>
        /// <param name="parent">Element to look for</param>
        /// <returns>True if the element is within the parent's hierarchy</returns>
        public static bool IsDescendantOf(DependencyObject element, DependencyObject parent)
        {
            // This overload always follows popups to their placement targets.
            return IsDescendantOf(element, parent, true);
        }

        /// <summary>
        /// Checks if an element is a descendant of another element - including models in 3D space
        /// </summary>
        /// <param name="element">Element to look within</param>
        /// <param name="parent">Element to look for</param>
        /// <param name="recurseIntoPopup">Whether or not to look into a Popup's child tree if the element is a member of it</param>
        /// <returns>True if the element is within the parent's hierarchy</returns>
        public static bool IsDescendantOf(DependencyObject element, DependencyObject parent, bool recurseIntoPopup)
        {
            // The walk starts at the element itself, so an element counts as its own descendant. A
            // null element returns false, and a null parent never matches.
            while (element != null)
            {
                if (element == parent)
                    return true;

                element = GetParent(element, recurseIntoPopup);
            }

            return false;
        }

        // return all the child objects of the specific type
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Depth-first and pre-order. A match is yielded before any matches inside it, and
            // finding a match does not stop the descent into it. The tree is read lazily as the
            // sequence is enumerated. A null root gives an empty sequence.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Climbs only the visual tree and never tests the child itself; the nearest T wins. A
        /// content element such as a Run or a Hyperlink is not a Visual, and
        /// VisualTreeHelper.GetParent accepts only Visual or Visual3D, so it returns null.
        /// </summary>
        public static T FindParent<T>(DependencyObject child)
                where T : DependencyObject
        {
            if (!(child is Visual || child is System.Windows.Media.Media3D.Visual3D)) return null;

            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
            {
                return null;
            }

            if (parentObject is T)
            {
                return (T)parentObject;
            }

            return FindParent<T>(parentObject);
        }

        /// <summary>        
        /// Get first child object by name        
        /// </summary>        
        public static T FindChild<T>(DependencyObject parent, string childName)
                    where T : DependencyObject
        {
            if (parent == null) return null;

            T foundChild = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // A child of type T is never searched below. A T with the wrong name is skipped
                // with its whole subtree, so a named T inside another T is not found.
                if (child as T == null)
                {
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement == null || frameworkElement.Name != childName)
                        continue;
                    foundChild = (T)child;
                    break;
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        /// <summary>        
        /// Find all child objects by name        
        /// </summary>        
        public static List<T> FindAllChildren<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // A null parent gives null, but an empty result is an empty list. Children of a T are
            // not searched, so matches nested under a T are not collected.
            if (parent == null) return null;

            var childList = new List<T>();
            T childs = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child as T == null)
                {
                    FindAllChildren<T>(child, childName).ForEach(item => childList.Add(item));
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        childs = (T)child;
                        childList.Add(childs);
                    }
                }
                else
                {
                    childs = (T)child;
                    childList.Add(childs);
                }
            }

            return childList;
        }

        //递归获取visual树上指定类型的子对象
        public static T FindVisualChild<T>(DependencyObject obj, string name = null) where T : DependencyObject
        {
            // Unlike FindChild, this also descends into T children whose name does not match. With
            // no name, the first T in depth-first order is returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i) as DependencyObject;
                if (string.IsNullOrEmpty(name) && child is T)
                {
                    return (T)child;
                }
                if (child is T)
                {
                    var FE = child as FrameworkElement;
                    if (FE != null && !string.IsNullOrEmpty(name) && FE.Name == name)
                    {
                        return (T)child;
                    }
                }
                // A null result means the subtree had no match, and the loop moves on to the next
                // sibling.
                child = (DependencyObject)FindVisualChild<T>(child, name);
                if (child != null)
                {
                    return (T)child;
                }
            }
            return null;
        }

        //获取某一控件下的方框        
        public static UIElement GetListViewItemRoot(UIElement obj)
        {
            // Expects exactly one child, a ContentPresenter, which itself has exactly one child,
            // and returns that child. Any other shape gives null.
            if (1 == VisualTreeHelper.GetChildrenCount(obj))
            {
                var presenter = VisualTreeHelper.GetChild(obj, 0) as ContentPresenter;
                if (presenter != null && 1 == VisualTreeHelper.GetChildrenCount(presenter))
                {
                    var expanderRoot = VisualTreeHelper.GetChild(presenter, 0) as UIElement;
                    return expanderRoot;
                }
            }
            return null;
        }

        /// <summary>        
        /// An extension method to check for the type before calling <see cref="VisualTreeHelper.GetChild"/>         
        /// </summary>        
        /// <typeparam name="T">The specific Visual type to help us find</typeparam>        
        /// <param name="referenceVisual">A reference visual that is already loaded otherwise you might get a null</param>        
        /// <returns>First instance of T</returns>        
        public static T GetVisualChild<T>(this Visual referenceVisual) where T : Visual
        {
            //http://msdn.microsoft.com/en-us/library/ms745240.aspx            
            Visual child = null;
            // Returns the first T in depth-first order. If nothing matches, child holds the last
            // non-matching value and the as-cast at the end turns it into null.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceVisual); i++)
            {
                child = VisualTreeHelper.GetChild(referenceVisual, i) as Visual;
                if (child != null && child is T)                
                    break;
                if (child != null)                
                {                    
                    child = child.GetVisualChild<T>() as Visual; //Recursive call                    
                    if (child != null && child is T)                    
                        break;
                }
            }
            return child as T;
        }
    }
}
