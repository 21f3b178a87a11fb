/*
 * Builds a full snapshot of the current race for the Alvedor broadcast and passes it to the shared
 * broadcast worker. AlvedorBroadcastJSONUpdate reads this view model's live entries, laps,
 * sectors, segments and announcements, along with shared ScoringEngineGlobal state such as the
 * selected event, race and round, the decoder, the GPS view model and the weather worker. It first
 * derives sector and segment counts and fastest-time tables. It then uses those tables to flag
 * fastest laps, sectors and segments per rider and overall, while converting each entry,
 * estimated-position row, GPS vehicle and announcement into the broadcast data types. Nothing is
 * sent unless every guard passes, and any exception along the way drops that update without
 * rethrowing.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel
{
	public partial class RaceViewModel : ViewModelSuspendableBase, Interfaces.IScoringEngineViewModel, Interfaces.IScoringEnginePersistentViewModel, System.ComponentModel.IDataErrorInfo
	{
		/// <summary>
		/// Rebuilds every broadcast object from scratch on each call and stores nothing in fields
		/// itself, so each call's output depends only on the state it reads at that moment.
		/// </summary>
		private void AlvedorBroadcastJSONUpdate()
		{
			// Any exception while building lands in the empty catch at the end, such as a missing
			// dictionary key or an empty GPS record list. A single bad record therefore discards
			// the whole update, and the worker receives nothing for this call.
			try
			{
				// Each guard returns before any work is done. JSON broadcasting must be available,
				// the worker must exist, no practice may be running, this instance must not be a
				// child, and an event must be selected. The event check also covers the
				// StartDateTime and EndDateTime reads below, which dereference SelectedEvent
				// directly.
				if (ScoringEngineGlobal.IsAlvedorJSONAvailable == false) { return; }
				if (ScoringEngineGlobal.AlvedorBroadcastWorker == null) { return; }
				if (ScoringEngineGlobal.IsPracticeRunning == true) { return; }
				if (ScoringEngineGlobal.IsChild == true) { return; }
				if (ScoringEngineGlobal.SelectedEvent == null) { return; }

				// The following is used to update these items on the alvedor software as the user modifies these items elsewhere in the app
				if (this.LengthType == TimingEngine.Enums.LengthType.Laps) { var _ = this.LengthLaps; }
				if (this.LengthType == TimingEngine.Enums.LengthType.Seconds) { var _ = this.LengthSeconds; }

				// Calculate the number of bump ups
				long numberOfBumpUps = 0;
				// For team races, bump-ups come from the entry count. The division is integer
				// before rounding, so 6 entries give 3 and 5 entries give 2. Otherwise only Main
				// rounds get bump-ups: the class main setting is used first, then the class
				// default. Every other case stays at 0.
				if (_currentRaceSelectionRaceViewModel?.Type == Model.Enums.RaceType.Team) {if (_raceEntryLiveViewModels?.Count > 0) { numberOfBumpUps = (long)Math.Round((double)(_raceEntryLiveViewModels.Count / 2)); } }
				else if (_currentRound?.Type == Model.Enums.RoundType.Main)
				{
					if (_eventRaceClassMainSetting != null) { numberOfBumpUps = _eventRaceClassMainSetting.NumberOfBumpUps; }
					else if (_eventRaceClassSetting != null) { numberOfBumpUps = _eventRaceClassSetting.MainDefaultNumberOfBumpUps; }
				}

				// Calculate the number of sectors
				long numberOfSectors = ScoringEngineGlobal.DecoderManager.SectorCount;
				// The sector count is the larger of the decoder's configured count and the highest
				// sector number in any entry's live sectors. A decoder reporting 2 while an entry
				// holds sector 3 yields 3. With no live sectors, the decoder count stands.
				if (_raceEntryLiveViewModels.SelectMany(x => x.RaceSectorLiveViewModels).Count() > 0)
				{
					if (_raceEntryLiveViewModels.SelectMany(x => x.RaceSectorLiveViewModels).Max(x => x.SectorNumber) > numberOfSectors)
					{
						numberOfSectors = _raceEntryLiveViewModels.SelectMany(x => x.RaceSectorLiveViewModels).Max(x => x.SectorNumber);
					}
				}

				// Build the sector names
				List<Alvedor.Broadcasting.Data.AlvedorRaceSectorNameJSON> sectorNames = new List<Alvedor.Broadcasting.Data.AlvedorRaceSectorNameJSON>();
				// Names come from the track's decoder sector list sorted by number, independently
				// of numberOfSectors, so the name list can differ in length from the count. Colors
				// are converted from XAML form to web form.
				foreach (Model.TrackDecoderSector sector in ScoringEngineGlobal.TrackDecoderSectors.OrderBy(x => x.Number))
				{
					Alvedor.Broadcasting.Data.AlvedorRaceSectorNameJSON name = new Alvedor.Broadcasting.Data.AlvedorRaceSectorNameJSON
					{
						SectorNumber = sector.Number,
						SectorName = sector.Name,
						SectorColor = ColorHelper.ConvertFromXAMLToWeb(sector.Color),
					};

					sectorNames.Add(name);
				}

				// Calculate the number of segments
				long numberOfSegments = ScoringEngineGlobal.DecoderManager.SegmentCount;
				// Same rule as for sectors: the decoder's segment count, raised to the highest
				// live segment number when that is larger.
				if (_raceEntryLiveViewModels.SelectMany(x => x.RaceSegmentLiveViewModels).Count() > 0)
				{
					if (_raceEntryLiveViewModels.SelectMany(x => x.RaceSegmentLiveViewModels).Max(x => x.SegmentNumber) > numberOfSegments)
					{
						numberOfSegments = _raceEntryLiveViewModels.SelectMany(x => x.RaceSegmentLiveViewModels).Max(x => x.SegmentNumber);
					}
				}

				// Build the segment names
				List<Alvedor.Broadcasting.Data.AlvedorRaceSegmentNameJSON> segmentNames = new List<Alvedor.Broadcasting.Data.AlvedorRaceSegmentNameJSON>();
				// Built the same way as the sector names, ordered by segment number, with colors
				// converted to web form.
				foreach (Model.TrackDecoderSegment segment in ScoringEngineGlobal.TrackDecoderSegments.OrderBy(x => x.Number))
				{
					Alvedor.Broadcasting.Data.AlvedorRaceSegmentNameJSON sn = new Alvedor.Broadcasting.Data.AlvedorRaceSegmentNameJSON
					{
						SegmentNumber = segment.Number,
						SegmentName = segment.Name,
						SegmentColor = ColorHelper.ConvertFromXAMLToWeb(segment.Color),
					};

					segmentNames.Add(sn);
				}

				// Build the event list
				List<Alvedor.Broadcasting.Data.AlvedorRaceSeriesJSON> eventList = new List<Alvedor.Broadcasting.Data.AlvedorRaceSeriesJSON>();
				// One series item per series of the selected event, carrying only its name, in the
				// order the global list holds them.
				foreach (Model.Series series in ScoringEngineGlobal.SelectedEventSeries)
				{
					Alvedor.Broadcasting.Data.AlvedorRaceSeriesJSON ev = new Alvedor.Broadcasting.Data.AlvedorRaceSeriesJSON
					{
						Name = series.Name,
					};

					eventList.Add(ev);
				}

				// Build the race info
				Alvedor.Broadcasting.Data.AlvedorRaceJSON race = new Alvedor.Broadcasting.Data.AlvedorRaceJSON
				{
					ClassName = _currentRaceSelectionRaceViewModel?.Name,
					RaceStatus = (this.IsDragRaceResultVisible == true && _isReplaying == false ? RaceStatus.RoundComplete : LiveDataHelper.ConvertRaceStateToDeviceCenterRaceStatus(_raceState)),
					RaceLengthSeconds = _currentRaceSelectionRaceViewModel == null ? 0 : this.LengthType == TimingEngine.Enums.LengthType.Seconds ? (long)this.LengthSeconds : this.LengthLaps,
					RaceNumber = this.CurrentRaceSelectionRaceViewModel?.RaceOrderNumber ?? 0,
					TotalRaces = _raceSelectionRaceViewModels?.Count ?? 0,
					RoundNumber = _currentRound?.TypeOrderNumber ?? 0,
					TopQualifier = string.IsNullOrWhiteSpace(_topQualifierText) == true ? string.Empty : string.IsNullOrWhiteSpace(_topQualifierTextRoundTypeOrderNumber) == true ? string.Empty : string.Format("{0} (Rnd {1})", _topQualifierText.Trim(), _topQualifierTextRoundTypeOrderNumber),
					RoundType = ServiceHelper.ConvertModelRoundTypeToServiceRoundType(_currentRound?.Type),
					NumberOfSectors = numberOfSectors,
					NumberOfSegments = numberOfSegments,
					EventName = ScoringEngineGlobal.SelectedEvent?.Name,
					SortingType = this.SortingType,
					IsRaceLineLengthUsed = (ScoringEngineGlobal.SelectedTrack?.LengthMeters > 0.0m ? true : false),
					HeatNumber = ScoringEngineGlobal.SelectedRace?.RaceClassOrderNumber ?? 0,
					TotalHeats = ScoringEngineGlobal.SelectedRace?.RaceClassTotalNumber ?? 0,
					EventStartDateTime = ScoringEngineGlobal.SelectedEvent.StartDateTime,
					EventEndDateTime = ScoringEngineGlobal.SelectedEvent.EndDateTime,
					NumberOfRacersInRace = _raceEntryLiveViewModels?.Count() ?? 0,
					IsJokerLaneUsed = ScoringEngineGlobal.DecoderManager.IsJokerLaneUsed,
					RaceLengthType = this.LengthType,
					RaceNotes = _currentRaceSelectionRaceViewModel?.Notes,
					LapsAfterTimeExpires = this.IsAllowLapsAfterTimeExpires == true ? this.AllowLapsAfterTimeExpiresCount : 0,
					StartType = this.StartType,
					NumberOfBumpUps = numberOfBumpUps,
					RaceLID = this.CurrentRaceSelectionRaceViewModel?.RaceLID,
					ClassLID = this.CurrentRaceSelectionRaceViewModel?.RaceClassID,

					LapLimit = (this.IsLapLimit == true ? (long?)this.LapLimitCount : null),
					RaceNameOverride = ScoringEngineGlobal.SelectedRace?.Name,
					RaceInformationOverride = ScoringEngineGlobal.SelectedRace?.Information,
					MainNumber = ScoringEngineGlobal.SelectedRace?.MainNumber,
					MultiMainCount = ScoringEngineGlobal.SelectedRace?.MultiMainCount,
					SectorNames = sectorNames,
					SegmentNames = segmentNames,
					Series = eventList,
				};

				// Calculate the fastest sectors and segments for all riders
				decimal? fastestOverallLap = null;
				// The overall fastest lap is the minimum LapTimeSeconds over valid laps only,
				// and it stays null when there are none.
				if (_raceEntryLiveViewModels.SelectMany(x => x.RaceLapViewModels).Where(x => x.IsValid == true).Count() > 0) { fastestOverallLap = _raceEntryLiveViewModels.SelectMany(x => x.RaceLapViewModels).Where(x => x.IsValid == true).Min(x => x.LapTimeSeconds); }
				// Overall fastest time per sector number across all entries, counting valid
				// sectors only. Keys run from 1 to numberOfSectors, and a number with no valid
				// sector maps to null. The flags below index this table by each sector's
				// SectorNumber, so that number must fall inside the key range, or the lookup
				// throws and the catch ends the update.
				Dictionary<long, decimal?> sectorsFastestOverall = new Dictionary<long, decimal?>();
				for (int i = 1; i <= numberOfSectors; i++)
				{
					decimal? fastest = null;
					if (_raceEntryLiveViewModels.SelectMany(x => x.RaceSectorViewModels).Where(x => x.SectorNumber == i && x.IsValid == true).Count() > 0) { fastest = _raceEntryLiveViewModels.SelectMany(x => x.RaceSectorViewModels).Where(x => x.SectorNumber == i && x.IsValid == true).Min(x => x.SectorTimeSeconds); }
					sectorsFastestOverall.Add(i, fastest);
				}

				// Same overall table for segments, keyed 1 to numberOfSegments, built from valid
				// segments only.
				Dictionary<long, decimal?> segmentsFastestOverall = new Dictionary<long, decimal?>();
				for (int i = 1; i <= numberOfSegments; i++)
				{
					decimal? fastest = null;
					if (_raceEntryLiveViewModels.SelectMany(x => x.RaceSegmentViewModels).Where(x => x.SegmentNumber == i && x.IsValid == true).Count() > 0) { fastest = _raceEntryLiveViewModels.SelectMany(x => x.RaceSegmentViewModels).Where(x => x.SegmentNumber == i && x.IsValid == true).Min(x => x.SegmentTimeSeconds); }
					segmentsFastestOverall.Add(i, fastest);
				}

				// Build the riders
				List<Alvedor.Broadcasting.Data.AlvedorLapJSON> raceLaps = new List<Alvedor.Broadcasting.Data.AlvedorLapJSON>();
				// Together with raceLaps, these flat lists gather laps, sectors and segments of
				// all riders, each item tagged with its DriverLID. The riders list holds one
				// summary per entry.
				List<Alvedor.Broadcasting.Data.AlvedorSectorJSON> raceSectors = new List<Alvedor.Broadcasting.Data.AlvedorSectorJSON>();
				List<Alvedor.Broadcasting.Data.AlvedorSegmentJSON> raceSegments = new List<Alvedor.Broadcasting.Data.AlvedorSegmentJSON>();
				List<Alvedor.Broadcasting.Data.AlvedorRiderJSON> riders = new List<Alvedor.Broadcasting.Data.AlvedorRiderJSON>();
				// Iterates a ToArray copy of the entries, so changes to the list during the loop
				// do not break this enumeration. Each entry adds its laps, valid sectors and valid
				// segments to the shared flat lists. Its rider summary carries only its latest
				// sectors and segments.
				foreach (RaceEntryLiveViewModel entry in _raceEntryLiveViewModels.ToArray())
				{
					// Parse the laps
					foreach (RaceLapLiveViewModel lap in entry.RaceLapViewModels)
					{
						// Every lap is sent, valid or not, and LapDifference is always null here.
						// IsFastestLapOverall is set by equality with the minimum over valid laps,
						// so ties all get the flag: laps of 31.2, 30.8 and 30.8 seconds mark both
						// 30.8 laps. When no lap is valid, the minimum stays null and no timed lap
						// is flagged.
						Alvedor.Broadcasting.Data.AlvedorLapJSON l = new Alvedor.Broadcasting.Data.AlvedorLapJSON
						{
							DriverLID = entry.Driver.LID,
							LapNumber = lap.LapNumber,
							LapTimeSeconds = lap.LapTimeSeconds,
							PositionInLap = lap.Position,
							LapDifference = null,
							IsFastestLap = lap.IsFastestLap,
							IsFastestLapOverall = (lap.LapTimeSeconds == fastestOverallLap ? true : false),
						};

						raceLaps.Add(l);
					}

					// Calculate the fastest sectors per sector number for this rider
					Dictionary<long, decimal?> fastestSectorPerSectorThisRider = new Dictionary<long, decimal?>();
					// Per-rider minimum per sector number, valid sectors only. Each sector is
					// compared against both this table and the overall one, so it can be fastest
					// for its rider without being fastest overall. Ties flag every matching
					// sector.
					for (int i = 1; i <= numberOfSectors; i++)
					{
						decimal? fastest = null;
						if (entry.RaceSectorViewModels.Where(x => x.SectorNumber == i && x.IsValid == true).Count() > 0) { fastest = entry.RaceSectorViewModels.Where(x => x.SectorNumber == i && x.IsValid == true).Min(x => x.SectorTimeSeconds); }
						fastestSectorPerSectorThisRider.Add(i, fastest);
					}

					// Parse the sectors
					foreach (TimingEngine.ViewModels.RaceSectorViewModel sector in entry.RaceSectorViewModels.Where(x => x.IsValid == true).ToList())
					{
						// Only valid sectors reach the broadcast list. Because the sector itself
						// was counted when its rider minimum was taken, its own number always has
						// a non-null value in the rider table.
						Alvedor.Broadcasting.Data.AlvedorSectorJSON s = new Alvedor.Broadcasting.Data.AlvedorSectorJSON
						{
							DriverLID = entry.Driver.LID,
							LapNumberStart = sector.LapNumberStart,
							LapNumberFinish = sector.LapNumberFinish,
							SectorNumber = sector.SectorNumber,
							SectorTimeSeconds = sector.SectorTimeSeconds,
							IsFastestSectorNumber = (fastestSectorPerSectorThisRider[sector.SectorNumber] == sector.SectorTimeSeconds ? true : false),
							IsFastestSectorNumberOverall = (sectorsFastestOverall[sector.SectorNumber] == sector.SectorTimeSeconds ? true : false),
						};

						raceSectors.Add(s);
					}

					// Get the last lap sectors
					List<Alvedor.Broadcasting.Data.AlvedorSectorJSON> latestSectors = new List<Alvedor.Broadcasting.Data.AlvedorSectorJSON>();
					// Holds at most one sector per number, taken from
					// GetValidRaceSectorViewModelLastLap. Numbers for which it returns null are
					// left out, so the list can have gaps, for example only sectors 1 and 3.
					for (int i = 1; i <= numberOfSectors; i++)
					{
						TimingEngine.ViewModels.RaceSectorViewModel sector = entry.GetValidRaceSectorViewModelLastLap(i);
						if (sector != null)
						{
							Alvedor.Broadcasting.Data.AlvedorSectorJSON s = new Alvedor.Broadcasting.Data.AlvedorSectorJSON
							{
								DriverLID = entry.Driver.LID,
								LapNumberStart = sector.LapNumberStart,
								LapNumberFinish = sector.LapNumberFinish,
								SectorNumber = sector.SectorNumber,
								SectorTimeSeconds = sector.SectorTimeSeconds,
								IsFastestSectorNumber = (fastestSectorPerSectorThisRider[sector.SectorNumber] == sector.SectorTimeSeconds ? true : false),
								IsFastestSectorNumberOverall = (sectorsFastestOverall[sector.SectorNumber] == sector.SectorTimeSeconds ? true : false),
							};

							latestSectors.Add(s);
						}
					}

					// Calculate the fastest segment per segment number for this rider
					Dictionary<long, decimal?> fastestSegmentPerSegmentThisRider = new Dictionary<long, decimal?>();
					// Same per-rider minimum as for sectors, applied to segment numbers 1 to
					// numberOfSegments.
					for (int i = 1; i <= numberOfSegments; i++)
					{
						decimal? fastest = null;
						if (entry.RaceSegmentViewModels.Where(x => x.SegmentNumber == i && x.IsValid == true).Count() > 0) { fastest = entry.RaceSegmentViewModels.Where(x => x.SegmentNumber == i && x.IsValid == true).Min(x => x.SegmentTimeSeconds); }
						fastestSegmentPerSegmentThisRider.Add(i, fastest);
					}

					// Parse the segments
					foreach (TimingEngine.ViewModels.RaceSegmentViewModel segment in entry.RaceSegmentViewModels.Where(x => x.IsValid == true).ToList())
					{						
						// Mirrors the sector output: valid segments only, each flagged against the
						// rider table and the overall table.
						Alvedor.Broadcasting.Data.AlvedorSegmentJSON s = new Alvedor.Broadcasting.Data.AlvedorSegmentJSON
						{
							DriverLID = entry.Driver.LID,
							LapNumberStart = segment.LapNumberStart,
							LapNumberFinish = segment.LapNumberFinish,
							SegmentNumber = segment.SegmentNumber,
							SegmentTimeSeconds = segment.SegmentTimeSeconds,
							IsFastestSegmentNumber = (fastestSegmentPerSegmentThisRider[segment.SegmentNumber] == segment.SegmentTimeSeconds ? true : false),
							IsFastestSegmentNumberOverall = (segmentsFastestOverall[segment.SegmentNumber] == segment.SegmentTimeSeconds ? true : false),
						};

						raceSegments.Add(s);
					}

					// Get the last lap segments
					List<Alvedor.Broadcasting.Data.AlvedorSegmentJSON> latestSegments = new List<Alvedor.Broadcasting.Data.AlvedorSegmentJSON>();
					// Latest segments follow the sector pattern: one lookup per segment number,
					// with null results skipped.
					for (int i = 1; i <= numberOfSegments; i++)
					{
						TimingEngine.ViewModels.RaceSegmentViewModel segment = entry.GetValidRaceSegmentViewModelLastLap(i);
						if (segment != null)
						{
							Alvedor.Broadcasting.Data.AlvedorSegmentJSON s = new Alvedor.Broadcasting.Data.AlvedorSegmentJSON
							{
								DriverLID = entry.Driver.LID,
								LapNumberStart = segment.LapNumberStart,
								LapNumberFinish = segment.LapNumberFinish,
								SegmentNumber = segment.SegmentNumber,
								SegmentTimeSeconds = segment.SegmentTimeSeconds,
								IsFastestSegmentNumber = (fastestSegmentPerSegmentThisRider[segment.SegmentNumber] == segment.SegmentTimeSeconds ? true : false),
								IsFastestSegmentNumberOverall = (segmentsFastestOverall[segment.SegmentNumber] == segment.SegmentTimeSeconds ? true : false),
							};

							latestSegments.Add(s);
						}
					}

					// Parse the riders
					Alvedor.Broadcasting.Data.AlvedorRiderJSON rider = new Alvedor.Broadcasting.Data.AlvedorRiderJSON
					{
						DriverLID = entry.Driver.LID,
						Position = entry.Position,
						FirstName = entry.DriverFirstName,
						LastName = entry.DriverLastName,
						BikeNumber = entry.Number,
						PositionChangeSinceLastLap = entry.FinalPositionOverallChangeSinceLastLap,
						IsFastestHoleShotInRace = entry.IsFastestHoleShotInRace,
						CompletedLaps = entry.CompletedLaps,
						LapTime = (entry.SortLapTime == decimal.MinValue ? (decimal?)null : entry.SortLapTime),
						ElapsedTime = entry.CompletedTime,
						Pace = entry.Pace,
						FastestLap = (entry.SortFastestLap == decimal.MinValue ? (decimal?)null : entry.SortFastestLap),
						EstimatedPosition = (entry.SortLiveEstimatedQualifyingPosition == 0 ? (long?)null : entry.SortLiveEstimatedQualifyingPosition),
						IsComplete = entry.IsComplete,
						IsCheckedIn = entry.IsDriverTransponderCheckedIn,
						Country = entry.Country?.Name,
						Sponsor = entry.DriverProfle?.Sponsors,
						AverageLap = entry.SortAverageLap,
						DifferenceBehindPrecedingDisplay = DisplayHelper.ResultDifferenceDisplay(entry.LapsBehindPreceding, entry.TimeBehindPreceding),
						FastestLapNumber = entry.FastestLapNumber,
						IsBroken = entry.IsBroken,
						IsDidNotStart = entry.IsDidNotStart,
						IsDidNotFinish = entry.IsDidNotFinish,
						IsDisqualified = entry.IsDisqualified,
						IsPitting = entry.PitLaneOrderNumberActive == null ? false : true,
						Top3Consecutive = entry.SortTop3Consecutive == decimal.MinValue ? (decimal?)null : entry.SortTop3Consecutive,
						CurrentSectorNumber = entry.CurrentSectorNumber,
						CurrentSegmentNumber = entry.CurrentSegmentNumber,
						PrimaryColor = entry.PrimaryColor,
						SecondaryColor = entry.SecondaryColor,
						FastestSpeedTrapKPH = entry.FastestSpeedTrapKPH,
						FastestRaceLineKPH = entry.FastestRaceLineKPH,
						JokerLanePassedCount = entry.JokerLanePassedCount,
						NickName = entry.Driver.NickName,
						Top5Average = entry.SortTop5Average == decimal.MinValue ? (decimal?)null : entry.SortTop5Average,
						Top10Average = entry.SortTop10Average == decimal.MinValue ? (decimal?)null : entry.SortTop10Average,
						Top15Average = entry.SortTop15Average == decimal.MinValue ? (decimal?)null : entry.SortTop15Average,
						Manufacturer = entry.GlobalManufacturer?.Name,
						DifferenceBehindLeaderDisplay = DisplayHelper.ResultDifferenceDisplay(entry.LapsBehindLeader, entry.TimeBehindLeader),
						RaceLID = this.CurrentRaceSelectionRaceViewModel.RaceLID,
						ClassLID = entry.RaceClassLID,
						StaggeredStartDateTime = entry.StaggeredStartMicrosecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal(),
						EstimatedFinishDateTime = entry.EstimatedFinishDateTime,
						AdjustmentSecondsDisplay = entry.AdjustmentTime,
						TeamName = entry.Driver.TeamName,
						Hometown = entry.Hometown,
						Age = entry.Age,
						ChaseTopGroup = (entry.ChaseTopGroup == null ? (long?)null : (long)entry.ChaseTopGroup),
						ChaseBottomGroup = (entry.ChaseBottomGroup == null ? (long?)null : (long)entry.ChaseBottomGroup),
						IsLastLapBestOverall = entry.IsLastLapFastestLapInRace,
						IsLastLapBestPersonal = entry.IsLastLapFastestLap,
						IsFastestLapBestOverall = entry.IsFastestLapInRace,
						LatestSectors = latestSectors,
						LatestSegments = latestSegments,
					};

					// The rider above maps sort fields holding decimal.MinValue to null, and a
					// zero estimated qualifying position to null. IsPitting is derived from
					// whether an active pit lane order number exists. RaceLID is read through
					// CurrentRaceSelectionRaceViewModel, so a null current race throws here and
					// the catch ends the update.
					riders.Add(rider);
				}

				// Parse the estimated positions
				Alvedor.Broadcasting.Data.AlvedorEstimatedPositionJSON estimatedPosition = new Alvedor.Broadcasting.Data.AlvedorEstimatedPositionJSON
				{
					ClassName = _currentRaceSelectionRaceViewModel?.Name,
					ClassLID = _currentRaceSelectionRaceViewModel?.RaceClassLID,
					HeatNumber = ScoringEngineGlobal.SelectedRace?.RaceClassOrderNumber,
					TotalHeats = ScoringEngineGlobal.SelectedRace?.RaceClassTotalNumber,
					RoundTypeID = (ScoringEngineGlobal.SelectedRound?.Type == null ? (long?)null : (long)ScoringEngineGlobal.SelectedRound?.Type),
					SortText = this.EstimatedPositionSortText,
					NumberOfRiders = this.GetNumberOfDriversInEstimatedPositionList(),
					Riders = new List<Alvedor.Broadcasting.Data.AlvedorEstimatedPositionRiderJSON>(),
				};

				// Each row returned here becomes one rider in the estimated-position block, in the
				// order returned. NumberOfRiders above comes from a separate call and is not
				// recounted from these rows. The block's round type is read from the globally
				// selected round, while the race info used _currentRound.
				var eventEstimatedPositionViewModels = this.GetEventEstimatedPositionViewModels();
				foreach(Helpers.EstimatedPositionHelperClasses.EventEstimatedPositionViewModel ee in eventEstimatedPositionViewModels)
				{
					Alvedor.Broadcasting.Data.AlvedorEstimatedPositionRiderJSON r = new Alvedor.Broadcasting.Data.AlvedorEstimatedPositionRiderJSON
					{
						IsInRace = ee.IsInRace,
						Position = ee.Position,
						PositionChange = ee.PositionChange,
						FirstName = ee.FirstName,
						LastName = ee.LastName,
						Result = ee.Result,
						DriverLID = ee.DriverLID,
						ClassLID = ee.EventRegistrationRaceClassLID,
						NickName = ee.NickName,
						Points = ee.SortPoints,
					};

					estimatedPosition.Riders.Add(r);
				}

				// Parse the gps information
				List<Alvedor.Broadcasting.Data.AlvedorGPSRiderJSON> gpsDrivers = new List<Alvedor.Broadcasting.Data.AlvedorGPSRiderJSON>();
				// GPS riders are built only when a GPS view model exists. Otherwise an empty list
				// is sent.
				if (ScoringEngineGlobal.GPSViewModel != null)
				{
					foreach (RaceEntryLiveViewModel entry in _raceEntryLiveViewModels.ToArray())
					{
						// Find the gps vehicle in the gps viewmodel
						GPSVehicleViewModel gpsVehicle = ScoringEngineGlobal.GPSViewModel.LiveGPSVehicleViewModels.Where(x => x.TransponderNumber == entry.TransponderRentalTransponderNumber).FirstOrDefault();
						if(gpsVehicle == null)
						{
							gpsVehicle = ScoringEngineGlobal.GPSViewModel.LiveGPSVehicleViewModels.Where(x => entry.RaceTransponderLiveViewModels.Where(y => y.TransponderNumber == x.TransponderNumber).Any()).FirstOrDefault();
						}

						if (gpsVehicle != null)
						{
							// Build the timestamp
							DateTime time = gpsVehicle.GPSRecordViewModels.Last().MicrosecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal();
							TimeSpan ts = new TimeSpan(0, time.Hour, time.Minute, time.Second, time.Millisecond);
							double ts1 = Math.Floor(ts.TotalSeconds * 10d) / 10d;
							string displayTime = ts1.ToString().Replace(".", "");
							if(displayTime.Length > 4)
							{
								displayTime = displayTime.Substring(displayTime.Length - 4, 4);
							}

							// A GPS rider is added only when the newest record has both
							// coordinates. The timestamp above is computed either way.
							if(gpsVehicle.GPSRecordViewModels.Last()?.Latitude != null && gpsVehicle.GPSRecordViewModels.Last()?.Longitude != null)
							{
								// Coordinates are floored to seven decimal places toward negative
								// infinity, so 45.123456789 becomes 45.1234567 and -45.123456789
								// becomes -45.1234568. Bike number and colors come from the GPS
								// vehicle, while position and names come from the race entry.
								Alvedor.Broadcasting.Data.AlvedorGPSRiderJSON gd = new Alvedor.Broadcasting.Data.AlvedorGPSRiderJSON
								{
									RaceLID = _currentRaceSelectionRaceViewModel.RaceLID,
									DriverLID = entry.Driver.LID,
									Latitude = (Math.Floor((double)gpsVehicle.GPSRecordViewModels.Last().Latitude * 10000000d) / 10000000d),
									Longitude = (Math.Floor((double)gpsVehicle.GPSRecordViewModels.Last().Longitude * 10000000d) / 10000000d),
									SpeedKPH = gpsVehicle.SpeedKPH,
									TimestampDisplay = displayTime,
									BikeNumber = gpsVehicle.PermanentNumber,
									PrimaryColor = ColorHelper.ConvertFromXAMLToWeb(gpsVehicle.PrimaryColor),
									SecondaryColor = ColorHelper.ConvertFromXAMLToWeb(gpsVehicle.SecondaryColor),
									Position = entry.Position,
									FirstName = entry.Driver.FirstName,
									LastName = entry.Driver.LastName,
								};

								gpsDrivers.Add(gd);
							}
						}
					}
				}

				// Parse the weather
				Alvedor.Broadcasting.Data.AlvedorWeatherJSON weather = new Alvedor.Broadcasting.Data.AlvedorWeatherJSON
				{
					IconURL = ScoringEngineGlobal.WeatherWorker.CurrentWeatherIconURL,
					TemperatureDegreesFahrenheit = ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesFahrenheit,
					TemperatureDegreesCelsius = ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesCelsius,
					Forecast = ScoringEngineGlobal.WeatherWorker.CurrentWeatherForecast,
					WindDirection = ScoringEngineGlobal.WeatherWorker.CurrentWeatherWindDirection,
					WindSpeed = ScoringEngineGlobal.WeatherWorker.CurrentWeatherWindSpeed,
					HumidityPercentage = ScoringEngineGlobal.WeatherWorker.CurrentWeatherHumidityPercentage,
				};

				// Get the announcements
				List<Alvedor.Broadcasting.Data.AlvedorAnnouncementJSON> announcements = new List<Alvedor.Broadcasting.Data.AlvedorAnnouncementJSON>();
				// Weather values above are copied straight from the shared weather worker.
				// Announcements are copied from a ToArray snapshot in their stored order.
				foreach (var announcement in _raceAnnouncementViewModels.ToArray())
				{
					Alvedor.Broadcasting.Data.AlvedorAnnouncementJSON a = new Alvedor.Broadcasting.Data.AlvedorAnnouncementJSON
					{
						MicrosecondsUTC = announcement.MicrosecondsUTC,
						DateTimeLocalDisplay = announcement.DateTimeLocalDisplay,
						Message = announcement.Message,
					};

					announcements.Add(a);
				}

				// All nine pieces go to the worker in one call, and only after every part was
				// built without an exception. Any exception before this point means nothing is
				// sent for this update.
				ScoringEngineGlobal.AlvedorBroadcastWorker.GetJSONRefresh(race, riders, raceLaps, raceSectors, raceSegments, estimatedPosition, gpsDrivers, weather, announcements);
			}
			catch { }
		}
	}
}
