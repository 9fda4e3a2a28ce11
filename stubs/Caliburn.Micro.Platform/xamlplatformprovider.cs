// Stand-in for the WPF platform provider of Caliburn.Micro's WPF part, which no package serves here.

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// Runs work on the WPF dispatcher of the thread that made it, tells models when their views
    /// have loaded, and closes a model's window.
    /// </summary>
    public class XamlPlatformProvider : DefaultPlatformProvider
    {
        private readonly Dispatcher m_dispatcher = Dispatcher.CurrentDispatcher;

        public override void BeginOnUIThread(Action action)
        {
            m_dispatcher.BeginInvoke(action);
        }

        public override Task OnUIThreadAsync(Func<Task> action)
        {
            return m_dispatcher.InvokeAsync(action).Task.Unwrap();
        }

        public override void OnUIThread(Action action)
        {
            m_dispatcher.Invoke(action);
        }

        public override void ExecuteOnFirstLoad(object view, Action<object> handler)
        {
            var element = view as FrameworkElement;
            if (element == null)
            {
                return;
            }
            if (element.IsLoaded)
            {
                handler(view);
                return;
            }
            RoutedEventHandler loaded = null;
            loaded = (s, e) =>
            {
                element.Loaded -= loaded;
                handler(view);
            };
            element.Loaded += loaded;
        }

        public override Func<CancellationToken, Task> GetViewCloseAction(object viewModel,
            ICollection<object> views, bool? dialogResult)
        {
            return cancellationToken =>
            {
                foreach (var view in views)
                {
                    if (view is DependencyObject element)
                    {
                        Window.GetWindow(element)?.Close();
                    }
                }
                return Task.CompletedTask;
            };
        }
    }
}
