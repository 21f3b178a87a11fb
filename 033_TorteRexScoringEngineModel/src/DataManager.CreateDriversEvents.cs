/*
 * Builds and stores new records for device-center settings, drivers with their profiles,
 * memberships, car details and transponders, and events with their contingency programs,
 * transponder rentals, FPV frequencies, number colors and round-type scoring rules. Every method
 * copies its arguments into a new entity and then takes one of two paths, chosen by the optional
 * transactionDbContext. When a context is passed, the entity is only added to it, so nothing
 * reaches the database until the caller saves that context. This lets several creations be
 * committed together. When no context is passed, the method opens its own context from
 * CreateScoringEngineDBContext, adds the entity, saves at once and disposes the context before
 * returning. No method checks its inputs or looks for existing rows, so ranges, duplicates and
 * links to other records are left to the caller and the database.
 */
using System;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Every field of the setting row is a required argument with no default, so a caller must
        /// supply all module switches, ports, names and intervals in one call. Values are stored
        /// exactly as passed: a port number of 0, a negative repeat interval or an empty port name
        /// is accepted here. The validation password is kept as the given string.
        /// </summary>
        public DeviceCenterSetting CreateDeviceCenterSetting(bool isAutoStart, bool isServiceModuleOn, long serviceModuleAllowedGuestConnections, long serviceModuleAllowedValidatedConnections, string serviceModuleValidationPassword, long serviceModuleAllowedChildConnections, bool serviceClientIsChildAutoReconnect, long serviceClientChildAutoReconnectIntervalSeconds, bool isRMonitorModuleOn, long rMonitorModulePortNumber, bool isMultiLoopTimingModuleOn, long multiLoopTimingModulePortNumber, long multiLoopTimingModuleHeartbeatRecordRepeatSeconds, long multiLoopTimingModuleCompleteLapResultsRepeatSeconds, long multiLoopTimingModuleCompleteSectionsResultsRepeatSeconds, long multiLoopTimingModuleFlagInformationRepeatSeconds, long multiLoopTimingModuleInvalidLapInformationRepeatSeconds, long multiLoopTimingModuleCurrentEntriesInformationRepeatSeconds, long multiLoopTimingModuleCurrentRunInformationRepeatSeconds, long multiLoopTimingModuleCurrentTrackInformationRepeatSeconds, long multiLoopTimingModuleAnnouncementInformationRepeatSeconds, long multiLoopTimingModuleVersionInformationRepeatSeconds, bool isLightSensorModuleOn, string lightSensorModulePortName, bool isRIDEModuleOn, string RIDEModulePortName, bool isRaceAmericaSpeedTrapOn, string raceAmericaSpeedTrapPortName, decimal raceAmericaSpeedTrapLengthFeet, long axisCameraPortNumber, bool isLorreFenModuleOn, DeviceCenter.LorreFen.Objects.Enums.LorreFenOutputLocationType lorreFenOutputLocationType, long lorreFenRefreshSeconds, string lorreFenFilePath, string lorreFenFileName, long lorreFenSecondsDecimalPlacesToDisplay, bool isRaceLightModuleOn, string raceLightModulePortName, long raceLightModuleDelayMilliseconds, long raceLightModuleStartMilliseconds, long raceLightModuleFinishMilliseconds, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Each argument goes to the property of matching name. The LorreFen refresh and
            // output-location values are assigned in a different order than the parameter list,
            // which changes nothing because the assignments do not depend on each other.
            DeviceCenterSetting deviceCenterSetting = new DeviceCenterSetting
            {
                IsAutoStart = isAutoStart
                ,IsServiceModuleOn = isServiceModuleOn
                ,ServiceModuleAllowedGuestConnections = serviceModuleAllowedGuestConnections
                ,ServiceModuleAllowedValidatedConnections = serviceModuleAllowedValidatedConnections
                ,ServiceModuleValidationPassword = serviceModuleValidationPassword
                ,ServiceModuleAllowedChildConnections = serviceModuleAllowedChildConnections
                ,ServiceClientIsChildAutoReconnect = serviceClientIsChildAutoReconnect
                ,ServiceClientChildAutoReconnectIntervalSeconds = serviceClientChildAutoReconnectIntervalSeconds
                ,IsRMonitorModuleOn = isRMonitorModuleOn
                ,RMonitorModulePortNumber = rMonitorModulePortNumber
                ,IsMultiLoopTimingModuleOn = isMultiLoopTimingModuleOn
                ,MultiLoopTimingModulePortNumber = multiLoopTimingModulePortNumber
                ,MultiLoopTimingModuleHeartbeatRecordRepeatSeconds = multiLoopTimingModuleHeartbeatRecordRepeatSeconds
                ,MultiLoopTimingModuleCompleteLapResultsRepeatSeconds = multiLoopTimingModuleCompleteLapResultsRepeatSeconds
                ,MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds = multiLoopTimingModuleCompleteSectionsResultsRepeatSeconds
                ,MultiLoopTimingModuleFlagInformationRepeatSeconds = multiLoopTimingModuleFlagInformationRepeatSeconds
                ,MultiLoopTimingModuleInvalidLapInformationRepeatSeconds = multiLoopTimingModuleInvalidLapInformationRepeatSeconds
                ,MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds = multiLoopTimingModuleCurrentEntriesInformationRepeatSeconds
                ,MultiLoopTimingModuleCurrentRunInformationRepeatSeconds = multiLoopTimingModuleCurrentRunInformationRepeatSeconds
                ,MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds = multiLoopTimingModuleCurrentTrackInformationRepeatSeconds
                ,MultiLoopTimingModuleAnnouncementInformationRepeatSeconds = multiLoopTimingModuleAnnouncementInformationRepeatSeconds
                ,MultiLoopTimingModuleVersionInformationRepeatSeconds = multiLoopTimingModuleVersionInformationRepeatSeconds
                ,IsLightSensorModuleOn = isLightSensorModuleOn
                ,LightSensorModulePortName = lightSensorModulePortName
                ,IsRIDEModuleOn = isRIDEModuleOn
                ,RIDEModulePortName = RIDEModulePortName
                ,IsRaceAmericaSpeedTrapOn = isRaceAmericaSpeedTrapOn
                ,RaceAmericaSpeedTrapPortName = raceAmericaSpeedTrapPortName
                ,RaceAmericaSpeedTrapLengthFeet = raceAmericaSpeedTrapLengthFeet
                ,AxisCameraPortNumber = axisCameraPortNumber
                ,IsLorreFenModuleOn = isLorreFenModuleOn
                ,LorreFenRefreshSeconds = lorreFenRefreshSeconds
                ,LorreFenOutputLocationType = lorreFenOutputLocationType
                ,LorreFenFilePath = lorreFenFilePath
                ,LorreFenFileName = lorreFenFileName
                ,LorreFenSecondsDecimalPlacesToDisplay = lorreFenSecondsDecimalPlacesToDisplay
                ,IsRaceLightModuleOn = isRaceLightModuleOn
                ,RaceLightModulePortName = raceLightModulePortName
                ,RaceLightModuleDelayMilliseconds = raceLightModuleDelayMilliseconds
                ,RaceLightModuleStartMilliseconds = raceLightModuleStartMilliseconds
                ,RaceLightModuleFinishMilliseconds = raceLightModuleFinishMilliseconds
            };

            // On the transaction path, a caller-owned context only tracks the row, so that context
            // can collect this setting and other records and write them all in one SaveChanges. If
            // the caller never saves that context, the row is never stored.
            if (transactionDbContext is not null)
            {
                transactionDbContext.DeviceCenterSettings.Add(deviceCenterSetting);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                // On the standalone path, this context exists only for this call. The using
                // declaration disposes it when the method returns, including when SaveChanges
                // throws; in that case the exception reaches the caller and nothing is returned.
                dbContext.DeviceCenterSettings.Add(deviceCenterSetting);
                // The fresh context tracks nothing else, so this save commits only this one row,
                // and database errors surface directly from this call.
                dbContext.SaveChanges();
            }

            // The same object is returned on both paths. On the standalone path its context is
            // already disposed, so later edits to it are only stored if it is attached to another
            // context.
            return deviceCenterSetting;
        }

        /// <summary>
        /// Convenience overload for new drivers. It passes a null id and a freshly generated Guid
        /// to the full overload, so every call yields a distinct GUID. For example, a call giving
        /// only pgid 42, calneVoPilotID null and the four name strings reaches the full overload
        /// with id null, a new Guid, teamName null, picture null and ability 0.
        /// </summary>
        public Driver CreateDriver(long? pgid, long? calneVoPilotID, string firstName, string lastName, string nickName, string phoneticName, string teamName = null, byte[]? picture = null, long ability = 0, ScoringEngineDbContext? transactionDbContext = null)
        {
            return CreateDriver(null, Guid.NewGuid(), pgid, calneVoPilotID, firstName, lastName, nickName, phoneticName, teamName, picture, ability, transactionDbContext);
        }
        /// <summary>
        /// Full overload for callers that already hold the key values. id and guid are stored as
        /// passed, so a given GUID is not regenerated and nothing checks that it is unused.
        /// IsActive is always set to true here, so a driver cannot be created inactive through this
        /// method.
        /// </summary>
        public Driver CreateDriver(long? id, Guid guid, long? pgid, long? calneVoPilotID, string firstName, string lastName, string nickName, string phoneticName, string teamName, byte[]? picture, long ability, ScoringEngineDbContext? transactionDbContext = null)
        {
            Driver driver = new Driver
            {
                ID = id
                ,GUID = guid
                ,PGID = pgid
                ,CalneVoPilotID = calneVoPilotID
                ,IsActive = true
                ,FirstName = firstName
                ,LastName = lastName
                ,NickName = nickName
                ,PhoneticName = phoneticName
                ,TeamName = teamName
                ,Picture = picture
                ,Ability = ability
            };

            // A passed context only tracks the driver, so other records created with the same
            // context are written together with it by the caller's single SaveChanges.
            if (transactionDbContext is not null)
            {
                transactionDbContext.Drivers.Add(driver);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.Drivers.Add(driver);
                // Each standalone call opens and saves its own context, so creating many drivers
                // this way costs one database save per driver.
                dbContext.SaveChanges();
            }

            // The GUID is set in memory before any save, so the returned driver can be identified
            // by it on both paths.
            return driver;
        }

        /// <summary>
        /// Only driverLID is required; every profile field defaults to null, so a profile can be
        /// created empty. Email, phone, birthday and the state and country ids are stored without
        /// format checks or lookups. Nothing here stops a second profile being added for the same
        /// driverLID.
        /// </summary>
        public DriverProfile CreateDriverProfile(long driverLID, string? email = null, string? phoneNumber = null, DateTime? birthday = null, Enums.Gender? gender = null, string? address1 = null, string? address2 = null, string? city = null, long? stateID = null, string? zipCode = null, long? countryID = null, string? emergencyContactName = null, string? emergencyContactPhoneNumber = null, string? hometown = null, long? yearStartedRacing = null, string? sponsors = null, string? shoutout = null, ScoringEngineDbContext? transactionDbContext = null)
        {
            DriverProfile driverProfile = new DriverProfile
            {
                Email = email
                ,PhoneNumber = phoneNumber
                ,Birthday = birthday
                ,Gender = gender
                ,DriverLID = driverLID
                ,Address1 = address1
                ,Address2 = address2
                ,City = city
                ,StateID = stateID
                ,ZipCode = zipCode
                ,CountryID = countryID
                ,EmergencyContactName = emergencyContactName
                ,EmergencyContactPhoneNumber = emergencyContactPhoneNumber
                ,Hometown = hometown
                ,YearStartedRacing = yearStartedRacing
                ,Sponsors = sponsors
                ,Shoutout = shoutout
            };

            // With the caller's context, the profile can be saved in the same SaveChanges as other
            // records queued there, such as the driver it points to through driverLID.
            if (transactionDbContext is not null)
            {
                transactionDbContext.DriverProfiles.Add(driverProfile);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.DriverProfiles.Add(driverProfile);
                dbContext.SaveChanges();
            }

            return driverProfile;
        }
        /// <summary>
        /// Adds one membership record for a driver. FENNELIXSkillLevel and the three FENNELIX age flags are
        /// required, while every other body's number and expiry date is optional. Expiration dates
        /// are stored as given and are not compared with the current date.
        /// </summary>
        public DriverMembership CreateDriverMembership(long driverLID, long? fennelixNumber, Enums.FENNELIXRegion? fennelixRegion, long? fennelixDriverRanking, Enums.FENNELIXFormulaGrade? fennelixFormulaGrade, Enums.FENNELIXSkillLevel fennelixSkillLevel, bool fennelixIsYoungJunior, bool fennelixIsJunior, bool fennelixIsMasters, long? efraAbility, string? clubName, string? clubRegion, string? americanMotorcyclistAssociationNumber, DateTime? americanMotorcyclistAssociationExpirationDate, string? academyOfModelAeronauticsNumber, DateTime? academyOfModelAeronauticsExpirationDate, string? hamCallSign, string? faaNumber, string? ijsbaNumber, string? type, string? code, DateTime? expirationDate, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The three age flags are independent booleans with no check between them, so a record
            // can have all three set or none. The generic type, code and expiry date are stored
            // next to the named bodies' fields without affecting them.
            DriverMembership driverMembership = new DriverMembership
            {
                DriverLID = driverLID
                ,FENNELIXNumber = fennelixNumber
                ,FENNELIXRegion = fennelixRegion
                ,FENNELIXDriverRanking = fennelixDriverRanking
                ,FENNELIXFormulaGrade = fennelixFormulaGrade
                ,FENNELIXSkillLevel = fennelixSkillLevel
                ,FENNELIXIsYoungJunior = fennelixIsYoungJunior
                ,FENNELIXIsJunior = fennelixIsJunior
                ,FENNELIXIsMasters = fennelixIsMasters
                ,EFRAAbility = efraAbility
                ,ClubName = clubName
                ,ClubRegion = clubRegion
                ,AmericanMotorcyclistAssociationNumber = americanMotorcyclistAssociationNumber
                ,AmericanMotorcyclistAssociationExpirationDate = americanMotorcyclistAssociationExpirationDate
                ,AcademyOfModelAeronauticsNumber = academyOfModelAeronauticsNumber
                ,AcademyOfModelAeronauticsExpirationDate = academyOfModelAeronauticsExpirationDate
                ,HAMCallSign = hamCallSign
                ,FAANumber = faaNumber
                ,IJSBANumber = ijsbaNumber
                ,Type = type
                ,Code = code
                ,ExpirationDate = expirationDate
            };

            // The membership waits in the caller's context and is written only when the caller
            // saves it.
            if (transactionDbContext is not null)
            {
                transactionDbContext.DriverMemberships.Add(driverMembership);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.DriverMemberships.Add(driverMembership);
                // A standalone call commits this single membership immediately, separately from
                // any other record.
                dbContext.SaveChanges();
            }

            return driverMembership;
        }
        /// <summary>
        /// Car details belong to the driver and race-class pair passed in. Permanent number and
        /// colors are required arguments but may be null, while manufacturer, chassis manufacturer,
        /// model name and year default to null. A second call with the same pair is not merged with
        /// the first here.
        /// </summary>
        public DriverRaceClassCarInformation CreateDriverRaceClassCarInformation(long driverLID, long raceClassLID, string? permanentNumber, string? primaryColor, string? secondaryColor, long? globalManufacturerID = null, long? globalChassisManufacturerID = null, string? modelName = null, long? modelYear = null, ScoringEngineDbContext? transactionDbContext = null)
        {
            DriverRaceClassCarInformation driverRaceClassCarInformation = new DriverRaceClassCarInformation
            {
                DriverLID = driverLID
                ,RaceClassLID = raceClassLID
                ,PermanentNumber = permanentNumber
                ,PrimaryColor = primaryColor
                ,SecondaryColor = secondaryColor
                ,GlobalManufacturerID = globalManufacturerID
                ,GlobalChassisManufacturerID = globalChassisManufacturerID
                ,ModelName = modelName
                ,ModelYear = modelYear
            };

            // Passing a context lets car details for several classes be queued and committed in
            // one caller save.
            if (transactionDbContext is not null)
            {
                transactionDbContext.DriverRaceClassCarInformations.Add(driverRaceClassCarInformation);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.DriverRaceClassCarInformations.Add(driverRaceClassCarInformation);
                dbContext.SaveChanges();
            }

            return driverRaceClassCarInformation;
        }
        /// <summary>
        /// Records one transponder for a driver in one race class. isPrimary is stored as passed,
        /// without clearing the flag on the driver's other transponders for that class, so keeping
        /// a single primary is up to the caller. carID is 0 when not given, and transponderNumber
        /// is not checked for reuse.
        /// </summary>
        public DriverRaceClassTransponder CreateDriverRaceClassTransponder(long driverLID, long raceClassLID, TimingEngine.Enums.TransponderType type, bool isPrimary, long transponderNumber, long carID = 0, ScoringEngineDbContext? transactionDbContext = null)
        {
            DriverRaceClassTransponder driverRaceClassTransponder = new DriverRaceClassTransponder
            {
                DriverLID = driverLID
                ,RaceClassLID = raceClassLID
                ,Type = type
                ,IsPrimary = isPrimary
                ,TransponderNumber = transponderNumber
                ,CarID = carID
            };

            // With a shared context, the transponder is saved only together with whatever else the
            // caller commits.
            if (transactionDbContext is not null)
            {
                transactionDbContext.DriverRaceClassTransponders.Add(driverRaceClassTransponder);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.DriverRaceClassTransponders.Add(driverRaceClassTransponder);
                dbContext.SaveChanges();
            }

            return driverRaceClassTransponder;
        }

        /// <summary>
        /// Creates an event with a new GUID and IsActive set to true; every other setting comes
        /// from the arguments. Nothing is validated: startDateTime may fall after endDateTime, and
        /// qualifyingRoundsToComplete is not compared with bestNumberOfQualifyingRounds. For
        /// example, passing 3 and 5 stores exactly 3 and 5. The isAutoOfficialSignature argument is
        /// written to the IsAutoOfficialSignature property.
        /// </summary>
        public Event CreateEvent(long? onlineRegistrationEventID, long? SMXRegistrationEventID, bool isSMXUsingPreEntryList, long? calneVoRaceID, Enums.CalneVoRaceType? calneVoRaceType, long trackLID, string name, DateTime startDateTime, DateTime endDateTime, Enums.EventType type, Enums.MainSeedingType mainSeedingType, long bestNumberOfQualifyingRounds, long qualifyingRoundsToComplete, Enums.MainSeedingTieBreakerRule mainSeedingTieBreakerRule, bool isUsingSuperPole, bool isUsingLastChanceQualifier, Enums.CombinedClassesTieBreakerRule combinedClassesTieBreakerRule, Enums.LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule, Enums.LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule, Enums.BracketLastMainResultTieBreakerRule bracketLastMainResultTieBreakerRule, bool isRequiredActiveMembership, Enums.OnlineRegistrationSyncType onlineRegistrationSyncType, bool isUsingLateRegistrationTracking, bool isUsingRegistrationNumbers, bool isUsingNumberColors, bool isUsingPermanentCarNumbers, bool isKeepSameCarNumbersByDefault, Enums.TransponderRentalDistributionType transponderRentalDistributionType, bool isRaceStationEventTransponderAddingAllowed, bool isComplete, bool isAutoIsOfficial, string? isAutoOfficialSignature, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The local is named @event because event is a C# keyword; the @ prefix only lets it
            // be used as an identifier.
            Event @event = new Event
            {
                GUID = Guid.NewGuid()
                ,OnlineRegistrationEventID = onlineRegistrationEventID
                ,SMXRegistrationEventID = SMXRegistrationEventID
                ,IsSMXUsingPreEntryList = isSMXUsingPreEntryList
                ,CalneVoRaceID = calneVoRaceID
                ,CalneVoRaceType = calneVoRaceType
                ,TrackLID = trackLID
                ,IsActive = true
                ,Name = name
                ,StartDateTime = startDateTime
                ,EndDateTime = endDateTime
                ,Type = type
                ,MainSeedingType = mainSeedingType
                ,BestNumberOfQualifyingRounds = bestNumberOfQualifyingRounds
                ,QualifyingRoundsToComplete = qualifyingRoundsToComplete
                ,MainSeedingTieBreakerRule = mainSeedingTieBreakerRule
                ,IsUsingSuperPole = isUsingSuperPole
                ,IsUsingLastChanceQualifier = isUsingLastChanceQualifier
                ,CombinedClassesTieBreakerRule = combinedClassesTieBreakerRule
                ,LetterDoubleMainResultTieBreakerRule = letterDoubleMainResultTieBreakerRule
                ,LetterTripleMainResultTieBreakerRule = letterTripleMainResultTieBreakerRule
                ,BracketLastMainResultTieBreakerRule = bracketLastMainResultTieBreakerRule
                ,IsRequiredActiveMembership = isRequiredActiveMembership
                ,OnlineRegistrationSyncType = onlineRegistrationSyncType
                ,IsUsingLateRegistrationTracking = isUsingLateRegistrationTracking
                ,IsUsingRegistrationNumbers = isUsingRegistrationNumbers
                ,IsUsingNumberColors = isUsingNumberColors
                ,IsUsingPermanentCarNumbers = isUsingPermanentCarNumbers
                ,IsKeepSameCarNumbersByDefault = isKeepSameCarNumbersByDefault
                ,TransponderRentalDistributionType = transponderRentalDistributionType
                ,IsRaceStationEventTransponderAddingAllowed = isRaceStationEventTransponderAddingAllowed
                ,IsComplete = isComplete
                ,IsAutoIsOfficial = isAutoIsOfficial
                ,IsAutoOfficialSignature = isAutoOfficialSignature
            };

            // Passing a context lets the event be queued with other rows and saved in one commit
            // by the caller.
            if (transactionDbContext is not null)
            {
                transactionDbContext.Events.Add(@event);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.Events.Add(@event);
                dbContext.SaveChanges();
            }

            // The returned event already carries its new GUID; on the standalone path it has also
            // been saved.
            return @event;
        }
        /// <summary>
        /// Unlike most creators here, the contingency program's ID is supplied by the caller rather
        /// than left unset. It is tied to an event through onlineRegistrationEventID, not through a
        /// local event key. payoutPositions may be null.
        /// </summary>
        public EventContingencyProgram CreateEventContingencyProgram(long id, long onlineRegistrationEventID, string title, string description, string? additionalInfoURL, int? payoutPositions, ScoringEngineDbContext? transactionDbContext = null)
        {
            EventContingencyProgram eventContingencyProgram = new EventContingencyProgram
            {
                ID = id
                ,OnlineRegistrationEventID = onlineRegistrationEventID
                ,Title = title
                ,Description = description
                ,AdditionalInfoURL = additionalInfoURL
                ,PayoutPositions = payoutPositions
            };

            // In a shared context the program is only queued; the caller's save writes it.
            if (transactionDbContext is not null)
            {
                transactionDbContext.EventContingencyPrograms.Add(eventContingencyProgram);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.EventContingencyPrograms.Add(eventContingencyProgram);
                dbContext.SaveChanges();
            }

            return eventContingencyProgram;
        }
        /// <summary>
        /// Links one driver in one race class at one event to a contingency program by that
        /// program's ID. isVerified defaults to false, so a link made without it starts unverified.
        /// None of the four ids is looked up before the row is added.
        /// </summary>
        public EventDriverRaceClassContingencyProgram CreateEventDriverRaceClassContingencyProgram(long eventLID, long driverLID, long raceClassLID, long eventContingencyProgramID, bool isVerified = false, ScoringEngineDbContext? transactionDbContext = null)
        {
            EventDriverRaceClassContingencyProgram eventDriverRaceClassContingencyProgram = new EventDriverRaceClassContingencyProgram
            {
                EventLID = eventLID
                ,DriverLID = driverLID
                ,RaceClassLID = raceClassLID
                ,EventContingencyProgramID = eventContingencyProgramID
                ,IsVerified = isVerified
            };

            // A shared context lets several such links, for different drivers or classes, be
            // committed together by the caller.
            if (transactionDbContext is not null)
            {
                transactionDbContext.EventDriverRaceClassContingencyPrograms.Add(eventDriverRaceClassContingencyProgram);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.EventDriverRaceClassContingencyPrograms.Add(eventDriverRaceClassContingencyProgram);
                dbContext.SaveChanges();
            }

            return eventDriverRaceClassContingencyProgram;
        }
        /// <summary>
        /// Records a rental transponder given to a driver for one race class at one event. number
        /// and transponderNumber are stored as two separate fields with no check between them.
        /// isPaid and isReturned default to false and returnedDateTime to null. The code does not
        /// tie these together, so isReturned true with a null returnedDateTime is stored as given.
        /// </summary>
        public EventDriverRaceClassTransponderRental CreateEventDriverRaceClassTransponderRental(long eventLID, long driverLID, long raceClassLID, TimingEngine.Enums.TransponderType type, TimingEngine.Enums.TransponderRentalColor color, long number, long transponderNumber, bool inUse, bool isPaid = false, bool isReturned = false, DateTime? returnedDateTime = null, ScoringEngineDbContext? transactionDbContext = null)
        {
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental = new EventDriverRaceClassTransponderRental
            {
                EventLID = eventLID
                ,DriverLID = driverLID
                ,RaceClassLID = raceClassLID
                ,Type = type
                ,Color = color
                ,Number = number
                ,TransponderNumber = transponderNumber
                ,InUse = inUse
                ,IsPaid = isPaid
                ,IsReturned = isReturned
                ,ReturnedDateTime = returnedDateTime
            };

            // The rental is only queued in a passed context and becomes visible in the database
            // after the caller saves.
            if (transactionDbContext is not null)
            {
                transactionDbContext.EventDriverRaceClassTransponderRentals.Add(eventDriverRaceClassTransponderRental);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.EventDriverRaceClassTransponderRentals.Add(eventDriverRaceClassTransponderRental);
                dbContext.SaveChanges();
            }

            return eventDriverRaceClassTransponderRental;
        }
        /// <summary>
        /// Adds one FPV frequency entry to an event. frequency, polarityType and orderNumber are
        /// required values, while band, channel, color and gridPosition may be null. orderNumber
        /// and gridPosition are stored as given, so duplicates within an event are not prevented
        /// here.
        /// </summary>
        public EventFPVFrequency CreateEventFPVFrequency(long eventLID, string? band, long? channel, long frequency, Enums.PolarityType polarityType, long orderNumber, string? color, long? gridPosition, ScoringEngineDbContext? transactionDbContext = null)
        {
            EventFPVFrequency eventFPVFrequency = new EventFPVFrequency
            {
                EventLID = eventLID
                ,Band = band
                ,Channel = channel
                ,Frequency = frequency
                ,PolarityType = polarityType
                ,OrderNumber = orderNumber
                ,Color = color
                ,GridPosition = gridPosition
            };

            // Passing a context lets a full frequency list for an event be queued and saved at
            // once.
            if (transactionDbContext is not null)
            {
                transactionDbContext.EventFPVFrequencies.Add(eventFPVFrequency);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.EventFPVFrequencies.Add(eventFPVFrequency);
                dbContext.SaveChanges();
            }

            return eventFPVFrequency;
        }
        /// <summary>
        /// Assigns a primary and a secondary color to one number within an event. Adding the same
        /// number twice is not detected here.
        /// </summary>
        public EventNumberColor CreateEventNumberColor(long eventLID, long number, string primaryColor, string secondaryColor, ScoringEngineDbContext? transactionDbContext = null)
        {
            EventNumberColor eventNumberColor = new EventNumberColor
            {
                EventLID = eventLID
                ,Number = number
                ,PrimaryColor = primaryColor
                ,SecondaryColor = secondaryColor
            };

            // A shared context lets a whole color table be committed in one caller save instead of
            // one save per number.
            if (transactionDbContext is not null)
            {
                transactionDbContext.EventNumberColors.Add(eventNumberColor);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.EventNumberColors.Add(eventNumberColor);
                dbContext.SaveChanges();
            }

            return eventNumberColor;
        }
        /// <summary>
        /// Stores the scoring rule for one round type of an event. Each replacement value is kept
        /// even when its enable flag is false, so a disabled DidNotFinish replacement of 5 still
        /// saves 5, and only code that reads the flag decides whether it applies. The four per-item
        /// adjustments are plain decimals and may be zero or negative.
        /// </summary>
        public EventRoundTypePointRule CreateEventRoundTypePointRule(long eventLID, Enums.RoundType roundType, TimingEngine.Enums.SortType sortType, TimingEngine.Enums.SortingType qualPointsSortingType, decimal noPositionPoints, bool isNoLapsInRaceReplacementEnabled, decimal noLapsInRaceReplacement, bool isDisqualificationReplacementEnabled, decimal disqualificationReplacement, bool isDidNotStartReplacementEnabled, decimal didNotStartReplacement, bool isDidNotFinishReplacementEnabled, decimal didNotFinishReplacement, decimal eachValidLapAdjustment, decimal eachJokerLaneLapAdjustment, decimal eachPositionGainedAdjustment, decimal eachPositionLostAdjustment, ScoringEngineDbContext? transactionDbContext = null)
        {
            EventRoundTypePointRule eventRoundTypePointRule = new EventRoundTypePointRule
            {
                EventLID = eventLID
                ,RoundType = roundType
                ,SortType = sortType
                ,QualPointsSortingType = qualPointsSortingType
                ,NoPositionPoints = noPositionPoints
                ,IsNoLapsInRaceReplacementEnabled = isNoLapsInRaceReplacementEnabled
                ,NoLapsInRaceReplacement = noLapsInRaceReplacement
                ,IsDisqualificationReplacementEnabled = isDisqualificationReplacementEnabled
                ,DisqualificationReplacement = disqualificationReplacement
                ,IsDidNotStartReplacementEnabled = isDidNotStartReplacementEnabled
                ,DidNotStartReplacement = didNotStartReplacement
                ,IsDidNotFinishReplacementEnabled = isDidNotFinishReplacementEnabled
                ,DidNotFinishReplacement = didNotFinishReplacement
                ,EachValidLapAdjustment = eachValidLapAdjustment
                ,EachJokerLaneLapAdjustment = eachJokerLaneLapAdjustment
                ,EachPositionGainedAdjustment = eachPositionGainedAdjustment
                ,EachPositionLostAdjustment = eachPositionLostAdjustment
            };

            // A passed context lets the rule be saved together with the position points for the
            // same round type.
            if (transactionDbContext is not null)
            {
                transactionDbContext.EventRoundTypePointRules.Add(eventRoundTypePointRule);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.EventRoundTypePointRules.Add(eventRoundTypePointRule);
                dbContext.SaveChanges();
            }

            return eventRoundTypePointRule;
        }
        /// <summary>
        /// Adds the points for one position in one round type of an event, so a full table takes
        /// one call per position. For example, positions 1, 2 and 3 with 10, 8 and 6 points make
        /// three rows. Position and points are not range-checked, so position 0 or negative points
        /// are stored as given.
        /// </summary>
        public EventRoundTypePositionPoint CreateEventRoundTypePositionPoint(long eventLID, Enums.RoundType roundType, long position, decimal points, ScoringEngineDbContext? transactionDbContext = null)
        {
            EventRoundTypePositionPoint eventRoundTypePositionPoint = new EventRoundTypePositionPoint
            {
                EventLID = eventLID
                ,RoundType = roundType
                ,Position = position
                ,Points = points
            };

            // With a shared context, a whole points table can be queued and saved at once instead
            // of one SaveChanges per position.
            if (transactionDbContext is not null)
            {
                transactionDbContext.EventRoundTypePositionPoints.Add(eventRoundTypePositionPoint);
                // Don't save... We are waiting for caller to do that.
            }
            else
            {
                using ScoringEngineDbContext dbContext = CreateScoringEngineDBContext();
                dbContext.EventRoundTypePositionPoints.Add(eventRoundTypePositionPoint);
                dbContext.SaveChanges();
            }

            // Only the row for this one position is returned; callers building a table collect
            // these themselves.
            return eventRoundTypePositionPoint;
        }
    }
}
