/*
 * Holds the bindable state of the round-seeding view model: flags that show or hide option panels,
 * the seeding options themselves (source event or series, import file, inversion, driver limits,
 * super pole and LCQ insertion, tie-breaker rules), the preview's class selection with counts
 * derived from it, and the other options for car numbers, FPV frequencies and transponder rentals.
 * Each setter stores its value and raises NotifyPropertyChanged under the property's own name.
 * Setters for options that change the seeding result also call UpdateSeedingPreview. Choosing a
 * preview class reruns the visibility checks, the class filter and the race refresh. The
 * constructor stores the schedule view model before Initialize, Reload sets the round before Load,
 * and UpdateClassesSelectAllState recomputes the select-all flag and then reruns visibility,
 * preview and other-option updates.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class ScheduleSeedingViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Properties

        /// <summary>
        /// Completed event used as the seeding source. The change notice is raised only when the
        /// reference differs, but UpdateSeedingPreview sits outside that check. Assigning the same
        /// event again still reruns the preview, which a binding that re-pushes its current value
        /// will do.
        /// </summary>
        public TorteRex.ScoringEngine.Model.Event CompletedEventSelection
        { get { return _completedEventSelection; }
            set {
                // Reference comparison: a different Event instance for the same event still counts
                // as a change and raises the notice.
                if (_completedEventSelection != value) {
                    _completedEventSelection = value;
                    NotifyPropertyChanged("CompletedEventSelection");
                }
                // Runs on every assignment, unchanged or not, so it must tolerate repeated calls
                // with the same selection.
                UpdateSeedingPreview();
            }
            }

        /// <summary>
        /// Visibility flag only. It raises a notice but does not touch the preview, so toggling it
        /// never reruns seeding.
        /// </summary>
        public bool IsActiveSeriesSelectionVisible
        { get { return _isActiveSeriesSelectionVisible; }
            set
            {
                if (_isActiveSeriesSelectionVisible != value)
                {
                    _isActiveSeriesSelectionVisible = value;
                    NotifyPropertyChanged("IsActiveSeriesSelectionVisible");
                }
            }
        }

        /// <summary>
        /// Swapping in a new collection instance raises a notice. Adding to or removing from the
        /// same instance does not go through this setter and relies on the collection's own change
        /// events.
        /// </summary>
        public ObservableCollection<Series> ActiveSeriesSelections
        { get { return _activeSeriesSelections; }
            set {
                if (_activeSeriesSelections != value) {
                    _activeSeriesSelections = value;
                    NotifyPropertyChanged("ActiveSeriesSelections");
                }
            }
            }

        /// <summary>
        /// Series used as the seeding source. Like CompletedEventSelection, it reruns
        /// UpdateSeedingPreview even when the same series is assigned again, because that call is
        /// outside the change check.
        /// </summary>
        public TorteRex.ScoringEngine.Model.Series ActiveSeriesSelection
        { get { return _activeSeriesSelection; }
            set {
                if (_activeSeriesSelection != value) {
                    _activeSeriesSelection = value;
                    NotifyPropertyChanged("ActiveSeriesSelection");
                }
                UpdateSeedingPreview();
            }
            }

        public bool IsSeedingImportOptionsVisible
        { get { return _isSeedingImportOptionsVisible; }
            set
            {
                if (_isSeedingImportOptionsVisible != value)
                {
                    _isSeedingImportOptionsVisible = value;
                    NotifyPropertyChanged("IsSeedingImportOptionsVisible");
                }
            }
        }

        /// <summary>
        /// String comparison is by value, so setting the same path text again does nothing. A
        /// changed path, including a change to null or empty, reruns the preview.
        /// </summary>
        public string SeedingImportFilePath
        {
            get { return _seedingImportFilePath; }
            set {
                if (_seedingImportFilePath != value) {
                    _seedingImportFilePath = value;
                    NotifyPropertyChanged("SeedingImportFilePath");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Only shows or hides the main-order splitting choice. It stores no option value.
        /// </summary>
        public bool IsMainRaceOrderSplittingVisible
        { get { return _isMainRaceOrderSplittingVisible; }
            set
            {
                if (_isMainRaceOrderSplittingVisible != value)
                {
                    _isMainRaceOrderSplittingVisible = value;
                    NotifyPropertyChanged("IsMainRaceOrderSplittingVisible");
                }
            }
        }

        /// <summary>
        /// Stored and announced only. Unlike the driver-limit and super pole settings, a change
        /// here does not call UpdateSeedingPreview, so the preview keeps its current layout until
        /// something else reruns it.
        /// </summary>
        public MainOrderSplitting MainOrderSplitting
        {
            get { return _mainOrderSplitting; }
            set
            {
                if (_mainOrderSplitting != value)
                {
                    _mainOrderSplitting = value;
                    NotifyPropertyChanged("MainOrderSplitting");
                }
            }
        }

        /// <summary>
        /// Visibility of the inversion checkbox. The inversion itself is held by IsSeedingInverted.
        /// </summary>
        public bool IsSeedingInvertedVisible
        { get { return _isSeedingInvertedVisible; }
            set
            {
                if (_isSeedingInvertedVisible != value)
                {
                    _isSeedingInvertedVisible = value;
                    NotifyPropertyChanged("IsSeedingInvertedVisible");
                }
            }
        }

        /// <summary>
        /// Reverses the seeding order used by the preview. A change reruns UpdateSeedingPreview
        /// straight after the notice, so bound controls already show the new checkbox state when
        /// the preview is rebuilt.
        /// </summary>
        public bool IsSeedingInverted
        {
            get { return _isSeedingInverted; }
            set {
                if (_isSeedingInverted != value) {
                    _isSeedingInverted = value;
                    NotifyPropertyChanged("IsSeedingInverted");
                    UpdateSeedingPreview();
                }
            }
        }

        public bool IsHeatOrderingVisible
        { get { return _isHeatOrderingVisible; }
            set
            {
                if (_isHeatOrderingVisible != value)
                {
                    _isHeatOrderingVisible = value;
                    NotifyPropertyChanged("IsHeatOrderingVisible");
                }
            }
        }

        /// <summary>
        /// Stored and announced only. There is no preview update here, in the same way as
        /// MainOrderSplitting.
        /// </summary>
        public HeatOrderingType HeatOrderingType
        {
            get { return _heatOrderingType; }
            set
            {
                if (_heatOrderingType != value)
                {
                    _heatOrderingType = value;
                    NotifyPropertyChanged("HeatOrderingType");
                }
            }
        }

        /// <summary>
        /// The public name says "Heat" but the backing field is _isGroupingVisible. Renaming either
        /// one means keeping the other and the notified string "IsHeatGroupingVisible" in line with
        /// the binding.
        /// </summary>
        public bool IsHeatGroupingVisible
        { get { return _isGroupingVisible; }
            set
            {
                if (_isGroupingVisible != value)
                {
                    _isGroupingVisible = value;
                    NotifyPropertyChanged("IsHeatGroupingVisible");
                }
            }
        }

        /// <summary>
        /// Grouping mode. A change raises a notice but does not call UpdateSeedingPreview.
        /// </summary>
        public HeatGroupingType HeatGroupingType
        {
            get { return _heatGroupingType; }
            set
            {
                if (_heatGroupingType != value)
                {
                    _heatGroupingType = value;
                    NotifyPropertyChanged("HeatGroupingType");
                }
            }
        }

        /// <summary>
        /// Turns grouping on or off. Like HeatGroupingType and HeatGroupingCount, it does not rerun
        /// the preview when it changes.
        /// </summary>
        public bool IsUsingHeatGrouping
        { get { return _isUsingHeatGrouping; }
            set
            {
                if (_isUsingHeatGrouping != value)
                {
                    _isUsingHeatGrouping = value;
                    NotifyPropertyChanged("IsUsingHeatGrouping");
                }
            }
        }

        /// <summary>
        /// Plain int with no range check here. Zero or negative values are stored and announced as
        /// given.
        /// </summary>
        public int HeatGroupingCount
        { get { return _heatGroupingCount; }
            set
            {
                if (_heatGroupingCount != value)
                {
                    _heatGroupingCount = value;
                    NotifyPropertyChanged("HeatGroupingCount");
                }
            }
        }

        /// <summary>
        /// Shows or hides the driver-limit section. The limit flags and counts below keep their
        /// values while it is hidden.
        /// </summary>
        public bool IsDriverLimitVisible
        {
            get { return _isDriverLimitVisible; }
            set
            {
                if (_isDriverLimitVisible != value)
                {
                    _isDriverLimitVisible = value;
                    NotifyPropertyChanged("IsDriverLimitVisible");
                }
            }
        }

        /// <summary>
        /// When on, seeding starts from SeedStartingFromPosition. Both this flag and the position
        /// rerun the preview, so turning the flag off updates the preview even though the position
        /// keeps its old value.
        /// </summary>
        public bool IsSeedStartingPositionUsed
        {
            get { return _isSeedStartingPositionUsed; }
            set
            {
                if (_isSeedStartingPositionUsed != value)
                {
                    _isSeedStartingPositionUsed = value;
                    NotifyPropertyChanged("IsSeedStartingPositionUsed");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// No bounds check: zero, negative or a value beyond the driver count is stored unchanged.
        /// A change reruns the preview even while IsSeedStartingPositionUsed is false.
        /// </summary>
        public int SeedStartingFromPosition
        {
            get { return _seedStartingFromPosition; }
            set
            {
                if (_seedStartingFromPosition != value)
                {
                    _seedStartingFromPosition = value;
                    NotifyPropertyChanged("SeedStartingFromPosition");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// West-region limit switch. It reruns the preview on change, as does
        /// DriverWestRegionLimitCount, so either edit updates the preview at once.
        /// </summary>
        public bool IsDriverWestRegionLimitUsed
        { get { return _isDriverWestRegionLimitUsed; }
            set
            {
                if (_isDriverWestRegionLimitUsed != value)
                {
                    _isDriverWestRegionLimitUsed = value;
                    NotifyPropertyChanged("IsDriverWestRegionLimitUsed");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Count paired with IsDriverWestRegionLimitUsed. It is stored without validation and
        /// reruns the preview on every change, whether or not the flag is on.
        /// </summary>
        public int DriverWestRegionLimitCount
        {
            get { return _driverWestRegionLimitCount; }
            set
            {
                if (_driverWestRegionLimitCount != value)
                {
                    _driverWestRegionLimitCount = value;
                    NotifyPropertyChanged("DriverWestRegionLimitCount");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// East-region counterpart of IsDriverWestRegionLimitUsed, with the same
        /// change-then-preview order.
        /// </summary>
        public bool IsDriverEastRegionLimitUsed
        { get { return _isDriverEastRegionLimitUsed; }
            set
            {
                if (_isDriverEastRegionLimitUsed != value)
                {
                    _isDriverEastRegionLimitUsed = value;
                    NotifyPropertyChanged("IsDriverEastRegionLimitUsed");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Count paired with IsDriverEastRegionLimitUsed. It is not validated here and reruns the
        /// preview on each distinct value.
        /// </summary>
        public int DriverEastRegionLimitCount
        {
            get { return _driverEastRegionLimitCount; }
            set
            {
                if (_driverEastRegionLimitCount != value)
                {
                    _driverEastRegionLimitCount = value;
                    NotifyPropertyChanged("DriverEastRegionLimitCount");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// General driver limit switch. It reruns the preview like the region limits. This setter
        /// does not touch the region flags.
        /// </summary>
        public bool IsDriverLimitUsed
        {
            get { return _isDriverLimitUsed;  }
            set {
                if (_isDriverLimitUsed != value) {
                    _isDriverLimitUsed = value;
                    NotifyPropertyChanged("IsDriverLimitUsed");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// General limit count. Each distinct value reruns UpdateSeedingPreview, so typing a
        /// multi-digit number into a two-way binding can rerun it once per keystroke.
        /// </summary>
        public int DriverLimitCount
        {
            get { return _driverLimitCount; }
            set {
                if (_driverLimitCount != value) {
                    _driverLimitCount = value;
                    NotifyPropertyChanged("DriverLimitCount");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Shows or hides the super pole main-seeding option group. The settings underneath keep
        /// their values while it is hidden.
        /// </summary>
        public bool IsSuperPoleMainSeedingOptionsVisible
        { get { return _isSuperPoleMainSeedingOptionsVisible; }
            set
            {
                if (_isSuperPoleMainSeedingOptionsVisible != value)
                {
                    _isSuperPoleMainSeedingOptionsVisible = value;
                    NotifyPropertyChanged("IsSuperPoleMainSeedingOptionsVisible");
                }
            }
        }

        /// <summary>
        /// On change, the notice is raised first, then
        /// PresentRelevantSuperPoleMainSeedingTieBreakerRules gets the new type, then the preview
        /// reruns. The field already holds the new type during both calls, so they read a
        /// consistent state.
        /// </summary>
        public MainSeedingType SuperPoleMainSeedingType
        { get { return _superPoleMainSeedingType; }
            set {
                if (_superPoleMainSeedingType != value) {
                    _superPoleMainSeedingType = value;
                    NotifyPropertyChanged("SuperPoleMainSeedingType");
                    PresentRelevantSuperPoleMainSeedingTieBreakerRules(value);
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Tie-breaker for super pole main seeding. A change reruns the preview but does not call
        /// PresentRelevantSuperPoleMainSeedingTieBreakerRules, which only the seeding-type setter
        /// calls.
        /// </summary>
        public MainSeedingTieBreakerRule SuperPoleMainSeedingTieBreakerRule
        {
            get { return _superPoleMainSeedingTieBreakerRule; }
            set {
                if (_superPoleMainSeedingTieBreakerRule != value) {
                    _superPoleMainSeedingTieBreakerRule = value;
                    NotifyPropertyChanged("SuperPoleMainSeedingTieBreakerRule");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// This and the following super pole tie-breaker visibility flags only store and announce.
        /// None of them reruns the preview, because they control which choices are shown, not which
        /// rule is in effect.
        /// </summary>
        public bool IsEventSuperPoleMainQualPointsTieBreakersVisible
        { get { return _isEventSuperPoleMainQualPointsTieBreakersVisible; }
            set
            {
                if (_isEventSuperPoleMainQualPointsTieBreakersVisible != value)
                {
                    _isEventSuperPoleMainQualPointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventSuperPoleMainQualPointsTieBreakersVisible");
                }
            }
        }

        public bool IsEventSuperPoleMainCombinedTimeTieBreakersVisible
        { get { return _isEventSuperPoleMainCombinedTimeTieBreakersVisible; }
            set
            {
                if (_isEventSuperPoleMainCombinedTimeTieBreakersVisible != value)
                {
                    _isEventSuperPoleMainCombinedTimeTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventSuperPoleMainCombinedTimeTieBreakersVisible");
                }
            }
        }

        public bool IsEventSuperPoleRacePointsTieBreakersVisible
        { get { return _isEventSuperPoleRacePointsTieBreakersVisible; }
            set
            {
                if (_isEventSuperPoleRacePointsTieBreakersVisible != value)
                {
                    _isEventSuperPoleRacePointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventSuperPoleRacePointsTieBreakersVisible");
                }
            }
        }

        public bool IsEventSuperPoleRacePointsPillNumberTieBreakerVisible
        { get { return _isEventSuperPoleRacePointsPillNumberTieBreakerVisible; }
            set
            {
                if (_isEventSuperPoleRacePointsPillNumberTieBreakerVisible != value)
                {
                    _isEventSuperPoleRacePointsPillNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventSuperPoleRacePointsPillNumberTieBreakerVisible");
                }
            }
        }

        public bool IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible
        { get { return _isEventSuperPoleRacePointsHeatNumberTieBreakerVisible; }
            set
            {
                if (_isEventSuperPoleRacePointsHeatNumberTieBreakerVisible != value)
                {
                    _isEventSuperPoleRacePointsHeatNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible");
                }
            }
        }

        public bool IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible
        { get { return _isEventSuperPoleRacePointsFastestHeatTieBreakerVisible; }
            set
            {
                if (_isEventSuperPoleRacePointsFastestHeatTieBreakerVisible != value)
                {
                    _isEventSuperPoleRacePointsFastestHeatTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible");
                }
            }
        }

        public bool IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible
        { get { return _isEventSuperPoleOnlineRegistrationDateTieBreakersVisible; }
            set
            {
                if (_isEventSuperPoleOnlineRegistrationDateTieBreakersVisible != value)
                {
                    _isEventSuperPoleOnlineRegistrationDateTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible");
                }
            }
        }

        /// <summary>
        /// Turns insertion of super pole results into the seeding on or off. Both this flag and the
        /// two numbers below rerun the preview on change.
        /// </summary>
        public bool IsSeedSuperPoleResultsUsed
        {
            get { return _isSeedSuperPoleResultsUsed; }
            set {
                if (_isSeedSuperPoleResultsUsed != value) {
                    _isSeedSuperPoleResultsUsed = value;
                    NotifyPropertyChanged("IsSeedSuperPoleResultsUsed");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Number of top super pole finishers to take. It is not checked against
        /// InsertSuperPoleResultsAtPosition or the field size, so any int is stored and passed on
        /// through the preview update.
        /// </summary>
        public int TopSuperPolePositionsCount
        {
            get { return _topSuperPolePositionsCount; }
            set
            {
                if (_topSuperPolePositionsCount != value)
                {
                    _topSuperPolePositionsCount = value;
                    NotifyPropertyChanged("TopSuperPolePositionsCount");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Position at which the super pole block is placed in the seeding. No range check happens
        /// here, and the value reruns the preview even while IsSeedSuperPoleResultsUsed is false.
        /// </summary>
        public int InsertSuperPoleResultsAtPosition
        {
            get { return _insertSuperPoleResultsAtPosition; }
            set
            {
                if (_insertSuperPoleResultsAtPosition != value)
                {
                    _insertSuperPoleResultsAtPosition = value;
                    NotifyPropertyChanged("InsertSuperPoleResultsAtPosition");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// LCQ counterpart of IsSuperPoleMainSeedingOptionsVisible. It is visibility only.
        /// </summary>
        public bool IsLastChanceQualifierMainSeedingOptionsVisible
        { get { return _isLastChanceQualifierMainSeedingOptionsVisible; }
            set
            {
                if (_isLastChanceQualifierMainSeedingOptionsVisible != value)
                {
                    _isLastChanceQualifierMainSeedingOptionsVisible = value;
                    NotifyPropertyChanged("IsLastChanceQualifierMainSeedingOptionsVisible");
                }
            }
        }

        /// <summary>
        /// Same sequence as SuperPoleMainSeedingType: notice, then
        /// PresentRelevantLastChanceQualifierMainSeedingTieBreakerRules with the new value, then
        /// the preview. The field is updated before both calls.
        /// </summary>
        public MainSeedingType LastChanceQualifierMainSeedingType
        { get { return _lastChanceQualifierMainSeedingType; }
            set {
                if (_lastChanceQualifierMainSeedingType != value) {
                    _lastChanceQualifierMainSeedingType = value;
                    NotifyPropertyChanged("LastChanceQualifierMainSeedingType");
                    PresentRelevantLastChanceQualifierMainSeedingTieBreakerRules(value);
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// LCQ tie-breaker rule. A change reruns the preview only and does not call the
        /// present-rules method.
        /// </summary>
        public MainSeedingTieBreakerRule LastChanceQualifierMainSeedingTieBreakerRule
        {
            get { return _lastChanceQualifierMainSeedingTieBreakerRule; }
            set {
                if (_lastChanceQualifierMainSeedingTieBreakerRule != value) {
                    _lastChanceQualifierMainSeedingTieBreakerRule = value;
                    NotifyPropertyChanged("LastChanceQualifierMainSeedingTieBreakerRule");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// This and the following LCQ tie-breaker visibility flags only notify. They never reach
        /// UpdateSeedingPreview.
        /// </summary>
        public bool IsEventLastChanceQualifierMainQualPointsTieBreakersVisible
        { get { return _isEventLastChanceQualifierMainQualPointsTieBreakersVisible; }
            set
            {
                if (_isEventLastChanceQualifierMainQualPointsTieBreakersVisible != value)
                {
                    _isEventLastChanceQualifierMainQualPointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventLastChanceQualifierMainQualPointsTieBreakersVisible");
                }
            }
        }

        public bool IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible
        { get { return _isEventLastChanceQualifierMainCombinedTimeTieBreakersVisible; }
            set
            {
                if (_isEventLastChanceQualifierMainCombinedTimeTieBreakersVisible != value)
                {
                    _isEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible");
                }
            }
        }

        public bool IsEventLastChanceQualifierRacePointsTieBreakersVisible
        { get { return _isEventLastChanceQualifierRacePointsTieBreakersVisible; }
            set
            {
                if (_isEventLastChanceQualifierRacePointsTieBreakersVisible != value)
                {
                    _isEventLastChanceQualifierRacePointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventLastChanceQualifierRacePointsTieBreakersVisible");
                }
            }
        }

        public bool IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible
        { get { return _isEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible; }
            set
            {
                if (_isEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible != value)
                {
                    _isEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible");
                }
            }
        }

        public bool IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible
        {
            get { return _isEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible; }
            set
            {
                if (_isEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible != value)
                {
                    _isEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible");
                }
            }
        }

        public bool IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible
        { get { return _isEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible; }
            set
            {
                if (_isEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible != value)
                {
                    _isEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible");
                }
            }
        }

        public bool IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible
        { get { return _isEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible; }
            set
            {
                if (_isEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible != value)
                {
                    _isEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible");
                }
            }
        }

        /// <summary>
        /// Turns insertion of LCQ results on or off. It follows the same change-then-preview
        /// pattern as IsSeedSuperPoleResultsUsed.
        /// </summary>
        public bool IsSeedLCQResultsUsed
        {
            get { return _isSeedLCQResultsUsed; }
            set {
                if (_isSeedLCQResultsUsed != value) {
                    _isSeedLCQResultsUsed = value;
                    NotifyPropertyChanged("IsSeedLCQResultsUsed");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Number of top LCQ finishers to insert. Any int is accepted, and each change reruns the
        /// preview.
        /// </summary>
        public int TopLCQPositionsCount
        {
            get { return _topLCQPositionsCount; }
            set
            {
                if (_topLCQPositionsCount != value)
                {
                    _topLCQPositionsCount = value;
                    NotifyPropertyChanged("TopLCQPositionsCount");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Position at which the LCQ block goes. It is unvalidated here and reruns the preview on
        /// change, even while IsSeedLCQResultsUsed is false.
        /// </summary>
        public int InsertLCQResultsAtPosition
        {
            get { return _insertLCQResultsAtPosition; }
            set
            {
                if (_insertLCQResultsAtPosition != value)
                {
                    _insertLCQResultsAtPosition = value;
                    NotifyPropertyChanged("InsertLCQResultsAtPosition");
                    UpdateSeedingPreview();
                }
            }
        }

        /// <summary>
        /// Shows or hides the preview area only. Hiding it does not stop UpdateSeedingPreview from
        /// running on option changes.
        /// </summary>
        public bool IsSeedingPreviewVisible
        { get { return _isSeedingPreviewVisible;}
            set {
                if (_isSeedingPreviewVisible != value) {
                    _isSeedingPreviewVisible = value;
                    NotifyPropertyChanged("IsSeedingPreviewVisible");
                }
            }
        }

        /// <summary>
        /// A new collection instance raises the notice. IsFirstRaceClassSelected and
        /// IsLastRaceClassSelected read this collection but are not re-announced here, so their
        /// bindings refresh only when the selected class is set again.
        /// </summary>
        public ObservableCollection<SeedingRaceClassViewModel> PreviewSeedingRaceClassViewModels
        {
            get { return _previewSeedingRaceClassViewModels; }
            set {
                if (_previewSeedingRaceClassViewModels != value) {
                    _previewSeedingRaceClassViewModels = value;
                    NotifyPropertyChanged("PreviewSeedingRaceClassViewModels");
                }
            }
        }

        /// <summary>
        /// Current class in the preview.
        /// </summary>
        public SeedingRaceClassViewModel SelectedPreviewSeedingRaceClassViewModel
        {
            get { return _selectedPreviewSeedingRaceClassViewModel; }
            set {
                if (_selectedPreviewSeedingRaceClassViewModel != value) {
                    _selectedPreviewSeedingRaceClassViewModel = value;
                    // IsFirstRaceClassSelected and IsLastRaceClassSelected have no backing fields
                    // and are computed from this selection, so their names are announced here for
                    // bound controls to re-read them.
                    NotifyPropertyChanged("SelectedPreviewSeedingRaceClassViewModel");
                    NotifyPropertyChanged("IsFirstRaceClassSelected");
                    NotifyPropertyChanged("IsLastRaceClassSelected");
                }

                // This line and the three calls after it sit outside the change check and run on
                // every assignment, including reassigning the same class. Visibility is recomputed
                // before ApplyRaceClassFilterToPreview and RefreshSeedingRaceViewModels, so the
                // two flags are already current when the filtered preview is rebuilt.
                IsDriversPerRaceVisible = DetermineIfDriverPerRaceDisplayIsVisible();
                IsDriversAllowedIntoRoundVisible = DetermineIfDriversAllowedIntoRoundIsVisible();

                ApplyRaceClassFilterToPreview();
                RefreshSeedingRaceViewModels();
            }
        }

        /// <summary>
        /// True when the list is null or empty, or when the selection is the same reference as item
        /// 0. With three classes and the first selected, this is true and IsLastRaceClassSelected
        /// is false. A selection that is not in the list gives false.
        /// </summary>
        public bool IsFirstRaceClassSelected
        {
            get {
                if (_previewSeedingRaceClassViewModels == null) { return true; }
                if (_previewSeedingRaceClassViewModels.Count == 0) { return true; }
                if (_selectedPreviewSeedingRaceClassViewModel == _previewSeedingRaceClassViewModels[0]) { return true; }
                return false;
            }
        }

        /// <summary>
        /// Mirror of IsFirstRaceClassSelected for the last item. With one class in the list and
        /// that class selected, both properties are true. With three classes and index 2 selected,
        /// this is true and IsFirstRaceClassSelected is false.
        /// </summary>
        public bool IsLastRaceClassSelected
        {
            get {
                if (_previewSeedingRaceClassViewModels == null) { return true; }
                if (_previewSeedingRaceClassViewModels.Count == 0) { return true; }
                if (_selectedPreviewSeedingRaceClassViewModel == _previewSeedingRaceClassViewModels[(_previewSeedingRaceClassViewModels.Count) - 1]) { return true; }
                return false;
            }
        }

        /// <summary>
        /// Set from DetermineIfDriverPerRaceDisplayIsVisible each time a preview class is assigned,
        /// rather than directly by a view.
        /// </summary>
        public bool IsDriversPerRaceVisible
        { get { return _isDriversPerRaceVisible; }
            set
            {
                if (_isDriversPerRaceVisible != value)
                {
                    _isDriversPerRaceVisible = value;
                    NotifyPropertyChanged("IsDriversPerRaceVisible");
                }
            }
        }

        /// <summary>
        /// Set from DetermineIfDriversAllowedIntoRoundIsVisible on each preview class assignment.
        /// </summary>
        public bool IsDriversAllowedIntoRoundVisible
        { get { return _isDriversAllowedIntoRoundVisible; }
            set
            {
                if (_isDriversAllowedIntoRoundVisible != value)
                {
                    _isDriversAllowedIntoRoundVisible = value;
                    NotifyPropertyChanged("IsDriversAllowedIntoRoundVisible");
                }
            }
        }

        /// <summary>
        /// Public name is IsDriversPerRaceEnabled while the backing field is
        /// _isDriverPerRaceEnabled. The notified string must match the public name.
        /// </summary>
        public bool IsDriversPerRaceEnabled
        { get { return _isDriverPerRaceEnabled; }
            set
            {
                if (_isDriverPerRaceEnabled != value) {
                    _isDriverPerRaceEnabled = value;
                    NotifyPropertyChanged("IsDriversPerRaceEnabled");
                }
            }
        }

        /// <summary>
        /// Sum of DriversInRace over the races shown for the selected class. Races of 8, 8 and 7
        /// give 23. A null collection gives 0, and an empty one also gives 0 through Sum. It has no
        /// backing field, so bindings see a new value only when a notice for this name is raised.
        /// </summary>
        public long DriversInRaces
        {
            get {
                if (SeedingRaceViewModelsForRaceClass != null) {
                    return SeedingRaceViewModelsForRaceClass.Sum(x => x.DriversInRace);
                }
                return 0;
            }
        }

        /// <summary>
        /// Capacity of the selected class's first bracket round: initial races times drivers per
        /// race. With 4 races of 8 drivers it returns 32. It returns 0 when no class is selected or
        /// the class has no EventRaceClassSetting.
        /// </summary>
        public long DriversAllowedIntoRound
        {
            get {
                if (SelectedPreviewSeedingRaceClassViewModel == null) { return 0; }
                if (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting == null) { return 0; }
                return SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting.BracketNumberOfInitialRaces * SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting.BracketNumberOfDriversPerRace;
            }
        }

        /// <summary>
        /// Colour string for the view. It is "Red" whenever the drivers placed in races differ from
        /// the registered total in either direction. For example, 23 placed against 24 registered
        /// gives "Red", and 24 against 24 gives "Black". Both sides are recomputed on each read.
        /// </summary>
        public string DriversInRacesColor
        {
            get {
                if (DriversInRaces != TotalRegisteredDrivers) {
                    return "Red";
                }
                return "Black";
            }
        }

        /// <summary>
        /// Count of the class-filtered seeding entries, or 0 when that collection is null. The
        /// practice/qualifying branch and the racing branch return the same expression, so the
        /// result does not depend on _roundType as written.
        /// </summary>
        public long TotalRegisteredDrivers
        {
            get {
                // Qualifying
                if (_roundType == RoundType.Practice || _roundType == RoundType.PracticeWith20CondensedByYearsExperience || _roundType == RoundType.Qualifying) {
                    if (EventSeedingViewModelsRaceClassFiltered != null) {
                        return EventSeedingViewModelsRaceClassFiltered.Count;
                    }
                    return 0;
                }
                
                // Racing
                if (EventSeedingViewModelsRaceClassFiltered != null) {
                    return EventSeedingViewModelsRaceClassFiltered.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Races for the selected class only. TotalRacesAllClasses gives the count across every
        /// class.
        /// </summary>
        public long TotalRaces
        {
            get {
                if (SeedingRaceViewModelsForRaceClass != null) {
                    return SeedingRaceViewModelsForRaceClass.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Reads the _seedingRaceViewModels field directly rather than the class-filtered
        /// collection, so it is not affected by the preview's class selection. It returns 0 when
        /// the field is null.
        /// </summary>
        public long TotalRacesAllClasses
        {
            get {
                if (_seedingRaceViewModels != null) {
                    return _seedingRaceViewModels.Count;
                }
                return 0;
            }
        }

        public ObservableCollection<SeedingRaceViewModel> SeedingRaceViewModelsForRaceClass
        {
            get { return _seedingRaceViewModelsForRaceClass; }
            set {
                if (_seedingRaceViewModelsForRaceClass != value) {
                    _seedingRaceViewModelsForRaceClass = value;
                    NotifyPropertyChanged("SeedingRaceViewModelsForRaceClass");
                }
            }
        }

        /// <summary>
        /// Read-only from outside. Callers get the List reference itself and can change its
        /// contents without any change notice being raised.
        /// </summary>
        public List<EventSeedingViewModel> EventSeedingViewModels
        {
            get { return _eventSeedingViewModels; }
        }

        /// <summary>
        /// Entries left after filtering to one class. Both TotalRegisteredDrivers and
        /// DriversInRacesColor depend on it.
        /// </summary>
        public ObservableCollection<EventSeedingViewModel> EventSeedingViewModelsRaceClassFiltered
        {
            get { return _eventSeedingViewModelsRaceClassFiltered; }
            set {
                if (_eventSeedingViewModelsRaceClassFiltered != value) {
                    _eventSeedingViewModelsRaceClassFiltered = value;
                    NotifyPropertyChanged("EventSeedingViewModelsRaceClassFiltered");
                }
            }
        }

        public EventSeedingViewModel EventSeedingViewModelsRaceClassFilteredSelected
        {
            get { return _eventSeedingViewModelsRaceClassFilteredSelected; }
            set {
                if (_eventSeedingViewModelsRaceClassFilteredSelected != value) {
                    _eventSeedingViewModelsRaceClassFilteredSelected = value;
                    NotifyPropertyChanged("EventSeedingViewModelsRaceClassFilteredSelected");
                }
            }
        }

        public bool IsOtherOptionsVisible
        {
            get { return _isOtherOptionsVisible; }
            set
            {
                if (_isOtherOptionsVisible != value)
                {
                    _isOtherOptionsVisible = value;
                    NotifyPropertyChanged("IsOtherOptionsVisible");
                }
            }
        }

        /// <summary>
        /// Visible only when an event is selected and its IsUsingPermanentCarNumbers is false. With
        /// no selected event the null-conditional yields null, null == false evaluates to false,
        /// and the option is hidden.
        /// </summary>
        public bool IsKeepSameCarNumbersVisible
        {
            get {
                if (ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers == false) {
                    return true;
                }
                return false;
            }
        }

        public bool KeepSameCarNumbers
        {
            get { return _keepSameCarNumbers; }
            set {
                if (_keepSameCarNumbers != value) {
                    _keepSameCarNumbers = value;
                    NotifyPropertyChanged("KeepSameCarNumbers");
                }
            }
        }

        /// <summary>
        /// Depends on the global software edition alone, not on the selected event. Only the
        /// GrandNational edition shows the option.
        /// </summary>
        public bool IsKeepSameFPVFrequenciesVisible
        {
            get {
                if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.GrandNational) {
                    return true;
                }
                return false;
            }
        }

        public bool KeepSameFPVFrequencies
        {
            get { return _keepSameFPVFrequencies; }
            set {
                if (_keepSameFPVFrequencies != value) {
                    _keepSameFPVFrequencies = value;
                    NotifyPropertyChanged("KeepSameFPVFrequencies");
                }
            }
        }

        /// <summary>
        /// With no selected event, the null-conditional comparison is false, so the result falls
        /// through to PlanTypeHelper. Only the must-be-used distribution type forces the option off
        /// ahead of that check.
        /// </summary>
        public bool IsTransponderRentalsVisible
        {
            get {
                // If the event IsTransponderRentalDistributionTypeMustBeUsed then don't show option to distribute
                if (ScoringEngineGlobal.SelectedEvent?.TransponderRentalDistributionType == TransponderRentalDistributionType.IsTransponderRentalDistributionTypeMustBeUsed) {
                    return false;
                }

                return PlanTypeHelper.IsTransponderRentalRoundAssignmentsAllowed();
            }
        }

        /// <summary>
        /// Stored and announced only. Neither this flag nor AssignTransponderRentalsType calls
        /// UpdateSeedingPreview.
        /// </summary>
        public bool AssignTransponderRentals
        {
            get { return _assignTransponderRentals; }
            set {
                if (_assignTransponderRentals != value) {
                    _assignTransponderRentals = value;
                    NotifyPropertyChanged("AssignTransponderRentals");
                }
            }
        }

        public AssignTransponderRentalsType AssignTransponderRentalsType
        {
            get { return _assignTransponderRentalsType; }
            set {
                if (_assignTransponderRentalsType != value) {
                    _assignTransponderRentalsType = value;
                    NotifyPropertyChanged("AssignTransponderRentalsType");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The schedule view model is stored before Initialize runs, so it is already set for
        /// anything Initialize does.
        /// </summary>
        public ScheduleSeedingViewModel(ScheduleViewModel scheduleViewModel)
        {
            _scheduleViewModel = scheduleViewModel;
            Initialize();                                    
        }

        #endregion

        #region Methods Public
        
        /// <summary>
        /// True when at least one seeding class view model is available for the round. The helper's
        /// list is built on each call, so repeated checks redo that work.
        /// </summary>
        public bool IsRoundSeedingAvailable(Round round)
        {
            if (GetAvailableSeedingRaceClassViewModelsForRound(round).Count > 0)
            {
                return true;
            }
            return false;
        }

        public void Reload(Round selectedRound)
        {
            SelectedRound = selectedRound; // Qualifying/ seeding always seeds a round, so lets be sure the correct round is being seeded (not active round)
            // Runs after SelectedRound is assigned, so loading works on the round passed in.
            Load();
        }

        /// <summary>
        /// Recomputes the select-all checkbox from the class list. Null or empty gives false, any
        /// unselected class gives false, and otherwise it is true. With three classes and two
        /// selected, the result is false.
        /// </summary>
        public void UpdateClassesSelectAllState()
        {
            if (_seedingRaceClassViewModels == null || _seedingRaceClassViewModels.Count == 0) {
                // Writes the field rather than a property setter, so the notice below is raised
                // unconditionally, even when the value is unchanged.
                _isClassesSelectAllChecked = false;
            } else if (_seedingRaceClassViewModels.Any(x => x.IsSelected == false)) {
                _isClassesSelectAllChecked = false;
            } else {
                _isClassesSelectAllChecked = true;
            }

            NotifyPropertyChanged("IsClassesSelectAllChecked");
            // Order used here: option visibility is updated first, then the preview, then the
            // other-options visibility. The preview rerun therefore happens after the option
            // panels match the new class selection.
            UpdateSeedingOptionsVisibility();
            UpdateSeedingPreview();
            UpdateOtherOptionsVisibility();
        }

        #endregion
    }
}
