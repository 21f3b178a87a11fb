/*
 * Copies active registrations and transponder rentals from one event into another. It also keeps
 * the points editor's visible round types, their point rules and position points, and the selected
 * round type in line with the edited event's settings. Each copy method returns early unless both
 * events are given and its copy flag is set. It then passes one database context to every create
 * call and calls SaveChanges once at the end. AdjustPointsVisibility sets the visibility flags
 * that AdjustPointObjectsForVisibleRoundTypes and SelectPointsFirstRoundTypeVisible read, so it
 * has to run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class EventViewModel : ViewModelBase, Interfaces.IScoringEngineViewModel, IDataErrorInfo
{
    /// <summary>
    /// Copies only registrations whose race class also has a setting on newEvent. Registrations in
    /// classes that exist only on the old event are dropped.
    /// </summary>
    private void CopyEventClassActiveRegistrations(Event oldEvent, Event newEvent)
    {
        if (oldEvent == null)
        {
            return;
        }

        if (newEvent == null)
        {
            return;
        }

        if (!IsCopyEventActiveRegistrations)
        {
            return;
        }
        
        using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
        {
            // Loaded in bulk up front so the loops below only filter these lists in memory.
            // Drivers, profiles and car information are fetched by the LIDs gathered here, not per
            // registration.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(oldEvent.LID);
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(drivers.Select(x => x.LID).ToList());
        
            // Walking the new event's class settings in order-number order means registrations are
            // created class by class in that order.
            foreach (EventRaceClassSetting eventRaceClassSetting in ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(newEvent.LID))
            {
                foreach (EventRegistration eventRegistrationInRaceClass in eventRegistrations.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList())
                {
                    // Only active drivers are copied. A registration is also skipped when its
                    // driver has no profile or has no car information for this race class.
                    Driver driver = drivers.Where(x => x.LID == eventRegistrationInRaceClass.DriverLID && x.IsActive).FirstOrDefault();
                    if (driver != null)
                    {
                        DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                        if (driverProfile != null)
                        {
                            DriverRaceClassCarInformation driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistrationInRaceClass.RaceClassLID).FirstOrDefault();
                            if (driverRaceClassCarInformation != null)
                            {
                                // The copy keeps the old registration's driver, class, team name,
                                // permanent number, colors, manufacturers, model, hometown and
                                // sponsors. It is stamped with the current time, and every other
                                // argument is a fixed literal, so none of those values come from
                                // the old registration.
                                ScoringEngineGlobal.DataManager.CreateEventRegistration(newEvent.LID, eventRegistrationInRaceClass.RaceClassLID, eventRegistrationInRaceClass.DriverLID, false, null, false, true, null, DateTime.Now, false, false, null, null, null, null, false, false, false, null, null, null, 
                                    eventRegistrationInRaceClass.TeamName, eventRegistrationInRaceClass.PermanentNumber,
                                    eventRegistrationInRaceClass.PrimaryColor, eventRegistrationInRaceClass.SecondaryColor, eventRegistrationInRaceClass.GlobalManufacturerID,
                                    eventRegistrationInRaceClass.GlobalChassisManufacturerID, eventRegistrationInRaceClass.ModelName, eventRegistrationInRaceClass.ModelYear,
                                    eventRegistrationInRaceClass.Hometown, eventRegistrationInRaceClass.Sponsors, dbContext);
                            }
                        }
                    }
                }
            }
            // Saves the registrations created through dbContext in one call after both loops
            // finish.
            dbContext.SaveChanges();
        }
    }
    
    /// <summary>
    /// Recreates, for newEvent, each rental of oldEvent whose race class is configured on newEvent.
    /// The driver, class, type, color, number and transponder number are carried over.
    /// </summary>
    private void CopyEventTransponderRentals(Event oldEvent, Event newEvent)
    {
        if (oldEvent == null)
        {
            return;
        }

        if (newEvent == null)
        {
            return;
        }

        if (!IsCopyEventTransponderRentals)
        {
            return;
        }
        
        // Read through the data manager before the context is opened, rather than through
        // dbContext.
        List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(oldEvent.LID);

        using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
        {
            foreach (EventRaceClassSetting eventRaceClassSetting in ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(newEvent.LID))
            {
                foreach (EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental in eventDriverRaceClassTransponderRentals.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList())
                {
                    // The trailing true, false, false and null are the same for every copied
                    // rental and are not taken from the old rental.
                    ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(newEvent.LID, eventDriverRaceClassTransponderRental.DriverLID, eventDriverRaceClassTransponderRental.RaceClassLID, 
                        eventDriverRaceClassTransponderRental.Type, eventDriverRaceClassTransponderRental.Color, eventDriverRaceClassTransponderRental.Number,
                        eventDriverRaceClassTransponderRental.TransponderNumber,
                        true, false, false, null, dbContext);
                }
            }
            // One save for all rentals created in the loops above.
            dbContext.SaveChanges();
        }
    }
    
    /// <summary>
    /// Recomputes every points-related visibility flag from the edited event's type, main seeding
    /// type, super pole and last-chance-qualifier options, and from the software edition. Call it
    /// before rebuilding the point objects or choosing a round type, because those steps read the
    /// flags it sets.
    /// </summary>
    private void AdjustPointsVisibility()
    {
        IsPointsVisible = PointsHelper.IsPointsVisibleForEvent(EditableEventType, EditableEventMainSeedingType, EditableEventIsUsingSuperPole);
        
        // Rule-set visibility depends only on the edition and the main seeding type, not on the
        // event type or round options.
        IsPointsRuleSetQualPointsTraditionalVisible = PointsHelper.IsPointsRuleSetVisible(PointsRuleSet.QualPointsTraditional, ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);
        IsPointsRuleSetQualPointsGerman121Visible = PointsHelper.IsPointsRuleSetVisible(PointsRuleSet.QualPointsGerman121, ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);
        IsPointsRuleSetQualPointsAECARVisible = PointsHelper.IsPointsRuleSetVisible(PointsRuleSet.QualPointsAECAR, ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);
        IsPointsRuleSetRacePointsHRQFVisible = PointsHelper.IsPointsRuleSetVisible(PointsRuleSet.RacePointsHRQF, ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);
        IsPointsRuleSetRacePointsDualMotoVisible = PointsHelper.IsPointsRuleSetVisible(PointsRuleSet.RacePointsDualMoto, ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);
        IsPointsRuleSetCustomVisible = PointsHelper.IsPointsRuleSetVisible(PointsRuleSet.Custom, ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);

        // Each round type's visibility uses the same five inputs. The flags set here drive which
        // point objects exist and which round type gets selected.
        IsPracticeRoundVisible = PointsHelper.IsRoundTypePointsVisibleForEvent(RoundType.Practice, EditableEventType, EditableEventMainSeedingType, EditableEventIsUsingSuperPole, EditableEventIsUsingLastChanceQualifier);
        IsSeedingRoundVisible = PointsHelper.IsRoundTypePointsVisibleForEvent(RoundType.Seeding, EditableEventType, EditableEventMainSeedingType, EditableEventIsUsingSuperPole, EditableEventIsUsingLastChanceQualifier);
        IsQualifyingRoundVisible = PointsHelper.IsRoundTypePointsVisibleForEvent(RoundType.Qualifying, EditableEventType, EditableEventMainSeedingType, EditableEventIsUsingSuperPole, EditableEventIsUsingLastChanceQualifier);
        IsSuperPoleRoundVisible = PointsHelper.IsRoundTypePointsVisibleForEvent(RoundType.SuperPole, EditableEventType, EditableEventMainSeedingType, EditableEventIsUsingSuperPole, EditableEventIsUsingLastChanceQualifier);
        IsLastChanceQualifierRoundVisible = PointsHelper.IsRoundTypePointsVisibleForEvent(RoundType.LastChanceQualifier, EditableEventType, EditableEventMainSeedingType, EditableEventIsUsingSuperPole, EditableEventIsUsingLastChanceQualifier);
        IsMainRoundVisible = PointsHelper.IsRoundTypePointsVisibleForEvent(RoundType.Main, EditableEventType, EditableEventMainSeedingType, EditableEventIsUsingSuperPole, EditableEventIsUsingLastChanceQualifier);
    }

    /// <summary>
    /// Keeps the point lists in step with the visibility flags. A visible round type with no rule
    /// gets default rules and position points, and a hidden one has both removed. It ends by
    /// reselecting the first visible round type, so the previous selection is replaced even if it
    /// is still visible.
    /// </summary>
    private void AdjustPointObjectsForVisibleRoundTypes()
    {
        if (IsPracticeRoundVisible)
        {
            // Only the rules list is checked here. A round type that has a rule but no position
            // points is therefore not refilled, although AddPointObjectsForRoundType checks each
            // list on its own.
            if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Practice).Any())
            {
                AddPointObjectsForRoundType(RoundType.Practice);
            }
        }

        if (!IsPracticeRoundVisible)
        {
            RemovePointObjectsForRoundType(RoundType.Practice);
        }

        if (IsSeedingRoundVisible)
        {
            if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Seeding).Any())
            {
                AddPointObjectsForRoundType(RoundType.Seeding);
            }
        }

        if (!IsSeedingRoundVisible)
        {
            RemovePointObjectsForRoundType(RoundType.Seeding);
        }

        if (IsQualifyingRoundVisible)
        {
            if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Qualifying).Any())
            {
                AddPointObjectsForRoundType(RoundType.Qualifying);
            }
        }

        if (!IsQualifyingRoundVisible)
        {
            RemovePointObjectsForRoundType(RoundType.Qualifying);
        }

        if (IsSuperPoleRoundVisible)
        {
            if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.SuperPole).Any())
            {
                AddPointObjectsForRoundType(RoundType.SuperPole);
            }
        }

        if (!IsSuperPoleRoundVisible)
        {
            RemovePointObjectsForRoundType(RoundType.SuperPole);
        }

        if (IsLastChanceQualifierRoundVisible)
        {
            if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.LastChanceQualifier).Any())
            {
                AddPointObjectsForRoundType(RoundType.LastChanceQualifier);
            }
        }

        if (!IsLastChanceQualifierRoundVisible)
        {
            RemovePointObjectsForRoundType(RoundType.LastChanceQualifier);
        }

        if (IsMainRoundVisible)
        {
            if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Main).Any())
            {
                AddPointObjectsForRoundType(RoundType.Main);
            }
        }

        if (!IsMainRoundVisible)
        {
            RemovePointObjectsForRoundType(RoundType.Main);
        }

        // Runs after all adds and removes so the selection reflects the final set of visible round
        // types.
        SelectPointsFirstRoundTypeVisible();
    }

    /// <summary>
    /// Adds defaults for one round type, taken from the default rule set for the edition and main
    /// seeding type rather than from _selectedPointsRuleSet. Each list is filled only when it holds
    /// nothing for this round type, so repeated calls add no duplicates. If either list is null,
    /// nothing is added.
    /// </summary>
    private void AddPointObjectsForRoundType(RoundType roundType)
    {
        if (_eventRoundTypePointRules == null)
        {
            return;
        }

        if (_eventRoundTypePositionPoints == null)
        {
            return;
        }
        
        if (_eventRoundTypePointRules.Where(x => x.RoundType == roundType).FirstOrDefault() == null)
        {
            _eventRoundTypePointRules.Add(GetEventRoundTypePointRuleForRoundType(roundType));
        }

        if (_eventRoundTypePositionPoints.Where(x => x.RoundType == roundType).ToList().Count == 0)
        {
            _eventRoundTypePositionPoints.AddRange(GetEventRoundTypePositionPointsForRoundType(roundType));
        }
    }

    /// <summary>
    /// Generates the whole default rule set and keeps only the rule for roundType. First throws if
    /// the generated set has no rule for that round type.
    /// </summary>
    private EventRoundTypePointRule GetEventRoundTypePointRuleForRoundType(RoundType roundType)
    {
        PointsRuleSet pointsRuleSet = PointsHelper.GetPointsRuleSetDefault(ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);

        return PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(_editableEvent.LID, pointsRuleSet).Item1.Where(x => x.RoundType == roundType).First();
    }
    
    /// <summary>
    /// Generates the full default set again and returns all of its position points for roundType,
    /// which may be an empty list.
    /// </summary>
    private List<EventRoundTypePositionPoint> GetEventRoundTypePositionPointsForRoundType(RoundType roundType)
    {
        PointsRuleSet pointsRuleSet = PointsHelper.GetPointsRuleSetDefault(ScoringEngineGlobal.SoftwareEdition, EditableEventMainSeedingType);

        return PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(_editableEvent.LID, pointsRuleSet).Item2.Where(x => x.RoundType == roundType).ToList();
    }

    /// <summary>
    /// Does nothing when either list is null. Otherwise it removes the round type's rule and all of
    /// its position points.
    /// </summary>
    private void RemovePointObjectsForRoundType(RoundType roundType)
    {
        if (_eventRoundTypePointRules == null)
        {
            return;
        }

        if (_eventRoundTypePositionPoints == null)
        {
            return;
        }
        
        // Only the first matching rule is removed, so a second rule for the same round type would
        // stay.
        EventRoundTypePointRule? eventRoundTypePointRule = _eventRoundTypePointRules.Where(x => x.RoundType == roundType).FirstOrDefault();
        if (eventRoundTypePointRule != null)
        {
            _eventRoundTypePointRules.Remove(eventRoundTypePointRule);
        }

        // The list is replaced by a new filtered list rather than edited in place, so any other
        // holder of the old list still sees the removed entries.
        _eventRoundTypePositionPoints = _eventRoundTypePositionPoints.Where(x => x.RoundType != roundType).ToList();
    }
    
    /// <summary>
    /// Replaces both lists with objects generated from _selectedPointsRuleSet, discarding any edits
    /// made to them. The first visible round type must be selected before filtering, because the
    /// filter is given SelectedRoundType.
    /// </summary>
    private void GenerateRuleSet()
    {
        (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) eventPointObjects = PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(_editableEvent.LID, _selectedPointsRuleSet);

        _eventRoundTypePointRules = eventPointObjects.Item1;
        _eventRoundTypePositionPoints = eventPointObjects.Item2;

        SelectPointsFirstRoundTypeVisible();
        
        FilterPointRulesAndPositionPointsByRoundType(SelectedRoundType);
    }

    /// <summary>
    /// Picks a round type in the priority order Qualifying, Practice, Seeding, SuperPole,
    /// LastChanceQualifier, Main. For example, with Practice and Main visible but Qualifying
    /// hidden, Practice is chosen.
    /// </summary>
    private void SelectPointsFirstRoundTypeVisible()
    {
        // Cleared first so SelectedRoundType stays null when no round type is visible.
        SelectedRoundType = null;
        
        if (IsQualifyingRoundVisible)
        {
            SelectedRoundType = RoundType.Qualifying;
            return;
        }
        
        if (IsPracticeRoundVisible)
        {
            SelectedRoundType = RoundType.Practice;
            return;
        }        
        
        if (IsSeedingRoundVisible)
        {
            SelectedRoundType = RoundType.Seeding;
            return;
        }
                
        if (IsSuperPoleRoundVisible)
        {
            SelectedRoundType = RoundType.SuperPole;
            return;
        }                
            
        if (IsLastChanceQualifierRoundVisible)
        {
            SelectedRoundType = RoundType.LastChanceQualifier;
            return;
        }                
                
        if (IsMainRoundVisible)
        {
            SelectedRoundType = RoundType.Main;
            return;
        }
    }
}
