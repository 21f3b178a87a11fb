using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.ObjectModel;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

/// <summary>
/// Holds TimingEngine Model &lt;=&gt; ViewModel type conversion methods
/// </summary>
public static class TimingEngineHelper
{
    /// <summary>
    /// Creates ViewModel for a manual passing
    /// </summary>
    /// <param name="isForced">Gets or sets a value indicating if the passing is forced</param>
    /// <param name="decoderOrderNumber">Gets or sets the order number for the decoder handling this passing, usually an index 0 to devices available - 1</param>
    /// <param name="isStartTrigger">Gets or sets a value indicating if the record is for a start trigger</param>
    /// <param name="isSixtyFootLine">Gets or sets a value indicating if the record is 60ft pre-line trigger</param>
    /// <param name="isMidLine">Gets or sets a value indicating if the record is mid-line trigger</param>
    /// <param name="isHoleShot">Gets or sets a value indicating if the record is hole-shot trigger</param>
    /// <param name="isLapCounter">Gets or sets a value indicating if the record is for a lap counter</param>
    /// <param name="isFinishline">Gets or sets a value indicating if the record is for a finish line</param>
    /// <param name="sectorOrderNumberBefore">Gets or sets the index representing the sector before</param>
    /// <param name="sectorOrderNumberAfter">Gets or sets the index representing the sector after</param>
    /// <param name="splitOrderNumberBefore">Gets or sets the index representing the split before</param>
    /// <param name="splitOrderNumberAfter">Gets or sets the index representing the split after</param>
    /// <param name="segmentOrderNumberBefore">Gets or sets the index for the segment before. Null if no segment trigger</param>
    /// <param name="segmentOrderNumberAfter">Gets or sets the index for the segment after. Null if no segment trigger</param>
    /// <param name="isJokerLaneTrigger">Gets or sets a value if the trigger is a joker lane trigger</param>
    /// <param name="jokerLaneOrderNumber">Gets or sets the order number for the joker lane the passing occurred. Null if not a joker lane trigger</param>
    /// <param name="pitLaneOrderNumberBefore">Gets or sets the order number for the pit lane before. Is null when not a pit lane trigger</param>
    /// <param name="pitLaneOrderNumberAfter">Gets or sets the order number for the pit lane after. Is null when not a pit lane trigger</param>
    /// <param name="speedTrapOrderNumberBefore">Gets or sets the order number for the speed trap segment before. Is null when not a speed trap trigger</param>
    /// <param name="speedTrapOrderNumberAfter">Gets or sets the order number for the speed trap segment after. Is null when not a speed trap trigger</param>
    /// <param name="speedTrapBeforeLengthMeters">Gets or sets the length in meters for the segment before. Is null when not a speed trap trigger</param>
    /// <param name="microsecondsUTC">Gets or sets the microseconds UTC for this manual passing</param>
    /// <param name="manualNumber">Gets or sets the manual number for this manual passing. The manual number corresponds with the transponder or car ID</param>
    /// <returns>PassingRecordViewModel for a manual passing with values set</returns>
    public static PassingRecordViewModel CreateManualPassingRecordViewModel(
        bool isForced,
        long? decoderOrderNumber,
        bool? isStartTrigger,
        bool? isSixtyFootLine,
        bool? isMidLine,
        bool? isHoleShot,
        bool? isLapCounter,
        bool? isFinishline,
        long? sectorOrderNumberBefore,
        long? sectorOrderNumberAfter,
        long? splitOrderNumberBefore,
        long? splitOrderNumberAfter,
        long? segmentOrderNumberBefore,
        long? segmentOrderNumberAfter,
        bool? isJokerLaneTrigger,
        long? jokerLaneOrderNumber,
        long? pitLaneOrderNumberBefore,
        long? pitLaneOrderNumberAfter,
        long? speedTrapOrderNumberBefore,
        long? speedTrapOrderNumberAfter,
        decimal? speedTrapBeforeLengthMeters,
        long microsecondsUTC,
        long? manualNumber)
    {
        // Every optional argument that is null falls back to a default line layout: decoder 1,
        // sector, split and segment 1 on both sides, counted as a start trigger and a lap counter,
        // and no finish, sixty-foot, mid or hole-shot line. Changing any of these defaults changes
        // how a bare manual entry is scored.
        PassingRecordViewModel passingRecordViewModel = new PassingRecordViewModel
        {
            IsEdited = false,
            Type = PassingRecordType.Manual,
            IsFlagsPreset = false,
            IsValidLap = null,
            IsValidSector = null,
            IsValidSegment = null,
            IsBreakout = false,
            DecoderOrderNumber = decoderOrderNumber ?? 1,
            IsStartTrigger = isStartTrigger ?? true,
            IsSixtyFootLine = isSixtyFootLine ?? false,
            IsMidLine = isMidLine ?? false,
            IsHoleShot = isHoleShot ?? false,
            IsLapCounter = isLapCounter ?? true,
            IsFinishLine = isFinishline ?? false,
            SectorOrderNumberBefore = sectorOrderNumberBefore ?? 1,
            SectorOrderNumberAfter = sectorOrderNumberAfter ?? 1,
            SplitOrderNumberBefore = splitOrderNumberBefore ?? 1,
            SplitOrderNumberAfter = splitOrderNumberAfter ?? 1,
            SegmentOrderNumberBefore = segmentOrderNumberBefore ?? 1,
            SegmentOrderNumberAfter = segmentOrderNumberAfter ?? 1,
            IsJokerLaneTrigger = isJokerLaneTrigger ?? false,
            JokerLaneOrderNumber = jokerLaneOrderNumber != null ? jokerLaneOrderNumber : null,
            PitLaneOrderNumberBefore = pitLaneOrderNumberBefore != null ? pitLaneOrderNumberBefore : null,
            PitLaneOrderNumberAfter = pitLaneOrderNumberAfter != null ? pitLaneOrderNumberAfter : null,
            SpeedTrapOrderNumberBefore = speedTrapOrderNumberBefore != null ? speedTrapOrderNumberBefore : null,
            SpeedTrapOrderNumberAfter = speedTrapOrderNumberAfter != null ? speedTrapOrderNumberAfter : null,
            SpeedTrapBeforeLengthMeters = speedTrapBeforeLengthMeters != null ? speedTrapBeforeLengthMeters : null,
            DecoderMicroseconds = microsecondsUTC,
            DecoderMicrosecondsUTCAdjustment = 0,
            MicrosecondsUTC = microsecondsUTC,
            ReceivedDateTimeUTC = DateTime.UtcNow,
            ManualNumber = manualNumber,
            IsForced = isForced,
            TransponderType = null,
            TransponderNumber = null,
            CarID = null,
            VideoFrequency = null,
            LaneNumber = null,
            PassingNumber = null,
            NumberOfHits = null,
            SignalStrength = null,
            Voltage = null,
            TemperatureCelcius = null,
            RawRecordData = string.Empty,
        };

        return passingRecordViewModel;
    }

