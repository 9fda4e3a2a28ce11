using Caliburn.Micro;

namespace IXVEVO.CSI.Shell.ViewModels
{
    /// <summary>
    /// Model of BusyOverlayView, laid over the shell while it is busy.
    /// </summary>
    public class BusyOverlayViewModel : Screen
    {
    }
}
