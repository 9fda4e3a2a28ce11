using System.Windows;

namespace IXVEVO.CSI.Shell.Views
{
    /// <summary>
    /// View of LocalizationSettingsViewModel, found by naming convention.
    /// </summary>
    public partial class LocalizationSettingsView : Window
    {
        public LocalizationSettingsView()
        {
            InitializeComponent();
        }
    }
}
