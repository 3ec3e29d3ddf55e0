using System.Configuration;
using System.IO;
using Ralleza.Windows.Core.Services.IO;
using Ralleza.Windows.Models;
using Newtonsoft.Json;

namespace Ralleza.Windows.Core.Services
{
    /// <summary>
    /// Keeps the local settings as JSON in the application folder.
    /// </summary>
    public class SettingsService : BaseIoService
    {
        private static string FilePath => Path.Combine(GetApplicationPath(), "Settings.json");

        /// <summary>
        /// The settings as saved now.
        /// </summary>
        public static SettingsInfoModel Default => Get();

        /// <summary>
        /// Before the first save: every switch off, no language yet (the App stores the installed
        /// one), and the autorun key "Garroza" plus the NamePrefix setting.
        /// </summary>
        public static SettingsInfoModel Get()
        {
            if (!File.Exists(FilePath))
                return new SettingsInfoModel { Language = string.Empty, AutoRunKey = "Garroza" + ConfigurationManager.AppSettings["NamePrefix"] };
            return JsonConvert.DeserializeObject<SettingsInfoModel>(File.ReadAllText(FilePath));
        }

        public static void Save(SettingsInfoModel model)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(model));
        }
    }
}
