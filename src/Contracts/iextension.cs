using System.Collections.ObjectModel;
using Caliburn.Micro;

namespace IXVEVO.CSI.Contracts
{
    /// <summary>
    /// An installer extension hosted by the shell: a screen that shows one of its own screens, with
    /// another one laid over it while IsOverlayViewVisible.
    /// </summary>
    public interface IExtension : IScreen
    {
        ObservableCollection<IExtensionScreen> Screens { get; }

        IExtensionScreen CurrentView { get; set; }

        IExtensionScreen OverlayView { get; set; }

        bool IsCurrentViewEnabled { get; set; }

        bool IsOverlayViewVisible { get; set; }
    }

    /// <summary>
    /// One screen of an extension, with the test mode the localization settings window switches.
    /// </summary>
    public interface IExtensionScreen : IScreen
    {
        void TestModeConfigure();

        void TestModeDefault();
    }

    /// <summary>
    /// MEF metadata of an exported IExtension.
    /// </summary>
    public interface IExtensionMetadata
    {
        ExtensionType TypeofExtension { get; }
    }

    /// <summary>
    /// The role of an extension; the shell shows the one marked CurrentView first.
    /// </summary>
    public enum ExtensionType
    {
        CurrentView
    }
}
