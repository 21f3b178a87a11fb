/*
 * Exposes one main-event setting of a race class to a bindable view. It reads and writes an
 * EventRaceClassMainSetting model held by reference, and takes the main type and length type from
 * the owning EventClassesViewModel. Each editable setter compares the incoming value with the
 * model, writes it, raises a change notification, then saves the model through
 * ScoringEngineGlobal.DataManager. The two length setters also queue the selected event's races
 * through CloudHelper and announce the change by the setting's LID. Display text and visibility
 * flags are computed on every read from the letter or ladder fraction, and validation reports no
 * errors.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using TorteRex.ScoringEngine.Model.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventRaceClassSelectionSettingMainViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Property members

        /// <summary>
        /// Owner that supplies MainType and MainLengthType; those values are read through it on
        /// every get and are not cached here.
        /// </summary>
        EventClassesViewModel _eventClassesViewModel;
        /// <summary>
        /// Model edited in place; every setter writes into it before saving, so anyone holding the
        /// same instance sees the changes.
        /// </summary>
        EventRaceClassMainSetting _eventRaceClassMainSetting;

        #endregion Property members

        #region Properties

        public long NumberOfMains
        {
            get
            {
                return _eventRaceClassMainSetting.NumberOfMains;
            }

            set
            {
                // An equal value skips the write, the notification and the save, so rebinding the
                // same number causes no update call.
                if (value != _eventRaceClassMainSetting.NumberOfMains)
                {
                    _eventRaceClassMainSetting.NumberOfMains = value;
                    NotifyPropertyChanged("NumberOfMains");
                    // Unlike the two length setters, this one does not queue races or raise the
                    // global setting-change event.
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                }
            }
        }

        /// <summary>
        /// Read from the owner, so it follows the class-wide choice; nothing in this class raises a
        /// change notification for it.
        /// </summary>
        public MainType MainType
        {
            get { return _eventClassesViewModel.MainType; }
        }

        public LengthType MainLengthType
        {
            get { return _eventClassesViewModel.MainLengthType; }
        }

        /// <summary>
        /// For Main type the heading is the letter plus the capitalized round name, so letter B
        /// gives "B " followed by that name. For Ladder, a fraction of 1 gives "Final" and 4 gives
        /// "1/4 " plus the name. A null letter or fraction, or any other main type, yields an empty
        /// string.
        /// </summary>
        public string MainText
        {
            get
            {
                if (MainType == MainType.Main)
                {
                    if (_eventRaceClassMainSetting.Letter == null)
                        return string.Empty;
                    else
                        return _eventRaceClassMainSetting.Letter + " " + TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName);
                }
                else if (MainType == MainType.Ladder)
                {
                    if (_eventRaceClassMainSetting.LadderFraction == null)
                        return string.Empty;
                    else if (_eventRaceClassMainSetting.LadderFraction == 1)
                        return "Final";
                    else
                        return "1/" + _eventRaceClassMainSetting.LadderFraction + " " + TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string Letter
        {
            get { return _eventRaceClassMainSetting.Letter; }
        }

        public long? LadderFraction
        {
            get { return _eventRaceClassMainSetting.LadderFraction; }
        }

        public long NumberOfDrivers
        {
            get
            {
                return _eventRaceClassMainSetting.NumberOfDrivers;                
            }

            set
            {
                // Saved but not queued or announced globally, the same path as NumberOfMains.
                if (value != _eventRaceClassMainSetting.NumberOfDrivers)
                {
                    _eventRaceClassMainSetting.NumberOfDrivers = value;
                    NotifyPropertyChanged("NumberOfDrivers");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                }
            }
        }

        /// <summary>
        /// The model stores whole seconds and this exposes them as a TimeSpan, so a stored 300
        /// reads as 00:05:00.
        /// </summary>
        public TimeSpan MainLengthSeconds
        {
            get
            {
                return TimeSpan.FromSeconds(_eventRaceClassMainSetting.MainLengthSeconds);
            }

            set
            {
                // The cast truncates toward zero, so 90.7 seconds is stored as 90 and fractions of
                // a second are lost.
                var newMainLengthSeconds = (long)value.TotalSeconds;

                // The comparison happens after truncation, so a change of less than a second is
                // neither saved nor announced.
                if (_eventRaceClassMainSetting.MainLengthSeconds != newMainLengthSeconds)
                {
                    _eventRaceClassMainSetting.MainLengthSeconds = newMainLengthSeconds;
                    NotifyPropertyChanged("MainLengthSeconds");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                    // Length changes also reach the selected event's races, queued by that event's
                    // LID. This dereferences ScoringEngineGlobal.SelectedEvent, so it must be set
                    // when a length is edited.
                    TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    // Raises the global setting-change event with this setting's LID, after both
                    // the save and the queueing.
                    ScoringEngineGlobal.OnEventRaceClassMainSettingChange(_eventRaceClassMainSetting.LID);
                }
            }
        }

        public long MainLengthLaps
        {
            get
            {
                return _eventRaceClassMainSetting.MainLengthLaps;
            }

            set
            {
                // Follows the same save, queue and global-event path as MainLengthSeconds, applied
                // to the lap count.
                if (value != _eventRaceClassMainSetting.MainLengthLaps)
                {
                    _eventRaceClassMainSetting.MainLengthLaps = value;
                    NotifyPropertyChanged("MainLengthLaps");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                    TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassMainSettingChange(_eventRaceClassMainSetting.LID);
                }
            }
        }

        /// <summary>
        /// True only for mains below the top one: a Main whose letter is not "A", or a Ladder whose
        /// fraction is not 1. Letter C gives true and fraction 1 gives false. A null letter or
        /// fraction hides it, and the "A" check is case-sensitive.
        /// </summary>
        public bool IsNumberOfBumpUpsVisible
        {
            get
            {
                if (MainType == MainType.Main)
                {
                    if (_eventRaceClassMainSetting.Letter != null)
                    {
                        if (_eventRaceClassMainSetting.Letter == "A")
                            return false;
                        else
                            return true;
                    }
                    else
                        return false;
                }
                else if (MainType == MainType.Ladder)
                {
                    if (_eventRaceClassMainSetting.LadderFraction != null)
                        if (_eventRaceClassMainSetting.LadderFraction == 1)
                            return false;
                        else
                            return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        public long NumberOfBumpUps
        {
            get
            {
                return _eventRaceClassMainSetting.NumberOfBumpUps;
            }

            set
            {
                // Only saved, with no queueing or global event, like the other bump-up settings.
                if (value != _eventRaceClassMainSetting.NumberOfBumpUps)
                {
                    _eventRaceClassMainSetting.NumberOfBumpUps = value;
                    NotifyPropertyChanged("NumberOfBumpUps");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                }
            }
        }

        public BumpUpsType BumpUpsType
        {
            get
            {
                return _eventRaceClassMainSetting.BumpUpsType;
            }

            set
            {
                if (value != _eventRaceClassMainSetting.BumpUpsType)
                {
                    _eventRaceClassMainSetting.BumpUpsType = value;
                    NotifyPropertyChanged("BumpUpsType");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                }
            }
        }

        /// <summary>
        /// True only for a Ladder at fraction 2, so 1/2 gives true and 1/4 or Final gives false;
        /// Main type always hides it.
        /// </summary>
        public bool IsLadderAdditionalNumberOfBumpUpsVisible
        {
            get
            {
                if (MainType == MainType.Main)
                {
                    return false;
                }
                else if (MainType == MainType.Ladder)
                {
                    if(_eventRaceClassMainSetting.LadderFraction != null)
                        if (_eventRaceClassMainSetting.LadderFraction == 2)
                            return true;
                        else
                            return false;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        public long LadderAdditionalNumberOfBumpUps
        {
            get
            {
                return _eventRaceClassMainSetting.LadderAdditionalNumberOfBumpUps;
            }

            set
            {
                if (value != _eventRaceClassMainSetting.LadderAdditionalNumberOfBumpUps)
                {
                    _eventRaceClassMainSetting.LadderAdditionalNumberOfBumpUps = value;
                    NotifyPropertyChanged("LadderAdditionalNumberOfBumpUps");
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Neither argument is checked. A null setting makes the first property read throw a
        /// NullReferenceException. A null owner makes MainType, MainLengthType and everything
        /// derived from them throw.
        /// </summary>
        public EventRaceClassSelectionSettingMainViewModel(EventClassesViewModel eventClassesViewModel, EventRaceClassMainSetting eventRaceClassMainSetting)
        {
            _eventClassesViewModel = eventClassesViewModel;
            _eventRaceClassMainSetting = eventRaceClassMainSetting;
        }

        /// <summary>
        /// The MainLengthType getter reads the owner each time, so bindings see a changed owner
        /// value only when this raises the notification.
        /// </summary>
        public void RefreshMainLengthType()
        {
            NotifyPropertyChanged("MainLengthType");
        }

        /// <summary>
        /// Returns the same instance this view model edits, so changes made through it show in the
        /// getters without any change notification.
        /// </summary>
        public EventRaceClassMainSetting GetEventRaceClassMainSetting()
        {
            return _eventRaceClassMainSetting;
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// The object-level error is always empty; per-property messages come only from the
        /// indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Data binding queries this indexer by property name, and it forwards each query to
        /// ValidateProperty.
        /// </summary>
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
            // No rule is checked, so every property name, including unknown ones, gets an empty
            // string and counts as valid.
            string result = string.Empty;

            return result;
        } //end of ValidateProperty method

        #endregion
    }
}
