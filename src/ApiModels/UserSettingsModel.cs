using System;

namespace Ralleza.Windows.ApiModels
{
    /// <summary>
    /// Per-user switches for local behaviour, separate from SettingsModel.
    /// </summary>
    public class UserSettingsModel
    {
        public Boolean ScreenshotNotify { get; set; }

        public Boolean PlaySound { get; set; }

        public Boolean AutoRun { get; set; }

        public Boolean IsAdministrator { get; set; }
    }
}
