/*
 * Edits one sector split setting for a race while it is live. Built with a race-specific
 * RaceSplitSetting, it shows that record's values; otherwise it shows the event race class record.
 * Each of the three setters writes the event-class record, persists it through
 * ScoringEngineGlobal.DataManager, mirrors the value into the inherited property and, while the
 * race runs, logs and sets IsRecalculateRaceTriggered on the owning RaceViewModel.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Timing
{
    public class RaceSplitSettingLiveViewModel : RaceSplitSettingViewModel, IDataErrorInfo
    {
        private RaceViewModel _raceViewModel;
        /// <summary>
        /// Event-class record that every setter writes and persists; when null, setters ignore new
        /// values.
        /// </summary>
        private EventRaceClassSplitSetting _eventRaceClassSplitSetting = null;
        private RaceSplitSetting _raceSplitSetting = null;
        public new long SectorNumber
        {
            get
            {
                return base.SectorNumber;
            }
            set
            {
                // Without an event-class record there is nothing to store, so the assignment is
                // dropped and the displayed value stays as it was.
                if (_eventRaceClassSplitSetting == null) return;

                // The change test compares with the event-class record, not the displayed base
                // value: with a race record of sector 3 over an event record of sector 2,
                // assigning 2 finds no change and the display stays 3.
                if (_eventRaceClassSplitSetting.SectorNumber != value)
                {
                    _eventRaceClassSplitSetting.SectorNumber = value;
                    NotifyPropertyChanged("SectorNumber");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
                    base.SectorNumber = value;
                    // An edit while the race runs only sets a flag on RaceViewModel; no
                    // recalculation happens here, and edits to a race that is not running are just
                    // persisted.
                    if (_raceViewModel.IsRaceRunning == true)
                    {
                        // Writes a millisecond-precision local timestamp and a label through
                        // Logger.Log into WorkerLog.txt.
                        TorteRex.Logging.Logger.Log(string.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceSplitSettingLiveViewModel): SectorNumber", Environment.NewLine), "WorkerLog.txt");
                        _raceViewModel.IsRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        public new decimal FirstLapMinimumLapToSectorTimeSeconds
        {
            get
            {
                return base.FirstLapMinimumLapToSectorTimeSeconds;
            }
            set
            {
                // Same rules as SectorNumber: ignored without an event-class record, compared
                // against that record, persisted, then flagged for recalculation while the race
                // runs.
                if (_eventRaceClassSplitSetting == null) return;

                if (_eventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds != value)
                {
                    _eventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds = value;
                    NotifyPropertyChanged("FirstLapMinimumLapToSectorTimeSeconds");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
                    base.FirstLapMinimumLapToSectorTimeSeconds = value;
                    if (_raceViewModel.IsRaceRunning == true)
                    {
                        TorteRex.Logging.Logger.Log(string.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in FirstLapMinimumLapToSectorTimeSeconds): SectorNumber", Environment.NewLine), "WorkerLog.txt");
                        _raceViewModel.IsRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        public new decimal MinimumLapToSectorTimeSeconds
        {
            get
            {
                return base.MinimumLapToSectorTimeSeconds;
            }
            set
            {
                if (_eventRaceClassSplitSetting == null) return;

                if (_eventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds != value)
                {
                    _eventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds = value;
                    NotifyPropertyChanged("MinimumLapToSectorTimeSeconds");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
                    base.MinimumLapToSectorTimeSeconds = value;
                    if (_raceViewModel.IsRaceRunning == true)
                    {
                        TorteRex.Logging.Logger.Log(string.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in MinimumLapToSectorTimeSeconds): SectorNumber", Environment.NewLine), "WorkerLog.txt");
                        _raceViewModel.IsRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// raceSplitSetting defaults to null, which makes this an editable event-class setting;
        /// Initialize runs at once so the inherited values are filled before binding.
        /// </summary>
        public RaceSplitSettingLiveViewModel(RaceViewModel raceViewModel, EventRaceClassSplitSetting eventRaceClassSplitSetting, RaceSplitSetting raceSplitSetting = null)
        {
            _raceViewModel = raceViewModel;
            _eventRaceClassSplitSetting = eventRaceClassSplitSetting;
            _raceSplitSetting = raceSplitSetting;
            Initialize();
        }
        public void Delete()
        {
            // Race-specific settings are not deleted here; only an event-class setting is removed,
            // first from storage and then from the race's list.
            if (_raceSplitSetting != null) return;
            if (_eventRaceClassSplitSetting == null) return;
            ScoringEngineGlobal.DataManager.DeleteEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
            _raceViewModel.RaceSplitSettingLiveViewModels.Remove(this);
        }
        public void Initialize()
        {
            // The race record wins when both exist; with neither, inherited values keep their
            // defaults. Writing base properties directly skips the setters above, so loading
            // neither persists nor flags a recalculation.
            if (_raceSplitSetting != null)
            {
                base.SectorNumber = _raceSplitSetting.SectorNumber;
                base.FirstLapMinimumLapToSectorTimeSeconds = _raceSplitSetting.FirstLapMinimumLapToSectorTimeSeconds;
                base.MinimumLapToSectorTimeSeconds = _raceSplitSetting.MinimumLapToSectorTimeSeconds;
            }
            else if (_eventRaceClassSplitSetting != null)
            {
                base.SectorNumber = _eventRaceClassSplitSetting.SectorNumber;
                base.FirstLapMinimumLapToSectorTimeSeconds = _eventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds;
                base.MinimumLapToSectorTimeSeconds = _eventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds;
            }
        }
        /// <summary>
        /// Error is always empty and the indexer delegates to ValidateProperty, which returns an
        /// empty string for every name, so bindings never see a validation error.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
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
            string result = string.Empty;

            return result;
        }
    }
}
