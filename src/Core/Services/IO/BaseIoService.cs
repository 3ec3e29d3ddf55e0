using System;
using System.Configuration;
using System.IO;

namespace Ralleza.Windows.Core.Services.IO
{
    /// <summary>
    /// Builds paths under the application folder. Each call creates the folder if it is missing.
    /// </summary>
    public class BaseIoService
    {
        private static readonly string NamePrefix = ConfigurationManager.AppSettings["NamePrefix"];

        public static string GetApplicationPath(string directory = "")
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The NamePrefix app setting must be present. A null value makes Trim throw while the
            // class is initialised.
            var trimName = NamePrefix.Trim('/');

            var applicationFolder = Path.Combine(folder, $"Garroza{trimName}", directory);
            if (!Directory.Exists(applicationFolder))
                Directory.CreateDirectory(applicationFolder);
            return applicationFolder;
        }
    }
}
