/*
 * Per-lap row for the race editor that adds display styling and four lap commands to
 * RaceLapViewModel. CheckForBadLapMarkFastestLap sets Color and FontWeight by comparing this lap
 * with a fastest lap passed in. Each command changes the lap's edited, valid and breakout flags
 * and then asks the owning EditorRaceEntryViewModel to recalculate the race, so every lap edit is
 * followed by a full recalculation.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorRaceLapViewModel : RaceLapViewModel
    {
        #region Fields

        /// <summary>
        /// Owning entry, kept so each command can call RecalculateRace after it changes this lap.
        /// </summary>
        private EditorRaceEntryViewModel _editorRaceEntryViewModel;

        private string _color; 
        private string _fontWeight;

        private CommandStub _deleteCommand;
        private CommandStub _breakoutCommand;
        private CommandStub _unDeleteCommand;
        private CommandStub _unEditCommand;

        #endregion



        #region Properties

        /// <summary>
        /// Raises the Color change notice only when the value differs, so setting the same colour
        /// again causes no view refresh.
        /// </summary>
        public string Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    NotifyPropertyChanged("Color");
                }
            }
        }

        public string FontWeight
        {
            get { return _fontWeight; }
            set
            {
                if (_fontWeight != value)
                {
                    _fontWeight = value;
                    NotifyPropertyChanged("FontWeight");
                }
            }
        }

        #endregion
        #region Constructors

        public EditorRaceLapViewModel(EditorRaceEntryViewModel editorRaceEntryViewModel)
        {
            _editorRaceEntryViewModel = editorRaceEntryViewModel; 
            Initialize();
        }

        /// <summary>
        /// Resets to Black/Normal first so a lap marked on an earlier pass does not keep stale
        /// styling. A null fastest lap leaves the reset styling in place.
        /// </summary>
        public void CheckForBadLapMarkFastestLap(decimal? fastestLap)
        {
            Color = "Black";
            FontWeight = "Normal";

            if (fastestLap != null)
            {      
                // A lap longer than twice the fastest is marked red bold. For example, a fastest
                // lap of 20.5 s gives a limit of 41 s, so 41.2 s is red while exactly 41 s stays
                // black. This test runs before the equality test.
                if (LapTimeSeconds > (fastestLap.Value * 2))
                {
                    Color = "Red";
                    FontWeight = "Bold";
                }
                else if (LapTimeSeconds == fastestLap)
                {
                    Color = "Green";
                    FontWeight = "Bold";
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Writes the fields directly, without change notices, because it runs inside the
        /// constructor before anything can be bound to this object.
        /// </summary>
        private void Initialize()
        {
            _color = "Black";
            _fontWeight = "Normal";
        }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                // Created on first read with the handler attached once, so later reads return the
                // same command.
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
            // Delete marks the lap as edited and invalid and clears breakout, then the race is
            // recalculated.
            IsEdited = true;
            IsValid = false;
            IsBreakout = false;

            _editorRaceEntryViewModel.RecalculateRace();
        }


        public System.Windows.Input.ICommand BreakoutCommand
        {
            get
            {
                if (_breakoutCommand == null)
                {
                    _breakoutCommand = new CommandStub();
                    _breakoutCommand.OnExecuting += breakoutCommand_OnExecuting;
                }
                return _breakoutCommand;
            }
        }

        private void breakoutCommand_OnExecuting(object parameter)
        {
            // Breakout is also an edited, invalid lap, so it differs from delete only in that
            // IsBreakout is set.
            IsEdited = true;
            IsValid = false;
            IsBreakout = true;

            _editorRaceEntryViewModel.RecalculateRace();
        }


        public System.Windows.Input.ICommand UnDeleteCommand
        {
            get
            {
                if (_unDeleteCommand == null)
                {
                    _unDeleteCommand = new CommandStub();
                    _unDeleteCommand.OnExecuting += unDeleteCommand_OnExecuting;
                }
                return _unDeleteCommand;
            }
        }

        private void unDeleteCommand_OnExecuting(object parameter)
        {
            // Restores validity while keeping the lap marked as edited; breakout is cleared.
            IsEdited = true;
            IsValid = true;
            IsBreakout = false;

            _editorRaceEntryViewModel.RecalculateRace();
        }


        public System.Windows.Input.ICommand UnEditCommand
        {
            get
            {
                if (_unEditCommand == null)
                {
                    _unEditCommand = new CommandStub();
                    _unEditCommand.OnExecuting += unEditCommand_OnExecuting;
                }
                return _unEditCommand;
            }
        }

        private void unEditCommand_OnExecuting(object parameter)
        {
            // Only clears the edited flag; IsValid and IsBreakout keep whatever the last command
            // set.
            IsEdited = false;

            _editorRaceEntryViewModel.RecalculateRace();
        }

        #endregion
    }
}
