using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ralleza.Windows.Core.Services.IO;
using Ralleza.Windows.Enums;
using Ralleza.Windows.Models;
using Newtonsoft.Json;

namespace Ralleza.Windows.Core.Services
{
    /// <summary>
    /// Keeps the remembered login in the application folder, encrypted for the current Windows user.
    /// </summary>
    public class SecureSevice : BaseIoService
    {
        private static string FilePath => Path.Combine(GetApplicationPath(), "Login.dat");

        public static void Save(LoginInfoModel model)
        {
            var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(model));
            File.WriteAllBytes(FilePath, ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Null when nothing is saved or the file can't be read.
        /// </summary>
        public static LoginInfoModel SafeLoad()
        {
            try
            {
                if (!File.Exists(FilePath))
                    return null;
                var data = ProtectedData.Unprotect(File.ReadAllBytes(FilePath), null, DataProtectionScope.CurrentUser);
                return JsonConvert.DeserializeObject<LoginInfoModel>(Encoding.UTF8.GetString(data));
            }
            catch (Exception x)
            {
                RallezaIo.SaveLog($"Can't load the saved login ({x.Message})", LogErrorTypes.Error);
                return null;
            }
        }
    }
}
