using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Caliburn.Micro;
using IXVEVO.CSI.Localization.Resources.Languages;
using IXVEVO.CSI.Shell.Framework;
using NLog;

namespace IXVEVO.CSI.Shell
{
    /// <summary>
    /// The program's start: composes the shell and the extension plug-ins beside the exe with MEF
    /// and shows the shell.
    /// </summary>
    public partial class App : Application
    {
        private static readonly Logger Log = LogManager.GetLogger("CSIShell.App");

        /// <summary>
        /// The process's arguments, joined; set by IUtility.GetCommandLineArgs.
        /// </summary>
        public static string CommandLineArgsRaw { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            PlatformProvider.Current = new XamlPlatformProvider();

            var catalog = new AggregateCatalog(new AssemblyCatalog(typeof (App).Assembly),
                new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "*.dll"));
            var container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IWindowManager>(new WindowManager());
            batch.AddExportedValue(LocaleMapping.Load());
            container.Compose(batch);

            Log.Info("Showing the shell");
            container.GetExportedValue<IWindowManager>().ShowWindow(container.GetExportedValue<IShell>(), null);
        }
    }
}
