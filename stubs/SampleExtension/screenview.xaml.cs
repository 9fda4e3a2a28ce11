// Stand-in extension plug-in: view of ScreenViewModel.

using System.Windows.Controls;

namespace SampleExtension
{
    public partial class ScreenView : UserControl
    {
        public ScreenView()
        {
            InitializeComponent();
        }
    }
}
