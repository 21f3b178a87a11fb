/*
 * Wraps one stored practice session, its track and an optional race class as read-only values for
 * a row of the driver's practice history. Each property reads straight from the wrapped objects at
 * the time it is asked.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel;

public class DriverPracticeHistoryItemViewModel : ViewModelBase
{
    /// <summary>
    /// Only the race class is declared nullable, and the colour and name getters handle its
    /// absence.
    /// </summary>
    public DriverPracticeHistoryItemViewModel(Track track, PracticeSession practiceSession, RaceClass? raceClass)
    {
        _track = track;
        _practiceSession = practiceSession;
        _raceClass = raceClass!;
    }

    //------------------------------------------------------------------------------
    #region Accessor Properties

    public long PracticeSessionLID
    {
        get
        {
            return _practiceSession.LID;
        }
    }

    public long StartMicrosecondsUTC
    {
        get
        {
            return _practiceSession.StartMicrosecondsUTC;
        }
    }

    public long EndMicrosecondsUTC
    {
        get
        {
            return _practiceSession.EndMicrosecondsUTC;
        }
    }

    public StartType StartType
    {
        get
        {
            return _practiceSession.StartType;
        }
    }

    public string TrackName
    {
        get
        {
            return _track.Name;
        }
    }

    public string? RaceClassColor
    {
        get
        {
            // A session without a race class shows a transparent colour and an empty name instead
            // of failing.
            if (_raceClass == null)
            {
                return "Transparent";
            }
            return _raceClass.Color;
        }
    }

    public string? RaceClassName
    {
        get
        {
            if (_raceClass == null)
            {
                return string.Empty;
            }
            return _raceClass.Name;
        }
    }

    /// <summary>
    /// Exposes the session's completed time under a different name; NumberOfLaps likewise reads the
    /// completed lap count.
    /// </summary>
    public decimal SessionLength
    {
        get
        {
            return _practiceSession.CompletedTime;
        }
    }

    public decimal? FastestLap
    {
        get
        {
            return _practiceSession.FastestLap;
        }
    }

    public decimal? AverageLap
    {
        get
        {
            return _practiceSession.AverageLap;
        }
    }

    public long NumberOfLaps
    {
        get
        {
            return _practiceSession.CompletedLaps;
        }
    }

    public decimal? FastestSpeedTrapKPH
    {
        get
        {
            return _practiceSession.FastestSpeedTrapKPH;
        }
    }

    public decimal? ReactionTime
    {
        get
        {
            return _practiceSession.ReactionTime;
        }
    }

    public decimal? FinalElapsedTime
    {
        get
        {
            return _practiceSession.FinalElapsedTime;
        }
    }

    #endregion

    //------------------------------------------------------------------------------
    #region Commands

    public PracticeSession GetPracticeSession()
    {
        // Hands back the wrapped session object so callers can change and save it; the history
        // view uses this to unassign a session.
        return _practiceSession;
    }

    #endregion

    //------------------------------------------------------------------------------
    #region Members

    Track _track;
    PracticeSession _practiceSession;
    /// <summary>
    /// Null when no race class matched the session, which RaceClassColor and RaceClassName check
    /// for.
    /// </summary>
    RaceClass _raceClass;

    #endregion
}
