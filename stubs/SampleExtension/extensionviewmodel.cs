// Stand-in for an installer extension plug-in: the outside code the shell loads through MEF.

using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using IXVEVO.CSI.Contracts;

namespace SampleExtension
{
    /// <summary>
    /// An extension with two screens, one of them an overlay.
    /// </summary>
    [Export(typeof (IExtension))]
    [ExportMetadata("TypeofExtension", ExtensionType.CurrentView)]
    public class ExtensionViewModel : Screen, IExtension
    {
        private IExtensionScreen m_currentView;
        private IExtensionScreen m_overlayView;
        private bool m_isCurrentViewEnabled = true;
        private bool m_isOverlayViewVisible;

        public ExtensionViewModel()
        {
            DisplayName = "Sample extension";
            Screens = new ObservableCollection<IExtensionScreen>
            {
                new ScreenViewModel { DisplayName = "Welcome" },
                new ScreenViewModel { DisplayName = "Busy Overlay" }
            };
            m_currentView = Screens[0];
        }

        public ObservableCollection<IExtensionScreen> Screens { get; }

        public IExtensionScreen CurrentView
        {
            get { return m_currentView; }
            set { Set(ref m_currentView, value); }
        }

        public IExtensionScreen OverlayView
        {
            get { return m_overlayView; }
            set { Set(ref m_overlayView, value); }
        }

        public bool IsCurrentViewEnabled
        {
            get { return m_isCurrentViewEnabled; }
            set { Set(ref m_isCurrentViewEnabled, value); }
        }

        public bool IsOverlayViewVisible
        {
            get { return m_isOverlayViewVisible; }
            set { Set(ref m_isOverlayViewVisible, value); }
        }
    }
}
