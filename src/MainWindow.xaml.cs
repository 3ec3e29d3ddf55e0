using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Core;
using Ralleza.Windows.Core.Services;
using Ralleza.Windows.Enums;
using Ralleza.Windows.Models;
using Ralleza.Windows.ViewModels;

namespace Ralleza.Windows
{
    /// <summary>
    /// The signed-in user's projects and notes, and the time tracked on them.
    /// </summary>
    public partial class MainWindow
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private TrackingService _tracking;
        private MainWindowViewModel _viewModel;

        public MainWindow()
        {
            InitializeComponent();
            _timer.Tick += Timer_Tick;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _tracking = new TrackingService(App.Clock, App.WebService);
            // Periods left from an earlier run go to the server first.
            await SyncAndReload();
        }

        private async void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_tracking == null || !_tracking.IsRun) return;
            e.Cancel = true;
            await StopTracking();
            Close();
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnSettings_OnClick(object sender, RoutedEventArgs e)
        {
            new Settings { Owner = this }.ShowDialog();
        }

        private void MainWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private async void BtnStart_OnClick(object sender, RoutedEventArgs e)
        {
            if (_tracking.IsRun)
                await StopTracking();
            else if (_viewModel?.SelectedNote != null)
                StartTracking();
        }

        private void LbProjects_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var project = _viewModel.SelectedProject;
            // The notes list follows the project; its selection change starts the new period.
            if (project != null && !project.Notes.Contains(_viewModel.SelectedNote))
                _viewModel.SelectedNote = project.Notes.OrderByDescending(x => x.DateLastActive).FirstOrDefault();
        }

        private void LbNotes_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (NoteViewModel note in e.RemovedItems)
                note.State = null;
            foreach (NoteViewModel note in e.AddedItems)
                note.State = "○";

            // While running, another note (or project) ends the current period and starts one for it.
            var period = _tracking?.Period;
            if (period == null || _viewModel.SelectedNote == null || _viewModel.SelectedNote.InternalId == period.Note.InternalId) return;
            AddToLabels(_tracking.Stop());
            StartTracking();
        }

        private void TbNote_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || string.IsNullOrWhiteSpace(TbNote.Text) || _viewModel?.SelectedProject == null) return;
            var note = new NoteViewModel
            {
                Type = NoteType.New,
                InternalId = Guid.NewGuid(),
                Message = TbNote.Text,
                DurationView = TextService.GetNoteTimeLabel(TimeSpan.Zero),
                IsDeletable = true,
                DateLastActive = App.Clock.UtcNow
            };
            _viewModel.SelectedProject.Notes.Add(note);
            _viewModel.SelectedNote = note;
            TbNote.Clear();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (App.ThreadsShouldStop)
            {
                _timer.Stop();
                return;
            }

            var screenshot = _tracking.Tick();
            if (screenshot != null)
            {
                var settings = SettingsService.Get();
                if (settings.ScreenshotNotify)
                    _viewModel.LastScreenShot = screenshot;
                if (settings.PlaySound)
                    RallezaHelper.PlaySound();
            }
            ShowTime(_viewModel.SelectedProject, _viewModel.SelectedNote, _tracking.PeriodSeconds);
        }

        private void StartTracking()
        {
            var project = _viewModel.SelectedProject;
            var note = _viewModel.SelectedNote;
            _tracking.Start(project.Id, new NoteClientModel
            {
                Id = note.Id,
                InternalId = note.InternalId,
                Message = note.IsDefault ? string.Empty : note.Message,
                ProjectId = project.Id,
                DateTime = note.DateLastActive,
                Type = note.Type
            });
            _viewModel.IsRun = true;
            _timer.Start();
        }

        private async Task StopTracking()
        {
            _timer.Stop();
            AddToLabels(_tracking.Stop());
            _viewModel.IsRun = false;
            await SyncAndReload();
        }

        /// <summary>
        /// Sends what is kept on disk. When the server took it, the view model is rebuilt from the
        /// server's projects with the current project and note kept; when not, the window shows
        /// itself offline, with the saved projects if it has none yet.
        /// </summary>
        private async Task SyncAndReload()
        {
            var isOnline = await _tracking.Sync();
            App.ConnectionStatus = isOnline ? ConnectionStatus.Online : ConnectionStatus.Offline;
            if (isOnline)
            {
                var model = await App.WebService.GetProjects();
                ProjectService.Save(model);
                SetViewModel(model);
                _viewModel.LastSync = App.Clock.UtcNow.ToLocalTime().ToString("t");
            }
            else if (_viewModel == null)
            {
                SetViewModel(ProjectService.Load());
            }
            _viewModel.IsOnline = isOnline;
        }

        private void SetViewModel(ProjectsInfoModel model)
        {
            var lastScreenShot = _viewModel?.LastScreenShot ?? Directory.GetFiles(RallezaIo.GetLastScreenshotPath()).FirstOrDefault();
            _viewModel = new MainWindowViewModel(model, _viewModel?.SelectedProject?.Id ?? Guid.Empty, lastScreenShot, _viewModel?.SelectedNote?.InternalId)
            {
                IsRun = _tracking.IsRun
            };
            DataContext = _viewModel;
        }

        /// <summary>
        /// Moves a finished period's seconds into the totals that the labels count from.
        /// </summary>
        private void AddToLabels(PeriodV2 period)
        {
            var seconds = (period.DateEnd - period.DateStart).TotalSeconds;
            var project = _viewModel.Projects.First(x => x.Id == period.ProjectId);
            var note = project.Notes.First(x => x.InternalId == period.Note.InternalId);
            _viewModel.TimeSecondsWithOutCurrentPeriod += seconds;
            project.DurationWithOutCurrentPeriod += seconds;
            note.DurationWithOutCurrentPeriod += seconds;
            ShowTime(project, note, 0);
        }

        private void ShowTime(ProjectViewModel project, NoteViewModel note, double periodSeconds)
        {
            _viewModel.Time = TextService.GetTotalTimeLabel(TimeSpan.FromSeconds(_viewModel.TimeSecondsWithOutCurrentPeriod + periodSeconds));
            project.DurationView = TextService.GetProjectTimeLabel(TimeSpan.FromSeconds(project.DurationWithOutCurrentPeriod + periodSeconds));
            note.DurationView = TextService.GetNoteTimeLabel(TimeSpan.FromSeconds(note.DurationWithOutCurrentPeriod + periodSeconds));
        }
    }
}
