/*
 * Caliburn screen for a secondary window: MinimizeButton minimizes each open application window
 * whose type name string equals the string form of this screen's view, and ExitApplication asks
 * the screen to close.
 */
using System.Windows;
using Caliburn.Micro;
using Caliburn.Micro.Recipes.Filters.Framework;

namespace IXVEVO.CSI.Shell.ViewModels
{
    public class DialogViewModel : Screen
    {
        public void MinimizeButton()
        {
            foreach (Window w in Application.Current.Windows)
            {
                if (w.GetType().ToString().Equals(GetView().ToString()))
                {
                    w.WindowState = WindowState.Minimized;
                }
            }
        }

        public void ExitApplication()
        {
            TryCloseAsync();
        }
    }
}
