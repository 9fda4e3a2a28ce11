using System;
using System.Windows;
using System.Windows.Markup;

namespace IXVEVO.CSI.Localization
{
    /// <summary>
    /// Markup extension giving a string of the default resource manager, renewed whenever the
    /// locale changes: Text="{loc:Translate Exit}".
    /// </summary>
    public class TranslateExtension : MarkupExtension
    {
        public TranslateExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (IProvideValueTarget) serviceProvider.GetService(typeof (IProvideValueTarget));
            if (target?.TargetObject is DependencyObject element && target.TargetProperty is DependencyProperty property)
            {
                ResourceManagerService.LocaleChanged +=
                    (s, e) => element.SetValue(property, ResourceManagerService.GetString(Key));
            }
            return ResourceManagerService.GetString(Key);
        }
    }
}
