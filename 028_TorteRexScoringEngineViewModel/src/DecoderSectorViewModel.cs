/*
 * Wraps a single TrackDecoderSector entity so that one list row can show and edit it. Each
 * editable property writes through to the wrapped entity and raises a change notification. It then
 * saves the entity with DataManager.UpdateTrackDecoderSector and has the owning
 * DecoderSectorsViewModel rebuild and broadcast the global sector list. Deletion is also handed to
 * the owner through DeleteCommand, so this class never changes the collection it sits in.
 */
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel {
    public class DecoderSectorViewModel : ViewModelBase {

        #region private fields

        /// <summary>
        /// The owner that holds this row. It is used to resync the global sector list after an edit
        /// and to carry out deletion.
        /// </summary>
        private DecoderSectorsViewModel _decoderSectorsViewModel;
        /// <summary>
        /// The entity that every property reads from and writes to. It is also what the owner
        /// saves, deletes and adds to the global sector list.
        /// </summary>
        private TrackDecoderSector _trackDecoderSector;
        private CommandStub _deleteCommand;

        #endregion

        #region public properties

        /// <summary>
        /// There is no setter, so a row cannot change its sector number. The owner sorts rows and
        /// rejects duplicates by this value.
        /// </summary>
        public long Number => _trackDecoderSector.Number;

        public string Name {
            get => _trackDecoderSector.Name;
            set {
                // When the value is unchanged, this skips the save, the resync and the broadcast,
                // so rebinding the same text does no work.
                if (_trackDecoderSector.Name != value) {
                    _trackDecoderSector.Name = value;
                    NotifyPropertyChanged("Name");
                    // The entity is saved before the owner resyncs, so the save happens before the
                    // global list is rebuilt and broadcast.
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSector(_trackDecoderSector);
                    _decoderSectorsViewModel.SyncTrackDecoderSectors();

                }
            }
        }

        public string Color {
            get => _trackDecoderSector.Color;
            set {
                if (_trackDecoderSector.Color != value) {
                    _trackDecoderSector.Color = value;
                    NotifyPropertyChanged("Color");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSector(_trackDecoderSector);
                    _decoderSectorsViewModel.SyncTrackDecoderSectors();
                }
            }
        }

        public string ShortName {
            get => _trackDecoderSector.ShortName;
            set {
                if (_trackDecoderSector.ShortName != value) {
                    _trackDecoderSector.ShortName = value;
                    NotifyPropertyChanged("ShortName");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSector(_trackDecoderSector);
                    _decoderSectorsViewModel.SyncTrackDecoderSectors();
                }
            }
        }

        /// <summary>
        /// Accepts any value, including zero or a negative number, because the owner's validation
        /// does not cover this field.
        /// </summary>
        public long LengthInches {
            get => _trackDecoderSector.LengthInches;
            set {
                if (_trackDecoderSector.LengthInches != value) {
                    _trackDecoderSector.LengthInches = value;
                    NotifyPropertyChanged("LengthInches");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSector(_trackDecoderSector);
                    _decoderSectorsViewModel.SyncTrackDecoderSectors();
                }
            }
        }

        public string StartDecoderShortName {
            get => _trackDecoderSector.StartDecoderShortName;
            set {
                if (_trackDecoderSector.StartDecoderShortName != value) {
                    _trackDecoderSector.StartDecoderShortName = value;
                    NotifyPropertyChanged("StartDecoderShortName");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSector(_trackDecoderSector);
                    _decoderSectorsViewModel.SyncTrackDecoderSectors();
                }
            }
        }

        public string EndDecoderShortName {
            get => _trackDecoderSector.EndDecoderShortName;
            set {
                if (_trackDecoderSector.EndDecoderShortName != value) {
                    _trackDecoderSector.EndDecoderShortName = value;
                    NotifyPropertyChanged("EndDecoderShortName");
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoderSector(_trackDecoderSector);
                    _decoderSectorsViewModel.SyncTrackDecoderSectors();
                }
            }
        }

        /// <summary>
        /// Lets the owner reach the entity to delete it and to build the global sector list.
        /// </summary>
        public TrackDecoderSector TrackDecoderSector => _trackDecoderSector;

        #endregion

        #region constructors

        /// <summary>
        /// Both arguments are stored as given. A null entity fails on the first property read, and
        /// a null owner fails on the first edit or delete.
        /// </summary>
        public DecoderSectorViewModel(DecoderSectorsViewModel decoderSectorsViewModel, TrackDecoderSector trackDecoderSector) {
            _decoderSectorsViewModel = decoderSectorsViewModel;
            _trackDecoderSector = trackDecoderSector;
        }

        #endregion

        #region Commands
        /// <summary>
        /// The command is built on first read and then cached, so the handler is attached only once
        /// however often the binding reads the property.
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

        /// <summary>
        /// The owner deletes the entity, removes this row and resyncs. The command parameter is
        /// ignored.
        /// </summary>
        private void deleteCommand_OnExecuting(object parameter) {
            _decoderSectorsViewModel.DeleteDecoderSectorViewModel(this);
        }

        #endregion
    }
}
