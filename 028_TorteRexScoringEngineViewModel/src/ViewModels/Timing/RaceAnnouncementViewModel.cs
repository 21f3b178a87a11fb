/*
 * Holds one race announcement for display: its timestamp in microseconds, a preformatted local
 * date-time string and the message text, all fixed at construction and exposed read-only.
 * DeleteCommand removes the announcement from the owning RaceViewModel's
 * RaceAnnouncementViewModels collection; no data manager call is made here.
 */
using TorteRex.ScoringEngine.Model;
using System.Collections.Generic;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Timing
{
    public class RaceAnnouncementViewModel : ViewModelBase
    {
        private RaceViewModel _raceViewModel;
        /// <summary>
        /// Private auto-properties back the read-only public properties; only the constructor
        /// assigns them.
        /// </summary>
        private long _microsecondsUTC { get; set; }
        private string _dateTimeLocalDisplay { get; set; }
        private string _message { get; set; }
        public long MicrosecondsUTC
        {
            get
            {
                return _microsecondsUTC;
            }
        }
        public string DateTimeLocalDisplay
        {
            get
            {
                return _dateTimeLocalDisplay;
            }
        }
        public string Message
        {
            get
            {
                return _message;
            }
        }
        public RaceAnnouncementViewModel(RaceViewModel raceViewModel, long microsecondsUTC, string dateTimeLocalDisplay, string message)
        {
            _raceViewModel = raceViewModel;
            _microsecondsUTC = microsecondsUTC;
            _dateTimeLocalDisplay = dateTimeLocalDisplay;
            _message = message;
        }
        private CommandStub _deleteCommand = null;
        public ICommand DeleteCommand
        {
            get
            {
                // Created lazily on first read and cached, so the handler is subscribed once.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }
                return _deleteCommand;
            }
        }
        private void deleteCommand_OnExecuting(object parameter)
        {
            // No Equals override is shown, so the removal matches this instance by reference.
            _raceViewModel.RaceAnnouncementViewModels.Remove(this);
        }
    }
}
