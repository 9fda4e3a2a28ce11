using System.Windows.Controls;

namespace IXVEVO.CSI.Shell.Views
{
    /// <summary>
    /// Interaction logic for BusyOverlayView.xaml
    /// </summary>
    public partial class BusyOverlayView : UserControl
    {
        /// <summary>
        /// View for BusyOverlayViewModel, found by naming convention and shown while the shell is
        /// busy.
        /// </summary>
        public BusyOverlayView()
        {
            InitializeComponent();
        }
    }
}
