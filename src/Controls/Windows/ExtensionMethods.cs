/*
 * Adds WPF helpers: a visual-tree search for the nearest ancestor of a given type, and a mapping
 * from the LabelAPI horizontal alignment to WPF's TextAlignment.
 */
using DYMO.LabelAPI;
using System;
using System.Windows;
using System.Windows.Media;

namespace DYMO.Controls.Windows
{
    /// <summary>
    /// General extension methods that do not depend on specific functionality in DYMO.MainUI assembly
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// The search starts at the immediate visual parent, so dObj itself never matches. Null is
        /// returned once the root is passed without finding a T.
        /// </summary>
        public static T FindParent<T>(this DependencyObject dObj) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(dObj);

            while (parent != null)
            {
                if (parent is T)
                    break;

                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        public static TextAlignment ToTextAlignment(this EHorizAlignment alignment)
        {
            switch (alignment)
            {
                case EHorizAlignment.ehaLeft:
                    return TextAlignment.Left;
                case EHorizAlignment.ehaCenter:
                    return TextAlignment.Center;
                case EHorizAlignment.ehaRight:
                    return TextAlignment.Right;

                // Any other value, such as an integer cast to the enum, throws ArgumentException.
                default: throw new ArgumentException("Unknonw EHorizAlignment value");
            }
        }
    }
}
