/*
 * Holds one project's id, name, formatted duration and notes. Only DurationView raises
 * PropertyChanged, and MainWindowViewModel forwards that event for the selected project.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ralleza.Windows.ViewModels
{
    public class ProjectViewModel : INotifyPropertyChanged
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        public ProjectViewModel()
        {
            // Notes starts as an empty collection so it is never null, though MainWindowViewModel
            // replaces it with its own.
            Notes = new ObservableCollection<NoteViewModel>();
        }

        private string _durationView;
        public string DurationView
        {
            get => _durationView;
            set
            {
                _durationView = value;
                OnPropertyChanged(nameof(DurationView));
            }
        }

        /// <summary>
        /// Raw seconds from the model; DurationView is formatted from it.
        /// </summary>
        public double DurationWithOutCurrentPeriod { get; set; }

        public ObservableCollection<NoteViewModel> Notes { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
