using System.Windows;

namespace IXVEVO.CSI.Shell.Views
{
    /// <summary>
    /// View of ShellViewModel, found by naming convention.
    /// </summary>
    public partial class ShellView : Window
    {
        public ShellView()
        {
            InitializeComponent();
        }
    }
}
