using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;
using NLog;

namespace IXVEVO.CSI.Localization
{
    /// <summary>
    /// Holds the application's locale and its registered resource managers, and tells listeners
    /// when the locale changes.
    /// </summary>
    public static class ResourceManagerService
    {
        private static readonly Logger Log = LogManager.GetLogger("CSIShell.ResourceManagerService");

        private static readonly Dictionary<string, ResourceManager> m_managers =
            new Dictionary<string, ResourceManager>();

        private static ResourceManager m_defaultManager;

        public static event EventHandler<LocaleChangedEventArgs> LocaleChanged;

        public static Locale CurrentLocale { get; private set; } = new Locale(CultureInfo.CurrentUICulture);

        /// <summary>
        /// Keeps the manager under its name; the default one serves lookups that name no manager.
        /// </summary>
        public static void RegisterManager(string name, ResourceManager manager, bool isDefault)
        {
            m_managers[name] = manager;
            if (isDefault)
            {
                m_defaultManager = manager;
            }
        }

        /// <summary>
        /// The string of the key in the current locale, from the named manager or the default one;
        /// null while no default manager is registered.
        /// </summary>
        public static string GetString(string key, string managerName = null)
        {
            var manager = managerName == null ? m_defaultManager : m_managers[managerName];
            return manager?.GetString(key, CurrentLocale.Culture);
        }

        /// <summary>
        /// Switches to the locale of the IETF tag; an unknown tag throws CultureNotFoundException
        /// and keeps the current locale.
        /// </summary>
        public static void ChangeLocale(string ietf)
        {
            var culture = new CultureInfo(ietf);
            Thread.CurrentThread.CurrentUICulture = culture;
            CurrentLocale = new Locale(culture);
            Log.Info("Locale changed to {0}", ietf);
            Refresh();
        }

        public static void Refresh()
        {
            LocaleChanged?.Invoke(null, new LocaleChangedEventArgs(CurrentLocale));
        }
    }

    /// <summary>
    /// A locale: Name is its IETF tag, RTL is true for a right-to-left culture.
    /// </summary>
    public class Locale
    {
        public Locale(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; }

        public string Name => Culture.Name;

        public bool RTL => Culture.TextInfo.IsRightToLeft;
    }

    public class LocaleChangedEventArgs : EventArgs
    {
        public LocaleChangedEventArgs(Locale newLocale)
        {
            NewLocale = newLocale;
        }

        public Locale NewLocale { get; }
    }
}
