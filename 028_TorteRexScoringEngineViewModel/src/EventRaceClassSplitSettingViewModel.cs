/*
 * Exposes one sector split setting of a race class for editing, wrapping an
 * EventRaceClassSplitSetting model held by reference. Each setter ignores an unchanged value.
 * Otherwise it writes the model, raises a change notification, saves the model through
 * ScoringEngineGlobal.DataManager and asks the owning EventClassesViewModel to refresh the race
 * class on the race screen. Delete removes the stored setting and then removes this view model
 * from the owner's collection.
 */
using TorteRex.ScoringEngine.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventRaceClassSplitSettingViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Property members

        /// <summary>
        /// Owner whose race-screen refresh runs after every saved change and whose
        /// EventRaceClassSplitSettingViewModels list holds this instance.
        /// </summary>
        EventClassesViewModel _eventClassesViewModel;
        /// <summary>
        /// Model edited in place and passed whole to both the update call and the delete call.
        /// </summary>
        EventRaceClassSplitSetting _eventRaceClassSplitSetting;

        #endregion Property members

        #region Properties

        public long SectorNumber
        {
            get
            {
                return _eventRaceClassSplitSetting.SectorNumber;
            }

            set
            {
                if (_eventRaceClassSplitSetting.SectorNumber != value)
                {
                    _eventRaceClassSplitSetting.SectorNumber = value;
                    NotifyPropertyChanged("SectorNumber");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
                    // The refresh runs after the save, once the new value has been handed to the
                    // data manager.
                    _eventClassesViewModel.RefreshRaceClassInEventOnRaceScreen();
                }              
            }
        }

        public decimal FirstLapMinimumLapToSectorTimeSeconds
        {
            get
            {
                return _eventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds;
            }

            set
            {
                // Decimal comparison ignores trailing zeros, so setting 1.50 over a stored 1.5
                // counts as equal and triggers no save or refresh.
                if (_eventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds != value)
                {
                    _eventRaceClassSplitSetting.FirstLapMinimumLapToSectorTimeSeconds = value;
                    NotifyPropertyChanged("FirstLapMinimumLapToSectorTimeSeconds");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
                    _eventClassesViewModel.RefreshRaceClassInEventOnRaceScreen();
                }                
            }
        }

        public decimal MinimumLapToSectorTimeSeconds
        {
            get
            {
                return _eventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds;
            }

            set
            {
                // Same compare, save and refresh order as the first-lap value.
                if (_eventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds != value)
                {
                    _eventRaceClassSplitSetting.MinimumLapToSectorTimeSeconds = value;
                    NotifyPropertyChanged("MinimumLapToSectorTimeSeconds");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
                    _eventClassesViewModel.RefreshRaceClassInEventOnRaceScreen();
                }                
            }
        }

        #endregion Properties

        public EventRaceClassSplitSettingViewModel(EventClassesViewModel eventClassesViewModel, EventRaceClassSplitSetting eventRaceClassSplitSetting)
        {
            _eventClassesViewModel = eventClassesViewModel;
            _eventRaceClassSplitSetting = eventRaceClassSplitSetting;
        }

        /// <summary>
        /// Deletes from storage first, then removes this instance from the owner's collection. This
        /// method makes no race-screen refresh.
        /// </summary>
        public void Delete()
        {
            ScoringEngineGlobal.DataManager.DeleteEventRaceClassSplitSetting(_eventRaceClassSplitSetting);
            _eventClassesViewModel.EventRaceClassSplitSettingViewModels.Remove(this);
        }

        #region IDataErrorInfo Members

        public string Error
        {
            get
            {
                // Always empty; any per-property message would come from the indexer.
                return string.Empty;
            }
        }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        #endregion IDataErrorInfo Members

        #region Public methods

        /// <summary>
        /// Check the object's properties.
        /// </summary>
        /// <returns>Error message, or an empty string when valid.</returns>
        public string ValidateProperty(string propertyName)
        {
            // No rule is checked, so every property name gets an empty string and counts as valid.
            string result = string.Empty;

            return result;
        } //end of ValidateProperty method

        #endregion
    }
}
