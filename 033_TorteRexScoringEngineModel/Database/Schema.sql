CREATE TABLE "AlvedorBroadcastSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_AlvedorBroadcastSetting" PRIMARY KEY AUTOINCREMENT,
    "IsAutoStart" INTEGER NOT NULL,
    "RefreshSeconds" INTEGER NOT NULL,
    "IsAlvedorDataverseSyncEnabled" INTEGER NOT NULL,
    "IsTorteRexCloudSyncEnabled" INTEGER NOT NULL,
    "IsLocalFileCreationEnabled" INTEGER NOT NULL,
    "LocalFileCreationFolder" TEXT NULL
);


CREATE TABLE "AlvedorDataverseSync" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_AlvedorDataverseSync" PRIMARY KEY AUTOINCREMENT,
    "UTCDateTime" TEXT NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "RowLID" INTEGER NOT NULL
);


CREATE TABLE "AnnouncerSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_AnnouncerSetting" PRIMARY KEY AUTOINCREMENT,
    "IsEnabled" INTEGER NOT NULL,
    "Volume" INTEGER NOT NULL,
    "Voice" TEXT NULL,
    "Rate" INTEGER NOT NULL,
    "IsPracticeControlledPracticeChangesAnnounced" INTEGER NOT NULL,
    "IsPracticeControlledPracticeMinutesRemainingAnnounced" INTEGER NOT NULL,
    "PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute" INTEGER NOT NULL,
    "IsPracticeControlledPracticeAnnounceFifteenSecondIntervals" INTEGER NOT NULL,
    "IsPracticeDriverCheckInAnnounced" INTEGER NOT NULL,
    "PracticeDriverCheckInTypeID" INTEGER NOT NULL,
    "IsPracticeDriverAnnouncedEachLap" INTEGER NOT NULL,
    "PracticeDriverAnnouncedEachLapTypeID" INTEGER NOT NULL,
    "IsPracticePracticeTimesAnnounced" INTEGER NOT NULL,
    "IsPracticeOnlyTenthOfSecondAnnounced" INTEGER NOT NULL,
    "IsPracticeAnnounceSpeedTrap" INTEGER NOT NULL,
    "IsRaceAnnounceSpeedTrap" INTEGER NOT NULL,
    "IsPracticeAnnounceJokerLane" INTEGER NOT NULL,
    "PracticeJokerLaneAnnouncementTypeID" INTEGER NOT NULL,
    "IsPracticeDriverAnnouncedOnFinish" INTEGER NOT NULL,
    "PracticeDriverAnnouncedOnFinishTypeID" INTEGER NOT NULL,
    "IsRaceInformationAnnounced" INTEGER NOT NULL,
    "RaceInformationAnnouncementTypeID" INTEGER NOT NULL,
    "IsRaceInformationRaceOrderAnnounced" INTEGER NOT NULL,
    "RaceInformationRaceOrderAnnouncedTypeID" INTEGER NOT NULL,
    "IsRaceStartInitialCountdownTimeAnnounced" INTEGER NOT NULL,
    "IsRaceDriverCheckInAnnounced" INTEGER NOT NULL,
    "RaceDriverCheckInTypeID" INTEGER NOT NULL,
    "IsRaceStartCountdownMinutesAnnounced" INTEGER NOT NULL,
    "RaceStartCountdownMinutesAnnouncedStart" INTEGER NOT NULL,
    "IsRaceStartCountdownAnnounceFifteenSecondIntervals" INTEGER NOT NULL,
    "IsRaceStartCountdownSecondsAnnounced" INTEGER NOT NULL,
    "RaceStartCountdownSecondsAnnouncedStart" INTEGER NOT NULL,
    "RaceStartCountdownSecondsAnnouncedFinish" INTEGER NOT NULL,
    "IsRaceStartCountdownAnnounceLessThanFiveSeconds" INTEGER NOT NULL,
    "IsRaceUnknownTransponderAnnouncedEachLap" INTEGER NOT NULL,
    "IsRaceDriverAnnouncedEachLap" INTEGER NOT NULL,
    "RaceDriverAnnouncedEachLapTypeID" INTEGER NOT NULL,
    "IsRaceDriverAnnouncedEachLapWhenLapInvalid" INTEGER NOT NULL,
    "IsRaceLapTimeAnnouncedEachLap" INTEGER NOT NULL,
    "RaceLapTimeAnnouncedEachLapTypeID" INTEGER NOT NULL,
    "IsRaceDriverFinalLapsAnnounced" INTEGER NOT NULL,
    "RaceDriverFinalLapsAnnouncedStartingLap" INTEGER NOT NULL,
    "IsRaceLapPositionAnnouncedEachLap" INTEGER NOT NULL,
    "IsRaceAnnounceJokerLane" INTEGER NOT NULL,
    "RaceJokerLaneAnnouncementTypeID" INTEGER NOT NULL,
    "IsRaceTopDriversAnnounced" INTEGER NOT NULL,
    "RaceTopDriversAnnouncedCount" INTEGER NOT NULL,
    "RaceTopDriversAnnouncedTypeID" INTEGER NOT NULL,
    "RaceTopDriversAnnouncedIntervalSeconds" INTEGER NOT NULL,
    "IsRaceTopDriversAnnouncedWithPace" INTEGER NOT NULL,
    "IsRaceTopDriversAnnouncedWithLapCount" INTEGER NOT NULL,
    "IsRaceTopDriversAnnouncedWithLapsLeft" INTEGER NOT NULL,
    "IsRaceLapTrafficAnnounced" INTEGER NOT NULL,
    "RaceLapTrafficAnnouncedTypeID" INTEGER NOT NULL,
    "IsRaceOverallFinalLapsAnnounced" INTEGER NOT NULL,
    "RaceOverallFinalLapsAnnouncedStartingLap" INTEGER NOT NULL,
    "IsRaceClockMinutesRemainingAnnounced" INTEGER NOT NULL,
    "RaceClockMinutesRemainingAnnouncedStartingAtMinute" INTEGER NOT NULL,
    "IsRaceClockAnnounceFifteenSecondIntervals" INTEGER NOT NULL,
    "IsRaceFinishCountdownSecondsAnnounced" INTEGER NOT NULL,
    "RaceFinishCountdownSecondsAnnouncedStart" INTEGER NOT NULL,
    "IsRaceDriverAnnouncedOnFinish" INTEGER NOT NULL,
    "RaceDriverAnnouncedOnFinishTypeID" INTEGER NOT NULL,
    "IsRaceFinishingTimesAnnounced" INTEGER NOT NULL,
    "IsRaceDriversFinishedAnnounced" INTEGER NOT NULL,
    "IsRaceCompleteAnnounced" INTEGER NOT NULL,
    "IsCustomAnnouncement1Announced" INTEGER NOT NULL,
    "CustomAnnouncement1" TEXT NULL,
    "IsCustomAnnouncement2Announced" INTEGER NOT NULL,
    "CustomAnnouncement2" TEXT NULL,
    "IsCustomAnnouncement3Announced" INTEGER NOT NULL,
    "CustomAnnouncement3" TEXT NULL
);


CREATE TABLE "ArchiveSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_ArchiveSetting" PRIMARY KEY AUTOINCREMENT,
    "IsPracticeDriverSessionArchived" INTEGER NOT NULL,
    "IsControlledPracticeSessionArchived" INTEGER NOT NULL,
    "IsLineupArchived" INTEGER NOT NULL,
    "IsRaceResultArchived" INTEGER NOT NULL,
    "IsRaceResultEditorArchived" INTEGER NOT NULL,
    "IsPDFCreated" INTEGER NOT NULL,
    "PDFFolder" TEXT NULL,
    "IsPNGCreated" INTEGER NOT NULL,
    "PNGFolder" TEXT NULL,
    "IsExcelCreated" INTEGER NOT NULL,
    "ExcelFolder" TEXT NULL,
    "IsWordCreated" INTEGER NOT NULL,
    "WordFolder" TEXT NULL
);


CREATE TABLE "BroadcastSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_BroadcastSetting" PRIMARY KEY AUTOINCREMENT,
    "IsAutoStart" INTEGER NOT NULL,
    "IsSyncingDuringRacing" INTEGER NOT NULL,
    "GPSUpdateMilliseconds" INTEGER NOT NULL
);


CREATE TABLE "CalneVoSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_CalneVoSetting" PRIMARY KEY AUTOINCREMENT,
    "IsIntegrationOn" INTEGER NOT NULL,
    "APIKey" TEXT NULL,
    "IsImportingTransponders" INTEGER NOT NULL,
    "IsImportingRounds" INTEGER NOT NULL
);


CREATE TABLE "CalneVoSync" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_CalneVoSync" PRIMARY KEY AUTOINCREMENT,
    "UTCDateTime" TEXT NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "RowLID" INTEGER NOT NULL
);


CREATE TABLE "CloudSync" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_CloudSync" PRIMARY KEY AUTOINCREMENT,
    "UTCDateTime" TEXT NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "RowLID" INTEGER NOT NULL
);


CREATE TABLE "Country" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_Country" PRIMARY KEY,
    "Name" TEXT NOT NULL,
    "Abbreviation" TEXT NOT NULL,
    "AbbreviationThreeLetter" TEXT NULL,
    "Longitude" decimal(9,0) NULL,
    "Latitude" decimal(9,0) NULL
);


CREATE TABLE "DataSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_DataSetting" PRIMARY KEY AUTOINCREMENT,
    "DatabaseBackupFilePath" TEXT NULL
);


CREATE TABLE "DeviceCenterSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_DeviceCenterSetting" PRIMARY KEY AUTOINCREMENT,
    "IsAutoStart" INTEGER NOT NULL,
    "IsServiceModuleOn" INTEGER NOT NULL,
    "ServiceModuleAllowedGuestConnections" INTEGER NOT NULL,
    "ServiceModuleAllowedValidatedConnections" INTEGER NOT NULL,
    "ServiceModuleValidationPassword" TEXT NULL,
    "ServiceModuleAllowedChildConnections" INTEGER NOT NULL,
    "ServiceClientIsChildAutoReconnect" INTEGER NOT NULL,
    "ServiceClientChildAutoReconnectIntervalSeconds" INTEGER NOT NULL,
    "IsRMonitorModuleOn" INTEGER NOT NULL,
    "RMonitorModulePortNumber" INTEGER NOT NULL,
    "IsMultiLoopTimingModuleOn" INTEGER NOT NULL,
    "MultiLoopTimingModulePortNumber" INTEGER NOT NULL,
    "MultiLoopTimingModuleHeartbeatRecordRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleCompleteLapResultsRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleFlagInformationRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleInvalidLapInformationRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleCurrentRunInformationRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleAnnouncementInformationRepeatSeconds" INTEGER NOT NULL,
    "MultiLoopTimingModuleVersionInformationRepeatSeconds" INTEGER NOT NULL,
    "IsLightSensorModuleOn" INTEGER NOT NULL,
    "LightSensorModulePortName" TEXT NULL,
    "IsRIDEModuleOn" INTEGER NOT NULL,
    "RIDEModulePortName" TEXT NULL,
    "IsRaceAmericaSpeedTrapOn" INTEGER NOT NULL,
    "RaceAmericaSpeedTrapPortName" TEXT NULL,
    "RaceAmericaSpeedTrapLengthFeet" decimal(2,5) NOT NULL,
    "AxisCameraPortNumber" INTEGER NOT NULL,
    "IsLorreFenModuleOn" INTEGER NOT NULL,
    "LorreFenRefreshSeconds" INTEGER NOT NULL,
    "LorreFenOutputLocationTypeID" INTEGER NOT NULL,
    "LorreFenFilePath" TEXT NULL,
    "LorreFenFileName" TEXT NULL,
    "LorreFenSecondsDecimalPlacesToDisplay" INTEGER NOT NULL,
    "IsRaceLightModuleOn" INTEGER NOT NULL,
    "RaceLightModulePortName" TEXT NULL,
    "RaceLightModuleDelayMilliseconds" INTEGER NOT NULL,
    "RaceLightModuleStartMilliseconds" INTEGER NOT NULL,
    "RaceLightModuleFinishMilliseconds" INTEGER NOT NULL
);


CREATE TABLE "Driver" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_Driver" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "PGID" INTEGER NULL,
    "CalneVoPilotID" INTEGER NULL,
    "IsActive" INTEGER NOT NULL,
    "FirstName" TEXT NOT NULL,
    "LastName" TEXT NOT NULL,
    "NickName" TEXT NULL,
    "PhoneticName" TEXT NOT NULL,
    "TeamName" TEXT NULL,
    "Picture" BLOB NULL,
    "Ability" INTEGER NOT NULL
);


CREATE TABLE "EventContingencyProgram" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_EventContingencyProgram" PRIMARY KEY,
    "OnlineRegistrationEventID" INTEGER NOT NULL,
    "Title" TEXT NULL,
    "Description" TEXT NULL,
    "AdditionalInfoURL" TEXT NULL,
    "PayoutPositions" INTEGER NULL
);


CREATE TABLE "EventNumberColor" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventNumberColor" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "Number" INTEGER NOT NULL,
    "PrimaryColor" TEXT NOT NULL,
    "SecondaryColor" TEXT NOT NULL
);


CREATE TABLE "FlagSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_FlagSetting" PRIMARY KEY AUTOINCREMENT,
    "IsFlagOptionsVisible" INTEGER NOT NULL
);


CREATE TABLE "FlagtronicsSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_FlagtronicsSetting" PRIMARY KEY AUTOINCREMENT,
    "TrackDirectorIsOn" INTEGER NOT NULL,
    "TrackDirectorConnectionTypeID" INTEGER NOT NULL,
    "TrackDirectorPortName" TEXT NULL,
    "TrackDirectorIPAddress" TEXT NULL,
    "TrackDirectorURL" TEXT NULL,
    "TrackDirectorIsReadOnly" INTEGER NOT NULL
);


CREATE TABLE "FPVFrequency" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_FPVFrequency" PRIMARY KEY,
    "Band" TEXT NOT NULL,
    "Channel" INTEGER NOT NULL,
    "Frequency" INTEGER NOT NULL
);


CREATE TABLE "GeneralSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_GeneralSetting" PRIMARY KEY AUTOINCREMENT,
    "IsChildDatabase" INTEGER NOT NULL,
    "LastTrackLID" INTEGER NULL,
    "LastEventLID" INTEGER NULL,
    "LastRoundLID" INTEGER NULL,
    "LastRaceLID" INTEGER NULL,
    "LastRoundTypeID" INTEGER NULL,
    "LastHeatSeedingTypeID" INTEGER NULL,
    "ApplySmartCapitalization" INTEGER NOT NULL,
    "DriverSearchBehaviorTypeID" INTEGER NOT NULL,
    "SwitchRoundBehaviorID" INTEGER NOT NULL,
    "DragLaneTypeID" INTEGER NOT NULL,
    "DriverDisplayTypeID" INTEGER NOT NULL,
    "VehicleTypeID" INTEGER NOT NULL,
    "NameDisplayOrderID" INTEGER NOT NULL,
    "PracticeRoundName" TEXT NOT NULL,
    "PracticeRoundAbbreviation" TEXT NOT NULL,
    "SeedingRoundName" TEXT NOT NULL,
    "SeedingRoundAbbreviation" TEXT NOT NULL,
    "QualifyingRoundName" TEXT NOT NULL,
    "QualifyingRoundAbbreviation" TEXT NOT NULL,
    "SuperPoleRoundName" TEXT NOT NULL,
    "SuperPoleRoundAbbreviation" TEXT NOT NULL,
    "LastChanceQualifierRoundName" TEXT NOT NULL,
    "LastChanceQualifierRoundAbbreviation" TEXT NOT NULL,
    "MainRoundName" TEXT NOT NULL,
    "MainRoundAbbreviation" TEXT NOT NULL,
    "LadderMainDisplayTypeID" INTEGER NOT NULL,
    "DateDisplayTypeID" INTEGER NOT NULL,
    "TimeDisplayTypeID" INTEGER NOT NULL,
    "TemperatureDisplayTypeID" INTEGER NOT NULL,
    "MeasurementUnitTypeID" INTEGER NOT NULL,
    "IsClearDuplicateTransponderNumbersWhenAddingNew" INTEGER NOT NULL,
    "IsPromptBeforeClearingDuplicateTransponderNumbers" INTEGER NOT NULL,
    "IsStartNextRaceVisible" INTEGER NOT NULL,
    "IsOneKeyManualNumbersAllowedOnRaceScreen" INTEGER NOT NULL,
    "IsOneKeyManualNumPadAllowedOnRaceScreen" INTEGER NOT NULL,
    "DisplayZoom" INTEGER NOT NULL,
    "HeartbeatTimerIntervalMilliseconds" INTEGER NOT NULL,
    "IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive" INTEGER NOT NULL,
    "IsLiveRecalculationOutOfOrderPassingNumberTriggerActive" INTEGER NOT NULL,
    "LiveRecalculationOutOfOrderTriggerLimitMilliseconds" INTEGER NOT NULL,
    "IsFinishRaceDecoderRetrievalActive" INTEGER NOT NULL,
    "IsFinishRaceDecoderRetrievalAlertDisplayActive" INTEGER NOT NULL,
    "IsFinishRaceDecoderRetrievalRecalculateIfFoundActive" INTEGER NOT NULL,
    "SaveRecordsTimerIntervalSeconds" INTEGER NOT NULL
);


