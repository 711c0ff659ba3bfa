/*
 * Picks the battery icon for a battery's state of charge by sorting the charge into eleven bands;
 * null input and batteries without a status processor get a separate icon. Each band check goes
 * through Between, which is half-open, so the checks run in ascending order and the first match
 * wins. The result is an embedded resource loaded by its full name. Converting back throws.
 */
using System;
using System.Globalization;
using WeldeBex.Models;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    public class BatterieToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// These are embedded-resource names, not file paths, and must match the names built into
        /// the assembly.
        /// </summary>
        public const string NO_BSP_IMAGE_SOURCE = "WeldeBex.Resources.Drawable.battery_no_bsp.png";
        public const string BATTERY_00 = "WeldeBex.Resources.Drawable.battery_00.png";
        public const string BATTERY_10 = "WeldeBex.Resources.Drawable.battery_10.png";
        public const string BATTERY_20 = "WeldeBex.Resources.Drawable.battery_20.png";
        public const string BATTERY_30 = "WeldeBex.Resources.Drawable.battery_30.png";
        public const string BATTERY_40 = "WeldeBex.Resources.Drawable.battery_40.png";
        public const string BATTERY_50 = "WeldeBex.Resources.Drawable.battery_50.png";
        public const string BATTERY_60 = "WeldeBex.Resources.Drawable.battery_60.png";
        public const string BATTERY_70 = "WeldeBex.Resources.Drawable.battery_70.png";
        public const string BATTERY_80 = "WeldeBex.Resources.Drawable.battery_80.png";
        public const string BATTERY_90 = "WeldeBex.Resources.Drawable.battery_90.png";
        public const string BATTERY_100 = "WeldeBex.Resources.Drawable.battery_100.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var battery = value as InstallationBattery;
            if (battery == null || !battery.HasBatteryStatusProcessor)
            {
                return ImageSource.FromResource(NO_BSP_IMAGE_SOURCE);
            }

            // Anything below 1, including a negative charge, shows the empty icon.
            if (battery.Soc < 1)
            {
                return ImageSource.FromResource(BATTERY_00);
            }

            // Bands include their lower bound and exclude the upper: 14.9 gives the 10 icon, 15
            // gives the 20 icon, and 94.9 gives the 90 icon.
            if (Between(battery.Soc, 1, 15))
            {
                return ImageSource.FromResource(BATTERY_10);
            }

            if (Between(battery.Soc, 15, 25))
            {
                return ImageSource.FromResource(BATTERY_20);
            }

            if (Between(battery.Soc, 25, 35))
            {
                return ImageSource.FromResource(BATTERY_30);
            }

            if (Between(battery.Soc, 35, 45))
            {
                return ImageSource.FromResource(BATTERY_40);
            }

            if (Between(battery.Soc, 45, 55))
            {
                return ImageSource.FromResource(BATTERY_50);
            }

            if (Between(battery.Soc, 55, 65))
            {
                return ImageSource.FromResource(BATTERY_60);
            }

            if (Between(battery.Soc, 65, 75))
            {
                return ImageSource.FromResource(BATTERY_70);
            }

            if (Between(battery.Soc, 75, 85))
            {
                return ImageSource.FromResource(BATTERY_80);
            }

            if (Between(battery.Soc, 85, 95))
            {
                return ImageSource.FromResource(BATTERY_90);
            }

            // Everything from 95 up, including values above 100, shows the full icon.
            if (battery.Soc >= 95)
            {
                return ImageSource.FromResource(BATTERY_100);
            }

            // Reached only when no comparison holds, as for a NaN charge, which falls back to the
            // no-processor icon.
            return ImageSource.FromResource(NO_BSP_IMAGE_SOURCE);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Range [min, max), so adjacent bands share a boundary without overlap or gap.
        /// </summary>
        private bool Between(float value, float min, float max)
        {
            return value >= min && value < max;
        }
    }
}
