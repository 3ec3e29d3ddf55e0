/*
 * Holds one note's display state within a project's list. DurationView, IsDeletable and State
 * raise PropertyChanged when assigned; the other properties are plain values that
 * MainWindowViewModel sets when it builds the note.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Models;

namespace Ralleza.Windows.ViewModels
{
    public class NoteViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Id is 0 for the placeholder note MainWindowViewModel creates, so notes are matched for
        /// selection by InternalId rather than by Id.
        /// </summary>
        public long Id { get; set; }
        public string Message { get; set; }

        public Guid InternalId { get; set; }

        public NoteType Type { get; set; }

        /// <summary>
        /// Recorded time in seconds; DurationView holds its formatted label.
        /// </summary>
        public double DurationWithOutCurrentPeriod { get; set; }

        /// <summary>
        /// Used to pick the most recently active note when no note id is remembered.
        /// </summary>
        public DateTime DateLastActive { get; set; }

        public bool IsDefault { get; set; }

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

        private bool _isDeletable;
        public bool IsDeletable
        {
            get => _isDeletable;
            set
            {
                _isDeletable = value;
                OnPropertyChanged(nameof(IsDeletable));
            }
        }

        private string _state;
        public string State
        {
            get => _state;
            set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
