/*
 * Keeps one GPS fence, a stored track object and its ordered outline points, in step with the
 * persisted data and the live map, and tests GPS records against the outline. Point edits change
 * the store, then the in-memory list, then redraw the fence and recompute its mean position for
 * Find. Unlike courses, fence edits push nothing to X2Link, FenteTo or the device broadcast.
 * IsIntersecting treats the points as a closed polygon and reports whether a record lies inside
 * it. The shared GPSViewModel holds the map mode, the selection and the fence collection.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// The points list is the caller's own list, so edits here are visible to whoever passed it in.
    /// </summary>
    public class GPSFenceViewModel : ViewModelBase
    {
        private GPSViewModel _gpsViewModel;

        private TrackGPSObject _trackGPSObject;
        private List<TrackGPSObjectPoint> _trackGPSObjectPoints;
        /// <summary>
        /// Mean of the outline points, or null when there are none; only FindCommand reads it.
        /// </summary>
        private (double Latitude, double Longitude)? _location;

        #region Constructor

        /// <summary>
        /// Draws the fence and sets its location straight away.
        /// </summary>
        public GPSFenceViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject, List<TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _trackGPSObjectPoints = trackGPSObjectPoints;

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocation();
        }

        #endregion

        #region Public Properties And Methods

        public long LID { get { return _trackGPSObject.LID; } }

        public string Name { get { return _trackGPSObject.Name; } }

        /// <summary>
        /// An unchanged value does nothing; a change saves the object and redraws the fence.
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
                }
            }
        }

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
                }
            }
        }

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
                }
            }
        }

        /// <summary>
        /// Saved but not redrawn, since the map call takes only the points and style values.
        /// </summary>
        public bool IsSpeedTrapAlarm
        {
            get
            {
                return _trackGPSObject.IsSpeedTrapAlarm;
            }
            set
            {
                if (_trackGPSObject.IsSpeedTrapAlarm != value)
                {
                    _trackGPSObject.IsSpeedTrapAlarm = value;
                    NotifyPropertyChanged(nameof(IsSpeedTrapAlarm));
                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);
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
        /// Saves the point first, passing longitude before latitude to DataManager, then appends it
        /// at the end of the outline and redraws.
        /// </summary>
        public void AddLocation(double latitude, double longitude)
        {
            TrackGPSObjectPoint trackGPSObjectPoint = ScoringEngineGlobal.DataManager.CreateTrackGPSObjectPoint(_trackGPSObject.LID, longitude, latitude);
            _trackGPSObjectPoints.Add(trackGPSObjectPoint);

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocation();
        }

        /// <summary>
        /// The store delete reads Last() before the list removal changes it; an empty outline
        /// returns without redrawing.
        /// </summary>
        public void Undo()
        {
            if (_trackGPSObjectPoints.Count == 0)
                return;

            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoint(_trackGPSObjectPoints.Last());
            _trackGPSObjectPoints.Remove(_trackGPSObjectPoints.Last());

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocation();
        }

        public void Finish()
        {
            _gpsViewModel.GPSMapMode = GPSMapMode.SelectionMode;
        }

        /// <summary>
        /// Deletes all stored points but keeps the fence record; the location becomes null.
        /// </summary>
        public void Clear()
        {
            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoints(_trackGPSObjectPoints);

            _trackGPSObjectPoints.Clear();

            // Add GPS course and location information to the map
            AddUpdateGPSMap();
            RefreshLocation();
        }

        /// <summary>
        /// Even-odd ray test with longitude as x and latitude as y. j trails i, so each edge,
        /// including the closing one from the last point back to the first, is visited once. Each
        /// edge that spans the record's longitude and lies below it there flips the result.
        /// Example: for a unit square, a record at (0.5, 0.5) lies above only the lower edge and is
        /// inside; at latitude 1.5 both edges are below, two flips, outside. No points returns
        /// false.
        /// </summary>
        public bool IsIntersecting(GPSRecordViewModel gpsRecordViewModel)
        {
            bool c = false;

            int i;
            int j = _trackGPSObjectPoints.Count - 1;

            double testy = gpsRecordViewModel.Latitude;
            double testx = gpsRecordViewModel.Longitude;

            for (i = 0; i < _trackGPSObjectPoints.Count; i++)
            {
                // One end strictly below testx and the other at or above it, so a vertex exactly
                // at testx counts for only one of its edges, and vertical edges, with equal
                // longitudes, never reach the division.
                if ((_trackGPSObjectPoints[i].Longitude < testx && _trackGPSObjectPoints[j].Longitude >= testx) || (_trackGPSObjectPoints[j].Longitude < testx && _trackGPSObjectPoints[i].Longitude >= testx))
                {
                    // Interpolates the edge's latitude at testx and compares it with the record's
                    // latitude.
                    if (_trackGPSObjectPoints[i].Latitude + (testx - _trackGPSObjectPoints[i].Longitude) / (_trackGPSObjectPoints[j].Longitude - _trackGPSObjectPoints[i].Longitude) * (_trackGPSObjectPoints[j].Latitude - _trackGPSObjectPoints[i].Latitude) < testy)
                    {
                        c = !c;
                    }
                }

                j = i;
            }

            return c;
        }

        /// <summary>
        /// Passes the same model and point list references to the replay fence.
        /// </summary>
        public ReplayGPSFenceViewModel CreateReplayCopy(GPSViewModel gpsViewModel)
        {
            return new ReplayGPSFenceViewModel(gpsViewModel, _trackGPSObject, _trackGPSObjectPoints);
        }

        /// <summary>
        /// The helper's result isn't awaited, so this returns before the map has changed.
        /// </summary>
        public void AddUpdateGPSMap()
        {
            // Add GPS course and location information to the map
            GPSMapHelper.AddUpdateGPSFenceAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID, _trackGPSObjectPoints, _trackGPSObject.Color, _trackGPSObject.Thickness, _trackGPSObject.Opacity);
        }

        public void RemoveFromGPSMap()
        {
            // Remove GPS course and location information to the map
            GPSMapHelper.RemoveGPSFenceAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID);
        }

        /// <summary>
        /// Fences share the courses flyout and toggle; clicks are ignored outside selection mode.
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
            _gpsViewModel.SelectedLiveGPSFenceViewModel = this;
        }

        /// <summary>
        /// Same mean as for courses, so (10, 20) and (12, 24) give (11, 22); unlike the course
        /// version, nothing is pushed outward.
        /// </summary>
        private void RefreshLocation()
        {
            // Set the location
            if (_trackGPSObjectPoints.Count == 0)
            {
                _location = null;
                return;
            }

            double latitude = 0;
            double longitude = 0;

            foreach (var trackGPSObjectPoint in _trackGPSObjectPoints.ToArray())
            {
                latitude = latitude + trackGPSObjectPoint.Latitude;
                longitude = longitude + trackGPSObjectPoint.Longitude;
            }

            _location = (latitude / _trackGPSObjectPoints.Count, longitude / _trackGPSObjectPoints.Count);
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
        /// Does nothing for an empty outline.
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
        /// Selection is set before entering DrawFenceMode.
        /// </summary>
        private void drawCommand_OnExecuting(object? parameter)
        {
            _gpsViewModel.SelectedLiveGPSFenceViewModel = this;
            _gpsViewModel.GPSMapMode = GPSMapMode.DrawFenceMode;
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
        /// Deletes the stored points, then the fence record. Drawing ends only if this fence is the
        /// one being drawn. The fence then leaves the map and the shared collection, with no
        /// location refresh or outward push after.
        /// </summary>
        private void deleteCommand_OnExecuting(object? parameter)
        {
            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoints(_trackGPSObjectPoints);
            ScoringEngineGlobal.DataManager.DeleteTrackGPSObject(_trackGPSObject);

            if (_gpsViewModel.GPSMapMode == GPSMapMode.DrawFenceMode)
            {
                if (_gpsViewModel.SelectedLiveGPSFenceViewModel == this)
                {
                    _gpsViewModel.GPSMapMode = GPSMapMode.SelectionMode;
                    _gpsViewModel.SelectedLiveGPSFenceViewModel = null;

                }
            }

            // Remove GPS course and location information to the map
            GPSMapHelper.RemoveGPSFenceAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID);

            _gpsViewModel.LiveGPSFenceViewModels.Remove(this);
        }

        #endregion
    }
}
