// Stand-in extension plug-in: view of ExtensionViewModel.

using System.Windows.Controls;

namespace SampleExtension
{
    public partial class ExtensionView : UserControl
    {
        public ExtensionView()
        {
            InitializeComponent();
        }
    }
}
