/*
 * Gives the battery icon for a raw charge and status-processor flag by wrapping them in a
 * temporary InstallationBattery and passing it to one shared converter, so a single set of
 * thresholds applies everywhere.
 */
using System;
using Xamarin.Forms;
using WeldeBex.Models;

namespace WeldeBex.Utils
{
    public static class BatteryInfos
    {
        private static BatterieToImageSourceConverter converter = new BatterieToImageSourceConverter();

        public static ImageSource GetBatteryImageSource(float batterySOC, bool hasBSP)
        {
            var battery = new InstallationBattery()
            {
                HasBatteryStatusProcessor = hasBSP,
                Soc = batterySOC
            };
            
            return converter.Convert(battery, null, null, null) as ImageSource;
        }
    }
}
