using System.Windows;

namespace IXVEVO.CSI.Shell.Views
{
    /// <summary>
    /// View of DialogViewModel, found by naming convention.
    /// </summary>
    public partial class DialogView : Window
    {
        public DialogView()
        {
            InitializeComponent();
        }
    }
}
