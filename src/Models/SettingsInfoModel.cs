using Ralleza.Windows.ApiModels;

namespace Ralleza.Windows.Models
{
    /// <summary>
    /// The local settings file: the user's switches plus the language, the signed-in email and the
    /// name of the autorun registry value.
    /// </summary>
    public class SettingsInfoModel : UserSettingsModel
    {
        public string Language { get; set; }

        public string UserEmail { get; set; }

        public string AutoRunKey { get; set; }
    }
}
