/*
 * Represents a timing line on the live map made of at most two GPS points, and reports vehicle
 * tracks that cross it as passing records to the X2 link server. AddLocation adds one persisted
 * point per call. After each change the map line is redrawn, and RefreshLocationX2LinkServer
 * recomputes the line's centre, uploads to the X2 link server when automatic sync is on, and
 * pushes the map out through the parent. IsPassing tests the segment between two consecutive
 * vehicle records against the line. Style edits persist the TrackGPSObject and republish the map.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;
using MathNet.Spatial.Euclidean;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class GPSTimelineViewModel : ViewModelBase
    {
        private GPSViewModel _gpsViewModel;
        private TrackGPSObject _trackGPSObject;

        /// <summary>
        /// Points of the line, at most two when added through AddLocation; the same list reference
        /// is handed to the replay copy's constructor.
        /// </summary>
        private List<TrackGPSObjectPoint> _trackGPSObjectPoints;
        /// <summary>
        /// Arithmetic mean of the points, recomputed by RefreshLocationX2LinkServer; it is null
        /// when the list is empty, which makes FindCommand do nothing.
        /// </summary>
        private (double latitude, double longitude)? _location;

        #region Properties
        public long LID
        {
            get
            {
                return _trackGPSObject.LID;
            }
        }

        public string Name
        {
            get
            {
                return _trackGPSObject.Name;
            }
        }

        public string Color
        {
            get
            {
                return _trackGPSObject.Color;
            }
            set
            {
                // Persists the model, redraws the line locally, then hands the map to the parent's
                // FenteTo push and live-map broadcast.
                if (_trackGPSObject.Color != value)
                {
                    _trackGPSObject.Color = value;
                    NotifyPropertyChanged("Color");

                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    AddUpdateGPSMap();
                    _gpsViewModel.PushGPSMapToFenteTo();
                    _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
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
                // Same persist, redraw, push and broadcast sequence as Color.
                if (_trackGPSObject.Thickness != value)
                {
                    _trackGPSObject.Thickness = value;
                    NotifyPropertyChanged("Thickness");

                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    AddUpdateGPSMap();
                    _gpsViewModel.PushGPSMapToFenteTo();
                    _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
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
                // Same persist, redraw, push and broadcast sequence as Color.
                if (_trackGPSObject.Opacity != value)
                {
                    _trackGPSObject.Opacity = value;
                    NotifyPropertyChanged("Opacity");

                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    AddUpdateGPSMap();
                    _gpsViewModel.PushGPSMapToFenteTo();
                    _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
                }
            }
        }

        public bool IsX2LinkManagerGeoLine
        {
            get
            {
                return _trackGPSObject.IsX2LinkManagerGeoLine;
            }
            set
            {
                // Unlike the style setters, this does not redraw; it goes through
                // RefreshLocationX2LinkServer, which uploads only when automatic sync is on and
                // then pushes and broadcasts the map.
                if (_trackGPSObject.IsX2LinkManagerGeoLine != value)
                {
                    _trackGPSObject.IsX2LinkManagerGeoLine = value;
                    NotifyPropertyChanged("IsX2LinkManagerGeoLine");

                    ScoringEngineGlobal.DataManager.UpdateTrackGPSObject(_trackGPSObject);

                    RefreshLocationX2LinkServer();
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
        #endregion

        /// <summary>
        /// Draws the line and publishes its location during construction, so every new instance
        /// causes a push and broadcast, plus an upload when automatic sync is on.
        /// </summary>
        public GPSTimelineViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject, List<TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _trackGPSObjectPoints = trackGPSObjectPoints;

            AddUpdateGPSMap();
            RefreshLocationX2LinkServer();
        }

        public void AddLocation(double latitude, double longitude)
        {
            // A timeline is a two-point segment: once two points exist, further calls return
            // before anything is stored.
            if (_trackGPSObjectPoints.Count >= 2)
                return;

            // The data manager receives the object's LID, then longitude before latitude.
            TrackGPSObjectPoint trackGPSObjectPoint = ScoringEngineGlobal.DataManager.CreateTrackGPSObjectPoint(_trackGPSObject.LID, longitude, latitude);
            _trackGPSObjectPoints.Add(trackGPSObjectPoint);

            // The second point completes the line, so the map returns to selection mode; after
            // only one point the mode is left unchanged.
            if (_trackGPSObjectPoints.Count >= 2)
                _gpsViewModel.GPSMapMode = GPSMapMode.SelectionMode;

            AddUpdateGPSMap();
            RefreshLocationX2LinkServer();
        }

        public void Clear()
        {
            // Deletes the stored points, then empties the in-memory list, so the redraw sends an
            // empty point list and the refresh sets the location to null.
            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoints(_trackGPSObjectPoints);
            _trackGPSObjectPoints.Clear();

            AddUpdateGPSMap();
            RefreshLocationX2LinkServer();
        }

        public bool IsPassing(long transponderNumber, GPSRecordViewModel gpsVehicleGPSRecordViewModelBefore, GPSRecordViewModel gpsVehicleGPSRecordViewModelAfter)
        {
            // Anything other than exactly two points is not a line, so no crossing is tested.
            if (_trackGPSObjectPoints.Count != 2)
                return false;

            (bool isIntersected, Vector2D? point) = GPSMathHelper.IsIntersecting(gpsVehicleGPSRecordViewModelBefore, gpsVehicleGPSRecordViewModelAfter, _trackGPSObjectPoints[0].Latitude, _trackGPSObjectPoints[0].Longitude, _trackGPSObjectPoints[1].Latitude, _trackGPSObjectPoints[1].Longitude);
            // GPSMathHelper decides whether the segment between the two vehicle records crosses
            // the timeline segment and, if it does, returns the crossing point.
            if (isIntersected)
            {
                // The passing time is derived from the two records and the crossing point, then
                // reported with this timeline's LID, the transponder number and an empty string;
                // if no X2 link server exists, the report is skipped.
                long microsecondsUTC = GPSMathHelper.GetIntersectingMicrosecondsUTC(gpsVehicleGPSRecordViewModelBefore, gpsVehicleGPSRecordViewModelAfter, point.Value);
                ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer?.ReceiveGPSPassingDecoderRecord(_trackGPSObject.LID, microsecondsUTC, transponderNumber, string.Empty);
            }

            // The crossing is reported only through the server call above; the return value is
            // false on both paths.
            return false;
        }

        public ReplayGPSTimelineViewModel CreateReplayCopy(GPSViewModel gpsViewModel)
        {
            return new ReplayGPSTimelineViewModel(gpsViewModel, _trackGPSObject, _trackGPSObjectPoints);
        }

        public void AddUpdateGPSMap()
        {
            // Sends the whole point list on every call, so zero, one or two points each redraw the
            // line in its current state.
            GPSMapHelper.AddUpdateGPSTimelineAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID, _trackGPSObjectPoints, _trackGPSObject.Color, _trackGPSObject.Thickness, _trackGPSObject.Opacity);
        }

        public void RemoveFromGPSMap()
        {
            GPSMapHelper.RemoveGPSTimelineAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID);
        }

        public void OnClicked()
        {
            // Selection happens only in selection mode; if the decoders flyout is hidden, it is
            // toggled open before this timeline becomes the selected one.
            if (_gpsViewModel.GPSMapMode != GPSMapMode.SelectionMode)
                return;

            if (!_gpsViewModel.IsDecodersFlyoutVisible)
                _gpsViewModel.DecodersFlyoutToggleCommand.Execute(null);

            _gpsViewModel.SelectedLiveGPSTimelineViewModel = this;
        }

        private void RefreshLocationX2LinkServer()
        {
            if (_trackGPSObjectPoints.Count == 0)
            {
                _location = null;
            }
            else
            {
                // Example: points (10.0, 20.0) and (10.2, 20.4) sum to (20.2, 40.4), and dividing
                // by 2 gives a centre of (10.1, 20.2). The loop runs over a snapshot array of the
                // list.
                var totalLat = 0.0d;
                var totalLon = 0.0d;
                foreach (TrackGPSObjectPoint trackGPSObjectPoint in _trackGPSObjectPoints.ToArray())
                {
                    totalLat += trackGPSObjectPoint.Latitude;
                    totalLon += trackGPSObjectPoint.Longitude;
                }

                _location = (totalLat / _trackGPSObjectPoints.Count, totalLon / _trackGPSObjectPoints.Count);
            }

            // The upload depends on automatic sync, but the push and broadcast below run on every
            // refresh.
            if (_gpsViewModel.IsAutomaticX2LinkMapSync)
                _gpsViewModel.UploadToX2LinkServer();

            _gpsViewModel.PushGPSMapToFenteTo();
            _gpsViewModel.DeviceCenterBroadcastLiveGPSMap();
        }

        #region Commands
        private CommandStub _findCommand;
        public System.Windows.Input.ICommand FindCommand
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
        void findCommand_OnExecuting(object parameter)
        {
            if (!_location.HasValue)
                return;

            GPSMapHelper.SetCenterMapAsync(_gpsViewModel.LiveMap, _location.Value.latitude, _location.Value.longitude);
        }

        private CommandStub _drawCommand;
        public System.Windows.Input.ICommand DrawCommand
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
        void drawCommand_OnExecuting(object parameter)
        {
            // Selects this timeline before switching the mode, so the parent's draw mode refers to
            // this instance.
            _gpsViewModel.SelectedLiveGPSTimelineViewModel = this;
            _gpsViewModel.GPSMapMode = GPSMapMode.DrawTimelineMode;
        }

        private CommandStub _clearCommand;
        public System.Windows.Input.ICommand ClearCommand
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
        void clearCommand_OnExecuting(object parameter)
        {
            Clear();
        }

        private CommandStub _deleteCommand;
        public System.Windows.Input.ICommand DeleteCommand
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
        void deleteCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.DataManager.BulkDeleteTrackGPSObjectPoints(_trackGPSObjectPoints);
            ScoringEngineGlobal.DataManager.DeleteTrackGPSObject(_trackGPSObject);

            // If this timeline is the one being drawn, the map returns to selection mode and the
            // selection is cleared, so draw mode no longer points at a deleted timeline.
            if (_gpsViewModel.GPSMapMode == GPSMapMode.DrawTimelineMode && _gpsViewModel.SelectedLiveGPSTimelineViewModel == this)
            {
                _gpsViewModel.GPSMapMode = GPSMapMode.SelectionMode;
                _gpsViewModel.SelectedLiveGPSTimelineViewModel = null;
            }

            // The map line is removed by LID, and the view model leaves the parent's live list
            // before the refresh republishes the map.
            GPSMapHelper.RemoveGPSTimelineAsync(_gpsViewModel.LiveMap, _trackGPSObject.LID);
            _gpsViewModel.LiveGPSTimelineViewModels.Remove(this);

            // Runs last, so the upload, push and broadcast happen after this timeline has left the
            // parent's list.
            RefreshLocationX2LinkServer();
        }

        #endregion
    }
}
