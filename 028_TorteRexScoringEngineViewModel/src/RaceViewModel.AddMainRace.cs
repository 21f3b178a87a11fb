/*
 * Handles the add-main command for the selected race by creating one more race alongside it in the
 * selected round and class. Main and bracket races take separate branches with the same shape.
 * Each numbers the new race from the loaded selection list, creates it through the data manager,
 * copies the selected race's entries into it, writes the new sibling count onto every matching
 * active race, then reloads rounds and reports the new race's order number. Main races match
 * siblings by class and main letter and may ask before copying entries; bracket races match by
 * class and bracket round and race position and always copy. Nothing happens while a race is
 * running or when the selected race is neither a main nor a bracket race.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// This is the root Race View Model for Scoring Engine.
    /// </summary>
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel,
        IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region ICommand Helpers

		#region AddMainRace

		/// <summary>
		/// Acts on CurrentRaceSelectionRaceViewModel. Every number it derives reads
		/// RaceSelectionRaceViewModels, so results depend on the races currently loaded into the
		/// selection list rather than on a database query.
		/// </summary>
		private void addMainRaceCommand_OnExecuting(object parameter)
        {
            // Adding is refused while a race is running, and the method returns silently with no
            // message.
            if (IsRaceRunning) return;

            if (CurrentRaceSelectionRaceViewModel.Type == RaceType.Main)
            {
                bool Copy = true;
                // The question is asked only when IsMultiMainRaceSeedingVisible returns true,
                // since && short-circuits before the dialog. Otherwise Copy keeps its default of
                // true and entries are copied without asking.
                if (PlanTypeHelper.IsMultiMainRaceSeedingVisible() && (ScoringEngineGlobal.ShowYesNoQuestionMessage("Add Main Race", "Would you like to copy over entries into the new race being created?") == false))
                {
                    Copy = false;
                }

                // The new race takes the next number after the highest main number among the
                // selected race's siblings, and the sibling count becomes that number. For
                // example, with mains 1 to 3 loaded, adding after any of them gives number 4 and
                // a count of 4.
                var NewMultiMainNumber = RaceSelectionRaceViewModels.Where(x => x.Type == RaceType.Main && x.RaceClassLID == CurrentRaceSelectionRaceViewModel.RaceClassLID && x.MainLetter == CurrentRaceSelectionRaceViewModel.MainLetter && x.MainNumber.HasValue).Max(x => x.MainNumber.Value) + 1;
                // The count equals the new number, so it assumes siblings are numbered 1 upward
                // with no gaps.
                var NewMultiMainCount = NewMultiMainNumber;

                // Overall order goes one past the highest order number of every loaded race. Timed
                // order goes one past the highest within the same class. Staging order is one past
                // the number of races in that class. For example, with loaded races 1 to 7 and the
                // class holding races 3, 4 and 5, the new race gets 8, 6 and 4.
                var NewOrderNumber = RaceSelectionRaceViewModels.Max(x => x.RaceOrderNumber) + 1;
                var NewTimedOrderNumber = RaceSelectionRaceViewModels.Where(x => x.RaceClassLID == CurrentRaceSelectionRaceViewModel.RaceClassLID).Max(x => x.RaceOrderNumber) + 1;
                var NewStagingOrderNumber = RaceSelectionRaceViewModels.Where(x => x.RaceClassLID == CurrentRaceSelectionRaceViewModel.RaceClassLID).Count() + 1;

                // Besides fixed literals and nulls, the new race receives the selected race's main
                // letter, the new main number and count, the selected round, the class, the three
                // order numbers above, and false for started and completed.
                var Race = ScoringEngineGlobal.DataManager.CreateRace(
                    true,
                    null,
                    null,
                    null,
                    false,
                    true,
                    1,
                    1,
                    StagingRowOrderType.OrderNumber,
                    RaceType.Main,
                    CurrentRaceSelectionRaceViewModel.MainLetter,
                    NewMultiMainNumber,
                    NewMultiMainCount,
                    null, null, null, null, null, null, null, null, null, null,
                    null,
                    ScoringEngineGlobal.SelectedRound.LID,
                    CurrentRaceSelectionRaceViewModel.RaceClassLID,
                    NewOrderNumber,
                    NewTimedOrderNumber,
                    NewStagingOrderNumber,
                    false, // IsStarted
                    false, // IsCompleted
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    false,
                    null, null, null, null, null, null
                );

                // The entries are read from the selected race, not from the newest sibling. They
                // are read even when Copy is false, and in that case the list goes unused.
                List<RaceEntry> RaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(CurrentRaceSelectionRaceViewModel.Race.LID);

                // With no entries, no context is opened and nothing is copied. The new race still
                // exists and the counts below are still updated.
                if (RaceEntries.Count > 0)
                {
                    if (Copy == true)
                    {
                        // Every copied entry is created through this one context, and SaveChanges
                        // runs once after the loop, so the entries are committed together when the
                        // context saves.
                        using (ScoringEngineDbContext Dbc = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            foreach (var raceEntry in RaceEntries)
                            {
                                // The copy carries over registration, order number, car number,
                                // rental and GPS transponder details, video frequency, seed
                                // position and seed result. The seed result is passed through
                                // RestrictSeedResultLength instead of being copied as is. Every
                                // other field gets a fixed false, null or zero.
                                ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                    Race.LID,
                                    raceEntry.EventRegistrationLID,
                                    raceEntry.OrderNumber,
                                    raceEntry.CarNumber,
                                    raceEntry.TransponderRentalColor,
                                    raceEntry.TransponderRentalNumber,
                                    raceEntry.TransponderRentalTransponderNumber,
                                    raceEntry.GPSTransponderRentalColor,
                                    raceEntry.GPSTransponderRentalNumber,
                                    raceEntry.GPSTransponderRentalTransponderNumber,
                                    false,
                                    raceEntry.VideoFrequency,
                                    raceEntry.SeedPosition,
                                    RestrictSeedResultLength(raceEntry.SeedResult),
                                    null,
                                    false,
                                    null,
                                    false,
                                    false,
                                    false,
                                    false,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null,
                                    0,
                                    0,
                                    decimal.Zero,
                                    0,
                                    decimal.Zero,
                                    decimal.Zero,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null,
                                    0,
                                    null, null, null,
                                    null,
                                    null,
                                    0,
                                    decimal.Zero,
                                    Dbc
                                );
                            }

                            // This save is required for the copied entries to be committed before
                            // the context is disposed at the end of the using block.
                            Dbc.SaveChanges();
                        }
                    }
                }

                // Now that entries have been applied, update the count on the other multi main races
                var races = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(ScoringEngineGlobal.SelectedRound.LID, CurrentRaceSelectionRaceViewModel.RaceClassLID, CurrentRaceSelectionRaceViewModel.MainLetter);
                // Each matching race is saved with its own UpdateRace call. The new race shares
                // the round, class and main letter used by this query, so it matches the query as
                // well.
                foreach (var r in races)
                {
                    r.MultiMainCount = NewMultiMainCount;
                    ScoringEngineGlobal.DataManager.UpdateRace(r);
                }

                // Called only after every write above, so the reload runs against the finished
                // race, its entries and the updated counts.
                LoadRounds();

                // Reports Race.OrderNumber, the overall order of the created race, not its main
                // number.
                ScoringEngineGlobal.ShowInformationMessage("Add Main", string.Format("Race {0} has been created.", Race.OrderNumber));
            }
            else if (CurrentRaceSelectionRaceViewModel.Type == RaceType.Bracket)
            {
                // Bracket siblings must match class, bracket round type, bracket round order
                // number and bracket race order number. For example, with mains 1 and 2 already in
                // the same bracket slot, the new race becomes main 3 and the count becomes 3.
                var NewMultiMainNumber = RaceSelectionRaceViewModels.Where(x => x.Type == RaceType.Bracket && x.RaceClassLID == CurrentRaceSelectionRaceViewModel.RaceClassLID && x.BracketRoundType == CurrentRaceSelectionRaceViewModel.BracketRoundType && x.BracketRoundOrderNumber == CurrentRaceSelectionRaceViewModel.BracketRoundOrderNumber && x.BracketRaceOrderNumber == CurrentRaceSelectionRaceViewModel.BracketRaceOrderNumber && x.MainNumber.HasValue).Max(x => x.MainNumber.Value) + 1;
                var NewMultiMainCount = NewMultiMainNumber;

                // The order numbers are derived exactly as in the main branch, from the whole
                // loaded list and from the selected class.
                var NewOrderNumber = RaceSelectionRaceViewModels.Max(x => x.RaceOrderNumber) + 1;
                var NewTimedOrderNumber = RaceSelectionRaceViewModels.Where(x => x.RaceClassLID == CurrentRaceSelectionRaceViewModel.RaceClassLID).Max(x => x.RaceOrderNumber) + 1;
                var NewStagingOrderNumber = RaceSelectionRaceViewModels.Where(x => x.RaceClassLID == CurrentRaceSelectionRaceViewModel.RaceClassLID).Count() + 1;

                // Bracket races get no main letter. They inherit the bracket round type, round
                // order number and bracket race order number.
                var Race = ScoringEngineGlobal.DataManager.CreateRace(
                    true,
                    null,
                    null,
                    null,
                    false,
                    true,
                    1,
                    1,
                    StagingRowOrderType.OrderNumber,
                    RaceType.Bracket,
                    null, // Main Letter
                    NewMultiMainNumber,
                    NewMultiMainCount,
                    null,
                    null,
                    CurrentRaceSelectionRaceViewModel.BracketRoundType,
                    CurrentRaceSelectionRaceViewModel.BracketRoundOrderNumber.Value,
                    CurrentRaceSelectionRaceViewModel.BracketRaceOrderNumber.Value,
                    null, null, null, null, null, null,
                    ScoringEngineGlobal.SelectedRound.LID,
                    CurrentRaceSelectionRaceViewModel.RaceClassLID,
                    NewOrderNumber,
                    NewTimedOrderNumber,
                    NewStagingOrderNumber,
                    false, // IsStarted
                    false, // IsCompleted
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    null, null, null, null, null, null, null, null, null, null,
                    false,
                    null, null, null, null, null, null
                );

                // Unlike the main branch, there is no Copy flag here, so entries are always copied
                // when the selected race has any.
                List<RaceEntry> RaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(CurrentRaceSelectionRaceViewModel.Race.LID);

                if (RaceEntries.Count > 0)
                {
                    // This is the same single-context copy as the main branch, with identical
                    // fixed values for every field not taken from the source entry.
                    using (ScoringEngineDbContext Dbc = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        foreach (var raceEntry in RaceEntries)
                        {
                            ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                Race.LID,
                                raceEntry.EventRegistrationLID,
                                raceEntry.OrderNumber,
                                raceEntry.CarNumber,
                                raceEntry.TransponderRentalColor,
                                raceEntry.TransponderRentalNumber,
                                raceEntry.TransponderRentalTransponderNumber,
                                raceEntry.GPSTransponderRentalColor,
                                raceEntry.GPSTransponderRentalNumber,
                                raceEntry.GPSTransponderRentalTransponderNumber,
                                false,
                                raceEntry.VideoFrequency,
                                raceEntry.SeedPosition,
                                RestrictSeedResultLength(raceEntry.SeedResult),
                                null,
                                false,
                                null,
                                false,
                                false,
                                false,
                                false,
                                null, null, null, null, null, null, null, null, null, null,
                                null,
                                0,
                                0,
                                decimal.Zero,
                                0,
                                decimal.Zero,
                                decimal.Zero,
                                null, null, null, null, null, null, null, null, null, null,
                                null,
                                0,
                                null, null, null,
                                null,
                                null,
                                0,
                                decimal.Zero,
                                Dbc
                            );
                        }

                        // This one save commits all copied bracket entries at once, before the
                        // context is disposed.
                        Dbc.SaveChanges();
                    }
                }

                // Now that entries have been applied, update the count on the other multi main races
				var races = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(ScoringEngineGlobal.SelectedRound.LID, CurrentRaceSelectionRaceViewModel.RaceClassLID, CurrentRaceSelectionRaceViewModel.BracketRoundType, CurrentRaceSelectionRaceViewModel.BracketRoundOrderNumber.Value, CurrentRaceSelectionRaceViewModel.BracketRaceOrderNumber.Value);
				// Siblings are matched by the selected race's BracketRaceOrderNumber, which must
				// have a value. The new race was created with the same value, so it is updated here
				// too.
				foreach (var r in races)
				{
					// Each sibling's count is overwritten with the new total. Following the
					// earlier example, mains 1, 2 and the new 3 all end up with a count of 3.
					r.MultiMainCount = NewMultiMainCount;
					ScoringEngineGlobal.DataManager.UpdateRace(r);
				}

				// The reload comes after all writes, so the selection list rebuilt from it can
				// show the new bracket race and the updated counts.
				LoadRounds();

				// The message shows the overall order number of the created race, the same as in
				// the main branch.
				ScoringEngineGlobal.ShowInformationMessage("Add Main", string.Format("Race {0} has been created.", Race.OrderNumber));
            }
        }

        #endregion

        #endregion

    }
}