CREATE TABLE "GlobalChassisManufacturer" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_GlobalChassisManufacturer" PRIMARY KEY,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "SoftwareEditionID" INTEGER NOT NULL
);


CREATE TABLE "GlobalManufacturer" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_GlobalManufacturer" PRIMARY KEY,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "SoftwareEditionID" INTEGER NOT NULL
);


CREATE TABLE "GlobalRaceClassCategory" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_GlobalRaceClassCategory" PRIMARY KEY,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "SoftwareEditionID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL
);


CREATE TABLE "GlobalTrackType" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_GlobalTrackType" PRIMARY KEY,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "SoftwareEditionID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL
);


CREATE TABLE "GPSRecord" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_GPSRecord" PRIMARY KEY AUTOINCREMENT,
    "TransponderNumber" INTEGER NOT NULL,
    "DecoderMicroseconds" INTEGER NOT NULL,
    "DecoderMicrosecondsUTCAdjustment" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "Latitude" REAL NOT NULL,
    "Longitude" REAL NOT NULL,
    "SpeedKPH" REAL NOT NULL
);


CREATE TABLE "GPSSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_GPSSetting" PRIMARY KEY AUTOINCREMENT,
    "IsFlagColorSyncedWithRace" INTEGER NOT NULL,
    "IsAutomaticX2LinkMapSync" INTEGER NOT NULL
);


CREATE TABLE "LightSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_LightSetting" PRIMARY KEY AUTOINCREMENT,
    "IsStartLightForAllLanes" INTEGER NOT NULL,
    "StartLightTypeID" INTEGER NOT NULL
);


CREATE TABLE "PassingRecord" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PassingRecord" PRIMARY KEY AUTOINCREMENT,
    "TypeID" INTEGER NOT NULL,
    "DecoderOrderNumber" INTEGER NOT NULL,
    "IsStagingLine" INTEGER NOT NULL,
    "IsStartTrigger" INTEGER NOT NULL,
    "IsSixtyFootLine" INTEGER NOT NULL,
    "IsMidLine" INTEGER NOT NULL,
    "IsHoleShot" INTEGER NOT NULL,
    "IsLapCounter" INTEGER NOT NULL,
    "IsFinishLine" INTEGER NOT NULL,
    "SectorOrderNumberBefore" INTEGER NOT NULL,
    "SectorOrderNumberAfter" INTEGER NOT NULL,
    "SplitOrderNumberBefore" INTEGER NOT NULL,
    "SplitOrderNumberAfter" INTEGER NOT NULL,
    "SegmentOrderNumberBefore" INTEGER NULL,
    "SegmentOrderNumberAfter" INTEGER NULL,
    "IsJokerLaneTrigger" INTEGER NOT NULL,
    "JokerLaneOrderNumber" INTEGER NULL,
    "PitLaneOrderNumberBefore" INTEGER NULL,
    "PitLaneOrderNumberAfter" INTEGER NULL,
    "SpeedTrapOrderNumberBefore" INTEGER NULL,
    "SpeedTrapOrderNumberAfter" INTEGER NULL,
    "SpeedTrapBeforeLengthMeters" decimal(5,3) NULL,
    "DecoderMicroseconds" INTEGER NULL,
    "DecoderMicrosecondsUTCAdjustment" INTEGER NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "ReceivedDateTimeUTC" TEXT NOT NULL,
    "ManualNumber" INTEGER NULL,
    "IsForced" INTEGER NOT NULL,
    "TransponderTypeID" INTEGER NULL,
    "TransponderNumber" INTEGER NULL,
    "CarID" INTEGER NULL,
    "VideoFrequency" INTEGER NULL,
    "LaneNumber" INTEGER NULL,
    "PassingNumber" INTEGER NULL,
    "NumberOfHits" INTEGER NULL,
    "SignalStrength" INTEGER NULL,
    "Voltage" decimal(2,1) NULL,
    "TemperatureCelcius" INTEGER NULL,
    "RawRecordData" TEXT NOT NULL
);


CREATE TABLE "PracticeCameraSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeCameraSetting" PRIMARY KEY AUTOINCREMENT,
    "IsCameraSwitching" INTEGER NOT NULL,
    "TriggerFileFolder" TEXT NULL,
    "IdleCamera" TEXT NULL,
    "CameraSwitchTriggerTypeID" INTEGER NOT NULL,
    "SeedLapSeconds" decimal(9,6) NOT NULL,
    "FollowDriverSeconds" INTEGER NOT NULL
);


CREATE TABLE "PracticeSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeSetting" PRIMARY KEY AUTOINCREMENT,
    "IsRunningControlledPractice" INTEGER NOT NULL,
    "SessionLengthSeconds" INTEGER NOT NULL,
    "SessionSwitchLengthSeconds" INTEGER NOT NULL,
    "IsClosePracticeSessionsWhenSwitchEnds" INTEGER NOT NULL,
    "StartTypeID" INTEGER NOT NULL,
    "LapModeID" INTEGER NOT NULL,
    "MinimumLapTimeSeconds" TEXT NOT NULL,
    "MaximumLapTimeSeconds" TEXT NOT NULL,
    "IsSpeedTrapMaximumEnabled" INTEGER NOT NULL,
    "SpeedTrapMaximumSpeedKPH" decimal(3,3) NOT NULL,
    "IsGPSSpeedDisqualifyEnabled" INTEGER NOT NULL,
    "GPSSpeedDisqualifyKPH" decimal(3,3) NOT NULL,
    "PaceTimeMinutes" INTEGER NOT NULL,
    "ExceededTimeMinutes" INTEGER NOT NULL,
    "PracticeDisplayModeID" INTEGER NOT NULL,
    "IsUsingPermanentCarNumbers" INTEGER NOT NULL,
    "RowsDisplayed" INTEGER NOT NULL,
    "DisplayBox1TypeID" INTEGER NOT NULL,
    "DisplayBox2TypeID" INTEGER NOT NULL,
    "DisplayBox3TypeID" INTEGER NOT NULL,
    "IsDriverIdleClose" INTEGER NOT NULL,
    "DriverIdleCloseSeconds" INTEGER NOT NULL,
    "IsLapLimit" INTEGER NOT NULL,
    "LapLimitCount" INTEGER NOT NULL
);


CREATE TABLE "PrinterSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PrinterSetting" PRIMARY KEY AUTOINCREMENT,
    "PrimaryPrinter" TEXT NULL,
    "PrimaryPrinterNumberOfCopies" INTEGER NOT NULL,
    "PrimaryPrinterPageSizeID" INTEGER NOT NULL,
    "SecondaryPrinter" TEXT NULL,
    "SecondaryPrinterNumberOfCopies" INTEGER NOT NULL,
    "SecondaryPrinterPageSizeID" INTEGER NOT NULL,
    "ReceiptPrinter" TEXT NULL,
    "ReceiptPrinterNumberOfCopies" INTEGER NOT NULL,
    "IsUsingMinimumInk" INTEGER NOT NULL,
    "IsPracticeSessionAutoPrinting" INTEGER NOT NULL,
    "IsCompletedControlledPracticeSessionAutoPrinting" INTEGER NOT NULL,
    "IsLineupCreationAutoPrinting" INTEGER NOT NULL,
    "IsLineupBumpUpsAutoPrinting" INTEGER NOT NULL,
    "IsRaceResultAutoPrinting" INTEGER NOT NULL,
    "IsRaceResultEditorAutoPrinting" INTEGER NOT NULL,
    "IsReceiptPracticeSessionAutoPrinting" INTEGER NOT NULL,
    "IsReceiptRaceResultAutoPrinting" INTEGER NOT NULL,
    "IsReceiptSpeedTrapAlertAutoPrinting" INTEGER NOT NULL
);


CREATE TABLE "RaceCameraSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceCameraSetting" PRIMARY KEY AUTOINCREMENT,
    "IsCameraSwitching" INTEGER NOT NULL,
    "TriggerFileFolder" TEXT NULL,
    "IdleCamera" TEXT NULL,
    "CameraSwitchTriggerTypeID" INTEGER NOT NULL,
    "SeedLapSeconds" decimal(9,6) NOT NULL
);


CREATE TABLE "RaceSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceSetting" PRIMARY KEY AUTOINCREMENT,
    "ToolIDWhenRaceSelected" INTEGER NOT NULL,
    "ToolIDWhenRaceStarted" INTEGER NOT NULL
);


CREATE TABLE "ReportSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_ReportSetting" PRIMARY KEY AUTOINCREMENT,
    "IsPermanentNumberGraphicsShown" INTEGER NOT NULL,
    "IsDriverCountryFlagsAndAbbreviations" INTEGER NOT NULL,
    "LineupReportTypeID" INTEGER NOT NULL,
    "IsGridRowVisibleOnLineups" INTEGER NOT NULL,
    "IsRaceClassVisibleOnLineups" INTEGER NOT NULL,
    "TransponderTypeIDShownOnLineupsCondensed" INTEGER NOT NULL,
    "IsEventRegistrationSummaryOnLineups" INTEGER NOT NULL,
    "IsDetailedTimeTableTimesOnLineups" INTEGER NOT NULL,
    "StagingReportTypeID" INTEGER NOT NULL,
    "IsRaceClassVisibleOnStaging" INTEGER NOT NULL,
    "IsDriverNameVisibleOnStaging" INTEGER NOT NULL,
    "IsDetailedTimeTableTimesOnStaging" INTEGER NOT NULL,
    "IsRaceResultSplitPerClass" INTEGER NOT NULL,
    "RaceResultColumn1StatisticTypeID" INTEGER NOT NULL,
    "RaceResultColumn2StatisticTypeID" INTEGER NOT NULL,
    "RaceResultColumn3StatisticTypeID" INTEGER NOT NULL,
    "RaceResultColumn4StatisticTypeID" INTEGER NOT NULL,
    "IsTQIndicatorVisible" INTEGER NOT NULL,
    "IsHSIndicatorVisible" INTEGER NOT NULL,
    "IsTQListInRaceResults" INTEGER NOT NULL,
    "TQListInRaceResultsCount" INTEGER NOT NULL,
    "IsLapsInRaceResults" INTEGER NOT NULL,
    "IsPaceAfterEachLapInRaceResults" INTEGER NOT NULL,
    "IsSectorsInRaceResults" INTEGER NOT NULL,
    "DragRaceResultFirstRowDisplayTypeID" INTEGER NOT NULL
);


CREATE TABLE "Series" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_Series" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "AlvedorID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "Name" TEXT NOT NULL,
    "SeasonAbbreviation" TEXT NULL,
    "SeasonYear" INTEGER NULL,
    "TypeID" INTEGER NOT NULL,
    "StartDate" TEXT NOT NULL,
    "EndDate" TEXT NOT NULL,
    "TieBreakerRuleID" INTEGER NOT NULL,
    "LastRefreshDateTime" TEXT NULL,
    "LastSyncTimeZoneID" TEXT NULL,
    "LastSyncDateTimeUTC" TEXT NULL,
    "Description" TEXT NULL,
    "AttendancePoints" TEXT NOT NULL,
    "AttendancePointsAfterNumberOfEvents" INTEGER NOT NULL,
    "NumberOfDrops" INTEGER NOT NULL,
    "NumberOfDropsTypeID" INTEGER NOT NULL,
    "NumberOfEventsRegisteredInRaceClass" INTEGER NOT NULL,
    "NumberOfEventsFinishedInRaceClass" INTEGER NOT NULL,
    "ParticipationPoints" TEXT NOT NULL,
    "QualifyingPointSourceTypeID" INTEGER NOT NULL,
    "QualifyingPositionSourceTypeID" INTEGER NOT NULL,
    "QualifyingNoPositionPoints" TEXT NOT NULL,
    "AdditionalPointsTQ" TEXT NOT NULL,
    "MainRacePointsLapInFirst" TEXT NOT NULL,
    "MainRacePointsLapInSecond" TEXT NOT NULL,
    "MainRacePointsLapInThird" TEXT NOT NULL,
    "MainRacePointsEachLap" TEXT NOT NULL,
    "FinalResultsPointSourceTypeID" INTEGER NOT NULL,
    "FinalResultsPositionSourceTypeID" INTEGER NOT NULL,
    "FinalResultsNoPositionPoints" TEXT NOT NULL,
    "IsNotInMainForFinalResultsReplacementEnabled" INTEGER NOT NULL,
    "NotInMainForFinalResultsReplacement" TEXT NOT NULL,
    "IsDisqualificationForFinalResultsReplacementEnabled" INTEGER NOT NULL,
    "DisqualificationForFinalResultsReplacement" TEXT NOT NULL,
    "IsDidNotStartForFinalResultsReplacementEnabled" INTEGER NOT NULL,
    "DidNotStartForFinalResultsReplacement" TEXT NOT NULL,
    "IsDidNotFinishForFinalResultsReplacementEnabled" INTEGER NOT NULL,
    "DidNotFinishForFinalResultsReplacement" TEXT NOT NULL,
    "IsPermanentNumberVisible" INTEGER NOT NULL,
    "IsManufacturerShownInReport" INTEGER NOT NULL,
    "IsTieBreakerShownInReport" INTEGER NOT NULL,
    "IsTotalPointsWithoutDropsShownInReport" INTEGER NOT NULL,
    "IsTotalPointsAdjustmentShownInReport" INTEGER NOT NULL,
    "IsEventsRegisteredCountShownInReport" INTEGER NOT NULL,
    "IsEventsFinishedCountShownInReport" INTEGER NOT NULL,
    "IsTopQualifierIndicatorShownInReport" INTEGER NOT NULL,
    "IsTopQualifierCountShownInReport" INTEGER NOT NULL,
    "IsTopFinishCountsShownInReport" INTEGER NOT NULL,
    "IsQualifyingRoundsPointsBreakdownShownInReport" INTEGER NOT NULL,
    "IsFinalPositionPerEventShownInReport" INTEGER NOT NULL,
    "IsEventDetailsShownInReport" INTEGER NOT NULL,
    "IsEventDetailsNameShownInReport" INTEGER NOT NULL,
    "IsOnlyTopPositionsInReport" INTEGER NOT NULL,
    "TopPositionsInReport" INTEGER NOT NULL,
    "IsOnlyPositionsWithPointsInReport" INTEGER NOT NULL
);


CREATE TABLE "SMSSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SMSSetting" PRIMARY KEY AUTOINCREMENT,
    "IsAutomaticSMSOnPracticeSessionFinish" INTEGER NOT NULL,
    "IsAutomaticSMSOnPracticeSessionEditSave" INTEGER NOT NULL,
    "IsAutomaticSMSOnBumpUps" INTEGER NOT NULL,
    "IsAutomaticSMSOnRaceFinish" INTEGER NOT NULL,
    "IsAutomaticSMSOnRaceEditSave" INTEGER NOT NULL
);