    /// <summary>
    /// Converts a GPSRecords to GPSRecordViewModels
    /// </summary>
    /// <param name="gpsRecords">GPSRecords for conversion</param>
    /// <returns>GPSRecordViewModels</returns>
    public static List<GPSRecordViewModel> ConvertGPSRecordsToGPSRecordViewModels(this List<GPSRecord> gpsRecords)
    {
        // The result keeps the input order and has one model per record. An empty list gives an
        // empty list, and a null list throws.
        List<GPSRecordViewModel> gpsRecordViewModels = new List<GPSRecordViewModel>();

        foreach (var gpsRecord in gpsRecords)
        {
            GPSRecordViewModel gpsRecordViewModel = ConvertGPSRecordToGPSRecordViewModel(
                gpsRecord: gpsRecord);

            gpsRecordViewModels.Add(gpsRecordViewModel);
        }

        return gpsRecordViewModels;
    }

    /// <summary>
    /// Converts a GPSRecord to a GPSRecordViewModel
    /// </summary>
    /// <param name="gpsRecord">GPSRecord for conversion</param>
    /// <returns>GPSRecordViewModel</returns>
    public static GPSRecordViewModel ConvertGPSRecordToGPSRecordViewModel(GPSRecord gpsRecord)
    {
        // The fields are copied one to one with no unit or time conversion, so SpeedKPH and the
        // microsecond values keep the stored meaning.
        GPSRecordViewModel gpsRecordViewModel = new GPSRecordViewModel
        {
            TransponderNumber = gpsRecord.TransponderNumber,
            DecoderMicroseconds = gpsRecord.DecoderMicroseconds,
            DecoderMicrosecondsUTCAdjustment = gpsRecord.DecoderMicrosecondsUTCAdjustment,
            MicrosecondsUTC = gpsRecord.MicrosecondsUTC,
            Latitude = gpsRecord.Latitude,
            Longitude = gpsRecord.Longitude,
            SpeedKPH = gpsRecord.SpeedKPH,
        };

        return gpsRecordViewModel;
    }

