/*
 * Builds new track, decoder, GPS, transponder, workstation and X2 settings records, and writes
 * edits to existing account, driver, event and settings records, all through Entity Framework
 * Core. Every Create method copies its arguments into a new entity and then either adds it to a
 * ScoringEngineDbContext passed by the caller, or opens its own context, adds the entity, saves
 * and disposes the context. Every Update method marks the given instance Modified, with the same
 * two paths. When a context is passed in, nothing reaches the database until the caller calls
 * SaveChanges on it, so several of these calls can commit together. UpdateDriver and UpdateEvent
 * first fill in a missing ID through a separate lookup by LID.
 */
using TorteRex.DeviceCenter.LorreFen.Objects;
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;
using TimeZoneConverter;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Copies the decoder's role flags and its before/after order numbers for sectors, splits,
        /// segments, pit lane and speed trap onto one new TrackDecoder. It also copies the serial,
        /// network, Bluetooth and GPS connection fields. Nullable arguments may be null and are
        /// stored as null.
        /// </summary>
        public TrackDecoder CreateTrackDecoder(long trackLID, long orderNumber, string name, string shortName, TorteRex.ScoringEngine.Model.Enums.DecoderType decoderType, bool isPrimary, bool isSecondary, bool isCheckIn, bool isStagingLine, bool isStartTrigger, bool isSixtyFootLine, bool isMidLine, bool isHoleShot, bool isLapCounter, bool isFinishLine, long sectorOrderNumberBefore, long sectorOrderNumberAfter, long splitOrderNumberBefore, long splitOrderNumberAfter, long? segmentOrderNumberBefore, long? segmentOrderNumberAfter, bool isJokerLaneTrigger, long? jokerLaneOrderNumber, long? pitLaneOrderNumberBefore, long? pitLaneOrderNumberAfter, long? speedTrapOrderNumberBefore, long? speedTrapOrderNumberAfter, decimal? speedTrapBeforeLengthMeters, TorteRex.ScoringEngine.Model.Enums.DecoderConnectionType decoderConnectionType, string portName, int? baudRate, TorteRex.ScoringEngine.Model.Enums.Parity? parity, int? dataBits, TorteRex.ScoringEngine.Model.Enums.StopBits? stopBits, TorteRex.ScoringEngine.Model.Enums.Handshake? handshake, string ipAddress, string serialNumber, string firmwareVersion, string bluetoothName, string bluetoothAddress, string macAddress, long? gpsTimelineLID, string settingsXML, ScoringEngineDbContext transactionDbContext = null)
        {
            // No argument is checked or defaulted here. A serial decoder with a null PortName, or
            // one flagged as both IsStartTrigger and IsFinishLine, is stored exactly as passed, so
            // the caller has to enforce any consistency rules.
            TrackDecoder trackDecoder = new TrackDecoder()
            {
                TrackLID = trackLID,
                OrderNumber = orderNumber,
                Name = name,
                ShortName = shortName,
                Type = decoderType,
                IsPrimary = isPrimary,
                IsSecondary = isSecondary,
                IsCheckIn = isCheckIn,
                IsStagingLine = isStagingLine,
                IsStartTrigger = isStartTrigger,
                IsSixtyFootLine = isSixtyFootLine,
                IsMidLine = isMidLine,
                IsHoleShot = isHoleShot,
                IsLapCounter = isLapCounter,
                IsFinishLine = isFinishLine,
                SectorOrderNumberBefore = sectorOrderNumberBefore,
                SectorOrderNumberAfter = sectorOrderNumberAfter,
                SplitOrderNumberBefore = splitOrderNumberBefore,
                SplitOrderNumberAfter = splitOrderNumberAfter,
                SegmentOrderNumberBefore = segmentOrderNumberBefore,
                SegmentOrderNumberAfter = segmentOrderNumberAfter,
                IsJokerLaneTrigger = isJokerLaneTrigger,
                JokerLaneOrderNumber = jokerLaneOrderNumber,
                PitLaneOrderNumberBefore = pitLaneOrderNumberBefore,
                PitLaneOrderNumberAfter = pitLaneOrderNumberAfter,
                SpeedTrapOrderNumberBefore = speedTrapOrderNumberBefore,
                SpeedTrapOrderNumberAfter = speedTrapOrderNumberAfter,
                SpeedTrapBeforeLengthMeters = speedTrapBeforeLengthMeters,
                ConnectionType = decoderConnectionType,
                PortName = portName,
                BaudRate = baudRate,
                Parity = parity,
                DataBits = dataBits,
                StopBits = stopBits,
                Handshake = handshake,
                IPAddress = ipAddress,
                SerialNumber = serialNumber,
                FirmwareVersion = firmwareVersion,
                BluetoothName = bluetoothName,
                BluetoothAddress = bluetoothAddress,
                MACAddress = macAddress,
                GPSTimelineLID = gpsTimelineLID,
                SettingsXML = settingsXML
            };

            // With a context from the caller, the decoder is only added to that context's change
            // tracker. It is not saved and the context is not disposed here. The caller owns the
            // context and must call SaveChanges on it, so this insert commits or fails together
            // with the caller's other pending work.
            if (transactionDbContext != null)
                transactionDbContext.TrackDecoders.Add(trackDecoder);
            else
            {
                // Without one, a short-lived context is created just for this insert. The using
                // block disposes it even if SaveChanges throws, and the exception then reaches the
                // caller.
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.TrackDecoders.Add(trackDecoder);
                    // If the key is generated by the database, EF Core writes it back onto
                    // trackDecoder during this call, so the returned object carries it. On the
                    // transaction path that happens only when the caller saves.
                    db.SaveChanges();
                }
            }
            // Both paths return the same instance. On the own-context path that context is already
            // disposed, so the entity is no longer tracked and later edits need one of the Update
            // methods to be stored.
            return trackDecoder;
        }
        /// <summary>
        /// NumberFrom and NumberTo are stored as given, with no ordering check, so a call with 500
        /// and 100 saves that pair unchanged.
        /// </summary>
        public TrackDecoderPassingFilter CreateTrackDecoderPassingFilter(long trackLID, TorteRex.ScoringEngine.Model.Enums.TrackDecoderPassingFilterType type, long numberFrom, long numberTo, string notes, ScoringEngineDbContext transactionDbContext = null)
        {
            TrackDecoderPassingFilter trackDecoderPassingFilter = new TrackDecoderPassingFilter()
            {
                TrackLID = trackLID,
                Type = type,
                NumberFrom = numberFrom,
                NumberTo = numberTo,
                Notes = notes
            };

            // This follows the same split as the decoder: the filter is added to the caller's
            // context for a later shared save, or it is saved at once below.
            if (transactionDbContext != null)
                transactionDbContext.TrackDecoderPassingFilters.Add(trackDecoderPassingFilter);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.TrackDecoderPassingFilters.Add(trackDecoderPassingFilter);
                    // A failing insert surfaces here as the exception from SaveChanges. Nothing
                    // catches it, so the return below is reached only when the row was written.
                    db.SaveChanges();
                }
            }
            return trackDecoderPassingFilter;
        }
        /// <summary>
        /// A sector names its start and end decoders by short name text, not by key. Nothing here
        /// checks that decoders with those short names exist.
        /// </summary>
        public TrackDecoderSector CreateTrackDecoderSector(long trackLID, long number, string name, string color, string shortName, long lengthInches, string startDecoderShortName, string endDecoderShortName, ScoringEngineDbContext transactionDbContext = null)
        {
            // LengthInches is a whole number, so the caller must round a 12.5 m sector (about
            // 492.13 in) to 492 before passing it.
            TrackDecoderSector trackDecoderSector = new TrackDecoderSector()
            {
                TrackLID = trackLID,
                Number = number,
                Name = name,
                Color = color,
                ShortName = shortName,
                LengthInches = lengthInches,
                StartDecoderShortName = startDecoderShortName,
                EndDecoderShortName = endDecoderShortName,
            };

            if (transactionDbContext != null)
                transactionDbContext.TrackDecoderSectors.Add(trackDecoderSector);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.TrackDecoderSectors.Add(trackDecoderSector);
                    db.SaveChanges();
                }
            }
            return trackDecoderSector;
        }
        /// <summary>
        /// Segments take the same number, name, color, length and decoder short-name fields as
        /// sectors. They are written to the separate TrackDecoderSegments set, so the two kinds are
        /// stored and queried independently.
        /// </summary>
        public TrackDecoderSegment CreateTrackDecoderSegment(long trackLID, long number, string name, string color, string shortName, long lengthInches, string startDecoderShortName, string endDecoderShortName, ScoringEngineDbContext transactionDbContext = null)
        {
            TrackDecoderSegment trackDecoderSegment = new TrackDecoderSegment()
            {
                TrackLID = trackLID,
                Number = number,
                Name = name,
                Color = color,
                ShortName = shortName,
                LengthInches = lengthInches,
                StartDecoderShortName = startDecoderShortName,
                EndDecoderShortName = endDecoderShortName,
            };

            // The branch chosen only changes when the row is written. A passed context that the
            // caller never saves leaves the segment unwritten.
            if (transactionDbContext != null)
                transactionDbContext.TrackDecoderSegments.Add(trackDecoderSegment);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.TrackDecoderSegments.Add(trackDecoderSegment);
                    db.SaveChanges();
                }
            }
            return trackDecoderSegment;
        }
        /// <summary>
        /// Creates the header of a GPS shape. Its coordinates are stored separately through
        /// CreateTrackGPSObjectPoint, which takes a trackGPSObjectLID.
        /// </summary>
        public TrackGPSObject CreateTrackGPSObject(long trackLID, string name, TorteRex.ScoringEngine.Model.Enums.TrackGPSObjectType trackGPSObjectType, string color, double thickness, double opacity, long? transponderNumber, bool isX2LinkManagerGeoLine, bool isSpeedTrapAlarm, ScoringEngineDbContext transactionDbContext = null)
        {
            // Thickness and opacity are stored as raw doubles, with no range clamp applied here.
            TrackGPSObject trackGPSObject = new TrackGPSObject()
            {
                TrackLID = trackLID,
                Name = name,
                Type = trackGPSObjectType,
                Color = color,
                Thickness = thickness,
                Opacity = opacity,
                TransponderNumber = transponderNumber,
                IsX2LinkManagerGeoLine = isX2LinkManagerGeoLine,
                IsSpeedTrapAlarm = isSpeedTrapAlarm
            };

            // If many shapes are added to one caller context, one SaveChanges writes them all,
            // instead of one save per shape.
            if (transactionDbContext != null)
                transactionDbContext.TrackGPSObjects.Add(trackGPSObject);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.TrackGPSObjects.Add(trackGPSObject);
                    db.SaveChanges();
                }
            }
            return trackGPSObject;
        }
        /// <summary>
        /// The point is linked to its parent only through the trackGPSObjectLID value, so that
        /// value must be known before this call. Only longitude and latitude are set here, with no
        /// ordering field.
        /// </summary>
        public TrackGPSObjectPoint CreateTrackGPSObjectPoint(long trackGPSObjectLID, double longitude, double latitude, ScoringEngineDbContext transactionDbContext = null)
        {
            TrackGPSObjectPoint trackGPSObjectPoint = new TrackGPSObjectPoint()
            {
                TrackGPSObjectLID = trackGPSObjectLID,
                Longitude = longitude,
                Latitude = latitude
            };

            // A 200-point outline takes 200 calls. On the own-context path that means 200 contexts
            // and 200 saves, while a shared transaction context writes them all in one
            // SaveChanges.
            if (transactionDbContext != null)
                transactionDbContext.TrackGPSObjectPoints.Add(trackGPSObjectPoint);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.TrackGPSObjectPoints.Add(trackGPSObjectPoint);
                    db.SaveChanges();
                }
            }
            return trackGPSObjectPoint;
        }
        /// <summary>
        /// Stores a rental Number and a TransponderNumber as two independent values. Nothing here
        /// checks either one for duplicates.
        /// </summary>
        public TransponderRental CreateTransponderRental(TorteRex.TimingEngine.Enums.TransponderType type, TorteRex.TimingEngine.Enums.TransponderRentalColor color, long number, long transponderNumber, bool inUse, ScoringEngineDbContext transactionDbContext = null)
        {
            // InUse comes from the caller rather than a default, so a rental can be created
            // already marked in use.
            TransponderRental transponderRental = new TransponderRental()
            {
                Type = type,
                Color = color,
                Number = number,
                TransponderNumber = transponderNumber,
                InUse = inUse
            };

            if (transactionDbContext != null)
                transactionDbContext.TransponderRentals.Add(transponderRental);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.TransponderRentals.Add(transponderRental);
                    db.SaveChanges();
                }
            }
            return transponderRental;
        }
        /// <summary>
        /// Unlike the other Create methods, here the caller supplies ID. If ID is the entity's key,
        /// a value that clashes with an existing row makes SaveChanges throw, either here or later
        /// at the caller's save.
        /// </summary>
        public Workstation CreateWorkstation(long ID, string name, string MACAddressCode, ScoringEngineDbContext transactionDbContext = null)
        {
            // MACAddressCode is stored as the exact text given, with no normalisation of case or
            // separators.
            Workstation workstation = new Workstation()
            {
                ID = ID,
                Name = name,
                MACAddressCode = MACAddressCode
            };

            if (transactionDbContext != null)
                transactionDbContext.Workstations.Add(workstation);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Workstations.Add(workstation);
                    db.SaveChanges();
                }
            }
            return workstation;
        }
        /// <summary>
        /// Holds two parallel groups of connection settings, one for the server and one for the
        /// link server. Each group has on/off, address, credentials, adjusted-time and flag-call
        /// switches, and the link server group also has automatic race link activation. All values
        /// are stored as passed.
        /// </summary>
        public X2Setting CreateX2Setting(bool serverIsOn, string serverIPAddress, string serverUsername, string serverPassword, bool serverIsUsingAdjustedTime, bool serverIsFlagCallsAllowed, bool linkServerIsOn, string linkServerIPAddress, string linkServerUsername, string linkServerPassword, bool linkServerIsUsingAdjustedTime, bool linkServerIsFlagCallsAllowed, bool linkServerIsAutomaticRaceLinkActivation, ScoringEngineDbContext transactionDbContext = null)
        {
            X2Setting x2Setting = new X2Setting()
            {
                ServerIsOn = serverIsOn,
                ServerIPAddress = serverIPAddress,
                ServerUsername = serverUsername,
                ServerPassword = serverPassword,
                ServerIsUsingAdjustedTime = serverIsUsingAdjustedTime,
                ServerIsFlagCallsAllowed = serverIsFlagCallsAllowed,
                LinkServerIsOn = linkServerIsOn,
                LinkServerIPAddress = linkServerIPAddress,
                LinkServerUsername = linkServerUsername,
                LinkServerPassword = linkServerPassword,
                LinkServerIsUsingAdjustedTime = linkServerIsUsingAdjustedTime,
                LinkServerIsFlagCallsAllowed = linkServerIsFlagCallsAllowed,
                LinkServerIsAutomaticRaceLinkActivation = linkServerIsAutomaticRaceLinkActivation
            };

            // This only adds a row and never looks for an existing X2Setting to replace. Calling
            // it twice leaves two rows, unless the schema forbids that.
            if (transactionDbContext != null)
                transactionDbContext.X2Settings.Add(x2Setting);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.X2Settings.Add(x2Setting);
                    db.SaveChanges();
                }
            }
            return x2Setting;
        }

        //UPDATE
        public void UpdateAccount(Account account, ScoringEngineDbContext transactionDbContext = null)
        {
            // Setting the entry to Modified attaches the instance if the context is not tracking
            // it, and flags every mapped property as changed. SaveChanges then writes every column
            // from this object, including ones the caller never touched, so stale values on a
            // partly loaded object overwrite the stored ones.
            if (transactionDbContext != null)
                transactionDbContext.Entry(account).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    // The fresh context holds no tracked copy, so the instance can be attached
                    // here.
                    db.Entry(account).State = EntityState.Modified;
                    // If no row matches the key, the UPDATE affects zero rows and EF Core throws
                    // DbUpdateConcurrencyException; it does not insert a new row.
                    db.SaveChanges();

                }
            }
        }

        public void UpdateAnnouncerSetting(AnnouncerSetting announcerSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            // In the caller's context, this line throws InvalidOperationException if a different
            // instance with the same key is already tracked there.
            if (transactionDbContext != null)
                transactionDbContext.Entry(announcerSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    // Only announcerSetting itself is marked. Entities reachable through its
                    // navigation properties keep their own state and are not written by this call.
                    db.Entry(announcerSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateArchiveSetting(ArchiveSetting archiveSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            // On this path the instance stays tracked after the caller saves, so later property
            // changes on it are picked up by that context's next SaveChanges without calling this
            // method again.
            if (transactionDbContext != null)
                transactionDbContext.Entry(archiveSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(archiveSetting).State = EntityState.Modified;
                    // When the using block disposes the context, archiveSetting is detached again,
                    // which lets the same object be passed to this method repeatedly.
                    db.SaveChanges();

                }
            }
        }

        public void UpdateBroadcastSetting(BroadcastSetting broadcastSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            // There is no null check; a null broadcastSetting makes Entry throw before anything is
            // written.
            if (transactionDbContext != null)
                transactionDbContext.Entry(broadcastSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(broadcastSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        /// <summary>
        /// There is no lookup by code or name first, so the instance must already carry the key
        /// values of the row to overwrite.
        /// </summary>
        public void UpdateCountry(Country country, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(country).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(country).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateDataSetting(DataSetting dataSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(dataSetting).State = EntityState.Modified;
            else
            {
                // The own context commits immediately and on its own, apart from any transaction
                // the caller holds on another context.
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(dataSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateDeviceCenterSetting(DeviceCenterSetting deviceCenterSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(deviceCenterSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(deviceCenterSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateDriver(Driver driver, ScoringEngineDbContext transactionDbContext = null)
        {
            // When ID is null, the driver is fetched with GetDriver by LID and its ID is copied
            // in, so the entity carries an ID before it is marked Modified. The lookup runs before
            // the branch and without transactionDbContext, so it happens on both paths.
            if (!driver.ID.HasValue)
                driver.ID = GetDriver(driver.LID).ID;

            if (transactionDbContext != null)
                transactionDbContext.Entry(driver).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(driver).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateDriverProfile(DriverProfile driverProfile, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(driverProfile).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    // Profiles get no ID back-fill, so the instance must arrive with its key
                    // values already set.
                    db.Entry(driverProfile).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateDriverMembership(DriverMembership driverMembership, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(driverMembership).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(driverMembership).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        /// <summary>
        /// The whole row is written from this instance, so any field left null on it becomes null
        /// in the stored row.
        /// </summary>
        public void UpdateDriverRaceClassCarInformation(DriverRaceClassCarInformation driverRaceClassCarInformation, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(driverRaceClassCarInformation).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(driverRaceClassCarInformation).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        /// <summary>
        /// Changing a driver's transponder for a class goes through this full-row overwrite, not an
        /// update of single columns.
        /// </summary>
        public void UpdateDriverRaceClassTransponder(DriverRaceClassTransponder driverRaceClassTransponder, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(driverRaceClassTransponder).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(driverRaceClassTransponder).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEvent(Event trackEvent, ScoringEngineDbContext transactionDbContext = null)
        {
            // This is the same back-fill as in UpdateDriver, through GetEvent by LID. When ID
            // already has a value no lookup is made, and the ID on the object is used as it is.
            if (!trackEvent.ID.HasValue)
                trackEvent.ID = GetEvent(trackEvent.LID).ID;

            if (transactionDbContext != null)
                transactionDbContext.Entry(trackEvent).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(trackEvent).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventContingencyProgram(EventContingencyProgram eventContingencyProgram, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventContingencyProgram).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventContingencyProgram).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        /// <summary>
        /// Each call marks one EventDriverRaceClassContingencyProgram. To update several in one
        /// save, pass the same transactionDbContext to every call and save once.
        /// </summary>
        public void UpdateEventDriverRaceClassContingencyProgram(EventDriverRaceClassContingencyProgram eventDriverRaceClassContingencyProgram, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventDriverRaceClassContingencyProgram).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventDriverRaceClassContingencyProgram).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventDriverRaceClassTransponderRental(EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventDriverRaceClassTransponderRental).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventDriverRaceClassTransponderRental).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventFPVFrequency(EventFPVFrequency eventFPVFrequency, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventFPVFrequency).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventFPVFrequency).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventNumberColor(EventNumberColor eventNumberColor, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventNumberColor).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventNumberColor).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventRegistration(EventRegistration eventRegistration, ScoringEngineDbContext transactionDbContext = null)
        {
            // Two callers updating the same registration from separate contexts both succeed, and
            // the last save wins, unless the entity defines a concurrency token.
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventRegistration).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventRegistration).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventRoundTypePointRule(EventRoundTypePointRule eventRoundTypePointRule, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventRoundTypePointRule).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventRoundTypePointRule).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventRoundTypePositionPoint(EventRoundTypePositionPoint eventRoundTypePositionPoint, ScoringEngineDbContext transactionDbContext = null)
        {
            // A table of 10 position points takes 10 calls. Sharing one transactionDbContext turns
            // them into one SaveChanges instead of 10.
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventRoundTypePositionPoint).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventRoundTypePositionPoint).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventRaceClassMainSetting(EventRaceClassMainSetting eventRaceClassMainSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventRaceClassMainSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventRaceClassMainSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventRaceClassSetting(EventRaceClassSetting eventRaceClassSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            // This marks only the EventRaceClassSetting instance; the main and split settings have
            // their own Update methods and are not touched here.
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventRaceClassSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventRaceClassSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventRaceClassSplitSetting(EventRaceClassSplitSetting eventRaceClassSplitSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventRaceClassSplitSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventRaceClassSplitSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventTimeTable(EventTimeTable eventTimeTable, ScoringEngineDbContext transactionDbContext = null)
        {
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventTimeTable).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventTimeTable).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateEventTimeTableDetailedItem(EventTimeTableDetailedItem eventTimeTableDetailedItem, ScoringEngineDbContext transactionDbContext = null)
        {
            // A detailed item is written independently of its EventTimeTable. UpdateEventTimeTable
            // marks only its own root entry, so item edits need this method or a tracking context.
            if (transactionDbContext != null)
                transactionDbContext.Entry(eventTimeTableDetailedItem).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(eventTimeTableDetailedItem).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }

        public void UpdateAlvedorBroadcastSetting(AlvedorBroadcastSetting alvedorBroadcastSetting, ScoringEngineDbContext transactionDbContext = null)
        {
            // This follows the same rule as the rest: with transactionDbContext the change waits
            // for the caller's save; otherwise it is committed before the method returns.
            if (transactionDbContext != null)
                transactionDbContext.Entry(alvedorBroadcastSetting).State = EntityState.Modified;
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Entry(alvedorBroadcastSetting).State = EntityState.Modified;
                    db.SaveChanges();

                }
            }
        }
    }
}
