// Stand-in for the Message.Attach attached property of Caliburn.Micro's WPF part, which no package
// serves here.

using System.Windows;
using System.Windows.Controls.Primitives;

namespace Caliburn.Micro
{
    /// <summary>
    /// Message.Attach="Method": a button's click calls that public method of its DataContext.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach",
            typeof (string), typeof (Message), new PropertyMetadata(null, OnAttachChanged));

        public static string GetAttach(DependencyObject d)
        {
            return (string) d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ButtonBase) d;
            button.Click += (s, a) =>
            {
                var target = button.DataContext;
                target.GetType().GetMethod(GetAttach(button)).Invoke(target, null);
            };
        }
    }
}
