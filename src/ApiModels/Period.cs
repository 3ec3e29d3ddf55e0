using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ralleza.Windows.ApiModels
{
    [Serializable]
    [Obsolete]
    public class Period
    {
        public Guid id { get; set; }
        public Guid ProjectId { get; set; }
        public string TimeZone { get; set; }

        [XmlElement(DataType = "dateTime")]
        public DateTime DateStart { get; set; }

        [XmlElement(DataType = "dateTime")]
        public DateTime DateEnd { get; set; }

        [XmlElement(DataType = "dateTime")]
        public DateTime DateIntervalStart { get; set; }

        /// <summary>
        /// Legacy code never sets this field. PeriodV2 computes it from the dates.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// The XML element names must stay unchanged so existing period files can still be read.
        /// </summary>
        [XmlArray("Activitys"), XmlArrayItem("Activity")]
        public List<Activity> Activitys { get; set; }

        [XmlArray("Images"), XmlArrayItem("ImageDetail")]
        public List<ImageDetail> Images { get; set; }

        [XmlArray("ApplicationTimes"), XmlArrayItem("ApplicationTime")]
        public List<ApplicationTime> ApplicationTimes { get; set; }

        [XmlArray("Notes"), XmlArrayItem("Note")]
        public List<Note> Notes { get; set; }
    }
}
