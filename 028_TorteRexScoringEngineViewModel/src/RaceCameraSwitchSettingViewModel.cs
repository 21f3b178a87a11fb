/*
 * Wraps one race camera switch setting for binding, writing each edited field back to the setting
 * object and saving it through the global data manager. The from and to percentages form a range
 * that the setters keep ordered. Raising the start past the end drags the end along, and lowering
 * the end below the start drags the start along. Each bound can be switched on or off. An enabled
 * bound is saved and reported to the owning race view model, while a disabled bound is pushed back
 * to 0 or 100 on the dispatcher. The trigger type is read from the race view model and is only
 * re-announced when RefreshCameraSwitchTriggerType is called.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class RaceCameraSwitchSettingViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Owning race: it supplies the trigger type and receives the percent change callbacks.
        /// </summary>
        private RaceViewModel _raceViewModel;
        /// <summary>
        /// The wrapped model object; every setter edits it in place and passes it to the data
        /// manager.
        /// </summary>
        private RaceCameraSwitchSetting _raceCameraSwitchSetting;
        private bool _isFromPercentEnabled;
        private bool _isToPercentEnabled;
        /// <summary>
        /// Set while one percent setter is moving the other bound, so the nested setter does not
        /// push back in turn.
        /// </summary>
        private bool _isAdjustingPercents;

        #endregion // Private Fields

        #region Public Properties

        public long OrderNumber
        {
            get { return _raceCameraSwitchSetting.OrderNumber; }
            set
            {
                if (_raceCameraSwitchSetting.OrderNumber != value)
                {
                    _raceCameraSwitchSetting.OrderNumber = value;
                    NotifyPropertyChanged("OrderNumber");

                    // Saved only on a real change; assigning an equal value skips both the
                    // notification and the save, as in the other setters.
                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSwitchSetting(_raceCameraSwitchSetting);
                }
            }
        }

        public string CameraName
        {
            get { return _raceCameraSwitchSetting.CameraName; }
            set
            {
                if (_raceCameraSwitchSetting.CameraName != value)
                {
                    _raceCameraSwitchSetting.CameraName = value;
                    NotifyPropertyChanged("CameraName");

                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSwitchSetting(_raceCameraSwitchSetting);
                }
            }
        }

        public CameraSwitchTriggerType CameraSwitchTriggerType
        {
            get { return _raceViewModel.CameraSwitchTriggerType; }
        }
         
        public bool IsFromPercentEnabled
        {
            get { return _isFromPercentEnabled; }
            set 
            {
                if (_isFromPercentEnabled != value)
                {
                    _isFromPercentEnabled = value;
                    NotifyPropertyChanged("IsFromPercentEnabled");
                }
            }
        }

        public long FromPercent
        {
            get { return _raceCameraSwitchSetting.FromPercent; }
            set
            {
                if (_raceCameraSwitchSetting.FromPercent != value)
                {
                    // Example: with from 20 and to 50, a new from of 70 exceeds 50, so the to
                    // bound is first set to 70 (saved only if it is enabled). Then from becomes
                    // 70, leaving the range 70 to 70.
                    if (value > _raceCameraSwitchSetting.ToPercent && !_isAdjustingPercents)
                    {
                        _isAdjustingPercents = true;
                        try
                        {
                            ToPercent = value;
                        }
                        finally
                        {
                            _isAdjustingPercents = false;
                        }
                    }
                    _raceCameraSwitchSetting.FromPercent = value;
                    NotifyPropertyChanged("FromPercent");

                    // Only an enabled bound is saved and reported, and the race view model is told
                    // after the save, with this wrapper as the argument.
                    if (_isFromPercentEnabled)
                    {
                        ScoringEngineGlobal.DataManager.UpdateRaceCameraSwitchSetting(_raceCameraSwitchSetting);

                        _raceViewModel.CameraFromPercentChanged(this);
                    }
                    else if(!_isFromPercentEnabled)
                    {
                        // A disabled start bound does not keep the typed value: Invoke runs the
                        // reset on the dispatcher thread and waits for it, so the stored start
                        // returns to 0 and bound controls are refreshed.
                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            _raceCameraSwitchSetting.FromPercent = 0;
                            NotifyPropertyChanged("FromPercent"); 
                        });
                    }
                }
            }
        }

        public bool IsToPercentEnabled
        {
            get { return _isToPercentEnabled; }
            set
            {
                if (_isToPercentEnabled != value)
                {
                    _isToPercentEnabled = value;
                    NotifyPropertyChanged("IsToPercentEnabled");
                }
            }
        }

        public long ToPercent
        {
            get { return _raceCameraSwitchSetting.ToPercent; }
            set
            {
                if (_raceCameraSwitchSetting.ToPercent != value)
                {
                    // Mirror of the FromPercent rule: a new end below the start first pulls the
                    // start down to the same value.
                    if (value < _raceCameraSwitchSetting.FromPercent && !_isAdjustingPercents)
                    {
                        _isAdjustingPercents = true;
                        try
                        {
                            FromPercent = value;
                        }
                        finally
                        {
                            _isAdjustingPercents = false;
                        }
                    }
                    _raceCameraSwitchSetting.ToPercent = value;
                    NotifyPropertyChanged("ToPercent");

                    if (_isToPercentEnabled)
                    {
                        ScoringEngineGlobal.DataManager.UpdateRaceCameraSwitchSetting(_raceCameraSwitchSetting);

                        _raceViewModel.CameraToPercentChanged(this);
                    }
                    else if (!_isToPercentEnabled)
                    {
                        // A disabled end bound falls back to 100 in the same way.
                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            _raceCameraSwitchSetting.ToPercent = 100;
                            NotifyPropertyChanged("ToPercent");
                        });
                    }
                }
            }
        }

        public long SectorNumber
        {
            get { return _raceCameraSwitchSetting.SectorNumber; }
            set
            {
                if (_raceCameraSwitchSetting.SectorNumber != value)
                {
                    _raceCameraSwitchSetting.SectorNumber = value;
                    NotifyPropertyChanged("SectorNumber");

                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSwitchSetting(_raceCameraSwitchSetting);
                }
            }
        }

        #endregion // Public Properties

        #region Constructors

        /// <summary>
        /// The enabled flags set here decide whether later percent edits are saved or reset; the
        /// constructor itself saves and notifies nothing.
        /// </summary>
        public RaceCameraSwitchSettingViewModel(RaceViewModel raceViewModel, RaceCameraSwitchSetting raceCameraSwitchSetting, bool isFromPercentEnabled, bool isToPercentEnabled)
        {
            _raceViewModel = raceViewModel;
            _raceCameraSwitchSetting = raceCameraSwitchSetting;
            _isFromPercentEnabled = isFromPercentEnabled;
            _isToPercentEnabled = isToPercentEnabled;
        }

        #endregion // Constructors

        #region Public Methods

        /// <summary>
        /// Needed because the CameraSwitchTriggerType getter reads through to the race view model
        /// and raises no notification itself.
        /// </summary>
        public void RefreshCameraSwitchTriggerType()
        {
            NotifyPropertyChanged("CameraSwitchTriggerType");
        }

        /// <summary>
        /// Returns the wrapped setting object that the setters edit.
        /// </summary>
        public RaceCameraSwitchSetting GetRaceCameraSwitchSetting()
        {
            return _raceCameraSwitchSetting;
        }

        #endregion // Public Methods
    }
}
