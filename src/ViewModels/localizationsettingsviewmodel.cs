/*
 * Backs a settings window where the user picks a display locale, an extension and a screen. The
 * constructor seeds these selections from the current locale and from the visible screen of the
 * first extension. Setting SelectedLocale switches the locale at once. Setting SelectedExtension
 * or SelectedScreen publishes an ActivityMessage on the event aggregator, and ShellViewModel
 * handles it by switching its current extension or screen. ConfigureTestMode and ResetToDefault
 * pass the call on to the selected screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.CSI.Contracts;
using Caliburn.Micro;
using System.Windows;
using IXVEVO.CSI.Localization;
using IXVEVO.CSI.Localization.Resources.Languages;
using NLog;

namespace IXVEVO.CSI.Shell.ViewModels
{
    public class LocalizationSettingsViewModel : Screen
    {
        IEventAggregator m_eventAggregator;
        private static readonly Logger Log = LogManager.GetLogger("CSIShell.LocalizationSettingsViewModel");

        public LocaleMapping m_localeMapping;
        LocaleMapping.MappingItem m_selectedLocale;

        private ObservableCollection<IExtension> m_extensions =
            new ObservableCollection<IExtension>();

        IExtensionScreen m_selectedScreen;

        private ObservableCollection<IExtensionScreen> m_screens = new ObservableCollection<IExtensionScreen>();

        IExtension m_selectedExtension;


        public LocalizationSettingsViewModel(IEventAggregator eventAgg, LocaleMapping localeMap,
            IObservableCollection<IExtension> items)
        {
            m_eventAggregator = eventAgg;

            //Retrieve the Available languages 
            if (localeMap != null)
            {
                m_localeMapping = localeMap;
                // Null when no mapping item's Ietf tag equals the current locale name, so
                // SelectedLocale then starts empty.
                m_selectedLocale =
                    m_localeMapping.Items.FirstOrDefault(
                        i => i.Ietf == ResourceManagerService.CurrentLocale.Name);
            }


            //Retrieve the Available Extensions 
            if (items == null || items.Count <= 0) return;
            // The cast requires items to be an ObservableCollection at runtime, otherwise it
            // throws InvalidCastException. The shell passes its Caliburn Items collection, a
            // BindableCollection that derives from ObservableCollection, so this dialog works on
            // that same instance.
            m_extensions = (ObservableCollection<IExtension>) items;
            m_selectedExtension = m_extensions.ElementAt(0);

            //Retrieve the Available Screens for an Extension
            if (m_selectedExtension.Screens == null || m_selectedExtension.Screens.Count <= 0) return;
            // Reached only when the first extension has screens. Otherwise m_selectedScreen stays
            // null, and ConfigureTestMode and ResetToDefault then throw NullReferenceException.
            m_screens = m_selectedExtension.Screens;
            // Preselects the screen the extension currently shows: its overlay when the overlay is
            // visible, else its current view.
            if (m_selectedExtension.IsOverlayViewVisible)
            {
                m_selectedScreen = m_selectedExtension.OverlayView;
            }
            else
            {
                m_selectedScreen = m_selectedExtension.CurrentView;
            }


        }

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

        public void ConfigureTestMode()
        {
            m_selectedScreen.TestModeConfigure();
        }

        public void ResetToDefault()
        {
            m_selectedScreen.TestModeDefault();
        }

        public string[] AvailableLocaleNames
        {
            // Requires a non-null mapping. When the constructor got none, m_localeMapping stays
            // null and this getter throws.
            get { return m_localeMapping.Items.Select(m => m.Name).ToArray(); }
        }

        public LocaleMapping.MappingItem[] AvailableLocales
        {
            get
            {
                // Keeps the first mapping item in front and sorts the rest by Name. For items
                // English, German, Arabic, French the result is English, Arabic, French, German.
                // Union also drops any later item that the default equality comparer finds equal
                // to one already yielded.
                var first = m_localeMapping.Items.Take(1);
                var rest = m_localeMapping.Items.Skip(1).OrderBy(m => m.Name);
                return first.Union(rest).ToArray();
            }
        }

        public LocaleMapping.MappingItem SelectedLocale
        {
            get { return m_selectedLocale; }
            set
            {
                m_selectedLocale = value;
                // The switch happens inside the setter, so every binding-driven selection change
                // takes effect immediately. A null value throws here when Ietf is read.
                ResourceManagerService.ChangeLocale(m_selectedLocale.Ietf);
                Log.Info("Selected locale: {0}", m_selectedLocale.Ietf);
                NotifyOfPropertyChange(() => SelectedLocale);
            }
        }

        public void SwitchToSelectedLocale()
        {
            // Reapplies the stored locale. Throws NullReferenceException when no locale was ever
            // selected.
            ResourceManagerService.ChangeLocale(m_selectedLocale.Ietf);
            Log.Info("Changed locale to = {0}", m_selectedLocale.Ietf);
        }

        public IExtensionScreen SelectedScreen
        {
            get { return m_selectedScreen; }
            set
            {
                Log.Info("SelectedScreen: {0}", value);

                m_selectedScreen = value;
                NotifyOfPropertyChange(() => SelectedScreen);
                // Publishes a SwitchToScreen message. The shell's handler places the screen in its
                // current extension, either as the overlay or as the current view.
                ChangeScreen();
            }
        }

        public IExtension SelectedExtension
        {
            get { return m_selectedExtension; }
            set
            {
                Log.Info("SelectedExtension: {0}", value);

                m_selectedExtension = value;
                NotifyOfPropertyChange(() => SelectedExtension);
                // The extension switch is published before Screens is refreshed. A null selection
                // is still published and leaves Screens holding the previous extension's list.
                ChangeExtension();
                if (SelectedExtension == null) return;
                Screens = SelectedExtension.Screens;
                NotifyOfPropertyChange(() => Screens);
            }
        }

        public ObservableCollection<IExtension> Extensions
        {
            get { return m_extensions; }
            set
            {
                // Compares references, so assigning the same collection raises no change
                // notification.
                if (value == m_extensions) return;
                m_extensions = value;
                NotifyOfPropertyChange(() => Extensions);
            }
        }

        public ObservableCollection<IExtensionScreen> Screens
        {
            get { return m_screens; }
            set
            {
                if (value == m_screens) return;
                m_screens = value;
                NotifyOfPropertyChange(() => Screens);
            }
        }

        private void ChangeScreen()
        {
            Log.Info("ChangeScreen");
            var message = new Contracts.Messages.ActivityMessage
            {
                CurrentActivity = Contracts.Messages.Activity.SwitchToScreen,
                CurrentActivityData = new Contracts.Messages.ActivityData
                {
                    ExtensionScreen = m_selectedScreen
                }
            };
            // The returned task is discarded. The message is marshalled to the UI thread and the
            // shell subscribes with SubscribeOnPublishedThread, so the shell's handler runs on the
            // UI thread.
            m_eventAggregator.PublishOnUIThreadAsync(message);
        }

        private void ChangeExtension()
        {
            Log.Info("ChangeExtension");
            var message = new Contracts.Messages.ActivityMessage
            {
                CurrentActivity = Contracts.Messages.Activity.SwitchToExtension,
                CurrentActivityData = new Contracts.Messages.ActivityData
                {
                    ExtensionName = m_selectedExtension
                }
            };
            // Carries the extension object itself in ExtensionName, and the shell assigns it
            // directly to its CurrentView.
            m_eventAggregator.PublishOnUIThreadAsync(message);
        }
    }
}
