/*
 * Holds two dates, FromDate and ToDate, as a plain pair.
 */
using System;

namespace WeldeBex.Models
{
    public class DateRange
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
