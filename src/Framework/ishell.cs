namespace IXVEVO.CSI.Shell.Framework
{
    /// <summary>
    /// The contract the shell's main view model is exported under.
    /// </summary>
    public interface IShell
    {
    }
}
