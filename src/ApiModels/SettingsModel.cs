using System;

namespace Ralleza.Windows.ApiModels
{
    public class SettingsModel
    {
        /// <summary>
        /// Nullable, so a missing count stays distinguishable from zero.
        /// </summary>
        public Int32? ScreenshotCount { get; set; }

        public Boolean ActivityLevelTracking { get; set; }

        public Boolean AppTracking { get; set; }

        public Boolean AutoPause { get; set; }

        public Boolean AllowOfflineTime { get; set; }

        public String UserName { get; set; }

        public String UserEmail { get; set; }
    }
}
