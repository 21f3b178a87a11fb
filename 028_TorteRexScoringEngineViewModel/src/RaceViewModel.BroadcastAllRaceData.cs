/*
 * Builds one race summary from the race view model's entries, the current race selection, the
 * current round and the global event, track and decoder settings, then hands it to the broadcast
 * worker. Most values are turned into strings, with flags as "1" or "0" and lists joined by "~" or
 * "/". Missing selections fall back to "0", an empty string or a default color rather than
 * failing. The summary is saved in _lastRaceData before it is sent. Any exception is logged and
 * swallowed, so callers never see a failure from this method.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.Decoder.Manager;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using RoundType = TorteRex.ScoringEngine.Model.Enums.RoundType;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection.Metadata;
using System.Runtime.InteropServices.JavaScript;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using Timer = System.Timers.Timer;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Represents the race view model. 
    /// </summary>
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {

        #region BroadcastAllRaceData


        /// <summary>
        /// Broadcasts all race data.
        /// </summary>
        public void BroadcastAllRaceData()
        {
            // The flag only picks the name of the outer catch's log file; as set here it gives
            // ScoringEngineError.txt.
            bool isFromTVView = false;
            try
            {
                // Tracking Broadcasting 

                // Map the race class to objects
                try
                {
                    // Distinct class names come from the live entries in first-seen order; the
                    // current selection's class is added after them if it is not there yet.
                    List<string> raceClassNames = _raceEntryLiveViewModels.Select(x => x.RaceClassName).Distinct().ToList();

                    // User has created a class for the first time
                    if (_currentRaceSelectionRaceViewModel?.Name != null)
                    {
                        // A class that has no entries yet still gets its name broadcast, because
                        // it is appended at the end of the list.
                        if (!raceClassNames.Where(x => x == _currentRaceSelectionRaceViewModel.Name).Any())
                        {
                            raceClassNames.Add(_currentRaceSelectionRaceViewModel.Name);
                        }
                    }

                    // Each class name gets the race Information appended in brackets before
                    // conversion, so a class "Stock" with Information "Heat 1" becomes "Stock
                    // (Heat 1)".
                    List<string> raceClassNamesWithOverrideText = new List<string>();
                    foreach (var item in raceClassNames.ToArray())
                    {
                        raceClassNamesWithOverrideText.Add(LiveDataHelper.ConvertStringToBroadcastingString($"{item} ({Information})"));
                    }

                    // Class IDs are gathered the same way as the names: distinct from the entries,
                    // then the current selection's ID appended if absent. The ID can be null.
                    List<long?> raceClassIDs = _raceEntryLiveViewModels.Select(x => x.RaceClassID).Distinct().ToList();

                    // User has created a class for the first time
                    if (_currentRaceSelectionRaceViewModel?.RaceClassID != null)
                    {
                        if (!raceClassIDs.Where(x => x == _currentRaceSelectionRaceViewModel.RaceClassID).Any())
                        {
                            raceClassIDs.Add(_currentRaceSelectionRaceViewModel.RaceClassID);
                        }
                    }

                    // Local class IDs follow the same rule, so the current class is included even
                    // with no entries.
                    List<long> raceClassLIDs = _raceEntryLiveViewModels.Select(x => x.RaceClassLID).Distinct().ToList();

                    // User has created a class for the first time
                    if (_currentRaceSelectionRaceViewModel?.RaceClassLID != null)
                    {
                        if (!raceClassLIDs.Where(x => x == _currentRaceSelectionRaceViewModel.RaceClassLID).Any())
                        {
                            raceClassLIDs.Add(_currentRaceSelectionRaceViewModel.RaceClassLID);
                        }
                    }

                    // Sector and segment names go as "1~S1/2~S2" by number, series names as "A/B".
                    string sectorNames = string.Join("/", ScoringEngineGlobal.TrackDecoderSectors.OrderBy(x => x.Number).Select(x => x.Number.ToString() + "~" + x.Name));
                    string segmentNames = string.Join("/", ScoringEngineGlobal.TrackDecoderSegments.OrderBy(x => x.Number).Select(x => x.Number.ToString() + "~" + x.Name));
                    string seriesNames = string.Join("/", ScoringEngineGlobal.SelectedEventSeries.Select(x => x.Name));

                    // Every field of the summary is a string, so numbers and flags are formatted
                    // here and not by the receiver.
                    RaceData raceData = new RaceData();
                    raceData.classNames = string.Join("~", raceClassNamesWithOverrideText);
                    raceData.classIDs = string.Join("~", raceClassIDs);
                    // A visible drag race result that is not being replayed forces "complete".
                    // Otherwise the race state is mapped by the helper.
                    raceData.raceStatus = IsDragRaceResultVisible && _isReplaying == false ? "complete" : LiveDataHelper.ConvertRaceStateToBroadcastRaceStatus(_raceState); // cancelled, completed, onTrack, queued
                    // A timed race reports its length in seconds and a lap race reports laps. With
                    // no current selection it is "0".
                    raceData.raceLength = _currentRaceSelectionRaceViewModel == null ? "0" : LengthType == LengthType.Timed ? LengthSeconds.ToString() : LengthLaps.ToString();
                    raceData.raceNumber = _currentRaceSelectionRaceViewModel == null ? "0" : _currentRaceSelectionRaceViewModel.RaceOrderNumber.ToString(); // Order Number
                    raceData.totalRaces = _raceSelectionRaceViewModels != null ? _raceSelectionRaceViewModels.Count.ToString() : "0";
                    raceData.roundNumber = _currentRound == null ? "0" : DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentRound.Type, _currentRound.TypeOrderNumber);
                    // Top qualifier text is sent only if both the text and its round number are
                    // non-blank, for example "12.345" and "2" give "12.345 (Rnd 2)". Otherwise it
                    // is empty.
                    raceData.TQ = string.IsNullOrWhiteSpace(_topQualifierText) ? string.Empty : string.IsNullOrWhiteSpace(_topQualifierTextRoundTypeOrderNumber) ? string.Empty : $"{_topQualifierText.Trim()} (Rnd {_topQualifierTextRoundTypeOrderNumber})"; ;
                    raceData.TorteRexVersion = ScoringEngineGlobal.VersionNumberWithRevision;
                    // The round type is the round letter display with no order number, lowercased.
                    // It is empty when there is no round or the display is empty.
                    raceData.roundType = _currentRound != null ? DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentRound.Type, null) != string.Empty ? DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentRound.Type, null).ToLower() : string.Empty : string.Empty; // final, repechage, qualifying
                    raceData.sectorCount = ScoringEngineGlobal.DecoderManager.SectorCount.ToString();
                    raceData.isPitInUsed = ScoringEngineGlobal.DecoderManager.IsPitLaneInUsed ? "1" : "0";
                    raceData.eventName = ScoringEngineGlobal.SelectedEvent == null ? string.Empty : ScoringEngineGlobal.SelectedEvent.Name;
                    raceData.sortType = LiveDataHelper.GetRaceDataSortType(SortingType);
                    raceData.isPitOutUsed = ScoringEngineGlobal.DecoderManager.IsPitLaneOutUsed ? "1" : "0";
                    raceData.isSpeedTrapUsed = ScoringEngineGlobal.DecoderManager.IsSpeedTrapUsed ? "1" : "0";
                    // The race line length counts as used only when a track is selected and its
                    // length in meters is not zero.
                    raceData.isRaceLineLengthUsed = ScoringEngineGlobal.SelectedTrack == null ? "0" : ScoringEngineGlobal.SelectedTrack.LengthMeters == 0 ? "0" : "1";
                    raceData.heatNumber = ScoringEngineGlobal.SelectedRace == null ? string.Empty : ScoringEngineGlobal.SelectedRace.RaceClassOrderNumber.ToString();
                    raceData.totalHeats = ScoringEngineGlobal.SelectedRace == null ? string.Empty : ScoringEngineGlobal.SelectedRace.RaceClassTotalNumber.ToString();
                    // Event dates use a fixed "yyyy-MM-dd HH:mm:ss" format, or empty when no event
                    // is selected.
                    raceData.eventStartDate = ScoringEngineGlobal.SelectedEvent == null ? string.Empty : ScoringEngineGlobal.SelectedEvent.StartDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    raceData.eventEndDate = ScoringEngineGlobal.SelectedEvent == null ? string.Empty : ScoringEngineGlobal.SelectedEvent.EndDateTime.ToString("yyyy-MM-dd HH:mm:ss"); ;
                    raceData.numberOfDriversInRace = _raceEntryLiveViewModels != null ? _raceEntryLiveViewModels.Count().ToString() : "0";
                    // Automatic camera switching is reported only when it is on and more than one
                    // camera switch setting exists.
                    raceData.autoCamSwitchingEnabled = IsCameraSwitching && RaceCameraSwitchSettingViewModels?.Count > 1 ? "1" : "0";
                    raceData.isJokerLaneUsed = ScoringEngineGlobal.DecoderManager.IsJokerLaneUsed ? "1" : "0";
                    raceData.lengthType = LengthType == LengthType.Timed ? "T" : "L"; // T == Timed  L == Lap-based
                    // With no current selection, a fixed fallback color is converted in place of
                    // the class color.
                    raceData.raceClassColor = _currentRaceSelectionRaceViewModel == null ? ColorHelper.ConvertFromXAMLToWeb("#01B2F0") : ColorHelper.ConvertFromXAMLToWeb(_currentRaceSelectionRaceViewModel.Color);
                    raceData.notes = LiveDataHelper.ConvertStringToBroadcastingString(_currentRaceSelectionRaceViewModel?.Notes);
                    raceData.allowLapsAfterTimeExpiresCount = IsAllowLapsAfterTimeExpires ? AllowLapsAfterTimeExpiresCount.ToString() : "0";
                    raceData.startType = ((int)StartType).ToString();

                    // Stays 0 unless the race is a team race or a final with a main or class
                    // setting.
                    long numberOfDriversToBumpUp = 0;

                    // For a team race the entry count is divided by two in integer division before
                    // rounding, so 7 entries give 3.
                    if (_currentRaceSelectionRaceViewModel?.Type == RaceType.Team)
                    {
                        // Can't bump a team but if it is a team the # of drivers is effectively the number of entries by 2
                        if (_raceEntryLiveViewModels?.Count > 0)
                        {
                            numberOfDriversToBumpUp = (long)Math.Round((double)(_raceEntryLiveViewModels.Count / 2));
                        }
                    }
                    else
                    {
                        // For a final, the main setting's bump-up count takes precedence over the
                        // class's default for mains.
                        if (_currentRound?.Type == RoundType.Final)
                        {
                            // This is a final
                            if (_eventRaceClassMainSetting != null)
                            {
                                numberOfDriversToBumpUp = _eventRaceClassMainSetting.NumberOfBumpUps;
                            }
                            else if (_eventRaceClassSetting != null)
                            {
                                numberOfDriversToBumpUp = _eventRaceClassSetting.MainDefaultNumberOfBumpUps;
                            }
                        }
                    }

                    raceData.numberOfDriversToBumpUp = numberOfDriversToBumpUp.ToString();
                    // Without a current selection or its local race ID, "0" is sent.
                    raceData.raceLID = CurrentRaceSelectionRaceViewModel?.RaceLID == null ? "0" : CurrentRaceSelectionRaceViewModel.RaceLID.ToString();
                    raceData.classLIDs = string.Join("~", raceClassLIDs);
                    raceData.finalRoundDisplayType = "1";
                    raceData.lapLimit = IsLapLimit ? LapLimitCount.ToString() : "0";
                    raceData.raceNameOverride = ScoringEngineGlobal.SelectedRace?.Name;
                    raceData.raceInformationOverride = ScoringEngineGlobal.SelectedRace?.Information;
                    // The finish sorting type replaces the normal one only when finish sorting is
                    // turned on and the current race is complete.
                    RaceClassSortingType raceClassSortingType = IsUsingFinishRaceClassSorting && CurrentRaceSelectionRaceViewModel?.IsComplete == true ? FinishRaceClassSortingType : RaceClassSortingType;
                    raceData.raceClassSortingType = ((long)raceClassSortingType).ToString();
                    raceData.gpsRefreshIntervalMilliseconds = ScoringEngineGlobal.GPSUpdateMilliseconds.ToString() ?? "0";
                    raceData.sectorNames = sectorNames;
                    raceData.currentMainNumber = ScoringEngineGlobal.SelectedRace?.MainNumber == null ? string.Empty : ScoringEngineGlobal.SelectedRace?.MainNumber?.ToString();
                    raceData.totalMains = ScoringEngineGlobal.SelectedRace?.MultiMainCount == null ? string.Empty : ScoringEngineGlobal.SelectedRace?.MultiMainCount.ToString();
                    raceData.seriesNames = seriesNames;
                    // The flag comes from the account override helper, using the user name, event,
                    // round type and class.
                    raceData.isMultipleSeries = AccountOverrideHelper.IsRaceLORLEVOEastWestShowdown(ScoringEngineGlobal.UserName, ScoringEngineGlobal.SelectedEvent?.LID, _currentRound?.Type, _currentRaceSelectionRaceViewModel?.RaceClassLID) ? "1" : "0";
                    raceData.segmentCount = ScoringEngineGlobal.DecoderManager.SegmentCount.ToString();
                    raceData.segmentNames = segmentNames;
                    // With no selected track, the time zone is sent as an empty string.
                    raceData.ianaTimeZone = ScoringEngineGlobal.SelectedTrack == null ? string.Empty : TorteRex.ScoringEngine.Model.Helpers.TimeZoneHelper.ConvertWindowsTimeZoneIdToIanaTimeZoneId(ScoringEngineGlobal.SelectedTrack.TimeZoneID); // Example: America/New_York
                    // Stored before sending, so the last built summary is kept even if the send
                    // throws.
                    _lastRaceData = raceData;

                    // The broadcast worker receives the finished object. Nothing is returned to
                    // the caller.
                    ScoringEngineGlobal.BroadcastWorker.SendRaceData(raceData);
                }
                catch (Exception ex)
                {
                    // A failure while building or sending is written to ServiceError.txt and
                    // swallowed, so no data goes out for this call.
                    TorteRex.Logging.Logger.Log("BroadcastAllRaceData Error", ex.ToString(), "ServiceError.txt");
                }

            }
            catch (Exception ex)
            {
                // The outer handler writes to a separate log file whose name depends on
                // isFromTVView.
                TorteRex.Logging.Logger.Log("BroadcastAllRaceData", ex.ToString(), $"{(isFromTVView ? "TV" : "ScoringEngine")}Error.txt");
            }
        }


        #endregion                    

    }
}
