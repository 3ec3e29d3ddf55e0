using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ralleza.Windows.Core;
using Microsoft.ApplicationInsights;
using Ralleza.Windows.Core.Services;
using Ralleza.Windows.Enums;
using Microsoft.Win32;
using Forms = System.Windows.Forms;
using Resources = Ralleza.Windows.Resourses.locales.LoginWindow;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;

namespace Ralleza.Windows
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// The entry point for Ralleza app
    /// </summary>
    public partial class App
    {
        #region params

        private static readonly string AppRepository = ConfigurationManager.AppSettings["AppRepository"];
        private static readonly string NamePrefix = ConfigurationManager.AppSettings["NamePrefix"];

        public static bool ThreadsShouldStop;
        public static ConnectionStatus ConnectionStatus = ConnectionStatus.Online;
        public static WebService WebService;

        public static DateTime AppStart = DateTime.UtcNow;
        public static CustomClock Clock = new CustomClock(DateTime.UtcNow, TimeZoneInfo.Local);

        private readonly TelemetryClient _tc = new TelemetryClient();

        #endregion

        #region init

        public App()
        {
            var settings = SettingsService.Get();
            // Relaunching elevated shuts this instance down. If the relaunch fails or is declined,
            // the exception is swallowed and the app continues without elevation.
            if (settings.IsAdministrator && !IsRunAsAdministrator()) TryGetAdministratorRight();

            //Initalize Azure Ap Insights
            _tc.InstrumentationKey = "YOUR_INSTRUMENTATION_KEY";
            // Every launch gets a new session id, while the user id stays the Windows account
            // name.
            _tc.Context.User.Id = Environment.UserName;
            _tc.Context.Session.Id = Guid.NewGuid().ToString();
            _tc.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
            _tc.Context.Properties["app_start"] = DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat);
            // The handler is attached before the culture is set, so messages produced here use
            // whichever culture is current at that moment.
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
 
            string lang = settings.Language;
            // On first run, the installed UI language is stored, so later runs use the saved
            // choice. For example, "en-US" becomes "en".
            if (String.IsNullOrEmpty(lang))
            {
                var culture = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName; //en-US -> en
                settings.Language = culture;
                SettingsService.Save(settings);
                // Both the formatting culture and the resource culture are set. Resource lookups
                // elsewhere read CurrentUICulture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            }
            else
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            }
        }

        private static void TryGetAdministratorRight()
        {
            try
            {
                var proc = new ProcessStartInfo("rundll32.exe")
                {
                    UseShellExecute = true,
                    Verb = "runas",
                    Arguments = $"dfshim.dll,ShOpenVerbApplication {AppRepository}Garroza{NamePrefix}.application",
                };
                Process.Start(proc);
                // Shutdown is requested right after the elevated copy is started, so two instances
                // do not keep running.
                Current.Shutdown();
            }
            catch (Exception)
            {
            }
        }

        private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ThreadsShouldStop = true;
            var settings = SettingsService.Get();
            var errorMessage = $"An global unhandled exception occurred [{settings.UserEmail} - ver. {RallezaHelper.GetPublishedVersion()}]: {e.Exception.Message}";
            RallezaIo.SaveLog(errorMessage, LogErrorTypes.Error);
            // Handled stays false, so the exception still ends the application after logging. The
            // message box is shown before that happens.
            e.Handled = false;
            MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private static bool IsRunAsAdministrator()
        {
            var wi = WindowsIdentity.GetCurrent();
            var wp = new WindowsPrincipal(wi);
            return wp.IsInRole(WindowsBuiltInRole.Administrator);
        }

        #endregion

        #region events

        private void Application_Exit(object sender, ExitEventArgs e)
        {
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                var localAppData = Forms.Application.StartupPath;
                var iconPath = Path.Combine(localAppData, "Resourses/MT_znak.ico");
                var uninstallPath = Path.Combine(localAppData, "Garroza.Uninstall.exe");

                // Without the icon file, the uninstall entry is left untouched.
                if (!File.Exists(iconPath))
                {
                    return;
                }

                var uninstallKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                var subkeys = uninstallKey?.GetSubKeyNames();

                if (subkeys == null) return;
                // Only the first entry whose DisplayName equals "Garroza" plus the configured
                // prefix is updated. Other entries are skipped.
                foreach (var skName in subkeys)
                {
                    // A subkey that cannot be opened yields null, and the null check below skips
                    // it.
                    var skey = uninstallKey.OpenSubKey(skName, true);
                    var name = "Garroza" + NamePrefix;
                    var displayName = skey?.GetValue("DisplayName");
                    if (displayName == null || displayName.ToString() != name)
                    {
                        skey?.Dispose();
                        continue;
                    }

                    skey.SetValue("DisplayIcon", iconPath);
                    skey.SetValue("UninstallString", uninstallPath);
                    skey.Dispose();
                    break;
                }
                uninstallKey.Dispose();

                if (String.IsNullOrEmpty(AppRepository)) return;
            }
            catch (Exception ex)
            {
                // Failures here are only logged, and startup continues to the login window.
                var msg = string.Format(Resourses.locales.LoginWindow.ResourceManager.GetString(nameof(Resourses.locales.LoginWindow.Application_Critical_Error), Thread.CurrentThread.CurrentUICulture) ?? throw new InvalidOperationException(), ex.Message);
                RallezaIo.SaveLog(msg, LogErrorTypes.Error);
            }
        }

        #endregion
    }
}
