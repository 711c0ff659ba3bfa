/*
 * Live power readings for solar, grid or genset, load, battery and AC coupling, with their units
 * and Has* flags. SolarPower combines solar with AC-coupled production.
 */
using System;

namespace WeldeBex.Models
{
    public class InstallationPower
    {
        public bool HasSolar { get; set; }
        public float Solar { get; set; }
        public string SolarUnit { get; set; }
        public bool HasInverter { get; set; }
        public float GridGenset { get; set; }
        public string GridGensetUnit { get; set; }
        public float Load { get; set; }
        public string LoadUnit { get; set; }
        public bool HasBatteryStatusProcessor { get; set; }
        public float Battery { get; set; }
        public string BatteryUnit { get; set; }
        public bool HasAcCoupling { get; set; }
        public float AcCoupling { get; set; } = Single.NaN;
        public string AcCouplingUnit { get; set; }
        /// <summary>
        /// AC coupling counts only when HasAcCoupling is set. With Solar 1.2 and AcCoupling 0.8 the
        /// result is 2.0, or 1.2 when the flag is off, even while AcCoupling is still NaN. With the
        /// flag on and no value set, the result is NaN.
        /// </summary>
        public float SolarPower => Solar + (HasAcCoupling ? AcCoupling : 0);
    }
}
