using System;

namespace Ralleza.Windows.ApiModels.V2
{
    /// <summary>
    /// Grouped by ProjectId when saved. Duration is in seconds.
    /// </summary>
    public class ApplicationTimeV2
    {
        public Guid ProjectId { get; set; }
        public string ApplicationName { get; set; }
        public double Duration { get; set; }

        public DateTime Date { get; set; }
    }
}
