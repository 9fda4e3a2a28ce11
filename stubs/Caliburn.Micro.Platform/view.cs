// Stand-in for view location and the View.Model attached property of Caliburn.Micro's WPF part,
// which no package serves here.

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds a model's view and shows it in a ContentControl through View.Model.
    /// </summary>
    public static class View
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached("Model",
            typeof (object), typeof (View), new PropertyMetadata(null, OnModelChanged));

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        /// <summary>
        /// Makes the view whose full type name is the model's with ViewModel replaced by View, in
        /// the model's assembly, with the model as its DataContext.
        /// </summary>
        public static FrameworkElement LocateFor(object model)
        {
            var modelType = model.GetType();
            var viewType = modelType.Assembly.GetType(modelType.FullName.Replace("ViewModel", "View"), true);
            var view = (FrameworkElement) Activator.CreateInstance(viewType);
            view.DataContext = model;
            return view;
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = (ContentControl) d;
            if (e.NewValue == null)
            {
                host.Content = null;
                return;
            }
            var view = LocateFor(e.NewValue);
            host.Content = view;
            (e.NewValue as IViewAware)?.AttachView(view, null);
        }
    }
}
