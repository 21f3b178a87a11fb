/*
 * Represents one row of a live race timeline: a passing (start, lap, sector), a flag or light
 * change, a race start or end marker, or a projected lap. Each constructor sets the row type, then
 * calls SetTypeParameters, which fills the colour, label and drag, drop, add-flag and delete
 * fields for that type. The owning RaceViewModel is shared by every row, and its IsRaceRunning
 * value switches off all interactive permissions, drops and commands when the race is not running.
 * Drops and commands move or add flag and light records, store the new times through
 * ScoringEngineGlobal.DataManager, announce the latest flag again and set the owner's
 * IsRecalculateRaceTriggered.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
	public class RaceTimelineRecordLiveViewModel : TorteRex.TimingEngine.ViewModels.RaceTimelineRecordViewModel
	{
		#region Member variables

		/// <summary>
		/// The stored record behind this row. Only the flag-change and light-change constructors
		/// assign it, so for other rows the database update and delete methods return without doing
		/// anything.
		/// </summary>
		RaceTimelineRecord _raceTimelineRecord;

		/// <summary>
		/// The owning race view model. Its IsRaceRunning gates the permission properties, Drop and
		/// DeleteCommand, and its row collection is searched to find the latest flag record.
		/// </summary>
		RaceViewModel _raceViewModel;

		bool _isStartTriggerOnly;

		bool _isLapCounter;

		string? _number;

		string? _primaryColor;

		string? _secondaryColor;

		long? _manualNumber;

		TransponderType? _transponderType;

		long? _transponderNumber;

		long? _carID;

		long? _videoFrequency;

		bool _isDriverAssignedToTransponder;

		string? _displayText;

		string? _raceClassColor;

		string? _raceClassName;

		long? _decoderOrderNumber;

		long? _sectorOrderNumberAfter;

		/// <summary>
		/// The only stored value here besides the two flag properties that can change after
		/// construction with change notification, through CompletedLapsAfter or
		/// UpdateCompletedLapsAfter.
		/// </summary>
		long? _completedLapsAfter;

		#region Visual Member variables

		/// <summary>
		/// These visual fields are filled by SetTypeParameters for the row type. The drag, drop,
		/// add-flag and delete fields are read through properties that return false while the race
		/// is not running.
		/// </summary>
		bool _isBackgroundColor;

		string? _backgroundColor;

		bool _allowDrag;

		bool _allowDrop;

		bool _isAddFlagHereAvailable;

		bool _isDeleteAvailable;

		#endregion Visual Member variables

		#endregion Member variables

		#region Object properties

		/// <summary>
		/// Raises PropertyChanged only when the value actually changes, so setting the same value
		/// twice sends one notification.
		/// </summary>
		public bool IsStartTriggerOnly
		{
			get
			{
				return _isStartTriggerOnly;
			}
			set
			{
				if (_isStartTriggerOnly != value)
				{
					_isStartTriggerOnly = value;
					NotifyPropertyChanged(nameof(IsStartTriggerOnly));
				}
			}
		}

		public bool IsLapCounter
		{
			get
			{
				return _isLapCounter;
			}
			set
			{
				if (_isLapCounter != value)
				{
					_isLapCounter = value;
					NotifyPropertyChanged(nameof(IsLapCounter));
				}
			}
		}

		public string? Number
		{
			get
			{
				return _number;
			}
		}

		/// <summary>
		/// A null, empty or whitespace colour falls back to "Transparent", so the bound view always
		/// receives a usable colour name.
		/// </summary>
		public string PrimaryColor
		{
			get
			{
				if (string.IsNullOrWhiteSpace(_primaryColor) == true)
				{
					return "Transparent";
				}

				return _primaryColor;
			}
		}

		public string SecondaryColor
		{
			get
			{
				if (string.IsNullOrWhiteSpace(_secondaryColor) == true)
				{
					return "Transparent";
				}

				return _secondaryColor;
			}
		}

		public long? ManualNumber
		{
			get
			{
				return _manualNumber;
			}
		}

		public TransponderType? TransponderType
		{
			get
			{
				return _transponderType;
			}
		}

		public long? TransponderNumber
		{
			get
			{
				return _transponderNumber;
			}
		}

		public long? CarID
		{
			get
			{
				return _carID;
			}
		}

		public long? VideoFrequency
		{
			get
			{
				return _videoFrequency;
			}
		}

		public bool IsDriverAssignedToTransponder
		{
			get
			{
				return _isDriverAssignedToTransponder;
			}
		}

		public string? DisplayText
		{
			get
			{
				return _displayText;
			}
		}

		/// <summary>
		/// Only null falls back to "Transparent". An empty or whitespace class colour is returned
		/// unchanged, unlike PrimaryColor and SecondaryColor.
		/// </summary>
		public string RaceClassColor
		{
			get
			{
				if (_raceClassColor == null)
				{
					return "Transparent";
				}

				return _raceClassColor;
			}
		}

		public string? RaceClassName
		{
			get
			{
				return _raceClassName;
			}
		}

		public long? DecoderOrderNumber
		{
			get
			{
				return _decoderOrderNumber;
			}
		}

		public long? SectorOrderNumberAfter
		{
			get
			{
				return _sectorOrderNumberAfter;
			}
		}

		/// <summary>
		/// Compares nullable values, so a change from null to 0 counts as a change and raises a
		/// notification.
		/// </summary>
		public long? CompletedLapsAfter
		{
			get
			{
				return _completedLapsAfter;
			}
			set
			{
				if (_completedLapsAfter != value)
				{
					_completedLapsAfter = value;
					NotifyPropertyChanged(nameof(CompletedLapsAfter));
				}
			}
		}

		public bool IsBackgroundColor
		{
			get
			{
				return _isBackgroundColor;
			}
		}

		public string? BackgroundColor
		{
			get
			{
				return _backgroundColor;
			}
		}

		/// <summary>
		/// The stored permission applies only while the race is running. Otherwise the row is never
		/// draggable, whatever SetTypeParameters or UpdateNumberDisplayAndDragability stored.
		/// </summary>
		public bool AllowDrag
		{
			get
			{
				if (_raceViewModel.IsRaceRunning == false)
				{
					return false;
				}

				return _allowDrag;
			}
		}

		public bool AllowDrop
		{
			get
			{
				if (_raceViewModel.IsRaceRunning == false)
				{
					return false;
				}

				return _allowDrop;
			}
		}

		public bool IsAddFlagHereAvailable
		{
			get
			{
				if (_raceViewModel.IsRaceRunning == false)
				{
					return false;
				}

				return _isAddFlagHereAvailable;
			}
		}

		/// <summary>
		/// Derived from the other fields rather than stored. It is true only while the race is
		/// running, a transponder number is present and no driver is assigned to that transponder.
		/// </summary>
		public bool IsDiplayUnknownTransponderAvailable
		{
			get
			{
				if (_raceViewModel.IsRaceRunning == false)
				{
					return false;
				}

				if (TransponderNumber == null)
				{
					return false;
				}

				if (IsDriverAssignedToTransponder == true)
				{
					return false;
				}

				return true;
			}
		}

		public bool IsDeleteAvailable
		{
			get
			{
				if (_raceViewModel.IsRaceRunning == false)
				{
					return false;
				}

				return _isDeleteAvailable;
			}
		}

		#endregion Object properties

		#region Contructors

		/// <summary>
		/// Builds a row from explicit values. SetTypeParameters receives no flag or light type
		/// here, so flag-change and light-change rows built this way do not get the coloured
		/// background, label or permissions that the dedicated constructors set.
		/// </summary>
		public RaceTimelineRecordLiveViewModel(RaceViewModel raceViewModel, TimelineRecordType timelineRecordType, long microsecondsUTC, bool isStartTriggerOnly, bool isLapCounter, string? number = null, string? primaryColor = null, string? secondaryColor = null, long? manualNumber = null, TransponderType? transponderType = null, long? transponderNumber = null, long? carID = null, long? videoFrequency = null, long? laneNumber = null, bool isDriverAssignedToTransponder = false, string? displayText = null, string? raceClassColor = null, string? raceClassName = null, long? decoderOrderNumber = null, long? sectorOrderNumberAfter = null, long? completedLapsAfter = null)
		{
			_raceViewModel = raceViewModel;

			TimelineRecordType = timelineRecordType;

			// This runs before the private fields below are assigned, so SetTypeParameters sees
			// their default values while it sets the visual fields.
			SetTypeParameters(TimelineRecordType, null, null, null, null);

			FlagType = null;
			LightType = null;
			LaneNumber = laneNumber;
			MicrosecondsUTC = microsecondsUTC;

			_isStartTriggerOnly = isStartTriggerOnly;
			_isLapCounter = isLapCounter;
			_number = number;
			_primaryColor = primaryColor;
			_secondaryColor = secondaryColor;
			_manualNumber = manualNumber;
			_transponderType = transponderType;
			_transponderNumber = transponderNumber;
			_carID = carID;
			_videoFrequency = videoFrequency;
			_isDriverAssignedToTransponder = isDriverAssignedToTransponder;
			_displayText = displayText;
			_raceClassColor = raceClassColor;
			_raceClassName = raceClassName;
			_decoderOrderNumber = decoderOrderNumber;
			_sectorOrderNumberAfter = sectorOrderNumberAfter;
			_completedLapsAfter = completedLapsAfter;
		}

		/// <summary>
		/// Builds a projected-lap row for a given lap number. SetTypeParameters labels it with that
		/// number and gives it no drag, drop, add-flag or delete permissions. No stored record is
		/// attached.
		/// </summary>
		public RaceTimelineRecordLiveViewModel(RaceViewModel raceViewModel, long lapNumber, long microsecondsUTC)
		{
			_raceViewModel = raceViewModel;

			TimelineRecordType = TimelineRecordType.ProjectedLap;

			SetTypeParameters(TimelineRecordType, null, null, null, lapNumber);

			FlagType = null;
			LightType = null;
			LaneNumber = null;
			MicrosecondsUTC = microsecondsUTC;

			_isLapCounter = true;
			_number = null;
			_primaryColor = null;
			_secondaryColor = null;
			_manualNumber = null;
			_transponderType = null;
			_transponderNumber = null;
			_carID = null;
			_videoFrequency = null;
			_isDriverAssignedToTransponder = false;
		}

		/// <summary>
		/// Builds a flag-change row tied to its stored record, so later drags and deletes can
		/// update or remove that record. The flag type is passed to SetTypeParameters to choose its
		/// colour and label, and is also kept in FlagType for the flag lookups.
		/// </summary>
		public RaceTimelineRecordLiveViewModel(RaceTimelineRecord raceTimelineRecord, RaceViewModel raceViewModel, FlagType flagType, long microsecondsUTC)
		{
			_raceTimelineRecord = raceTimelineRecord;

			_raceViewModel = raceViewModel;

			TimelineRecordType = TimelineRecordType.FlagChange;

			SetTypeParameters(TimelineRecordType, flagType, null, null, null);

			FlagType = flagType;
			LightType = null;
			LaneNumber = null;
			MicrosecondsUTC = microsecondsUTC;

			_isLapCounter = true;
			_number = null;
			_primaryColor = null;
			_secondaryColor = null;
			_manualNumber = null;
			_transponderType = null;
			_transponderNumber = null;
			_carID = null;
			_videoFrequency = null;
			_isDriverAssignedToTransponder = false;
		}

		/// <summary>
		/// Builds a light-change row for one lane, tied to its stored record. Lane 1 or 2 adds a
		/// left-lane or right-lane suffix to the label, taken from the current drag-lane setting.
		/// </summary>
		public RaceTimelineRecordLiveViewModel(RaceTimelineRecord raceTimelineRecord, RaceViewModel raceViewModel, LightType lightType, long laneNumber, long microsecondsUTC)
		{
			_raceTimelineRecord = raceTimelineRecord;

			_raceViewModel = raceViewModel;

			TimelineRecordType = TimelineRecordType.LightChange;

			SetTypeParameters(TimelineRecordType, null, lightType, laneNumber, null);

			FlagType = null;
			LightType = lightType;
			LaneNumber = laneNumber;
			MicrosecondsUTC = microsecondsUTC;

			_isLapCounter = true;
			_number = null;
			_primaryColor = null;
			_secondaryColor = null;
			_manualNumber = null;
			_transponderType = null;
			_transponderNumber = null;
			_carID = null;
			_videoFrequency = null;
			_isDriverAssignedToTransponder = false;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// This row is the drop target, and the argument is the row being dragged onto it. Nothing
		/// happens unless the race is running and this target is a Start, Lap or Sector passing.
		/// The dragged row's type decides how far it moves and what follows.
		/// </summary>
		public void Drop(RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel)
		{
			if (_raceViewModel.IsRaceRunning == false)
			{
				return;
			}

			// Race start moves to 1 µs before the target. This branch does not store the new time
			// itself; TimelineMoveRaceStart on the owner receives it instead.
			if (raceTimelineRecordLiveViewModel.TimelineRecordType == TimelineRecordType.RaceStart)
			{
				if (TimelineRecordType == TimelineRecordType.Start || TimelineRecordType == TimelineRecordType.Lap || TimelineRecordType == TimelineRecordType.Sector)
				{
					var originalMicrosecondsUTC = raceTimelineRecordLiveViewModel.MicrosecondsUTC;

					// Example: with the target passing at 5,000,000 µs, the race start moves to
					// 4,999,999 µs, so that passing falls after the start.
					raceTimelineRecordLiveViewModel.MicrosecondsUTC = MicrosecondsUTC - 1;

					// This takes the first flag record in collection order, not the latest by
					// time. It needs at least one flag-change row with a flag type, because the
					// null-forgiving operator passes a missing record on to the next line's
					// dereference.
					var raceStartFlagRecord = _raceViewModel.RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TimelineRecordType.FlagChange && x.FlagType != null).FirstOrDefault()!;

					ScoringEngineGlobal.OnFlagTypeChange(raceStartFlagRecord.FlagType!.Value, raceStartFlagRecord.MicrosecondsUTC, false);

					if (raceTimelineRecordLiveViewModel.FlagType != null)
					{
						// The request carries both the old and the new time, so the receiver can
						// find the record by its old time.
						ServiceHelper.SendChildForceFlagChangeRequest(raceTimelineRecordLiveViewModel.FlagType.Value, originalMicrosecondsUTC, raceTimelineRecordLiveViewModel.MicrosecondsUTC);
					}

					_raceViewModel.TimelineMoveRaceStart(raceTimelineRecordLiveViewModel.MicrosecondsUTC);
				}
			}

			// A dropped flag moves to 1 µs after the target passing, so the flag takes effect just
			// after that passing.
			if (raceTimelineRecordLiveViewModel.TimelineRecordType == TimelineRecordType.FlagChange)
			{
				if (TimelineRecordType == TimelineRecordType.Start || TimelineRecordType == TimelineRecordType.Lap || TimelineRecordType == TimelineRecordType.Sector)
				{
					var originalMicrosecondsUTC = raceTimelineRecordLiveViewModel.MicrosecondsUTC;

					raceTimelineRecordLiveViewModel.MicrosecondsUTC = MicrosecondsUTC + 1;

					// The new time must be written before the flag lookup, because the lookup
					// orders rows by MicrosecondsUTC.
					raceTimelineRecordLiveViewModel.UpdateDatabaseRaceTimelineRecordMicrosecondsUTC();

					// After the move, the flag record with the highest time is announced again as
					// the current flag, without the add flag that the add-here commands pass as
					// true.
					var flagRecord = _raceViewModel.RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TimelineRecordType.FlagChange && x.FlagType != null).OrderBy(x => x.MicrosecondsUTC).LastOrDefault()!;

					ScoringEngineGlobal.OnFlagTypeChange(flagRecord.FlagType!.Value, flagRecord.MicrosecondsUTC, false);

					// The notification is raised on the drop target, not on the dragged row.
					NotifyPropertyChanged(nameof(FlagType));

					if (raceTimelineRecordLiveViewModel.FlagType != null)
					{
						ServiceHelper.SendChildForceFlagChangeRequest(raceTimelineRecordLiveViewModel.FlagType.Value, originalMicrosecondsUTC, raceTimelineRecordLiveViewModel.MicrosecondsUTC);
					}

					Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): Drop FlagChange"), "WorkerLog.txt");

					// The race is not recalculated here. The owner is only marked, and whatever
					// reads IsRecalculateRaceTriggered does the recalculation.
					_raceViewModel.IsRecalculateRaceTriggered = true;
				}
			}

			// A dropped light moves to 1 µs before the target. Example: target 5,000,000 µs gives
			// 4,999,999 µs, so the light comes just before the passing, while a flag would land at
			// 5,000,001 µs.
			if (raceTimelineRecordLiveViewModel.TimelineRecordType == TimelineRecordType.LightChange)
			{
				if (TimelineRecordType == TimelineRecordType.Start || TimelineRecordType == TimelineRecordType.Lap || TimelineRecordType == TimelineRecordType.Sector)
				{
					var originalMicrosecondsUTC = raceTimelineRecordLiveViewModel.MicrosecondsUTC;

					raceTimelineRecordLiveViewModel.MicrosecondsUTC = MicrosecondsUTC - 1;

					raceTimelineRecordLiveViewModel.UpdateDatabaseRaceTimelineRecordMicrosecondsUTC();

					var flagRecord = _raceViewModel.RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TimelineRecordType.FlagChange && x.FlagType != null).OrderBy(x => x.MicrosecondsUTC).LastOrDefault()!;

					ScoringEngineGlobal.OnFlagTypeChange(flagRecord.FlagType!.Value, flagRecord.MicrosecondsUTC, false);

					NotifyPropertyChanged(nameof(FlagType));

					if (raceTimelineRecordLiveViewModel.FlagType != null)
					{
						ServiceHelper.SendChildForceFlagChangeRequest(raceTimelineRecordLiveViewModel.FlagType.Value, originalMicrosecondsUTC, raceTimelineRecordLiveViewModel.MicrosecondsUTC);
					}

					Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): Drop LightChange"), "WorkerLog.txt");

					_raceViewModel.IsRecalculateRaceTriggered = true;
				}
			}
		}

		/// <summary>
		/// Replaces the number, label and stored drag permission together and notifies each one.
		/// This is the only place outside SetTypeParameters that changes _allowDrag after
		/// construction.
		/// </summary>
		public void UpdateNumberDisplayAndDragability(string? number, string? displayText, bool allowDrag)
		{
			_number = number;

			NotifyPropertyChanged(nameof(Number));

			_displayText = displayText;

			NotifyPropertyChanged(nameof(DisplayText));

			_allowDrag = allowDrag;

			NotifyPropertyChanged(nameof(AllowDrag));
		}

		/// <summary>
		/// Copies this row's current time into its stored record and saves it. Rows built without a
		/// stored record are skipped silently.
		/// </summary>
		public void UpdateDatabaseRaceTimelineRecordMicrosecondsUTC()
		{
			if (_raceTimelineRecord == null)
			{
				return;
			}

			_raceTimelineRecord.MicrosecondsUTC = MicrosecondsUTC;

			ScoringEngineGlobal.DataManager.UpdateRaceTimelineRecord(_raceTimelineRecord, null);
		}

		/// <summary>
		/// Uses the property setter, so a notification is raised only when the value differs.
		/// </summary>
		public void UpdateCompletedLapsAfter(long completedLapsAfter)
		{
			CompletedLapsAfter = completedLapsAfter;
		}

		/// <summary>
		/// Sets the background, label and permission fields for a row type. Passing rows can be
		/// dragged and dropped onto and can host an add-flag action. Flag and light rows can be
		/// dragged and deleted but not dropped onto. Race-start rows can be dragged only. End
		/// markers and projected laps allow nothing.
		/// </summary>
		private void SetTypeParameters(TimelineRecordType raceTimelineRecordLiveType, FlagType? flagType, LightType? lightType, long? laneNumber, long? lapNumber)
		{
			switch (raceTimelineRecordLiveType)
			{
				case TimelineRecordType.Start:
					{
						_isBackgroundColor = false;
						_backgroundColor = "White";
						_allowDrag = !_isDriverAssignedToTransponder;
						_allowDrop = true;
						_isAddFlagHereAvailable = true;
						_isDeleteAvailable = false;
					}
					break;
				case TimelineRecordType.Lap:
					{
						_isBackgroundColor = false;
						_backgroundColor = "White";
						_allowDrag = true;
						_allowDrop = true;
						_isAddFlagHereAvailable = true;
						_isDeleteAvailable = false;
					}
					break;
				case TimelineRecordType.Sector:
					{
						_isBackgroundColor = false;
						_backgroundColor = "White";
						_allowDrag = true;
						_allowDrop = true;
						_isAddFlagHereAvailable = true;
						_isDeleteAvailable = false;
					}
					break;
				case TimelineRecordType.FlagChange:
					{
						// With no flag type, or a flag type not listed below, the visual fields
						// keep whatever values they already had.
						if (flagType != null)
						{
							switch (flagType)
							{
								case TorteRex.TimingEngine.Enums.FlagType.Purple:
									{
										_isBackgroundColor = true;
										_backgroundColor = "#B19CD9";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "Purple Flag";
									}
									break;
								case TorteRex.TimingEngine.Enums.FlagType.Green:
									{
										_isBackgroundColor = true;
										_backgroundColor = "LightGreen";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "Green Flag";
									}
									break;
								case TorteRex.TimingEngine.Enums.FlagType.Yellow:
									{
										_isBackgroundColor = true;
										_backgroundColor = "Yellow";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "Yellow Flag";
									}
									break;
								case TorteRex.TimingEngine.Enums.FlagType.Red:
									{
										_isBackgroundColor = true;
										_backgroundColor = "Red";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "Red Flag";
									}
									break;
								case TorteRex.TimingEngine.Enums.FlagType.White:
									{
										_isBackgroundColor = true;
										_backgroundColor = "White";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "White Flag";
									}
									break;
								case TorteRex.TimingEngine.Enums.FlagType.Checkered:
									{
										_isBackgroundColor = true;
										_backgroundColor = "Gray";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "Checkered Flag";
									}
									break;
							}
						}
					}
					break;
				case TimelineRecordType.LightChange:
					{
						// The lane suffix comes from the global drag-lane type. Example: a green
						// light in lane 2 gets the label "Green Light" followed by a space and the
						// right-lane name. Other lane numbers add nothing.
						string tempText = string.Empty;
						if (laneNumber == 1)
						{
							tempText = String.Format(" {0}", DisplayHelper.DragLaneTypeToLeftLaneDisplay(ScoringEngineGlobal.DragLaneType));
						}
						if (laneNumber == 2)
						{
							tempText = String.Format(" {0}", DisplayHelper.DragLaneTypeToRightLaneDisplay(ScoringEngineGlobal.DragLaneType));
						}

						if (lightType != null)
						{
							// Light types other than Yellow and Green leave the visual fields
							// unchanged.
							switch (lightType)
							{
								case TorteRex.TimingEngine.Enums.LightType.Yellow:
									{
										_isBackgroundColor = true;
										_backgroundColor = "Yellow";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "Yellow Light" + tempText;
									}
									break;
								case TorteRex.TimingEngine.Enums.LightType.Green:
									{
										_isBackgroundColor = true;
										_backgroundColor = "LightGreen";
										_allowDrag = true;
										_allowDrop = false;
										_isAddFlagHereAvailable = false;
										_isDeleteAvailable = true;
										_displayText = "Green Light" + tempText;
									}
									break;
							}
						}
					}
					break;
				case TimelineRecordType.RaceStart:
					{
						_isBackgroundColor = true;
						_backgroundColor = "LightGreen";
						_allowDrag = true;
						_allowDrop = false;
						_isAddFlagHereAvailable = false;
						_isDeleteAvailable = false;
					}
					break;
				case TimelineRecordType.RaceMinEnd:
					{
						_isBackgroundColor = true;
						_backgroundColor = "Pink";
						_allowDrag = false;
						_allowDrop = false;
						_isAddFlagHereAvailable = false;
						_isDeleteAvailable = false;
					}
					break;
				case TimelineRecordType.RaceHardEnd:
					{
						_isBackgroundColor = true;
						_backgroundColor = "LightGreen";
						_allowDrag = false;
						_allowDrop = false;
						_isAddFlagHereAvailable = false;
						_isDeleteAvailable = false;
					}
					break;
				case TimelineRecordType.ProjectedLap:
					{
						_isBackgroundColor = true;
						_backgroundColor = "LightGray";
						_allowDrag = false;
						_allowDrop = false;
						_isAddFlagHereAvailable = false;
						_isDeleteAvailable = false;
						// Example: lapNumber 7 gives the label "Lap 7".
						_displayText = "Lap " + lapNumber.ToString();
					}
					break;
				// Any unlisted row type gets a white, non-interactive row.
				default:
					{
						_isBackgroundColor = false;
						_backgroundColor = "White";
						_allowDrag = false;
						_allowDrop = false;
						_isAddFlagHereAvailable = false;
						_isDeleteAvailable = false;
					}
					break;
			}
		}

		/// <summary>
		/// Removes the stored record through the bulk delete, passing a one-item list. Rows with no
		/// stored record are skipped.
		/// </summary>
		private void DeleteDatabaseRaceTimelineRecord()
		{
			if (_raceTimelineRecord == null)
			{
				return;
			}

			ScoringEngineGlobal.DataManager.BulkDeleteRaceTimelineRecords(new List<RaceTimelineRecord>() { _raceTimelineRecord });
		}

		#endregion Methods

		#region Commands

		#region TriggerUnknownDecoderPassingRecordCommand
		/// <summary>
		/// Each command below is created on first access and its handler is attached once, so
		/// repeated bindings share a single CommandStub.
		/// </summary>
		CommandStub _triggerUnknownDecoderPassingRecordCommand = null!;
		public System.Windows.Input.ICommand TriggerUnknownDecoderPassingRecordCommand
		{
			get
			{
				if (_triggerUnknownDecoderPassingRecordCommand == null)
				{
					_triggerUnknownDecoderPassingRecordCommand = new CommandStub();
					_triggerUnknownDecoderPassingRecordCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.triggerUnknownDecoderPassingRecordCommand_OnExecuting);
				}
				return _triggerUnknownDecoderPassingRecordCommand;
			}
		}

		/// <summary>
		/// Converts decoder passings at exactly this row's time, for this transponder, car and
		/// video frequency, into view models and hands each one to the owner's unknown-passing
		/// check with false.
		/// </summary>
		public void triggerUnknownDecoderPassingRecordCommand_OnExecuting(object parameter)
		{
			// This reads the stored field, not AllowDrag, so the check does not depend on whether
			// the race is running.
			if (_allowDrag == false)
			{
				return;
			}

			// Runs before the query, so any records it saves are included in the range search
			// below.
			DecoderHelper.SaveRecordsToDatabase();

			// The range starts and ends at the same microsecond, so only passings at exactly this
			// row's time match. An empty result returns without changes.
			var passingRecords = ScoringEngineGlobal.DataManager.GetPassingRecordsByTransponderNumberCarIDVideoFrequencyWithinMicrosecondsUTCRange(TransponderNumber, CarID, VideoFrequency, MicrosecondsUTC, MicrosecondsUTC);
			if (passingRecords.Count() == 0)
			{
				return;
			}

			foreach (var passingRecord in passingRecords)
			{
				var passingRecordViewModel = TimingEngineHelper.ConvertPassingRecordToPassingRecordViewModel(passingRecord);

				_raceViewModel.CheckCreateUnknownDecoderPassingRecordViewModel(passingRecordViewModel, false);
			}
		}
		#endregion

		#region AddPurpleFlagHereCommand
		CommandStub _addPurpleFlagHereCommand = null!;
		public System.Windows.Input.ICommand AddPurpleFlagHereCommand
		{
			get
			{
				if (_addPurpleFlagHereCommand == null)
				{
					_addPurpleFlagHereCommand = new CommandStub();
					_addPurpleFlagHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addPurpleFlagHereCommand_OnExecuting);
				}
				return _addPurpleFlagHereCommand;
			}
		}

		/// <summary>
		/// The flag is added only when the flag options are visible and this row allows add-flag,
		/// which also requires the race to be running. Passing rows are the only row types that can
		/// allow it.
		/// </summary>
		public void addPurpleFlagHereCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.IsFlagOptionsVisible == false)
			{
				return;
			}

			if (IsAddFlagHereAvailable == false)
			{
				return;
			}

			// The new flag goes 1 µs before this passing. Example: a row at 10,000,000 µs gives a
			// purple flag at 9,999,999 µs. The true argument is the difference from the calls that
			// announce an existing flag again.
			ScoringEngineGlobal.OnFlagTypeChange(TorteRex.TimingEngine.Enums.FlagType.Purple, MicrosecondsUTC - 1, true);

			Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): addPurpleFlagHereCommand_OnExecuting"), "WorkerLog.txt");

			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		#endregion

		#region AddGreenFlagHereCommand
		CommandStub _addGreenFlagHereCommand = null!;
		public System.Windows.Input.ICommand AddGreenFlagHereCommand
		{
			get
			{
				if (_addGreenFlagHereCommand == null)
				{
					_addGreenFlagHereCommand = new CommandStub();
					_addGreenFlagHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addGreenFlagHereCommand_OnExecuting);
				}
				return _addGreenFlagHereCommand;
			}
		}

		public void addGreenFlagHereCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.IsFlagOptionsVisible == false)
			{
				return;
			}

			if (IsAddFlagHereAvailable == false)
			{
				return;
			}

			// Same rule as the purple flag: the green flag is placed 1 µs before this row, and the
			// owner is then marked for recalculation.
			ScoringEngineGlobal.OnFlagTypeChange(TorteRex.TimingEngine.Enums.FlagType.Green, MicrosecondsUTC - 1, true);

			Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): addGreenFlagHereCommand_OnExecuting"), "WorkerLog.txt");

			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		#endregion

		#region AddYellowFlagHereCommand
		CommandStub _addYellowFlagHereCommand = null!;
		public System.Windows.Input.ICommand AddYellowFlagHereCommand
		{
			get
			{
				if (_addYellowFlagHereCommand == null)
				{
					_addYellowFlagHereCommand = new CommandStub();
					_addYellowFlagHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addYellowFlagHereCommand_OnExecuting);
				}
				return _addYellowFlagHereCommand;
			}
		}

		public void addYellowFlagHereCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.IsFlagOptionsVisible == false)
			{
				return;
			}

			if (IsAddFlagHereAvailable == false)
			{
				return;
			}

			// Same rule as the purple flag: the yellow flag is placed 1 µs before this row.
			ScoringEngineGlobal.OnFlagTypeChange(TorteRex.TimingEngine.Enums.FlagType.Yellow, MicrosecondsUTC - 1, true);

			Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): addYellowFlagHereCommand_OnExecuting"), "WorkerLog.txt");

			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		#endregion

		#region AddRedFlagHereCommand
		CommandStub _addRedFlagHereCommand = null!;
		public System.Windows.Input.ICommand AddRedFlagHereCommand
		{
			get
			{
				if (_addRedFlagHereCommand == null)
				{
					_addRedFlagHereCommand = new CommandStub();
					_addRedFlagHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addRedFlagHereCommand_OnExecuting);
				}
				return _addRedFlagHereCommand;
			}
		}

		public void addRedFlagHereCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.IsFlagOptionsVisible == false)
			{
				return;
			}

			if (IsAddFlagHereAvailable == false)
			{
				return;
			}

			// Same rule as the purple flag: the red flag is placed 1 µs before this row.
			ScoringEngineGlobal.OnFlagTypeChange(TorteRex.TimingEngine.Enums.FlagType.Red, MicrosecondsUTC - 1, true);

			Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): addRedFlagHereCommand_OnExecuting"), "WorkerLog.txt");

			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		#endregion

		#region AddWhiteFlagHereCommand
		CommandStub _addWhiteFlagHereCommand = null!;
		public System.Windows.Input.ICommand AddWhiteFlagHereCommand
		{
			get
			{
				if (_addWhiteFlagHereCommand == null)
				{
					_addWhiteFlagHereCommand = new CommandStub();
					_addWhiteFlagHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addWhiteFlagHereCommand_OnExecuting);
				}
				return _addWhiteFlagHereCommand;
			}
		}

		public void addWhiteFlagHereCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.IsFlagOptionsVisible == false)
			{
				return;
			}

			if (IsAddFlagHereAvailable == false)
			{
				return;
			}

			// Same rule as the purple flag: the white flag is placed 1 µs before this row.
			ScoringEngineGlobal.OnFlagTypeChange(TorteRex.TimingEngine.Enums.FlagType.White, MicrosecondsUTC - 1, true);

			Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): addWhiteFlagHereCommand_OnExecuting"), "WorkerLog.txt");

			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		#endregion

		#region AddCheckeredFlagHereCommand
		CommandStub _addCheckeredFlagHereCommand;
		public System.Windows.Input.ICommand AddCheckeredFlagHereCommand
		{
			get
			{
				if (_addCheckeredFlagHereCommand == null)
				{
					_addCheckeredFlagHereCommand = new CommandStub();
					_addCheckeredFlagHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addCheckeredFlagHereCommand_OnExecuting);
				}
				return _addCheckeredFlagHereCommand;
			}
		}

		public void addCheckeredFlagHereCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.IsFlagOptionsVisible == false)
			{
				return;
			}

			if (IsAddFlagHereAvailable == false)
			{
				return;
			}

			// Same rule as the purple flag: the checkered flag is placed 1 µs before this row.
			ScoringEngineGlobal.OnFlagTypeChange(TorteRex.TimingEngine.Enums.FlagType.Checkered, MicrosecondsUTC - 1, true);

			Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceTimelineRecordLiveViewModel): addCheckeredFlagHereCommand_OnExecuting"), "WorkerLog.txt");

			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		#endregion

		#region AddYellowLightHereCommand
		CommandStub _addYellowLightHereCommand;
		public System.Windows.Input.ICommand AddYellowLightHereCommand
		{
			get
			{
				if (_addYellowLightHereCommand == null)
				{
					_addYellowLightHereCommand = new CommandStub();
					_addYellowLightHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addYellowLightHereCommand_OnExecuting);
				}
				return _addYellowLightHereCommand;
			}
		}

		public void addYellowLightHereCommand_OnExecuting(object parameter)
		{
		}
		#endregion

		#region AddGreenLightHereCommand
		CommandStub _addGreenLightHereCommand;
		public System.Windows.Input.ICommand AddGreenLightHereCommand
		{
			get
			{
				if (_addGreenLightHereCommand == null)
				{
					_addGreenLightHereCommand = new CommandStub();
					_addGreenLightHereCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.addGreenLightHereCommand_OnExecuting);
				}
				return _addGreenLightHereCommand;
			}
		}

		public void addGreenLightHereCommand_OnExecuting(object parameter)
		{
		}
		#endregion

		#region DeleteCommand
		CommandStub _deleteCommand = null!;
		public System.Windows.Input.ICommand DeleteCommand
		{
			get
			{
				if (_deleteCommand == null)
				{
					_deleteCommand = new CommandStub();
					_deleteCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.deleteCommand_OnExecuting);
				}
				return _deleteCommand;
			}
		}

		/// <summary>
		/// Only flag-change and light-change rows can be deleted, and only while the race is
		/// running. Other row types are ignored by the switch below.
		/// </summary>
		public void deleteCommand_OnExecuting(object parameter)
		{
			if (_raceViewModel.IsRaceRunning == false)
			{
				return;
			}

			switch (TimelineRecordType)
			{
				case TimelineRecordType.FlagChange:
				case TimelineRecordType.LightChange:
					{
						// The stored record is deleted and the row is removed from the owner
						// before the flag lookup. This keeps the deleted flag from being found as
						// the latest one.
						DeleteDatabaseRaceTimelineRecord();

						_raceViewModel.RemoveRaceTimelineRecordLiveViewModel(this);

						// When no flag-change record with a flag type remains after the removal,
						// no flag is re-announced.
						var flagRecord = _raceViewModel.RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TimelineRecordType.FlagChange && x.FlagType != null).OrderBy(x => x.MicrosecondsUTC).LastOrDefault();

						if (flagRecord != null)
						{
							ScoringEngineGlobal.OnFlagTypeChange(flagRecord.FlagType!.Value, flagRecord.MicrosecondsUTC, false);
						}

						NotifyPropertyChanged(nameof(FlagType));
					}
					break;
			}
		}
		#endregion

		#endregion Commands
	}
}
