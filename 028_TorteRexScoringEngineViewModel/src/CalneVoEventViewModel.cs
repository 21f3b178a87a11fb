/*
 * Holds one race listing from the remote race list response and exposes its fields for display,
 * together with a rounds collection assigned through its setter. Most properties read the stored
 * response directly on each access. The track name, new-event flag, local event id and rounds
 * collection are set from outside and raise change notifications only when their value changes.
 * The import command is created on first access and wired to its handler. Validation reports no
 * errors.
 */
using TorteRex.CalneVo.Objects.Methods.Race.RaceList;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class CalneVoEventViewModel : ViewModelBase, IDataErrorInfo
    {
        private RaceListResponseData _raceListResponseData;

        private bool _isNewEvent;

        private string _trackName;
        private long? _eventLID;

        private ObservableCollection<CalneVoRoundViewModel> _calneVoRoundViewModels;

        public int ID
        {
            get { return _raceListResponseData.id; }
        }

        /// <summary>
        /// Converts the response's race type through CalneVoHelper on every read instead of caching
        /// the result.
        /// </summary>
        public CalneVoRaceType CalneVoRaceType
        {
            get { return CalneVoHelper.ConvertRaceTypeToCalneVoRaceType(_raceListResponseData.raceType); }
        }

        public string TrackName
        {
            get
            {
                return _trackName;
            }
            set
            {
                if (_trackName != value)
                {
                    _trackName = value;
                    NotifyPropertyChanged("TrackName");
                }
            }
        }

        public bool IsNewEvent
        {
            get
            {
                return _isNewEvent;
            }
            set
            {
                if (_isNewEvent != value)
                {
                    _isNewEvent = value;
                    NotifyPropertyChanged("IsNewEvent");
                }
            }
        }

        public long? EventLID
        {
            get
            {
                return _eventLID;
            }
            set
            {
                if (_eventLID != value)
                {
                    _eventLID = value;
                    NotifyPropertyChanged("EventLID");
                }
            }
        }

        public string ChapterName
        {
            get { return _raceListResponseData.chapterName; }
        }

        /// <summary>
        /// Caps the name at 50 characters: a 60-character name returns its first 50, a 10-character
        /// name is returned whole, and a null name becomes an empty string. Math.Min keeps
        /// Substring in range for names shorter than the cap.
        /// </summary>
        public string Name
        {
            get
            {
                if (_raceListResponseData.name == null)
                {
                    return string.Empty;
                }

                return _raceListResponseData.name.Substring(0, Math.Min(_raceListResponseData.name.Length, 50));
            }
        }

        public DateTime? StartDateTime
        {
            get { return _raceListResponseData.startDate; }
        }

        public string URLName
        {
            get { return _raceListResponseData.urlName; }
        }

        public string URLAddress
        {
            // Inserts the numeric race id into a fixed address format, so the result depends only
            // on the id.
            get { return string.Format("https://www.calnevo.com/races/view/?race={0}", _raceListResponseData.id); }
        }

        public string Status
        {
            get { return _raceListResponseData.status; }
        }

        public int ParticipantCount
        {
            get { return _raceListResponseData.participantCount; }
        }

        /// <summary>
        /// Null until assigned; the setter compares by reference, so assigning the same collection
        /// instance again raises no notification.
        /// </summary>
        public ObservableCollection<CalneVoRoundViewModel> CalneVoRoundViewModels
        {
            get
            {
                return _calneVoRoundViewModels;
            }
            set
            {
                if (_calneVoRoundViewModels != value)
                {
                    _calneVoRoundViewModels = value;
                    NotifyPropertyChanged("CalneVoRoundViewModels");
                }
            }
        }

        public CalneVoEventViewModel(RaceListResponseData raceListResponseData)
        {
            _raceListResponseData = raceListResponseData;
        }

        private CommandStub _importCommand;
        /// <summary>
        /// Creates the CommandStub and attaches the handler only on the first read, so repeated
        /// reads by bindings return the same command and never attach the handler twice.
        /// </summary>
        public ICommand ImportCommand
        {
            get
            {
                if (_importCommand == null)
                {
                    _importCommand = new CommandStub();
                    _importCommand.OnExecuting += new CommandStub.ExecutingEventHandler(importCommand_OnExecuting);
                }

                return _importCommand;
            }
        }
        private void importCommand_OnExecuting(object parameter)
        {
        }

        /// <summary>
        /// Error and ValidateProperty return an empty string for every property.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
    }
}
