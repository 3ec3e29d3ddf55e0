using System;
using System.Xml.Serialization;

namespace Ralleza.Windows.ApiModels
{
    [Serializable]
    public class ApplicationTime
    {
        public ApplicationTime()
        { }

        public string ApplicationName { get; set; }

        [XmlElement(DataType = "dateTime")]
        public DateTime Date { get; set; }

        public double Duration { get; set; }

        /// <summary>
        /// Excluded from XML. Duration in seconds is the stored value.
        /// </summary>
        [XmlIgnore]
        public TimeSpan DurationView { get => TimeSpan.FromSeconds(Duration); set => Duration = value.TotalSeconds; }
    }
}
