using System;
using System.Xml.Serialization;

namespace Ralleza.Windows.ApiModels
{
    [Serializable]
    public class ImageDetail
    {
        public ImageDetail()
        { }

        [XmlElement(DataType = "dateTime")]
        public DateTime Date { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Emptied before period files are saved, so files hold only the name and date.
        /// </summary>
        public string Base64Data { get; set; }

        /// <summary>
        /// Not written to XML, so it is false after loading.
        /// </summary>
        [XmlIgnore]
        public bool IsUploaded { get; set; }
    }
}
