using System.IO;
using Ralleza.Windows.Core.Services.IO;
using Ralleza.Windows.Models;
using Newtonsoft.Json;

namespace Ralleza.Windows.Core.Services
{
    /// <summary>
    /// Keeps the last projects received from the server, for a start without it.
    /// </summary>
    public class ProjectService : BaseIoService
    {
        private static string FilePath => Path.Combine(GetApplicationPath(), "Projects.json");

        public static void Save(ProjectsInfoModel model)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(model));
        }

        /// <summary>
        /// Null when nothing is saved.
        /// </summary>
        public static ProjectsInfoModel Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<ProjectsInfoModel>(File.ReadAllText(FilePath)) : null;
        }

        public static void Delete()
        {
            File.Delete(FilePath);
        }
    }
}
