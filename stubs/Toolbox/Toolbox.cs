// Stand-in for the host program's Toolbox library, which can't be had.
// It holds only what the add-on uses: the Dialog window, the AddonUserControl
// base of the tab with its SettingsUpdated event, and the VisualTreeWalker.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Toolbox
{
    /// <summary>
    /// The host's dialog window
    /// </summary>
    public class Dialog : Window
    {
    }

    /// <summary>
    /// Base of the add-on's tab; the host listens to <code>SettingsUpdated</code>
    /// </summary>
    public class AddonUserControl : UserControl
    {
        public event EventHandler SettingsUpdated;

        protected void OnSettingsUpdated(EventArgs e)
        {
            if (SettingsUpdated != null)
            {
                SettingsUpdated(this, e);
            }
        }
    }

    public static class VisualTreeWalker
    {
        /// <summary>
        /// Walks up the visual tree to the first parent of type T;
        /// null where there is none, and for a null child
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child;
            while (parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
                if (parent is T)
                {
                    return (T)parent;
                }
            }
            return null;
        }
    }
}
