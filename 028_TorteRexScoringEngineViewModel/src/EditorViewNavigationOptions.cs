/*
 * Carries the target for EditorViewModel.NavigateTo: Type chooses the practice or race tab, and
 * the nullable IDs name the practice session, round and race to preselect.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorViewNavigationOptions
    {
        #region Properties
        public EditorViewNavigationOptionType Type { get; set; }
        public long? PracticeSessionLID { get; set; }
        public long? EventLID { get; set; }
        public long? RoundLID { get; set; }
        public long? RaceLID { get; set; }

        #endregion
    }
}
