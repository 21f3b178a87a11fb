/*
 * Container for the practice and race editor tabs, with tab 0 for practice and tab 1 for race.
 * Changing EditorSelectedIndex unloads the current tab, stores the new index and then loads the
 * new tab. Each load or unload is wrapped in a global waiting request and a global available
 * request. NavigateTo picks a tab and, from EditorViewNavigationOptions, preselects a practice
 * session or a round and race; NavigateAway unloads the current tab. Both child view models are
 * created lazily on first access.
 */
using System;
using System.Windows;
using TorteRex.TimingEngine.Enums;
using System.Windows.Controls;
using System.Linq;
using TorteRex.TimingEngine.ViewModels;
using System.Runtime.CompilerServices;
using TorteRex.TimingEngine;
using System.Windows.Threading;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// 0 selects the practice editor and 1 the race editor; any other value loads and unloads
        /// nothing.
        /// </summary>
        private long _editorSelectedIndex;

        private EditorPracticeEditorViewModel _editorPracticeEditorViewModel;
        private EditorRaceEditorViewModel _editorRaceEditorViewModel;

        #endregion

        #region Properties

        public long EditorSelectedIndex
        {
            get { return _editorSelectedIndex; }
            // Unload runs while the old index is still stored, so it targets the tab being left.
            // The new tab is loaded only after the change notice.
            set { if (_editorSelectedIndex != value) { UnloadEditorTab(); _editorSelectedIndex = value; NotifyPropertyChanged("EditorSelectedIndex"); LoadEditorTab(); } }
        }

        public EditorPracticeEditorViewModel EditorPracticeEditorViewModel { get { if (_editorPracticeEditorViewModel == null) { _editorPracticeEditorViewModel = new EditorPracticeEditorViewModel(); } return _editorPracticeEditorViewModel; } }

        public EditorRaceEditorViewModel EditorRaceEditorViewModel { get { if (_editorRaceEditorViewModel == null) { _editorRaceEditorViewModel = new EditorRaceEditorViewModel(); } return _editorRaceEditorViewModel; } }

        #endregion

        #region Constructors

        public EditorViewModel()
        {
            Initialize();
        }

        #endregion

        #region IScoringEngineViewModel Implementations

        public void NavigateTo(object? viewNavigationOptions)
        {
            // With no options, the race tab opens when an event is selected and the practice tab
            // otherwise.
            if (viewNavigationOptions == null)
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    // The field is set directly rather than through EditorSelectedIndex, so the
                    // tab shown before is not unloaded here. The change notice and LoadEditorTab
                    // are then called by hand.
                    _editorSelectedIndex = 0;
                }
                else
                {
                    _editorSelectedIndex = 1;
                }
                NotifyPropertyChanged("EditorSelectedIndex");
                LoadEditorTab();

                return;
            }

            EditorViewNavigationOptions? editorViewNavigationOptions = viewNavigationOptions as EditorViewNavigationOptions;
            // Options of any other type are ignored and nothing changes.
            if (editorViewNavigationOptions == null)
            {
                return;
            }

            switch (editorViewNavigationOptions.Type)
            {
                case EditorViewNavigationOptionType.PracticeEditor:
                    _editorSelectedIndex = 0;
                    NotifyPropertyChanged("EditorSelectedIndex");
                    LoadEditorTab();
                    // The practice tab is loaded even when no session is given or the session is
                    // not found; in those cases only the preselection is skipped.
                    if (!editorViewNavigationOptions.PracticeSessionLID.HasValue)
                    {
                        break;
                    }
                    PracticeSession? practiceSession = ScoringEngineGlobal.DataManager.GetPracticeSession(editorViewNavigationOptions.PracticeSessionLID.Value);
                    if (practiceSession == null)
                    {
                        break;
                    }
                    // The session's search window is set before the row is picked from
                    // EditorPracticeSessionViewModels by LID. FirstOrDefault leaves the selection
                    // null when no row matches.
                    this.EditorPracticeEditorViewModel.SearchPracticeSessionStartMicrosecondsUTC = practiceSession.StartMicrosecondsUTC;
                    this.EditorPracticeEditorViewModel.SearchPracticeSessionEndMicrosecondsUTC = practiceSession.StartMicrosecondsUTC;
                    this.EditorPracticeEditorViewModel.SelectedEditorPracticeSessionViewModel = this.EditorPracticeEditorViewModel.EditorPracticeSessionViewModels.Where(x => x.PracticeSessionLID == practiceSession.LID).FirstOrDefault();

                    break;
                case EditorViewNavigationOptionType.RaceEditor:
                    _editorSelectedIndex = 1;
                    NotifyPropertyChanged("EditorSelectedIndex");
                    LoadEditorTab();
                    // Race preselection stops at the first missing step: no rounds, no matching
                    // round, or no race list. An empty race list also stops it, but only after the
                    // round has already been selected.
                    if (this.EditorRaceEditorViewModel.Rounds == null)
                    {
                        break;
                    }
                    Round? round = this.EditorRaceEditorViewModel.Rounds.Where(x => x.LID == editorViewNavigationOptions.RoundLID).FirstOrDefault();
                    if (round == null)
                    {
                        break;
                    }
                    this.EditorRaceEditorViewModel.SelectedRound = round;
                    if (this.EditorRaceEditorViewModel.EditorRaceViewModels == null)
                    {
                        break;
                    }
                    if(this.EditorRaceEditorViewModel.EditorRaceViewModels.Count == 0)
                    {
                        break;
                    }
                    // Race?.LID lets rows without a race be compared without a null reference
                    // exception; such rows match only a null RaceLID.
                    EditorRaceViewModel? editorRaceViewModel = this.EditorRaceEditorViewModel.EditorRaceViewModels.Where(x => x.Race?.LID == editorViewNavigationOptions.RaceLID).FirstOrDefault();
                    if (editorRaceViewModel == null)
                    {
                        break;
                    }
                    this.EditorRaceEditorViewModel.SelectedEditorRaceViewModel = editorRaceViewModel;
                    break;
            }
        }

        public void RefreshTo()
        {

        }

        public void NavigateAway()
        {
            // Unloads only the current tab; _editorSelectedIndex keeps its value.
            UnloadEditorTab();
        }

        #endregion

        #region Methods

        public void Initialize()
        {
            _editorSelectedIndex = 0;
        }

        private void LoadEditorTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            switch (_editorSelectedIndex)
            {
                case 0:
                    this.EditorPracticeEditorViewModel.Load();
                    break;
                case 1:
                    this.EditorRaceEditorViewModel.Load();
                    break;
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        private void UnloadEditorTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            switch (_editorSelectedIndex)
            {
                case 0:
                    this.EditorPracticeEditorViewModel.Unload();
                    break;
                case 1:
                    this.EditorRaceEditorViewModel.Unload();
                    break;
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }
        #endregion
        #region IDataErrorInfor Implementation

        /// <summary>
        /// The IDataErrorInfo members always return empty strings, so bindings see no validation
        /// error for any property.
        /// </summary>
        public string Error { get { return string.Empty; } }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }

        #endregion
    }
}
