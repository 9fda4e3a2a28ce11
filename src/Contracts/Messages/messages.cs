using System.ComponentModel.Composition;

namespace IXVEVO.CSI.Contracts.Messages
{
    /// <summary>
    /// Asks the shell to carry out an activity with the data it needs.
    /// </summary>
    public class ActivityMessage
    {
        public Activity CurrentActivity { get; set; }

        public ActivityData CurrentActivityData { get; set; }
    }

    public enum Activity
    {
        OpenWebsite,
        ChangeTitle,
        SwitchToExtension,
        SwitchToScreen
    }

    /// <summary>
    /// The data of an activity; each activity reads only its own field.
    /// </summary>
    public class ActivityData
    {
        public string Websiteurl { get; set; }

        public string WindowTitle { get; set; }

        public IExtension ExtensionName { get; set; }

        public IExtensionScreen ExtensionScreen { get; set; }
    }

    /// <summary>
    /// Tells the shell the state an extension has reached.
    /// </summary>
    public class ExtensionStateMessage
    {
        public State CurrentState { get; set; }
    }

    public enum State
    {
        Begin,
        Running,
        End,
        Complete,
        Failed,
        Errors,
        Exit
    }

    /// <summary>
    /// The shell's state message, supplied to the shell through MEF.
    /// </summary>
    [Export]
    public class ShellStateMessage
    {
    }
}
