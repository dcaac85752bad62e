/*
 * Supplies IConfig as constants: 60-minute inactivity, 15 percent battery floor, 15-minute resync
 * and oral limits, 300000 ms (5 minutes) message timeout, 15-day retention.
 */
using System;

namespace SysaRen.Core.Configuration
{
    public class ConfigPilote : IConfig
    {
        public string AppCenterAppSecretDroid => "<appcenter-android-app-secret>";
        public string AppCenterAppSecretiOS => "<appcenter-ios-app-secret>";
        public TimeSpan TimeToInactivity => TimeSpan.FromMinutes(60);
        public int MinimumBatteryNeededPercent => 15;
        public int DelayToResyncMin => 15;
        public int MaxTimeOralMin => 15;
        public long TriggerTimeoutMsgMs => 300000;
        public int TransfertRetentionPeriodInDays => 15;
    }
}
