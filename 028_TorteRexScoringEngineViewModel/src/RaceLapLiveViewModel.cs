/*
 * Wraps one lap of a live race entry for display and editing. It colours and weights the lap
 * against the entry's fastest lap, and exposes delete, breakout, undelete and unedit commands.
 * Each command changes some of the IsEdited, IsValid and IsBreakout flags, logs a timestamped line
 * to WorkerLog.txt, and then asks the owning RaceEntryLiveViewModel to recalculate the race. The
 * flags are set before RecalculateRace runs, so the recalculation sees them. Context-menu
 * visibility and the running state are read live from that owning entry.
 */
using System;
using System.Windows.Input;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;

using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.TimingEngine;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class RaceLapLiveViewModel : RaceLapViewModel
    {
        /// <summary>
        /// The owning entry, given at construction. The right-click check, IsRaceRunning and every
        /// command go through it, so it must not be null.
        /// </summary>
        private RaceEntryLiveViewModel _raceEntryLiveViewModel;

        private bool _isBadLap;
        private bool _isFastestLap;

        #region Color

        /// <summary>
        /// Holds a colour name as text. This class only ever sets "Black", "Red" or "Green".
        /// </summary>
        private string _color;

        public string Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;

                    NotifyPropertyChanged(nameof(Color));
                }
            }
        }
        #endregion Color

        #region FontWeight

        private string _fontWeight;

        public string FontWeight
        {
            get { return _fontWeight; }
            set
            {
                if (_fontWeight != value)
                {
                    _fontWeight = value;

                    NotifyPropertyChanged(nameof(FontWeight));
                }
            }
        }

        /// <summary>
        /// True only in the staggered-start wait, racing and timer-finished-waiting states, and
        /// computed again on each read.
        /// </summary>
        public bool IsRightClickVisible
        {
            get
            {
                if (_raceEntryLiveViewModel.RaceViewModel.RaceState == RaceState.StaggeredStartAwaitingAllToPassLoop
                    || _raceEntryLiveViewModel.RaceViewModel.RaceState == RaceState.Racing
                    || _raceEntryLiveViewModel.RaceViewModel.RaceState == RaceState.RaceTimerFinishedWaitingForDrivers)
                    return true;

                return false;
            }
        }

        public bool IsRaceRunning
        {
            get
            {
                return _raceEntryLiveViewModel.IsRaceRunning;
            }
        }
        #endregion FontWeight

        #region IsBadLap

        public bool IsBadLap
        {
            get { return _isBadLap; }
            set
            {
                if (_isBadLap != value)
                {
                    _isBadLap = value;

                    NotifyPropertyChanged(nameof(IsBadLap));
                }
            }
        }
        #endregion IsBadLap

        #region IsFastestLap

        public bool IsFastestLap
        {
            get { return _isFastestLap; }
            set
            {
                if (_isFastestLap != value)
                {
                    _isFastestLap = value;

                    NotifyPropertyChanged(nameof(IsFastestLap));
                }
            }
        }
        #endregion IsFastestLap

        public RaceLapLiveViewModel(RaceEntryLiveViewModel raceEntryLiveViewModel)
        {
            _raceEntryLiveViewModel = raceEntryLiveViewModel;

            Initialize();
        }

        /// <summary>
        /// Resets the marks, then re-applies them. A lap over twice the fastest is bad (red, bold),
        /// a lap equal to it is fastest (green, bold), and anything else stays black and normal.
        /// With a fastest lap of 30.0 s, 61.0 s is bad, 60.0 s is plain and 30.0 s is fastest. A
        /// null fastestLap leaves the lap plain.
        /// </summary>
        public void CheckForBadLapMarkFastestLap(decimal? fastestLap)
        {
            Color = "Black";
            FontWeight = "Normal";

            IsBadLap = false;
            IsFastestLap = false;

            if (fastestLap != null)
            {
                // The test is strictly greater, so a lap of exactly double the fastest is not
                // marked bad.
                if (LapTimeSeconds > fastestLap * 2)
                {
                    Color = "Red";
                    FontWeight = "Bold";

                    IsBadLap = true;
                }
                else if (LapTimeSeconds == fastestLap)
                {
                    Color = "Green";
                    FontWeight = "Bold";

                    IsFastestLap = true;
                }
            }
        }

        /// <summary>
        /// Sets the backing fields directly, so construction raises no change notifications.
        /// </summary>
        private void Initialize()
        {
            _color = "Black";
            _fontWeight = "Normal";
        }

        #region DeleteCommand

        private CommandStub _deleteCommand;

        /// <summary>
        /// Created on first read and cached, so every binding shares one command instance with one
        /// handler subscription.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += new CommandStub.ExecutingEventHandler((deleteCommand_OnExecuting));
                }

                return _deleteCommand;
            }
        }

        /// <summary>
        /// Marks the lap edited and invalid and clears breakout.
        /// </summary>
        private void deleteCommand_OnExecuting(object parameter)
        {
            IsEdited = true;
            IsValid = false;
            IsBreakout = false;

            // Appends a millisecond timestamp and the trigger name to WorkerLog.txt before the
            // recalculation starts.
            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceLap): deleteCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");

            _raceEntryLiveViewModel.RecalculateRace();
        }

        #endregion DeleteCommand

        #region BreakoutCommand

        private CommandStub _breakoutCommand;

        public ICommand BreakoutCommand
        {
            get
            {
                if (_breakoutCommand == null)
                {
                    _breakoutCommand = new CommandStub();
                    _breakoutCommand.OnExecuting += new CommandStub.ExecutingEventHandler((breakoutCommand_OnExecuting));
                }

                return _breakoutCommand;
            }
        }

        /// <summary>
        /// As with delete, the lap becomes invalid, but IsBreakout is set true, and that is what
        /// tells a breakout apart from a plain deletion.
        /// </summary>
        private void breakoutCommand_OnExecuting(object parameter)
        {
            IsEdited = true;
            IsValid = false;
            IsBreakout = true;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceLap): breakoutCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");

            _raceEntryLiveViewModel.RecalculateRace();
        }

        #endregion BreakoutCommand

        #region UnDeleteCommand

        private CommandStub _unDeleteCommand;

        public ICommand UnDeleteCommand
        {
            get
            {
                if (_unDeleteCommand == null)
                {
                    _unDeleteCommand = new CommandStub();
                    _unDeleteCommand.OnExecuting += new CommandStub.ExecutingEventHandler((unDeleteCommand_OnExecuting));
                }

                return _unDeleteCommand;
            }
        }

        /// <summary>
        /// Restores validity and clears breakout, but leaves IsEdited true, so the lap stays marked
        /// as edited.
        /// </summary>
        private void unDeleteCommand_OnExecuting(object parameter)
        {
            IsEdited = true;
            IsValid = true;
            IsBreakout = false;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceLap): unDeleteCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");

            _raceEntryLiveViewModel.RecalculateRace();
        }

        #endregion UnDeleteCommand

        #region UnEditCommand

        private CommandStub _unEditCommand;

        public ICommand UnEditCommand
        {
            get
            {
                if (_unEditCommand == null)
                {
                    _unEditCommand = new CommandStub();
                    _unEditCommand.OnExecuting += new CommandStub.ExecutingEventHandler((unEditCommand_OnExecuting));
                }

                return _unEditCommand;
            }
        }

        /// <summary>
        /// Only IsEdited is cleared, so IsValid and IsBreakout keep whatever the last command set.
        /// </summary>
        private void unEditCommand_OnExecuting(object parameter)
        {
            IsEdited = false;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceLap): unEditCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");

            _raceEntryLiveViewModel.RecalculateRace();
        }

        #endregion UnEditCommand
    }
}
