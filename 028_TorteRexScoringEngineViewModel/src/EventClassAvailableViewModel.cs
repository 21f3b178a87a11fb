/*
 * Represents one race class offered for adding to the selected event, with a selection flag and an
 * operation that copies the class's defaults into event-level settings. The constructor stores the
 * parent list view model and the race class, then looks up the optional global class for display.
 * Changing IsSelected notifies the view and asks the parent to recount selections.
 * AddRaceClassToEvent reads the class's default setting, its split settings and the plan defaults
 * through ScoringEngineGlobal. It then creates the event class setting, three main settings and
 * one split setting per default split, and tells the parent to reload.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventClassAvailableViewModel : ViewModelBase
    {
        /// <summary>
        /// This parent list is the only link back from the item. It is used to recount selections,
        /// to route drag-drop removal, and to reload after a class is added.
        /// </summary>
        private EventClassesViewModel _eventClassesViewModel;

        private RaceClass _raceClass;
        /// <summary>
        /// Loaded once in Initialize and kept even when the lookup returns null, which
        /// GlobalRaceClassName then shows as "Local Only".
        /// </summary>
        private GlobalRaceClass _globalRaceClass;

        /// <summary>
        /// Starts false and changes only through IsSelected, so every change also reaches the
        /// parent's count.
        /// </summary>
        private bool _isSelected;

        #region Properties

        public EventClassesViewModel EventClassesViewModel
        {
            get
            {
                return _eventClassesViewModel;
            }
        }

        public long RaceClassLID
        {
            get
            {
                return _raceClass.LID;
            }
        }
        public string Name
        {
            get
            {
                return _raceClass.Name;
            }
        }
        public string Color
        {
            get
            {
                return _raceClass.Color;
            }
        }
        public string GlobalRaceClassName
        {
            get
            {
                if (_globalRaceClass != null)
                    return _globalRaceClass.Name;
                // Shown in place of a name whenever the global lookup in Initialize returned
                // nothing.
                return "Local Only";
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Assigning the current value again raises no notification and does not trigger a
                // recount of the parent.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // The field is updated before both calls, so the view's notification and the
                    // parent's recount both see the new value.
                    NotifyPropertyChanged("IsSelected");
                    _eventClassesViewModel.RefreshSelectionCount();
                }
            }
        }

        #endregion Properties


        /// <summary>
        /// Initialize queries the data manager, so ScoringEngineGlobal.DataManager must be ready
        /// before any instance is built.
        /// </summary>
        public EventClassAvailableViewModel(EventClassesViewModel eventClassesViewModel,
                                            RaceClass raceClass)
        {
            _eventClassesViewModel = eventClassesViewModel;
            _raceClass = raceClass;

            Initialize();
        }


        #region DragDrop

        /// <summary>
        /// Handles an in-event class dropped onto this available item. The dragged item becomes the
        /// parent's selected in-event class, and then the parent's argument-less removal runs. The
        /// assignment must come first so that removal runs after the selection has been set to the
        /// dragged item rather than to whatever was selected before the drop.
        /// </summary>
        public void DragDropEventRaceClassSelectionSettingRaceClassInEventViewModel(EventClassInEventViewModel sourceEventClassInEventViewModel)
        {
            _eventClassesViewModel.SelectedEventClassInEventViewModel = sourceEventClassInEventViewModel;
            _eventClassesViewModel.RemoveRaceClassInEventSelectedRaceClass();
        }

        #endregion DragDrop

        #region Add EventClass Methods

        /// <summary>
        /// Creates the event-level settings for this class in the event currently held in
        /// ScoringEngineGlobal.SelectedEvent, or returns the existing setting. That event is read
        /// at each data call, so it must be set before calling and must not change during the call.
        /// A null orderNumber means the class is appended after the event's current classes.
        /// </summary>
        public EventRaceClassSetting AddRaceClassToEvent(long? orderNumber = null)
        {
            // Raised before the first data access so that the waiting state covers every lookup
            // and insert below, including the early-return lookup.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {

            // Adding is idempotent per event and class. If a setting already exists, it is
            // returned unchanged and orderNumber is ignored, so no second setting, main setting or
            // split setting is created.
            EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _raceClass.LID);
            if (eventRaceClassSetting != null)
                return eventRaceClassSetting;


            // Without an explicit position, the class goes after the last one. For example, if the
            // event's highest order number is 3, the new setting gets 4. A number supplied by the
            // caller is passed through unchanged.
            if (orderNumber == null)
                orderNumber = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsMaxOrderNumber(ScoringEngineGlobal.SelectedEvent.LID) + 1;

            // The class's default setting is dereferenced right away, so the class must already
            // have one. Its LID is then used to fetch the default split settings, ordered by
            // sector number.
            RaceClassDefaultSetting raceClassDefaultSetting = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSettingByRaceClassLID(_raceClass.LID);
            List<RaceClassDefaultSplitSetting> raceClassDefaultSplitSettings = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSplitSettingsByRaceClassDefaultSettingLIDOrderBySectorNumber(raceClassDefaultSetting.LID);

            // These plan-level defaults come from PlanTypeHelper rather than from the class's
            // default setting. They fill the round-structure arguments of the create call below,
            // while the class defaults fill the timing, lap, flag, statistics, joker lane, pit
            // lane and speed arguments.
            LengthType planDefaultLengthType = PlanTypeHelper.GetDefaultLengthType();
            long planDefaultLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();
            // Used only in the fifth repeated group of the create call; every other group uses
            // planDefaultLengthSeconds instead.
            long planDefaultLastChanceQualifierLengthSeconds = PlanTypeHelper.GetDefaultLastChanceQualifierLengthSeconds();
            StartType planDefaultStartType = PlanTypeHelper.GetDefaultStartType();
            // Opens the group that follows the fifth, and it is the only place the main round
            // start type is used.
            StartType planDefaultMainRoundStartType = PlanTypeHelper.GetDefaultMainRoundStartType();
            RaceClassSortingType planDefaultRaceClassSortingType = PlanTypeHelper.GetDefaultRaceClassSortingType();
            SortingType planDefaultSortingType = PlanTypeHelper.GetDefaultSortingType();
            // Like the qualifier length above, this sorting default appears only in the fifth
            // group, where it takes the place of planDefaultSortingType.
            SortingType planDefaultLastChanceQualifierSortingType = PlanTypeHelper.GetDefaultLastChanceQualifierSortingType();
            MainType planDefaultMainType = PlanTypeHelper.GetDefaultMainType();
            // Passed near the end of the create call, directly after the fixed bracket values.
            long planDefaultBracketNumberOfDriversPerRace = PlanTypeHelper.GetDefaultBracketNumberOfDriversPerRace();

            // The arguments are positional and must stay in the parameter order of
            // CreateEventRaceClassSetting. After the event, class and order number comes a run of
            // values copied from the default setting. Next are four groups of the same shape, each
            // opening with the plan start type and using the plan length and sorting defaults. A
            // fifth group swaps in the last chance qualifier length and sorting, and a group
            // opening with the main round start type follows. The call ends with the main type,
            // fixed ladder, bump-up and bracket values, and more values copied from the default
            // setting.
            eventRaceClassSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSetting(ScoringEngineGlobal.SelectedEvent.LID,
                                                                                                _raceClass.LID,
                                                                                                orderNumber.Value,
                                                                                                raceClassDefaultSetting.CountdownAudioType,
                                                                                                raceClassDefaultSetting.CountdownTicks,
                                                                                                raceClassDefaultSetting.CountdownTickDelaySeconds,
                                                                                                raceClassDefaultSetting.IsStartDelayRandom,
                                                                                                raceClassDefaultSetting.StartDelayRandomFromSeconds,
                                                                                                raceClassDefaultSetting.StartDelayRandomToSeconds,
                                                                                                raceClassDefaultSetting.StartDelaySeconds,
                                                                                                raceClassDefaultSetting.LapMode,
                                                                                                raceClassDefaultSetting.MinimumLapTimeSeconds,
                                                                                                raceClassDefaultSetting.MaximumLapTimeSeconds,
                                                                                                raceClassDefaultSetting.HeadsUpFirstLapType,
                                                                                                raceClassDefaultSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds,
                                                                                                raceClassDefaultSetting.IsHeadsUpHoleShotTimeCalculated,
                                                                                                raceClassDefaultSetting.IsClockPausedUnderCaution,
                                                                                                raceClassDefaultSetting.IsPassingAllowedDuringYellowFlag,
                                                                                                raceClassDefaultSetting.IsPassingAllowedDuringRedFlag,
                                                                                                raceClassDefaultSetting.IsStaggeredStartFirstLapAllowedInStatistics,
                                                                                                raceClassDefaultSetting.IsHeadsUpFirstLapAllowedInStatistics,
                                                                                                raceClassDefaultSetting.IsCautionLapsAllowedInStatistics,
                                                                                                raceClassDefaultSetting.IsBrokenDetectionEnabled,
                                                                                                raceClassDefaultSetting.BrokenAfterMultiplier,
                                                                                                raceClassDefaultSetting.IsAutoCompleteEnabled,
                                                                                                raceClassDefaultSetting.IsAutoIsDidNotStart,
                                                                                                raceClassDefaultSetting.IsAutoIsDidNotFinish,
                                                                                                planDefaultStartType,
                                                                                                true,
                                                                                                true,
                                                                                                planDefaultLengthType,
                                                                                                10,
                                                                                                planDefaultLengthSeconds,
                                                                                                50,
                                                                                                false,
                                                                                                5,
                                                                                                false,
                                                                                                2,
                                                                                                true,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                false,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                planDefaultSortingType,
                                                                                                false,
                                                                                                planDefaultSortingType,
                                                                                                planDefaultStartType,
                                                                                                true,
                                                                                                true,
                                                                                                planDefaultLengthType,
                                                                                                10,
                                                                                                planDefaultLengthSeconds,
                                                                                                50,
                                                                                                false,
                                                                                                5,
                                                                                                false,
                                                                                                2,
                                                                                                true,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                false,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                planDefaultSortingType,
                                                                                                false,
                                                                                                planDefaultSortingType,
                                                                                                planDefaultStartType,
                                                                                                true,
                                                                                                false,
                                                                                                planDefaultLengthType,
                                                                                                10,
                                                                                                planDefaultLengthSeconds,
                                                                                                50,
                                                                                                false,
                                                                                                5,
                                                                                                false,
                                                                                                2,
                                                                                                true,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                false,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                planDefaultSortingType,
                                                                                                false,
                                                                                                planDefaultSortingType,
                                                                                                planDefaultStartType,
                                                                                                true,
                                                                                                false,
                                                                                                planDefaultLengthType,
                                                                                                10,
                                                                                                planDefaultLengthSeconds,
                                                                                                50,
                                                                                                false,
                                                                                                5,
                                                                                                false,
                                                                                                2,
                                                                                                true,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                false,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                planDefaultSortingType,
                                                                                                false,
                                                                                                planDefaultSortingType,
                                                                                                planDefaultStartType,
                                                                                                false,
                                                                                                false,
                                                                                                planDefaultLengthType,
                                                                                                5,
                                                                                                planDefaultLastChanceQualifierLengthSeconds,
                                                                                                50,
                                                                                                true,
                                                                                                5,
                                                                                                false,
                                                                                                2,
                                                                                                true,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                false,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                planDefaultLastChanceQualifierSortingType,
                                                                                                false,
                                                                                                planDefaultLastChanceQualifierSortingType,
                                                                                                planDefaultMainRoundStartType,
                                                                                                true,
                                                                                                false,
                                                                                                planDefaultLengthType,
                                                                                                false,
                                                                                                5,
                                                                                                false,
                                                                                                2,
                                                                                                true,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                false,
                                                                                                planDefaultRaceClassSortingType,
                                                                                                planDefaultSortingType,
                                                                                                false,
                                                                                                planDefaultSortingType,
                                                                                                planDefaultMainType,
                                                                                                MainLadderFinalSeedingOrder.SeedingOrderSlowestFirst,
                                                                                                1,
                                                                                                10,
                                                                                                planDefaultLengthSeconds,
                                                                                                50,
                                                                                                0,
                                                                                                BumpUpsType.AutomaticNoIntersections,
                                                                                                BracketType.BracketPointsPerLap,
                                                                                                4,
                                                                                                planDefaultBracketNumberOfDriversPerRace,
                                                                                                raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced,
                                                                                                raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds,
                                                                                                raceClassDefaultSetting.StaggeredStartCalloutAudioType,
                                                                                                raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds,
                                                                                                raceClassDefaultSetting.StaggeredFirstPassingAudioType,
                                                                                                raceClassDefaultSetting.SplitEnforcementType,
                                                                                                raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot,
                                                                                                raceClassDefaultSetting.IsJokerLaneCountedImmediately,
                                                                                                raceClassDefaultSetting.JokerLaneMaximumCountsPerLap,
                                                                                                raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds,
                                                                                                raceClassDefaultSetting.IsInvalidAfterJokerLane,
                                                                                                raceClassDefaultSetting.InvalidAfterJokerLaneCount,
                                                                                                raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap,
                                                                                                raceClassDefaultSetting.PitLaneMinimumTimeSeconds,
                                                                                                raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds,
                                                                                                raceClassDefaultSetting.IsSpeedTrapMaximumEnabled,
                                                                                                raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH,
                                                                                                raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled,
                                                                                                raceClassDefaultSetting.GPSSpeedDisqualifyKPH);

            // Reads the same plan default as planDefaultLengthSeconds above, and each of the three
            // main settings below gets this length.
            long MainPlanLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();

            // Creates three main settings for the new class, all with the same length, bump-up
            // type and other fixed values. The first passes the string "A" with a null number, and
            // the next two pass a null string with 1 and 2. Changing the count or these values
            // changes which main settings every newly added class starts with.
            ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID,
                                                                            1,
                                                                            "A",
                                                                            null,
                                                                            0,
                                                                            10,
                                                                            MainPlanLengthSeconds,
                                                                            50,
                                                                            0,
                                                                            BumpUpsType.AutomaticNoIntersections);
            ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID,
                                                                            1,
                                                                            null,
                                                                            1,
                                                                            0,
                                                                            10,
                                                                            MainPlanLengthSeconds,
                                                                            50,
                                                                            0,
                                                                            BumpUpsType.AutomaticNoIntersections);
            ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID,
                                                                            1,
                                                                            null,
                                                                            2,
                                                                            0,
                                                                            10,
                                                                            MainPlanLengthSeconds,
                                                                            50,
                                                                            0,
                                                                            BumpUpsType.AutomaticNoIntersections);

            // Copies each default split into an event-level split for the same sector, following
            // the sector order of the query. A class with no default splits gets none, and the
            // loop body never runs.
            foreach (RaceClassDefaultSplitSetting raceClassDefaultSplitSetting in raceClassDefaultSplitSettings)
            {
                ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(eventRaceClassSetting.LID,
                                                                                 raceClassDefaultSplitSetting.SectorNumber,
                                                                                 raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds,
                                                                                 raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds);
            }

            // Runs after all inserts so that the parent's reload sees the new setting together
            // with its main and split settings.
            _eventClassesViewModel.ReloadEventClassSelectionSettings();

            // The same kind of object comes back from both this path and the early return, so a
            // caller cannot tell from the result whether it was newly created.
            return eventRaceClassSetting;
            }
            finally
            {
                // Ends the waiting state started at the top of this method on every path.
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        #endregion Add EventClass Methods


        private void Initialize()
        {
            // Runs once from the constructor with the GlobalRaceClassID as stored on the race
            // class. Whatever comes back, null included, is kept for GlobalRaceClassName, so later
            // changes to the global class are not picked up by this instance.
            _globalRaceClass = ScoringEngineGlobal.DataManager.GetGlobalRaceClass(_raceClass.GlobalRaceClassID);
        }
    }
}
