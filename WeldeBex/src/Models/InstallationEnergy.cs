/*
 * Energy totals for today and for yesterday, for solar, grid or genset, load, battery charge and
 * discharge, and AC coupling. Each total sits beside its unit string, and Has* flags say which
 * devices exist.
 */
using System;

namespace WeldeBex.Models
{
    public class InstallationEnergy
    {
        public bool HasSolar { get; set; }
        public float Solar { get; set; }
        public float YesterdaySolar { get; set; }
        public string SolarUnit { get; set; }
        public bool HasInverter { get; set; }
        public float GridGenset { get; set; }
        public float YesterdayGridGenset { get; set; }
        public string GridGensetUnit { get; set; }
        public float Load { get; set; }
        public float YesterdayLoad { get; set; }
        public string LoadUnit { get; set; }
        public bool HasBatteryStatusProcessor { get; set; }
        public float BatteryCharge { get; set; }
        public string BatteryChargeUnit { get; set; }
        public float YesterdayBatteryCharge { get; set; }
        public float BatteryDischarge { get; set; }
        public string BatteryDischargeUnit { get; set; }
        public float YesterdayBatteryDischarge { get; set; }
        public string GridFeedingUnit { get; set; }
        public bool HasAcCoupling { get; set; }
        /// <summary>
        /// NaN stands for no AC coupling value, as opposed to a real zero. Any sum that uses it
        /// stays NaN until a value is assigned.
        /// </summary>
        public float AcCoupling { get; set; } = Single.NaN;
        public string AcCouplingUnit { get; set; }
        public float YesterdayAcCoupling { get; set; } = Single.NaN;
    }
}
