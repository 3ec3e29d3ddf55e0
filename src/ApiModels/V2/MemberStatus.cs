using System;

namespace Ralleza.Windows.ApiModels.V2
{
    /// <summary>
    /// Null dates mean no change has been recorded.
    /// </summary>
    public class MemberStatus
    {
        public DateTime? ProjectDate { get; set; }
        public DateTime? SettingsDate { get; set; }
    }
}
