using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralleza.Windows.Core;
using Ralleza.Windows.Core.Services;
using Ralleza.Windows.Models;
using Microsoft.Win32;
using CheckBox = System.Windows.Controls.CheckBox;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;

namespace Ralleza.Windows
{
    /// <summary>
    /// Окно настроек приложения
    /// </summary>
    public partial class Settings
    {
        private static readonly string AppRepository = ConfigurationManager.AppSettings["AppRepository"];
        private static readonly string NamePrefix = ConfigurationManager.AppSettings["NamePrefix"];
        public Settings()
        {
            InitializeComponent();
            // These assignments only set IsChecked. Click handlers fire on user clicks, not here,
            // so nothing is re-saved.
            var settings = SettingsService.Get();
            checkBox_notify.IsChecked = settings.ScreenshotNotify;
            checkBox_sound.IsChecked = settings.PlaySound;
            checkBox_autorun.IsChecked = settings.AutoRun;
            checkBox_administrator.IsChecked = settings.IsAdministrator;
            string lang = settings.Language;
            foreach (var el in comboBox_language.Items)
            {
                // Items are matched by element name, which must equal the stored two-letter
                // language code, such as "en" or "ru".
                if (el is ComboBoxItem item && item.Name == lang)
                {
                    // Selecting an item here raises SelectionChanged, which saves the settings
                    // once during construction.
                    item.IsSelected = true;
                }
            }

            // The restart notice shows whenever the saved language differs from the language the
            // UI is currently running in.
            stackPanel_notificationreload.Visibility =
                System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName != lang
                    ? Visibility.Visible
                    : Visibility.Collapsed;

            // The Run key is re-synced with the saved flag on every opening of the window.
            SetAutoRun(settings.AutoRun);
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void checkBox_notify_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox cb)) return;
            // An indeterminate (null) check state is treated as false.
            var val = cb.IsChecked == true;
            SettingsInfoModel settings = SettingsService.Get();
            settings.ScreenshotNotify = val;
            SettingsService.Save(settings);
        }

        private void checkBox_sound_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox cb)) return;
            var val = cb.IsChecked == true;
            var settings = SettingsService.Get();
            settings.PlaySound = val;
            SettingsService.Save(settings);
        }

        private void label_test_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RallezaHelper.PlaySound();
        }

        private void checkBox_autorun_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox cb)) return;
            var val = cb.IsChecked == true;

            // The registry is updated before the setting is saved. If the registry call throws,
            // the saved flag stays unchanged.
            SetAutoRun(val);
            var settings = SettingsService.Get();
            settings.AutoRun = val;
            SettingsService.Save(settings);
        }

        private void CheckBox_administrator_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox cb)) return;
            var val = cb.IsChecked == true;

            // This only stores the flag. Elevation takes effect at the next start, in the App
            // constructor.
            var settings = SettingsService.Get();
            settings.IsAdministrator = val;
            SettingsService.Save(settings);
        }

        
        private void SetAutoRun(bool setting)
        {
            var settings = SettingsService.Get();
            var autorunKey = settings.AutoRunKey;
            var registryKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
            // If the Run key cannot be opened, the change is silently skipped.
            if (registryKey == null) return;
            if (setting)
            {
                // An existing value under this name is kept as is, even if its command differs
                // from the one built here.
                if (registryKey.GetValue(autorunKey) == null)
                {
                    registryKey.SetValue(autorunKey, $"rundll32.exe dfshim.dll,ShOpenVerbApplication {AppRepository}Garroza{NamePrefix}.application");
                }
            }
            else
            {
                // Passing false means a missing value does not throw.
                registryKey.DeleteValue(autorunKey, false);
            }
            registryKey.Dispose();
        }

        private void ComboBox_language_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox cb)) return;
            if (!(cb.SelectedItem is ComboBoxItem cbi)) return;
            var settings = SettingsService.Get();
            var val = settings.Language;
            SettingsService.Save(settings);
            // The second save happens only when the selection actually differs from the stored
            // language.
            if (cbi.Name == val) return;
            settings.Language = cbi.Name;
            SettingsService.Save(settings);
            this.stackPanel_notificationreload.Visibility =
                !System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals(
                        cbi.Name)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
        }

        private void Notificationreload_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var src = $"{AppRepository}Garroza{NamePrefix}.application";
                // The app is relaunched through its deployment manifest and then this process
                // exits immediately. The new language applies only to the new process.
                Process.Start("rundll32.exe", "dfshim.dll,ShOpenVerbApplication " + src);
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
