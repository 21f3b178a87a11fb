/*
 * Wraps one practice camera switch setting for data binding. Edits to the order, camera name,
 * sector and percent bounds are written to the model, announced through NotifyPropertyChanged and
 * saved through ScoringEngineGlobal.DataManager. The From and To percent setters can move each
 * other so that From stays at or below To, and they report enabled changes to the owning
 * PracticeViewModel. The trigger type is read from that parent and re-announced through
 * RefreshCameraSwitchTriggerType.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class PracticeCameraSwitchSettingViewModel : ViewModelBase
    {
        private PracticeViewModel                       _practiceViewModel;
        private PracticeCameraSwitchSetting             _practiceCameraSwitchSetting;
        private bool                                    _isFromPercentEnabled;
        private bool                                    _isToPercentEnabled;
        /// <summary>
        /// True only while one percent setter is assigning the other, so the nested setter skips
        /// its own adjustment; the finally blocks reset it even if the nested setter throws.
        /// </summary>
        private bool                                    _isAdjustingPercents;

        #region - Public Properties -
        public long OrderNumber
        {
            get { return _practiceCameraSwitchSetting.OrderNumber; }
            set
            {
                if (_practiceCameraSwitchSetting.OrderNumber != value)
                {
                    _practiceCameraSwitchSetting.OrderNumber = value;
                    NotifyPropertyChanged("OrderNumber");

                    // Only a real change reaches DataManager, after notification, so assigning the
                    // current order number saves nothing.
                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSwitchSetting(_practiceCameraSwitchSetting);
                }
            }
        }
 
        public string CameraName
        {
            get { return _practiceCameraSwitchSetting.CameraName; }
            set
            {
                if (_practiceCameraSwitchSetting.CameraName != value)
                {
                    _practiceCameraSwitchSetting.CameraName = value;
                    NotifyPropertyChanged("CameraName");

                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSwitchSetting(_practiceCameraSwitchSetting);
                }
            }
        }

        public CameraSwitchTriggerType CameraSwitchTriggerType
        {
            // There is no backing field: the value lives on the parent, so bindings see a change
            // only after RefreshCameraSwitchTriggerType.
            get { return _practiceViewModel.CameraSwitchTriggerType; }
        }

        /// <summary>
        /// Held only in memory and never saved; it decides whether a FromPercent change is kept and
        /// saved, or reset to 0.
        /// </summary>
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
            get { return _practiceCameraSwitchSetting.FromPercent; }
            set
            {
                if (_practiceCameraSwitchSetting.FromPercent != value)
                {
                    // Raise ToPercent before storing FromPercent so From never exceeds To. For
                    // example, setting From to 80 while To is 50 first moves To to 80. While one
                    // setter moves the other, the other does not move it back, so the two setters
                    // do not call each other in a loop.
                    if (value > _practiceCameraSwitchSetting.ToPercent && !_isAdjustingPercents)
                    {
                        _isAdjustingPercents = true;
                        try
                        {
                            // The nested ToPercent setter runs its own enabled check, so if To is
                            // disabled it is reset to 100 while From still takes the new value.
                            ToPercent = value;
                        }
                        finally
                        {
                            _isAdjustingPercents = false;
                        }
                    }

                    _practiceCameraSwitchSetting.FromPercent = value;

                    NotifyPropertyChanged("FromPercent");

                    if (_isFromPercentEnabled)
                    {
                        ScoringEngineGlobal.DataManager.UpdatePracticeCameraSwitchSetting(_practiceCameraSwitchSetting);

                        _practiceViewModel.CameraFromPercentChanged(this);
                    }
                    else
                    {
                        // With From disabled, the new value is stored and announced, then reset to
                        // 0 and announced again on the dispatcher thread. Nothing is saved and the
                        // parent is not told. Dispatcher.Invoke waits for the reset, so it is done
                        // before the setter returns.
                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            _practiceCameraSwitchSetting.FromPercent = 0;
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
            get { return _practiceCameraSwitchSetting.ToPercent; }
            set
            {
                if (_practiceCameraSwitchSetting.ToPercent != value)
                {
                    // This is the mirror of the FromPercent rule: setting To to 30 while From is
                    // 60 first lowers From to 30, so the pair ends as 30 to 30.
                    if (value < _practiceCameraSwitchSetting.FromPercent && !_isAdjustingPercents)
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

                    _practiceCameraSwitchSetting.ToPercent = value;

                    NotifyPropertyChanged("ToPercent");

                    if (_isToPercentEnabled)
                    {
                        ScoringEngineGlobal.DataManager.UpdatePracticeCameraSwitchSetting(_practiceCameraSwitchSetting);

                        _practiceViewModel.CameraToPercentChanged(this);
                    }
                    else
                    {
                        // A disabled To falls back to 100, the upper end that matches From's 0,
                        // and as with From nothing is saved.
                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            _practiceCameraSwitchSetting.ToPercent = 100;
                            NotifyPropertyChanged("ToPercent");
                        });
                    }
                }
            }
        }

        public long SectorNumber
        {
            get { return _practiceCameraSwitchSetting.SectorNumber; }
            set
            {
                if (_practiceCameraSwitchSetting.SectorNumber != value)
                {
                    _practiceCameraSwitchSetting.SectorNumber = value;
                    NotifyPropertyChanged("SectorNumber");

                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSwitchSetting(_practiceCameraSwitchSetting);
                }
            }
        }

        #endregion

        /// <summary>
        /// Both collaborators are stored without checks, and every model-backed getter reads the
        /// setting, so a null setting fails on the first read.
        /// </summary>
        public PracticeCameraSwitchSettingViewModel(PracticeViewModel practiceViewModel, PracticeCameraSwitchSetting practiceCameraSwitchSetting, bool isFromPercentEnabled, bool isToPercentEnabled)
        {
            _practiceViewModel = practiceViewModel;
            _practiceCameraSwitchSetting = practiceCameraSwitchSetting;
            _isFromPercentEnabled = isFromPercentEnabled;
            _isToPercentEnabled = isToPercentEnabled;
        }

        #region - Public Methods -

        /// <summary>
        /// Raises the change for a value held by the parent PracticeViewModel; without this call,
        /// bindings keep showing the old trigger type.
        /// </summary>
        public void RefreshCameraSwitchTriggerType()
        {
            NotifyPropertyChanged("CameraSwitchTriggerType");
        }

        /// <summary>
        /// Exposes the model that the setters write to and save, for callers that need the model
        /// itself rather than the bindable wrapper.
        /// </summary>
        public PracticeCameraSwitchSetting GetPracticeCameraSwitchSetting()
        {
            return _practiceCameraSwitchSetting;
        }

        #endregion
    }
}
