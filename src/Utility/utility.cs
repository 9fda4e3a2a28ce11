using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IXVEVO.CSI.Shell.Utility
{
    public interface IUtility
    {
        void GetCommandLineArgs();

        string GetInstallConfigInfo();
    }

    /// <summary>
    /// Reads the process's arguments and the install configuration shipped beside the exe.
    /// </summary>
    [Export(typeof (IUtility))]
    public class Utility : IUtility
    {
        /// <summary>
        /// Joins the arguments after the program's own path into App.CommandLineArgsRaw.
        /// </summary>
        public void GetCommandLineArgs()
        {
            App.CommandLineArgsRaw = string.Join(" ", Environment.GetCommandLineArgs().Skip(1));
        }

        /// <summary>
        /// The product title of installconfig.xml.
        /// </summary>
        public string GetInstallConfigInfo()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "installconfig.xml");
            return XDocument.Load(path).Root.Element("ProductTitle").Value;
        }
    }
}
