/*
 * Presents one driver's result at one series event, reading most values from a SeriesEventResult
 * model object and the related track, event, series event and manufacturer objects. Point edits
 * flow from PointsAdjustment or the add and subtract commands into SetPointsAdjustmentInMemory,
 * which recomputes PointsAfterAdjustment and tells the owning SeriesResultViewModel. RefreshResult
 * copies recalculated placement data from another instance, and the multi-main values are kept in
 * memory only. Save inserts or updates the model by its LID through
 * ScoringEngineGlobal.DataManager, and Delete removes saved round results, the result itself and
 * this object from the owner's list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
  public class SeriesEventResultViewModel : ViewModelBase
  {
    /// <summary>
    /// Owner that supplies SeriesResultLID, DriverLID and the race class, receives point-adjustment
    /// notices, and holds the list Delete removes this object from; ChangeSeriesResultViewModel can
    /// replace it.
    /// </summary>
    private SeriesResultViewModel _seriesResultViewModel;
    /// <summary>
    /// Model object that most properties read and write; LID 0 marks a result not yet stored, and
    /// Save replaces it with the object DataManager returns on insert.
    /// </summary>
    private SeriesEventResult _seriesEventResult;
    private SeriesEvent _seriesEvent;
    private Model.Track _track;
    private Event _trackEvent;
    private GlobalManufacturer _globalManufacturer;
    private GlobalChassisManufacturer _globalChassisManufacturer;

    /// <summary>
    /// Values for up to three mains. Only SetMultiMainInMemoryProperties writes them, and it raises
    /// no change notifications, so bindings see new values only when they read again.
    /// </summary>
    private Int64 _multiMainCount;
    private Int64? _singleMainRaceID;
    private Int64? _singleMainRaceLID;
    private Int64? _singleMainPosition;
    private Decimal? _singleMainPoints;
    private Int64? _doubleMainRaceID;
    private Int64? _doubleMainRaceLID;
    private Int64? _doubleMainPosition;
    private Decimal? _doubleMainPoints;
    private Int64? _tripleMainRaceID;
    private Int64? _tripleMainRaceLID;
    private Int64? _tripleMainPosition;
    private Decimal? _tripleMainPoints;

    /// <summary>
    /// Round-level results under this event result; starts empty from Initialize, and each child's
    /// Delete removes itself from this list.
    /// </summary>
    private List<SeriesEventRoundResultViewModel> _seriesEventRoundResultViewModels;

    private CommandStub _addAdjustmentPointCommand;
    private CommandStub _subtractAdjustmentPointCommand;

    public Int64 SeriesResultLID { get { return _seriesResultViewModel.SeriesResultLID; } }
    public Int64 SeriesEventResultLID { get { return _seriesEventResult.LID; } }
    public Boolean IsInvalid { get { return _seriesEventResult.IsInvalid; } }
    public Boolean IsDropped { get { return _seriesEventResult.IsDropped; } }
    public Decimal PointsBeforeAdjustment { get { return _seriesEventResult.PointsBeforeAdjustment; } }
    /// <summary>
    /// Skips equal values; otherwise it goes through SetPointsAdjustmentInMemory so
    /// PointsAfterAdjustment and the owner are updated as well.
    /// </summary>
    public Decimal PointsAdjustment { get { return _seriesEventResult.PointsAdjustment; } set { if (_seriesEventResult.PointsAdjustment != value) { SetPointsAdjustmentInMemory(value); } } }
    public Decimal PointsAfterAdjustment { get { return _seriesEventResult.PointsAfterAdjustment; } }
    /// <summary>
    /// Writes the model directly and touches neither the point totals nor the owner.
    /// </summary>
    public String PointsAdjustmentNotes { get { return _seriesEventResult.PointsAdjustmentNotes; } set { if (_seriesEventResult.PointsAdjustmentNotes != value) { _seriesEventResult.PointsAdjustmentNotes = value; NotifyPropertyChanged("PointsAdjustmentNotes"); } } }
    public Int64 PointMultiplier { get { return _seriesEventResult.PointMultiplier; } }
    public Int64 FinalPosition { get { return _seriesEventResult.FinalPosition; } }
    public Int64 FinalPositionInSeries { get { return _seriesEventResult.FinalPositionInSeries; } }
    public Boolean IsInMainRound { get { return _seriesEventResult.IsInMainRound; } }
    public Boolean MainIsDisqualified { get { return _seriesEventResult.MainIsDisqualified; } }
    public Boolean MainIsDidNotStart { get { return _seriesEventResult.MainIsDidNotStart; } }
    public Boolean MainIsDidNotFinish { get { return _seriesEventResult.MainIsDidNotFinish; } }
    public Int64 MainLapsInFirst { get { return _seriesEventResult.MainLapsInFirst; } }
    public Int64 MainLapsInSecond { get { return _seriesEventResult.MainLapsInSecond; } }
    public Int64 MainLapsInThird { get { return _seriesEventResult.MainLapsInThird; } }
    public Int64 MainLaps { get { return _seriesEventResult.MainLaps; } }
    public Decimal MainTimeAheadOfNext { get { return _seriesEventResult.MainTimeAheadOfNext; } }
    public Int64 QualifyingPosition { get { return _seriesEventResult.QualifyingPosition; } }
    public Int64 QualifyingPositionInSeries { get { return _seriesEventResult.QualifyingPositionInSeries; } }
    public String FinalResultRaceDisplay { get { return _seriesEventResult.FinalResultRaceDisplay; } }

    public Int64 TrackLID { get { return _track.LID; } }
    public String TrackName { get { return _track.Name; } }
    public Int64? EventID { get { return _trackEvent.ID; } }
    public Int64 EventLID { get { return _trackEvent.LID; } }
    public String EventName { get { return _trackEvent.Name; } }
    public DateTime EventStartDateTime { get { return _trackEvent.StartDateTime; } }
    public DateTime EventEndDateTime { get { return _trackEvent.EndDateTime; } }

    public Int64 DriverLID { get { return _seriesResultViewModel.DriverLID; } }
    /// <summary>
    /// Reads through the owner's RaceClass, so it follows whichever owner
    /// ChangeSeriesResultViewModel last set.
    /// </summary>
    public Int64 RaceClassLID { get { return _seriesResultViewModel.RaceClass.LID; } }
    public GlobalManufacturer GlobalManufacturer { get { return _globalManufacturer; } }
    public GlobalChassisManufacturer GlobalChassisManufacturer { get { return _globalChassisManufacturer; } }

    public SeriesEventPointSourceType SeriesEventPointSourceType { get { return _seriesEvent.PointSourceType; } }
    public SeriesEventPositionsCountedType SeriesEventPositionsCountedType { get { return _seriesEvent.PositionsCountedType; } }

    public Int64 MultiMainCount { get { return _multiMainCount; } }
    public Int64? SingleMainRaceID { get { return _singleMainRaceID; } }
    public Int64? SingleMainRaceLID { get { return _singleMainRaceLID; } }
    public Int64? SingleMainPosition { get { return _singleMainPosition; } }
    public Decimal? SingleMainPoints { get { return _singleMainPoints; } }
    public Int64? DoubleMainRaceID { get { return _doubleMainRaceID; } }
    public Int64? DoubleMainRaceLID { get { return _doubleMainRaceLID; } }
    public Int64? DoubleMainPosition { get { return _doubleMainPosition; } }
    public Decimal? DoubleMainPoints { get { return _doubleMainPoints; } }
    public Int64? TripleMainRaceID { get { return _tripleMainRaceID; } }
    public Int64? TripleMainRaceLID { get { return _tripleMainRaceLID; } }
    public Int64? TripleMainPosition { get { return _tripleMainPosition; } }
    public Decimal? TripleMainPoints { get { return _tripleMainPoints; } }

    /// <summary>
    /// Compares list references only; replacing items inside the same list raises nothing.
    /// </summary>
    public List<SeriesEventRoundResultViewModel> SeriesEventRoundResultViewModels { get { return _seriesEventRoundResultViewModels; } set { if (_seriesEventRoundResultViewModels != value) { _seriesEventRoundResultViewModels = value; NotifyPropertyChanged("SeriesEventRoundResultViewModels"); } } }

    public SeriesEventResultViewModel(SeriesResultViewModel seriesResultViewModel, SeriesEvent seriesEvent, SeriesEventResult seriesEventResult, Model.Track track, Event trackEvent, GlobalManufacturer globalManufacturer, GlobalChassisManufacturer globalChassisManufacturer)
    {
      _seriesResultViewModel = seriesResultViewModel;
      _seriesEvent = seriesEvent;
      _seriesEventResult = seriesEventResult;
      _track = track;
      _trackEvent = trackEvent;
      _globalManufacturer = globalManufacturer;
      _globalChassisManufacturer = globalChassisManufacturer;

      // Runs after the fields are assigned so SeriesEventRoundResultViewModels is non-null from
      // construction on.
      Initialize();
    }

    /// <summary>
    /// Only the reference changes; no notification is raised even though SeriesResultLID, DriverLID
    /// and RaceClassLID now read from the new owner.
    /// </summary>
    public void ChangeSeriesResultViewModel(SeriesResultViewModel seriesResultViewModel)
    {
      _seriesResultViewModel = seriesResultViewModel;
    }

    /// <summary>
    /// Writes IsDropped without a change notification and without recomputing any points.
    /// </summary>
    public void SetIsDropped(Boolean isDropped)
    {
      _seriesEventResult.IsDropped = isDropped;
    }

    /// <summary>
    /// Copies seventeen placement and main-race fields from a recalculated instance, but only when
    /// at least one differs; then all seventeen are assigned and notified together. Points, the
    /// adjustment and its notes are not copied here. Example: if only MainLaps went from 12 to 13,
    /// every listed property still gets a notification.
    /// </summary>
    public void RefreshResult(SeriesEventResultViewModel seriesEventResultViewModel)
    {
      if (_seriesEventResult.IsInvalid != seriesEventResultViewModel.IsInvalid ||
          _seriesEventResult.IsDropped != seriesEventResultViewModel.IsDropped ||
          _seriesEventResult.PointMultiplier != seriesEventResultViewModel.PointMultiplier ||
          _seriesEventResult.FinalPosition != seriesEventResultViewModel.FinalPosition ||
          _seriesEventResult.FinalPositionInSeries != seriesEventResultViewModel.FinalPositionInSeries ||
          _seriesEventResult.IsInMainRound != seriesEventResultViewModel.IsInMainRound ||
          _seriesEventResult.MainIsDisqualified != seriesEventResultViewModel.MainIsDisqualified ||
          _seriesEventResult.MainIsDidNotStart != seriesEventResultViewModel.MainIsDidNotStart ||
          _seriesEventResult.MainIsDidNotFinish != seriesEventResultViewModel.MainIsDidNotFinish ||
          _seriesEventResult.MainLapsInFirst != seriesEventResultViewModel.MainLapsInFirst ||
          _seriesEventResult.MainLapsInSecond != seriesEventResultViewModel.MainLapsInSecond ||
          _seriesEventResult.MainLapsInThird != seriesEventResultViewModel.MainLapsInThird ||
          _seriesEventResult.MainLaps != seriesEventResultViewModel.MainLaps ||
          _seriesEventResult.MainTimeAheadOfNext != seriesEventResultViewModel.MainTimeAheadOfNext ||
          _seriesEventResult.QualifyingPosition != seriesEventResultViewModel.QualifyingPosition ||
          _seriesEventResult.QualifyingPositionInSeries != seriesEventResultViewModel.QualifyingPositionInSeries ||
          _seriesEventResult.FinalResultRaceDisplay != seriesEventResultViewModel.FinalResultRaceDisplay)
      {
        _seriesEventResult.IsInvalid = seriesEventResultViewModel.IsInvalid;
        _seriesEventResult.IsDropped = seriesEventResultViewModel.IsDropped;
        _seriesEventResult.PointMultiplier = seriesEventResultViewModel.PointMultiplier;
        _seriesEventResult.FinalPosition = seriesEventResultViewModel.FinalPosition;
        _seriesEventResult.FinalPositionInSeries = seriesEventResultViewModel.FinalPositionInSeries;
        _seriesEventResult.IsInMainRound = seriesEventResultViewModel.IsInMainRound;
        _seriesEventResult.MainIsDisqualified = seriesEventResultViewModel.MainIsDisqualified;
        _seriesEventResult.MainIsDidNotStart = seriesEventResultViewModel.MainIsDidNotStart;
        _seriesEventResult.MainIsDidNotFinish = seriesEventResultViewModel.MainIsDidNotFinish;
        _seriesEventResult.MainLapsInFirst = seriesEventResultViewModel.MainLapsInFirst;
        _seriesEventResult.MainLapsInSecond = seriesEventResultViewModel.MainLapsInSecond;
        _seriesEventResult.MainLapsInThird = seriesEventResultViewModel.MainLapsInThird;
        _seriesEventResult.MainLaps = seriesEventResultViewModel.MainLaps;
        _seriesEventResult.MainTimeAheadOfNext = seriesEventResultViewModel.MainTimeAheadOfNext;
        _seriesEventResult.QualifyingPosition = seriesEventResultViewModel.QualifyingPosition;
        _seriesEventResult.QualifyingPositionInSeries = seriesEventResultViewModel.QualifyingPositionInSeries;
        _seriesEventResult.FinalResultRaceDisplay = seriesEventResultViewModel.FinalResultRaceDisplay;

        NotifyPropertyChanged("IsInvalid");
        NotifyPropertyChanged("IsDropped");
        NotifyPropertyChanged("PointMultiplier");
        NotifyPropertyChanged("FinalPosition");
        NotifyPropertyChanged("FinalPositionInSeries");
        NotifyPropertyChanged("IsInMainRound");
        NotifyPropertyChanged("MainIsDisqualified");
        NotifyPropertyChanged("MainIsDidNotStart");
        NotifyPropertyChanged("MainIsDidNotFinish");
        NotifyPropertyChanged("MainLapsInFirst");
        NotifyPropertyChanged("MainLapsInSecond");
        NotifyPropertyChanged("MainLapsInThird");
        NotifyPropertyChanged("MainLaps");
        NotifyPropertyChanged("MainTimeAheadOfNext");
        NotifyPropertyChanged("QualifyingPosition");
        NotifyPropertyChanged("QualifyingPositionInSeries");
        NotifyPropertyChanged("FinalResultRaceDisplay");
      }
    }

    /// <summary>
    /// Replaces the series event and raises the two properties that read from it.
    /// </summary>
    public void RefreshSeriesEvent(SeriesEvent seriesEvent)
    {
      _seriesEvent = seriesEvent;

      NotifyPropertyChanged("SeriesEventPointSourceType");
      NotifyPropertyChanged("SeriesEventPositionsCountedType");
    }

    /// <summary>
    /// Stores all thirteen values as given, nulls included; nothing is kept from an earlier call,
    /// so each call must pass the full set.
    /// </summary>
    public void SetMultiMainInMemoryProperties(Int64 multiMainCount, Int64? singleMainRaceID, Int64? singleMainRaceLID, Int64? singleMainPosition, Decimal? singleMainPoints, Int64? doubleMainRaceID, Int64? doubleMainRaceLID, Int64? doubleMainPosition, Decimal? doubleMainPoints, Int64? tripleMainRaceID, Int64? tripleMainRaceLID, Int64? tripleMainPosition, Decimal? tripleMainPoints)
    {
      _multiMainCount = multiMainCount;
      _singleMainRaceID = singleMainRaceID;
      _singleMainRaceLID = singleMainRaceLID;
      _singleMainPosition = singleMainPosition;
      _singleMainPoints = singleMainPoints;
      _doubleMainRaceID = doubleMainRaceID;
      _doubleMainRaceLID = doubleMainRaceLID;
      _doubleMainPosition = doubleMainPosition;
      _doubleMainPoints = doubleMainPoints;
      _tripleMainRaceID = tripleMainRaceID;
      _tripleMainRaceLID = tripleMainRaceLID;
      _tripleMainPosition = tripleMainPosition;
      _tripleMainPoints = tripleMainPoints;
    }

    /// <summary>
    /// Sets the position within the series and notifies; nothing else is recalculated and the owner
    /// is not told.
    /// </summary>
    public void SetFinalPositionInSeriesInMemory(Int64 finalPositionInSeries)
    {
      _seriesEventResult.FinalPositionInSeries = finalPositionInSeries;
      NotifyPropertyChanged("FinalPositionInSeries");
    }

    public void SetQualifyingPositionInSeriesInMemory(Int64 qualifyingPositionInSeries)
    {
      _seriesEventResult.QualifyingPositionInSeries = qualifyingPositionInSeries;
      NotifyPropertyChanged("QualifyingPositionInSeries");
    }

    /// <summary>
    /// Sets the base points and recomputes PointsAfterAdjustment as base plus adjustment, but
    /// unlike RefreshPointsAfterAdjustment does not call the owner's
    /// PointAdjustmentFromEventResultChange. Example: base 40 with adjustment 3 gives 43.
    /// </summary>
    public void SetPointsBeforeAdjustmentInMemoryNoRefresh(Decimal pointsBeforeAdjustment)
    {
      _seriesEventResult.PointsBeforeAdjustment = pointsBeforeAdjustment;
      NotifyPropertyChanged("PointsBeforeAdjustment");

      _seriesEventResult.PointsAfterAdjustment = _seriesEventResult.PointsBeforeAdjustment + _seriesEventResult.PointsAdjustment;
      NotifyPropertyChanged("PointsAfterAdjustment");
    }

    /// <summary>
    /// Unlike the PointsAdjustment setter, assigns and notifies even when the value is unchanged,
    /// then recomputes the total and tells the owner.
    /// </summary>
    public void SetPointsAdjustmentInMemory(Decimal pointsAdjustment)
    {
      _seriesEventResult.PointsAdjustment = pointsAdjustment;
      NotifyPropertyChanged("PointsAdjustment");

      RefreshPointsAfterAdjustment();
    }

    public void SetPointsAdjustmentNotesInMemory(String pointsAdjustmentNotes)
    {
      _seriesEventResult.PointsAdjustmentNotes = pointsAdjustmentNotes;
      NotifyPropertyChanged("PointsAdjustmentNotes");
    }

    /// <summary>
    /// Chooses insert or update by LID, where 0 means never stored; both branches use the caller's
    /// transaction context.
    /// </summary>
    public void Save(ScoringEngineDbContext transactionDbContext)
    {
      if (_seriesEventResult.LID == 0)
      {
        // The owner's LID is read at this moment, so the new row gets whatever LID the owner holds
        // when Save runs.
        _seriesEventResult.SeriesResultLID = _seriesResultViewModel.SeriesResultLID;

        // The returned object replaces the local one, so later reads and Save calls work on what
        // DataManager created.
        _seriesEventResult = ScoringEngineGlobal.DataManager.CreateSeriesEventResult(_seriesEventResult.SeriesResultLID, _seriesEventResult.EventLID, _seriesEventResult.IsInvalid, _seriesEventResult.IsDropped, _seriesEventResult.PointsBeforeAdjustment, _seriesEventResult.PointsAdjustment, _seriesEventResult.PointsAfterAdjustment, _seriesEventResult.PointsAdjustmentNotes, _seriesEventResult.PointMultiplier, _seriesEventResult.FinalPosition, _seriesEventResult.FinalPositionInSeries, _seriesEventResult.IsInMainRound, _seriesEventResult.MainIsDisqualified, _seriesEventResult.MainIsDidNotStart, _seriesEventResult.MainIsDidNotFinish, _seriesEventResult.MainLapsInFirst, _seriesEventResult.MainLapsInSecond, _seriesEventResult.MainLapsInThird, _seriesEventResult.MainLaps, _seriesEventResult.MainTimeAheadOfNext, _seriesEventResult.QualifyingPosition, _seriesEventResult.QualifyingPositionInSeries, _seriesEventResult.FinalResultRaceDisplay, transactionDbContext);
      }
      else
      {
        ScoringEngineGlobal.DataManager.UpdateSeriesEventResult(_seriesEventResult, transactionDbContext);
      }
    }

    public void Delete()
    {
      // An unsaved result returns here and also stays in the owner's list.
      if (_seriesEventResult.LID == 0)
      {
        return;
      }

      // Round results are deleted by this result's LID before the result itself is deleted.
      ScoringEngineGlobal.DataManager.DeleteSeriesEventRoundResultsBySeriesEventResultLID(_seriesEventResult.LID);
      ScoringEngineGlobal.DataManager.BulkDeleteSeriesEventResult(_seriesEventResult);

      // Removal from the owner's list comes last, after both deletes.
      _seriesResultViewModel.SeriesEventResultViewModels.Remove(this);
    }

    private void Initialize()
    {
      _seriesEventRoundResultViewModels = new List<SeriesEventRoundResultViewModel>();
    }

    /// <summary>
    /// Example: before 50 and adjustment -2 give 48; after notifying, the owner's
    /// PointAdjustmentFromEventResultChange runs.
    /// </summary>
    private void RefreshPointsAfterAdjustment()
    {
      _seriesEventResult.PointsAfterAdjustment = _seriesEventResult.PointsBeforeAdjustment + _seriesEventResult.PointsAdjustment;
      NotifyPropertyChanged("PointsAfterAdjustment");

      _seriesResultViewModel.PointAdjustmentFromEventResultChange();
    }

    /// <summary>
    /// Created on first read and then reused, so the handler is attached only once.
    /// </summary>
    public ICommand AddAdjustmentPointCommand
    {
      get
      {
        if (_addAdjustmentPointCommand == null)
        {
          _addAdjustmentPointCommand = new CommandStub();
          _addAdjustmentPointCommand.OnExecuting += addAdjustmentPointCommand_OnExecuting;
        }

        return _addAdjustmentPointCommand;
      }
    }

    private void addAdjustmentPointCommand_OnExecuting(Object parameter)
    {
      // Goes through the PointsAdjustment setter, so each run adds exactly 1 and triggers the full
      // recalculation; 2.5 becomes 3.5.
      PointsAdjustment = PointsAdjustment + 1M;
    }

    public ICommand SubtractAdjustmentPointCommand
    {
      get
      {
        if (_subtractAdjustmentPointCommand == null)
        {
          _subtractAdjustmentPointCommand = new CommandStub();
          _subtractAdjustmentPointCommand.OnExecuting += subtractAdjustmentPointCommand_OnExecuting;
        }

        return _subtractAdjustmentPointCommand;
      }
    }

    private void subtractAdjustmentPointCommand_OnExecuting(Object parameter)
    {
      // Subtracts 1 with no lower bound, so 0 becomes -1.
      PointsAdjustment = PointsAdjustment - 1M;
    }
  }
}