CREATE TABLE "SoundSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SoundSetting" PRIMARY KEY AUTOINCREMENT,
    "IsEnabled" INTEGER NOT NULL,
    "Volume" INTEGER NOT NULL,
    "Balance" INTEGER NOT NULL,
    "PracticeSoundsControlledPracticeStart" INTEGER NOT NULL,
    "PracticeSoundsControlledPracticeStartFilePath" TEXT NULL,
    "PracticeSoundsControlledPracticeFinish" INTEGER NOT NULL,
    "PracticeSoundsControlledPracticeFinishFilePath" TEXT NULL,
    "PracticeSoundsLapCrossed" INTEGER NOT NULL,
    "PracticeSoundsLapCrossedFilePath" TEXT NULL,
    "PracticeSoundsInvalidLap" INTEGER NOT NULL,
    "PracticeSoundsInvalidLapFilePath" TEXT NULL,
    "PracticeSoundsJokerLaneCrossed" INTEGER NOT NULL,
    "PracticeSoundsJokerLaneCrossedFilePath" TEXT NULL,
    "PracticeSoundsGPSSpeedDisqualify" INTEGER NOT NULL,
    "PracticeSoundsGPSSpeedDisqualifyFilePath" TEXT NULL,
    "RaceSoundsStartOfTheRace" INTEGER NOT NULL,
    "RaceSoundsStartOfTheRaceFilePath" TEXT NULL,
    "RaceSoundsCountdownToStart" INTEGER NOT NULL,
    "RaceSoundsCountdownToStartFilePath" TEXT NULL,
    "RaceSoundsLapCrossed" INTEGER NOT NULL,
    "RaceSoundsLapCrossedFilePath" TEXT NULL,
    "RaceSoundsLapCrossedAsLeader" INTEGER NOT NULL,
    "RaceSoundsLapCrossedAsLeaderFilePath" TEXT NULL,
    "RaceSoundsLapCrossedAsLeaderWithTQ" INTEGER NOT NULL,
    "RaceSoundsLapCrossedAsLeaderWithTQFilePath" TEXT NULL,
    "RaceSoundsDecoderNumberCrossed" INTEGER NOT NULL,
    "RaceSoundsDecoderNumber" INTEGER NOT NULL,
    "RaceSoundsDecoderNumberCrossedFilePath" TEXT NULL,
    "RaceSoundsPhotocellDetected" INTEGER NOT NULL,
    "RaceSoundsPhotocellDetectedFilePath" TEXT NULL,
    "RaceSoundsUnknownTransponder" INTEGER NOT NULL,
    "RaceSoundsUnknownTransponderFilePath" TEXT NULL,
    "RaceSoundsInvalidLap" INTEGER NOT NULL,
    "RaceSoundsInvalidLapFilePath" TEXT NULL,
    "RaceSoundsJokerLaneCrossed" INTEGER NOT NULL,
    "RaceSoundsJokerLaneCrossedFilePath" TEXT NULL,
    "RaceSoundsGPSSpeedDisqualify" INTEGER NOT NULL,
    "RaceSoundsGPSSpeedDisqualifyFilePath" TEXT NULL,
    "RaceSoundsGreenFlag" INTEGER NOT NULL,
    "RaceSoundsGreenFlagFilePath" TEXT NULL,
    "RaceSoundsYellowFlag" INTEGER NOT NULL,
    "RaceSoundsYellowFlagFilePath" TEXT NULL,
    "RaceSoundsRedFlag" INTEGER NOT NULL,
    "RaceSoundsRedFlagFilePath" TEXT NULL,
    "RaceSoundsEndOfTheRace" INTEGER NOT NULL,
    "RaceSoundsEndOfTheRaceFilePath" TEXT NULL,
    "CustomSounds1" INTEGER NOT NULL,
    "CustomSounds1FilePath" TEXT NULL,
    "CustomSounds2" INTEGER NOT NULL,
    "CustomSounds2FilePath" TEXT NULL,
    "CustomSounds3" INTEGER NOT NULL,
    "CustomSounds3FilePath" TEXT NULL
);


CREATE TABLE "State" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_State" PRIMARY KEY,
    "Name" TEXT NOT NULL,
    "Abbreviation" TEXT NOT NULL,
    "CountryCode" TEXT NOT NULL,
    "Sort" INTEGER NULL
);


CREATE TABLE "SystemVersion" (
    "Database" INTEGER NOT NULL CONSTRAINT "PK_SystemVersion" PRIMARY KEY,
    "GlobalTable" INTEGER NOT NULL
);


CREATE TABLE "TimingColorSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TimingColorSetting" PRIMARY KEY AUTOINCREMENT,
    "ChaseGroupingsFirstSeconds" INTEGER NOT NULL,
    "ChaseGroupingsFirstColor" TEXT NOT NULL,
    "ChaseGroupingsSecondSeconds" INTEGER NOT NULL,
    "ChaseGroupingsSecondColor" TEXT NOT NULL,
    "ColorNotCheckedIn" TEXT NOT NULL,
    "ColorLapCrossed" TEXT NOT NULL,
    "ColorInvalidLap" TEXT NOT NULL,
    "ColorExceededTime" TEXT NOT NULL,
    "ColorLastLapFastest" TEXT NOT NULL,
    "ColorLastLapBad" TEXT NOT NULL,
    "ColorFastestLapOfRace" TEXT NOT NULL,
    "ColorSectorActive" TEXT NOT NULL,
    "ColorSegmentActive" TEXT NOT NULL,
    "ColorJokerLaneActive" TEXT NOT NULL,
    "ColorPitLaneActive" TEXT NOT NULL,
    "ColorSpeedTrapActive" TEXT NOT NULL,
    "ColorFinalLap" TEXT NOT NULL,
    "ColorLapCrossedForFinish" TEXT NOT NULL,
    "ColorRaceComplete" TEXT NOT NULL
);


CREATE TABLE "TimingColumnSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TimingColumnSetting" PRIMARY KEY AUTOINCREMENT,
    "QueueStartCheckboxVisible" INTEGER NOT NULL,
    "QueueStartCheckboxOrderNumber" INTEGER NOT NULL,
    "PositionOrderNumber" INTEGER NOT NULL,
    "TransPaceVisible" INTEGER NOT NULL,
    "TransPaceOrderNumber" INTEGER NOT NULL,
    "CarNumberOrderNumber" INTEGER NOT NULL,
    "PermanentCarNumberOrderNumber" INTEGER NOT NULL,
    "DriverPictureVisible" INTEGER NOT NULL,
    "DriverPictureOrderNumber" INTEGER NOT NULL,
    "ManufacturerVisible" INTEGER NOT NULL,
    "ManufacturerOrderNumber" INTEGER NOT NULL,
    "ChassisManufacturerVisible" INTEGER NOT NULL,
    "ChassisManufacturerOrderNumber" INTEGER NOT NULL,
    "CountryFlagVisible" INTEGER NOT NULL,
    "CountryFlagOrderNumber" INTEGER NOT NULL,
    "GroupingsVisible" INTEGER NOT NULL,
    "GroupingsOrderNumber" INTEGER NOT NULL,
    "DriverNameVisible" INTEGER NOT NULL,
    "DriverNameOrderNumber" INTEGER NOT NULL,
    "DialInTimeVisible" INTEGER NOT NULL,
    "DialInTimeOrderNumber" INTEGER NOT NULL,
    "ReactionTimeVisible" INTEGER NOT NULL,
    "ReactionTimeOrderNumber" INTEGER NOT NULL,
    "SixtyFootTimeVisible" INTEGER NOT NULL,
    "SixtyFootTimeOrderNumber" INTEGER NOT NULL,
    "MidElapsedTimeVisible" INTEGER NOT NULL,
    "MidElapsedTimeOrderNumber" INTEGER NOT NULL,
    "FinalElapsedTimeVisible" INTEGER NOT NULL,
    "FinalElapsedTimeOrderNumber" INTEGER NOT NULL,
    "HoleShotTimeVisible" INTEGER NOT NULL,
    "HoleShotTimeOrderNumber" INTEGER NOT NULL,
    "LapsVisible" INTEGER NOT NULL,
    "LapsButtonsVisible" INTEGER NOT NULL,
    "LapsOrderNumber" INTEGER NOT NULL,
    "AdjustmentLapsVisible" INTEGER NOT NULL,
    "AdjustmentLapsButtonsVisible" INTEGER NOT NULL,
    "AdjustmentLapsOrderNumber" INTEGER NOT NULL,
    "AdjustmentTimeVisible" INTEGER NOT NULL,
    "AdjustmentTimeOrderNumber" INTEGER NOT NULL,
    "LapTimeVisible" INTEGER NOT NULL,
    "LapTimeOrderNumber" INTEGER NOT NULL,
    "SpeedVisible" INTEGER NOT NULL,
    "SpeedOrderNumber" INTEGER NOT NULL,
    "GPSSpeedVisible" INTEGER NOT NULL,
    "GPSSpeedOrderNumber" INTEGER NOT NULL,
    "RaceLineVisible" INTEGER NOT NULL,
    "RaceLineOrderNumber" INTEGER NOT NULL,
    "Sector1Visible" INTEGER NOT NULL,
    "Sector1OrderNumber" INTEGER NOT NULL,
    "Sector2Visible" INTEGER NOT NULL,
    "Sector2OrderNumber" INTEGER NOT NULL,
    "Sector3Visible" INTEGER NOT NULL,
    "Sector3OrderNumber" INTEGER NOT NULL,
    "Sector4Visible" INTEGER NOT NULL,
    "Sector4OrderNumber" INTEGER NOT NULL,
    "Sector5Visible" INTEGER NOT NULL,
    "Sector5OrderNumber" INTEGER NOT NULL,
    "Sector6Visible" INTEGER NOT NULL,
    "Sector6OrderNumber" INTEGER NOT NULL,
    "Sector7Visible" INTEGER NOT NULL,
    "Sector7OrderNumber" INTEGER NOT NULL,
    "Sector8Visible" INTEGER NOT NULL,
    "Sector8OrderNumber" INTEGER NOT NULL,
    "Sector9Visible" INTEGER NOT NULL,
    "Sector9OrderNumber" INTEGER NOT NULL,
    "Sector10Visible" INTEGER NOT NULL,
    "Sector10OrderNumber" INTEGER NOT NULL,
    "Sector11Visible" INTEGER NOT NULL,
    "Sector11OrderNumber" INTEGER NOT NULL,
    "Sector12Visible" INTEGER NOT NULL,
    "Sector12OrderNumber" INTEGER NOT NULL,
    "Sector13Visible" INTEGER NOT NULL,
    "Sector13OrderNumber" INTEGER NOT NULL,
    "Sector14Visible" INTEGER NOT NULL,
    "Sector14OrderNumber" INTEGER NOT NULL,
    "Sector15Visible" INTEGER NOT NULL,
    "Sector15OrderNumber" INTEGER NOT NULL,
    "Sector16Visible" INTEGER NOT NULL,
    "Sector16OrderNumber" INTEGER NOT NULL,
    "Sector17Visible" INTEGER NOT NULL,
    "Sector17OrderNumber" INTEGER NOT NULL,
    "Sector18Visible" INTEGER NOT NULL,
    "Sector18OrderNumber" INTEGER NOT NULL,
    "Sector19Visible" INTEGER NOT NULL,
    "Sector19OrderNumber" INTEGER NOT NULL,
    "Sector20Visible" INTEGER NOT NULL,
    "Sector20OrderNumber" INTEGER NOT NULL,
    "Segment1Visible" INTEGER NOT NULL,
    "Segment1OrderNumber" INTEGER NOT NULL,
    "Segment2Visible" INTEGER NOT NULL,
    "Segment2OrderNumber" INTEGER NOT NULL,
    "Segment3Visible" INTEGER NOT NULL,
    "Segment3OrderNumber" INTEGER NOT NULL,
    "Segment4Visible" INTEGER NOT NULL,
    "Segment4OrderNumber" INTEGER NOT NULL,
    "Segment5Visible" INTEGER NOT NULL,
    "Segment5OrderNumber" INTEGER NOT NULL,
    "Segment6Visible" INTEGER NOT NULL,
    "Segment6OrderNumber" INTEGER NOT NULL,
    "Segment7Visible" INTEGER NOT NULL,
    "Segment7OrderNumber" INTEGER NOT NULL,
    "Segment8Visible" INTEGER NOT NULL,
    "Segment8OrderNumber" INTEGER NOT NULL,
    "Segment9Visible" INTEGER NOT NULL,
    "Segment9OrderNumber" INTEGER NOT NULL,
    "Segment10Visible" INTEGER NOT NULL,
    "Segment10OrderNumber" INTEGER NOT NULL,
    "Segment11Visible" INTEGER NOT NULL,
    "Segment11OrderNumber" INTEGER NOT NULL,
    "Segment12Visible" INTEGER NOT NULL,
    "Segment12OrderNumber" INTEGER NOT NULL,
    "Segment13Visible" INTEGER NOT NULL,
    "Segment13OrderNumber" INTEGER NOT NULL,
    "Segment14Visible" INTEGER NOT NULL,
    "Segment14OrderNumber" INTEGER NOT NULL,
    "Segment15Visible" INTEGER NOT NULL,
    "Segment15OrderNumber" INTEGER NOT NULL,
    "Segment16Visible" INTEGER NOT NULL,
    "Segment16OrderNumber" INTEGER NOT NULL,
    "Segment17Visible" INTEGER NOT NULL,
    "Segment17OrderNumber" INTEGER NOT NULL,
    "Segment18Visible" INTEGER NOT NULL,
    "Segment18OrderNumber" INTEGER NOT NULL,
    "Segment19Visible" INTEGER NOT NULL,
    "Segment19OrderNumber" INTEGER NOT NULL,
    "Segment20Visible" INTEGER NOT NULL,
    "Segment20OrderNumber" INTEGER NOT NULL,
    "JokerLaneVisible" INTEGER NOT NULL,
    "JokerLaneOrderNumber" INTEGER NOT NULL,
    "PitTimeVisible" INTEGER NOT NULL,
    "PitTimeOrderNumber" INTEGER NOT NULL,
    "PitLastVisible" INTEGER NOT NULL,
    "PitLastOrderNumber" INTEGER NOT NULL,
    "PaceVisible" INTEGER NOT NULL,
    "PaceOrderNumber" INTEGER NOT NULL,
    "BehindLeadVisible" INTEGER NOT NULL,
    "BehindLeadOrderNumber" INTEGER NOT NULL,
    "BehindNextVisible" INTEGER NOT NULL,
    "BehindNextOrderNumber" INTEGER NOT NULL,
    "TimeVisible" INTEGER NOT NULL,
    "TimeOrderNumber" INTEGER NOT NULL,
    "ClockUpVisible" INTEGER NOT NULL,
    "ClockUpOrderNumber" INTEGER NOT NULL,
    "ClockDownVisible" INTEGER NOT NULL,
    "ClockDownOrderNumber" INTEGER NOT NULL,
    "AverageVisible" INTEGER NOT NULL,
    "AverageOrderNumber" INTEGER NOT NULL,
    "FastVisible" INTEGER NOT NULL,
    "FastOrderNumber" INTEGER NOT NULL,
    "Top2ConsecutiveVisible" INTEGER NOT NULL,
    "Top2ConsecutiveOrderNumber" INTEGER NOT NULL,
    "Top3ConsecutiveVisible" INTEGER NOT NULL,
    "Top3ConsecutiveOrderNumber" INTEGER NOT NULL,
    "LiveEQPVisible" INTEGER NOT NULL,
    "LiveEQPOrderNumber" INTEGER NOT NULL,
    "StartEQPVisible" INTEGER NOT NULL,
    "StartEQPOrderNumber" INTEGER NOT NULL,
    "TransponderInfoVisible" INTEGER NOT NULL,
    "TransponderInfoOrderNumber" INTEGER NOT NULL,
    "Top5AverageVisible" INTEGER NOT NULL,
    "Top5AverageOrderNumber" INTEGER NOT NULL,
    "Top10AverageVisible" INTEGER NOT NULL,
    "Top10AverageOrderNumber" INTEGER NOT NULL,
    "Top15AverageVisible" INTEGER NOT NULL,
    "Top15AverageOrderNumber" INTEGER NOT NULL,
    "SectorOrderNumberVisible" INTEGER NOT NULL,
    "SectorOrderNumberOrderNumber" INTEGER NOT NULL,
    "SectorTimeSinceLastLapVisible" INTEGER NOT NULL,
    "SectorTimeSinceLastLapOrderNumber" INTEGER NOT NULL,
    "TimePlusSectorTimeSinceLastLapVisible" INTEGER NOT NULL,
    "TimePlusSectorTimeSinceLastLapOrderNumber" INTEGER NOT NULL,
    "SplitOrderNumberVisible" INTEGER NOT NULL,
    "SplitOrderNumberOrderNumber" INTEGER NOT NULL,
    "SplitTimeSinceLastLapVisible" INTEGER NOT NULL,
    "SplitTimeSinceLastLapOrderNumber" INTEGER NOT NULL,
    "TimePlusSplitTimeSinceLastLapVisible" INTEGER NOT NULL,
    "TimePlusSplitTimeSinceLastLapOrderNumber" INTEGER NOT NULL,
    "StartPositionVisible" INTEGER NOT NULL,
    "StartPositionOrderNumber" INTEGER NOT NULL,
    "EstimatedFinishDateTimeVisible" INTEGER NOT NULL,
    "EstimatedFinishDateTimeOrderNumber" INTEGER NOT NULL,
    "PositionsChangedVisible" INTEGER NOT NULL,
    "PositionsChangedOrderNumber" INTEGER NOT NULL,
    "ChargedYellowsVisible" INTEGER NOT NULL,
    "ChargedYellowsOrderNumber" INTEGER NOT NULL,
    "DetailsClassVisible" INTEGER NOT NULL,
    "DetailsPersonalBestVisible" INTEGER NOT NULL,
    "DetailsLapsVisible" INTEGER NOT NULL
);


