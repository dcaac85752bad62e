using System;

namespace SysaRen.Core.Configuration
{
    /// <summary>
    /// Declares read-only settings each configuration class supplies; units come from the names:
    /// minutes (Min), milliseconds (Ms), days, percent, plus a TimeSpan.
    /// </summary>
    public interface IConfig
    {
        string AppCenterAppSecretDroid { get; }
        string AppCenterAppSecretiOS { get; }
        TimeSpan TimeToInactivity { get; }
        int DelayToResyncMin { get; }
        int MaxTimeOralMin { get; }
        long TriggerTimeoutMsgMs { get; }
        int MinimumBatteryNeededPercent { get; }
        int TransfertRetentionPeriodInDays { get; }
    }
}
