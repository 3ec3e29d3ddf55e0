using System;
using System.Xml.Serialization;

namespace Ralleza.Windows.ApiModels
{
    /// <summary>
    /// An activity sample. Data holds the raw string value for Date.
    /// </summary>
    [Serializable]
    public class Activity
    {
        public Activity()
        { }

        public string Data { get; set; }

        [XmlElement(DataType = "dateTime")]
        public DateTime Date { get; set; }

        public string Type { get; set; }
    }     
}