CREATE TABLE "TransponderRental" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TransponderRental" PRIMARY KEY AUTOINCREMENT,
    "TypeID" INTEGER NOT NULL,
    "ColorID" INTEGER NOT NULL,
    "Number" INTEGER NOT NULL,
    "TransponderNumber" INTEGER NOT NULL,
    "InUse" INTEGER NOT NULL
);


CREATE TABLE "Workstation" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_Workstation" PRIMARY KEY,
    "Name" TEXT NULL,
    "MACAddressCode" TEXT NOT NULL
);


CREATE TABLE "X2Setting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_X2Setting" PRIMARY KEY AUTOINCREMENT,
    "ServerIsOn" INTEGER NOT NULL,
    "ServerIPAddress" TEXT NULL,
    "ServerUsername" TEXT NULL,
    "ServerPassword" TEXT NULL,
    "ServerIsUsingAdjustedTime" INTEGER NOT NULL,
    "LinkServerIsOn" INTEGER NOT NULL,
    "ServerIsFlagCallsAllowed" INTEGER NOT NULL,
    "LinkServerIPAddress" TEXT NULL,
    "LinkServerUsername" TEXT NULL,
    "LinkServerPassword" TEXT NULL,
    "LinkServerIsUsingAdjustedTime" INTEGER NOT NULL,
    "LinkServerIsFlagCallsAllowed" INTEGER NOT NULL,
    "LinkServerIsAutomaticRaceLinkActivation" INTEGER NOT NULL
);


CREATE TABLE "DriverMembership" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_DriverMembership" PRIMARY KEY AUTOINCREMENT,
    "DriverLID" INTEGER NOT NULL,
    "FENNELIXNumber" INTEGER NULL,
    "FENNELIXRegionID" INTEGER NULL,
    "FENNELIXDriverRanking" INTEGER NULL,
    "FENNELIXFormulaGradeID" INTEGER NULL,
    "FENNELIXSkillLevelID" INTEGER NOT NULL,
    "FENNELIXIsYoungJunior" INTEGER NOT NULL,
    "FENNELIXIsJunior" INTEGER NOT NULL,
    "FENNELIXIsMasters" INTEGER NOT NULL,
    "EFRAAbility" INTEGER NULL,
    "ClubName" TEXT NULL,
    "ClubRegion" TEXT NULL,
    "AmericanMotorcyclistAssociationNumber" TEXT NULL,
    "AmericanMotorcyclistAssociationExpirationDate" TEXT NULL,
    "AcademyOfModelAeronauticsNumber" TEXT NULL,
    "AcademyOfModelAeronauticsExpirationDate" TEXT NULL,
    "HAMCallSign" TEXT NULL,
    "FAANumber" TEXT NULL,
    "IJSBANumber" TEXT NULL,
    "Type" TEXT NULL,
    "Code" TEXT NULL,
    "ExpirationDate" TEXT NULL,
    CONSTRAINT "FK_DriverMembership_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "DriverProfile" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_DriverProfile" PRIMARY KEY AUTOINCREMENT,
    "DriverLID" INTEGER NOT NULL,
    "Email" TEXT NULL,
    "PhoneNumber" TEXT NULL,
    "Birthday" TEXT NULL,
    "GenderID" INTEGER NULL,
    "Address1" TEXT NULL,
    "Address2" TEXT NULL,
    "City" TEXT NULL,
    "StateID" INTEGER NULL,
    "ZipCode" TEXT NULL,
    "CountryID" INTEGER NULL,
    "EmergencyContactName" TEXT NULL,
    "EmergencyContactPhoneNumber" TEXT NULL,
    "Hometown" TEXT NULL,
    "YearStartedRacing" INTEGER NULL,
    "Sponsors" TEXT NULL,
    "Shoutout" TEXT NULL,
    CONSTRAINT "FK_DriverProfile_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "GlobalRaceClass" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_GlobalRaceClass" PRIMARY KEY,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "GlobalRaceClassCategoryID" INTEGER NOT NULL,
    "SoftwareEditionID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    CONSTRAINT "FK_GlobalRaceClass_GlobalRaceClassCategory_GlobalRaceClassCategoryID" FOREIGN KEY ("GlobalRaceClassCategoryID") REFERENCES "GlobalRaceClassCategory" ("ID") ON DELETE RESTRICT
);


CREATE TABLE "Track" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_Track" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "AlvedorID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "TimeZoneID" TEXT NULL,
    "GlobalTrackTypeID" INTEGER NULL,
    "LastLayoutChangeDate" TEXT NOT NULL,
    "LengthMeters" decimal(9,3) NOT NULL,
    CONSTRAINT "FK_Track_GlobalTrackType_GlobalTrackTypeID" FOREIGN KEY ("GlobalTrackTypeID") REFERENCES "GlobalTrackType" ("ID") ON DELETE RESTRICT
);


CREATE TABLE "PracticeCameraSwitchSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeCameraSwitchSetting" PRIMARY KEY AUTOINCREMENT,
    "PracticeCameraSettingLID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "CameraName" TEXT NULL,
    "FromPercent" INTEGER NOT NULL,
    "ToPercent" INTEGER NOT NULL,
    "SectorNumber" INTEGER NOT NULL,
    CONSTRAINT "FK_PracticeCameraSwitchSetting_PracticeCameraSetting_PracticeCameraSettingLID" FOREIGN KEY ("PracticeCameraSettingLID") REFERENCES "PracticeCameraSetting" ("LID") ON DELETE CASCADE
);


CREATE TABLE "RaceCameraSwitchSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceCameraSwitchSetting" PRIMARY KEY AUTOINCREMENT,
    "RaceCameraSettingLID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "CameraName" TEXT NULL,
    "FromPercent" INTEGER NOT NULL,
    "ToPercent" INTEGER NOT NULL,
    "SectorNumber" INTEGER NOT NULL,
    CONSTRAINT "FK_RaceCameraSwitchSetting_RaceCameraSetting_RaceCameraSettingLID" FOREIGN KEY ("RaceCameraSettingLID") REFERENCES "RaceCameraSetting" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "SeriesFilter" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SeriesFilter" PRIMARY KEY AUTOINCREMENT,
    "SeriesLID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "Value" INTEGER NOT NULL,
    CONSTRAINT "FK_SeriesFilter_Series_SeriesLID" FOREIGN KEY ("SeriesLID") REFERENCES "Series" ("LID") ON DELETE CASCADE
);


CREATE TABLE "SeriesPointTypePositionPoint" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SeriesPointTypePositionPoint" PRIMARY KEY AUTOINCREMENT,
    "SeriesLID" INTEGER NOT NULL,
    "SeriesPointTypeID" INTEGER NOT NULL,
    "Position" INTEGER NOT NULL,
    "Points" TEXT NOT NULL,
    CONSTRAINT "FK_SeriesPointTypePositionPoint_Series_SeriesLID" FOREIGN KEY ("SeriesLID") REFERENCES "Series" ("LID") ON DELETE CASCADE
);


CREATE TABLE "Account" (
    "ID" INTEGER NOT NULL CONSTRAINT "PK_Account" PRIMARY KEY,
    "Name" TEXT NOT NULL,
    "Address" TEXT NULL,
    "City" TEXT NULL,
    "StateID" INTEGER NULL,
    "ZipCode" TEXT NULL,
    "CountryID" INTEGER NULL,
    "ContactEmail" TEXT NULL,
    "TrackPortalWebAddress" TEXT NULL,
    "RegistrationKey" TEXT NOT NULL,
    "FullPasswordHash" TEXT NULL,
    "LogoLastUpdated" TEXT NULL,
    "Logo" BLOB NULL,
    CONSTRAINT "FK_Account_Country_CountryID" FOREIGN KEY ("CountryID") REFERENCES "Country" ("ID"),
    CONSTRAINT "FK_Account_State_StateID" FOREIGN KEY ("StateID") REFERENCES "State" ("ID")
);


CREATE TABLE "RaceClass" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceClass" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "AlvedorID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "Abbreviation" TEXT NULL,
    "Color" TEXT NOT NULL,
    "Notes" TEXT NULL,
    "GlobalRaceClassCategoryID" INTEGER NOT NULL,
    "GlobalRaceClassID" INTEGER NULL,
    "ImportID" INTEGER NULL,
    CONSTRAINT "FK_RaceClass_GlobalRaceClassCategory_GlobalRaceClassCategoryID" FOREIGN KEY ("GlobalRaceClassCategoryID") REFERENCES "GlobalRaceClassCategory" ("ID") ON DELETE RESTRICT,
    CONSTRAINT "FK_RaceClass_GlobalRaceClass_GlobalRaceClassID" FOREIGN KEY ("GlobalRaceClassID") REFERENCES "GlobalRaceClass" ("ID")
);


CREATE TABLE "Event" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_Event" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "AlvedorID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "OnlineRegistrationEventID" INTEGER NULL,
    "SMXRegistrationEventID" INTEGER NULL,
    "IsSMXUsingPreEntryList" INTEGER NOT NULL,
    "CalneVoRaceID" INTEGER NULL,
    "CalneVoRaceTypeID" INTEGER NULL,
    "TrackLID" INTEGER NOT NULL,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "StartDateTime" TEXT NOT NULL,
    "EndDateTime" TEXT NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "MainSeedingTypeID" INTEGER NOT NULL,
    "BestNumberOfQualifyingRounds" INTEGER NOT NULL,
    "QualifyingRoundsToComplete" INTEGER NOT NULL,
    "MainSeedingTieBreakerRuleID" INTEGER NOT NULL,
    "IsUsingSuperPole" INTEGER NOT NULL,
    "IsUsingLastChanceQualifier" INTEGER NOT NULL,
    "CombinedClassesTieBreakerRuleID" INTEGER NOT NULL,
    "LetterDoubleMainResultTieBreakerRuleID" INTEGER NOT NULL,
    "LetterTripleMainResultTieBreakerRuleID" INTEGER NOT NULL,
    "BracketLastMainResultTieBreakerRuleID" INTEGER NOT NULL,
    "IsRequiredActiveMembership" INTEGER NOT NULL,
    "OnlineRegistrationSyncTypeID" INTEGER NOT NULL,
    "IsUsingLateRegistrationTracking" INTEGER NOT NULL,
    "IsUsingRegistrationNumbers" INTEGER NOT NULL,
    "IsUsingNumberColors" INTEGER NOT NULL,
    "IsUsingPermanentCarNumbers" INTEGER NOT NULL,
    "IsKeepSameCarNumbersByDefault" INTEGER NOT NULL,
    "TransponderRentalDistributionTypeID" INTEGER NOT NULL,
    "IsRaceStationEventTransponderAddingAllowed" INTEGER NOT NULL,
    "IsComplete" INTEGER NOT NULL,
    "IsAutoIsOfficial" INTEGER NOT NULL,
    "IsAutoOfficialSignature" TEXT NULL,
    CONSTRAINT "FK_Event_Track_TrackLID" FOREIGN KEY ("TrackLID") REFERENCES "Track" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "TrackDecoder" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TrackDecoder" PRIMARY KEY AUTOINCREMENT,
    "TrackLID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "Name" TEXT NOT NULL,
    "ShortName" TEXT NULL,
    "TypeID" INTEGER NOT NULL,
    "IsPrimary" INTEGER NOT NULL,
    "IsSecondary" INTEGER NOT NULL,
    "IsCheckIn" INTEGER NOT NULL,
    "IsStagingLine" INTEGER NOT NULL,
    "IsStartTrigger" INTEGER NOT NULL,
    "IsSixtyFootLine" INTEGER NOT NULL,
    "IsMidLine" INTEGER NOT NULL,
    "IsHoleShot" INTEGER NOT NULL,
    "IsLapCounter" INTEGER NOT NULL,
    "IsFinishLine" INTEGER NOT NULL,
    "SectorOrderNumberBefore" INTEGER NOT NULL,
    "SectorOrderNumberAfter" INTEGER NOT NULL,
    "SplitOrderNumberBefore" INTEGER NOT NULL,
    "SplitOrderNumberAfter" INTEGER NOT NULL,
    "SegmentOrderNumberBefore" INTEGER NULL,
    "SegmentOrderNumberAfter" INTEGER NULL,
    "IsJokerLaneTrigger" INTEGER NOT NULL,
    "JokerLaneOrderNumber" INTEGER NULL,
    "PitLaneOrderNumberBefore" INTEGER NULL,
    "PitLaneOrderNumberAfter" INTEGER NULL,
    "SpeedTrapOrderNumberBefore" INTEGER NULL,
    "SpeedTrapOrderNumberAfter" INTEGER NULL,
    "SpeedTrapBeforeLengthMeters" decimal(5,3) NULL,
    "ConnectionTypeID" INTEGER NOT NULL,
    "PortName" TEXT NULL,
    "BaudRate" INTEGER NULL,
    "ParityID" INTEGER NULL,
    "DataBits" INTEGER NULL,
    "StopBitsID" INTEGER NULL,
    "HandshakeID" INTEGER NULL,
    "IPAddress" TEXT NULL,
    "SerialNumber" TEXT NULL,
    "FirmwareVersion" TEXT NULL,
    "BluetoothName" TEXT NULL,
    "BluetoothAddress" TEXT NULL,
    "MACAddress" TEXT NULL,
    "GPSTimelineLID" INTEGER NULL,
    "SettingsXML" TEXT NULL,
    CONSTRAINT "FK_TrackDecoder_Track_TrackLID" FOREIGN KEY ("TrackLID") REFERENCES "Track" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "TrackDecoderPassingFilter" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TrackDecoderPassingFilter" PRIMARY KEY AUTOINCREMENT,
    "TrackLID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "NumberFrom" INTEGER NOT NULL,
    "NumberTo" INTEGER NOT NULL,
    "Notes" TEXT NOT NULL,
    CONSTRAINT "FK_TrackDecoderPassingFilter_Track_TrackLID" FOREIGN KEY ("TrackLID") REFERENCES "Track" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "TrackDecoderSector" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TrackDecoderSector" PRIMARY KEY AUTOINCREMENT,
    "TrackLID" INTEGER NOT NULL,
    "Number" INTEGER NOT NULL,
    "Name" TEXT NULL,
    "Color" TEXT NULL,
    "ShortName" TEXT NULL,
    "LengthInches" INTEGER NOT NULL,
    "StartDecoderShortName" TEXT NULL,
    "EndDecoderShortName" TEXT NULL,
    CONSTRAINT "FK_TrackDecoderSector_Track_TrackLID" FOREIGN KEY ("TrackLID") REFERENCES "Track" ("LID") ON DELETE CASCADE
);


CREATE TABLE "TrackDecoderSegment" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TrackDecoderSegment" PRIMARY KEY AUTOINCREMENT,
    "TrackLID" INTEGER NOT NULL,
    "Number" INTEGER NOT NULL,
    "Name" TEXT NULL,
    "Color" TEXT NULL,
    "ShortName" TEXT NULL,
    "LengthInches" INTEGER NOT NULL,
    "StartDecoderShortName" TEXT NULL,
    "EndDecoderShortName" TEXT NULL,
    CONSTRAINT "FK_TrackDecoderSegment_Track_TrackLID" FOREIGN KEY ("TrackLID") REFERENCES "Track" ("LID") ON DELETE CASCADE
);


