/*
 * xUnit tests of the settings window's model, ResourceManagerService, ApplicationCloseStrategy,
 * Utility and WebLauncher, run one at a time because ResourceManagerService keeps its locale,
 * managers and LocaleChanged handlers in static state that every test shares.
 * LocalizationSettingsTests subscribes itself to its own EventAggregator and records each
 * ActivityMessage, so a test can check what the settings model publishes and in what order.
 * Several expectations depend on files beside the test assembly: localemapping.xml must list
 * en-US, de-DE and ar-SA in that order, and installconfig.xml must hold the product title.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using IXVEVO.CSI.Contracts;
using IXVEVO.CSI.Contracts.Messages;
using IXVEVO.CSI.Localization;
using IXVEVO.CSI.Localization.Resources.Languages;
using IXVEVO.CSI.Shell.Framework;
using IXVEVO.CSI.Shell.Resources.Languages;
using IXVEVO.CSI.Shell.Utility;
using IXVEVO.CSI.Shell.ViewModels;
using SampleExtension;
using Xunit;

// ResourceManagerService is static: the tests take turns with it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.CSI.Shell.Tests
{
    /// <summary>
    /// The settings window, built as ShellViewModel.OpenLocalizationSettings builds it.
    /// </summary>
    public class LocalizationSettingsTests : IHandle<ActivityMessage>
    {
        /// <summary>
        /// Messages are kept in the order they arrive, so assertions can read them by index.
        /// </summary>
        private readonly List<ActivityMessage> m_messages = new List<ActivityMessage>();
        private readonly EventAggregator m_eventAggregator = new EventAggregator();
        private readonly ExtensionViewModel m_extension = new ExtensionViewModel();

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh aggregator,
        /// extension and message list. The static locale is reset to en-US because another test may
        /// have left it at de-DE or ar-SA, and the first assertion expects en-US to be selected.
        /// </summary>
        public LocalizationSettingsTests()
        {
            // Handlers run on the publishing thread, so no UI dispatcher is needed.
            m_eventAggregator.SubscribeOnPublishedThread(this);
            ResourceManagerService.ChangeLocale("en-US");
        }

        Task IHandle<ActivityMessage>.HandleAsync(ActivityMessage message, CancellationToken cancellationToken)
        {
            m_messages.Add(message);
            return Task.CompletedTask;
        }

        private LocalizationSettingsViewModel OpenSettings()
        {
            return new LocalizationSettingsViewModel(m_eventAggregator, LocaleMapping.Load(),
                new BindableCollection<IExtension> { m_extension });
        }

        [Fact]
        public void SettingsWindowSelectsAndTellsTheShell()
        {
            var settings = OpenSettings();
            Assert.Equal("en-US", settings.SelectedLocale.Ietf);
            Assert.Same(m_extension, settings.SelectedExtension);
            Assert.Same(m_extension.CurrentView, settings.SelectedScreen);
            Assert.Equal(new[] { "en-US", "de-DE", "ar-SA" }, settings.AvailableLocales.Select(l => l.Ietf));

            // The assertions below expect exactly two messages in this order: SwitchToExtension
            // carrying the extension, then SwitchToScreen carrying the overlay.
            settings.SelectedExtension = m_extension;
            var overlay = m_extension.Screens[1];
            settings.SelectedScreen = overlay;
            Assert.Equal(Activity.SwitchToExtension, m_messages[0].CurrentActivity);
            Assert.Same(m_extension, m_messages[0].CurrentActivityData.ExtensionName);
            Assert.Equal(Activity.SwitchToScreen, m_messages[1].CurrentActivity);
            Assert.Same(overlay, m_messages[1].CurrentActivityData.ExtensionScreen);

            // Both calls act on the selected screen, here the overlay; the sample screen's
            // IsInTestMode flag shows the effect.
            settings.ConfigureTestMode();
            Assert.True(((ScreenViewModel) overlay).IsInTestMode);
            settings.ResetToDefault();
            Assert.False(((ScreenViewModel) overlay).IsInTestMode);

            // The handler is removed right after the change so that it doesn't catch locale
            // changes made by later tests through the static event. Choosing ar-SA goes through
            // ChangeLocale and Refresh, and its culture is right-to-left.
            Locale changed = null;
            EventHandler<LocaleChangedEventArgs> handler = (s, e) => changed = e.NewLocale;
            ResourceManagerService.LocaleChanged += handler;
            settings.SelectedLocale = settings.AvailableLocales.Last();
            ResourceManagerService.LocaleChanged -= handler;
            Assert.Equal("ar-SA", ResourceManagerService.CurrentLocale.Name);
            Assert.Equal("ar-SA", changed.Name);
            Assert.True(changed.RTL);
        }

        [Fact]
        public void SettingsWindowPreselectsTheVisibleOverlay()
        {
            // With the overlay visible, the settings window is expected to preselect the overlay
            // instead of CurrentView, which is Screens[0].
            m_extension.OverlayView = m_extension.Screens[1];
            m_extension.IsOverlayViewVisible = true;
            Assert.Same(m_extension.Screens[1], OpenSettings().SelectedScreen);
        }
    }

    public class ShellRuleTests
    {
        [Fact]
        public void LookupFollowsTheLocaleAndAnUnknownTagKeepsIt()
        {
            // Registered as the default, the manager serves both a lookup with no manager name and
            // one naming UIStrings. It stays in the static dictionary after this test ends.
            ResourceManagerService.RegisterManager("UIStrings", UIStrings.ResourceManager, true);
            ResourceManagerService.ChangeLocale("de-DE");
            Assert.Equal("Beenden", ResourceManagerService.GetString("Exit"));
            Assert.Equal("Beenden", ResourceManagerService.GetString("Exit", "UIStrings"));
            Assert.False(ResourceManagerService.CurrentLocale.RTL);

            // The CultureInfo constructor throws before CurrentUICulture or CurrentLocale is
            // assigned, so the locale stays de-DE.
            Assert.Throws<CultureNotFoundException>(() => ResourceManagerService.ChangeLocale("zz-ZZ"));
            Assert.Equal("de-DE", ResourceManagerService.CurrentLocale.Name);

            ResourceManagerService.ChangeLocale("en-US");
            Assert.Equal("Exit", ResourceManagerService.GetString("Exit"));
        }

        /// <summary>
        /// Trace: first and second both agree, giving true with both. With first, refusing and
        /// last, first is kept, refusing says no, and the result is false with only first; last is
        /// never asked.
        /// </summary>
        [Fact]
        public async Task CloseStrategyStopsAtTheFirstRefusal()
        {
            var strategy = new ApplicationCloseStrategy();
            var first = new ExtensionViewModel();
            var second = new ExtensionViewModel();
            var agreed = await strategy.ExecuteAsync(new IExtension[] { first, second });
            Assert.True(agreed.CloseCanOccur);
            Assert.Equal(new IExtension[] { first, second }, agreed.Children);

            var refusing = new RefusingExtension();
            var last = new RefusingExtension();
            var refused = await strategy.ExecuteAsync(new IExtension[] { first, refusing, last });
            Assert.False(refused.CloseCanOccur);
            Assert.Equal(new IExtension[] { first }, refused.Children);
            Assert.True(refusing.Asked);
            Assert.False(last.Asked);
        }

        [Fact]
        public void ProductTitleComesFromTheInstallConfiguration()
        {
            Assert.Equal("IXVEVO CSI Installer", new Utility.Utility().GetInstallConfigInfo());
        }

        [Fact]
        public async Task SiteCountsAsReachableOnlyWhenItAnswersWithSuccess()
        {
            // The listener answers 200 and then 503. The first check gets a success, so true. For
            // the 503, GetResponse throws a WebException, so false. The final uri has no listener,
            // so the connection fails and the check gives false.
            var uri = $"http://127.0.0.1:{FreePort()}/";
            var launcher = new WebLauncher();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(uri);
                listener.Start();
                // The task serves exactly two requests, one for each call below; awaiting it
                // brings out any failure on the listener's side.
                var answers = Task.Run(() =>
                {
                    foreach (var status in new[] { 200, 503 })
                    {
                        var context = listener.GetContext();
                        context.Response.StatusCode = status;
                        context.Response.Close();
                    }
                });
                Assert.True(launcher.CanConnectToSite(uri));
                Assert.False(launcher.CanConnectToSite(uri));
                await answers;
            }
            Assert.False(launcher.CanConnectToSite($"http://127.0.0.1:{FreePort()}/"));
        }

        /// <summary>
        /// Port 0 lets the system choose an unused port, which is read and then released; it is
        /// only likely to be free when it is used afterwards.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Refuses to close and records that it was asked, so the test can show that the strategy
        /// stops before the extension that follows.
        /// </summary>
        private class RefusingExtension : ExtensionViewModel
        {
            public bool Asked { get; private set; }

            public override Task<bool> CanCloseAsync(CancellationToken cancellationToken = default)
            {
                Asked = true;
                return Task.FromResult(false);
            }
        }
    }
}
