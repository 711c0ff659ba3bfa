/*
 * Groups one installation's energy, battery and power readings into one object.
 */
namespace WeldeBex.Models
{
    public class InstallationSynoptic
    {
        public InstallationEnergy Energy { get; set; }
        public InstallationBattery Battery { get; set; }
        public InstallationPower Power { get; set; }
    }
}
