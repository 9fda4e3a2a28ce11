// Stand-in for a screen of an installer extension plug-in.

using Caliburn.Micro;
using IXVEVO.CSI.Contracts;

namespace SampleExtension
{
    /// <summary>
    /// A screen that marks itself in test mode on TestModeConfigure and clears it on
    /// TestModeDefault.
    /// </summary>
    public class ScreenViewModel : Screen, IExtensionScreen
    {
        private bool m_isInTestMode;

        public bool IsInTestMode
        {
            get { return m_isInTestMode; }
            set { Set(ref m_isInTestMode, value); }
        }

        public void TestModeConfigure()
        {
            IsInTestMode = true;
        }

        public void TestModeDefault()
        {
            IsInTestMode = false;
        }
    }
}
