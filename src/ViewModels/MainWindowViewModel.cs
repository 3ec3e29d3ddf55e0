/*
 * Builds the main window's bindable state from a ProjectsInfoModel: one ProjectViewModel per
 * project, each with its NoteViewModels, plus a total time label, localized prompt text and the
 * last screenshot path. The constructor does all the work in a fixed order: it sums the totals,
 * converts projects and notes, chooses the selected project, wires that project's events, then
 * chooses and marks the selected note. Only the project selected during construction has its
 * PropertyChanged and Notes.CollectionChanged forwarded; assigning SelectedProject later raises
 * SelectProjectChanged with Reset but does not rewire those events. Every setter raises
 * PropertyChanged without comparing old and new values.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Media;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Core.Services;
using Ralleza.Windows.Models;
using Ralleza.Windows.Resourses.locales;

namespace Ralleza.Windows.ViewModels
{
    public sealed class MainWindowViewModel : INotifyPropertyChanged
    {
        public ObservableCollection<ProjectViewModel> Projects { get; set; }

        private NoteViewModel _selectedNote;
        public NoteViewModel SelectedNote
        {
            get => _selectedNote;
            set
            {
                _selectedNote = value;
                OnPropertyChanged(nameof(SelectedNote));
            }
        }
        private ProjectViewModel _selectedProject;
        public ProjectViewModel SelectedProject
        {
            get => _selectedProject;
            set
            {
                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));
            }
        }

        private string _downtime;
        public string Downtime { get => _downtime; set { _downtime = value; OnPropertyChanged(nameof(Downtime)); } }

        private bool _isDowntime;
        public bool IsDowntime { get => _isDowntime; set { _isDowntime = value; OnPropertyChanged(nameof(IsDowntime)); } }

        private bool _isRun;
        public bool IsRun { get => _isRun; set { _isRun = value; OnPropertyChanged(nameof(IsRun)); } }

        private bool _isOnline;
        public bool IsOnline { get => _isOnline; set { _isOnline = value; OnPropertyChanged(nameof(IsOnline)); } }

        private string _lastSync;
        public string LastSync { get => _lastSync; set { _lastSync = value; OnPropertyChanged(nameof(LastSync)); } }

        /// <summary>
        /// Raw total of all project durations in seconds, kept beside the formatted Time label; for
        /// example, projects of 3600 and 1800 seconds give 5400.
        /// </summary>
        public double TimeSecondsWithOutCurrentPeriod { get; set; }

        private string _time;
        public string Time { get => _time; set { _time = value; OnPropertyChanged(nameof(Time)); } }

        private Brush _addNoteColor;
        public Brush AddNoteColor { get => _addNoteColor; set { _addNoteColor = value; OnPropertyChanged(nameof(AddNoteColor)); } }

        private string _addNoteText;
        public string AddNoteText { get => _addNoteText; set { _addNoteText = value; OnPropertyChanged(nameof(AddNoteText)); } }

        private string _lastScreenShot;
        public string LastScreenShot { get => _lastScreenShot; set { _lastScreenShot = value; OnPropertyChanged(nameof(LastScreenShot)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler SelectProjectChanged;

        public Guid? SelectedId { get; set; }
        public Guid LastSelectedId { get; set; }

        public MainWindowViewModel(ProjectsInfoModel model, Guid selectedId, string lastScreenShot, Guid? lastSelectedNoteId = null)
        {
            // When the model or its Projects is null the constructor returns at once, leaving
            // Projects null and every label unset, so bindings must cope with a null collection.
            if (model?.Projects == null)
                return;

            // Duration values are in seconds; the total is formatted for display and also kept raw
            // in TimeSecondsWithOutCurrentPeriod.
            var time = model?.Projects?.Sum(x => x.Duration) ?? 0;
            Time = TextService.GetTotalTimeLabel(TimeSpan.FromSeconds(time));
            TimeSecondsWithOutCurrentPeriod = time;

            LastScreenShot = lastScreenShot;
            AddNoteText = Resourses.locales.MainWindow.ResourceManager.GetString("What_are_you_working_on", Thread.CurrentThread.CurrentUICulture);

            var defaultNote = Resourses.locales.MainWindow.ResourceManager.GetString("Default", Thread.CurrentThread.CurrentUICulture);
            Projects = new ObservableCollection<ProjectViewModel>();

            // Each project gets a fresh Notes collection, replacing the empty one that
            // ProjectViewModel's constructor creates.
            foreach (var project in model.Projects)
            {
                var projectModel = new ProjectViewModel
                {
                    Id = project.Id,
                    Name = project.Name,
                    DurationView = TextService.GetProjectTimeLabel(TimeSpan.FromSeconds(project.Duration)),
                    DurationWithOutCurrentPeriod = project.Duration,
                    Notes = new ObservableCollection<NoteViewModel>()
                };

                Projects.Add(projectModel);

                // A project without notes gets one placeholder note with Id 0, a new InternalId,
                // the localized default text and zero duration, marked not deletable and stamped
                // with the current UTC clock.
                if (project.Notes == null || !project.Notes.Any())
                {
                    var newNote = new NoteViewModel()
                    {
                        Id = 0,
                        Message = defaultNote,
                        DurationView = TextService.GetNoteTimeLabel(TimeSpan.Zero),
                        IsDeletable = false,
                        DurationWithOutCurrentPeriod = 0,
                        Type = NoteType.New,
                        InternalId = Guid.NewGuid(),
                        IsDefault = true,
                        DateLastActive = App.Clock.UtcNow
                    };
                    projectModel.Notes.Add(newNote);
                }
                else
                {
                    // Notes with a blank message sort first, because descending order puts true
                    // above false; the rest follow newest first. For example, blank at 09:00, "A"
                    // at 10:00 and "B" at 08:00 sort as blank, A, B.
                    var sortedNotes = project.Notes
                        .OrderByDescending(x => string.IsNullOrWhiteSpace(x.Message))
                        .ThenByDescending(x => x.DateTime)
                        .ToList();

                    foreach (var note in sortedNotes)
                    {
                        // An empty message shows the default text and cannot be deleted; IsDefault
                        // uses the whitespace test instead, so a message of spaces keeps its text
                        // and stays deletable but is flagged as default.
                        var noteItem = new NoteViewModel()
                        {
                            Id = note.Id,
                            InternalId = note.InternalId,
                            Message = string.IsNullOrEmpty(note.Message) ? defaultNote : note.Message,
                            DurationView = TextService.GetNoteTimeLabel(TimeSpan.FromSeconds(note.Duration)),
                            IsDeletable = !string.IsNullOrEmpty(note.Message),
                            DurationWithOutCurrentPeriod = note.Duration,
                            Type = note.Type,
                            IsDefault = string.IsNullOrWhiteSpace(note.Message),
                            DateLastActive = note.DateTime
                        };
                        projectModel.Notes.Add(noteItem);
                    }
                }
            }

            // An empty selectedId picks the first project; an id that matches nothing leaves
            // SelectedProject null, which skips the event wiring and note selection below. This
            // setter already raises SelectProjectChanged with Reset.
            SelectedProject = selectedId == Guid.Empty
                ? Projects.FirstOrDefault()
                : Projects.FirstOrDefault(x => x.Id == selectedId);

            if (SelectedProject != null)
            {
                SelectedProject.DurationView = TextService.GetProjectTimeLabel(TimeSpan.FromSeconds(SelectedProject.DurationWithOutCurrentPeriod));
                // Forwarding keeps the project as the sender, so PropertyChanged listeners receive
                // both this object's changes and the selected project's changes and must check the
                // sender.
                SelectedProject.PropertyChanged += (s, e) => PropertyChanged?.Invoke(s, e);
                SelectedProject.Notes.CollectionChanged += (s, e) => SelectProjectChanged?.Invoke(s, e);
            }

            NoteViewModel selectedNote;
            // A remembered note id is matched by InternalId; without one, the note with the latest
            // DateLastActive is picked, whatever its position in the sorted list.
            if (lastSelectedNoteId.HasValue && lastSelectedNoteId != Guid.Empty)
            {
                selectedNote = SelectedProject?.Notes
                    .FirstOrDefault(x => x.InternalId == lastSelectedNoteId);
            }
            else
            {
                selectedNote = SelectedProject?.Notes.OrderByDescending(x => x.DateLastActive).FirstOrDefault();
            }

            // A match that shows the default text, or no match at all, falls back to the first
            // note in the list; after sorting, that is a blank-message note when one exists.
            if (selectedNote != null && selectedNote.Message != defaultNote)
            {
                if (SelectedProject?.Notes.Count != 1)
                {
                    selectedNote = SelectedProject?.Notes?.FirstOrDefault
                        (x => x.InternalId == selectedNote.InternalId);
                }
            }
            else
            {
                selectedNote = SelectedProject?.Notes?.FirstOrDefault();
            }

            SelectedNote = selectedNote;

            // Only the chosen note has its State set here; the other notes keep whatever State
            // they already have.
            if (SelectedNote != null)
                SelectedNote.State = "○";

            // These notifications fire again after construction is complete, and the
            // SelectedProject one raises SelectProjectChanged with Reset a second time.
            OnPropertyChanged(nameof(Projects));
            OnPropertyChanged(nameof(SelectedProject));
            OnPropertyChanged(nameof(SelectedNote));

        }

        /// <summary>
        /// A change of SelectedProject first raises SelectProjectChanged with Reset, so that
        /// event's listeners run before PropertyChanged subscribers.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == nameof(SelectedProject))
                SelectProjectChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
