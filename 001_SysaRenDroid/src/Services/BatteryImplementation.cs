/*
 * Reads the sticky battery-changed broadcast to report the charge percentage, a charging status
 * and the power source. The broadcast is fetched with a null receiver, so nothing stays
 * registered. Each property fetches a fresh intent on every read. Any failure, including a null
 * intent, is logged through ILog and rethrown to the caller.
 */
using System;

using Android.Content;
using Android.OS;
using SysaRen.Core.Services.Interfaces;
using Application = Android.App.Application;
using BatteryStatus = SysaRen.Core.Services.Interfaces.BatteryStatus;
using SysaRen.Core.Helpers;
using Xamarin.Forms;
using static Android.OS.BatteryManager;

namespace SysaRen.Droid.Services
{
    public class BatteryImplementation : IBattery
    {
        /// <summary>
        /// Remaining charge as a percentage (0-100).
        /// </summary>
        public int RemainingChargePercent
        {
            get
            {
                try
                {                    
                    using (var filter = new IntentFilter(Intent.ActionBatteryChanged))
                    {
                        using (Intent battery = Application.Context.RegisterReceiver(null, filter))
                        {
                            var level = battery.GetIntExtra(ExtraLevel, -1);
                            var scale = battery.GetIntExtra(ExtraScale, -1);
                            // Multiplies level by 100, divides by scale and rounds down. For
                            // example, level 7 of scale 9 gives 700/9 = 77.8, so 77. If both
                            // extras are absent, -1 * 100 / -1 gives 100.
                            return (int)Math.Floor(level * 100D / scale);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILog>().Log(exception: ex);
                    // A bare throw keeps the original stack trace after logging.
                    throw;
                }
            }
        }

        public BatteryStatus Status
        {            
            get
            {
                try
                {
                    using (var filter = new IntentFilter(Intent.ActionBatteryChanged))
                    {
                        using (Intent battery = Application.Context.RegisterReceiver(null, filter))
                        {
                            var status = battery.GetIntExtra(ExtraStatus, -1);

                            // this indicates if it is charging by AC, USB or Wireless
                            var chargePlug = battery.GetIntExtra(ExtraPlugged, -1);

                            // Each flag tests one plug value: isCharging is AC only, usbCharge is
                            // USB, and acCharge is wireless.
                            var isCharging = chargePlug == (int)BatteryPlugged.Ac;

                            var usbCharge = chargePlug == (int)BatteryPlugged.Usb;

                            var acCharge = chargePlug == (int)BatteryPlugged.Wireless;

                            var isMobileCharging = isCharging || usbCharge || acCharge;

                            // A plugged-in device is reported as Charging before the status extra
                            // is consulted, so USB power with status Full still yields Charging.
                            if (isMobileCharging)
                            {
                                return BatteryStatus.Charging;
                            }

                            // Only reached when the device is unplugged. Statuses outside the four
                            // handled values, including the -1 default for a missing extra, map to
                            // Unknown.
                            switch (status)
                            {
                                case (int)Android.OS.BatteryStatus.Charging:
                                    return BatteryStatus.Charging;
                                case (int)Android.OS.BatteryStatus.Discharging:
                                    return BatteryStatus.Discharging;
                                case (int)Android.OS.BatteryStatus.Full:
                                    return BatteryStatus.Full;
                                case (int)Android.OS.BatteryStatus.NotCharging:
                                    return BatteryStatus.NotCharging;
                                default:
                                    return BatteryStatus.Unknown;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILog>().Log(exception: ex);
                    throw;
                }                
            }
        }

        public PowerSource PowerSource
        {
            get
            {
                try
                {
                    using (var filter = new IntentFilter(Intent.ActionBatteryChanged))
                    {
                        using (Intent battery = Application.Context.RegisterReceiver(null, filter))
                        {
                            var chargePlug = battery.GetIntExtra(ExtraPlugged, -1);
                            var usbCharge = chargePlug == (int)BatteryPlugged.Usb;
                            var acCharge = chargePlug == (int)BatteryPlugged.Ac;
                            var wirelessCharge = chargePlug == (int)BatteryPlugged.Wireless;
                            var isCharging = acCharge || usbCharge || wirelessCharge;

                            // A plug value that matches none of AC, USB or wireless, including -1,
                            // is treated as running on battery.
                            if (!isCharging) return PowerSource.Battery;
                            if (acCharge)
                            {
                                return PowerSource.Ac;
                            }

                            // At this point the plug is USB or wireless, and wireless falls
                            // through to Other.
                            return usbCharge ? PowerSource.Usb : PowerSource.Other;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILog>().Log(exception: ex);
                    throw;
                }                
            }
        }
    }
}
