using System;
using System.Xml.Serialization;

namespace Ralleza.Windows.ApiModels
{
    [Serializable]
    [Obsolete]
    public class Note
    {
        public long Id { get; set; }

        public string Message { get; set; }

        public Guid ProjectId { get; set; }

        [XmlElement(DataType = "dateTime")]
        public DateTime DateTime { get; set; }

        public double Duration { get; set; }

        /// <summary>
        /// Seconds are stored in Duration. This TimeSpan view is left out of both XML and script
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        public TimeSpan DurationView
        {
            get
            {
                return TimeSpan.FromSeconds(Duration);
            }

            set
            {
                Duration = value.TotalSeconds;
            }
        }

        /// <summary>
        /// A client-side flag that is never serialized.
        /// </summary>
        [XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        public bool IsNotSendToServer { get; set; }
    }
}