    /// <summary>
    /// Converts PassingRecordViewModel to a PassingRecord
    /// </summary>
    /// <param name="passingRecordViewModel">PassingRecordViewModel to convert</param>
    /// <returns>PassingRecord</returns>
    public static PassingRecord ConvertPassingRecordViewModelIntoPassingRecord(PassingRecordViewModel passingRecordViewModel)
    {
        // IsEdited, IsFlagsPreset, the validity flags and IsBreakout belong only to the screen
        // model and are dropped here.
        PassingRecord passingRecord = new PassingRecord
        {
            Type = passingRecordViewModel.Type,
            DecoderOrderNumber = passingRecordViewModel.DecoderOrderNumber,
            IsStagingLine = passingRecordViewModel.IsStagingLine,
            IsStartTrigger = passingRecordViewModel.IsStartTrigger,
            IsSixtyFootLine = passingRecordViewModel.IsSixtyFootLine,
            IsMidLine = passingRecordViewModel.IsMidLine,
            IsHoleShot = passingRecordViewModel.IsHoleShot,
            IsLapCounter = passingRecordViewModel.IsLapCounter,
            IsFinishLine = passingRecordViewModel.IsFinishLine,
            SectorOrderNumberBefore = passingRecordViewModel.SectorOrderNumberBefore,
            SectorOrderNumberAfter = passingRecordViewModel.SectorOrderNumberAfter,
            SplitOrderNumberBefore = passingRecordViewModel.SplitOrderNumberBefore,
            SplitOrderNumberAfter = passingRecordViewModel.SplitOrderNumberAfter,
            SegmentOrderNumberBefore = passingRecordViewModel.SegmentOrderNumberBefore,
            SegmentOrderNumberAfter = passingRecordViewModel.SegmentOrderNumberAfter,
            IsJokerLaneTrigger = passingRecordViewModel.IsJokerLaneTrigger,
            JokerLaneOrderNumber = passingRecordViewModel.JokerLaneOrderNumber,
            PitLaneOrderNumberBefore = passingRecordViewModel.PitLaneOrderNumberBefore,
            PitLaneOrderNumberAfter = passingRecordViewModel.PitLaneOrderNumberAfter,
            SpeedTrapOrderNumberBefore = passingRecordViewModel.SpeedTrapOrderNumberBefore,
            SpeedTrapOrderNumberAfter = passingRecordViewModel.SpeedTrapOrderNumberAfter,
            SpeedTrapBeforeLengthMeters = passingRecordViewModel.SpeedTrapBeforeLengthMeters,
            DecoderMicroseconds = passingRecordViewModel.DecoderMicroseconds,
            DecoderMicrosecondsUTCAdjustment = passingRecordViewModel.DecoderMicrosecondsUTCAdjustment,
            MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
            ReceivedDateTimeUTC = passingRecordViewModel.ReceivedDateTimeUTC,
            ManualNumber = passingRecordViewModel.ManualNumber,
            IsForced = passingRecordViewModel.IsForced,
            TransponderType = passingRecordViewModel.TransponderType,
            TransponderNumber = passingRecordViewModel.TransponderNumber,
            CarID = passingRecordViewModel.CarID,
            VideoFrequency = passingRecordViewModel.VideoFrequency,
            LaneNumber = passingRecordViewModel.LaneNumber,
            PassingNumber = passingRecordViewModel.PassingNumber,
            NumberOfHits = passingRecordViewModel.NumberOfHits,
            SignalStrength = passingRecordViewModel.SignalStrength,
            Voltage = passingRecordViewModel.Voltage,
            TemperatureCelcius = passingRecordViewModel.TemperatureCelcius,
            RawRecordData = passingRecordViewModel.RawRecordData,
        };

        return passingRecord;
    }

