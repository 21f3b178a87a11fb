/*
 * Lets code change a race entry's video frequency without knowing its concrete type: it reads the
 * race id and running state, sets the frequency values and then persists them.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Interfaces
{
  public interface IEventFPVFrequencyChangable
  {
    long                  RaceLID                  { get; }
    bool                  IsRaceRunning            { get; }
    EventFPVFrequency     EventFPVFrequency        { set; }
    bool                  IsVideoFrequencyChanged  { set; }
    long?                 VideoFrequency           { set; }
    
    /// <summary>
    /// Callers may pass an existing context, such as one in an open transaction, or omit it.
    /// </summary>
    void UpdateRaceEntryInDatabase(ScoringEngineDbContext? transactionDbContext = null);
  }
}
