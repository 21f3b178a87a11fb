using System.Windows;
using System.Windows.Media;

namespace TorteRex.ScoringEngine.View.Helpers
{
    /// <summary>
    /// Extension helpers that walk up the WPF tree. Each lookup returns null when no element of the
    /// requested type is found.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Finds a first Parent of given type.
        /// </summary>
        /// <typeparam name="T">Type of the parent.</typeparam>
        /// <param name="child">Child element.</param>
        /// <returns>Found parent.</returns>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = GetParentObject(child);
            // Reaching the root, or starting from null, ends the search with null.
            if (parentObject == null) return default(T);

            if (parentObject is T parent)
                return parent;

            // The recursion goes one level per ancestor, so a deep tree means a deep call stack.
            return TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// This method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetParent"/> method, which also
        /// supports content elements. Keep in mind that for content element,
        /// this method falls back to the logical tree of the element.
        /// </summary>
        /// <param name="child">The item to be processed.</param>
        /// <returns>The submitted item's parent, if available. Otherwise null.</returns>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null) return null;

            // handle content elements separately
            if (child is ContentElement content)
            {
                // This parent is null for content that is not hosted in a text container, hence
                // the logical-parent fallback.
                var contentParent = ContentOperations.GetParent(content);
                if (contentParent != null)
                    return contentParent;

                return (content as FrameworkContentElement)?.Parent;
            }

            // also try searching for parent in framework elements (such as DockPanel, etc)
            if (child is FrameworkElement frameworkElement)
            {
                // The logical parent is preferred. The visual parent covers template parts, which
                // have no logical parent.
                var parent = frameworkElement.Parent ?? VisualTreeHelper.GetParent(child);
                if (parent != null)
                    return parent;
            }

            // if it's not a ContentElement/FrameworkElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Finds an item in the UIElement which is positioned under the specified Point and
        /// is of the provided type.
        /// </summary>
        /// <typeparam name="T">Type of the item.</typeparam>
        /// <param name="reference">Element from which to start looking for items.</param>
        /// <param name="point">Point on said element at which to look for an item.</param>
        /// <returns>Found item.</returns>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            // The point is in reference's coordinates. Only visible, hit-testable elements are
            // returned, and a null reference throws.
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null) return default(T);
            else if (element is T) return (T)element;
            else return TryFindParent<T>(element);
        }
    }
}
