/*
 * A snapshot of the battery readings. Each value has its own unit string, and the temperature also
 * has an HTML form of its unit.
 */
namespace WeldeBex.Models
{
    public class InstallationBattery
    {
        public float Power { get; set; }
        public string PowerUnit { get; set; }
        public float Voltage { get; set; }
        public string VoltageUnit { get; set; }
        public float Current { get; set; }
        public string CurrentUnit { get; set; }
        public float Soc { get; set; }
        public string SocUnit { get; set; }
        public float Temperature { get; set; }
        public string TemperatureUnit { get; set; }
        public string TemperatureUnitHtml { get; set; }
        public bool HasBatteryStatusProcessor { get; set; }
    }
}
