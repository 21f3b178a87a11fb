/*
 * Wraps a single TrackDecoderSegment entity so that one list row can show and edit it. Each
 * editable property updates the wrapped entity in place and raises a change notification. It then
 * saves the entity through DataManager.UpdateTrackDecoderSegment and asks the owning
 * DecoderSegmentsViewModel to rebuild and broadcast the global segment list. DeleteCommand passes
 * this row to the owner, which does the deletion and the list update.
 */
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel {
    public class DecoderSegmentViewModel : ViewModelBase {

        #region private fields

        /// <summary>
        /// The owner of this row. It is needed to resync the global segment list after an edit and
        /// to perform deletion.
        /// </summary>
        private DecoderSegmentsViewModel _decoderSegmentsViewModel;
        /// <summary>
        /// The entity that all properties read and write. The owner also saves it, deletes it and
        /// adds it to the global segment list.
        /// </summary>
        private TrackDecoderSegment _trackDecoderSegment;
        private CommandStub _deleteCommand;

        #endregion

        #region public properties

        /// <summary>
        /// There is no setter, so a segment's number cannot be edited from its row. The owner
        /// orders rows and rejects duplicates by this value.
        /// </summary>
        public long Number => _trackDecoderSegment.Number;

        public string Name {
            get => _trackDecoderSegment.Name;
            set {
                // An unchanged value returns early, so no save, resync or broadcast happens when
                // the same value is bound again.
                if (_trackDecoderSegment.Name != value) {
                    _trackDecoderSegment.Name = value;
                    NotifyPropertyChanged("Name");
                    // The save comes before the owner's resync, so storage is updated before the
                    // global list is rebuilt and broadcast.
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSegment(_trackDecoderSegment);
                    _decoderSegmentsViewModel.SyncTrackDecoderSegments();

                }
            }
        }

        public string Color {
            get => _trackDecoderSegment.Color;
            set {
                if (_trackDecoderSegment.Color != value) {
                    _trackDecoderSegment.Color = value;
                    NotifyPropertyChanged("Color");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSegment(_trackDecoderSegment);
                    _decoderSegmentsViewModel.SyncTrackDecoderSegments();
                }
            }
        }

        public string ShortName {
            get => _trackDecoderSegment.ShortName;
            set {
                if (_trackDecoderSegment.ShortName != value) {
                    _trackDecoderSegment.ShortName = value;
                    NotifyPropertyChanged("ShortName");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSegment(_trackDecoderSegment);
                    _decoderSegmentsViewModel.SyncTrackDecoderSegments();
                }
            }
        }

        /// <summary>
        /// Any value is accepted, including zero or a negative number, because the owner's
        /// validation does not check this field.
        /// </summary>
        public long LengthInches {
            get => _trackDecoderSegment.LengthInches;
            set {
                if (_trackDecoderSegment.LengthInches != value) {
                    _trackDecoderSegment.LengthInches = value;
                    NotifyPropertyChanged("LengthInches");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSegment(_trackDecoderSegment);
                    _decoderSegmentsViewModel.SyncTrackDecoderSegments();
                }
            }
        }

        public string StartDecoderShortName {
            get => _trackDecoderSegment.StartDecoderShortName;
            set {
                if (_trackDecoderSegment.StartDecoderShortName != value) {
                    _trackDecoderSegment.StartDecoderShortName = value;
                    NotifyPropertyChanged("StartDecoderShortName");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSegment(_trackDecoderSegment);
                    _decoderSegmentsViewModel.SyncTrackDecoderSegments();
                }
            }
        }

        public string EndDecoderShortName {
            get => _trackDecoderSegment.EndDecoderShortName;
            set {
                if (_trackDecoderSegment.EndDecoderShortName != value) {
                    _trackDecoderSegment.EndDecoderShortName = value;
                    NotifyPropertyChanged("EndDecoderShortName");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSegment(_trackDecoderSegment);
                    _decoderSegmentsViewModel.SyncTrackDecoderSegments();
                }
            }
        }

        /// <summary>
        /// Gives the owner the entity it needs to delete it and to fill the global segment list.
        /// </summary>
        public TrackDecoderSegment TrackDecoderSegment => _trackDecoderSegment;

        #endregion

        #region constructors

        /// <summary>
        /// Both arguments are kept as passed. A null entity fails on the first property read, and a
        /// null owner fails on the first edit or delete.
        /// </summary>
        public DecoderSegmentViewModel(DecoderSegmentsViewModel decoderSegmentsViewModel, TrackDecoderSegment trackDecoderSegment) {
            _decoderSegmentsViewModel = decoderSegmentsViewModel;
            _trackDecoderSegment = trackDecoderSegment;
        }

        #endregion

        #region Commands
        /// <summary>
        /// Created lazily and cached, so the handler is attached only once no matter how many times
        /// the binding reads the property.
        /// </summary>
        public ICommand DeleteCommand {
            get {
                if (_deleteCommand == null){
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }

                return _deleteCommand;
            }
        }

        #endregion

        /// <summary>
        /// Hands this row to the owner, which deletes the entity, removes the row and resyncs. The
        /// parameter is unused.
        /// </summary>
        private void deleteCommand_OnExecuting(object parameter) {
            _decoderSegmentsViewModel.DeleteDecoderSegmentViewModel(this);
        }

    }
}
