/*
 * Extends a practice lap view model with an editable display color and a formatted pace string,
 * and keeps the session view model it was created with.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorPracticeLapViewModel : PracticeLapViewModel
    {
        private EditorPracticeSessionViewModel _editorPracticeSessionViewModel;
        private string _color;

        public string Color
        { 
            get { return _color; }
            set 
            { 
                // Comparing first means assigning the same color raises no change notification.
                if (_color != value)
                { 
                    _color = value; 
                    NotifyPropertyChanged(); 
                } 
            }
        }

        public string Pace
        {
            get
            {
                // Recomputed on every read from PaceLaps and PaceTotalTimeSeconds; this property
                // raises no notification of its own.
                return DisplayHelper.RaceResult(false,
                                                PaceLaps,
                                                PaceTotalTimeSeconds,
                                                false, false, false, null, true);
            }
        }

        public EditorPracticeLapViewModel(EditorPracticeSessionViewModel editorPracticeSessionViewModel)
        {
            _editorPracticeSessionViewModel = editorPracticeSessionViewModel;
            Initialize();
        }

        private void Initialize()
        {
            // Writing the field directly gives the default color without raising a change
            // notification during construction.
            _color = "Black";
        }
    }
}
