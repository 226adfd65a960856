namespace valreza.Workflow.Admin.Overview
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// helpers to find elements in the visual tree, used by DataGridExtentions
    /// </summary>
    public static class UIFindHelpers
    {
        /// <summary>
        /// Trys to find a parent of a specific type for the given child.
        /// </summary>
        /// <param name="child">DependencyObject which should be the child of the searched object type</param>
        /// <typeparam name="T">Type wich should be the parent in the tree of the child.</typeparam>
        /// <returns>T ( if not found: NULL )</returns>
        public static T TryFindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null)
            {
                // Returns null when the root is reached without a match; the starting element
                // itself is never tested.
                return null;
            }

            //check if the parent matches the type we're looking for
            if (parentObject is T parent)
            {
                return parent;
            }

            //use recursion to proceed with next level
            return TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// Tries the find from point.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reference">The reference.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public static T TryFindFromPoint<T>(UIElement reference, Point point)
            where T : DependencyObject
        {
            // Returns null when nothing is hit at the point, or the hit is not a DependencyObject.
            if (!(reference.InputHitTest(point) is DependencyObject element))
            {
                return null;
            }

            return element is T currentValue ? currentValue : UIFindHelpers.TryFindParent<T>(element);
        }

        /// <summary>
        /// This method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetParent"/> method, which also
        /// supports content elements. Do note, that for content element,
        /// this method falls back to the logical tree of the element!
        /// </summary>
        /// <param name="child">The item to be processed.</param>
        /// <returns>The submitted item's parent, if available. Otherwise null.</returns>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            //handle content elements separately
            if (child is ContentElement contentElement)
            {
                // A content element has no visual parent, so its content host is tried first and
                // its logical parent second.
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }

                if (contentElement is FrameworkContentElement fce)
                {
                    return fce.Parent;
                }

                return null;
            }

            //if it's not a ContentElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Gets the visual child.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent">The parent.</param>
        /// <returns></returns>
        public static T GetVisualChild<T>(Visual parent)
            where T : Visual
        {
            T child = default(T);

            // Depth-first search: every subtree of a child is searched before the next sibling, so
            // the first match in that order is returned.
            int iNoOfChild = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < iNoOfChild; i++)
            {
                var childVisual = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = childVisual as T;
                if (child == null)
                {
                    child = UIFindHelpers.GetVisualChild<T>(childVisual);
                }

                if (child != null)
                {
                    break;
                }
            }

            return child;
        }
    }
}