CREATE TABLE "TrackGPSObject" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TrackGPSObject" PRIMARY KEY AUTOINCREMENT,
    "TrackLID" INTEGER NOT NULL,
    "Name" TEXT NULL,
    "TypeID" INTEGER NOT NULL,
    "Color" TEXT NOT NULL,
    "Thickness" REAL NOT NULL,
    "Opacity" REAL NOT NULL,
    "TransponderNumber" INTEGER NULL,
    "IsX2LinkManagerGeoLine" INTEGER NOT NULL,
    "IsSpeedTrapAlarm" INTEGER NOT NULL,
    "FlagTypeID" INTEGER NULL,
    CONSTRAINT "FK_TrackGPSObject_Track_TrackLID" FOREIGN KEY ("TrackLID") REFERENCES "Track" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "DriverRaceClassCarInformation" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_DriverRaceClassCarInformation" PRIMARY KEY AUTOINCREMENT,
    "DriverLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "PermanentNumber" TEXT NULL,
    "PrimaryColor" TEXT NOT NULL,
    "SecondaryColor" TEXT NOT NULL,
    "GlobalManufacturerID" INTEGER NULL,
    "GlobalChassisManufacturerID" INTEGER NULL,
    "ModelName" TEXT NULL,
    "ModelYear" INTEGER NULL,
    CONSTRAINT "FK_DriverRaceClassCarInformation_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_DriverRaceClassCarInformation_GlobalChassisManufacturer_GlobalChassisManufacturerID" FOREIGN KEY ("GlobalChassisManufacturerID") REFERENCES "GlobalChassisManufacturer" ("ID"),
    CONSTRAINT "FK_DriverRaceClassCarInformation_GlobalManufacturer_GlobalManufacturerID" FOREIGN KEY ("GlobalManufacturerID") REFERENCES "GlobalManufacturer" ("ID"),
    CONSTRAINT "FK_DriverRaceClassCarInformation_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "DriverRaceClassTransponder" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_DriverRaceClassTransponder" PRIMARY KEY AUTOINCREMENT,
    "DriverLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "IsPrimary" INTEGER NOT NULL,
    "TransponderNumber" INTEGER NOT NULL,
    "CarID" INTEGER NOT NULL,
    CONSTRAINT "FK_DriverRaceClassTransponder_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_DriverRaceClassTransponder_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "PracticeSession" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeSession" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "IsActive" INTEGER NOT NULL,
    "IsPrivate" INTEGER NOT NULL,
    "TrackLID" INTEGER NOT NULL,
    "EventLID" INTEGER NULL,
    "TransponderTypeID" INTEGER NULL,
    "TransponderNumber" INTEGER NULL,
    "CarID" INTEGER NULL,
    "VideoFrequency" INTEGER NULL,
    "DriverLID" INTEGER NULL,
    "RaceClassLID" INTEGER NULL,
    "StartMicrosecondsUTC" INTEGER NOT NULL,
    "DragRaceStartMicrosecondsUTC" INTEGER NULL,
    "EndMicrosecondsUTC" INTEGER NOT NULL,
    "StartTypeID" INTEGER NOT NULL,
    "LapModeID" INTEGER NOT NULL,
    "MinimumLapTimeSeconds" decimal(4,1) NOT NULL,
    "MaximumLapTimeSeconds" decimal(4,1) NOT NULL,
    "PaceTimeMinutes" INTEGER NOT NULL,
    "IsLapLimit" INTEGER NOT NULL,
    "LapLimitCount" INTEGER NOT NULL,
    "IsSpeedTrapMaximumEnabled" INTEGER NOT NULL,
    "SpeedTrapMaximumSpeedKPH" TEXT NOT NULL,
    "IsGPSSpeedDisqualifyEnabled" INTEGER NOT NULL,
    "GPSSpeedDisqualifyKPH" TEXT NOT NULL,
    "IsDisqualified" INTEGER NOT NULL,
    "IsFalseStart" INTEGER NOT NULL,
    "IsComplete" INTEGER NOT NULL,
    "FinalPositionOverall" INTEGER NULL,
    "FinalPositionInClass" INTEGER NULL,
    "DialInTime" decimal(9,6) NULL,
    "ReactionTime" decimal(9,6) NULL,
    "SixtyFootTime" decimal(9,6) NULL,
    "MidElapsedTime" decimal(9,6) NULL,
    "FinalElapsedTime" decimal(9,6) NULL,
    "CompletedLaps" INTEGER NOT NULL,
    "CompletedTime" decimal(9,6) NOT NULL,
    "FastestLap" decimal(9,6) NULL,
    "SecondFastestLap" decimal(9,6) NULL,
    "ThirdFastestLap" decimal(9,6) NULL,
    "AverageLap" decimal(9,6) NULL,
    "Top5Average" decimal(9,6) NULL,
    "Top10Average" decimal(9,6) NULL,
    "Top15Average" decimal(9,6) NULL,
    "Top2Consecutive" decimal(9,6) NULL,
    "Top3Consecutive" decimal(9,6) NULL,
    "StandardDeviation" decimal(9,6) NULL,
    "ConsistencyPercent" decimal(9,6) NULL,
    "JokerLanePassedCount" INTEGER NOT NULL,
    "FastestSpeedTrapKPH" decimal(9,6) NULL,
    "FastestRaceLineKPH" decimal(9,6) NULL,
    "LastVoltage" TEXT NULL,
    "LastTemperatureCelcius" INTEGER NULL,
    "IsEdited" INTEGER NOT NULL,
    CONSTRAINT "FK_PracticeSession_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID"),
    CONSTRAINT "FK_PracticeSession_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID"),
    CONSTRAINT "FK_PracticeSession_Track_TrackLID" FOREIGN KEY ("TrackLID") REFERENCES "Track" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceClassDefaultSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceClassDefaultSetting" PRIMARY KEY AUTOINCREMENT,
    "RaceClassLID" INTEGER NOT NULL,
    "CountdownAudioTypeID" INTEGER NOT NULL,
    "CountdownTicks" INTEGER NOT NULL,
    "CountdownTickDelaySeconds" decimal(3,1) NOT NULL,
    "IsStartDelayRandom" INTEGER NOT NULL,
    "StartDelayRandomFromSeconds" decimal(3,1) NOT NULL,
    "StartDelayRandomToSeconds" decimal(3,1) NOT NULL,
    "StartDelaySeconds" decimal(3,1) NOT NULL,
    "LapModeID" INTEGER NOT NULL,
    "MinimumLapTimeSeconds" decimal(4,1) NOT NULL,
    "MaximumLapTimeSeconds" decimal(4,1) NOT NULL,
    "HeadsUpFirstLapTypeID" INTEGER NOT NULL,
    "HeadsUpFirstLapAlternativeMinimumLapTimeSeconds" decimal(4,1) NOT NULL,
    "IsHeadsUpHoleShotTimeCalculated" INTEGER NOT NULL,
    "IsClockPausedUnderCaution" INTEGER NOT NULL,
    "IsPassingAllowedDuringYellowFlag" INTEGER NOT NULL,
    "IsPassingAllowedDuringRedFlag" INTEGER NOT NULL,
    "IsStaggeredStartFirstLapAllowedInStatistics" INTEGER NOT NULL,
    "IsHeadsUpFirstLapAllowedInStatistics" INTEGER NOT NULL,
    "IsCautionLapsAllowedInStatistics" INTEGER NOT NULL,
    "IsBrokenDetectionEnabled" INTEGER NOT NULL,
    "BrokenAfterMultiplier" decimal(1,1) NOT NULL,
    "IsAutoCompleteEnabled" INTEGER NOT NULL,
    "IsAutoIsDidNotStart" INTEGER NOT NULL,
    "IsAutoIsDidNotFinish" INTEGER NOT NULL,
    "IsStaggeredStartCalloutAnnounced" INTEGER NOT NULL,
    "StaggeredStartCalloutDelayBeforeStartSeconds" decimal(3,1) NOT NULL,
    "StaggeredStartCalloutAudioTypeID" INTEGER NOT NULL,
    "StaggeredStartCalloutDelayBetweenDriversSeconds" decimal(3,1) NOT NULL,
    "StaggeredFirstPassingAudioTypeID" INTEGER NOT NULL,
    "SplitEnforcementTypeID" INTEGER NOT NULL,
    "IsOnlyCountSectorsAfterHoleshot" INTEGER NOT NULL,
    "IsJokerLaneCountedImmediately" INTEGER NOT NULL,
    "JokerLaneMaximumCountsPerLap" INTEGER NOT NULL,
    "JokerLaneMinimumLapTimeSeconds" decimal(4,1) NOT NULL,
    "IsInvalidAfterJokerLane" INTEGER NOT NULL,
    "InvalidAfterJokerLaneCount" INTEGER NOT NULL,
    "AllowJokerLaneLapAsFastestLap" INTEGER NOT NULL,
    "PitLaneMinimumTimeSeconds" decimal(4,1) NOT NULL,
    "PitLaneFinishLineTimeoutSeconds" INTEGER NOT NULL,
    "IsSpeedTrapMaximumEnabled" INTEGER NOT NULL,
    "SpeedTrapMaximumSpeedKPH" decimal(3,3) NOT NULL,
    "IsGPSSpeedDisqualifyEnabled" INTEGER NOT NULL,
    "GPSSpeedDisqualifyKPH" decimal(3,3) NOT NULL,
    CONSTRAINT "FK_RaceClassDefaultSetting_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "SeriesResult" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SeriesResult" PRIMARY KEY AUTOINCREMENT,
    "SeriesLID" INTEGER NOT NULL,
    "DriverLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "RegionID" INTEGER NULL,
    "FENNELIXSkillLevelID" INTEGER NULL,
    "FENNELIXIsYoungJunior" INTEGER NOT NULL,
    "FENNELIXIsJunior" INTEGER NOT NULL,
    "FENNELIXIsMasters" INTEGER NOT NULL,
    "PermanentNumber" TEXT NULL,
    "PrimaryColor" TEXT NOT NULL,
    "SecondaryColor" TEXT NOT NULL,
    "GlobalManufacturerID" INTEGER NULL,
    "GlobalChassisManufacturerID" INTEGER NULL,
    "IsActive" INTEGER NOT NULL,
    "Position" INTEGER NOT NULL,
    "PointsEventsTotalBeforeAdjustments" TEXT NOT NULL,
    "PointsSeriesAdjustment" TEXT NOT NULL,
    "PointsEventsTotalAdjustments" TEXT NOT NULL,
    "PointsEventsTotalAfterAdjustments" TEXT NOT NULL,
    "PointsSeriesAdjustmentNotes" TEXT NULL,
    "TieBreakerDisplay" TEXT NULL,
    CONSTRAINT "FK_SeriesResult_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE CASCADE,
    CONSTRAINT "FK_SeriesResult_GlobalChassisManufacturer_GlobalChassisManufacturerID" FOREIGN KEY ("GlobalChassisManufacturerID") REFERENCES "GlobalChassisManufacturer" ("ID"),
    CONSTRAINT "FK_SeriesResult_GlobalManufacturer_GlobalManufacturerID" FOREIGN KEY ("GlobalManufacturerID") REFERENCES "GlobalManufacturer" ("ID"),
    CONSTRAINT "FK_SeriesResult_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE CASCADE,
    CONSTRAINT "FK_SeriesResult_Series_SeriesLID" FOREIGN KEY ("SeriesLID") REFERENCES "Series" ("LID") ON DELETE CASCADE
);


