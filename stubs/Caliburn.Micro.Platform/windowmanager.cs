// Stand-in for the window manager of Caliburn.Micro's WPF part, which no package serves here.

using System.Threading;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        void ShowWindow(object rootModel, object context);
    }

    /// <summary>
    /// Shows a model in a window of its located view, with the model's activation, close guard and
    /// deactivation joined to the window's life.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public async void ShowWindow(object rootModel, object context)
        {
            var view = View.LocateFor(rootModel);
            var window = view as Window;
            if (window == null)
            {
                window = new Window { Content = view, DataContext = rootModel, SizeToContent = SizeToContent.WidthAndHeight };
                window.SetBinding(Window.TitleProperty, new Binding("DisplayName"));
            }
            (rootModel as IViewAware)?.AttachView(view, context);

            var closeAllowed = false;
            window.Closing += async (s, e) =>
            {
                if (closeAllowed || !(rootModel is IGuardClose guard))
                {
                    return;
                }
                // A window can't be closed while it is closing: the close comes back from the dispatcher.
                e.Cancel = true;
                if (await guard.CanCloseAsync(CancellationToken.None))
                {
                    closeAllowed = true;
                    await window.Dispatcher.InvokeAsync(window.Close);
                }
            };
            window.Closed += (s, e) => (rootModel as IDeactivate)?.DeactivateAsync(true, CancellationToken.None);

            if (rootModel is IActivate activate)
            {
                await activate.ActivateAsync(CancellationToken.None);
            }
            window.Show();
        }
    }
}
