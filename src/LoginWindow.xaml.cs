using System;
using System.Configuration;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralleza.Windows.ApiModels;
using Ralleza.Windows.Core;
using Ralleza.Windows.Core.Services;
using Ralleza.Windows.Enums;
using Ralleza.Windows.Resourses.locales;
using Ralleza.Windows.Models;

namespace Ralleza.Windows
{
    /// <summary>
    /// Окно авторизации приложения
    /// </summary>
    public partial class LoginWindow
    {
        private static readonly string AppPath = ConfigurationManager.AppSettings["AppPath"];
        private static readonly string ForgotPasswordPath = "Account/ForgotPassword/";

        /// <summary>
        /// These flags make each field drop its placeholder only on its first focus. After that,
        /// the user's own text is kept on refocus.
        /// </summary>
        private bool _loginFlag;
        private bool _pswdFlag;

        public LoginWindow()
        {
            InitializeComponent();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The overlay stays up for the whole await and is hidden again on both success and handled
        /// failure.
        /// </summary>
        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            StartLoadingAnimation();
            await TryLogin();
            StopLoadingAnimation();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StartLoadingAnimation();
            PrepareLoginWindow();
            StopLoadingAnimation();
        }

        private void TbForgot_Click(object sender, RoutedEventArgs e)
        {
            // This opens the URL from the AppPath setting with the default shell handler. AppPath
            // is expected to end with a separator.
            Process.Start(AppPath + ForgotPasswordPath);
        }

        private void TbLogin_GotFocus(object sender, RoutedEventArgs e)
        {
            if (_loginFlag) return;
            TextBox tb = (TextBox)sender;
            tb.Text = string.Empty;
            _loginFlag = true;
        }

        private void TbPswd_GotFocus(object sender, RoutedEventArgs e)
        {
            if (_pswdFlag) return;
            PasswordBox tb = (PasswordBox)sender;
            tb.Clear();
            _pswdFlag = true;
        }

        private void TbLogin_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            // The event args are passed as null. Button_Click does not read them.
            Button_Click(sender, null);
        }

        private void LoginWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void PrepareLoginWindow()
        {
            try
            {
                // Auto sign-in happens only when saved data exists, Remember is set and a token is
                // present. Otherwise the form is left for manual entry.
                var loginData = SecureSevice.SafeLoad();

                if (loginData == null) return;
                if (!loginData.Remember) return;
                if (string.IsNullOrEmpty(loginData.Token)) return;

                // RunSync blocks the UI thread inside Loaded until both calls complete.
                if (!AsyncHelpers.RunSync(WebService.TestConnection))
                {
                    AddErrorMessageFromResource(nameof(Resourses.locales.LoginWindow.Cannot_connect_to_the_server));
                    return;
                }
                var result = AsyncHelpers.RunSync(async () => await WebService.GetToken(loginData.Login, loginData.Password));
                if (result == null)
                {
                    AddErrorMessageFromResource(nameof(Resourses.locales.LoginWindow.Invalid_login_or_password));
                    return;
                }
                App.WebService = new WebService(result.AccessToken);
                App.Clock = new CustomClock(DateTime.UtcNow, TimeZoneInfo.Local);
                // The main window is created before this one closes. It is then already an open
                // application window, so closing the login window does not leave the app without
                // windows.
                MainWindow mw = new MainWindow();
                SettingsInfoModel settings = SettingsService.Default;
                settings.UserEmail = loginData.Login;
                SettingsService.Save(settings);
                StopLoadingAnimation();
                Close();
                mw.Show();
            }
            catch (Exception ex)
            {
                // A missing resource string throws inside the catch block itself, so the message
                // box is never reached in that case.
                var errorMessage = string.Format(Resourses.locales.LoginWindow.ResourceManager.GetString(nameof(Resourses.locales.LoginWindow.Cant_load_data_on_login_window), System.Threading.Thread.CurrentThread.CurrentUICulture) ?? throw new InvalidOperationException(), ex.Message);
                RallezaIo.SaveLog(errorMessage, LogErrorTypes.Error);
                MessageBox.Show(errorMessage);
            }
        }

        private async Task TryLogin()
        {
            try
            {
                // Both placeholder values count as empty input, so an untouched form is rejected
                // before any network call.
                var login = TbLogin.Text == "Login" ? "" : TbLogin.Text;
                var pswd = TbPswd.Password == "enter pass" ? "" : TbPswd.Password;

                if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(pswd))
                {
                    AddErrorMessageFromResource(nameof(Resourses.locales.LoginWindow.Login_or_password_is_empty));
                    return;
                }
                // The connection is checked before the credentials, so an offline server reports a
                // connection error, not a bad login.
                if (!await WebService.TestConnection())
                {
                    AddErrorMessageFromResource(nameof(Resourses.locales.LoginWindow.Cannot_connect_to_the_server));
                    return;
                }
                Token result = await WebService.GetToken(login, pswd);
                if (result == null) 
                {
                    AddErrorMessageFromResource(nameof(Resourses.locales.LoginWindow.Invalid_login_or_password));
                    return;
                }
                // The clock is seeded from the token's Issued time rather than the local time.
                // DateTime.Parse uses the current thread culture set at startup.
                App.Clock = new CustomClock(DateTime.Parse(result.Issued), TimeZoneInfo.Local);
                App.WebService = new WebService(result.AccessToken);
                // Without "Remember me" no password is kept, so the next start asks again.
                var remember = CbxRemember.IsChecked == true;
                SecureSevice.Save(new LoginInfoModel { Login = login, Password = remember ? pswd : null, Token = result.AccessToken, Remember = remember });
                RallezaIo.CreateDir();
                // The overlay is hidden before the window closes. The caller's own Stop call then
                // runs on a closed window.
                StopLoadingAnimation();
                MainWindow mw = new MainWindow();
                SettingsInfoModel settings = SettingsService.Default;
                settings.UserEmail = login;
                SettingsService.Save(settings);
                Close();
                mw.Show();
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(Resourses.locales.LoginWindow.ResourceManager.GetString(nameof(Resourses.locales.LoginWindow.Cant_load_data_on_login_window), System.Threading.Thread.CurrentThread.CurrentUICulture) ?? throw new InvalidOperationException(), ex.Message);
                RallezaIo.SaveLog(errorMessage, LogErrorTypes.Error);
                MessageBox.Show(errorMessage);
            }
        }

        private void StartLoadingAnimation()
        {
            recLoading.Visibility = Visibility.Visible;
            imgLoading.Spin = true;
            imgLoading.Visibility = Visibility.Visible;
        }

        private void StopLoadingAnimation()
        {
            imgLoading.Visibility = Visibility.Hidden;
            imgLoading.Spin = false;
            recLoading.Visibility = Visibility.Hidden;
        }

        private void AddErrorMessageFromResource(string resourceName)
        {
            // The message follows the current UI culture. The text is null if the resource is
            // absent.
            LbLoginEror.Text = Resourses.locales.LoginWindow.ResourceManager.GetString(resourceName, System.Threading.Thread.CurrentThread.CurrentUICulture);
            LbLoginEror.Visibility = Visibility.Visible;
        }
    }
}
