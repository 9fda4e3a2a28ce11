using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Net;
using NLog;

namespace IXVEVO.CSI.Shell.Utility
{
    public interface IWebLauncher
    {
        bool CanConnectToSite(string uri);

        bool LaunchSite(string uri);
    }

    /// <summary>
    /// Checks that a site answers and opens it in the system's browser.
    /// </summary>
    [Export(typeof (IWebLauncher))]
    public class WebLauncher : IWebLauncher
    {
        private static readonly Logger Log = LogManager.GetLogger("CSIShell.WebLauncher");

        /// <summary>
        /// True only when an HTTP request to the uri gets a successful answer within five seconds;
        /// an answer with an error status throws a WebException, as does no answer.
        /// </summary>
        public bool CanConnectToSite(string uri)
        {
            var request = WebRequest.Create(uri);
            request.Timeout = 5000;
            try
            {
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException e)
            {
                Log.Info($"{uri} ---> {e.Message}");
                return false;
            }
        }

        public bool LaunchSite(string uri)
        {
            try
            {
                Process.Start(uri);
                return true;
            }
            catch (Win32Exception e)
            {
                Log.Info($"{uri} ---> {e.Message}");
                return false;
            }
        }
    }
}