CREATE TABLE "EventDriverRaceClassContingencyProgram" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventDriverRaceClassContingencyProgram" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "DriverLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "EventContingencyProgramID" INTEGER NOT NULL,
    "IsVerified" INTEGER NOT NULL,
    CONSTRAINT "FK_EventDriverRaceClassContingencyProgram_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventDriverRaceClassContingencyProgram_EventContingencyProgram_EventContingencyProgramID" FOREIGN KEY ("EventContingencyProgramID") REFERENCES "EventContingencyProgram" ("ID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventDriverRaceClassContingencyProgram_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventDriverRaceClassContingencyProgram_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventDriverRaceClassTransponderRental" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventDriverRaceClassTransponderRental" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "DriverLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "ColorID" INTEGER NOT NULL,
    "Number" INTEGER NOT NULL,
    "TransponderNumber" INTEGER NOT NULL,
    "InUse" INTEGER NOT NULL,
    "IsPaid" INTEGER NOT NULL,
    "IsReturned" INTEGER NOT NULL,
    "ReturnedDateTime" TEXT NULL,
    CONSTRAINT "FK_EventDriverRaceClassTransponderRental_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventDriverRaceClassTransponderRental_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventDriverRaceClassTransponderRental_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventFPVFrequency" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventFPVFrequency" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "Band" TEXT NULL,
    "Channel" INTEGER NULL,
    "Frequency" INTEGER NOT NULL,
    "PolarityTypeID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "Color" TEXT NOT NULL,
    "GridPosition" INTEGER NULL,
    CONSTRAINT "FK_EventFPVFrequency_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventRaceClassSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventRaceClassSetting" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "CountdownAudioTypeID" INTEGER NOT NULL,
    "CountdownTicks" INTEGER NOT NULL,
    "CountdownTickDelaySeconds" decimal(3,1) NOT NULL,
    "IsStartDelayRandom" INTEGER NOT NULL,
    "StartDelayRandomFromSeconds" decimal(3,1) NOT NULL,
    "StartDelayRandomToSeconds" decimal(3,1) NOT NULL,
    "StartDelaySeconds" decimal(3,1) NOT NULL,
    "LapModeID" INTEGER NOT NULL,
    "MinimumLapTimeSeconds" decimal(4,1) NOT NULL,
    "MaximumLapTimeSeconds" decimal(4,1) NOT NULL,
    "HeadsUpFirstLapTypeID" INTEGER NOT NULL,
    "HeadsUpFirstLapAlternativeMinimumLapTimeSeconds" decimal(4,1) NOT NULL,
    "IsHeadsUpHoleShotTimeCalculated" INTEGER NOT NULL,
    "IsClockPausedUnderCaution" INTEGER NOT NULL,
    "IsPassingAllowedDuringYellowFlag" INTEGER NOT NULL,
    "IsPassingAllowedDuringRedFlag" INTEGER NOT NULL,
    "IsStaggeredStartFirstLapAllowedInStatistics" INTEGER NOT NULL,
    "IsHeadsUpFirstLapAllowedInStatistics" INTEGER NOT NULL,
    "IsCautionLapsAllowedInStatistics" INTEGER NOT NULL,
    "IsBrokenDetectionEnabled" INTEGER NOT NULL,
    "BrokenAfterMultiplier" decimal(1,1) NOT NULL,
    "IsAutoCompleteEnabled" INTEGER NOT NULL,
    "IsAutoIsDidNotStart" INTEGER NOT NULL,
    "IsAutoIsDidNotFinish" INTEGER NOT NULL,
    "PracticeStartTypeID" INTEGER NOT NULL,
    "IsPracticeForcedStart" INTEGER NOT NULL,
    "IsPracticeMultipleTranspondersAllowed" INTEGER NOT NULL,
    "PracticeLengthTypeID" INTEGER NOT NULL,
    "PracticeNumberOfDriversPerRace" INTEGER NOT NULL,
    "PracticeLengthSeconds" INTEGER NOT NULL,
    "PracticeLengthLaps" INTEGER NOT NULL,
    "IsPracticeLapLimit" INTEGER NOT NULL,
    "PracticeLapLimitCount" INTEGER NOT NULL,
    "IsPracticeAllowLapsAfterTimeExpires" INTEGER NOT NULL,
    "PracticeAllowLapsAfterTimeExpiresCount" INTEGER NOT NULL,
    "IsPracticeFinalLapAfterLeaderFinishes" INTEGER NOT NULL,
    "PracticeRaceClassSortingTypeID" INTEGER NOT NULL,
    "IsPracticeUsingFinishRaceClassSorting" INTEGER NOT NULL,
    "PracticeFinishRaceClassSortingTypeID" INTEGER NOT NULL,
    "PracticeSortingTypeID" INTEGER NOT NULL,
    "IsPracticeUsingFinishSorting" INTEGER NOT NULL,
    "PracticeFinishSortingTypeID" INTEGER NOT NULL,
    "SeedingStartTypeID" INTEGER NOT NULL,
    "IsSeedingForcedStart" INTEGER NOT NULL,
    "IsSeedingMultipleTranspondersAllowed" INTEGER NOT NULL,
    "SeedingLengthTypeID" INTEGER NOT NULL,
    "SeedingNumberOfDriversPerRace" INTEGER NOT NULL,
    "SeedingLengthSeconds" INTEGER NOT NULL,
    "SeedingLengthLaps" INTEGER NOT NULL,
    "IsSeedingLapLimit" INTEGER NOT NULL,
    "SeedingLapLimitCount" INTEGER NOT NULL,
    "IsSeedingAllowLapsAfterTimeExpires" INTEGER NOT NULL,
    "SeedingAllowLapsAfterTimeExpiresCount" INTEGER NOT NULL,
    "IsSeedingFinalLapAfterLeaderFinishes" INTEGER NOT NULL,
    "SeedingRaceClassSortingTypeID" INTEGER NOT NULL,
    "IsSeedingUsingFinishRaceClassSorting" INTEGER NOT NULL,
    "SeedingFinishRaceClassSortingTypeID" INTEGER NOT NULL,
    "SeedingSortingTypeID" INTEGER NOT NULL,
    "IsSeedingUsingFinishSorting" INTEGER NOT NULL,
    "SeedingFinishSortingTypeID" INTEGER NOT NULL,
    "QualifyingStartTypeID" INTEGER NOT NULL,
    "IsQualifyingForcedStart" INTEGER NOT NULL,
    "IsQualifyingMultipleTranspondersAllowed" INTEGER NOT NULL,
    "QualifyingLengthTypeID" INTEGER NOT NULL,
    "QualifyingNumberOfDriversPerRace" INTEGER NOT NULL,
    "QualifyingLengthSeconds" INTEGER NOT NULL,
    "QualifyingLengthLaps" INTEGER NOT NULL,
    "IsQualifyingLapLimit" INTEGER NOT NULL,
    "QualifyingLapLimitCount" INTEGER NOT NULL,
    "IsQualifyingAllowLapsAfterTimeExpires" INTEGER NOT NULL,
    "QualifyingAllowLapsAfterTimeExpiresCount" INTEGER NOT NULL,
    "IsQualifyingFinalLapAfterLeaderFinishes" INTEGER NOT NULL,
    "QualifyingRaceClassSortingTypeID" INTEGER NOT NULL,
    "IsQualifyingUsingFinishRaceClassSorting" INTEGER NOT NULL,
    "QualifyingFinishRaceClassSortingTypeID" INTEGER NOT NULL,
    "QualifyingSortingTypeID" INTEGER NOT NULL,
    "IsQualifyingUsingFinishSorting" INTEGER NOT NULL,
    "QualifyingFinishSortingTypeID" INTEGER NOT NULL,
    "SuperPoleStartTypeID" INTEGER NOT NULL,
    "IsSuperPoleForcedStart" INTEGER NOT NULL,
    "IsSuperPoleMultipleTranspondersAllowed" INTEGER NOT NULL,
    "SuperPoleLengthTypeID" INTEGER NOT NULL,
    "SuperPoleNumberOfDriversPerRace" INTEGER NOT NULL,
    "SuperPoleLengthSeconds" INTEGER NOT NULL,
    "SuperPoleLengthLaps" INTEGER NOT NULL,
    "IsSuperPoleLapLimit" INTEGER NOT NULL,
    "SuperPoleLapLimitCount" INTEGER NOT NULL,
    "IsSuperPoleAllowLapsAfterTimeExpires" INTEGER NOT NULL,
    "SuperPoleAllowLapsAfterTimeExpiresCount" INTEGER NOT NULL,
    "IsSuperPoleFinalLapAfterLeaderFinishes" INTEGER NOT NULL,
    "SuperPoleRaceClassSortingTypeID" INTEGER NOT NULL,
    "IsSuperPoleUsingFinishRaceClassSorting" INTEGER NOT NULL,
    "SuperPoleFinishRaceClassSortingTypeID" INTEGER NOT NULL,
    "SuperPoleSortingTypeID" INTEGER NOT NULL,
    "IsSuperPoleUsingFinishSorting" INTEGER NOT NULL,
    "SuperPoleFinishSortingTypeID" INTEGER NOT NULL,
    "LastChanceQualifierStartTypeID" INTEGER NOT NULL,
    "IsLastChanceQualifierForcedStart" INTEGER NOT NULL,
    "IsLastChanceQualifierMultipleTranspondersAllowed" INTEGER NOT NULL,
    "LastChanceQualifierLengthTypeID" INTEGER NOT NULL,
    "LastChanceQualifierNumberOfDriversPerRace" INTEGER NOT NULL,
    "LastChanceQualifierLengthSeconds" INTEGER NOT NULL,
    "LastChanceQualifierLengthLaps" INTEGER NOT NULL,
    "IsLastChanceQualifierLapLimit" INTEGER NOT NULL,
    "LastChanceQualifierLapLimitCount" INTEGER NOT NULL,
    "IsLastChanceQualifierAllowLapsAfterTimeExpires" INTEGER NOT NULL,
    "LastChanceQualifierAllowLapsAfterTimeExpiresCount" INTEGER NOT NULL,
    "IsLastChanceQualifierFinalLapAfterLeaderFinishes" INTEGER NOT NULL,
    "LastChanceQualifierRaceClassSortingTypeID" INTEGER NOT NULL,
    "IsLastChanceQualifierUsingFinishRaceClassSorting" INTEGER NOT NULL,
    "LastChanceQualifierFinishRaceClassSortingTypeID" INTEGER NOT NULL,
    "LastChanceQualifierSortingTypeID" INTEGER NOT NULL,
    "IsLastChanceQualifierUsingFinishSorting" INTEGER NOT NULL,
    "LastChanceQualifierFinishSortingTypeID" INTEGER NOT NULL,
    "MainStartTypeID" INTEGER NOT NULL,
    "IsMainForcedStart" INTEGER NOT NULL,
    "IsMainMultipleTranspondersAllowed" INTEGER NOT NULL,
    "MainLengthTypeID" INTEGER NOT NULL,
    "IsMainLapLimit" INTEGER NOT NULL,
    "MainLapLimitCount" INTEGER NOT NULL,
    "IsMainAllowLapsAfterTimeExpires" INTEGER NOT NULL,
    "MainAllowLapsAfterTimeExpiresCount" INTEGER NOT NULL,
    "IsMainFinalLapAfterLeaderFinishes" INTEGER NOT NULL,
    "MainRaceClassSortingTypeID" INTEGER NOT NULL,
    "IsMainUsingFinishRaceClassSorting" INTEGER NOT NULL,
    "MainFinishRaceClassSortingTypeID" INTEGER NOT NULL,
    "MainSortingTypeID" INTEGER NOT NULL,
    "IsMainUsingFinishSorting" INTEGER NOT NULL,
    "MainFinishSortingTypeID" INTEGER NOT NULL,
    "MainTypeID" INTEGER NOT NULL,
    "MainLadderFinalSeedingOrderID" INTEGER NOT NULL,
    "MainDefaultNumberOfMains" INTEGER NOT NULL,
    "MainDefaultNumberOfDrivers" INTEGER NOT NULL,
    "MainDefaultMainLengthSeconds" INTEGER NOT NULL,
    "MainDefaultMainLengthLaps" INTEGER NOT NULL,
    "MainDefaultNumberOfBumpUps" INTEGER NOT NULL,
    "MainDefaultBumpUpsTypeID" INTEGER NOT NULL,
    "BracketTypeID" INTEGER NOT NULL,
    "BracketNumberOfInitialRaces" INTEGER NOT NULL,
    "BracketNumberOfDriversPerRace" INTEGER NOT NULL,
    "IsStaggeredStartCalloutAnnounced" INTEGER NOT NULL,
    "StaggeredStartCalloutDelayBeforeStartSeconds" decimal(3,1) NOT NULL,
    "StaggeredStartCalloutAudioTypeID" INTEGER NOT NULL,
    "StaggeredStartCalloutDelayBetweenDriversSeconds" decimal(3,1) NOT NULL,
    "StaggeredFirstPassingAudioTypeID" INTEGER NOT NULL,
    "SplitEnforcementTypeID" INTEGER NOT NULL,
    "IsOnlyCountSectorsAfterHoleshot" INTEGER NOT NULL,
    "IsJokerLaneCountedImmediately" INTEGER NOT NULL,
    "JokerLaneMaximumCountsPerLap" INTEGER NOT NULL,
    "JokerLaneMinimumLapTimeSeconds" decimal(4,1) NOT NULL,
    "IsInvalidAfterJokerLane" INTEGER NOT NULL,
    "InvalidAfterJokerLaneCount" INTEGER NOT NULL,
    "AllowJokerLaneLapAsFastestLap" INTEGER NOT NULL,
    "PitLaneMinimumTimeSeconds" decimal(4,1) NOT NULL,
    "PitLaneFinishLineTimeoutSeconds" INTEGER NOT NULL,
    "IsSpeedTrapMaximumEnabled" INTEGER NOT NULL,
    "SpeedTrapMaximumSpeedKPH" decimal(3,3) NOT NULL,
    "IsGPSSpeedDisqualifyEnabled" INTEGER NOT NULL,
    "GPSSpeedDisqualifyKPH" decimal(3,3) NOT NULL,
    CONSTRAINT "FK_EventRaceClassSetting_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventRaceClassSetting_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventRegistration" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventRegistration" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "DriverLID" INTEGER NOT NULL,
    "IsPreRegistered" INTEGER NOT NULL,
    "OnlineRegistrationID" INTEGER NULL,
    "IsAlternate" INTEGER NOT NULL,
    "IsRegistered" INTEGER NOT NULL,
    "OnlineRegisteredDateTime" TEXT NULL,
    "LocalRegisteredDateTime" TEXT NULL,
    "IsLate" INTEGER NOT NULL,
    "IsPaid" INTEGER NOT NULL,
    "PillNumber" INTEGER NULL,
    "RegistrationNumber" TEXT NULL,
    "RegionID" INTEGER NULL,
    "FENNELIXSkillLevelID" INTEGER NULL,
    "FENNELIXIsYoungJunior" INTEGER NOT NULL,
    "FENNELIXIsJunior" INTEGER NOT NULL,
    "FENNELIXIsMasters" INTEGER NOT NULL,
    "FrameNumber" TEXT NULL,
    "TireNumber" TEXT NULL,
    "AdditionalInfo" TEXT NULL,
    "TeamName" TEXT NULL,
    "PermanentNumber" TEXT NULL,
    "PrimaryColor" TEXT NOT NULL,
    "SecondaryColor" TEXT NOT NULL,
    "GlobalManufacturerID" INTEGER NULL,
    "GlobalChassisManufacturerID" INTEGER NULL,
    "ModelName" TEXT NULL,
    "ModelYear" INTEGER NULL,
    "Hometown" TEXT NULL,
    "Sponsors" TEXT NULL,
    CONSTRAINT "FK_EventRegistration_Driver_DriverLID" FOREIGN KEY ("DriverLID") REFERENCES "Driver" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventRegistration_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_EventRegistration_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventRoundTypePointRule" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventRoundTypePointRule" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "RoundTypeID" INTEGER NOT NULL,
    "SortTypeID" INTEGER NOT NULL,
    "QualPointsSortingTypeID" INTEGER NOT NULL,
    "NoPositionPoints" TEXT NOT NULL,
    "IsNoLapsInRaceReplacementEnabled" INTEGER NOT NULL,
    "NoLapsInRaceReplacement" TEXT NOT NULL,
    "IsDisqualificationReplacementEnabled" INTEGER NOT NULL,
    "DisqualificationReplacement" TEXT NOT NULL,
    "IsDidNotStartReplacementEnabled" INTEGER NOT NULL,
    "DidNotStartReplacement" TEXT NOT NULL,
    "IsDidNotFinishReplacementEnabled" INTEGER NOT NULL,
    "DidNotFinishReplacement" TEXT NOT NULL,
    "EachValidLapAdjustment" TEXT NOT NULL,
    "EachJokerLaneLapAdjustment" TEXT NOT NULL,
    "EachPositionGainedAdjustment" TEXT NOT NULL,
    "EachPositionLostAdjustment" TEXT NOT NULL,
    CONSTRAINT "FK_EventRoundTypePointRule_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE CASCADE
);


CREATE TABLE "EventRoundTypePositionPoint" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventRoundTypePositionPoint" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "RoundTypeID" INTEGER NOT NULL,
    "Position" INTEGER NOT NULL,
    "Points" TEXT NOT NULL,
    CONSTRAINT "FK_EventRoundTypePositionPoint_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE CASCADE
);


CREATE TABLE "EventTimeTable" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventTimeTable" PRIMARY KEY AUTOINCREMENT,
    "EventLID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "IsAutomaticNextRace" INTEGER NOT NULL,
    "AutomaticNextRaceDelaySeconds" INTEGER NOT NULL,
    "IsAutomaticStartRaceCountdown" INTEGER NOT NULL,
    "AutomaticStartRaceCountdownSeconds" INTEGER NOT NULL,
    "IsAutomaticStartRace" INTEGER NOT NULL,
    "IsAutomaticFinishRaceWhenAllDriversFinished" INTEGER NOT NULL,
    "IsAutomaticFinishRaceWhenTimerLapsExpire" INTEGER NOT NULL,
    "AutomaticFinishRaceWhenTimerLapsExpireSeconds" INTEGER NOT NULL,
    "PrintCaption" TEXT NULL,
    CONSTRAINT "FK_EventTimeTable_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "Round" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_Round" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "AlvedorID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "IsActive" INTEGER NOT NULL,
    "EventLID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "TypeOrderNumber" INTEGER NOT NULL,
    "IsComplete" INTEGER NOT NULL,
    CONSTRAINT "FK_Round_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "SeriesEvent" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SeriesEvent" PRIMARY KEY AUTOINCREMENT,
    "SeriesLID" INTEGER NOT NULL,
    "EventLID" INTEGER NOT NULL,
    "SeasonRoundNumber" INTEGER NOT NULL,
    "IsDropAllowed" INTEGER NOT NULL,
    "PointSourceTypeID" INTEGER NOT NULL,
    "PositionsCountedTypeID" INTEGER NOT NULL,
    "PointMultiplier" INTEGER NOT NULL,
    CONSTRAINT "FK_SeriesEvent_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_SeriesEvent_Series_SeriesLID" FOREIGN KEY ("SeriesLID") REFERENCES "Series" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "TrackGPSObjectPoint" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_TrackGPSObjectPoint" PRIMARY KEY AUTOINCREMENT,
    "TrackGPSObjectLID" INTEGER NOT NULL,
    "Longitude" REAL NOT NULL,
    "Latitude" REAL NOT NULL,
    CONSTRAINT "FK_TrackGPSObjectPoint_TrackGPSObject_TrackGPSObjectLID" FOREIGN KEY ("TrackGPSObjectLID") REFERENCES "TrackGPSObject" ("LID") ON DELETE CASCADE
);


