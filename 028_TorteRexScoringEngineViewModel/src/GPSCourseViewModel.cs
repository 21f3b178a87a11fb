/*
 * Keeps one drawn GPS course, a stored track object plus its ordered list of points, in step with
 * the persisted data, the live map and outside receivers. Point edits (AddLocation, Undo, Clear,
 * delete) change the store first, then the in-memory list. They then redraw the course and call
 * RefreshLocationX2LinkServer, which recomputes the course's mean position and pushes the map
 * outward. Style setters save and redraw but push only to FenteTo and the device broadcast. The
 * owning GPSViewModel is shared by every such item and holds the map mode, the selection and the
 * collection this object removes itself from.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Exposes a track object's display settings and points for binding. The points list is the one
    /// handed in, so anyone else holding that list sees every edit made here.
    /// </summary>
    public class GPSCourseViewModel : ViewModelBase
    {
        /// <summary>
        /// Owner that supplies the live map, map mode, selection, flyouts and the outward sync
        /// calls.
        /// </summary>
        private GPSViewModel _gpsViewModel;

        private TrackGPSObject _trackGPSObject;
        /// <summary>
        /// Ordered vertices of the course: new points go on the end and Undo takes them off the
        /// end.
        /// </summary>
        private List<TrackGPSObjectPoint> _trackGPSObjectPoints;
        /// <summary>
        /// Arithmetic mean of all point positions, or null when the course has no points;
        /// FindCommand centres the map on it.
        /// </summary>
        private (double Latitude, double Longitude)? _location;

        #region Constructor

        /// <summary>
        /// Draws the course and publishes its location at once, so a course loaded with points
        /// appears and is synced with no further calls.
        /// </summary>
        public GPSCourseViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject, List<TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _trackGPSObjectPoints = trackGPSObjectPoints;

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocationX2LinkServer();
        }

        #endregion

        #region Public Properties And Methods

        public long LID { get { return _trackGPSObject.LID; } }

        public string Name { get { return _trackGPSObject.Name; } }

        /// <summary>
        /// An unchanged value does nothing; a change is saved through DataManager before the map is
        /// redrawn and pushed.
        /// </summary>
        public string Color
        {
            get
            {
                return _trackGPSObject.Color;
            }
            set
            {
                if (_trackGPSObject.Color != value)
                {
                    _trackGPSObject.Color = value;
                    NotifyPropertyChanged(nameof(Color));
                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    // Add GPS course and location information to the map
                    AddUpdateGPSMap();

                    // Style changes only reach fenteto and devices here, since no location
                    // refresh runs for them.
                    _gpsViewModel.PushGPSMapToFenteTo();
                    _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
                }
            }
        }

        /// <summary>
        /// Same save, redraw and push sequence as Color.
        /// </summary>
        public double Thickness
        {
            get
            {
                return _trackGPSObject.Thickness;
            }
            set
            {
                if (_trackGPSObject.Thickness != value)
                {
                    _trackGPSObject.Thickness = value;
                    NotifyPropertyChanged(nameof(Thickness));
                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    // Add GPS course and location information to the map
                    AddUpdateGPSMap();

                    _gpsViewModel.PushGPSMapToFenteTo();
                    _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
                }
            }
        }

        /// <summary>
        /// Same sequence again; style changes never reach the X2Link upload, which only point edits
        /// and delete trigger.
        /// </summary>
        public double Opacity
        {
            get
            {
                return _trackGPSObject.Opacity;
            }
            set
            {
                if (_trackGPSObject.Opacity != value)
                {
                    _trackGPSObject.Opacity = value;
                    NotifyPropertyChanged(nameof(Opacity));
                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    // Add GPS course and location information to the map
                    AddUpdateGPSMap();

                    _gpsViewModel.PushGPSMapToFenteTo();
                    _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
                }
            }
        }

        public TrackGPSObject TrackGPSObject
        {
            get
            {
                return _trackGPSObject;
            }
        }

        public List<TrackGPSObjectPoint> TrackGPSObjectPoints
        {
            get
            {
                return _trackGPSObjectPoints;
            }
        }

        /// <summary>
        /// Saves the point before appending it, so the stored copy exists before it is drawn;
        /// DataManager takes longitude before latitude, the reverse of this method's parameters.
        /// </summary>
        public void AddLocation(double latitude, double longitude)
        {
            TrackGPSObjectPoint trackGPSObjectPoint = ScoringEngineGlobal.DataManager.CreateTrackGPSObjectPoint(_trackGPSObject.LID, longitude, latitude);
            _trackGPSObjectPoints.Add(trackGPSObjectPoint);

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocationX2LinkServer();
        }

        /// <summary>
        /// Removes the most recent point; an empty course is left as it is, and nothing is redrawn
        /// or pushed.
        /// </summary>
        public void Undo()
        {
            if (_trackGPSObjectPoints.Count == 0)
                return;

            // Last() is read again for the list removal, so the store delete must run first, while
            // the same point is still at the end.
            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoint(_trackGPSObjectPoints.Last());
            _trackGPSObjectPoints.Remove(_trackGPSObjectPoints.Last());

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocationX2LinkServer();
        }

        /// <summary>
        /// Ends drawing by putting the shared map back in selection mode; each point was already
        /// saved by AddLocation.
        /// </summary>
        public void Finish()
        {
            _gpsViewModel.GPSMapMode = GPSMapMode.SelectionMode;
        }

        /// <summary>
        /// Deletes every stored point but keeps the course record itself; afterwards the location
        /// becomes null and the empty course is redrawn.
        /// </summary>
        public void Clear()
        {
            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoints(_trackGPSObjectPoints);

            _trackGPSObjectPoints.Clear();

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocationX2LinkServer();
        }

        /// <summary>
        /// Hands the same model and point list references to the replay view model, paired with the
        /// replay's own GPSViewModel.
        /// </summary>
        public ReplayGPSCourseViewModel CreateReplayCopy(GPSViewModel gpsViewModel)
        {
            return new ReplayGPSCourseViewModel(gpsViewModel, _trackGPSObject, _trackGPSObjectPoints);
        }

        /// <summary>
        /// Redraws the whole course from the current list and style values; the helper's result
        /// isn't awaited, so this returns before the map has changed.
        /// </summary>
        public void AddUpdateGPSMap()
        {
            // Add GPS course and location information to the map
            GPSMapHelper.AddUpdateGPSCourseAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID, _trackGPSObjectPoints, _trackGPSObject.Color, _trackGPSObject.Thickness, _trackGPSObject.Opacity);
        }

        /// <summary>
        /// Takes the course off the map by its LID without touching the stored data.
        /// </summary>
        public void RemoveFromGPSMap()
        {
            // Remove GPS course and location information to the map
            GPSMapHelper.RemoveGPSCourseAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID);
        }

        /// <summary>
        /// Clicks only select while in selection mode, so a click during drawing never changes
        /// which item is being edited.
        /// </summary>
        public void OnClicked()
        {
            // Do not allow selection changes while the map is being modified
            if (_gpsViewModel.GPSMapMode != GPSMapMode.SelectionMode)
                return;

            // Open the flyout
            if (!_gpsViewModel.IsCoursesFlyoutVisible)
                _gpsViewModel.CoursesFlyoutToggleCommand.Execute(null);

            // Select this item
            _gpsViewModel.SelectedLiveGPSCourseViewModel = this;
        }

        /// <summary>
        /// Recomputes _location, then syncs outward. Example: points at (10, 20) and (12, 24) sum
        /// to (22, 44), and dividing by 2 gives (11, 22). The X2Link upload runs only when
        /// automatic sync is on, while FenteTo and the device broadcast always run.
        /// </summary>
        private void RefreshLocationX2LinkServer()
        {
            // Set the location
            if (_trackGPSObjectPoints.Count == 0)
            {
                _location = null;
            }
            else
            {
                double latitude = 0;
                double longitude = 0;

                // Sums over a snapshot array rather than enumerating the list itself.
                foreach (var trackGPSObjectPoint in _trackGPSObjectPoints.ToArray())
                {
                    latitude = latitude + trackGPSObjectPoint.Latitude;
                    longitude = longitude + trackGPSObjectPoint.Longitude;
                }

                _location = (latitude / _trackGPSObjectPoints.Count, longitude / _trackGPSObjectPoints.Count);
            }

            // Upload courses to the X2Link server
            if (_gpsViewModel.IsAutomaticX2LinkMapSync)
                _gpsViewModel.UploadToX2LinkServer();

            _gpsViewModel.PushGPSMapToFenteTo();
            _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Created on first read and cached, so the handler is attached only once.
        /// </summary>
        private CommandStub? _findCommand;
        public ICommand FindCommand
        {
            get
            {
                if (_findCommand == null)
                {
                    _findCommand = new CommandStub();
                    _findCommand.OnExecuting += findCommand_OnExecuting;
                }

                return _findCommand;
            }
        }

        /// <summary>
        /// Does nothing for a course with no points, since _location is null then.
        /// </summary>
        private void findCommand_OnExecuting(object? parameter)
        {
            // Set the location
            if (!_location.HasValue)
                return;

            GPSMapHelper.SetCenterMapAsync(_gpsViewModel.LiveMap, _location.Value.Latitude, _location.Value.Longitude);

        }

        private CommandStub? _drawCommand;
        public ICommand DrawCommand
        {
            get
            {
                if (_drawCommand == null)
                {
                    _drawCommand = new CommandStub();
                    _drawCommand.OnExecuting += drawCommand_OnExecuting;
                }

                return _drawCommand;
            }
        }

        /// <summary>
        /// Selection is set before the mode changes, so anything reacting to DrawCourseMode already
        /// sees this course as selected.
        /// </summary>
        private void drawCommand_OnExecuting(object? parameter)
        {
            _gpsViewModel.SelectedLiveGPSCourseViewModel = this;
            _gpsViewModel.GPSMapMode = GPSMapMode.DrawCourseMode;
        }

        private CommandStub? _undoCommand;
        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new CommandStub();
                    _undoCommand.OnExecuting += undoCommand_OnExecuting;
                }

                return _undoCommand;
            }
        }

        private void undoCommand_OnExecuting(object? parameter)
        {
            Undo();
        }

        private CommandStub? _finishCommand;
        public ICommand FinishCommand
        {
            get
            {
                if (_finishCommand == null)
                {
                    _finishCommand = new CommandStub();
                    _finishCommand.OnExecuting += finishCommand_OnExecuting;
                }

                return _finishCommand;
            }
        }

        private void finishCommand_OnExecuting(object? parameter)
        {
            Finish();
        }

        private CommandStub? _clearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new CommandStub();
                    _clearCommand.OnExecuting += clearCommand_OnExecuting;
                }

                return _clearCommand;
            }
        }

        private void clearCommand_OnExecuting(object? parameter)
        {
            Clear();
        }

        private CommandStub? _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }

                return _deleteCommand;
            }
        }

        /// <summary>
        /// Deletes the points and then the course record from the store. If this course is the one
        /// being drawn, drawing ends and the selection is cleared, so the map isn't left editing a
        /// removed course. The map entry and the collection entry go next, and the final refresh
        /// pushes the map state after the removal.
        /// </summary>
        private void deleteCommand_OnExecuting(object? parameter)
        {
            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoints(_trackGPSObjectPoints);
            ScoringEngineGlobal.DataManager.DeleteTrackGPSObject(_trackGPSObject);

            if (_gpsViewModel.GPSMapMode == GPSMapMode.DrawCourseMode)
            {
                if (_gpsViewModel.SelectedLiveGPSCourseViewModel == this)
                {
                    _gpsViewModel.GPSMapMode = GPSMapMode.SelectionMode;
                    _gpsViewModel.SelectedLiveGPSCourseViewModel = null;

                }
            }

            // Remove GPS course and location information to the map
            GPSMapHelper.RemoveGPSCourseAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID);

            _gpsViewModel.LiveGPSCourseViewModels.Remove(this);

            RefreshLocationX2LinkServer();
        }

        #endregion
    }
}
