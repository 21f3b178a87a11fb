/*
 * Backs the segment-naming tab for the selected track. It pairs form values for a new segment with
 * a list of saved segments, each wrapped in a DecoderSegmentViewModel. Load fills the list from
 * DataManager by the selected track's LID. AddSegmentNameCommand validates the form, creates and
 * saves a new entity, and clears the form. Every change, whether an add, a delete or an edit
 * inside a row, ends in SyncTrackDecoderSegments, which rebuilds
 * ScoringEngineGlobal.TrackDecoderSegments in number order, raises the global change event and
 * broadcasts live settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel {
    public class DecoderSegmentsViewModel : ViewModelBase, IScoringEngineTabViewModel, IDataErrorInfo {

        #region private fields

        /// <summary>
        /// Pending values for the segment about to be added. They stay unattached until the add
        /// command hands them to CreateTrackDecoderSegment.
        /// </summary>
        private long _number;
        private string _name;
        private string _color;
        private string _shortName;
        private long _lengthInches;
        private string _startDecoderShortName;
        private string _endDecoderShortName;
        /// <summary>
        /// The list of saved segments. An add replaces it with a new sorted instance, so views must
        /// bind through the property and not hold on to the collection.
        /// </summary>
        private ObservableCollection<DecoderSegmentViewModel> _decoderSegmentViewModels;
        private CommandStub _addSegmentNameCommand;

        #endregion

        #region public properties

        public long Number {
            get => _number;
            set {
                if (_number != value) {
                    _number = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        public string Name {
            get => _name;
            set {
                if (_name != value) {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public string Color {
            get => _color;
            set {
                if (_color != value) {
                    _color = value;
                    NotifyPropertyChanged("Color");
                }
            }
        }

        public string ShortName {
            get => _shortName;
            set {
                if (_shortName != value) {
                    _shortName = value;
                    NotifyPropertyChanged("ShortName");
                }
            }
        }

        public long LengthInches {
            get => _lengthInches;
            set {
                if (_lengthInches != value) {
                    _lengthInches = value;
                    NotifyPropertyChanged("LengthInches");
                }
            }
        }

        public string StartDecoderShortName {
            get => _startDecoderShortName;
            set {
                if (_startDecoderShortName != value) {
                    _startDecoderShortName = value;
                    NotifyPropertyChanged("StartDecoderShortName");
                }
            }
        }

        public string EndDecoderShortName {
            get => _endDecoderShortName;
            set {
                if (_endDecoderShortName != value) {
                    _endDecoderShortName = value;
                    NotifyPropertyChanged("EndDecoderShortName");
                }
            }
        }

        /// <summary>
        /// The notification fires only when a new instance is assigned, which is how the view
        /// learns of the sorted copy made after an add.
        /// </summary>
        public ObservableCollection<DecoderSegmentViewModel> DecoderSegmentViewModels {
            get => _decoderSegmentViewModels;
            set {
                if (_decoderSegmentViewModels != value) {
                    _decoderSegmentViewModels = value;
                    NotifyPropertyChanged("DecoderSegmentViewModels");
                }
            }
        }
        
        #endregion

        #region constructors

        public DecoderSegmentsViewModel() {
            Initialize();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Number is computed from the count before Clear, so it follows the previous load. It is 1
        /// when called from the constructor, and 6 if five rows were listed before. The other form
        /// fields besides Name and Color keep their values.
        /// </summary>
        public void Load() {
            Number = DecoderSegmentViewModels.Count() + 1;
            Name = string.Empty;
            Color = "#01B2F0";

            DecoderSegmentViewModels.Clear();
            // When no track is selected, LID 0 is used and the list shows whatever DataManager
            // returns for it.
            foreach (var modelEntity in ScoringEngineGlobal.DataManager.GetTrackDecoderSegmentsByTrackLID(ScoringEngineGlobal.SelectedTrack?.LID ?? 0)) {
                DecoderSegmentViewModels.Add(new DecoderSegmentViewModel(this, modelEntity));
            }
        }

        /// <summary>
        /// No cleanup is needed when the tab is left.
        /// </summary>
        public void Unload() { }

        /// <summary>
        /// Orders by Number before copying, so the global list is sorted regardless of the order in
        /// which Load added rows.
        /// </summary>
        public void SyncTrackDecoderSegments() {
            ScoringEngineGlobal.TrackDecoderSegments.Clear();
            foreach (var x in DecoderSegmentViewModels.OrderBy(x => x.Number).ToList()) {
                ScoringEngineGlobal.TrackDecoderSegments.Add(x.TrackDecoderSegment);
            }

            // These run after the global list is completely rebuilt, so handlers never see it half
            // filled.
            ScoringEngineGlobal.OnDecoderSegmentsChange();
            ServiceHelper.BroadcastLiveSettingResponse();
        }

        /// <summary>
        /// Returns without action if there is no selected track or no row. Otherwise it deletes the
        /// entity from storage, removes the row and resyncs so the global list loses the segment as
        /// well.
        /// </summary>
        public void DeleteDecoderSegmentViewModel(DecoderSegmentViewModel decoderSegmentViewModel) {
            if (ScoringEngineGlobal.SelectedTrack == null) {
                return;
            }

            if (decoderSegmentViewModel == null) {
                return;
            }

            ScoringEngineGlobal.DataManager.DeleteTrackDecoderSegment(decoderSegmentViewModel.TrackDecoderSegment);
            DecoderSegmentViewModels.Remove(decoderSegmentViewModel);
            SyncTrackDecoderSegments();
        }

        #endregion

        #region private methods

        /// <summary>
        /// The collection is created first because Load reads its count and adds rows to it.
        /// </summary>
        private void Initialize() {
            _decoderSegmentViewModels = new ObservableCollection<DecoderSegmentViewModel>();
            Load();
        }

        #endregion

        #region commands

        public ICommand AddSegmentNameCommand {
            get {
                if (_addSegmentNameCommand == null){
                    _addSegmentNameCommand = new CommandStub();
                    _addSegmentNameCommand.OnExecuting += addSegmentNameCommand_OnExecuting;
                }

                return _addSegmentNameCommand;
            }
        }

        /// <summary>
        /// Stops at the first failed check, in this order: a selected track, a Number from 1 to 20,
        /// a non-blank Name, and a Number not already taken. Color is not validated here.
        /// </summary>
        private void addSegmentNameCommand_OnExecuting(object parameter) {

            if (ScoringEngineGlobal.SelectedTrack == null) {
                return;
            }

            if (ValidateProperty("Number") != string.Empty) {
                ScoringEngineGlobal.ShowErrorMessage("Add Segment Name", ValidateProperty("Number"));
                return;
            }

            if (ValidateProperty("Name") != string.Empty) {
                ScoringEngineGlobal.ShowErrorMessage("Add Segment Name", ValidateProperty("Name"));
                return;
            }

            // Segment numbers must be unique. For example, with segments 1 and 3 saved and 3
            // entered, the add is refused with a message.
            if (DecoderSegmentViewModels.Where(x => x.Number == Number).Any()) {
                ScoringEngineGlobal.ShowErrorMessage("Add Segment Name", "A name for that segment number already exists");
                return;
            }

            // Creates and saves the segment for the selected track and returns the entity that the
            // new row wraps.
            var segment = ScoringEngineGlobal.DataManager.CreateTrackDecoderSegment(ScoringEngineGlobal.SelectedTrack.LID, Number, Name, Color, ShortName, LengthInches, StartDecoderShortName, EndDecoderShortName);
            var feedViewModel = new DecoderSegmentViewModel(this, segment);
            DecoderSegmentViewModels.Add(feedViewModel);
            // Rebuilds the list as a number-ordered copy and assigns it through the property. For
            // example, existing 2 and 4 plus a new 3 become 2, 3, 4.
            DecoderSegmentViewModels = new ObservableCollection<DecoderSegmentViewModel>(from feedViewModel1 in DecoderSegmentViewModels orderby feedViewModel1.Number select feedViewModel1);

            // Suggests the count plus one as the next number, not the largest number plus one.
            // With rows 1, 4 and 7 it suggests 4, which the duplicate check would reject if it
            // were submitted unchanged.
            Number = DecoderSegmentViewModels.Count() + 1;
            Name = string.Empty;
            Color = "#01B2F0";
            ShortName = string.Empty;
            LengthInches = 0L;
            StartDecoderShortName= string.Empty;
            EndDecoderShortName = string.Empty;

            // Runs after the replacement so that the sync reads the sorted collection.
            SyncTrackDecoderSegments();
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// No object-level error is reported, so all messages come per property through the
        /// indexer.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Used by bindings. An empty string means the named property is valid.
        /// </summary>
        public string this[string propertyName] => ValidateProperty(propertyName);

        /// <summary>
        /// Any property name not handled, such as ShortName, LengthInches or the decoder names,
        /// returns an empty string and so passes. Number must be from 1 to 20 inclusive, and Name
        /// and Color need at least one non-whitespace character.
        /// </summary>
        public string ValidateProperty(string propertyName) {
            var result = string.Empty;

            switch (propertyName) {
                case "Number":
                    // Both bounds share one message, so 0 and 21 fail with the same text.
                    if (Number < 1L) {
                        result = "You must supply a valid segment number.";
                    }

                    if (Number > 20L) {
                        result = "You must supply a valid segment number.";
                    }

                    break;
                case "Name": {
                    if (string.IsNullOrWhiteSpace(Name)) {
                        result = "You must supply a valid segment name.";
                    }

                    break;
                }

                case "Color":
                    if (string.IsNullOrWhiteSpace(Color)) {
                        result = "You must supply a valid segment color.";
                    }
                    break;
            }

            return result;
        }
        #endregion

    }
}