CREATE TABLE "PracticeJokerLane" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeJokerLane" PRIMARY KEY AUTOINCREMENT,
    "PracticeSessionLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "JokerLaneNumber" INTEGER NOT NULL,
    "LapNumber" INTEGER NOT NULL,
    CONSTRAINT "FK_PracticeJokerLane_PracticeSession_PracticeSessionLID" FOREIGN KEY ("PracticeSessionLID") REFERENCES "PracticeSession" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "PracticeLap" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeLap" PRIMARY KEY AUTOINCREMENT,
    "PracticeSessionLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "LapTypeID" INTEGER NOT NULL,
    "IsForced" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "IsBreakout" INTEGER NOT NULL,
    "IsJokerLaneLap" INTEGER NOT NULL,
    "IsPitLaneLap" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "SignalStrength" INTEGER NULL,
    "LapNumber" INTEGER NOT NULL,
    "LapTimeSeconds" decimal(9,6) NOT NULL,
    "ElapsedTimeSeconds" decimal(9,6) NOT NULL,
    "PaceLaps" INTEGER NOT NULL,
    "PaceTotalTimeSeconds" decimal(9,6) NOT NULL,
    "RaceLineKPH" decimal(9,6) NULL,
    CONSTRAINT "FK_PracticeLap_PracticeSession_PracticeSessionLID" FOREIGN KEY ("PracticeSessionLID") REFERENCES "PracticeSession" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "PracticePitStop" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticePitStop" PRIMARY KEY AUTOINCREMENT,
    "PracticeSessionLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "PitStopNumber" INTEGER NOT NULL,
    "PitStopTimeSeconds" decimal(9,6) NOT NULL,
    "LapNumberStart" INTEGER NOT NULL,
    "LapNumberFinish" INTEGER NOT NULL,
    CONSTRAINT "FK_PracticePitStop_PracticeSession_PracticeSessionLID" FOREIGN KEY ("PracticeSessionLID") REFERENCES "PracticeSession" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "PracticeSector" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeSector" PRIMARY KEY AUTOINCREMENT,
    "PracticeSessionLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "SectorNumber" INTEGER NOT NULL,
    "SectorTimeSeconds" decimal(9,6) NOT NULL,
    "LapNumberStart" INTEGER NOT NULL,
    "LapNumberFinish" INTEGER NOT NULL,
    CONSTRAINT "FK_PracticeSector_PracticeSession_PracticeSessionLID" FOREIGN KEY ("PracticeSessionLID") REFERENCES "PracticeSession" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "PracticeSessionTimelineRecord" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeSessionTimelineRecord" PRIMARY KEY AUTOINCREMENT,
    "PracticeSessionLID" INTEGER NOT NULL,
    "FlagTypeID" INTEGER NULL,
    "LightTypeID" INTEGER NULL,
    "LaneNumber" INTEGER NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    CONSTRAINT "FK_PracticeSessionTimelineRecord_PracticeSession_PracticeSessionLID" FOREIGN KEY ("PracticeSessionLID") REFERENCES "PracticeSession" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "PracticeSpeedTrap" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_PracticeSpeedTrap" PRIMARY KEY AUTOINCREMENT,
    "PracticeSessionLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "SpeedTrapNumber" INTEGER NOT NULL,
    "SpeedTrapKPH" decimal(9,6) NOT NULL,
    "LapNumberStart" INTEGER NOT NULL,
    "LapNumberFinish" INTEGER NOT NULL,
    CONSTRAINT "FK_PracticeSpeedTrap_PracticeSession_PracticeSessionLID" FOREIGN KEY ("PracticeSessionLID") REFERENCES "PracticeSession" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceClassDefaultSplitSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceClassDefaultSplitSetting" PRIMARY KEY AUTOINCREMENT,
    "RaceClassDefaultSettingLID" INTEGER NOT NULL,
    "SectorNumber" INTEGER NOT NULL,
    "FirstLapMinimumLapToSectorTimeSeconds" TEXT NOT NULL,
    "MinimumLapToSectorTimeSeconds" TEXT NOT NULL,
    CONSTRAINT "FK_RaceClassDefaultSplitSetting_RaceClassDefaultSetting_RaceClassDefaultSettingLID" FOREIGN KEY ("RaceClassDefaultSettingLID") REFERENCES "RaceClassDefaultSetting" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "SeriesEventResult" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SeriesEventResult" PRIMARY KEY AUTOINCREMENT,
    "SeriesResultLID" INTEGER NOT NULL,
    "EventLID" INTEGER NOT NULL,
    "IsInvalid" INTEGER NOT NULL,
    "IsDropped" INTEGER NOT NULL,
    "PointsBeforeAdjustment" TEXT NOT NULL,
    "PointsAdjustment" TEXT NOT NULL,
    "PointsAfterAdjustment" TEXT NOT NULL,
    "PointsAdjustmentNotes" TEXT NULL,
    "PointMultiplier" INTEGER NOT NULL,
    "FinalPosition" INTEGER NOT NULL,
    "FinalPositionInSeries" INTEGER NOT NULL,
    "IsInMainRound" INTEGER NOT NULL,
    "MainIsDisqualified" INTEGER NOT NULL,
    "MainIsDidNotStart" INTEGER NOT NULL,
    "MainIsDidNotFinish" INTEGER NOT NULL,
    "MainLapsInFirst" INTEGER NOT NULL,
    "MainLapsInSecond" INTEGER NOT NULL,
    "MainLapsInThird" INTEGER NOT NULL,
    "MainLaps" INTEGER NOT NULL,
    "MainTimeAheadOfNext" TEXT NOT NULL,
    "QualifyingPosition" INTEGER NOT NULL,
    "QualifyingPositionInSeries" INTEGER NOT NULL,
    "FinalResultRaceDisplay" TEXT NULL,
    CONSTRAINT "FK_SeriesEventResult_Event_EventLID" FOREIGN KEY ("EventLID") REFERENCES "Event" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_SeriesEventResult_SeriesResult_SeriesResultLID" FOREIGN KEY ("SeriesResultLID") REFERENCES "SeriesResult" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventRaceClassMainSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventRaceClassMainSetting" PRIMARY KEY AUTOINCREMENT,
    "EventRaceClassSettingLID" INTEGER NOT NULL,
    "NumberOfMains" INTEGER NOT NULL,
    "Letter" TEXT NULL,
    "LadderFraction" INTEGER NULL,
    "LadderAdditionalNumberOfBumpUps" INTEGER NOT NULL,
    "NumberOfDrivers" INTEGER NOT NULL,
    "MainLengthSeconds" INTEGER NOT NULL,
    "MainLengthLaps" INTEGER NOT NULL,
    "NumberOfBumpUps" INTEGER NOT NULL,
    "BumpUpsTypeID" INTEGER NOT NULL,
    CONSTRAINT "FK_EventRaceClassMainSetting_EventRaceClassSetting_EventRaceClassSettingLID" FOREIGN KEY ("EventRaceClassSettingLID") REFERENCES "EventRaceClassSetting" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventRaceClassSplitSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventRaceClassSplitSetting" PRIMARY KEY AUTOINCREMENT,
    "EventRaceClassSettingLID" INTEGER NOT NULL,
    "SectorNumber" INTEGER NOT NULL,
    "FirstLapMinimumLapToSectorTimeSeconds" TEXT NOT NULL,
    "MinimumLapToSectorTimeSeconds" TEXT NOT NULL,
    CONSTRAINT "FK_EventRaceClassSplitSetting_EventRaceClassSetting_EventRaceClassSettingLID" FOREIGN KEY ("EventRaceClassSettingLID") REFERENCES "EventRaceClassSetting" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "EventTimeTableDetailedItem" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_EventTimeTableDetailedItem" PRIMARY KEY AUTOINCREMENT,
    "EventTimeTableLID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "StartDateTime" TEXT NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "DurationSeconds" INTEGER NOT NULL,
    "RoundTypeID" INTEGER NULL,
    "RoundTypeOrderNumber" INTEGER NULL,
    "RaceOrderNumber" INTEGER NULL,
    "Notes" TEXT NULL,
    CONSTRAINT "FK_EventTimeTableDetailedItem_EventTimeTable_EventTimeTableLID" FOREIGN KEY ("EventTimeTableLID") REFERENCES "EventTimeTable" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "Race" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_Race" PRIMARY KEY AUTOINCREMENT,
    "ID" INTEGER NULL,
    "AlvedorID" INTEGER NULL,
    "GUID" TEXT NOT NULL,
    "IsActive" INTEGER NOT NULL,
    "Name" TEXT NULL,
    "Information" TEXT NULL,
    "Color" TEXT NULL,
    "IsGridTopSeedAlone" INTEGER NOT NULL,
    "IsGridNewRowOnClassChange" INTEGER NOT NULL,
    "GridNumberPerRow" INTEGER NOT NULL,
    "GridNumberRowIncrementor" INTEGER NOT NULL,
    "StagingRowOrderTypeID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "MainLetter" TEXT NULL,
    "MainNumber" INTEGER NULL,
    "MultiMainCount" INTEGER NOT NULL,
    "MainLadderFraction" INTEGER NULL,
    "MainLadderIsOdd" INTEGER NULL,
    "BracketRoundTypeID" INTEGER NULL,
    "BracketRoundOrderNumber" INTEGER NULL,
    "BracketRaceOrderNumber" INTEGER NULL,
    "BracketWinnersNextBracketRoundTypeID" INTEGER NULL,
    "BracketWinnersNextBracketRoundOrderNumber" INTEGER NULL,
    "BracketWinnersNextBracketRaceOrderNumber" INTEGER NULL,
    "BracketLosersNextBracketRoundTypeID" INTEGER NULL,
    "BracketLosersNextBracketRoundOrderNumber" INTEGER NULL,
    "BracketLosersNextBracketRaceOrderNumber" INTEGER NULL,
    "RoundLID" INTEGER NOT NULL,
    "RaceClassLID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "RaceClassOrderNumber" INTEGER NOT NULL,
    "RaceClassTotalNumber" INTEGER NOT NULL,
    "IsComplete" INTEGER NOT NULL,
    "IsOfficial" INTEGER NOT NULL,
    "OfficialUTCDateTime" TEXT NULL,
    "OfficialSignature" TEXT NULL,
    "SplitCount" INTEGER NULL,
    "SectorCount" INTEGER NULL,
    "SegmentCount" INTEGER NULL,
    "LapModeID" INTEGER NULL,
    "MinimumLapTimeSeconds" decimal(4,1) NULL,
    "MaximumLapTimeSeconds" decimal(4,1) NULL,
    "HeadsUpFirstLapTypeID" INTEGER NULL,
    "HeadsUpFirstLapAlternativeMinimumLapTimeSeconds" decimal(4,1) NULL,
    "IsHeadsUpHoleShotTimeCalculated" INTEGER NULL,
    "IsClockPausedUnderCaution" INTEGER NULL,
    "IsPassingAllowedDuringYellowFlag" INTEGER NULL,
    "IsPassingAllowedDuringRedFlag" INTEGER NULL,
    "IsStaggeredStartFirstLapAllowedInStatistics" INTEGER NULL,
    "IsHeadsUpFirstLapAllowedInStatistics" INTEGER NULL,
    "IsCautionLapsAllowedInStatistics" INTEGER NULL,
    "IsAutoCompleteEnabled" INTEGER NULL,
    "IsAutoIsDidNotStart" INTEGER NULL,
    "IsAutoIsDidNotFinish" INTEGER NULL,
    "IsLapLimit" INTEGER NULL,
    "LapLimitCount" INTEGER NULL,
    "IsAllowLapsAfterTimeExpires" INTEGER NULL,
    "AllowLapsAfterTimeExpiresCount" INTEGER NULL,
    "IsFinalLapAfterLeaderFinishes" INTEGER NULL,
    "SplitEnforcementTypeID" INTEGER NULL,
    "IsOnlyCountSectorsAfterHoleshot" INTEGER NULL,
    "IsJokerLaneCountedImmediately" INTEGER NULL,
    "JokerLaneMaximumCountsPerLap" INTEGER NULL,
    "JokerLaneMinimumLapTimeSeconds" decimal(4,1) NULL,
    "IsInvalidAfterJokerLane" INTEGER NULL,
    "InvalidAfterJokerLaneCount" INTEGER NULL,
    "AllowJokerLaneLapAsFastestLap" INTEGER NULL,
    "PitLaneMinimumTimeSeconds" decimal(4,1) NULL,
    "PitLaneFinishLineTimeoutSeconds" INTEGER NULL,
    "IsSpeedTrapMaximumEnabled" INTEGER NULL,
    "SpeedTrapMaximumSpeedKPH" decimal(3,3) NULL,
    "IsGPSSpeedDisqualifyEnabled" INTEGER NULL,
    "GPSSpeedDisqualifyKPH" decimal(3,3) NULL,
    "RaceClassSortingTypeID" INTEGER NULL,
    "IsUsingFinishRaceClassSorting" INTEGER NULL,
    "FinishRaceClassSortingTypeID" INTEGER NULL,
    "SortingTypeID" INTEGER NULL,
    "IsUsingFinishSorting" INTEGER NULL,
    "FinishSortingTypeID" INTEGER NULL,
    "StartTypeID" INTEGER NULL,
    "IsForcedStart" INTEGER NULL,
    "LengthTypeID" INTEGER NULL,
    "IsMultipleTranspondersAllowed" INTEGER NULL,
    "LengthSeconds" INTEGER NULL,
    "LengthLaps" INTEGER NULL,
    "IsStartPreTriggered" INTEGER NOT NULL,
    "StartMicrosecondsUTC" INTEGER NULL,
    "CautionMicroseconds" INTEGER NULL,
    "EndMicrosecondsUTC" INTEGER NULL,
    "Notes" TEXT NULL,
    "ResultsLastUpdatedDateTimeUTC" TEXT NULL,
    CONSTRAINT "FK_Race_RaceClass_RaceClassLID" FOREIGN KEY ("RaceClassLID") REFERENCES "RaceClass" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_Race_Round_RoundLID" FOREIGN KEY ("RoundLID") REFERENCES "Round" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "SeriesEventRoundResult" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_SeriesEventRoundResult" PRIMARY KEY AUTOINCREMENT,
    "SeriesEventResultLID" INTEGER NOT NULL,
    "RoundLID" INTEGER NOT NULL,
    "Points" TEXT NOT NULL,
    CONSTRAINT "FK_SeriesEventRoundResult_Round_RoundLID" FOREIGN KEY ("RoundLID") REFERENCES "Round" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_SeriesEventRoundResult_SeriesEventResult_SeriesEventResultLID" FOREIGN KEY ("SeriesEventResultLID") REFERENCES "SeriesEventResult" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceEntry" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceEntry" PRIMARY KEY AUTOINCREMENT,
    "RaceLID" INTEGER NOT NULL,
    "EventRegistrationLID" INTEGER NOT NULL,
    "OrderNumber" INTEGER NOT NULL,
    "CarNumber" INTEGER NOT NULL,
    "TransponderRentalColorID" INTEGER NULL,
    "TransponderRentalNumber" INTEGER NULL,
    "TransponderRentalTransponderNumber" INTEGER NULL,
    "GPSTransponderRentalColorID" INTEGER NULL,
    "GPSTransponderRentalNumber" INTEGER NULL,
    "GPSTransponderRentalTransponderNumber" INTEGER NULL,
    "IsVideoFrequencyChanged" INTEGER NOT NULL,
    "VideoFrequency" INTEGER NULL,
    "SeedPosition" INTEGER NULL,
    "SeedResult" TEXT NULL,
    "SeedFromRaceLID" INTEGER NULL,
    "IsDisqualified" INTEGER NOT NULL,
    "DisqualifiedReason" TEXT NULL,
    "IsDidNotStart" INTEGER NOT NULL,
    "IsFalseStart" INTEGER NOT NULL,
    "IsDidNotFinish" INTEGER NOT NULL,
    "IsStaggeredStartForced" INTEGER NOT NULL,
    "StaggeredStartLapTypeID" INTEGER NULL,
    "StaggeredStartMicrosecondsUTC" INTEGER NULL,
    "DragRaceStartMicrosecondsUTC" INTEGER NULL,
    "FinalPositionOverall" INTEGER NULL,
    "FinalPositionInClass" INTEGER NULL,
    "DialInTime" TEXT NULL,
    "ReactionTime" TEXT NULL,
    "SixtyFootTime" TEXT NULL,
    "MidElapsedTime" TEXT NULL,
    "FinalElapsedTime" TEXT NULL,
    "HoleShotTime" TEXT NULL,
    "CompletedLaps" INTEGER NOT NULL,
    "CurrentSectorNumber" INTEGER NOT NULL,
    "SectorTimeSinceLastLap" TEXT NOT NULL,
    "CurrentSplitNumber" INTEGER NOT NULL,
    "SplitTimeSinceLastLap" TEXT NOT NULL,
    "CompletedTime" decimal(9,6) NOT NULL,
    "FastestLap" decimal(9,6) NULL,
    "SecondFastestLap" decimal(9,6) NULL,
    "ThirdFastestLap" decimal(9,6) NULL,
    "AverageLap" decimal(9,6) NULL,
    "Top5Average" decimal(9,6) NULL,
    "Top10Average" decimal(9,6) NULL,
    "Top15Average" decimal(9,6) NULL,
    "Top2Consecutive" decimal(9,6) NULL,
    "Top3Consecutive" decimal(9,6) NULL,
    "StandardDeviation" decimal(9,6) NULL,
    "ConsistencyPercent" decimal(9,6) NULL,
    "JokerLanePassedCount" INTEGER NOT NULL,
    "FastestSpeedTrapKPH" decimal(9,6) NULL,
    "FastestRaceLineKPH" decimal(9,6) NULL,
    "LastVoltage" TEXT NULL,
    "LastTemperatureCelcius" INTEGER NULL,
    "Points" TEXT NULL,
    "LapsAheadOfNext" INTEGER NOT NULL,
    "TimeAheadofNext" TEXT NOT NULL,
    CONSTRAINT "FK_RaceEntry_EventRegistration_EventRegistrationLID" FOREIGN KEY ("EventRegistrationLID") REFERENCES "EventRegistration" ("LID") ON DELETE RESTRICT,
    CONSTRAINT "FK_RaceEntry_Race_RaceLID" FOREIGN KEY ("RaceLID") REFERENCES "Race" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceSplitSetting" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceSplitSetting" PRIMARY KEY AUTOINCREMENT,
    "RaceLID" INTEGER NOT NULL,
    "SectorNumber" INTEGER NOT NULL,
    "FirstLapMinimumLapToSectorTimeSeconds" TEXT NOT NULL,
    "MinimumLapToSectorTimeSeconds" TEXT NOT NULL,
    CONSTRAINT "FK_RaceSplitSetting_Race_RaceLID" FOREIGN KEY ("RaceLID") REFERENCES "Race" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceTimelineRecord" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceTimelineRecord" PRIMARY KEY AUTOINCREMENT,
    "RaceLID" INTEGER NOT NULL,
    "FlagTypeID" INTEGER NULL,
    "LightTypeID" INTEGER NULL,
    "LaneNumber" INTEGER NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    CONSTRAINT "FK_RaceTimelineRecord_Race_RaceLID" FOREIGN KEY ("RaceLID") REFERENCES "Race" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceAdjustment" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceAdjustment" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "AdjustmentTypeID" INTEGER NOT NULL,
    "AdjustmentFieldTypeID" INTEGER NOT NULL,
    "LongNumber" INTEGER NOT NULL,
    "DecimalNumber" TEXT NULL,
    "Notes" TEXT NULL,
    "DateTimeUTC" TEXT NOT NULL,
    CONSTRAINT "FK_RaceAdjustment_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceJokerLane" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceJokerLane" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "JokerLaneNumber" INTEGER NOT NULL,
    "LapNumber" INTEGER NOT NULL,
    CONSTRAINT "FK_RaceJokerLane_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceLap" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceLap" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "LapTypeID" INTEGER NOT NULL,
    "IsForced" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "IsBreakout" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsJokerLaneLap" INTEGER NOT NULL,
    "IsPitLaneLap" INTEGER NOT NULL,
    "IsCautionLap" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "SignalStrength" INTEGER NULL,
    "LapNumber" INTEGER NOT NULL,
    "LapTimeSeconds" decimal(9,6) NOT NULL,
    "ElapsedTimeSeconds" decimal(9,6) NOT NULL,
    "PaceLaps" INTEGER NOT NULL,
    "PaceTotalTimeSeconds" decimal(9,6) NOT NULL,
    "RaceLineKPH" decimal(9,6) NULL,
    "Position" INTEGER NULL,
    CONSTRAINT "FK_RaceLap_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RacePitStop" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RacePitStop" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "PitStopNumber" INTEGER NOT NULL,
    "PitStopTimeSeconds" decimal(9,6) NOT NULL,
    "LapNumberStart" INTEGER NOT NULL,
    "LapNumberFinish" INTEGER NOT NULL,
    CONSTRAINT "FK_RacePitStop_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceSector" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceSector" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "SectorNumber" INTEGER NOT NULL,
    "SectorTimeSeconds" decimal(9,6) NOT NULL,
    "LapNumberStart" INTEGER NOT NULL,
    "LapNumberFinish" INTEGER NOT NULL,
    CONSTRAINT "FK_RaceSector_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceSegment" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceSegment" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "SegmentNumber" INTEGER NOT NULL,
    "SegmentTimeSeconds" decimal(9,6) NOT NULL,
    "LapNumberStart" INTEGER NOT NULL,
    "LapNumberFinish" INTEGER NOT NULL,
    CONSTRAINT "FK_RaceSegment_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE CASCADE
);


