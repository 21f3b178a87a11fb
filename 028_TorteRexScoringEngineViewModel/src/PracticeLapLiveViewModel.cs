/*
 * Extends the practice lap row for live sessions with a Pace text built by
 * DisplayHelper.RaceResult from PaceLaps and PaceTotalTimeSeconds, and keeps a reference to its
 * PracticeSessionLiveViewModel.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class PracticeLapLiveViewModel : PracticeLapViewModel
    {
        private PracticeSessionLiveViewModel    _practiceSessionLiveViewModel;

        #region - Public Properties -

        public string Pace
        {
            // Pace is computed on every read and never cached, so bindings show a new pace only
            // when a change for Pace is raised.
            get { return DisplayHelper.RaceResult(false, PaceLaps, PaceTotalTimeSeconds, false, false, false, null, true); }
        }

        #endregion

        public PracticeLapLiveViewModel(PracticeSessionLiveViewModel practiceSessionLiveViewModel) : base()
        {
            _practiceSessionLiveViewModel = practiceSessionLiveViewModel;

            Initialize();
        }

        #region - Private Methods -

        private void Initialize()
        {
        }

        #endregion
    }
}
