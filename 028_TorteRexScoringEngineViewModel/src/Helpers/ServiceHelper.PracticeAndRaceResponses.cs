/*
 * Answers data requests from connected devices through the device center service: a practice
 * session report as a PDF, a driver's practice sessions within a time range, a round's races, one
 * race by order number, and the selected event's race classes. Each handler returns at once unless
 * IsServiceHostingConnections is true, then casts the incoming EventArgs to the matching
 * ServerRequestEventArgs<T>. It then reads model data through ScoringEngineGlobal.DataManager and
 * converts it into DeviceCenter method objects with the Convert helpers. The reply goes back on
 * the request's DeviceConnection; when ServiceModule is null the reply is skipped. Only the PDF
 * handler catches exceptions, and the other handlers let them reach their caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using Round = TorteRex.ScoringEngine.Model.Round;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        #region Service Methods
        /// <summary>
        /// Builds the practice session report for the requested session LID, renders it as a PDF
        /// using the primary printer's page size, and sends the bytes back to the requesting
        /// device.
        /// </summary>
        public static void SendPracticeSessionReportPDFResponse(EventArgs e)
        {
            // Any failure, including a wrong EventArgs type in the cast below, is logged to
            // ErrorLog.txt and ends the handler. In that case the device receives no response, not
            // even an error reply.
            try
            {
                if (!IsServiceHostingConnections())
                    return;

                ServerRequestEventArgs<PracticeSessionReportPDFRequest> serverRequestEventArgs = (ServerRequestEventArgs<PracticeSessionReportPDFRequest>)e;

                PracticeSessionReportPDFRequest practiceSessionReportPDFRequest = serverRequestEventArgs.Request;
                byte[]? reportPDF = null;

                // Dispatcher.Invoke runs the report generation synchronously on the application's
                // dispatcher thread. reportPDF is captured by the lambda and assigned there, so it
                // can be read right after Invoke returns.
                ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
                {
                    TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetPracticeSessionReportData(
                            practiceSessionReportPDFRequest.PracticeSessionLID,
                            ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);

                    reportPDF = RdlcReportingManager.GeneratePDFReport(
                        reportData,
                        ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize));
                }));

                // When no PDF bytes were produced, no response is sent at all.
                if (reportPDF == null)
                    return;

                ReportPDFResponse reportPDFResponse = new ReportPDFResponse
                {
                    ReportPDF = reportPDF
                };

                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendReportPDFResponse(
                    serverRequestEventArgs.DeviceConnection,
                    reportPDFResponse);
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("SendPracticeSessionReportPDFResponse Error", ex.ToString(),"ErrorLog.txt");
            }
        }

        /// <summary>
        /// Collects a driver's practice sessions within a UTC microsecond range in two passes. The
        /// first pass finds sessions recorded under the driver's LID. The second finds sessions
        /// recorded under any transponder registered to the driver, adding only those not already
        /// in the list.
        /// </summary>
        public static void SendPracticeSessionResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            ServerRequestEventArgs<PracticeSessionRequest> serverRequestEventArgs = (ServerRequestEventArgs<PracticeSessionRequest>)e;

            PracticeSessionRequest practiceSessionRequest = serverRequestEventArgs.Request;

            List<TorteRex.DeviceCenter.Objects.Methods.PracticeSession> practiceSessions = new List<TorteRex.DeviceCenter.Objects.Methods.PracticeSession>();

            // Race classes are loaded once and reused by every conversion in both passes.
            List<TorteRex.ScoringEngine.Model.RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();

            List<TorteRex.ScoringEngine.Model.PracticeSession> modelPracticeSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByDriverLIDStartMicrosecondsUTCRange(
                practiceSessionRequest.DriverLID,
                practiceSessionRequest.FromMicrosecondsUTC,
                practiceSessionRequest.ToMicrosecondsUTC);

            // Loads only the drivers referenced by the first-pass sessions; sessions without a
            // DriverLID add nothing to this list.
            List<TorteRex.ScoringEngine.Model.Driver> modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(
                modelPracticeSessions
                .Where(x => x.DriverLID.HasValue)
                .Select(x => x.DriverLID!.Value).ToList());

            practiceSessions.AddRange(ConvertModelPracticeSessionsToServicePracticeSessions(
                modelPracticeSessions,
                modelDrivers,
                modelRaceClasses));

            // The driver's transponder numbers come from their race class transponder records, so
            // a driver with several classes can contribute several numbers.
            List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLID(practiceSessionRequest.DriverLID);

            // Each number is cast to long? so the list matches the type the data manager lookup
            // accepts.
            modelPracticeSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByTransponderNumberMicrosecondsUTCRange(
                driverRaceClassTransponders
                .Select(x => (long?)x.TransponderNumber).ToList(),
                practiceSessionRequest.FromMicrosecondsUTC,
                practiceSessionRequest.ToMicrosecondsUTC);

            // Drivers are reloaded for the second set, because sessions found by transponder may
            // carry a different DriverLID or none.
            modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(
                modelPracticeSessions
                .Where(x => x.DriverLID.HasValue)
                .Select(x => x.DriverLID!.Value).ToList());

            foreach (TorteRex.ScoringEngine.Model.PracticeSession modelPracticeSession in modelPracticeSessions)
            {
                // Skips any session whose LID is already in the list. This covers first-pass
                // sessions and those added earlier in this loop. For example, session LID 7 found
                // both by driver and by transponder is kept once, as converted in the first pass.
                // The check scans the whole list for each session.
                if (!practiceSessions.Where(x => x.LID == modelPracticeSession.LID).Any())
                {
                    practiceSessions.AddRange(ConvertModelPracticeSessionsToServicePracticeSessions(
                        new List<TorteRex.ScoringEngine.Model.PracticeSession> { modelPracticeSession },
                        modelDrivers,
                        modelRaceClasses));
                }
            }

            // The filter drops only sessions that are complete and have zero laps. A session with
            // 0 laps that is not yet complete is kept, and any session with 1 or more laps is kept
            // regardless of completion.
            if (practiceSessionRequest.IsFilteringOutZeroLapSessions)
            {
                practiceSessions = practiceSessions.Where(x =>
                    x.NumberOfLaps > 0 ||
                    (x.NumberOfLaps == 0 && !x.IsComplete)).ToList();
            }

            PracticeSessionResponse practiceSessionResponse = new PracticeSessionResponse
            {
                IsOK = true,
                Error = string.Empty,
                PracticeSessions = practiceSessions
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendPracticeSessionResponse(
                serverRequestEventArgs.DeviceConnection,
                practiceSessionResponse);
        }

        /// <summary>
        /// Returns the active races of a round, either all of them or only those of one driver,
        /// each converted with its class, class setting, main setting and the event's timetable
        /// items.
        /// </summary>
        public static void SendRaceByRoundDriverResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            ServerRequestEventArgs<RaceByRoundDriverRequest> serverRequestEventArgs = (ServerRequestEventArgs<RaceByRoundDriverRequest>)e;

            RaceByRoundDriverRequest raceByRoundDriverRequest = serverRequestEventArgs.Request;

            // The round supplies the EventLID used to load the event-level settings below.
            Round round = ScoringEngineGlobal.DataManager.GetRound(raceByRoundDriverRequest.RoundLID);

            List<TorteRex.ScoringEngine.Model.Race> modelRaces = new List<TorteRex.ScoringEngine.Model.Race>();

            // A request without a DriverLID gets every active race of the round; otherwise only
            // that driver's races are returned. The response keeps the order in which the data
            // manager returns them.
            if (!raceByRoundDriverRequest.DriverLID.HasValue)
                modelRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(raceByRoundDriverRequest.RoundLID);
            else
                modelRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDDriverLIDByOrderNumber(raceByRoundDriverRequest.RoundLID, raceByRoundDriverRequest.DriverLID.Value);

            // Classes, settings, main settings and timetable items are each loaded once before the
            // loop, so every race is matched in memory rather than by a query per race.
            List<TorteRex.ScoringEngine.Model.RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            List<EventRaceClassSetting> modelEventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(round.EventLID);
            List<EventRaceClassMainSetting> modelEventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(round.EventLID);
            List<EventTimeTableDetailedItem> modelEventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventLID(round.EventLID);

            List<TorteRex.DeviceCenter.Objects.Methods.Race> races = new List<TorteRex.DeviceCenter.Objects.Methods.Race>();

            foreach (TorteRex.ScoringEngine.Model.Race modelRace in modelRaces)
            {
                // FirstOrDefault leaves the class null when no class matches, and the null is
                // passed on to the converter.
                TorteRex.ScoringEngine.Model.RaceClass? modelRaceClass = modelRaceClasses.Where(x => x.LID == modelRace.RaceClassLID).FirstOrDefault();
                // Takes the first event setting for the race's class; the event's settings were
                // requested by order number.
                EventRaceClassSetting? modelEventRaceClassSetting = modelEventRaceClassSettings.Where(x => x.RaceClassLID == modelRace.RaceClassLID).FirstOrDefault();
                // A main setting matches on both the letter and the ladder fraction, and must
                // belong to this race's class setting; the first match is taken. The class setting
                // is dereferenced without a check, so a race whose class has no setting for the
                // event throws here.
                EventRaceClassMainSetting? modelEventRaceClassMainSetting =
                    modelEventRaceClassMainSettings
                    .Where(x =>
                        x.Letter == modelRace.MainLetter &&
                        x.LadderFraction == modelRace.MainLadderFraction &&
                        x.EventRaceClassSettingLID == modelEventRaceClassSetting!.LID).FirstOrDefault();

                // The full timetable item list is passed for each race, and the converter picks
                // out what it needs.
                TorteRex.DeviceCenter.Objects.Methods.Race race = ConvertModelRaceToServiceRace(
                    modelRace,
                    round,
                    modelRaceClass,
                    modelEventRaceClassSetting,
                    modelEventRaceClassMainSetting,
                    modelEventTimeTableDetailedItems);

                races.Add(race);
            }

            // An empty race list still produces a response with IsOK set to true.
            RaceByRoundDriverResponse raceByRoundDriverResponse = new RaceByRoundDriverResponse
            {
                IsOK = true,
                Error = string.Empty,
                Races = races
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceByRoundDriverResponse(
                serverRequestEventArgs.DeviceConnection,
                raceByRoundDriverResponse);
        }

        /// <summary>
        /// Returns a single active race identified by its round and its order number within that
        /// round, converted in the same way as the races of a round.
        /// </summary>
        public static void SendRaceByRoundRaceOrderNumberResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            ServerRequestEventArgs<RaceByRoundRaceOrderNumberRequest> serverRequestEventArgs = (ServerRequestEventArgs<RaceByRoundRaceOrderNumberRequest>)e;

            RaceByRoundRaceOrderNumberRequest raceByRoundRaceOrderNumberRequest = serverRequestEventArgs.Request;

            // The round's EventLID selects the event settings and timetable items used for this
            // race.
            Round round = ScoringEngineGlobal.DataManager.GetRound(raceByRoundRaceOrderNumberRequest.RoundLID);

            TorteRex.ScoringEngine.Model.Race modelRace = ScoringEngineGlobal.DataManager.GetRaceActiveByRoundLIDRaceOrderNumber(
                raceByRoundRaceOrderNumberRequest.RoundLID,
                raceByRoundRaceOrderNumberRequest.RaceOrderNumber);

            List<TorteRex.ScoringEngine.Model.RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            List<EventRaceClassSetting> modelEventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(round.EventLID);
            List<EventRaceClassMainSetting> modelEventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(round.EventLID);
            List<EventTimeTableDetailedItem> modelEventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventLID(round.EventLID);

            // Class and class setting are looked up with FirstOrDefault, so either may reach the
            // converter as null.
            TorteRex.ScoringEngine.Model.RaceClass? modelRaceClass = modelRaceClasses.Where(x => x.LID == modelRace.RaceClassLID).FirstOrDefault();
            EventRaceClassSetting? modelEventRaceClassSetting = modelEventRaceClassSettings.Where(x => x.RaceClassLID == modelRace.RaceClassLID).FirstOrDefault();
            // Same matching as for a round's races: letter and ladder fraction, limited to this
            // race class's event setting, first match taken.
            EventRaceClassMainSetting? modelEventRaceClassMainSetting =
                modelEventRaceClassMainSettings
                .Where(x =>
                    x.Letter == modelRace.MainLetter &&
                    x.LadderFraction == modelRace.MainLadderFraction &&
                    x.EventRaceClassSettingLID == modelEventRaceClassSetting!.LID).FirstOrDefault();

            // The converter receives the race together with the round and the event timetable
            // items, as in the round-wide handler.
            TorteRex.DeviceCenter.Objects.Methods.Race race = ConvertModelRaceToServiceRace(
                modelRace,
                round,
                modelRaceClass,
                modelEventRaceClassSetting,
                modelEventRaceClassMainSetting,
                modelEventTimeTableDetailedItems);

            RaceByRoundRaceOrderNumberResponse raceByRoundRaceOrderNumberResponse = new RaceByRoundRaceOrderNumberResponse
            {
                IsOK = true,
                Error = string.Empty,
                Race = race
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceByRoundRaceOrderNumberResponse(
                serverRequestEventArgs.DeviceConnection,
                raceByRoundRaceOrderNumberResponse);
        }

        /// <summary>
        /// Replies with the race classes of the event currently selected in the scoring engine. The
        /// request is used only for its DeviceConnection, and none of its fields are read.
        /// </summary>
        public static void SendRaceClassesByEventResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            ServerRequestEventArgs<RaceClassesByEventRequest> serverRequestEventArgs = (ServerRequestEventArgs<RaceClassesByEventRequest>)e;

            // When no event is selected, the lookup is made with event LID 0.
            List<TorteRex.ScoringEngine.Model.RaceClass> modelRaceClasses =
                ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0);

            // The model classes are converted to service race classes in one call before the
            // response is built.
            List<TorteRex.DeviceCenter.Objects.Methods.RaceClass> raceClasses = ConvertModelRaceClassesToServiceRaceClasses(modelRaceClasses);

            RaceClassResponse raceClassByEventResponse = new RaceClassResponse
            {
                IsOK = true,
                Error = string.Empty,
                RaceClasses = raceClasses
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceClassResponse(
                serverRequestEventArgs.DeviceConnection,
                raceClassByEventResponse);
        }
        #endregion
    }
}
