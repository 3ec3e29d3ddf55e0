using System.Deployment.Application;
using System.Media;
using System.Reflection;

namespace Ralleza.Windows.Core
{
    public static class RallezaHelper
    {
        /// <summary>
        /// The published (ClickOnce) version, or the assembly's version when not installed that way.
        /// </summary>
        public static string GetPublishedVersion()
        {
            return ApplicationDeployment.IsNetworkDeployed
                ? ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString()
                : Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// The sound that tells of a screenshot.
        /// </summary>
        public static void PlaySound()
        {
            SystemSounds.Asterisk.Play();
        }
    }
}
