/*
 * Turns race-view and additional-round response data into view models for an event's frequencies,
 * rounds, heats, race entries and drivers. The frequency and driver lists are built first and are
 * then passed into the round conversion. There each heat entry is matched to a driver by entry id
 * and to a frequency by its value. Because of this, the frequency and driver conversions have to
 * run before the round conversion, or every heat entry is dropped. Known frequencies and drivers
 * come from ScoringEngineGlobal.DataManager.
 */
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.CalneVoHelperClasses;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class CalneVoHelper
{
	/// <summary>
	/// Builds one view model for each distinct frequency used by the top-level entries or by any
	/// heat entry. Each is matched to a known FPVFrequency, and the results are numbered in
	/// ascending frequency order. Frequencies with no known match are left out.
	/// </summary>
	public static List<CalneVoEventFPVFrequencyViewModel> ConvertRaceViewResponseDataEntriesToCalneVoEventFPVFrequencyViewModels(
		List<RaceViewResponseDataEntry> raceViewResponseDataEntries,
		List<RaceViewResponseDataScheduleRound> raceViewResponseDataScheduleRounds
		)
	{
		List<CalneVoEventFPVFrequencyViewModel> result = [];

		// An empty list comes back only when both inputs are null; either one alone may be null.
		if (raceViewResponseDataEntries == null && raceViewResponseDataScheduleRounds == null)
			return result;

		List<FPVFrequency> fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
		List<FPVFrequency> calnevoFPVFrequencies = [];
		if (raceViewResponseDataEntries != null)
		{
			foreach (RaceViewResponseDataEntry raceViewResponseDataEntry in raceViewResponseDataEntries)
			{
				// Null frequencies are skipped, and so is any value already collected, so each
				// frequency value appears once even if many entries use it.
				if (raceViewResponseDataEntry.frequency != null && !calnevoFPVFrequencies.Where(x => x.Frequency == (long?)raceViewResponseDataEntry.frequency).Any())
				{
					// When several bands share the same frequency value, sorting by Band
					// descending makes FirstOrDefault pick the one with the highest Band.
					FPVFrequency fpvFrequency = fpvFrequencies.OrderByDescending(x => x.Band).Where(x => x.Frequency == (long?)raceViewResponseDataEntry.frequency).FirstOrDefault();
					if (fpvFrequency != null)
						calnevoFPVFrequencies.Add(fpvFrequency);
				}
			}
		}

		foreach (RaceViewResponseDataScheduleRound raceViewResponseDataScheduleRound in raceViewResponseDataScheduleRounds ?? [])
		{
			if (raceViewResponseDataScheduleRound.heats != null)
			{
				foreach (RaceViewResponseDataScheduleRoundHeat heat in raceViewResponseDataScheduleRound.heats)
				{
					if (heat.entries != null)
					{
						foreach (RaceViewResponseDataScheduleRoundHeatEntry raceViewResponseDataScheduleRoundHeatEntry in heat.entries)
						{
							// Same matching and de-duplication as for the top-level entries, so a
							// frequency already taken from there is not added again.
							if (raceViewResponseDataScheduleRoundHeatEntry.frequency != null && !calnevoFPVFrequencies.Where(x => x.Frequency == (long?)raceViewResponseDataScheduleRoundHeatEntry.frequency).Any())
							{
								FPVFrequency fpvFrequency = fpvFrequencies.OrderByDescending(x => x.Band).Where(x => x.Frequency == (long?)raceViewResponseDataScheduleRoundHeatEntry.frequency).FirstOrDefault();
								if (fpvFrequency != null)
									calnevoFPVFrequencies.Add(fpvFrequency);
							}
						}
					}
				}
			}
		}

		//Sort calnevoFPVFrequencies by frequency
		calnevoFPVFrequencies = calnevoFPVFrequencies.OrderBy(x => x.Frequency).ToList();

		// Order numbers start at 1. For example, three collected frequencies sorted ascending get
		// 1, 2 and 3. Only numbers up to 9 get a GridPosition; a tenth frequency gets null.
		long calnevoFPVFrequencyOrderNumber = 0;
		foreach (FPVFrequency calnevoFPVFrequency in calnevoFPVFrequencies)
		{
			calnevoFPVFrequencyOrderNumber++;
			CalneVoEventFPVFrequencyViewModel calneVoEventFPVFrequencyViewModel = new(
				new()
				{
					Band = calnevoFPVFrequency.Band,
					Channel = calnevoFPVFrequency.Channel,
					Frequency = calnevoFPVFrequency.Frequency,
					OrderNumber = calnevoFPVFrequencyOrderNumber,
					Color = FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(calnevoFPVFrequencyOrderNumber),
					GridPosition = calnevoFPVFrequencyOrderNumber > 9 ? null : calnevoFPVFrequencyOrderNumber
				}
				);
			result.Add(calneVoEventFPVFrequencyViewModel);
		}
		return result;
	}

	/// <summary>
	/// Builds round, heat and entry view models in response order. Round and heat order numbers are
	/// 1-based positions in the response.
	/// </summary>
	public static List<CalneVoRoundViewModel> ConvertRaceViewResponseDataScheduleRoundsToCalneVoRoundViewModels(
		CalneVoEventViewModel calneVoEventViewModel,
		List<Round> rounds,
		RaceClass raceClass,
		List<CalneVoDriverViewModel> mutliGPDriverViewModels,
		List<CalneVoEventFPVFrequencyViewModel> calneVoEventFPVFrequencyViewModels,
		List<RaceViewResponseDataScheduleRound>? raceViewResponseDataScheduleRounds
		)
	{
		List<CalneVoRoundViewModel> result = [];

		if (raceViewResponseDataScheduleRounds == null)
			return result;

		// A null round list is treated as having no existing rounds, so every type order number is
		// computed fresh.
		if (rounds == null)
			rounds = [];

		long roundOrderNumber = 0;
		foreach (RaceViewResponseDataScheduleRound raceViewResponseDataScheduleRound in raceViewResponseDataScheduleRounds)
		{
			roundOrderNumber++;
			RoundType roundType = ConvertCalneVoRoundTypeToModelRoundType(raceViewResponseDataScheduleRound.roundType);
			// An existing round at the same position keeps its stored TypeOrderNumber.
			Round? round = rounds.Where(x => x.OrderNumber == roundOrderNumber).FirstOrDefault();
			long roundTypeOrderNumber = 0;
			if (round != null)
				roundTypeOrderNumber = round.TypeOrderNumber;
			else
				roundTypeOrderNumber = rounds.Count(x => x.Type == roundType) + result.Where(x => x.RoundType == roundType && !rounds.Select(y => y.OrderNumber).Contains(x.OrderNumber)).Count() + 1;
			CalneVoRoundViewModel calneVoRoundViewModel = new(calneVoEventViewModel, raceViewResponseDataScheduleRound, roundType, roundOrderNumber, roundTypeOrderNumber);

			List<CalneVoRaceViewModel> calneVoRaceViewModels = [];
			if (raceViewResponseDataScheduleRound.heats != null)
			{
				long heatOrderNumber = 0;
				foreach (RaceViewResponseDataScheduleRoundHeat raceViewResponseDataScheduleRoundHeat in raceViewResponseDataScheduleRound.heats)
				{
					heatOrderNumber++;
					// The heat's position is passed as both of its order numbers, along with the
					// number of heats in the round.
					CalneVoRaceViewModel calneVoRaceViewModel = new(calneVoRoundViewModel, raceViewResponseDataScheduleRoundHeat, RaceType.Heat, raceClass, heatOrderNumber, heatOrderNumber, raceViewResponseDataScheduleRound.heats.Count());
					List<CalneVoRaceEntryViewModel> calneVoRaceEntryViewModels = [];
					if (raceViewResponseDataScheduleRoundHeat.entries != null)
					{
						long raceEntryOrderNumber = 0;
						foreach (RaceViewResponseDataScheduleRoundHeatEntry raceViewResponseDataScheduleRoundHeatEntry in raceViewResponseDataScheduleRoundHeat.entries)
						{
							// An entry is kept only if it has a raceEntryId, a driver whose
							// EntryID matches, and a frequency view model whose Frequency matches.
							// raceEntryOrderNumber advances only for kept entries, so the numbers
							// stay contiguous.
							if (raceViewResponseDataScheduleRoundHeatEntry.raceEntryId != null)
							{
								CalneVoDriverViewModel? calneVoDriverViewModel = mutliGPDriverViewModels.Where(x => x.EntryID == (long?)raceViewResponseDataScheduleRoundHeatEntry.raceEntryId).FirstOrDefault();
								if (calneVoDriverViewModel != null)
								{
									CalneVoEventFPVFrequencyViewModel? calneVoEventFPVFrequencyViewModel = calneVoEventFPVFrequencyViewModels.Where(x => x.Frequency == (long?)raceViewResponseDataScheduleRoundHeatEntry.frequency).FirstOrDefault();
									if (calneVoEventFPVFrequencyViewModel != null)
									{
										raceEntryOrderNumber++;
										CalneVoRaceEntryViewModel calneVoRaceEntryViewModel = new(calneVoRaceViewModel, raceEntryOrderNumber, raceViewResponseDataScheduleRoundHeatEntry.slot, calneVoDriverViewModel, calneVoEventFPVFrequencyViewModel);
										calneVoRaceEntryViewModels.Add(calneVoRaceEntryViewModel);
									}
								}
							}
						}
					}
					// Entries, and below them races, are attached only after their lists are
					// complete.
					calneVoRaceViewModel.CalneVoRaceEntryViewModels = new(calneVoRaceEntryViewModels);
					calneVoRaceViewModels.Add(calneVoRaceViewModel);
				}
			}

			calneVoRoundViewModel.CalneVoRaceViewModels = new(calneVoRaceViewModels);

			result.Add(calneVoRoundViewModel);
		}

		return result;
	}

	/// <summary>
	/// Builds one driver view model for each distinct named entry across all heats of all
	/// additional rounds, and links it to an existing Driver where possible.
	/// </summary>
	public static List<CalneVoDriverViewModel> ConvertGetAdditionalRoundsResponseDataRoundsToCalneVoDriverViewModels(
		CalneVoEventViewModel calneVoEventViewModel,
		List<GetAdditionalRoundsResponseDataRound>? getAdditionalRoundsResponseDataRounds
		)
	{
		List<CalneVoDriverViewModel> result = [];

		if (getAdditionalRoundsResponseDataRounds == null)
			return result;

		List<GetAdditionalRoundsResponseDataRoundHeatEntry> getAdditionalRoundsResponseDataRoundHeatEntries = [];

		foreach (GetAdditionalRoundsResponseDataRound getAdditionalRoundsResponseDataRound in getAdditionalRoundsResponseDataRounds)
		{
			// Null heat and entry lists are skipped, and entries without a userName are ignored.
			foreach (GetAdditionalRoundsResponseDataRoundHeat heat in getAdditionalRoundsResponseDataRound.heats ?? [])
			{
				foreach (GetAdditionalRoundsResponseDataRoundHeatEntry heatEntry in heat?.entries ?? [])
				{
					if (heatEntry.userName != null)
						getAdditionalRoundsResponseDataRoundHeatEntries.Add(heatEntry);
				}
			}
		}
		// Duplicate entries, as judged by GetAdditionalRoundsResponseDataRoundHeatEntryComparer,
		// collapse to one, so one pilot in several heats yields one driver.
		getAdditionalRoundsResponseDataRoundHeatEntries = getAdditionalRoundsResponseDataRoundHeatEntries.Distinct(new GetAdditionalRoundsResponseDataRoundHeatEntryComparer()).ToList();

		List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDrivers();

		foreach (GetAdditionalRoundsResponseDataRoundHeatEntry getAdditionalRoundsResponseDataRoundHeatEntry in getAdditionalRoundsResponseDataRoundHeatEntries)
		{
			CalneVoDriverViewModel calneVoDriverViewModel = new(calneVoEventViewModel, getAdditionalRoundsResponseDataRoundHeatEntry);

			// Matching tries three steps in order: PilotID first, then an active driver with the
			// same first and last name or nickname, then any driver with those names.
			Driver? driver = drivers.Where(x => x.CalneVoPilotID == calneVoDriverViewModel.PilotID).FirstOrDefault();
			if (driver == null)
				driver = drivers.Where(x => x.IsActive && ((x.FirstName == calneVoDriverViewModel.FirstName && x.LastName == calneVoDriverViewModel.LastName) || x.NickName == calneVoDriverViewModel.NickName)).FirstOrDefault();
			if (driver == null)
				driver = drivers.Where(x => (x.FirstName == calneVoDriverViewModel.FirstName && x.LastName == calneVoDriverViewModel.LastName) || x.NickName == calneVoDriverViewModel.NickName).FirstOrDefault();
			if (driver == null)
			{
				// With no match, the view model is marked as a new driver and has no DriverLID.
				calneVoDriverViewModel.IsNewDriver = true;
				calneVoDriverViewModel.DriverLID = null;
			}
			else
			{
				calneVoDriverViewModel.IsNewDriver = false;
				calneVoDriverViewModel.DriverLID = driver.LID;
				// A matched driver is removed from the candidate list, so it cannot be linked to a
				// second entry.
				drivers.Remove(driver);
			}

			result.Add(calneVoDriverViewModel);
		}

		return result;
	}
}
