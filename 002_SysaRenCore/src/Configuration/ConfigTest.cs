/*
 * Supplies IConfig as constants; TimeToInactivity is given as 3600 seconds, which equals 60
 * minutes. The other values are 15, 15, 15, 300000 ms and 15 days.
 */
using System;

namespace SysaRen.Core.Configuration
{
    public class ConfigTest : IConfig
    {
        public string AppCenterAppSecretDroid => "<appcenter-android-app-secret>";
        public string AppCenterAppSecretiOS => "<appcenter-ios-app-secret>";
        public TimeSpan TimeToInactivity => TimeSpan.FromSeconds(3600);
        public int MinimumBatteryNeededPercent => 15;
        public int DelayToResyncMin => 15;
        public int MaxTimeOralMin => 15;
        public long TriggerTimeoutMsgMs => 300000;
        public int TransfertRetentionPeriodInDays => 15;
    }
}
