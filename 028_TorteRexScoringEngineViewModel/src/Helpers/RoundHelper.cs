/*
 * Creates, seeds and adjusts the rounds of an event through the shared
 * ScoringEngineGlobal.DataManager. CopyRound adds a new round of the same type as an existing one
 * and places it before the mains. It then seeds the new round from the source round's grid,
 * renumbers the event's rounds, queues the lineup and, on Windows, prints or exports it in the
 * background. SeedHeatRoundRaces and SeedMainsRoundRaces each run in the same order: generate the
 * races, optionally assign transponder rentals, then renumber the race classes. The remaining
 * methods reset or hand out video frequencies and rental transponders for the race entries of one
 * round, saving through a single database context.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.TimingEngine.Enums;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
	public static partial class RoundHelper
	{
		/// <summary>
		/// Returns null without creating anything when the source is null, its event cannot be
		/// loaded, the event does not allow another round of this type, or the type is not Prelims,
		/// Final or Qualifying. Otherwise it returns the newly created round.
		/// </summary>
		public static Model.Round? CopyRound(Model.Round? roundToCopy, AssignTransponderRentalsType assignTransponderRentalsType)
		{

			var model = roundToCopy;
			if (model == null)
			{
				return null;
			}

			var eventModel = ScoringEngineGlobal.DataManager.GetEvent(model.EventLID);
			if (eventModel == null)
			{
				return null;
			}

			var roundModels = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventModel.LID);
			if (!EventHelper.IsRoundTypeAvailableForCreationInEvent(eventModel.Type, eventModel.QualifyingRoundsToComplete, roundModels, model.Type))
			{
				return null;
			}

			// The rounds are in ascending order number, so the last element holds the highest
			// number. An event with no rounds starts from 0, and the new round gets 1.
			long orderNumber = roundModels.Count == 0 ? 0 : roundModels[^1].OrderNumber;
			// Worked example: rounds numbered 1 to 5 with the mains at 5 give 5 - 1 = 4, so the
			// new round takes 5. The mains is then moved to 6 below.
			if (roundModels.Where(x => x.Type == RoundType.Mains).Any())
			{
				//insert before mains
				orderNumber--;
			}

			long typeOrderNumber = 0;
			Model.Round? model_MaxTypeOrderNumber = null;
			// The new round's position within its type is one past the highest TypeOrderNumber of
			// that type. For example, existing qualifiers numbered 1 and 2 make the copy number 3.
			switch (model.Type)
			{
				case RoundType.Prelims:
					model_MaxTypeOrderNumber = roundModels.Where(x => x.Type == RoundType.Prelims).OrderByDescending(x => x.TypeOrderNumber).FirstOrDefault();
					typeOrderNumber = model_MaxTypeOrderNumber == null ? 0 : model_MaxTypeOrderNumber.TypeOrderNumber;
					break;
				case RoundType.Final:
					model_MaxTypeOrderNumber = roundModels.Where(x => x.Type == RoundType.Final).OrderByDescending(x => x.TypeOrderNumber).FirstOrDefault();
					typeOrderNumber = model_MaxTypeOrderNumber == null ? 0 : model_MaxTypeOrderNumber.TypeOrderNumber;
					break;
				case RoundType.Qualifying:
					model_MaxTypeOrderNumber = roundModels.Where(x => x.Type == RoundType.Qualifying).OrderByDescending(x => x.TypeOrderNumber).FirstOrDefault();
					typeOrderNumber = model_MaxTypeOrderNumber == null ? 0 : model_MaxTypeOrderNumber.TypeOrderNumber;
					break;
				default:
					// Other types start their counter at 0 here, and this method returns null for
					// them before any round is created.
					typeOrderNumber = 0;
					return null;
			}

			// The round is created here, before the mains is shifted and before any races are
			// seeded. Every later step works on this new round's LID.
			var roundModelNew = ScoringEngineGlobal.DataManager.CreateRound(true, ScoringEngineGlobal.SelectedEvent.LID, model.Type, (orderNumber + 1), (typeOrderNumber + 1));

			// Only the first mains round found is pushed back by one, which frees the order number
			// just given to the new round.
			var mains = roundModels.Where(x => x.Type == RoundType.Mains).FirstOrDefault();
			if (mains != null)
			{
				mains.OrderNumber = mains.OrderNumber + 1;
				ScoringEngineGlobal.DataManager.UpdateRound(mains);
			}

			var raceClasses = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventModel.LID).Select(x => x.RaceClassLID).ToList();

			// Rental transponders are assigned here only if the plan check allows it and the event
			// does not distribute rentals round by round. In that mode this call does not assign
			// them.
			var AreTransponderRentalRoundAssignmentsAllowed = TorteRex.ScoringEngine.ViewModel.Helpers.PlanTypeHelper.IsTransponderRentalRoundAssignmentsAllowed();

			if (ScoringEngineGlobal.SelectedEvent.TransponderRentalDistributionType == TransponderRentalDistributionType.RoundByRound)
			{
				AreTransponderRentalRoundAssignmentsAllowed = false;
			}

			// All three types pass CopyByRandomPreviousStartGrid and name the source round as the
			// one to copy. SeedHeatRoundRaces sends Prelims and Final straight to
			// GenerateHeatRaces. For Qualifying, this seeding type matches none of the listed
			// cases and reaches the default branch.
			switch (model.Type) //type of model that we are copying, so that the new round is the same type
			{
				case RoundType.Prelims:
				case RoundType.Final:
				case RoundType.Qualifying:
					TorteRex.ScoringEngine.ViewModel.Helpers.RoundHelper.SeedHeatRoundRaces(eventModel.LID, roundModelNew.LID, model.LID, roundModelNew.Type, TorteRex.ScoringEngine.ViewModel.Enums.ClassRaceCreationType.RacesPerClass, raceClasses, HeatSeedingType.CopyByRandomPreviousStartGrid, HeatOrderingType.LowestToHighest, HeatGroupingType.TopDriversGroupedTogether, false, 1, new List<EventSeedingViewModel>(), new List<SeedingRaceViewModel>(), true, true, AreTransponderRentalRoundAssignmentsAllowed, assignTransponderRentalsType); //currently the HeatGroupingType.TopDriversGroupedTogether because few race per heat, want to group drivers to be able to watch the times close
					break;
				default:
					// Types other than the three above have already returned null before the round
					// was created.
					return null;
			}

			// Renumbering and the completeness check run only after the races exist, so both see
			// the seeded round.
			TorteRex.ScoringEngine.ViewModel.Helpers.EventHelper.NumberRoundTypeOrderNumbers(ScoringEngineGlobal.SelectedEvent.LID);
			ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
			ScoringEngineGlobal.SelectedEvent.IsComplete = TorteRex.ScoringEngine.ViewModel.Helpers.EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);

			TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueLineup(roundModelNew.LID);

			if (OperatingSystem.IsWindows())
			{
				if (ScoringEngineGlobal.IsLineupCreationAutoPrinting)
				{
					// The report data is built on the calling thread. Only the printing runs on a
					// background task, which is not awaited, so CopyRound returns without waiting
					// for it.
					var report = TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent.LID, roundModelNew.LID, null, ScoringEngineGlobal.LineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);

					Task.Run(() =>
					{
						// The version check sits inside the task, so on Windows older than 6.1 the
						// task starts but prints nothing.
						if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
						{
							TorteRex.Reporting.Rdlc.RdlcReportingManager.PrintReport(report, ScoringEngineGlobal.PrimaryPrinter, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
						}
					});
				}

				if (ScoringEngineGlobal.IsLineupArchived)
				{
					// The archive builds its own copy of the report data with the same settings as
					// the print path. Each enabled format is then exported in turn on one
					// background task.
					var report = TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent.LID, roundModelNew.LID, null, ScoringEngineGlobal.LineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);


					Task.Run(() =>
					{
						if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
						{
							if (ScoringEngineGlobal.IsPDFCreated)
							{
								TorteRex.Reporting.Rdlc.RdlcReportingManager.ExportReport(report, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), Reporting.Objects.Enums.ExportType.PDF, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.PDFFolder, ScoringEngineGlobal.SelectedEvent), report.ExportFileName);
							}

							if (ScoringEngineGlobal.IsPNGCreated)
							{
								TorteRex.Reporting.Rdlc.RdlcReportingManager.ExportReport(report, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), Reporting.Objects.Enums.ExportType.PNG, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.PNGFolder, ScoringEngineGlobal.SelectedEvent), report.ExportFileName);
							}

							if (ScoringEngineGlobal.IsWordCreated)
							{
								TorteRex.Reporting.Rdlc.RdlcReportingManager.ExportReport(report, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), Reporting.Objects.Enums.ExportType.Word, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.WordFolder, ScoringEngineGlobal.SelectedEvent), report.ExportFileName);
							}

							if (ScoringEngineGlobal.IsExcelCreated)
							{
								TorteRex.Reporting.Rdlc.RdlcReportingManager.ExportReport(report, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), Reporting.Objects.Enums.ExportType.Excel, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.ExcelFolder, ScoringEngineGlobal.SelectedEvent), report.ExportFileName);
							}
						}
					});
				}
			}


			return roundModelNew;
		}


		/// <summary>
		/// Prelims and Final always use GenerateHeatRaces, whatever seeding type is passed. Other
		/// round types are routed by heatSeedingType. In every path that does not return early,
		/// transponder rentals are assigned after seeding, and race class order numbers are set
		/// last.
		/// </summary>
		public static void SeedHeatRoundRaces(long eventLID, long roundLID, long? roundToCopyLID, RoundType roundType, ClassRaceCreationType classRaceCreationType, List<long> raceClassLIDs, HeatSeedingType heatSeedingType, HeatOrderingType heatOrderingType, HeatGroupingType heatGroupingType, bool isUsingHeatGrouping, int heatGroupingCount, List<EventSeedingViewModel> eventSeedingViewModels, List<SeedingRaceViewModel> seedingRaceViewModels, bool keepSameCarNumbers, bool keepSameFPVFrequencies, bool assignTransponderRentals, AssignTransponderRentalsType assignTransponderRentalsType)
		{
			if (roundType == RoundType.Prelims || roundType == RoundType.Final)
			{
				GenerateHeatRaces(eventLID, roundLID, roundType, classRaceCreationType, heatSeedingType, eventSeedingViewModels, seedingRaceViewModels, heatOrderingType, heatGroupingType, isUsingHeatGrouping, heatGroupingCount, keepSameCarNumbers, keepSameFPVFrequencies);
			}
			else
			{
				switch (heatSeedingType)
				{
					// Each of these split and rating based types generates races from the seeding
					// lists, without using roundToCopyLID.
					case HeatSeedingType.SplitOutHighestToLowest:
					case HeatSeedingType.SplitOutLowestToHighest:
					case HeatSeedingType.SplitOutSnakeHighestToLowest:
					case HeatSeedingType.ByCarNumberBySeriesStanding:
					case HeatSeedingType.ByCarNumberByDrivers:
					case HeatSeedingType.ByAscendingCarNumberByDrivers:
					case HeatSeedingType.ByDescendingCarNumberByDrivers:
					case HeatSeedingType.SplitByHistoricalOverallRankLtoH:
					case HeatSeedingType.SplitByHistoricalOverallRankHtoL:
					case HeatSeedingType.SplitByRegistrationOrder:
					case HeatSeedingType.SplitByDriverChoice:
					case HeatSeedingType.FENNELIXDriverRatingSplitLowToHigh:
					case HeatSeedingType.FENNELIXDriverRatingSplitHighToLow:
					case HeatSeedingType.FENNELIXDriverRankingSplitLowToHigh:
					case HeatSeedingType.FENNELIXDriverRankingSplitHighToLow:
					case HeatSeedingType.IfqGroupRandomSplitTopFourJ:
					case HeatSeedingType.IfqGroupSplitFastestFastestPENTK:
						GenerateHeatRaces(eventLID, roundLID, roundType, classRaceCreationType, heatSeedingType, eventSeedingViewModels, seedingRaceViewModels, heatOrderingType, heatGroupingType, isUsingHeatGrouping, heatGroupingCount, keepSameCarNumbers, keepSameFPVFrequencies);
						break;
					// Copy based seeding needs a source round. When roundToCopyLID is null the
					// method returns at once, and rental assignment and class renumbering are
					// skipped as well.
					case HeatSeedingType.CopyAllInOrder:
						if (roundToCopyLID == null)
						{
							return;
						}
						// The fifth argument selects the order: false keeps the source order
						// (CopyAllInOrder), and true reverses it (CopyAllInReverseOrder).
						GenerateCopyOfRound(eventLID, roundLID, roundToCopyLID.Value, raceClassLIDs, false, keepSameCarNumbers, keepSameFPVFrequencies);
						break;
					case HeatSeedingType.CopyAllInReverseOrder:
						if (roundToCopyLID == null)
						{
							return;
						}
						GenerateCopyOfRound(eventLID, roundLID, roundToCopyLID.Value, raceClassLIDs, true, keepSameCarNumbers, keepSameFPVFrequencies);
						break;
					case HeatSeedingType.StartingGridRandomPreviousFinalPosition:
						if (roundToCopyLID == null)
						{
							return;
						}
						// These two grid options re-sort the copied drivers by their previous
						// finish. The boolean is true only for the reverse variant.
						GenerateCopyOfRoundReSortByPreviousFinish(eventLID, roundLID, roundToCopyLID.Value, raceClassLIDs, false, keepSameCarNumbers, keepSameFPVFrequencies);
						break;
					case HeatSeedingType.StartingGridByRandomReversePreviousFinalPosition:
						if (roundToCopyLID == null)
						{
							return;
						}
						GenerateCopyOfRoundReSortByPreviousFinish(eventLID, roundLID, roundToCopyLID.Value, raceClassLIDs, true, keepSameCarNumbers, keepSameFPVFrequencies);
						break;
					case HeatSeedingType.CopyByBestQualifyingResult:
						if (roundToCopyLID == null)
						{
							return;
						}
						GenerateCopyOfRoundReSortByBestQualifyingResult(eventLID, roundLID, roundToCopyLID.Value, raceClassLIDs, keepSameCarNumbers, keepSameFPVFrequencies);
						break;
					// The enum's default value generates no races, but execution still goes on to
					// the rental and numbering steps below. Any other value not listed above also
					// falls back to GenerateHeatRaces.
					default:
						if (heatSeedingType != default(HeatSeedingType))
						{
							GenerateHeatRaces(eventLID, roundLID, roundType, classRaceCreationType, heatSeedingType, eventSeedingViewModels, seedingRaceViewModels, heatOrderingType, heatGroupingType, isUsingHeatGrouping, heatGroupingCount, keepSameCarNumbers, keepSameFPVFrequencies);
						}
						break;
					// Placing this case after default does not change matching in C#, because
					// switch cases are chosen by value, not by their order.
					case HeatSeedingType.CopyBySeriesStandingLoserQualBracket:
						GenerateHeatRacesByFENNELIXDriverRanking(eventLID, roundLID, eventSeedingViewModels, seedingRaceViewModels, keepSameCarNumbers, keepSameFPVFrequencies);
						break;
				}
			}


			if (assignTransponderRentals) //mains is handled outside, thus no mains option here
			{
				AssignTransponderRentalsToRound(roundLID, assignTransponderRentalsType);
			}

			NumberRaceClassOrderNumbers(roundLID);
		}

		/// <summary>
		/// Mains seeding has no branching on seeding type. It generates the races, optionally
		/// assigns rentals, and then numbers the race classes, the same order as
		/// SeedHeatRoundRaces.
		/// </summary>
		public static void SeedMainsRoundRaces(long eventLID, long roundLID, ClassRaceCreationType classRaceCreationType, MainOrderSplitting mainOrderSplitting, List<EventSeedingViewModel> eventSeedingViewModels, List<SeedingRaceViewModel> seedingRaceViewModels, bool keepSameCarNumbers, bool keepSameFPVFrequencies, bool applyTransponderRentals, AssignTransponderRentalsType applyTransponderRentalsType)
		{
			GenerateMainsRaces(eventLID, roundLID, classRaceCreationType, eventSeedingViewModels, seedingRaceViewModels, keepSameCarNumbers, keepSameFPVFrequencies, mainOrderSplitting);

			if (applyTransponderRentals)
			{
				AssignTransponderRentalsToRound(roundLID, applyTransponderRentalsType);
			}

			NumberRaceClassOrderNumbers(roundLID);
		}

		/// <summary>
		/// Stops quietly if the round does not exist or its races have no entries. Otherwise it
		/// clears each entry's frequency and its changed flag in one context.
		/// </summary>
		public static void ClearVideoFrequencies(long roundLID)
		{
			var roundModel = ScoringEngineGlobal.DataManager.GetRound(roundLID);

			if (roundModel == null)
			{
				return;
			}

			var raceModels = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);

			var raceEntryModels = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceModels.Select(x => x.LID).ToList());

			if (raceEntryModels.Count == 0)
			{
				return;
			}

			// Every update goes through one context, and nothing reaches the database until the
			// single SaveChanges at the end.
			using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
			{
				foreach (var raceModel in raceModels)
				{
					foreach (var raceEntryModel in raceEntryModels)
					{
						raceEntryModel.IsVideoFrequencyChanged = false;
						raceEntryModel.VideoFrequency = null;
						ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntryModel, context);
					}
				}

				context.SaveChanges();
			}
		}

		/// <summary>
		/// Stops early if the round, its races, their entries or the event's FPV frequency list is
		/// empty. In those cases no entry is changed.
		/// </summary>
		public static void AssignVideoFrequencies(long roundLID)
		{
			var roundModel = ScoringEngineGlobal.DataManager.GetRound(roundLID);

			if (roundModel == null)
			{
				return;
			}

			var raceModels = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);

			if (raceModels.Count == 0)
			{
				return;
			}

			var raceEntryModels = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceModels.Select(x => x.LID).ToList());

			if (raceEntryModels.Count == 0)
			{
				return;
			}

			var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(roundModel.EventLID);

			if (eventFPVFrequencies.Count == 0)
			{
				return;
			}

			using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
			{
				foreach (var raceModel in raceModels) //each race in round
				{
					// This list is created anew for each race, so a frequency used in one race can
					// be given out again in the next race.
					List<EventFPVFrequency> usedEventFPVFrequencies = new List<EventFPVFrequency>(); //these VideoFrequencies will be removed so that each frequency can be used only once per round

					// Entries take frequencies in the order they are returned, each getting the
					// first frequency not yet used in this race. With frequencies A, B and C and
					// four entries, the entries get A, B and C, and the fourth is skipped.
					foreach (var raceEntryModel in raceEntryModels.Where(x => x.RaceLID == raceModel.LID).ToList()) //for each race
					{
						var eventFPVsAvalilableForUse = eventFPVFrequencies.Except(usedEventFPVFrequencies).ToList();

						if (eventFPVsAvalilableForUse.Count == 0)
						{
							// Once every frequency is taken, the remaining entries of the race are
							// left unchanged rather than cleared.
							continue;
						}

						raceEntryModel.VideoFrequency = eventFPVsAvalilableForUse[0].Frequency;
						// The changed flag is worked out after the new frequency is set, so
						// FPVFrequencyHelper compares against the value just assigned.
						raceEntryModel.IsVideoFrequencyChanged = FPVFrequencyHelper.IsVideoFrequencyChanged(raceEntryModel);
						ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntryModel, context);
						usedEventFPVFrequencies.Add(eventFPVsAvalilableForUse[0]);

					}
				}

				context.SaveChanges();
			}
		}

		/// <summary>
		/// Only races that have no start time and are not complete are cleared. Rentals on started
		/// or finished races stay in place, so results recorded with those transponders remain
		/// intact.
		/// </summary>
		public static void ClearTransponderRentalsInRound(long roundLID)
		{
			var roundModel = ScoringEngineGlobal.DataManager.GetRound(roundLID);

			if (roundModel == null)
			{
				return;
			}

			var eventModel = ScoringEngineGlobal.DataManager.GetEvent(roundModel.EventLID);
			var roundRaceModels = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundModel.LID);
			var roundRaceEntryModels = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(roundModel.LID);

			using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
			{
				foreach (var raceInRound in roundRaceModels)
				{
					if (raceInRound.StartMicrosecondsUTC == null && !raceInRound.IsComplete)
					{
						foreach (var raceEntryInRace in roundRaceEntryModels.Where(x => x.RaceLID == raceInRound.LID).ToList())
						{
							// An entry is written only if at least one of its six rental fields,
							// three for the standard transponder and three for GPS, holds a value.
							if (raceEntryInRace.TransponderRentalColor == null
								&& raceEntryInRace.TransponderRentalNumber == null
								&& raceEntryInRace.TransponderRentalTransponderNumber == null
								&& raceEntryInRace.GPSTransponderRentalColor == null
								&& raceEntryInRace.GPSTransponderRentalNumber == null
								&& raceEntryInRace.GPSTransponderRentalTransponderNumber == null)
							{
								//already empty, don't waste time updating
								continue;
							}
							else
							{
								raceEntryInRace.TransponderRentalColor = null;
								raceEntryInRace.TransponderRentalNumber = null;
								raceEntryInRace.TransponderRentalTransponderNumber = null;
								raceEntryInRace.GPSTransponderRentalColor = null;
								raceEntryInRace.GPSTransponderRentalNumber = null;
								raceEntryInRace.GPSTransponderRentalTransponderNumber = null;
								ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntryInRace, context);
							}
						}
					}
				}
				// All cleared entries are committed together in this single save.
				context.SaveChanges();
			}
		}
	}
}
