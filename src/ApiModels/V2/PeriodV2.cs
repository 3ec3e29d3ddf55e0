using System;
using System.Collections.Generic;

namespace Ralleza.Windows.ApiModels.V2
{
    /// <summary>
    /// The JSON period record stored as "{Id}.json" under Periods.
    /// </summary>
    public class PeriodV2
    {
        public Guid Id { get; set; }
        public Guid ProjectId { get; set; }
        public string TimeZone { get; set; }

        public DateTime DateStart { get; set; }

        public DateTime DateEnd { get; set; }

        public DateTime DateIntervalStart { get; set; }

        /// <summary>
        /// Seconds from DateStart to DateEnd, set on every save.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Later saves add to this list and never replace it.
        /// </summary>
        public List<Activity> Activitys { get; set; }

        public List<ImageDetail> Images { get; set; }

        public DateTime? DownTime { get; set; }

        public NoteClientModel Note { get; set; }
    }
}
