/*
 * Wraps one EventTimeTableDetailedItem record for data binding. OrderNumber, DurationSeconds and
 * Notes write into that record and save it through ScoringEngineGlobal.DataManager whenever the
 * value actually changes. Selection and the race-class display values live only in this view model
 * and are never saved. A change to IsSelected calls back into the owning EventTimeTableViewModel
 * so it can recount the selected items. TypeDisplay, Duration and Round are worked out again
 * through DisplayHelper on every read.
 */
using System;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventTimeTableDetailedItemViewModel : ViewModelBase
    {

        #region Members

        /// <summary>
        /// Owning table view model; its RefreshSelectionCount is called each time IsSelected
        /// changes to a new value.
        /// </summary>
        private EventTimeTableViewModel _eventTimeTableViewModel;
        /// <summary>
        /// Wrapped record, read by most getters without a null check; only TypeDisplay returns an
        /// empty string when it is null.
        /// </summary>
        private EventTimeTableDetailedItem _eventTimeTableDetailedItem;

        /// <summary>
        /// Selection state held in memory only; Initialize sets it to false.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Race-class display values are filled in from outside this class and are never written to
        /// the record.
        /// </summary>
        private string _raceClassColor;
        private string _raceClassName;
        private string _raceInformation;

        #endregion Members

        #region Properties

        // LID (Read-only)
        public long LID
        {
            get { return _eventTimeTableDetailedItem.LID; }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Assigning the current value raises no notification and triggers no recount.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged(nameof(IsSelected));

                    // Runs after the notification, so the owner recounts with this item's new
                    // state already stored.
                    _eventTimeTableViewModel.RefreshSelectionCount();
                }
            }
        }

        public long OrderNumber
        {
            get { return _eventTimeTableDetailedItem.OrderNumber; }
            set
            {
                // The equality guard also skips the database write when the value is unchanged.
                if (_eventTimeTableDetailedItem.OrderNumber != value)
                {
                    _eventTimeTableDetailedItem.OrderNumber = value;
                    NotifyPropertyChanged(nameof(OrderNumber));

                    // Update Database
                    ScoringEngineGlobal.DataManager.UpdateEventTimeTableDetailedItem(_eventTimeTableDetailedItem);
                }
            }
        }

        public DateTime StartDateTime => _eventTimeTableDetailedItem.StartDateTime;
        public EventTimeTableItemType EventTimeTableItemType => _eventTimeTableDetailedItem.EventTimeTableItemType;

        public string TypeDisplay
        {
            get
            {
                if (_eventTimeTableDetailedItem == null) { return string.Empty; }

                return DisplayHelper.EventTimeTableItemTypeDisplay(_eventTimeTableDetailedItem.EventTimeTableItemType);
            }
        }

        public string Duration
        {
            get
            {
                // Built from DurationSeconds on every read; for example, 90 becomes a TimeSpan of
                // 1 minute 30 seconds before formatting.
                return DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_eventTimeTableDetailedItem.DurationSeconds), 0, false, true, 0);
            }
        }

        public long DurationSeconds
        {
            get { return _eventTimeTableDetailedItem.DurationSeconds; }
            set
            {
                if (_eventTimeTableDetailedItem.DurationSeconds != value)
                {
                    _eventTimeTableDetailedItem.DurationSeconds = value;
                    NotifyPropertyChanged(nameof(DurationSeconds));
                    // Duration is derived from DurationSeconds, so both bindings have to be told
                    // about the change.
                    NotifyPropertyChanged(nameof(Duration));

                    // Update Database
                    ScoringEngineGlobal.DataManager.UpdateEventTimeTableDetailedItem(_eventTimeTableDetailedItem);
                }
            }
        }

        // Round
        public string Round => DisplayHelper.RoundLetterTypeOrderNumberDisplay(_eventTimeTableDetailedItem.RoundType, _eventTimeTableDetailedItem.RoundTypeOrderNumber);
        public RoundType? RoundType => _eventTimeTableDetailedItem.RoundType;
        public long? RoundTypeOrderNumber => _eventTimeTableDetailedItem.RoundTypeOrderNumber;
        public long? RaceOrderNumber => _eventTimeTableDetailedItem.RaceOrderNumber;

        /// <summary>
        /// Starts as "Transparent" (set in Initialize) until the owner assigns a race-class colour.
        /// </summary>
        public string RaceClassColor
        {
            get { return _raceClassColor; }
            set
            {
                if (_raceClassColor != value)
                {
                    _raceClassColor = value;
                    NotifyPropertyChanged(nameof(RaceClassColor));
                }
            }
        }

        public string RaceClassName
        {
            get { return _raceClassName; }
            set
            {
                if (_raceClassName != value)
                {
                    _raceClassName = value;
                    NotifyPropertyChanged(nameof(RaceClassName));
                }
            }
        }

        public string RaceInformation
        {
            get { return _raceInformation; }
            set
            {
                if (_raceInformation != value)
                {
                    _raceInformation = value;
                    NotifyPropertyChanged(nameof(RaceInformation));
                }
            }
        }

        public string Notes
        {
            get { return _eventTimeTableDetailedItem.Notes; }
            set
            {
                // As with the other saved properties, an unchanged value causes no notification
                // and no save.
                if (_eventTimeTableDetailedItem.Notes != value)
                {
                    _eventTimeTableDetailedItem.Notes = value;
                    NotifyPropertyChanged(nameof(Notes));

                    // Update Database
                    ScoringEngineGlobal.DataManager.UpdateEventTimeTableDetailedItem(_eventTimeTableDetailedItem);
                }
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initialize runs after both references are stored, so the defaults apply to every new
        /// instance.
        /// </summary>
        public EventTimeTableDetailedItemViewModel(EventTimeTableViewModel eventTimeTableViewModel, EventTimeTableDetailedItem eventTimeTableDetailedItem)
        {
            _eventTimeTableViewModel = eventTimeTableViewModel;
            _eventTimeTableDetailedItem = eventTimeTableDetailedItem;

            Initialize();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Unlike the OrderNumber setter, this has no equality check and raises no PropertyChanged.
        /// The update goes through the caller's transactionDbContext, so several renumberings can
        /// share one context.
        /// </summary>
        public void SetOrderNumber(long orderNumber, ScoringEngineDbContext transactionDbContext)
        {
            _eventTimeTableDetailedItem.OrderNumber = orderNumber;

            // Update Database
            ScoringEngineGlobal.DataManager.UpdateEventTimeTableDetailedItem(_eventTimeTableDetailedItem, transactionDbContext);
        }

        /// <summary>
        /// Returns the wrapped record held in _eventTimeTableDetailedItem.
        /// </summary>
        public EventTimeTableDetailedItem GetEventTimeTableDetailedItem()
        {
            return _eventTimeTableDetailedItem;
        }

        /// <summary>
        /// Resets only the fields held in this view model; the wrapped record is left untouched.
        /// </summary>
        private void Initialize()
        {
            _isSelected = false;

            _raceClassColor = "Transparent";
            _raceClassName = string.Empty;
            _raceInformation = string.Empty;
        }

        #endregion Methods

    }
}
