/*
 * Shows the points one series event result earned in one round, with the round's label computed by
 * DisplayHelper on each read. It keeps a link to the owning SeriesEventResultViewModel, whose LID
 * it takes on first save and whose list it leaves on delete. Save inserts when LID is 0 and
 * otherwise updates, both in the caller's transaction.
 */
using System;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
  public class SeriesEventRoundResultViewModel : ViewModelBase
  {
    private SeriesEventResultViewModel _seriesEventResultViewModel;
    private SeriesEventRoundResult _seriesEventRoundResult;
    private Model.Round _round;

    public String RoundDisplay { get { return DisplayHelper.RoundLetterTypeOrderNumberDisplay(_round); } }
    public Decimal Points { get { return _seriesEventRoundResult.Points; } }
    public Int64 RoundLID { get { return _round.LID; } }

    public SeriesEventRoundResultViewModel(SeriesEventResultViewModel seriesEventResultViewModel, SeriesEventRoundResult seriesEventRoundResult, Model.Round round)
    {
      _seriesEventResultViewModel = seriesEventResultViewModel;
      _seriesEventRoundResult = seriesEventRoundResult;
      _round = round;
    }

    /// <summary>
    /// Only swaps the owner; later Save and Delete use the new one.
    /// </summary>
    public void ChangeSeriesEventResultViewModel(SeriesEventResultViewModel seriesEventResultViewModel)
    {
      _seriesEventResultViewModel = seriesEventResultViewModel;
    }

    /// <summary>
    /// Copies only Points from a recalculated round result and raises its change when it differs.
    /// </summary>
    public void RefreshResult(SeriesEventRoundResultViewModel seriesEventRoundResultViewModel)
    {
      if (_seriesEventRoundResult.Points != seriesEventRoundResultViewModel.Points)
      {
        _seriesEventRoundResult.Points = seriesEventRoundResultViewModel.Points;

        NotifyPropertyChanged("Points");
      }
    }

    public void Save(ScoringEngineDbContext transactionDbContext)
    {
      if (_seriesEventRoundResult.LID == 0)
      {
        // The owner's LID is read now, so the new row gets whatever LID the owner holds when Save
        // runs.
        _seriesEventRoundResult.SeriesEventResultLID = _seriesEventResultViewModel.SeriesEventResultLID;

        // The created object replaces the local one, so later Save calls use what DataManager
        // returned.
        _seriesEventRoundResult = ScoringEngineGlobal.DataManager.CreateSeriesEventRoundResult(_seriesEventRoundResult.SeriesEventResultLID, _seriesEventRoundResult.RoundLID, _seriesEventRoundResult.Points, transactionDbContext);
      }
      else
      {
        ScoringEngineGlobal.DataManager.UpdateSeriesEventRoundResult(_seriesEventRoundResult, transactionDbContext);
      }
    }

    public void Delete()
    {
      // An unsaved round result returns early and stays in the owner's list.
      if (_seriesEventRoundResult.LID == 0)
      {
        return;
      }

      ScoringEngineGlobal.DataManager.BulkDeleteSeriesEventRoundResult(_seriesEventRoundResult);

      _seriesEventResultViewModel.SeriesEventRoundResultViewModels.Remove(this);
    }
  }
}
