/*
 * Exposes one default split setting of a race class for data binding, reading and writing straight
 * through to the wrapped model record. Each property setter changes the record only when the value
 * differs, raises a change notification and then saves the record through the global data manager.
 * Delete removes the record from storage and this wrapper from the parent view model's collection.
 */
using System.ComponentModel;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel;

public class RaceClassDefaultSplitSettingViewModel : ViewModelBase, IDataErrorInfo
    {
            #region Fields
            /// <summary>
            /// Parent view model whose split-setting collection holds this instance; Delete relies
            /// on it.
            /// </summary>
            RaceClassDefaultSettingViewModel _raceClassDefaultSettingViewModel;
            RaceClassDefaultSplitSetting _raceClassDefaultSplitSetting;

            #endregion // Fields

            #region Constructor

            public RaceClassDefaultSplitSettingViewModel(RaceClassDefaultSettingViewModel raceClassDefaultSettingViewModel, RaceClassDefaultSplitSetting raceClassDefaultSplitSetting)
            {
                _raceClassDefaultSettingViewModel = raceClassDefaultSettingViewModel;
                _raceClassDefaultSplitSetting = raceClassDefaultSplitSetting;
            }

        #endregion //Constructor
        public long SectorNumber
        {
        get { return _raceClassDefaultSplitSetting.SectorNumber; }
        set
        {

        // Setting an equal value skips both the notification and the save, so rebinding the same
        // number causes no write.
        if (_raceClassDefaultSplitSetting.SectorNumber != value)
        {
                _raceClassDefaultSplitSetting.SectorNumber = value;
                NotifyPropertyChanged("SectorNumber");
                ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSplitSetting(_raceClassDefaultSplitSetting);
            }
        }
    }

    /// <summary>
    /// Seconds as a decimal, applied to the first lap only, unlike MinimumLapToSectorTimeSeconds
    /// below.
    /// </summary>
    public decimal FirstLapMinimumLapToSectorTimeSeconds
    {
    get { return _raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds; }
    set
    {

    if (_raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds != value)
    {
            _raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds = value;
            NotifyPropertyChanged("FirstLapMinimumLapToSectorTimeSeconds");
            ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSplitSetting(_raceClassDefaultSplitSetting);
        }
    }
}

public decimal MinimumLapToSectorTimeSeconds
{
get { return _raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds; }
set
{

if (_raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds != value)
{
        _raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds = value;
        NotifyPropertyChanged("MinimumLapToSectorTimeSeconds");
        ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSplitSetting(_raceClassDefaultSplitSetting);
    }
}
}

public void Delete()
{
// The stored record is deleted first; removing this wrapper from the parent collection then drops
// it from bound views.
ScoringEngineGlobal.DataManager.DeleteRaceClassDefaultSplitSetting(_raceClassDefaultSplitSetting);

_raceClassDefaultSettingViewModel.RaceClassDefaultSplitSettingViewModels.Remove(this);
}

public string Error => string.Empty;

/// <summary>
/// Under IDataErrorInfo, an empty string from this indexer means the property has no error.
/// </summary>
public string this[string propertyName] => ValidateProperty(propertyName);

public string ValidateProperty(string propertyName)
{
return string.Empty;
}
}
