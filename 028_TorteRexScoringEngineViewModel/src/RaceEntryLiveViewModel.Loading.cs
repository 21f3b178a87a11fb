/*
 * Fills a live race entry's view-model state from stored records and derives its display state.
 * LoadRaceEntryLive chooses the timing, GPS and leader-light transponders the entry is scored on
 * and appends them to RaceTransponderViewModels. It also sets the initial completion flags. The
 * Load...Into... helpers each copy a list of model records (transponders, laps, sectors, segments,
 * pit stops, speed traps, joker lanes, adjustments) into a new observable collection of view
 * models, keeping the input order. UpdateBackgroundColor, ShowVisualHit, StartStaggeredRaceTimer
 * and UpdateProgressBar read shared fields such as _hitTimerSecondsRemaining,
 * _staggeredRaceTimeElapsed and the parent _raceViewModel. Because they read those fields, the
 * fields must be set before the methods are called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using Microsoft.Win32;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

using System.Collections.ObjectModel;

namespace TorteRex.ScoringEngine.ViewModel {
	public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable {

		#region Private Methods
		/// <summary>
		/// Each of the timing and GPS slots gets at most one transponder, picked in this order: a
		/// rental number already present on the base entry, then the event rental record, then the
		/// driver's own class transponder. If none of these exist, the slot's rental colour and
		/// number are cleared. The leader-light transponder is added on its own. Items are appended
		/// to RaceTransponderViewModels; the collection is not cleared first.
		/// </summary>
		private void LoadRaceEntryLive(DriverRaceClassTransponder driverRaceClassTransponder, EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental, DriverRaceClassTransponder driverRaceClassGPSTransponder,
			EventDriverRaceClassTransponderRental eventDriverRaceClassGPSTransponderRental, DriverRaceClassTransponder driverRaceClassLeaderLightTransponder) {

			// Only the drag editions do this. When the entry was seeded from an earlier race, this
			// driver's entry for that race and class is fetched, and a change notice is raised so
			// bindings re-read LastDragRaceFinalElapsedTime.
			if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.TorteRexDragPro || ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.TorteRexDragBasic) {
				if (_raceEntry.SeedFromRaceLID.HasValue) {
					_lastDragRaceEntry = ScoringEngineGlobal.DataManager.GetRaceEntryByRaceLIDDriverLIDRaceClassLID(_raceEntry.SeedFromRaceLID.Value, _driver.LID, _raceClass.LID);

					NotifyPropertyChanged(nameof(LastDragRaceFinalElapsedTime));
				}
			}

			// Highest precedence is a rental number the base entry already carries; its colour and
			// number are copied from the base properties. CarID 0 is what
			// LoadRaceTranspondersIntoRaceTransponderLiveViewModels requires before it attaches
			// rental details.
			if (TransponderRentalTransponderNumber.HasValue) {
				TransponderRentalColor = base.TransponderRentalColor;
				TransponderRentalNumber = base.TransponderRentalNumber;

				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = TorteRex.TimingEngine.Enums.TransponderType.MyLapsTTrans,
					TransponderNumber = TransponderRentalTransponderNumber.Value,
					CarID = 0,
					RentalColor = TransponderRentalColor,
					RentalNumber = TransponderRentalNumber
				};

				RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
			}
			else if (eventDriverRaceClassTransponderRental != null) {
				TransponderRentalColor = eventDriverRaceClassTransponderRental.Color;
				TransponderRentalNumber = eventDriverRaceClassTransponderRental.Number;

				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = TorteRex.TimingEngine.Enums.TransponderType.MyLapsTTrans,
					TransponderNumber = eventDriverRaceClassTransponderRental.TransponderNumber,
					CarID = 0,
					RentalColor = eventDriverRaceClassTransponderRental.Color,
					RentalNumber = eventDriverRaceClassTransponderRental.Number
				};

				RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
			}
			else if (driverRaceClassTransponder != null) {
				TransponderRentalColor = null;
				TransponderRentalNumber = null;

				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = TorteRex.TimingEngine.Enums.TransponderType.MyLapsTTrans,
					TransponderNumber = driverRaceClassTransponder.TransponderNumber,
					CarID = driverRaceClassTransponder.CarID,
					RentalColor = null,
					RentalNumber = null
				};

				RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
			}
			else {
				TransponderRentalColor = null;
				TransponderRentalNumber = null;
			}

			// The GPS slot follows the same three-step precedence as the timing slot, but the
			// transponders it creates are typed G5Gps.
			if (GPSTransponderRentalTransponderNumber.HasValue) {
				GPSTransponderRentalColor = base.GPSTransponderRentalColor;
				GPSTransponderRentalNumber = base.GPSTransponderRentalNumber;

				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = TorteRex.TimingEngine.Enums.TransponderType.G5Gps,
					TransponderNumber = GPSTransponderRentalTransponderNumber.Value,
					CarID = 0,
					RentalColor = GPSTransponderRentalColor,
					RentalNumber = GPSTransponderRentalNumber
				};

				RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
			}
			else if (eventDriverRaceClassGPSTransponderRental != null) {
				GPSTransponderRentalColor = eventDriverRaceClassGPSTransponderRental.Color;
				GPSTransponderRentalNumber = eventDriverRaceClassGPSTransponderRental.Number;

				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = TorteRex.TimingEngine.Enums.TransponderType.G5Gps,
					TransponderNumber = eventDriverRaceClassGPSTransponderRental.TransponderNumber,
					CarID = 0,
					RentalColor = eventDriverRaceClassGPSTransponderRental.Color,
					RentalNumber = eventDriverRaceClassGPSTransponderRental.Number
				};

				RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
			}
			else if (driverRaceClassGPSTransponder != null) {
				GPSTransponderRentalColor = null;
				GPSTransponderRentalNumber = null;

				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = TorteRex.TimingEngine.Enums.TransponderType.G5Gps,
					TransponderNumber = driverRaceClassGPSTransponder.TransponderNumber,
					CarID = driverRaceClassGPSTransponder.CarID,
					RentalColor = null,
					RentalNumber = null
				};

				RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
			}
			else {
				GPSTransponderRentalColor = null;
				GPSTransponderRentalNumber = null;
			}

			// The leader light is never a rental, so it carries the driver's CarID and no rental
			// colour or number.
			if (driverRaceClassLeaderLightTransponder != null) {
				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = TorteRex.TimingEngine.Enums.TransponderType.RaceLight,
					TransponderNumber = driverRaceClassLeaderLightTransponder.TransponderNumber,
					CarID = driverRaceClassLeaderLightTransponder.CarID,
					RentalColor = null,
					RentalNumber = null
				};

				RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
			}

			// If the selected race is already complete, the entry is marked both started and
			// complete. UpdateBackgroundColor then returns the race-complete colour before it
			// looks at the race state.
			if (_raceViewModel.CurrentRaceSelectionRaceViewModel.IsComplete) {
				IsRacingStarted = true;
				IsComplete = true;
			}

			// The personal best is only refreshed when the details view shows it.
			if (_raceViewModel.DetailsPersonalBestVisible) {
				RefreshPersonalBest();
			}

			// The colour is set last so that it reflects the IsComplete value assigned above.
			UpdateBackgroundColor();
		}

		/// <summary>
		/// Builds one view model per race transponder and attaches a rental's colour and number
		/// only when a rental matches it. A match needs the same type, a rental Number equal to the
		/// TransponderNumber, and a transponder CarID of 0. Example: a CarID 0 transponder numbered
		/// 123 with a matching rental gets that rental's colour; the same number with CarID 5 gets
		/// null for both. An empty input list gives an empty collection.
		/// </summary>
		private ObservableCollection<RaceTransponderLiveViewModel> LoadRaceTranspondersIntoRaceTransponderLiveViewModels(List<RaceTransponder> raceTransponders, List<TransponderRental> transponderRentals) {

			ObservableCollection<RaceTransponderLiveViewModel> raceTransponderLiveViewModels = new ObservableCollection<RaceTransponderLiveViewModel>();

			foreach (RaceTransponder raceTransponder in raceTransponders) {
				// If several rentals match, FirstOrDefault keeps the first in list order; if none
				// match, the rental is null and the null-conditional reads below yield null.
				TransponderRental transponderRental = transponderRentals.Where(x => x.Type == raceTransponder.Type && x.Number == raceTransponder.TransponderNumber && raceTransponder.CarID == 0).FirstOrDefault();

				RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel {
					Type = raceTransponder.Type,
					TransponderNumber = raceTransponder.TransponderNumber,
					CarID = raceTransponder.CarID,
					RentalColor = transponderRental?.Color,
					RentalNumber = transponderRental?.Number
				};

				raceTransponderLiveViewModels.Add(raceTransponderLiveViewModel);
			}

			return raceTransponderLiveViewModels;
		}

		/// <summary>
		/// Copies every stored lap field into a view model that holds a reference to this entry.
		/// Bad-lap and fastest-lap marking runs as a second pass, only after every lap has been
		/// created and added.
		/// </summary>
		private ObservableCollection<RaceLapLiveViewModel> LoadRaceLapsIntoRaceLapLiveViewModels(List<RaceLap> raceLaps, decimal? fastestLap) {

			ObservableCollection<RaceLapLiveViewModel> raceLapLiveViewModels = new ObservableCollection<RaceLapLiveViewModel>();

			foreach (RaceLap raceLap in raceLaps) {
				RaceLapLiveViewModel raceLapLiveViewModel = new RaceLapLiveViewModel(this) {
					LapType = raceLap.LapType,
					IsForced = raceLap.IsForced,
					IsValid = raceLap.IsValid,
					IsBreakout = raceLap.IsBreakout,
					IsEdited = raceLap.IsEdited,
					IsJokerLaneLap = raceLap.IsJokerLaneLap,
					IsPitLaneLap = raceLap.IsPitLaneLap,
					IsCautionLap = raceLap.IsCautionLap,
					MicrosecondsUTC = raceLap.MicrosecondsUTC,
					SignalStrength = raceLap.SignalStrength,
					LapNumber = raceLap.LapNumber,
					LapTimeSeconds = raceLap.LapTimeSeconds,
					ElapsedTimeSeconds = raceLap.ElapsedTimeSeconds,
					PaceLaps = raceLap.PaceLaps,
					PaceTotalTimeSeconds = raceLap.PaceTotalTimeSeconds,
					RaceLineKPH = raceLap.RaceLineKPH,
					Position = raceLap.Position
				};

				raceLapLiveViewModels.Add(raceLapLiveViewModel);
			}

			// fastestLap is passed unchanged to each lap, including when it is null.
			foreach (RaceLapLiveViewModel raceLapLiveViewModel in raceLapLiveViewModels) {
				raceLapLiveViewModel.CheckForBadLapMarkFastestLap(fastestLap);
			}

			return raceLapLiveViewModels;
		}

		/// <summary>
		/// Sector view models get this entry as their parent; start and finish lap numbers are
		/// copied as stored.
		/// </summary>
		private ObservableCollection<RaceSectorLiveViewModel> LoadRaceSectorsIntoRaceSectorLiveViewModels(List<RaceSector> raceSectors) {

			ObservableCollection<RaceSectorLiveViewModel> raceSectorLiveViewModels = new ObservableCollection<RaceSectorLiveViewModel>();

			foreach (RaceSector raceSector in raceSectors) {
				RaceSectorLiveViewModel raceSectorLiveViewModel = new RaceSectorLiveViewModel(this) {
					IsEdited = raceSector.IsEdited,
					IsValid = raceSector.IsValid,
					MicrosecondsUTC = raceSector.MicrosecondsUTC,
					SectorNumber = raceSector.SectorNumber,
					SectorTimeSeconds = raceSector.SectorTimeSeconds,
					LapNumberStart = raceSector.LapNumberStart,
					LapNumberFinish = raceSector.LapNumberFinish
				};

				raceSectorLiveViewModels.Add(raceSectorLiveViewModel);
			}

			return raceSectorLiveViewModels;
		}

		/// <summary>
		/// Same mapping as sectors, for segments, each with this entry as parent.
		/// </summary>
		private ObservableCollection<RaceSegmentLiveViewModel> LoadRaceSegmentsIntoRaceSegmentLiveViewModels(List<RaceSegment> raceSegments) {

			ObservableCollection<RaceSegmentLiveViewModel> raceSegmentLiveViewModels = new ObservableCollection<RaceSegmentLiveViewModel>();

			foreach (RaceSegment raceSegment in raceSegments) {
				RaceSegmentLiveViewModel raceSegmentLiveViewModel = new RaceSegmentLiveViewModel(this) {
					IsEdited = raceSegment.IsEdited,
					IsValid = raceSegment.IsValid,
					MicrosecondsUTC = raceSegment.MicrosecondsUTC,
					SegmentNumber = raceSegment.SegmentNumber,
					SegmentTimeSeconds = raceSegment.SegmentTimeSeconds,
					LapNumberStart = raceSegment.LapNumberStart,
					LapNumberFinish = raceSegment.LapNumberFinish
				};

				raceSegmentLiveViewModels.Add(raceSegmentLiveViewModel);
			}

			return raceSegmentLiveViewModels;
		}

		/// <summary>
		/// Unlike laps, sectors and segments, pit-stop view models are built without a reference to
		/// this entry.
		/// </summary>
		private ObservableCollection<RacePitStopViewModel> LoadRacePitStopsIntoRacePitStopViewModels(List<RacePitStop> racePitStops) {

			ObservableCollection<RacePitStopViewModel> racePitStopLiveViewModels = new ObservableCollection<RacePitStopViewModel>();

			foreach (RacePitStop racePitStop in racePitStops) {
				RacePitStopViewModel racePitStopViewModel = new RacePitStopViewModel() {
					IsEdited = racePitStop.IsEdited,
					IsValid = racePitStop.IsValid,
					MicrosecondsUTC = racePitStop.MicrosecondsUTC,
					PitStopNumber = racePitStop.PitStopNumber,
					PitStopTimeSeconds = racePitStop.PitStopTimeSeconds,
					LapNumberStart = racePitStop.LapNumberStart,
					LapNumberFinish = racePitStop.LapNumberFinish
				};

				racePitStopLiveViewModels.Add(racePitStopViewModel);
			}

			return racePitStopLiveViewModels;
		}

		/// <summary>
		/// Speed-trap readings are copied in KPH, as stored, without a parent reference.
		/// </summary>
		private ObservableCollection<RaceSpeedTrapViewModel> LoadRaceSpeedTrapsIntoRaceSpeedTrapViewModels(List<RaceSpeedTrap> raceSpeedTraps) {

			ObservableCollection<RaceSpeedTrapViewModel> raceSpeedTrapLiveViewModels = new ObservableCollection<RaceSpeedTrapViewModel>();

			foreach (RaceSpeedTrap raceSpeedTrap in raceSpeedTraps) {
				RaceSpeedTrapViewModel raceSpeedTrapViewModel = new RaceSpeedTrapViewModel() {
					IsEdited = raceSpeedTrap.IsEdited,
					IsValid = raceSpeedTrap.IsValid,
					MicrosecondsUTC = raceSpeedTrap.MicrosecondsUTC,
					SpeedTrapNumber = raceSpeedTrap.SpeedTrapNumber,
					SpeedTrapKPH = raceSpeedTrap.SpeedTrapKPH,
					LapNumberStart = raceSpeedTrap.LapNumberStart,
					LapNumberFinish = raceSpeedTrap.LapNumberFinish
				};

				raceSpeedTrapLiveViewModels.Add(raceSpeedTrapViewModel);
			}

			return raceSpeedTrapLiveViewModels;
		}

		/// <summary>
		/// Joker-lane passes keep their single lap number, not a start and finish pair.
		/// </summary>
		private ObservableCollection<RaceJokerLaneViewModel> LoadRaceJokerLanesIntoRaceJokerLaneViewModels(List<RaceJokerLane> raceJokerLanes) {

			ObservableCollection<RaceJokerLaneViewModel> raceJokerLaneLiveViewModels = new ObservableCollection<RaceJokerLaneViewModel>();

			foreach (RaceJokerLane raceJokerLane in raceJokerLanes) {
				RaceJokerLaneViewModel raceJokerLaneViewModel = new RaceJokerLaneViewModel() {
					IsEdited = raceJokerLane.IsEdited,
					IsValid = raceJokerLane.IsValid,
					MicrosecondsUTC = raceJokerLane.MicrosecondsUTC,
					JokerLaneNumber = raceJokerLane.JokerLaneNumber,
					LapNumber = raceJokerLane.LapNumber
				};

				raceJokerLaneLiveViewModels.Add(raceJokerLaneViewModel);
			}

			return raceJokerLaneLiveViewModels;
		}

		/// <summary>
		/// Adjustments keep their type, field type, both numeric forms, notes and UTC timestamp,
		/// with this entry as parent.
		/// </summary>
		private ObservableCollection<RaceAdjustmentLiveViewModel> LoadRaceAdjustmentsIntoRaceAdjustmentLiveViewModels(List<RaceAdjustment> raceAdjustments) {

			ObservableCollection<RaceAdjustmentLiveViewModel> raceAdjustmentLiveViewModels = new ObservableCollection<RaceAdjustmentLiveViewModel>();

			foreach (RaceAdjustment raceAdjustment in raceAdjustments) {
				RaceAdjustmentLiveViewModel raceAdjustmentLiveViewModel = new RaceAdjustmentLiveViewModel(this) {
					AdjustmentType = raceAdjustment.AdjustmentType,
					AdjustmentFieldType = raceAdjustment.AdjustmentFieldType,
					LongNumber = raceAdjustment.LongNumber,
					DecimalNumber = raceAdjustment.DecimalNumber,
					Notes = raceAdjustment.Notes,
					DateTimeUTC = raceAdjustment.DateTimeUTC
				};

				raceAdjustmentLiveViewModels.Add(raceAdjustmentLiveViewModel);
			}

			return raceAdjustmentLiveViewModels;
		}

		/// <summary>
		/// Colour precedence is: the hit flash while time remains on it, then completion, then the
		/// race state.
		/// </summary>
		private void UpdateBackgroundColor() {
			if (_hitTimerSecondsRemaining.TotalSeconds > 0) {
				BackgroundColor = _hitTimerColor;
				return;
			}

			if (IsComplete) {
				BackgroundColor = _raceViewModel.ColorRaceComplete;
				return;
			}

			// Any state not listed falls to default and leaves the current colour unchanged.
			switch (_raceViewModel.RaceState) {
				case RaceState.NoRaceLoaded:
					BackgroundColor = _raceViewModel.ColorNotCheckedIn;
					break;
				case RaceState.WaitingForDriversToCheckIn:
					// While check-in is open, the row turns white only once the driver's
					// transponder has been seen.
					BackgroundColor = _isDriverTransponderCheckedIn ? "White" : _raceViewModel.ColorNotCheckedIn;
					break;
				case RaceState.DriversReady:
					BackgroundColor = "White";
					break;
				case RaceState.StaggeredStartAwaitingAllToPassLoop:
					BackgroundColor = "White";
					break;
				case RaceState.Racing:
					BackgroundColor = "White";
					break;
				// After the race timer ends, only staggered starts can show the final-lap colour.
				// A driver gets it once their own elapsed time reaches the race length and they
				// are not broken. When the clock pauses under caution, the caution time is added
				// to the threshold.
				case RaceState.RaceTimerFinishedWaitingForDrivers:
					if (!IsComplete) {
						if (_raceViewModel.StartType == StartType.Staggered) {
							if (_raceViewModel.IsClockPausedUnderCaution) {
								// Caution microseconds are divided by 1000 to get milliseconds.
								// Example: LengthSeconds 300 and 20,000,000 µs of caution give a
								// 320 s threshold, so an elapsed time of 321 s shows
								// ColorFinalLap.
								if (_staggeredRaceTimeElapsed >= TimeSpan.FromSeconds(_raceViewModel.LengthSeconds).Add(TimeSpan.FromMilliseconds((double)_raceViewModel.TotalCautionMicroseconds / 1000d)) && !base.IsBroken) {
									BackgroundColor = _raceViewModel.ColorFinalLap;
								}
								else {
									BackgroundColor = "White";
								}
							}
							else {
								if (_staggeredRaceTimeElapsed >= TimeSpan.FromSeconds(_raceViewModel.LengthSeconds) && !base.IsBroken) {
									BackgroundColor = _raceViewModel.ColorFinalLap;
								}
								else {
									BackgroundColor = "White";
								}
							}
						}
						else {
							BackgroundColor = "White";
						}
					}
					else {
						BackgroundColor = _raceViewModel.ColorRaceComplete;
					}
					break;
				case RaceState.BumpUpSelection:
					BackgroundColor = _raceViewModel.ColorRaceComplete;
					break;
				case RaceState.RaceFinished:
					BackgroundColor = _raceViewModel.ColorRaceComplete;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Does nothing unless the race uses a staggered start. A driver's own clock starts from
		/// their staggered start time rather than the race start.
		/// </summary>
		private void StartStaggeredRaceTimer() {
			if (_raceViewModel.StartType != StartType.Staggered) {
				return;
			}

			// Elapsed time is now minus the start, in microseconds, divided by 1000. Example: a
			// start 10,000,000 µs ago gives 10,000 ms, which is 10 s. Without a start time, the
			// previous elapsed value is kept.
			if (StaggeredStartMicrosecondsUTC.HasValue) {
				_staggeredRaceTimeElapsed = TimeSpan.FromMilliseconds((TimeHelper.MicrosecondsUTCNow - StaggeredStartMicrosecondsUTC.Value) / 1000d);
			}

			// The flags are set before the notification so bound racing properties read the
			// started state.
			_isDriverStaggeredStartBegin = true;

			IsRacingStarted = true;

			NotifyAllRacingItems();
		}

		/// <summary>
		/// Starts a 2-second highlight. While _hitTimerSecondsRemaining stays above zero,
		/// UpdateBackgroundColor uses _hitTimerColor ahead of every other rule, so the colour is
		/// refreshed at once.
		/// </summary>
		private void ShowVisualHit() {
			_hitTimerSecondsRemaining = TimeSpan.FromMilliseconds(2000);

			UpdateBackgroundColor();
		}

		/// <summary>
		/// Shows how much of an average lap has passed since the last valid crossing. A full gray
		/// bar is used when there are no laps, no average, or no valid lap to measure from.
		/// </summary>
		private void UpdateProgressBar() {
			
			if(RaceLapLiveViewModels.Count == 0 || !base.AverageLap.HasValue) {
				ProgressBarPercentage = 1;
				ProgressBarWidth = PROGRESS_BAR_WIDTH;
				ProgressBarColor = "Gray";
				return;
			}

			// The last valid lap in collection order is taken as the latest crossing, so the
			// result depends on laps being kept in time order.
			long? MicrosecondsUTC = RaceLapLiveViewModels.Where(x=>x.IsValid == true).LastOrDefault()?.MicrosecondsUTC;

			if (MicrosecondsUTC == null) {
				ProgressBarPercentage = 1;
				ProgressBarWidth = PROGRESS_BAR_WIDTH;
				ProgressBarColor = "Gray";
				return;
			}

			TimeSpan timeDifference = TimeSpan.FromMilliseconds((TimeHelper.MicrosecondsUTCNow - (long)MicrosecondsUTC) / 1000d);

			double timeDifferenceSeconds = timeDifference.TotalSeconds;
			// The average lap is rounded to whole seconds before comparing; for example 30.4
			// becomes 30.
			double averageLapRounded = (double)Math.Round(base.AverageLap.Value);

			// The fraction is capped at 1 and the width at PROGRESS_BAR_WIDTH. Example: 24 s since
			// crossing with a 30 s average gives 0.8, so the bar is 80% wide and orange because 24
			// is above 22.5. At 40 s the bar is full and red.
			ProgressBarPercentage = (decimal)Math.Min(timeDifferenceSeconds / averageLapRounded, 1);
			ProgressBarWidth = (long)Math.Min(ProgressBarPercentage * PROGRESS_BAR_WIDTH, PROGRESS_BAR_WIDTH);

			// Determine color based on time
			if (timeDifferenceSeconds > averageLapRounded) {
				ProgressBarColor = "Red";
			} else if (timeDifferenceSeconds > averageLapRounded * .75) {
				ProgressBarColor = "Orange";
			} else {
				ProgressBarColor = "Green";
			}
		}
		#endregion
	}
}