    /// <summary>
    /// Converts a PassingRecords to PassingRecordViewModels
    /// </summary>
    /// <param name="passingRecords">PassingRecords for conversion</param>
    /// <returns>PassingRecordViewModels</returns>
    public static List<PassingRecordViewModel> ConvertPassingRecordsToPassingRecordViewModels(this List<PassingRecord> passingRecords)
    {
        // The result keeps the input order and has one model per record. An empty list gives an
        // empty list, and a null list throws.
        List<PassingRecordViewModel> passingRecordViewModels = new List<PassingRecordViewModel>();

        foreach (var passingRecord in passingRecords)
        {
            PassingRecordViewModel passingRecordViewModel = ConvertPassingRecordToPassingRecordViewModel(
                passingRecord: passingRecord);

            passingRecordViewModels.Add(passingRecordViewModel);
        }

        return passingRecordViewModels;
    }

    /// <summary>
    /// Converts a PassingRecord to a PassingRecordViewModel
    /// </summary>
    /// <param name="passingRecord">PassingRecord for conversion</param>
    /// <returns>PassingRecordViewModel</returns>
    public static PassingRecordViewModel ConvertPassingRecordToPassingRecordViewModel(PassingRecord passingRecord)
    {
        // A loaded record always starts unedited, with validity and breakout left unknown (null)
        // so that scoring can decide them again. Band and Channel are not stored on the record and
        // always start null.
        PassingRecordViewModel passingRecordViewModel = new PassingRecordViewModel
        {
            IsEdited = false,
            Type = passingRecord.Type,
            IsFlagsPreset = false,
            IsValidLap = null,
            IsValidSector = null,
            IsValidSegment = null,
            IsBreakout = null,
            IsForced = passingRecord.IsForced,
            DecoderOrderNumber = passingRecord.DecoderOrderNumber,
            IsStagingLine = passingRecord.IsStagingLine,
            IsStartTrigger = passingRecord.IsStartTrigger,
            IsSixtyFootLine = passingRecord.IsSixtyFootLine,
            IsMidLine = passingRecord.IsMidLine,
            IsHoleShot = passingRecord.IsHoleShot,
            IsLapCounter = passingRecord.IsLapCounter,
            IsFinishLine = passingRecord.IsFinishLine,
            SectorOrderNumberBefore = passingRecord.SectorOrderNumberBefore,
            SectorOrderNumberAfter = passingRecord.SectorOrderNumberAfter,
            SplitOrderNumberBefore = passingRecord.SplitOrderNumberBefore,
            SplitOrderNumberAfter = passingRecord.SplitOrderNumberAfter,
            SegmentOrderNumberBefore = passingRecord.SegmentOrderNumberBefore,
            SegmentOrderNumberAfter = passingRecord.SegmentOrderNumberAfter,
            IsJokerLaneTrigger = passingRecord.IsJokerLaneTrigger,
            JokerLaneOrderNumber = passingRecord.JokerLaneOrderNumber,
            PitLaneOrderNumberBefore = passingRecord.PitLaneOrderNumberBefore,
            PitLaneOrderNumberAfter = passingRecord.PitLaneOrderNumberAfter,
            SpeedTrapOrderNumberBefore = passingRecord.SpeedTrapOrderNumberBefore,
            SpeedTrapOrderNumberAfter = passingRecord.SpeedTrapOrderNumberAfter,
            SpeedTrapBeforeLengthMeters = passingRecord.SpeedTrapBeforeLengthMeters,
            DecoderMicroseconds = passingRecord.DecoderMicroseconds,
            DecoderMicrosecondsUTCAdjustment = passingRecord.DecoderMicrosecondsUTCAdjustment,
            MicrosecondsUTC = passingRecord.MicrosecondsUTC,
            ReceivedDateTimeUTC = passingRecord.ReceivedDateTimeUTC,
            ManualNumber = passingRecord.ManualNumber,
            TransponderType = passingRecord.TransponderType,
            TransponderNumber = passingRecord.TransponderNumber,
            CarID = passingRecord.CarID,
            Band = null,
            Channel = null,
            VideoFrequency = passingRecord.VideoFrequency,
            LaneNumber = passingRecord.LaneNumber,
            PassingNumber = passingRecord.PassingNumber,
            NumberOfHits = passingRecord.NumberOfHits,
            SignalStrength = passingRecord.SignalStrength,
            Voltage = passingRecord.Voltage,
            TemperatureCelcius = passingRecord.TemperatureCelcius,
            RawRecordData = passingRecord.RawRecordData,
        };

        return passingRecordViewModel;
    }

