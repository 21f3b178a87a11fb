/*
 * Holds the bindable state of a race screen: drag lane timing lines, the CalraTia start settings,
 * a race browser, an entry flyout and a lap split view. The segment names and several flags are
 * computed on every read from ScoringEngineGlobal or from the current race selection, so the UI
 * shows a new value only after a PropertyChanged is raised for that property. Stored settings
 * share one setter pattern: compare with the backing field, assign, notify, and only then run any
 * follow-up. Because of that order, each follow-up reads the new value. The follow-ups call the
 * SetUpdated start methods, broadcast race data, refresh the flyout view, reload the race browser,
 * or re-notify the lap lists on each live entry.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using Microsoft.Web.WebView2.Wpf;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// RaceViewModel Class
    /// </summary>
    public partial class RaceViewModel :
        ViewModelSuspendableBase,
        IScoringEngineViewModel,
        IScoringEnginePersistentViewModel,
        IDataErrorInfo
    {

        #region Public Properties

        #region Public Read-only Properties

        /// <summary>
        /// Display name for the track decoder segment numbered 2. It is looked up again on every
        /// get, so renaming segments in ScoringEngineGlobal reaches bindings only after a
        /// notification for this property.
        /// </summary>
        public string Segment2Name
        {
            get
            {
                // If several segments share Number 2, FirstOrDefault returns the first one in the
                // collection's order. If none has that number, the result is null.
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 2)
                    .FirstOrDefault();
                // The fallback covers both a missing segment and a segment whose Name is null. For
                // example, with no segment 2 the getter returns "Segment 2". An empty-string Name
                // is not null, so it is returned as is.
                return trackDecoderSegment?.Name ?? "Segment 2";
            }
        }

        /// <summary>
        /// Same lookup as Segment2Name with Number 3. These getters differ only in the number and
        /// the fallback text, so any change to the lookup rule must be repeated in each of them.
        /// </summary>
        public string Segment3Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 3)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 3";
            }
        }

        public string Segment4Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 4)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 4";
            }
        }

        public string Segment5Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 5)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 5";
            }
        }

        public string Segment6Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 6)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 6";
            }
        }

        public string Segment7Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 7)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 7";
            }
        }

        public string Segment8Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 8)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 8";
            }
        }

        public string Segment9Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 9)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 9";
            }
        }

        /// <summary>
        /// Same lookup with Number 10. The fallback text always names the same number as the
        /// lookup, so the label stays correct when no segment is configured.
        /// </summary>
        public string Segment10Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 10)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 10";
            }
        }

        public string Segment11Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 11)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 11";
            }
        }

        public string Segment12Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 12)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 12";
            }
        }

        public string Segment13Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 13)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 13";
            }
        }

        public string Segment14Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 14)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 14";
            }
        }

        public string Segment15Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 15)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 15";
            }
        }

        public string Segment16Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 16)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 16";
            }
        }

        public string Segment17Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 17)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 17";
            }
        }

        public string Segment18Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 18)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 18";
            }
        }

        public string Segment19Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 19)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 19";
            }
        }

        /// <summary>
        /// Same lookup with Number 20. A segment numbered above 20 has no property in this group.
        /// </summary>
        public string Segment20Name
        {
            get
            {
                TrackDecoderSegment? trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments
                    .Where(x => x.Number == 20)
                    .FirstOrDefault();
                return trackDecoderSegment?.Name ?? "Segment 20";
            }
        }

        /// <summary>
        /// True only when the current primary decoder implements ICalraTia. It is
        /// false when there is no primary decoder, because the "is" check fails on null. The value
        /// is computed on each get, so switching decoders needs a notification for this property
        /// before bindings refresh.
        /// </summary>
        public bool IsCalraTiaPrimary
        {
            get
            {
                return ScoringEngineGlobal.DecoderManager.GetPrimaryDecoder() is ICalraTia;
            }
        }

        #endregion

        #region Public Read-write Properties

        /// <summary>
        /// Each left-lane timing line has an Enabled flag and a Connected flag, stored separately,
        /// and nothing here ties one to the other. A line can be connected but disabled, or the
        /// reverse. The start and finish lines here have only a Connected flag.
        /// </summary>
        public bool IsLeftLaneStagingLineEnabled
        {
            get { return _isLeftLaneStagingLineEnabled; }
            set
            {
                // The equality guard means a source that keeps writing the same state, such as
                // repeated status updates, raises no PropertyChanged and causes no binding
                // refresh.
                if (_isLeftLaneStagingLineEnabled != value)
                {
                    _isLeftLaneStagingLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneStagingLineEnabled));
                }
            }
        }

        /// <summary>
        /// Connection state of the left staging line, kept apart from IsLeftLaneStagingLineEnabled
        /// so a view can show the two independently.
        /// </summary>
        public bool IsLeftLaneStagingLineConnected
        {
            get { return _isLeftLaneStagingLineConnected; }
            set
            {
                if (_isLeftLaneStagingLineConnected != value)
                {
                    _isLeftLaneStagingLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneStagingLineConnected));
                }
            }
        }

        public bool IsLeftLaneStartLineConnected
        {
            get { return _isLeftLaneStartLineConnected; }
            set
            {
                if (_isLeftLaneStartLineConnected != value)
                {
                    _isLeftLaneStartLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneStartLineConnected));
                }
            }
        }

        public bool IsLeftLaneSixtyFootLineEnabled
        {
            get { return _isLeftLaneSixtyFootLineEnabled; }
            set
            {
                if (_isLeftLaneSixtyFootLineEnabled != value)
                {
                    _isLeftLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSixtyFootLineEnabled));
                }
            }
        }

        public bool IsLeftLaneSixtyFootLineConnected
        {
            get { return _isLeftLaneSixtyFootLineConnected; }
            set
            {
                if (_isLeftLaneSixtyFootLineConnected != value)
                {
                    _isLeftLaneSixtyFootLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSixtyFootLineConnected));
                }
            }
        }

        public bool IsLeftLaneMidLineEnabled
        {
            get { return _isLeftLaneMidLineEnabled; }
            set
            {
                if (_isLeftLaneMidLineEnabled != value)
                {
                    _isLeftLaneMidLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneMidLineEnabled));
                }
            }
        }

        public bool IsLeftLaneMidLineConnected
        {
            get { return _isLeftLaneMidLineConnected; }
            set
            {
                if (_isLeftLaneMidLineConnected != value)
                {
                    _isLeftLaneMidLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneMidLineConnected));
                }
            }
        }

        public bool IsLeftLaneSpeedTrapLineEnabled
        {
            get { return _isLeftLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isLeftLaneSpeedTrapLineEnabled != value)
                {
                    _isLeftLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSpeedTrapLineEnabled));
                }
            }
        }

        public bool IsLeftLaneSpeedTrapLineConnected
        {
            get { return _isLeftLaneSpeedTrapLineConnected; }
            set
            {
                if (_isLeftLaneSpeedTrapLineConnected != value)
                {
                    _isLeftLaneSpeedTrapLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSpeedTrapLineConnected));
                }
            }
        }

        /// <summary>
        /// Connection state of the left finish line. There is no matching Enabled flag for this
        /// line in this group.
        /// </summary>
        public bool IsLeftLaneFinishLineConnected
        {
            get { return _isLeftLaneFinishLineConnected; }
            set
            {
                if (_isLeftLaneFinishLineConnected != value)
                {
                    _isLeftLaneFinishLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneFinishLineConnected));
                }
            }
        }

        /// <summary>
        /// Right-lane flags mirror the left-lane set one for one. Each pair is independent, so
        /// setting a left flag never changes its right counterpart.
        /// </summary>
        public bool IsRightLaneStagingLineEnabled
        {
            get { return _isRightLaneStagingLineEnabled; }
            set
            {
                if (_isRightLaneStagingLineEnabled != value)
                {
                    _isRightLaneStagingLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneStagingLineEnabled));
                }
            }
        }

        public bool IsRightLaneStagingLineConnected
        {
            get { return _isRightLaneStagingLineConnected; }
            set
            {
                if (_isRightLaneStagingLineConnected != value)
                {
                    _isRightLaneStagingLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneStagingLineConnected));
                }
            }
        }

        public bool IsRightLaneStartLineConnected
        {
            get { return _isRightLaneStartLineConnected; }
            set
            {
                if (_isRightLaneStartLineConnected != value)
                {
                    _isRightLaneStartLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneStartLineConnected));
                }
            }
        }

        public bool IsRightLaneSixtyFootLineEnabled
        {
            get { return _isRightLaneSixtyFootLineEnabled; }
            set
            {
                if (_isRightLaneSixtyFootLineEnabled != value)
                {
                    _isRightLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSixtyFootLineEnabled));
                }
            }
        }

        public bool IsRightLaneSixtyFootLineConnected
        {
            get { return _isRightLaneSixtyFootLineConnected; }
            set
            {
                if (_isRightLaneSixtyFootLineConnected != value)
                {
                    _isRightLaneSixtyFootLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSixtyFootLineConnected));
                }
            }
        }

        public bool IsRightLaneMidLineEnabled
        {
            get { return _isRightLaneMidLineEnabled; }
            set
            {
                if (_isRightLaneMidLineEnabled != value)
                {
                    _isRightLaneMidLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneMidLineEnabled));
                }
            }
        }

        public bool IsRightLaneMidLineConnected
        {
            get { return _isRightLaneMidLineConnected; }
            set
            {
                if (_isRightLaneMidLineConnected != value)
                {
                    _isRightLaneMidLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneMidLineConnected));
                }
            }
        }

        public bool IsRightLaneSpeedTrapLineEnabled
        {
            get { return _isRightLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isRightLaneSpeedTrapLineEnabled != value)
                {
                    _isRightLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSpeedTrapLineEnabled));
                }
            }
        }

        public bool IsRightLaneSpeedTrapLineConnected
        {
            get { return _isRightLaneSpeedTrapLineConnected; }
            set
            {
                if (_isRightLaneSpeedTrapLineConnected != value)
                {
                    _isRightLaneSpeedTrapLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSpeedTrapLineConnected));
                }
            }
        }

        public bool IsRightLaneFinishLineConnected
        {
            get { return _isRightLaneFinishLineConnected; }
            set
            {
                if (_isRightLaneFinishLineConnected != value)
                {
                    _isRightLaneFinishLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneFinishLineConnected));
                }
            }
        }

        /// <summary>
        /// Lane-independent Enabled flags for the staging, sixty-foot, mid and speed trap lines.
        /// Their setters only store and notify. They do not copy into or read from the per-lane
        /// Left and Right flags, so keeping the three sets consistent is up to the caller.
        /// </summary>
        public bool IsLaneStagingLineEnabled
        {
            get { return _isLaneStagingLineEnabled; }
            set
            {
                if (_isLaneStagingLineEnabled != value)
                {
                    _isLaneStagingLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneStagingLineEnabled));
                }
            }
        }

        public bool IsLaneSixtyFootLineEnabled
        {
            get { return _isLaneSixtyFootLineEnabled; }
            set
            {
                if (_isLaneSixtyFootLineEnabled != value)
                {
                    _isLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneSixtyFootLineEnabled));
                }
            }
        }

        public bool IsLaneMidLineEnabled
        {
            get { return _isLaneMidLineEnabled; }
            set
            {
                if (_isLaneMidLineEnabled != value)
                {
                    _isLaneMidLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneMidLineEnabled));
                }
            }
        }

        public bool IsLaneSpeedTrapLineEnabled
        {
            get { return _isLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isLaneSpeedTrapLineEnabled != value)
                {
                    _isLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneSpeedTrapLineEnabled));
                }
            }
        }

        /// <summary>
        /// Assigning a different value notifies first and then calls
        /// SetUpdatedCalraTiaStartMode. A handler running inside that call therefore
        /// sees the new value. Setting the same value again does nothing. Null means no start mode
        /// is chosen.
        /// </summary>
        public CalraTiaStartMode? CalraTiaStartMode
        {
            get { return _calraTiaStartMode; }
            set
            {
                if (_calraTiaStartMode != value)
                {
                    _calraTiaStartMode = value;
                    NotifyPropertyChanged(nameof(CalraTiaStartMode));
                    SetUpdatedCalraTiaStartMode();
                }
            }
        }

        /// <summary>
        /// Lower bound of the start delay range. Each bound setter calls
        /// SetUpdatedCalraTiaStartDelay on its own. Changing From and then To makes two calls: the
        /// first sees the new From with the old To, and the second sees both new values. Nothing
        /// here checks that From is not greater than To.
        /// </summary>
        public int CalraTiaStartDelayFrom
        {
            get { return _calraTiaStartDelayFrom; }
            set
            {
                if (_calraTiaStartDelayFrom != value)
                {
                    _calraTiaStartDelayFrom = value;
                    NotifyPropertyChanged(nameof(CalraTiaStartDelayFrom));
                    SetUpdatedCalraTiaStartDelay();
                }
            }
        }

        /// <summary>
        /// Upper bound of the start delay range. See CalraTiaStartDelayFrom for the
        /// call order when both bounds change.
        /// </summary>
        public int CalraTiaStartDelayTo
        {
            get { return _calraTiaStartDelayTo; }
            set
            {
                if (_calraTiaStartDelayTo != value)
                {
                    _calraTiaStartDelayTo = value;
                    NotifyPropertyChanged(nameof(CalraTiaStartDelayTo));
                    SetUpdatedCalraTiaStartDelay();
                }
            }
        }

        /// <summary>
        /// Toggling result visibility changes what the broadcasts carry. After the notification,
        /// the live race state goes to the device center first and then all race data is sent, and
        /// this happens only when the value really changes.
        /// </summary>
        public bool IsDragRaceResultVisible
        {
            get { return _isDragRaceResultVisible; }
            set
            {
                if (_isDragRaceResultVisible != value)
                {
                    _isDragRaceResultVisible = value;
                    NotifyPropertyChanged(nameof(IsDragRaceResultVisible));
                    DeviceCenterBroadcastLiveRaceState();
                    BroadcastAllRaceData();
                }
            }
        }

        /// <summary>
        /// Reads through to the selected race and is null when no race is selected or the race has
        /// no start. Changing the selection does not raise a notification for this property from
        /// here.
        /// </summary>
        public long? StartMicrosecondsUTC
        {
            get
            {
                return _currentRaceSelectionRaceViewModel?.StartMicrosecondsUTC;
            }
        }

        /// <summary>
        /// Same read-through as StartMicrosecondsUTC, for the end time. It is null while no race is
        /// selected.
        /// </summary>
        public long? EndMicrosecondsUTC
        {
            get
            {
                return _currentRaceSelectionRaceViewModel?.EndMicrosecondsUTC;
            }
        }

        /// <summary>
        /// False when no event is selected, because the null-conditional yields null and the ??
        /// turns it into false.
        /// </summary>
        public bool IsUsingPermanentCarNumbers
        {
            get
            {
                return ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers ?? false;
            }
        }

        public RaceEntryFlyoutSortingType RaceEntryFlyoutSortingType
        {
            get { return _raceEntryFlyoutSortingType; }
            set
            {
                if (_raceEntryFlyoutSortingType != value)
                {
                    _raceEntryFlyoutSortingType = value;
                    NotifyPropertyChanged(nameof(RaceEntryFlyoutSortingType));
                    // The refresh runs after the field is stored, so the collection view source is
                    // rebuilt or re-sorted using the new sorting type.
                    RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();
                }
            }
        }

        /// <summary>
        /// Compared by reference. Assigning a new CollectionViewSource notifies bindings, while
        /// changes inside the same instance rely on its own view notifications.
        /// </summary>
        public CollectionViewSource? RaceEntryLiveViewModelsFlyoutCollectionViewSource
        {
            get { return _raceEntryLiveViewModelsFlyoutCollectionViewSource; }
            set
            {
                if (_raceEntryLiveViewModelsFlyoutCollectionViewSource != value)
                {
                    _raceEntryLiveViewModelsFlyoutCollectionViewSource = value;
                    NotifyPropertyChanged(nameof(RaceEntryLiveViewModelsFlyoutCollectionViewSource));
                }
            }
        }

        /// <summary>
        /// Plain visibility flag. Opening the race browser triggers no loading here. Loading
        /// follows from RaceBrowserSelectedRound and RaceBrowserSelectedRaceBrowserRaceViewModel.
        /// </summary>
        public bool IsRaceBrowserFlyoutVisible
        {
            get { return _isRaceBrowserFlyoutVisible; }
            set
            {
                if (_isRaceBrowserFlyoutVisible != value)
                {
                    _isRaceBrowserFlyoutVisible = value;
                    NotifyPropertyChanged(nameof(IsRaceBrowserFlyoutVisible));
                }
            }
        }

        public RaceBrowserAnnounceType RaceBrowserAnnounceType
        {
            get { return _raceBrowserAnnounceType; }
            set
            {
                if (_raceBrowserAnnounceType != value)
                {
                    _raceBrowserAnnounceType = value;
                    NotifyPropertyChanged(nameof(RaceBrowserAnnounceType));
                }
            }
        }

        /// <summary>
        /// Changing the round reloads the browser's race list through
        /// LoadRacesIntoRaceBrowserRaceViewModels. Setting it to null also counts as a change and
        /// runs the load. Reassigning the same round does not reload.
        /// </summary>
        public Model.Round? RaceBrowserSelectedRound
        {
            get { return _raceBrowserSelectedRound; }
            set
            {
                if (_raceBrowserSelectedRound != value)
                {
                    _raceBrowserSelectedRound = value;
                    NotifyPropertyChanged(nameof(RaceBrowserSelectedRound));
                    LoadRacesIntoRaceBrowserRaceViewModels();
                }
            }
        }

        /// <summary>
        /// Replacing the collection instance notifies bindings. Adding or removing items in the
        /// existing instance relies on ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<RaceBrowserRaceViewModel> RaceBrowserRaceBrowserRaceViewModels
        {
            get { return _raceBrowserRaceBrowserRaceViewModels; }
            set
            {
                if (_raceBrowserRaceBrowserRaceViewModels != value)
                {
                    _raceBrowserRaceBrowserRaceViewModels = value;
                    NotifyPropertyChanged(nameof(RaceBrowserRaceBrowserRaceViewModels));
                }
            }
        }

        public RaceBrowserRaceViewModel? RaceBrowserSelectedRaceBrowserRaceViewModel
        {
            get { return _raceBrowserSelectedRaceBrowserRaceViewModel; }
            set
            {
                if (_raceBrowserSelectedRaceBrowserRaceViewModel != value)
                {
                    _raceBrowserSelectedRaceBrowserRaceViewModel = value;
                    NotifyPropertyChanged(nameof(RaceBrowserSelectedRaceBrowserRaceViewModel));
                }
                // This call sits outside the equality guard, so it runs on every assignment.
                // Reselecting the same race, or assigning null again, still reloads the selected
                // race, while PropertyChanged is raised only on a real change.
                LoadRaceBrowserSelectedRace();
            }
        }

        /// <summary>
        /// The entry list for the race shown in the browser. It is compared by reference like
        /// RaceBrowserRaceBrowserRaceViewModels.
        /// </summary>
        public ObservableCollection<RaceBrowserRaceEntryViewModel> RaceBrowserRaceEntryViewModels
        {
            get { return _raceBrowserRaceEntryViewModels; }
            set
            {
                if (_raceBrowserRaceEntryViewModels != value)
                {
                    _raceBrowserRaceEntryViewModels = value;
                    NotifyPropertyChanged(nameof(RaceBrowserRaceEntryViewModels));
                }
            }
        }

        /// <summary>
        /// Computed on each get from four fields, so bindings see a new value only when a
        /// notification for this property is raised after any of them changes.
        /// </summary>
        public bool IsRaceLapsFlyoutEnabled
        {
            get
            {
                // All four conditions must hold to enable the flyout. For example, a round and a
                // race are selected but the live entry list is empty: Count == 0 makes this return
                // false.
                if (_currentRound == null ||
                    _currentRaceSelectionRaceViewModel == null ||
                    _raceEntryLiveViewModels == null ||
                    _raceEntryLiveViewModels.Count == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsRaceLapsFlyoutVisible
        {
            get { return _isRaceLapsFlyoutVisible; }
            set
            {
                if (_isRaceLapsFlyoutVisible != value)
                {
                    _isRaceLapsFlyoutVisible = value;
                    NotifyPropertyChanged(nameof(IsRaceLapsFlyoutVisible));
                }
            }
        }

        /// <summary>
        /// Selection only. Choosing an entry loads nothing here, and the laps shown come from the
        /// entry view model itself.
        /// </summary>
        public RaceEntryLiveViewModel? SelectedRaceLapsRaceEntryLiveViewModel
        {
            get { return _selectedRaceLapsRaceEntryLiveViewModel; }
            set
            {
                if (_selectedRaceLapsRaceEntryLiveViewModel != value)
                {
                    _selectedRaceLapsRaceEntryLiveViewModel = value;
                    NotifyPropertyChanged(nameof(SelectedRaceLapsRaceEntryLiveViewModel));
                }
            }
        }

        public LapSplitFilter LapSplitFilter
        {
            get { return _lapSplitFilter; }
            set
            {
                if (_lapSplitFilter != value)
                {
                    _lapSplitFilter = value;
                    NotifyPropertyChanged(nameof(LapSplitFilter));

                    if (_raceEntryLiveViewModels != null)
                    {
                        // ToArray takes a snapshot before iterating. If the live entry collection
                        // changes while the entries are being notified, enumerating the collection
                        // directly would throw InvalidOperationException.
                        foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                        {
                            // Each live entry re-notifies its lap list properties, so views bound
                            // to filtered laps re-read them under the new filter.
                            raceEntryLiveViewModel.NotifyRaceLapLiveViewModelLists();
                        }
                    }
                }
            }
        }

        public LapSplitType LapSplitType
        {
            get { return _lapSplitType; }
            set
            {
                if (_lapSplitType != value)
                {
                    _lapSplitType = value;
                    NotifyPropertyChanged(nameof(LapSplitType));

                    // A breakout filter does not survive a change of split type: it falls back to
                    // IsValid. Because this assignment goes through the LapSplitFilter setter,
                    // that setter already re-notifies every entry once.
                    if (_lapSplitFilter == LapSplitFilter.IsBreakout)
                    {
                        LapSplitFilter = LapSplitFilter.IsValid;
                    }

                    // The entries are notified here even when the filter was just reset. For
                    // example, changing the split type while the filter is IsBreakout makes each
                    // entry run NotifyRaceLapLiveViewModelLists twice: once from the filter setter
                    // and once from this loop.
                    if (_raceEntryLiveViewModels != null)
                    {
                        foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                        {
                            raceEntryLiveViewModel.NotifyRaceLapLiveViewModelLists();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selected lap in the lap split view. It only stores and notifies, and changing
        /// LapSplitFilter or LapSplitType does not clear it.
        /// </summary>
        public RaceLapLiveViewModel? SelectedRaceLapLiveViewModel
        {
            get { return _selectedRaceLapLiveViewModel; }
            set
            {
                if (_selectedRaceLapLiveViewModel != value)
                {
                    _selectedRaceLapLiveViewModel = value;
                    NotifyPropertyChanged(nameof(SelectedRaceLapLiveViewModel));
                }
            }
        }

        #endregion

        #endregion
    }
}
