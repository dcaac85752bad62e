namespace SysaRen.Core.Helpers
{
    /// <summary>
    /// Names of the MessagingCenter messages, used through nameof.
    /// </summary>
    public enum MessengerReference
    {
        ResetResearch
    }
}
