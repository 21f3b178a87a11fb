/*
 * Answers online-registration requests from connected devices for the selected event. One handler
 * builds a snapshot of a driver's registered classes, contingency programs, manufacturers and
 * transponders; the other writes a device's edits back to registrations, car information,
 * contingency enrollments and transponder assignments, then reports success or the error text.
 * Both read their data through ScoringEngineGlobal.DataManager and reply through the service
 * module. Both return without sending any reply when the service is not hosting connections, no
 * event is selected, the event has no online registration ID, or the driver cannot be found. The
 * caller must pass a ServerRequestEventArgs of the matching request type, because the argument is
 * cast directly.
 */
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DriverRaceClassTransponder = TorteRex.ScoringEngine.Model.DriverRaceClassTransponder;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        private const int PRACTICE_LAP_TRANSMIT_LIMIT = 30;
        private const int RACE_LAP_TRANSMIT_LIMIT = 10;

        /// <summary>
        /// Builds the registration snapshot for one driver and sends it to the requesting
        /// connection. Every early return below ends the request without any reply.
        /// </summary>
        public static void SendDriverOnlineRegistrationResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            if (ScoringEngineGlobal.SelectedEvent == null)
                return;

            if (ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID == null)
                return;

            // A direct cast, so an argument of another type throws InvalidCastException instead of
            // returning quietly.
            var ea = (ServerRequestEventArgs<DriverOnlineRegistrationRequest>)e;
            var request = ea.Request;

            var driver = ScoringEngineGlobal.DataManager.GetDriver(request.DriverLID);
            if (driver == null)
                return;

            //Contingency Programs
            var driverOnlineRegistrationContingencyPrograms = new List<DriverOnlineRegistrationContingencyProgram>();
            // The cast to long cannot fail here because the null check above already returned when
            // the ID was missing.
            foreach (var eventContingencyProgram in ScoringEngineGlobal.DataManager.GetEventContingencyProgramsByOnlineRegistrationEventID((long)ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID))
            {
                var driverOnlineRegistrationContingencyProgram = new DriverOnlineRegistrationContingencyProgram()
                {
                    ID = eventContingencyProgram.ID,
                    Title = eventContingencyProgram.Title,
                    Description = eventContingencyProgram.Description,
                    AdditionalInfoURL = eventContingencyProgram.AdditionalInfoURL,
                    PayoutPositions = eventContingencyProgram.PayoutPositions
                };
                driverOnlineRegistrationContingencyPrograms.Add(driverOnlineRegistrationContingencyProgram);
            }

            //Global Manufacturers
            var driverOnlineRegistrationGlobalManufacturers = new List<DriverOnlineRegistrationGlobalManufacturer>();
            // Manufacturers are limited to active ones for the current software edition, and the
            // device receives them ordered by name.
            foreach (var globalManufacturer in ScoringEngineGlobal.DataManager.GetGlobalManufacturersActiveBySoftwareEditionOrderByName(ScoringEngineGlobal.SoftwareEdition))
            {
                var driverOnlineRegistrationGlobalManufacturer = new DriverOnlineRegistrationGlobalManufacturer()
                {
                    ID = globalManufacturer.ID,
                    Name = globalManufacturer.Name
                };
                driverOnlineRegistrationGlobalManufacturers.Add(driverOnlineRegistrationGlobalManufacturer);
            }

            //Classes
            var driverOnlineRegistrationRaceClasses = new List<DriverOnlineRegistrationRaceClass>();
            // These lookups run once before the loop, so matching them to each registration below
            // happens in memory rather than with one query per class.
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLID(driver.LID);
            var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);
            var eventDriverRaceClassContingencyPrograms = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassContingencyProgramsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent.LID, driver.LID);
            var eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDType(ScoringEngineGlobal.SelectedEvent.LID, driver.LID, TransponderType.TorteRex);
            var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDType(driver.LID, TransponderType.TorteRex);
            foreach (var eventRegistration in ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent.LID, driver.LID))
            {
                // Only classes the driver is pre-registered or registered in are sent; other
                // registration rows are skipped.
                if (!eventRegistration.IsPreRegistered && !eventRegistration.IsRegistered)
                    continue;
                var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                if (raceClass == null)
                    continue;
                // A class is left out when the driver has no car information for it, so every
                // class sent has car data that the update handler can later find.
                if (driverRaceClassCarInformations.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault() == null)
                    continue;
                // Collects the contingency program IDs the driver is enrolled in for this class;
                // an empty array means no enrollments.
                var eventContingencyProgramIDs = eventDriverRaceClassContingencyPrograms.Where(x => x.RaceClassLID == raceClass.LID).ToList().Select(x => x.EventContingencyProgramID).ToArray();
                var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();
                // A class that has no setting in this event is skipped, because its order number
                // comes from that setting.
                if (eventRaceClassSetting == null)
                    continue;
                // A rental that is in use for this class takes precedence over the driver's own
                // transponder.
                var eventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.RaceClassLID == raceClass.LID && x.Type == TransponderType.TorteRex && x.InUse).FirstOrDefault();
                DriverRaceClassTransponder driverRaceClassTransponderPrimary = null;
                // The driver's primary owned transponder is looked up only when no rental is in
                // use. For example, with a rental in use the transponder number comes from the
                // rental and CarID is null; without one, both come from the primary transponder,
                // or are null if there is none.
                if (eventDriverRaceClassTransponderRental == null)
                    driverRaceClassTransponderPrimary = driverRaceClassTransponders.Where(x => x.RaceClassLID == raceClass.LID && x.Type == TransponderType.TorteRex && x.IsPrimary).FirstOrDefault();

                //Race class properties
                var driverOnlineRegistrationRaceClass = new DriverOnlineRegistrationRaceClass()
                {
                    EventRaceClassSettingOrderNumber = eventRaceClassSetting.OrderNumber,
                    RaceClassLID = raceClass.LID,
                    RaceClassColor = raceClass.Color,
                    RaceClassName = raceClass.Name,
                    IsAlternate = eventRegistration.IsAlternate,
                    IsRegistered = eventRegistration.IsRegistered,
                    IsLate = eventRegistration.IsLate,
                    IsPaid = eventRegistration.IsPaid,
                    RegistrationNumber = eventRegistration.RegistrationNumber,
                    FrameNumber = eventRegistration.FrameNumber,
                    AdditionalInfo = eventRegistration.AdditionalInfo,
                    PermanentNumber = eventRegistration.PermanentNumber,
                    GlobalManufacturerID = eventRegistration.GlobalManufacturerID,
                    ContingencyEnrollments = eventContingencyProgramIDs,
                    TransponderRentalColor = DisplayHelper.TransponderRentalColorDisplay(eventDriverRaceClassTransponderRental?.Color),
                    TransponderRentalNumber = eventDriverRaceClassTransponderRental?.Number,
                    TransponderNumber = eventDriverRaceClassTransponderRental != null ? eventDriverRaceClassTransponderRental.TransponderNumber : driverRaceClassTransponderPrimary?.TransponderNumber,
                    CarID = driverRaceClassTransponderPrimary?.CarID
                };
                driverOnlineRegistrationRaceClasses.Add(driverOnlineRegistrationRaceClass);
            }

            // The reply is always marked OK here; every failure case above returns without sending
            // a reply.
            var response = new DriverOnlineRegistrationResponse()
            {
                IsOK = true,
                Error = string.Empty,
                OnlineRegistrationEventLID = (long)ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID,
                ContingencyPrograms = driverOnlineRegistrationContingencyPrograms,
                GlobalManufacturers = driverOnlineRegistrationGlobalManufacturers,
                Classes = driverOnlineRegistrationRaceClasses
            };

            // When no service module is present, the null-conditional call skips the send and the
            // built reply is dropped.
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverOnlineRegistrationResponse(ea.DeviceConnection, response);
        }

        /// <summary>
        /// Applies a device's edited class list to the driver's registrations and transponders,
        /// then replies with OK or the error text.
        /// </summary>
        public static void SendDriverOnlineRegistrationUpdateResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            if (ScoringEngineGlobal.SelectedEvent == null)
                return;

            if (ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID == null)
                return;

            var ea = (ServerRequestEventArgs<DriverOnlineRegistrationUpdateRequest>)e;
            var request = ea.Request;

            var driver = ScoringEngineGlobal.DataManager.GetDriver(request.DriverLID);
            if (driver == null)
                return;

            // A request for an online registration ID other than the selected event's is ignored,
            // and no reply is sent.
            if (ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID != request.OnlineRegistrationEventLID)
                return;

            var isOK = false;
            var error = string.Empty;
            
            // Any exception thrown inside turns into an error reply. Each update call runs as soon
            // as it is reached, so changes already written for earlier classes, or earlier steps
            // of the failing class, stay in place.
            try
            {
                // These lists are loaded once and reused for every class in the request. Records
                // created later are added to the lists so later steps can see them.
                var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent.LID, driver.LID);
                var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLID(driver.LID);
                var eventDriverRaceClassContingencyPrograms = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassContingencyProgramsByEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent.LID, driver.LID);
                var eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDType(ScoringEngineGlobal.SelectedEvent.LID, driver.LID, TransponderType.TorteRex);
                var transponderRentals = ScoringEngineGlobal.DataManager.GetTransponderRentalsByType(TransponderType.TorteRex);
                var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDType(driver.LID, TransponderType.TorteRex);

                foreach (var driverOnlineRegistrationRaceClass in request.Classes)
                {
                    // Alternate entries are not updated; only each class's non-alternate
                    // registration is matched and changed.
                    if (driverOnlineRegistrationRaceClass.IsAlternate)
                        continue;

                    //Update event driver race class registration

                    var eventRegistration = eventRegistrations.Where(x => x.RaceClassLID == driverOnlineRegistrationRaceClass.RaceClassLID && !x.IsAlternate).FirstOrDefault();
                    // Throwing here sends an error reply that names the class, and stops
                    // processing of any remaining classes.
                    if (eventRegistration == null)
                        throw new Exception($"Registration for {driverOnlineRegistrationRaceClass.RaceClassName} was not found for the participant.");
                    eventRegistration.IsRegistered = driverOnlineRegistrationRaceClass.IsRegistered;
                    if (eventRegistration.IsRegistered)
                    {
                        // The local registered time is stamped only the first time the class
                        // becomes registered. Setting IsRegistered back to false leaves the
                        // earlier time in place.
                        if (eventRegistration.LocalRegisteredDateTime == null)
                            eventRegistration.LocalRegisteredDateTime = DateTime.Now;
                    }
                    eventRegistration.RegistrationNumber = driverOnlineRegistrationRaceClass.RegistrationNumber;
                    eventRegistration.FrameNumber = driverOnlineRegistrationRaceClass.FrameNumber;
                    eventRegistration.AdditionalInfo = driverOnlineRegistrationRaceClass.AdditionalInfo;
                    eventRegistration.PermanentNumber = driverOnlineRegistrationRaceClass.PermanentNumber;
                    eventRegistration.GlobalManufacturerID = driverOnlineRegistrationRaceClass.GlobalManufacturerID;

                    // The registration is saved before the car information is checked, so a
                    // missing car record below still leaves this update stored.
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);

                    //Update driver race class car information

                    var driverCarRaceClassInformation = driverRaceClassCarInformations.Where(x => x.RaceClassLID == driverOnlineRegistrationRaceClass.RaceClassLID).FirstOrDefault();
                    // Car information must already exist for the class; the handler never creates
                    // it.
                    if (driverCarRaceClassInformation == null)
                        throw new Exception($"Driver race class {driverOnlineRegistrationRaceClass.RaceClassName} vehicle information was not found for the participant.");
                    // Permanent number and manufacturer are written both to the registration and
                    // to the driver's car information, which keeps the two matching.
                    driverCarRaceClassInformation.PermanentNumber = driverOnlineRegistrationRaceClass.PermanentNumber;
                    driverCarRaceClassInformation.GlobalManufacturerID = driverOnlineRegistrationRaceClass.GlobalManufacturerID;

                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(driverCarRaceClassInformation);

                    //Update driver contingency program enrollment

                    var eventDriverRaceClassContingencyProgramsChecked = eventDriverRaceClassContingencyPrograms.Where(x => x.RaceClassLID == driverOnlineRegistrationRaceClass.RaceClassLID).ToList();
                    // Enrollment is replaced rather than merged: every existing enrollment for the
                    // class is deleted, then one is created for each ID in the request. An empty
                    // request list leaves the driver with no enrollments in that class.
                    ScoringEngineGlobal.DataManager.BulkDeleteEventDriverRaceClassContingencyPrograms(eventDriverRaceClassContingencyProgramsChecked);

                    foreach (var contingencyEnrollment in driverOnlineRegistrationRaceClass.ContingencyEnrollments)
                    {
                        // Each created enrollment is added to the in-memory list, so a later
                        // request entry for the same class would delete it again through the
                        // filter above.
                        var eventDriverRaceClassContingencyProgram = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassContingencyProgram(ScoringEngineGlobal.SelectedEvent.LID, driver.LID, driverOnlineRegistrationRaceClass.RaceClassLID, contingencyEnrollment);
                        eventDriverRaceClassContingencyPrograms.Add(eventDriverRaceClassContingencyProgram);
                    }

                    //Update driver transponder assignment

                    if (driverOnlineRegistrationRaceClass.TransponderNumber == null)
                        throw new Exception($"Participant transponder number for {driverOnlineRegistrationRaceClass.RaceClassName} not supplied.");

                    // Transponder assignment has three paths, chosen in this order: an existing
                    // event rental for the class, a number found in the rental pool, or a
                    // transponder the driver owns.
                    var eventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.RaceClassLID == driverOnlineRegistrationRaceClass.RaceClassLID).FirstOrDefault();
                    if (eventDriverRaceClassTransponderRental != null)
                    {
                        // When the class's first rental record is already in use, nothing changes,
                        // even if the request carries a different number.
                        if (!eventDriverRaceClassTransponderRental.InUse)
                        {
                            // Among rentals of the same color for this class, the one whose number
                            // matches is marked in use and every other one in use is cleared, so
                            // only the matching one stays in use.
                            var eventDriverRaceClassTransponderRentalsSameColor = eventDriverRaceClassTransponderRentals.Where(x => x.RaceClassLID == driverOnlineRegistrationRaceClass.RaceClassLID && x.Color == eventDriverRaceClassTransponderRental.Color).ToList();
                            foreach (var eventDriverRaceClassTransponderRentalColor in eventDriverRaceClassTransponderRentalsSameColor)
                            {
                                if (eventDriverRaceClassTransponderRentalColor.TransponderNumber == driverOnlineRegistrationRaceClass.TransponderNumber)
                                {
                                    eventDriverRaceClassTransponderRentalColor.InUse = true;

                                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalColor);
                                }
                                else
                                {
                                    if (eventDriverRaceClassTransponderRentalColor.InUse)
                                    {
                                        eventDriverRaceClassTransponderRentalColor.InUse = false;

                                        ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalColor);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no rental record for the class, the requested number is looked up
                        // in the rental pool of this transponder type.
                        var transponderRental = transponderRentals.Where(x => x.TransponderNumber == driverOnlineRegistrationRaceClass.TransponderNumber).FirstOrDefault();
                        if (transponderRental != null)
                        {
                            // Same-color rentals for the class are cleared before the new record
                            // is created, so the new rental is the only one in use for that color.
                            var eventDriverRaceClassTransponderRentalsColorChecked = eventDriverRaceClassTransponderRentals.Where(x => x.RaceClassLID == driverOnlineRegistrationRaceClass.RaceClassLID && x.Color == transponderRental.Color).ToList();
                            foreach (var eventDriverRaceClassTransponderRentalColor in eventDriverRaceClassTransponderRentalsColorChecked)
                            {
                                if (eventDriverRaceClassTransponderRentalColor.InUse)
                                {
                                    eventDriverRaceClassTransponderRentalColor.InUse = false;

                                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalColor);
                                }
                            }

                            // The new rental copies color, rental number and transponder number
                            // from the pool entry and is created already in use.
                            eventDriverRaceClassTransponderRental = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(ScoringEngineGlobal.SelectedEvent.LID, driver.LID, driverOnlineRegistrationRaceClass.RaceClassLID, TransponderType.TorteRex, transponderRental.Color, transponderRental.Number, transponderRental.TransponderNumber, true);
                            eventDriverRaceClassTransponderRentals.Add(eventDriverRaceClassTransponderRental);
                        }
                        else
                        {
                            // The number is neither an event rental nor a pool rental, so it is
                            // treated as the driver's own transponder for this class.
                            var driverRaceClassTransponderChecked = driverRaceClassTransponders.Where(x => x.RaceClassLID == driverOnlineRegistrationRaceClass.RaceClassLID && x.Type == TransponderType.TorteRex).ToList();
                            var primaryFound = false;
                            // Only the matching transponder is made primary and every other one is
                            // cleared. For example, with A primary and B owned, a request for B
                            // makes B primary and clears A; a request for C clears A and leads to
                            // C being created below.
                            foreach (var driverRaceClassTransponderTorteRex in driverRaceClassTransponderChecked)
                            {
                                if (driverRaceClassTransponderTorteRex.TransponderNumber == driverOnlineRegistrationRaceClass.TransponderNumber)
                                {
                                    primaryFound = true;

                                    if (!driverRaceClassTransponderTorteRex.IsPrimary)
                                    {
                                        driverRaceClassTransponderTorteRex.IsPrimary = true;

                                        // Records are saved only when their primary flag actually
                                        // changes, which avoids writing unchanged rows.
                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponderTorteRex);
                                    }
                                }
                                else
                                {
                                    if (driverRaceClassTransponderTorteRex.IsPrimary)
                                    {
                                        driverRaceClassTransponderTorteRex.IsPrimary = false;

                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponderTorteRex);
                                    }
                                }
                            }

                            if (!primaryFound)
                            {
                                // A new owned transponder is created as primary. The cast to long
                                // relies on the earlier null check of the number, and a missing
                                // CarID becomes 0.
                                var driverRaceClassTransponderTorteRex = ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, driverOnlineRegistrationRaceClass.RaceClassLID, TransponderType.TorteRex, true, (long)driverOnlineRegistrationRaceClass.TransponderNumber, driverOnlineRegistrationRaceClass.CarID.GetValueOrDefault());
                                driverRaceClassTransponders.Add(driverRaceClassTransponderTorteRex);
                            }
                        }
                    }
                }

                // Reached only when every class in the request went through without an exception.
                isOK = true;
                error = string.Empty;
            }
            catch (Exception ex)
            {
                isOK = false;
                // The full exception text, stack trace included, is what the device receives as
                // the error.
                error = ex.ToString();
            }

            var response = new DriverOnlineRegistrationUpdateResponse()
            {
                IsOK = isOK,
                Error = error
            };

            // The reply is sent for both success and failure, but not when ServiceModule is null.
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverOnlineRegistrationUpdateResponse(ea.DeviceConnection, response);
        }
    }
}