    /// <summary>
    /// Convert EditedRaceLaps of a RaceEntryViewModel to PassingRecordEditViewModels
    /// </summary>
    /// <param name="raceEntryViewModel"></param>
    /// <param name="isFlagsPreset"></param>
    /// <returns></returns>
    public static List<PassingRecordEditViewModel> ConvertRaceEntryViewModelEditedRaceLapsToPassingRecordEditViewModels(this RaceEntryViewModel raceEntryViewModel, bool isFlagsPreset)
    {
        // A missing entry yields an empty list, not null, so callers can merge the results without
        // checking.
        if (raceEntryViewModel == null)
        {
            return new List<PassingRecordEditViewModel>();
        }

        // Only laps flagged as edited become edit entries. Unchanged laps are left out, so the
        // result can be empty even for an entry with laps.
        List<RaceLapViewModel> editedRaceLaps = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsEdited == true).ToList();

        List<PassingRecordEditViewModel> passingRecordEditViewModels = new List<PassingRecordEditViewModel>();

        foreach (var raceLapViewModel in editedRaceLaps)
        {
            // isFlagsPreset is passed on, but the per-lap conversion does not use it.
            PassingRecordEditViewModel passingRecordEditViewModel = ConvertRaceLapViewModelToPassingRecordEditViewModel(
                raceLapViewModel: raceLapViewModel,
                isFlagsPreset: isFlagsPreset,
                manualNumber: raceEntryViewModel.ManualNumber); // For manual lap entry, ManualNumber is used

            passingRecordEditViewModels.Add(passingRecordEditViewModel);
        }

