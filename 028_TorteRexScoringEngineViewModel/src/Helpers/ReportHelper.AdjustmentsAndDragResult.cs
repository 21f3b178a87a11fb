/*
 * Builds the ReportData objects for two report layouts: an adjustments list for an event,
 * optionally narrowed to one race, and a one-race drag result receipt. Both methods read records
 * through ScoringEngineGlobal.DataManager and flatten them into row objects. They then fill
 * ReportData with an rdlc file name, a named data source list and string parameters that the
 * layout binds to. Every parameter value is a string, so flags pass through ToString as "True" or
 * "False". The drag receipt also uses BracketHelper to find the races each lane goes to next.
 */
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.SharedResources.Objects;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {       
        //Adjustments
        public static ReportData GetAdjustmentsReportData(long eventLID, long? roundLID, long? raceLID, bool isShowingDQ, bool isShowingDNS, bool isShowingDNF, bool isShowingFalseStart, bool isDriverCountryFlagsAndAbbreviations)
        {
            var reportData = new ReportData();
            // The event is needed twice: for the permanent car number flag and for the shared
            // parameters filled at the end.
            var eventInfo = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
           
            var adjustmentsListSource = new List<AdjustmentsList>();
            // Time and status adjustments are merged into one list before sorting, so rows of both
            // kinds for one driver end up next to each other. Only raceLID narrows the rows;
            // roundLID is used just for the filter label.
            adjustmentsListSource.AddRange(GetTimeAdjustmentListItemsForAdjustmentReport(eventLID, raceLID));
            adjustmentsListSource.AddRange(GetStatusAdjustmentListItemsForAdjustmentReport(eventLID, raceLID));
            // Sorts by SortPermanentNumber first and then by DriverName, so two rows that share a
            // sort number appear alphabetically by driver.
            adjustmentsListSource = adjustmentsListSource.OrderBy(x => x.SortPermanentNumber).ThenBy(x => x.DriverName).ToList();

            // Each of the four flags removes rows by the code shown in the adjustment column.
            // Except keeps the order of the sorted list, so no re-sort is needed afterwards.
            if (isShowingDQ == false)
            {
                adjustmentsListSource = adjustmentsListSource.Except(adjustmentsListSource.Where(x => x.AdjustmentFieldDisplay == "DQ")).ToList();
            }

            if (isShowingDNS == false)
            {
                adjustmentsListSource = adjustmentsListSource.Except(adjustmentsListSource.Where(x => x.AdjustmentFieldDisplay == "DNS")).ToList();
            }

            if (isShowingDNF == false)
            {
                adjustmentsListSource = adjustmentsListSource.Except(adjustmentsListSource.Where(x => x.AdjustmentFieldDisplay == "DNF")).ToList();
            }
                
            if (isShowingFalseStart == false)
            {
                adjustmentsListSource = adjustmentsListSource.Except(adjustmentsListSource.Where(x => x.AdjustmentFieldDisplay == "FS")).ToList();
            }
                

            // This label stays in place unless both roundLID and raceLID are given. A raceLID with
            // no roundLID still narrows the rows above, but the label still reads Entire Event.
            string filterType = "Entire Event";
            if (roundLID != null && raceLID != null)//there could be no validation done in this code - it is assumed new ChangeFilter() was done first and proper roundLID and raceLID were chosen
            {
                var roundInfo = ScoringEngineGlobal.DataManager.GetRound(roundLID.Value);
                var raceInfo = ScoringEngineGlobal.DataManager.GetRace(raceLID.Value);
                // The label is the round display followed by the race order number, for example
                // the round text then "Race 3".
                filterType = $"{DisplayHelper.RoundLetterTypeOrderNumberDisplay(roundInfo)} Race {raceInfo.OrderNumber}";
            }
            


            reportData.ReportFileName = $"AdjustmentsReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            // The dictionary key must match the dataset name the rdlc layout expects, or the
            // report gets no rows.
            reportData.ReportDataSources.Add("AdjustmentsListDataSet", adjustmentsListSource);
            reportData.SubreportDataSources = new Dictionary<string, object>();

            reportData.Parameters = new Dictionary<string, string>();
            reportData.Parameters.Add("FilterType", filterType);
            // Passed as "True"/"False" so the layout can show or hide the permanent number column.
            reportData.Parameters.Add("IsPermanentCarNumberVisible", eventInfo.IsUsingPermanentCarNumbers.ToString());


            // Adds the parameters every report shares, taken from the event, after the
            // report-specific ones.
            PopulateGlobalParameters(reportData, eventInfo);

            return reportData;
        }

        /// <summary>
        /// Produces a single row in which lane OrderNumber 1 fills the Left fields and lane 2 fills
        /// the Right fields. Column visibility and the next race column are decided from what that
        /// row ends up holding.
        /// </summary>
        public static ReportData GetDragRaceResultReportData(long raceLID, DragRaceResultFirstRowDisplayType dragRaceResultFirstRowDisplayType)
        {
            var reportDataSource = new ReportData();

            var raceInfo = ScoringEngineGlobal.DataManager.GetRace(raceLID);
            var raceClassInfo = ScoringEngineGlobal.DataManager.GetRaceClass(raceInfo.RaceClassLID);
            var roundInfo = ScoringEngineGlobal.DataManager.GetRound(raceInfo.RoundLID);
            var eventInfo = ScoringEngineGlobal.DataManager.GetEvent(roundInfo.EventLID);
            var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(roundInfo.EventLID, raceClassInfo.LID);
            // Works out two bracket positions for this race from the class's bracket type and its
            // number of initial races. The next lines resolve each position to an active race, and
            // either result may be null.
            var (originalBracketRoundType, originalBracketRoundOrderNumber, originalBracketRaceOrderNumber, nextBracketRoundType, nextBracketRoundOrderNumber, nextBracketRaceOrderNumber) = BracketHelper.GetBracketBumpUpInfoForCurrentRace(eventRaceClassSetting.BracketType, eventRaceClassSetting.BracketNumberOfInitialRaces, raceInfo);
            var originalRaceInfo = BracketHelper.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(roundInfo.LID, eventRaceClassSetting.RaceClassLID, originalBracketRoundType, originalBracketRoundOrderNumber, originalBracketRaceOrderNumber);
            var nextRaceInfo = BracketHelper.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(roundInfo.LID, eventRaceClassSetting.RaceClassLID, nextBracketRoundType, nextBracketRoundOrderNumber, nextBracketRaceOrderNumber);

            var dragRaceResultListSource = new List<DragRaceResultList>();
            // One row object is shared by both lanes; a lane with no entry leaves its fields
            // unset.
            var dragRaceResultList = new DragRaceResultList();
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(raceInfo.LID);
            // Registrations, drivers and speed traps are each loaded in one call by LID list and
            // then matched in memory per lane.
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
            var raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            // Order number 1 is the left lane; FirstOrDefault returns null if that lane has no
            // entry, and then the whole block is skipped.
            var raceEntryLeft = raceEntries.Where(x => x.OrderNumber == 1).FirstOrDefault();
            if (raceEntryLeft != null)
            {
                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntryLeft.EventRegistrationLID).FirstOrDefault();
                var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                // Only speed trap readings marked valid count. If there is none, LeftSpeedTrap
                // stays null, and the visibility check below treats that as blank.
                var raceSpeedTrap = raceSpeedTraps.Where(x => x.RaceEntryLID == raceEntryLeft.LID && x.IsValid).FirstOrDefault();

                var driverName = DisplayHelper.DriverNameDisplay(driver);

                var carNumber = DisplayHelper.WithVehicleTypePrefix(raceEntryLeft.CarNumber.ToString());
                // With permanent numbers on, the registration's permanent number replaces the race
                // car number, and a blank permanent number goes through the NA display helper.
                if (eventInfo.IsUsingPermanentCarNumbers)
                {
                    carNumber = DisplayHelper.WithVehicleTypePrefix(DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber));
                }

                dragRaceResultList.LeftFirstRowDisplay = (dragRaceResultFirstRowDisplayType == DragRaceResultFirstRowDisplayType.Name ? driverName : carNumber);
                
                dragRaceResultList.LeftDriverLID = eventRegistration.DriverLID;                
                // Times are formatted to three decimals with "" as the second argument. The
                // visibility checks below treat an empty result as a missing value.
                dragRaceResultList.LeftDialInTime = raceEntryLeft.DialInTime.ToSecondsString(3, "");
                dragRaceResultList.LeftReactionTime = raceEntryLeft.ReactionTime.ToSecondsString(3, "");
                dragRaceResultList.LeftSixtyFootTime = raceEntryLeft.SixtyFootTime.ToSecondsString(3, "");
                dragRaceResultList.LeftMidElapsedTime = raceEntryLeft.MidElapsedTime.ToSecondsString(3, "");
                if (raceSpeedTrap != null)
                {
                    dragRaceResultList.LeftSpeedTrap = SpeedHelper.DisplayMeasurementUnitsPerHour(raceSpeedTrap.SpeedTrapKPH, ScoringEngineGlobal.MeasurementUnitType);
                }
                dragRaceResultList.LeftElapsedTime = raceEntryLeft.FinalElapsedTime.ToSecondsString(3, "");
                // Only FinalPositionOverall 1 counts as WINNER; every other value, including an
                // unset one, yields LOSER.
                dragRaceResultList.LeftLaneStatus = raceEntryLeft.FinalPositionOverall == 1 ? "WINNER" : "LOSER";
                // A winner is shown the next race's order number and any other result the original
                // race's. If that race was not found, the text is null.
                dragRaceResultList.LeftNextRace = raceEntryLeft.FinalPositionOverall == 1 ? (nextRaceInfo?.OrderNumber.ToString()) : (originalRaceInfo?.OrderNumber.ToString()); //1st = winner, else loser
            }

            // Mirrors the left lane block for order number 2, writing the Right fields.
            var raceEntryRight = raceEntries.Where(x => x.OrderNumber == 2).FirstOrDefault();
            if (raceEntryRight != null)
            {
                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntryRight.EventRegistrationLID).FirstOrDefault();
                var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                var raceSpeedTrap = raceSpeedTraps.Where(x => x.RaceEntryLID == raceEntryRight.LID && x.IsValid).FirstOrDefault();

                var driverName = DisplayHelper.DriverNameDisplay(driver);

                var carNumber = DisplayHelper.WithVehicleTypePrefix(raceEntryRight.CarNumber.ToString());
                if (eventInfo.IsUsingPermanentCarNumbers)
                {
                    carNumber = DisplayHelper.WithVehicleTypePrefix(DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber));
                }

                dragRaceResultList.RightFirstRowDisplay = (dragRaceResultFirstRowDisplayType == DragRaceResultFirstRowDisplayType.Name ? driverName : carNumber);
                
                dragRaceResultList.RightDriverLID = eventRegistration.DriverLID;
                dragRaceResultList.RightDialInTime = raceEntryRight.DialInTime.ToSecondsString(3, "");
                dragRaceResultList.RightReactionTime = raceEntryRight.ReactionTime.ToSecondsString(3, "");
                dragRaceResultList.RightSixtyFootTime = raceEntryRight.SixtyFootTime.ToSecondsString(3, "");
                dragRaceResultList.RightMidElapsedTime = raceEntryRight.MidElapsedTime.ToSecondsString(3, "");
                if (raceSpeedTrap != null)
                {
                    dragRaceResultList.RightSpeedTrap = SpeedHelper.DisplayMeasurementUnitsPerHour(raceSpeedTrap.SpeedTrapKPH, ScoringEngineGlobal.MeasurementUnitType);
                }
                dragRaceResultList.RightElapsedTime = raceEntryRight.FinalElapsedTime.ToSecondsString(3, "");
                dragRaceResultList.RightLaneStatus = raceEntryRight.FinalPositionOverall == 1 ? "WINNER" : "LOSER";
                dragRaceResultList.RightNextRace = raceEntryRight.FinalPositionOverall == 1 ? (nextRaceInfo?.OrderNumber.ToString()) : (originalRaceInfo?.OrderNumber.ToString()); //1st = winner, else loser
            }

            dragRaceResultListSource.Add(dragRaceResultList);


            // A column is shown when either lane has a value. For example, a blank left dial-in
            // and a right dial-in of "4.512" give True. Despite the Left prefix, these flags cover
            // both lanes.
            var isLeftDialInVisible = (string.IsNullOrWhiteSpace(dragRaceResultListSource[0].LeftDialInTime) && string.IsNullOrWhiteSpace(dragRaceResultListSource[0].RightDialInTime)) == false;
            var isLeftSixtyFootTimeVisible = (string.IsNullOrWhiteSpace(dragRaceResultListSource[0].LeftSixtyFootTime) && string.IsNullOrWhiteSpace(dragRaceResultListSource[0].RightSixtyFootTime)) == false;
            var isLeftMidETVisible = (string.IsNullOrWhiteSpace(dragRaceResultListSource[0].LeftMidElapsedTime) && string.IsNullOrWhiteSpace(dragRaceResultListSource[0].RightMidElapsedTime)) == false;
            var isLeftSpeedTrapVisible = (string.IsNullOrWhiteSpace(dragRaceResultListSource[0].LeftSpeedTrap) && string.IsNullOrWhiteSpace(dragRaceResultListSource[0].RightSpeedTrap)) == false;

            // The next race column depends only on whether the winner's next race exists, even
            // though non-winners read originalRaceInfo.
            var isNextRaceVisible = nextRaceInfo != null;
            
            // Stays empty if the enum holds a value other than Name or Number.
            var firstRowDisplayType = string.Empty;
            if (dragRaceResultFirstRowDisplayType == DragRaceResultFirstRowDisplayType.Name)
            {
                firstRowDisplayType = $"{DisplayHelper.DriverDisplay(true)} Name";
            }
            if (dragRaceResultFirstRowDisplayType == DragRaceResultFirstRowDisplayType.Number)
            {
                firstRowDisplayType = $"{DisplayHelper.VehicleTypeDisplay(true)} Number";
            }

            reportDataSource.ReportFileName = $"DragRaceResultReceipt.rdlc";
            reportDataSource.IsLandscape = false;
            reportDataSource.ReportDataSources = new Dictionary<string, object>();
            reportDataSource.ReportDataSources.Add("DragRaceResultListDataSet", dragRaceResultListSource);
            reportDataSource.SubreportDataSources = new Dictionary<string, object>();
            reportDataSource.Parameters = new Dictionary<string, string>();
            // Combines the round display, "R" plus the race order number and the race class
            // display into one heading string.
            reportDataSource.Parameters.Add("RoundRaceInformation", $"{DisplayHelper.RoundLetterTypeOrderNumberDisplay(roundInfo)} R{raceInfo.OrderNumber} {DisplayHelper.RaceClassDisplay(roundInfo, raceClassInfo, raceInfo)}");
            // EndMicrosecondsUTC must be set, because .Value on a null throws, so the race has to
            // have ended before this receipt is built.
            reportDataSource.Parameters.Add("EndPCDateTime", DisplayHelper.DateTimeDisplay(TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(raceInfo.EndMicrosecondsUTC.Value))); //no shortdate
            reportDataSource.Parameters.Add("AccountLogo", ScoringEngineGlobal.Account.Logo == null ? " " : Convert.ToBase64String(ScoringEngineGlobal.Account.Logo)); // Spaces only for null - empty string causes report error where Parameter value cannot be null
            // The speed unit label is upper-cased for the column header.
            reportDataSource.Parameters.Add("MeasurementUnitTypeSpeedDisplay", DisplayHelper.MeasurementUnitTypeSpeedDisplay().ToUpper());
            reportDataSource.Parameters.Add("IsDialInVisible", isLeftDialInVisible.ToString());
            reportDataSource.Parameters.Add("IsSixtyFootTimeVisible", isLeftSixtyFootTimeVisible.ToString());
            reportDataSource.Parameters.Add("IsMidETVisible", isLeftMidETVisible.ToString());
            reportDataSource.Parameters.Add("IsSpeedTrapVisible", isLeftSpeedTrapVisible.ToString());
            reportDataSource.Parameters.Add("FirstRowDisplayTypeDisplay", firstRowDisplayType);
            reportDataSource.Parameters.Add("IsNextRaceVisible", isNextRaceVisible.ToString());
            
            // The export name has the form Round2-Race5-<race info>-<name>, for example, with each
            // free text part made valid for a file name. The race class name is used when the race
            // has no name.
            reportDataSource.ExportFileName = $"Round{roundInfo.OrderNumber}-Race{raceInfo.OrderNumber}-{FileHelper.MakeStringValidForFileName(DisplayHelper.RaceInformationDisplay(raceInfo))}-{FileHelper.MakeStringValidForFileName(raceInfo.Name ?? raceClassInfo.Name)}";

            return reportDataSource;
        }
    }
}
