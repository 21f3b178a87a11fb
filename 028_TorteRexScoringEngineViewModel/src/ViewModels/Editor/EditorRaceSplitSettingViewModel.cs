/*
 * Wraps one split setting of the race editor, made up of a sector number and two minimum
 * lap-to-sector times in seconds. Edits from the view are written to the inherited properties and
 * trigger a race recalculation on the owning EditorRaceEditorViewModel. The properties declared
 * here hide the base ones, adding notification and recalculation only when a value actually
 * changes. Delete removes the instance from the editor's EditorRaceSplitSettingViewModels
 * collection.
 */
using System;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Editor
{
    public class EditorRaceSplitSettingViewModel : TimingEngine.ViewModels.RaceSplitSettingViewModel
        , IDataErrorInfo
    {
        #region Constructor
        /// <summary>
        /// The constructor assigns the base members directly, so building the object neither raises
        /// notifications nor recalculates the race. The editor reference is stored first because
        /// every setter uses it.
        /// </summary>
        public EditorRaceSplitSettingViewModel(EditorRaceEditorViewModel editorRaceEditorViewModel, Int64 sectorNumber, Decimal firstLapMinimumLapToSectorTimeSeconds, Decimal minimumLapToSectorTimeSeconds)
        {
            _editorRaceEditorViewModel = editorRaceEditorViewModel;

            base.SectorNumber = sectorNumber;
            base.FirstLapMinimumLapToSectorTimeSeconds = firstLapMinimumLapToSectorTimeSeconds;
            base.MinimumLapToSectorTimeSeconds = minimumLapToSectorTimeSeconds;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The instance is removed by reference, and no recalculation is requested here.
        /// </summary>
        public void Delete()
        {
            _editorRaceEditorViewModel.EditorRaceSplitSettingViewModels.Remove(this);
        }
        #endregion

        #region Properties
        public Int64 SectorNumber
        {
            get
            {
                return base.SectorNumber;
            }
            set
            {
                // For example, setting 3 when SectorNumber is already 3 does nothing, while
                // changing it to 4 notifies once and recalculates once.
                if (base.SectorNumber != value)
                {
                    base.SectorNumber = value;
                    NotifyPropertyChanged("SectorNumber");
                    _editorRaceEditorViewModel.RecalculateRace();
                }
            }
        }

        public Decimal FirstLapMinimumLapToSectorTimeSeconds
        {
            get
            {
                return base.FirstLapMinimumLapToSectorTimeSeconds;
            }
            set
            {
                if (base.FirstLapMinimumLapToSectorTimeSeconds != value)
                {
                    base.FirstLapMinimumLapToSectorTimeSeconds = value;
                    NotifyPropertyChanged("FirstLapMinimumLapToSectorTimeSeconds");
                    _editorRaceEditorViewModel.RecalculateRace();
                }
            }
        }

        public Decimal MinimumLapToSectorTimeSeconds
        {
            get
            {
                return base.MinimumLapToSectorTimeSeconds;
            }
            set
            {
                if (base.MinimumLapToSectorTimeSeconds != value)
                {
                    base.MinimumLapToSectorTimeSeconds = value;
                    NotifyPropertyChanged("MinimumLapToSectorTimeSeconds");
                    _editorRaceEditorViewModel.RecalculateRace();
                }
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// This is the owning editor, used both for recalculation and for removal in Delete.
        /// </summary>
        EditorRaceEditorViewModel _editorRaceEditorViewModel = null;
        #endregion

        #region IDataErrorInfo Interface
        public string Error
        {
            get { return String.Empty; }
        }

        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// This returns an empty string for every property name, so no split setting field is ever
        /// flagged as invalid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            String result = String.Empty;

            return result;
        }
        #endregion
    }
}
