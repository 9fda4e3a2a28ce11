using System.Threading;

namespace IXVEVO.CSI.Shell.Utility
{
    /// <summary>
    /// A named system-wide event that marks the shell as running while it is open.
    /// </summary>
    public class CreateSystemEvent
    {
        private readonly EventWaitHandle m_event =
            new EventWaitHandle(false, EventResetMode.ManualReset, "IXVEVO.CSI.Shell.Running");

        public void CloseEvent()
        {
            m_event.Close();
        }
    }
}