CREATE TABLE "RaceSpeedTrap" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceSpeedTrap" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "IsEdited" INTEGER NOT NULL,
    "IsValid" INTEGER NOT NULL,
    "MicrosecondsUTC" INTEGER NOT NULL,
    "SpeedTrapNumber" INTEGER NOT NULL,
    "SpeedTrapKPH" decimal(9,6) NOT NULL,
    "LapNumberStart" INTEGER NOT NULL,
    "LapNumberFinish" INTEGER NOT NULL,
    CONSTRAINT "FK_RaceSpeedTrap_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE RESTRICT
);


CREATE TABLE "RaceTransponder" (
    "LID" INTEGER NOT NULL CONSTRAINT "PK_RaceTransponder" PRIMARY KEY AUTOINCREMENT,
    "RaceEntryLID" INTEGER NOT NULL,
    "TypeID" INTEGER NOT NULL,
    "TransponderNumber" INTEGER NOT NULL,
    "CarID" INTEGER NOT NULL,
    CONSTRAINT "FK_RaceTransponder_RaceEntry_RaceEntryLID" FOREIGN KEY ("RaceEntryLID") REFERENCES "RaceEntry" ("LID") ON DELETE RESTRICT
);


CREATE INDEX "IX_Account_CountryID" ON "Account" ("CountryID");


CREATE INDEX "IX_Account_StateID" ON "Account" ("StateID");


CREATE INDEX "IX_DriverMembership_DriverLID" ON "DriverMembership" ("DriverLID");


CREATE INDEX "IX_DriverProfile_DriverLID" ON "DriverProfile" ("DriverLID");


CREATE INDEX "IX_DriverRaceClassCarInformation_DriverLID" ON "DriverRaceClassCarInformation" ("DriverLID");


CREATE INDEX "IX_DriverRaceClassCarInformation_GlobalChassisManufacturerID" ON "DriverRaceClassCarInformation" ("GlobalChassisManufacturerID");


CREATE INDEX "IX_DriverRaceClassCarInformation_GlobalManufacturerID" ON "DriverRaceClassCarInformation" ("GlobalManufacturerID");


CREATE INDEX "IX_DriverRaceClassCarInformation_RaceClassLID" ON "DriverRaceClassCarInformation" ("RaceClassLID");


CREATE INDEX "IX_DriverRaceClassTransponder_DriverLID" ON "DriverRaceClassTransponder" ("DriverLID");


CREATE INDEX "IX_DriverRaceClassTransponder_RaceClassLID" ON "DriverRaceClassTransponder" ("RaceClassLID");


CREATE INDEX "IX_Event_TrackLID" ON "Event" ("TrackLID");


CREATE INDEX "IX_EventDriverRaceClassContingencyProgram_DriverLID" ON "EventDriverRaceClassContingencyProgram" ("DriverLID");


CREATE INDEX "IX_EventDriverRaceClassContingencyProgram_EventContingencyProgramID" ON "EventDriverRaceClassContingencyProgram" ("EventContingencyProgramID");


CREATE INDEX "IX_EventDriverRaceClassContingencyProgram_EventLID" ON "EventDriverRaceClassContingencyProgram" ("EventLID");


CREATE INDEX "IX_EventDriverRaceClassContingencyProgram_RaceClassLID" ON "EventDriverRaceClassContingencyProgram" ("RaceClassLID");


CREATE INDEX "IX_EventDriverRaceClassTransponderRental_DriverLID" ON "EventDriverRaceClassTransponderRental" ("DriverLID");


CREATE INDEX "IX_EventDriverRaceClassTransponderRental_EventLID" ON "EventDriverRaceClassTransponderRental" ("EventLID");


CREATE INDEX "IX_EventDriverRaceClassTransponderRental_RaceClassLID" ON "EventDriverRaceClassTransponderRental" ("RaceClassLID");


CREATE INDEX "IX_EventFPVFrequency_EventLID" ON "EventFPVFrequency" ("EventLID");


CREATE INDEX "IX_EventRaceClassMainSetting_EventRaceClassSettingLID" ON "EventRaceClassMainSetting" ("EventRaceClassSettingLID");


CREATE INDEX "IX_EventRaceClassSetting_EventLID" ON "EventRaceClassSetting" ("EventLID");


CREATE INDEX "IX_EventRaceClassSetting_RaceClassLID" ON "EventRaceClassSetting" ("RaceClassLID");


CREATE INDEX "IX_EventRaceClassSplitSetting_EventRaceClassSettingLID" ON "EventRaceClassSplitSetting" ("EventRaceClassSettingLID");


CREATE INDEX "IX_EventRegistration_DriverLID" ON "EventRegistration" ("DriverLID");


CREATE INDEX "IX_EventRegistration_EventLID" ON "EventRegistration" ("EventLID");


CREATE INDEX "IX_EventRegistration_RaceClassLID" ON "EventRegistration" ("RaceClassLID");


CREATE INDEX "IX_EventRoundTypePointRule_EventLID" ON "EventRoundTypePointRule" ("EventLID");


CREATE INDEX "IX_EventRoundTypePositionPoint_EventLID" ON "EventRoundTypePositionPoint" ("EventLID");


CREATE INDEX "IX_EventTimeTable_EventLID" ON "EventTimeTable" ("EventLID");


CREATE INDEX "IX_EventTimeTableDetailedItem_EventTimeTableLID" ON "EventTimeTableDetailedItem" ("EventTimeTableLID");


CREATE INDEX "IX_GlobalRaceClass_GlobalRaceClassCategoryID" ON "GlobalRaceClass" ("GlobalRaceClassCategoryID");


CREATE INDEX "IX_PracticeCameraSwitchSetting_PracticeCameraSettingLID" ON "PracticeCameraSwitchSetting" ("PracticeCameraSettingLID");


CREATE INDEX "IX_PracticeJokerLane_PracticeSessionLID" ON "PracticeJokerLane" ("PracticeSessionLID");


CREATE INDEX "IX_PracticeLap_PracticeSessionLID" ON "PracticeLap" ("PracticeSessionLID");


CREATE INDEX "IX_PracticePitStop_PracticeSessionLID" ON "PracticePitStop" ("PracticeSessionLID");


CREATE INDEX "IX_PracticeSector_PracticeSessionLID" ON "PracticeSector" ("PracticeSessionLID");


CREATE INDEX "IX_PracticeSession_DriverLID" ON "PracticeSession" ("DriverLID");


CREATE INDEX "IX_PracticeSession_RaceClassLID" ON "PracticeSession" ("RaceClassLID");


CREATE INDEX "IX_PracticeSession_TrackLID" ON "PracticeSession" ("TrackLID");


CREATE INDEX "IX_PracticeSessionTimelineRecord_PracticeSessionLID" ON "PracticeSessionTimelineRecord" ("PracticeSessionLID");


CREATE INDEX "IX_PracticeSpeedTrap_PracticeSessionLID" ON "PracticeSpeedTrap" ("PracticeSessionLID");


CREATE INDEX "IX_Race_RaceClassLID" ON "Race" ("RaceClassLID");


CREATE INDEX "IX_Race_RoundLID" ON "Race" ("RoundLID");


CREATE INDEX "IX_RaceAdjustment_RaceEntryLID" ON "RaceAdjustment" ("RaceEntryLID");


CREATE INDEX "IX_RaceCameraSwitchSetting_RaceCameraSettingLID" ON "RaceCameraSwitchSetting" ("RaceCameraSettingLID");


CREATE INDEX "IX_RaceClass_GlobalRaceClassCategoryID" ON "RaceClass" ("GlobalRaceClassCategoryID");


CREATE INDEX "IX_RaceClass_GlobalRaceClassID" ON "RaceClass" ("GlobalRaceClassID");


CREATE INDEX "IX_RaceClassDefaultSetting_RaceClassLID" ON "RaceClassDefaultSetting" ("RaceClassLID");


CREATE INDEX "IX_RaceClassDefaultSplitSetting_RaceClassDefaultSettingLID" ON "RaceClassDefaultSplitSetting" ("RaceClassDefaultSettingLID");


CREATE INDEX "IX_RaceEntry_EventRegistrationLID" ON "RaceEntry" ("EventRegistrationLID");


CREATE INDEX "IX_RaceEntry_RaceLID" ON "RaceEntry" ("RaceLID");


CREATE INDEX "IX_RaceJokerLane_RaceEntryLID" ON "RaceJokerLane" ("RaceEntryLID");


CREATE INDEX "IX_RaceLap_RaceEntryLID" ON "RaceLap" ("RaceEntryLID");


CREATE INDEX "IX_RacePitStop_RaceEntryLID" ON "RacePitStop" ("RaceEntryLID");


CREATE INDEX "IX_RaceSector_RaceEntryLID" ON "RaceSector" ("RaceEntryLID");


CREATE INDEX "IX_RaceSegment_RaceEntryLID" ON "RaceSegment" ("RaceEntryLID");


CREATE INDEX "IX_RaceSpeedTrap_RaceEntryLID" ON "RaceSpeedTrap" ("RaceEntryLID");


CREATE INDEX "IX_RaceSplitSetting_RaceLID" ON "RaceSplitSetting" ("RaceLID");


CREATE INDEX "IX_RaceTimelineRecord_RaceLID" ON "RaceTimelineRecord" ("RaceLID");


CREATE INDEX "IX_RaceTransponder_RaceEntryLID" ON "RaceTransponder" ("RaceEntryLID");


CREATE INDEX "IX_Round_EventLID" ON "Round" ("EventLID");


CREATE INDEX "IX_SeriesEvent_EventLID" ON "SeriesEvent" ("EventLID");


CREATE INDEX "IX_SeriesEvent_SeriesLID" ON "SeriesEvent" ("SeriesLID");


CREATE INDEX "IX_SeriesEventResult_EventLID" ON "SeriesEventResult" ("EventLID");


CREATE INDEX "IX_SeriesEventResult_SeriesResultLID" ON "SeriesEventResult" ("SeriesResultLID");


CREATE INDEX "IX_SeriesEventRoundResult_RoundLID" ON "SeriesEventRoundResult" ("RoundLID");


CREATE INDEX "IX_SeriesEventRoundResult_SeriesEventResultLID" ON "SeriesEventRoundResult" ("SeriesEventResultLID");


CREATE INDEX "IX_SeriesFilter_SeriesLID" ON "SeriesFilter" ("SeriesLID");


CREATE INDEX "IX_SeriesPointTypePositionPoint_SeriesLID" ON "SeriesPointTypePositionPoint" ("SeriesLID");


CREATE INDEX "IX_SeriesResult_DriverLID" ON "SeriesResult" ("DriverLID");


CREATE INDEX "IX_SeriesResult_GlobalChassisManufacturerID" ON "SeriesResult" ("GlobalChassisManufacturerID");


CREATE INDEX "IX_SeriesResult_GlobalManufacturerID" ON "SeriesResult" ("GlobalManufacturerID");


CREATE INDEX "IX_SeriesResult_RaceClassLID" ON "SeriesResult" ("RaceClassLID");


CREATE INDEX "IX_SeriesResult_SeriesLID" ON "SeriesResult" ("SeriesLID");


CREATE INDEX "IX_Track_GlobalTrackTypeID" ON "Track" ("GlobalTrackTypeID");


CREATE INDEX "IX_TrackDecoder_TrackLID" ON "TrackDecoder" ("TrackLID");


CREATE INDEX "IX_TrackDecoderPassingFilter_TrackLID" ON "TrackDecoderPassingFilter" ("TrackLID");


CREATE INDEX "IX_TrackDecoderSector_TrackLID" ON "TrackDecoderSector" ("TrackLID");


CREATE INDEX "IX_TrackDecoderSegment_TrackLID" ON "TrackDecoderSegment" ("TrackLID");


CREATE INDEX "IX_TrackGPSObject_TrackLID" ON "TrackGPSObject" ("TrackLID");


CREATE INDEX "IX_TrackGPSObjectPoint_TrackGPSObjectLID" ON "TrackGPSObjectPoint" ("TrackGPSObjectLID");


