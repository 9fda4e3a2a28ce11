/*
 * Runs the main window as a conductor over the extensions supplied through MEF, keeping one of
 * them active as CurrentView. MEF fills the imported fields after construction. OnInitializedAsync
 * then subscribes to the event aggregator and wires up localization, and OnViewLoaded creates the
 * extension instances, activates them and picks the starting view. After that,
 * ExtensionStateMessage drives the busy, progress and error-dialog flags or exits, and
 * ActivityMessage switches extension, screen or title or opens a website. IsBusy ties the busy
 * overlay to the current-view enable flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Caliburn.Micro.Recipes.Filters.Framework;
using IXVEVO.CSI.Contracts;
using IXVEVO.CSI.Contracts.Messages;
using IXVEVO.CSI.Localization;
using IXVEVO.CSI.Localization.Resources.Languages;
using IXVEVO.CSI.Shell.Framework;
using IXVEVO.CSI.Shell.Resources.Languages;
using IXVEVO.CSI.Shell.Utility;
using NLog;

namespace IXVEVO.CSI.Shell.ViewModels
{
    /// <summary>
    /// Exported under the IShell contract. The two IHandle interfaces receive messages only after
    /// OnInitializedAsync subscribes this instance to the aggregator.
    /// </summary>
    [Export(typeof (IShell))]
    public sealed class ShellViewModel : Conductor<IExtension>.Collection.OneActive, IShell,
        IHandle<ExtensionStateMessage>, IHandle<ActivityMessage>, ICanBeBusy
    {
        #region Fields

        /// <summary>
        /// Fields marked Import are filled by MEF after construction, so they are still null inside
        /// the constructor and usable from OnInitializedAsync on.
        /// </summary>
        [Import] IEventAggregator m_eventAggregator = null;

        [Import] LocaleMapping m_localeMapping = null;
        [Import] ShellStateMessage m_shellStateMessage = null;
        [Import] IUtility m_utility = null;

        [Import] private IWebLauncher m_webLauncher = null;

        /// <summary>
        /// Each Lazy creates its extension on the first read of Value and returns that same
        /// instance afterwards, and Metadata can be read without creating it. OnViewLoaded reads
        /// every Value, so ActivateViews later gets the instances already in Items.
        /// </summary>
        [ImportMany] private Lazy<IExtension, IExtensionMetadata>[] Extensions { get; set; }

        [Import] private IWindowManager WindowManager { get; set; }

        private static readonly Logger Log = LogManager.GetLogger("CSIShell.ShellViewModel");


        /// <summary>
        /// Static, so every ShellViewModel shares it. It is created in OnViewLoaded and
        /// ExitApplication requires it, so exiting before the view has loaded throws
        /// NullReferenceException.
        /// </summary>
        private static CreateSystemEvent m_systemEvent;
        private bool m_isBusy;

        private bool m_isDirty;
        private bool m_showDialogView;
        private string m_productTitle;
        private IExtension m_currentView;
        private IScreen m_overlayView;
        private bool m_isCurrentViewEnabled;
        private bool m_isOverlayViewVisible;

        private double m_progress;
        private bool m_isProgressIndeterminate;
        private bool m_showProgress;

        private bool m_handleComplete;
        #endregion

        /// <summary>
        /// Builds a new list on each read, so callers never share or alter a stored list.
        /// </summary>
        public List<string> InstallSteps => new List<string>
        {
            "Prepare to install",
            "Download & Install",
            "Configure",
            "Complete"
        };
        #region Properties

        public bool ShowProgress
        {
            get { return m_showProgress; }
            set
            {
                m_showProgress = value;
                NotifyOfPropertyChange(() => ShowProgress);
            }
        }

        

        /// <summary>
        /// Plain auto property with no notification. The LocaleChanged handler in
        /// OnInitializedAsync raises the change by name after setting it.
        /// </summary>
        public FlowDirection TextFlowDirection { get; set; }
        public IExtension CurrentView
        {
            get { return m_currentView; }
            set
            {
                m_currentView = value;
                // The OneActive conductor deactivates the previously active item when it activates
                // this one. The returned task is discarded.
                ActivateItemAsync(value);
                NotifyOfPropertyChange(() => CurrentView);
            }
        }

        public IScreen OverlayView
        {
            get { return m_overlayView; }
            set
            {
                m_overlayView = value;
                NotifyOfPropertyChange(() => OverlayView);
            }
        }

        public bool IsCurrentViewEnabled
        {
            get { return m_isCurrentViewEnabled; }
            set
            {
                m_isCurrentViewEnabled = value;
                NotifyOfPropertyChange(() => IsCurrentViewEnabled);
            }
        }

        public bool IsOverlayViewVisible
        {
            get { return m_isOverlayViewVisible; }
            set
            {
                m_isOverlayViewVisible = value;

                NotifyOfPropertyChange(() => IsOverlayViewVisible);
            }
        }

        public bool IsUserExiting { get; set; }

        public bool ShowDialogView
        {
            get { return m_showDialogView; }
            set
            {
                m_showDialogView = value;
                NotifyOfPropertyChange(() => ShowDialogView);
            }
        }

        public bool BusyDisable { get; set; }

        public bool IsBusy
        {
            get { return m_isBusy; }
            set
            {
                m_isBusy = value;
                IsCurrentViewEnabled = !value;
                IsOverlayViewVisible = value;

                NotifyOfPropertyChange(() => IsBusy);

                // A new BusyOverlayViewModel replaces OverlayView on every assignment, whether
                // true or false, and whether it shows depends only on IsOverlayViewVisible.
                // Example: IsBusy = true gives enabled false and overlay visible true, and IsBusy
                // = false gives the reverse.
                OverlayView = new BusyOverlayViewModel();

                NotifyOfPropertyChange(() => OverlayView);
                NotifyOfPropertyChange(() => IsCurrentViewEnabled);
                NotifyOfPropertyChange(() => IsOverlayViewVisible);
            }
        }

        public double Progress
        {
            get { return m_progress; }
            set
            {
                m_progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        public bool IsProgressIndeterminate
        {
            get { return m_isProgressIndeterminate; }
            set
            {
                m_isProgressIndeterminate = value;
                NotifyOfPropertyChange(() => IsProgressIndeterminate);
            }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                m_isDirty = value;
                NotifyOfPropertyChange(() => IsDirty);
            }
        }

        public string ProductTitle
        {
            get { return m_productTitle; }
            set
            {
                m_productTitle = value;
                // DisplayName is the Caliburn screen title, and the log lines prefixed with
                // DisplayName below use it too.
                DisplayName = value;
                NotifyOfPropertyChange(() => ProductTitle);
            }
        }


        public void OpenMoreOptions()
        {
            WindowManager.ShowWindow(new DialogViewModel(), null);
        }

        

        public void OpenLocalizationSettings()
        {
            Log.Info("Opening Localization Settings");
            // Items is the conductor's own collection, so the settings window sees extensions
            // added to or removed from the shell.
            WindowManager.ShowWindow(new LocalizationSettingsViewModel(m_eventAggregator, m_localeMapping, Items), null);

        }

        public void MinimizeButton()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        public void ExitApplication()
        {
            Log.Info("Exit Application");
            // Closes the active extension first, then the system event, then shuts the application
            // down. The extension's close task is not awaited.
            if (CurrentView != null)
            {
                CurrentView.TryCloseAsync();
            }
            m_systemEvent.CloseEvent();
            
            Application.Current.Shutdown();

        }

        public void GoToWebSite(string uri)
        {
            Log.Info($"{DisplayName} ---> GoToWebSite");
            // Checks reachability first, so an unreachable site is only logged and never launched.
            if (!m_webLauncher.CanConnectToSite(uri))
            {
                Log.Info($"{DisplayName} ---> ConnectToWebSite failed.");
                return;
            }

            if (!m_webLauncher.LaunchSite(uri))
            {
                Log.Info($"{DisplayName} ---> GoToWebSite failed.");
            }
        }

        public void SetBusy()
        {
            IsBusy = true;
        }

        public Task HandleAsync(ExtensionStateMessage message, CancellationToken cancellationToken)
        {
            Log.Info($"{DisplayName} ---> Extension CurrentState: {message.CurrentState}");

            // Cleared before the switch, so every state except Running leaves the shell not busy.
            // For example, Running sets busy and an indeterminate progress bar, End clears both,
            // Errors raises ShowDialogView and Exit shuts the application down.
            IsBusy = false;

            switch (message.CurrentState)
            {
                // Complete and Failed are handled alike: they only record that a completion
                // arrived.
                case State.Complete:
                case State.Failed:

                    HandleComplete(message);
                    break;
                case State.Begin:
                    break;
                case State.Running:
                    IsBusy = true;
                    IsProgressIndeterminate = true;
                    break;
                case State.End:
                    IsBusy = false;
                    IsProgressIndeterminate = false;
                    break;
                case State.Errors:
                    HandleErrors();
                    break;
                case State.Exit:
                    ExitApplication();
                    break;
                
                
                default:
                    break;
            }
            return Task.CompletedTask;
        }

        public Task HandleAsync(ActivityMessage message, CancellationToken cancellationToken)
        {
            // Busy while the message is dispatched. The finally block clears it even when a
            // handler throws, which also ends any busy state an earlier Running message set.
            IsBusy = true;
            try
            {
                switch (message.CurrentActivity)
                {
                    case Activity.OpenWebsite:
                        GoToWebSite(message.CurrentActivityData.Websiteurl);
                        break;
                    case Activity.ChangeTitle:
                        ChangeTitle(message.CurrentActivityData.WindowTitle);
                        break;
                    case Activity.SwitchToExtension:
                        ChangeExtension(message.CurrentActivityData.ExtensionName);
                        break;
                    case Activity.SwitchToScreen:
                        ChangeScreen(message.CurrentActivityData.ExtensionScreen);
                        break;
                    default:
                        Log.Info($"An unhandled message was received: {message.CurrentActivity}");
                        break;
                }
            }
            finally
            {
                IsBusy = false;
            }
            return Task.CompletedTask;
        }

        public bool LocalizationTestMode { get; set; }

        public void TestLocMode()
        {
            // Each call flips the flag and opens another settings window, so two calls leave the
            // mode off and two windows open.
            LocalizationTestMode = !LocalizationTestMode;
            NotifyOfPropertyChange(() => LocalizationTestMode);
            OpenLocalizationSettings();
            
        }
        #endregion

        #region Methods
        public ShellViewModel()
        {
            // Sets the close strategy the conductor consults when the shell or its items close.
            CloseStrategy = new ApplicationCloseStrategy();

        }

        protected override Task OnInitializedAsync(CancellationToken cancellationToken)
        {
            // SubscribeOnPublishedThread runs the handlers on the publisher's thread. The settings
            // window publishes with PublishOnUIThreadAsync, so those messages arrive on the UI
            // thread.
            m_eventAggregator.SubscribeOnPublishedThread(this);
            ResourceManagerService.RegisterManager("UIStrings", UIStrings.ResourceManager, true);
            ResourceManagerService.LocaleChanged += (s, e) =>
            {
                // A locale with RTL set gives RightToLeft, and any other locale gives LeftToRight.
                TextFlowDirection = e.NewLocale.RTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                NotifyOfPropertyChange("TextFlowDirection");
            };
            // Called after the handler is attached, so a LocaleChanged raised during the refresh
            // already updates TextFlowDirection.
            ResourceManagerService.Refresh();
            m_utility.GetCommandLineArgs();
            PrintSystemData();
            return Task.CompletedTask;
        }

        protected override void OnViewLoaded(object view)
        {
            Log.Trace("Shell View is loaded");

            // Created before the early returns, so ExitApplication can close it even when no
            // extension is loaded.
            m_systemEvent = new CreateSystemEvent();

            base.OnViewLoaded(view);

            // With no extensions the method stops here, leaving ProductTitle unset and the
            // progress and busy flags untouched.
            if (Extensions.Length == 0)
                return;
            foreach (Lazy<IExtension, IExtensionMetadata> extensionView in Extensions)
            {

                Items.Add(extensionView.Value);
            }

            if (Items.Count == 0)
                return;
            // Reached only with at least one item. ActivateViews picks the starting CurrentView.
            ActivateViews();

            IsBusy = false;
            ShowProgress = false;
            ProductTitle = m_utility.GetInstallConfigInfo();
            Log.Info("Retrieved ProductTitle - {0}", ProductTitle);


        }



        private void PrintSystemData()
        {
            var ci = Thread.CurrentThread.CurrentCulture;
            var curName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            var wi = System.Security.Principal.WindowsIdentity.GetCurrent();
            var cp = new System.Security.Principal.WindowsPrincipal(wi);
            DateTime now = DateTime.Now;

            LogSystemInfo("Date and Time", now.ToShortDateString() + " " + now.ToShortTimeString());
            LogSystemInfo("Assembly Version", curName.Version.ToString());
            LogSystemInfo("Assembly Compiled to", curName.ProcessorArchitecture.ToString());
            // A 4-byte pointer means a 32-bit process, and any other size is reported as 64bit.
            LogSystemInfo("Assembly Pointer Size", IntPtr.Size == 4 ? "32bit" : "64bit");

            LogSystemInfo("CLR Version", Environment.Version.ToString());

            LogSystemInfo("Thread Current Culture", ci + ", " + ci.EnglishName);

            LogSystemInfo("Machine Name", Environment.MachineName);
            // PROCESSOR_ARCHITEW6432 is set only for a 32-bit process on 64-bit Windows. Such a
            // process logs for example x86 WOW64, while a native process logs its own architecture
            // followed by native.
            LogSystemInfo("Processor Architecture",
                Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") +
                (Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") == null
                    ? " native" : " WOW64"));

            LogSystemInfo("User Name", Environment.UserName);

            LogSystemInfo("User Identity Name", cp.Identity.Name);
            LogSystemInfo("User Authentication",
                cp.Identity.IsAuthenticated ? cp.Identity.AuthenticationType : "not authenticated");
            LogSystemInfo("Current Directory", Environment.CurrentDirectory);

            LogSystemInfo("OS VersionString", Environment.OSVersion.VersionString);
            LogSystemInfo("OS Version.Major", Environment.OSVersion.Version.Major.ToString());
            LogSystemInfo("OS Version.MajorRevision", Environment.OSVersion.Version.MajorRevision.ToString());
            LogSystemInfo("OS Version.Minor", Environment.OSVersion.Version.Minor.ToString());
            LogSystemInfo("OS Version.MinorRevision", Environment.OSVersion.Version.MinorRevision.ToString());
            LogSystemInfo("OS Version.Revision", Environment.OSVersion.Version.Revision.ToString());
            LogSystemInfo("OS Service Pack", Environment.OSVersion.ServicePack);
            LogSystemInfo("OS Platform", Environment.OSVersion.Platform.ToString());

            LogSystemInfo("CommandLine Args", App.CommandLineArgsRaw);

        }
        
        private void LogSystemInfo(string description, string info)
        {
            // Pads the label to 30 characters so the values line up. Machine Name has 12
            // characters and gets 18 spaces, and a label longer than 30 is kept whole.
            Log.Info("~~~" + description.PadRight(30, ' ') + info);
        }

        private void ActivateViews()
        {
            foreach (IExtension item in Items)
            {
                Log.Info($"{DisplayName} ---> View Activated: {item}");
                // Activates every extension directly rather than through the conductor, and the
                // returned tasks are discarded.
                item.ActivateAsync(CancellationToken.None);
            }

            

            // Picks the first extension whose metadata marks it as CurrentView, or null if there
            // is none. Each Lazy returns its cached instance, so the chosen view is the same
            // object already in Items.
            CurrentView =
                (from extensionView in Extensions
                    where extensionView.Metadata.TypeofExtension.Equals(ExtensionType.CurrentView)
                    select extensionView.Value).FirstOrDefault();



        }

        private void HandleErrors()
        {
            ShowDialogView = true;
        }

        private void HandleComplete(ExtensionStateMessage message)
        {
            m_handleComplete = true;
        }

        private void ChangeTitle(string newTitle)
        {
            ProductTitle = newTitle;
        }

        private void ChangeExtension(IExtension extension)
        {
            // The ActivityMessage carries the extension object itself, so it is assigned as is and
            // the CurrentView setter activates it.
            CurrentView = extension;
        }

        private void ChangeScreen(IExtensionScreen screen)
        {
            if (screen == null || CurrentView == null) return;
            // A screen whose display name contains "overlay" in any case goes on top as an overlay
            // and disables the view beneath. Any other screen replaces the current view. Without
            // a current view the screen is ignored.
            if (screen.DisplayName.ToLowerInvariant().Contains("overlay"))
            {
                // These flags belong to the extension, not to the shell's own properties of the
                // same names. Example: a screen named SettingsOverlay is shown over the
                // extension's view, while one named Summary replaces it.
                CurrentView.IsCurrentViewEnabled = false;
                CurrentView.IsOverlayViewVisible = true;
                CurrentView.OverlayView = screen;
            }
            else
            {
                CurrentView.IsCurrentViewEnabled = true;
                CurrentView.IsOverlayViewVisible = false;
                CurrentView.CurrentView = screen;
            }
        }
        #endregion
    }
}