        return passingRecordEditViewModels;
    }

    /// <summary>
    /// Convert RaceLapViewModel to a PassingRecordEditViewModel
    /// </summary>
    /// <param name="raceLapViewModel"></param>
    /// <param name="isFlagsPreset"></param>
    /// <param name="manualNumber"></param>
    /// <returns></returns>
    public static PassingRecordEditViewModel ConvertRaceLapViewModelToPassingRecordEditViewModel(RaceLapViewModel raceLapViewModel, bool isFlagsPreset, long? manualNumber)
    {
        // Only the lap validity flag is set. Sector and segment validity stay null so this edit
        // does not overwrite them. Type, breakout and forced come from the lap itself.
        PassingRecordEditViewModel passingRecordEditViewModel = new PassingRecordEditViewModel
        {
            Type = raceLapViewModel.LapType,
            IsValidLap = raceLapViewModel.IsValid,
            IsValidSector = null,
            IsValidSegment = null,
            IsBreakout = raceLapViewModel.IsBreakout,
            ManualNumber = manualNumber,
            IsForced = raceLapViewModel.IsForced,
            MicrosecondsUTC = raceLapViewModel.MicrosecondsUTC,
        };

        return passingRecordEditViewModel;
    }

    /// <summary>
    /// Convert EditedRaceSectors of a RaceEntryViewModel to PassingRecordEditViewModels
    /// </summary>
    /// <param name="raceEntryViewModel"></param>
    /// <param name="isFlagsPreset"></param>
    /// <returns></returns>
    public static List<PassingRecordEditViewModel> ConvertRaceEntryViewModelEditedRaceSectorsToPassingRecordEditViewModels(this RaceEntryViewModel raceEntryViewModel, bool isFlagsPreset)
    {
        if (raceEntryViewModel == null)
        {
            return new List<PassingRecordEditViewModel>();
        }

        // Only sectors flagged as edited become edit entries, and a missing entry yields an empty
        // list instead of null.
        List<RaceSectorViewModel> editedRaceSectors = raceEntryViewModel.RaceSectorViewModels.Where(x => x.IsEdited == true).ToList();

        List<PassingRecordEditViewModel> passingRecordEditViewModels = new List<PassingRecordEditViewModel>();

        foreach (var raceSectorViewModel in editedRaceSectors)
        {
            PassingRecordEditViewModel passingRecordEditViewModel = ConvertRaceSectorViewModelToPassingRecordEditViewModel(
                raceSectorViewModel: raceSectorViewModel,
                isFlagsPreset: isFlagsPreset,
                manualNumber: raceEntryViewModel.ManualNumber); // For manual lap entry, ManualNumber is used

            passingRecordEditViewModels.Add(passingRecordEditViewModel);
        }

        return passingRecordEditViewModels;
    }

    /// <summary>
    /// Convert RaceSectorViewModel to a PassingRecordEditViewModel
    /// </summary>
    /// <param name="raceSectorViewModel"></param>
    /// <param name="isFlagsPreset"></param>
    /// <param name="manualNumber"></param>
    /// <returns></returns>
    public static PassingRecordEditViewModel ConvertRaceSectorViewModelToPassingRecordEditViewModel(RaceSectorViewModel raceSectorViewModel, bool isFlagsPreset, long? manualNumber)
    {
        // A sector edit is always recorded as a normal passing that is neither forced nor a
        // breakout. Only IsValidSector is carried over, so lap and segment validity are left
        // untouched.
        PassingRecordEditViewModel passingRecordEditViewModel = new PassingRecordEditViewModel
        {
            Type = PassingRecordType.Passing,
            IsValidLap = null,
            IsValidSector = raceSectorViewModel.IsValid,
            IsValidSegment = null,
            IsBreakout = false,
            ManualNumber = manualNumber,
            IsForced = false,
            MicrosecondsUTC = raceSectorViewModel.MicrosecondsUTC,
        };

        return passingRecordEditViewModel;
    }

    /// <summary>
    /// Convert EditedRaceSegments of a RaceEntryViewModel to PassingRecordEditViewModels
    /// </summary>
    /// <param name="raceEntryViewModel"></param>
    /// <param name="isFlagsPreset"></param>
    /// <returns></returns>
    public static List<PassingRecordEditViewModel> ConvertRaceEntryViewModelEditedRaceSegmentsToPassingRecordEditViewModels(this RaceEntryViewModel raceEntryViewModel, bool isFlagsPreset)
    {
        if (raceEntryViewModel == null)
        {
            return new List<PassingRecordEditViewModel>();
        }

        // Only segments flagged as edited become edit entries, and a missing entry yields an empty
        // list instead of null.
        List<RaceSegmentViewModel> editedRaceSegments = raceEntryViewModel.RaceSegmentViewModels.Where(x => x.IsEdited == true).ToList();

        List<PassingRecordEditViewModel> passingRecordEditViewModels = new List<PassingRecordEditViewModel>();

        foreach (var raceSegmentViewModel in editedRaceSegments)
        {
            PassingRecordEditViewModel passingRecordEditViewModel = ConvertRaceSegmentViewModelToPassingRecordEditViewModel(
                raceSegmentViewModel: raceSegmentViewModel,
                isFlagsPreset: isFlagsPreset,
                manualNumber: raceEntryViewModel.ManualNumber); // For manual lap entry, ManualNumber is used

            passingRecordEditViewModels.Add(passingRecordEditViewModel);
        }

        return passingRecordEditViewModels;
    }

    /// <summary>
    /// Convert RaceSegmentViewModel to a PassingRecordEditViewModel
    /// </summary>
    /// <param name="raceSegmentViewModel"></param>
    /// <param name="isFlagsPreset"></param>
    /// <param name="manualNumber"></param>
    /// <returns></returns>
    public static PassingRecordEditViewModel ConvertRaceSegmentViewModelToPassingRecordEditViewModel(RaceSegmentViewModel raceSegmentViewModel, bool isFlagsPreset, long? manualNumber)
    {
        // A segment edit is always recorded as a normal passing that is neither forced nor a
        // breakout. Only IsValidSegment is carried over, so lap and segment validity are left
        // untouched.
        PassingRecordEditViewModel passingRecordEditViewModel = new PassingRecordEditViewModel
        {
            Type = PassingRecordType.Passing,
            IsValidLap = null,
            IsValidSector = null,
            IsValidSegment = raceSegmentViewModel.IsValid,
            IsBreakout = false,
            ManualNumber = manualNumber,
            IsForced = false,
            MicrosecondsUTC = raceSegmentViewModel.MicrosecondsUTC,
        };

        return passingRecordEditViewModel;
    }

    /// <summary>
    /// Converts ObservableCollection of PracticeSessionLiveViewModels to PracticeSessionViewModels
    /// </summary>
    /// <param name="practiceSessionLiveViewModels"></param>
    /// <returns>PracticeSessionViewModels</returns>
    public static List<PracticeSessionViewModel>? ConvertPracticeSessionLiveViewModelsToPracticeSessionViewModels(ObservableCollection<PracticeSessionLiveViewModel>? practiceSessionLiveViewModels)
    {
        // Null stays null here, unlike the edit conversions, which return an empty list.
        if (practiceSessionLiveViewModels == null)
        {
            return null;
        }

        List<PracticeSessionViewModel> practiceSessionViewModels = new List<PracticeSessionViewModel>();

        foreach (var practiceSessionLiveViewModel in practiceSessionLiveViewModels)
        {
            // The same objects are added as their base type; nothing is copied, so changes made
            // through either list show in both.
            practiceSessionViewModels.Add(practiceSessionLiveViewModel);
        }

        return practiceSessionViewModels;
    }

    /// <summary>
    /// Converts ObservableCollection of RaceEntryLiveViewModels to RaceEntryViewModels
    /// </summary>
    /// <param name="raceEntryLiveViewModels"></param>
    /// <returns>RaceEntryViewModels</returns>
    public static ObservableCollection<RaceEntryViewModel>? ConvertRaceEntryLiveViewModelsToRaceEntryViewModels(this ObservableCollection<RaceEntryLiveViewModel>? raceEntryLiveViewModels)
    {
        if (raceEntryLiveViewModels == null)
        {
            return null;
        }

        // A new collection is built, but the entries are the same live objects seen through the
        // base type.
        ObservableCollection<RaceEntryViewModel> raceEntryViewModels = new ObservableCollection<RaceEntryViewModel>();

        foreach (var raceEntryLiveViewModel in raceEntryLiveViewModels)
        {
            raceEntryViewModels.Add(raceEntryLiveViewModel);
        }

        return raceEntryViewModels;
    }

    /// <summary>
    /// Converts ObservableCollection of EditorRaceEntryViewModels to RaceEntryViewModels
    /// </summary>
    /// <param name="editorRaceEntryViewModels"></param>
    /// <returns>RaceEntryViewModels</returns>
    public static ObservableCollection<RaceEntryViewModel>? ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(ObservableCollection<EditorRaceEntryViewModel>? editorRaceEntryViewModels)
    {
        if (editorRaceEntryViewModels == null)
        {
            return null;
        }

        // The list overload does the conversion. It cannot return null here because the input was
        // already checked.
        return new ObservableCollection<RaceEntryViewModel>(ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(editorRaceEntryViewModels.ToList()));
    }

    /// <summary>
    /// Converts List of EditorRaceEntryViewModels to RaceEntryViewModels
    /// </summary>
    /// <param name="editorRaceEntryViewModels"></param>
    /// <returns>RaceEntryViewModels</returns>
    public static List<RaceEntryViewModel>? ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(List<EditorRaceEntryViewModel>? editorRaceEntryViewModels)
    {
        if (editorRaceEntryViewModels == null)
        {
            return null;
        }

        List<RaceEntryViewModel> raceEntryViewModels = new List<RaceEntryViewModel>();

        foreach (var editorRaceEntryViewModel in editorRaceEntryViewModels)
        {
            // The same editor objects are added as their base type; they are not copies.
            raceEntryViewModels.Add(editorRaceEntryViewModel);
        }

        return raceEntryViewModels;
    }

    /// <summary>
    /// Checks validity of the GPSRecordViewModelArguments event parameter
    /// </summary>
    /// <param name="gpsRecordViewModelReceivedArguments">Parameter to check</param>
    /// <returns>True for valid, false for not valid</returns>
    public static bool IsGPSRecordViewModelArgumentsValid(GPSRecordViewModelArguments gpsRecordViewModelReceivedArguments)
    {
        // A null argument object and a null record are both treated as unusable, so event handlers
        // stop before touching the record.
        if (gpsRecordViewModelReceivedArguments == null)
        {
            return false; // Arguments not valid, stop the process
        }

        if (gpsRecordViewModelReceivedArguments.GPSRecordViewModel == null)
        {
            return false; // Record not valid, stop the process
        }

        return true;
    }

    /// <summary>
    /// Checks validity of the CANRecordViewModelArguments event parameter
    /// </summary>
    /// <param name="canRecordViewModelReceivedArguments">Parameter to check</param>
    /// <returns>True for valid, false for not valid</returns>
    public static bool IsCANRecordViewModelArgumentsValid(CANRecordViewModelArguments canRecordViewModelReceivedArguments)
    {
        // A null argument object and a null record are both treated as unusable, so event handlers
        // stop before touching the record.
        if (canRecordViewModelReceivedArguments == null)
        {
            return false; // Arguments not valid, stop the process
        }

        if (canRecordViewModelReceivedArguments.CANRecordViewModel == null)
        {
            return false; // Record not valid, stop the process
        }

        return true;
    }

    /// <summary>
    /// Checks validity of the PassingRecordViewModelArguments event parameter
    /// </summary>
    /// <param name="passingRecordViewModelArguments">Parameter to check</param>
    /// <returns>True for valid, false for not valid</returns>
    public static bool IsPassingRecordViewModelArgumentsValid(PassingRecordViewModelArguments passingRecordViewModelArguments)
    {
        // A null argument object or a null record is rejected first, before any field of the
        // passing is read.
        if (passingRecordViewModelArguments == null)
        {
            return false; // Arguments not valid, stop the process
        }

        if (passingRecordViewModelArguments.PassingRecordViewModel == null)
        {
            return false; // Passing not valid, stop the process
        }

        // Only decoder passings must name who crossed; manual and other types are accepted here
        // without any identity field, since a manual entry is identified by ManualNumber instead.
        if (passingRecordViewModelArguments.PassingRecordViewModel.Type == PassingRecordType.Passing)
        {
            // The nested checks reject the passing only when all five identity fields are null
            // together. Any one of transponder type, transponder number, car ID, video frequency
            // or lane number being set is enough to keep it.
            if (passingRecordViewModelArguments.PassingRecordViewModel.TransponderType == null)
            {
                if (passingRecordViewModelArguments.PassingRecordViewModel.TransponderNumber == null)
                {
                    if (passingRecordViewModelArguments.PassingRecordViewModel.CarID == null)
                    {
                        if (passingRecordViewModelArguments.PassingRecordViewModel.VideoFrequency == null)
                        {
                            if (passingRecordViewModelArguments.PassingRecordViewModel.LaneNumber == null)
                            {
                                return false; // Passing has no transponder fields set and is therefore not valid, stop the process
                            }
                        }
                    }
                }
            }
        }

        // Valid
        return true;
    }
}
