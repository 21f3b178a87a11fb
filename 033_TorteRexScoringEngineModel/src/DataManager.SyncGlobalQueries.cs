/*
 * Read-only lookups against the scoring engine database, covering sync records, flag and general
 * settings, FPV frequencies and the global manufacturer, race-class and track-type catalogues.
 * Each method opens its own context from CreateScoringEngineDBContext inside a using block, runs
 * one AsNoTracking query, materializes the result before the context is disposed, and returns
 * detached entities. No state is kept between calls, so the methods can be called in any order.
 * Sync records are fetched by type group in ascending LID order with a caller-supplied limit. The
 * name lookups return a fixed fallback string when no row exists.
 */
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region User Settings

        /// <summary>
        /// SingleOrDefault yields null when no sync record has this LID and throws if more than one
        /// row shares it.
        /// </summary>
        public AlvedorDataverseSync GetAlvedorDataverseSync(long alvedorDataverseSyncLID)
        {
            AlvedorDataverseSync entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.LID == alvedorDataverseSyncLID).SingleOrDefault();
            return entity;
        }

        /// <summary>
        /// Sorting by UTCDateTime descending and taking one row means SingleOrDefault can never see
        /// two rows, so it only returns the newest record or null on an empty table; rows tied on
        /// UTCDateTime are not ordered further, so which one wins is not fixed.
        /// </summary>
        public AlvedorDataverseSync GetAlvedorDataverseSyncByNewestUTCDateTime()
        {
            AlvedorDataverseSync entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.AlvedorDataverseSyncs.AsNoTracking().OrderByDescending(alvedorDataverseSyncs => alvedorDataverseSyncs.UTCDateTime).Take(1).SingleOrDefault();
            return entity;
        }

        /// <summary>
        /// Contains becomes an IN filter over the given LIDs: an empty list gives an empty result,
        /// LIDs with no row are skipped, repeated LIDs do not repeat rows, and with no OrderBy the
        /// result order is whatever the database returns.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsByAlvedorDataverseSyncLIDList(List<long> alvedorDataverseSyncLIDList)
        {
            List<AlvedorDataverseSync> entities = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncLIDList.Contains(alvedorDataverseSyncs.LID)).ToList();
            return entities;
        }

        /// <summary>
        /// Count returns an int that is widened to long; the return inside the using runs the count
        /// before the context is disposed.
        /// </summary>
        public long GetAlvedorDataverseSyncsCount()
        {
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                return context.AlvedorDataverseSyncs.AsNoTracking().Count();
        }

        /// <summary>
        /// Matches Series and Track records, sorted by ascending LID and cut to topNRecords, so the
        /// oldest-numbered rows come first; with 120 matching rows and topNRecords of 50, LIDs
        /// ranked 1 to 50 are returned and the rest wait for a later call.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsSeriesTracksTopN(int topNRecords)
        {
            List<AlvedorDataverseSync> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Series || alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Track).OrderBy(alvedorDataverseSyncs => alvedorDataverseSyncs.LID).Take(topNRecords).ToList();
            return entities;
        }

        /// <summary>
        /// Same top-N pattern, grouping the Event, Rider and Class sync types into one batch.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsEventRiderClassTopN(int topNRecords)
        {
            List<AlvedorDataverseSync> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Event || alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Rider || alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Class).OrderBy(alvedorDataverseSyncs => alvedorDataverseSyncs.LID).Take(topNRecords).ToList();
            return entities;
        }

        /// <summary>
        /// Same top-N pattern restricted to Round records.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsRoundTopN(int topNRecords)
        {
            List<AlvedorDataverseSync> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Round).OrderBy(alvedorDataverseSyncs => alvedorDataverseSyncs.LID).Take(topNRecords).ToList();
            return entities;
        }

        /// <summary>
        /// Same top-N pattern restricted to Race records.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsRaceTopN(int topNRecords)
        {
            List<AlvedorDataverseSync> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Race).OrderBy(alvedorDataverseSyncs => alvedorDataverseSyncs.LID).Take(topNRecords).ToList();
            return entities;
        }

        /// <summary>
        /// Same top-N pattern restricted to Lineup records.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsLineupTopN(int topNRecords)
        {
            List<AlvedorDataverseSync> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Lineup).OrderBy(alvedorDataverseSyncs => alvedorDataverseSyncs.LID).Take(topNRecords).ToList();
            return entities;
        }

        /// <summary>
        /// Same top-N pattern restricted to Result records.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsResultTopN(int topNRecords)
        {
            List<AlvedorDataverseSync> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.Result).OrderBy(alvedorDataverseSyncs => alvedorDataverseSyncs.LID).Take(topNRecords).ToList();
            return entities;
        }

        /// <summary>
        /// Matches FinalStanding and SeriesResult records together, again lowest LID first and
        /// capped at topNRecords.
        /// </summary>
        public List<AlvedorDataverseSync> GetAlvedorDataverseSyncsFinalStandingSeriesEntryTopN(int topNRecords)
        {
            List<AlvedorDataverseSync> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.AlvedorDataverseSyncs.AsNoTracking().Where(alvedorDataverseSyncs => alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.FinalStanding || alvedorDataverseSyncs.Type == AlvedorDataverseSyncType.SeriesResult).OrderBy(alvedorDataverseSyncs => alvedorDataverseSyncs.LID).Take(topNRecords).ToList();
            return entities;
        }

        /// <summary>
        /// Expects at most one FlagSetting row: SingleOrDefault returns null when the table is
        /// empty and throws if a second row exists.
        /// </summary>
        public FlagSetting? GetFlagSetting()
        {
            FlagSetting? entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.FlagSettings.AsNoTracking().Select(reportSettings => reportSettings).SingleOrDefault();
            return entities;
        }

        /// <summary>
        /// FirstOrDefault tolerates several settings rows, but with no OrderBy the row returned
        /// among them is not fixed; an empty table yields null despite the non-nullable return
        /// type.
        /// </summary>
        public FlagtronicsSetting GetFlagtronicsSetting()
        {
            FlagtronicsSetting? entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.FlagtronicsSettings.AsNoTracking().Select(flagtronicsSettings => flagtronicsSettings).FirstOrDefault();
            return entities;
        }

        /// <summary>
        /// A row must match band, channel and frequency all at once; no match gives null and two
        /// rows with the same triple make SingleOrDefault throw.
        /// </summary>
        public FPVFrequency GetFPVFrequencyByBandChannelFrequency(string band, long channel, long frequency)
        {
            FPVFrequency? entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.FPVFrequencies.AsNoTracking().Where(fpvFrequencies => fpvFrequencies.Band == band && fpvFrequencies.Channel == channel && fpvFrequencies.Frequency == frequency).SingleOrDefault();
            return entity;
        }


        /// <summary>
        /// Sorted by ascending frequency; entries sharing a frequency have no further ordering.
        /// </summary>
        public List<FPVFrequency> GetFPVFrequenciesOrderByFrequency()
        {
            List<FPVFrequency>? entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.FPVFrequencies.AsNoTracking().OrderBy(fpvFrequencies => fpvFrequencies.Frequency).ToList();
            return entities;
        }

        /// <summary>
        /// Like the Flagtronics lookup, takes the first row without ordering and returns null when
        /// none exists.
        /// </summary>
        public GeneralSetting? GetGeneralSetting()
        {
            GeneralSetting? entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GeneralSettings.AsNoTracking().Select(generalSettings => generalSettings).FirstOrDefault();
            return entities;
        }

        /// <summary>
        /// Returns every manufacturer regardless of IsActive or SoftwareEdition, in no defined
        /// order.
        /// </summary>
        public List<GlobalChassisManufacturer> GetGlobalChassisManufacturers()
        {
            List<GlobalChassisManufacturer> entities = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalChassisManufacturers.AsNoTracking().Select(globalChassisManufacturers => globalChassisManufacturers).ToList();
            return entities;
        }

        /// <summary>
        /// Keeps only active rows for the given edition and sorts on the upper-cased name so
        /// capitalisation does not split the order, e.g. "alpha" sorts before "Beta".
        /// </summary>
        public List<GlobalChassisManufacturer> GetGlobalChassisManufacturersActiveBySoftwareEditionOrderByName(SoftwareEdition softwareEdition)
        {
            List<GlobalChassisManufacturer> entities = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalChassisManufacturers.AsNoTracking().Where(globalChassisManufacturers => globalChassisManufacturers.IsActive == true && globalChassisManufacturers.SoftwareEdition == softwareEdition).OrderBy(globalChassisManufacturers => globalChassisManufacturers.Name.ToUpper()).ToList();
            return entities;
        }

        /// <summary>
        /// Returns null when no chassis manufacturer has the given ID; a duplicate ID would make
        /// SingleOrDefault throw.
        /// </summary>
        public GlobalChassisManufacturer GetGlobalChassisManufacturer(long? globalChassisManufacturerID)
        {
            GlobalChassisManufacturer entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.GlobalChassisManufacturers.AsNoTracking().Where(globalChassisManufacturers => globalChassisManufacturers.ID == globalChassisManufacturerID).SingleOrDefault();
            return entity;
        }

        /// <summary>
        /// Same single-row lookup against the GlobalManufacturers table.
        /// </summary>
        public GlobalManufacturer GetGlobalManufacturer(long? globalManufacturerID)
        {
            GlobalManufacturer entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.GlobalManufacturers.AsNoTracking().Where(globalManufacturers => globalManufacturers.ID == globalManufacturerID).SingleOrDefault();
            return entity;
        }

        /// <summary>
        /// Unfiltered and unordered list of all global manufacturers.
        /// </summary>
        public List<GlobalManufacturer> GetGlobalManufacturers()
        {
            List<GlobalManufacturer> entities = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalManufacturers.AsNoTracking().Select(globalManufacturers => globalManufacturers).ToList();
            return entities;
        }

        /// <summary>
        /// Same active-and-edition filter and case-insensitive name sort as the chassis
        /// manufacturer list.
        /// </summary>
        public List<GlobalManufacturer> GetGlobalManufacturersActiveBySoftwareEditionOrderByName(SoftwareEdition softwareEdition)
        {
            List<GlobalManufacturer> entities = new();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalManufacturers.AsNoTracking().Where(globalManufacturers => globalManufacturers.IsActive == true && globalManufacturers.SoftwareEdition == softwareEdition).OrderBy(globalManufacturers => globalManufacturers.Name.ToUpper()).ToList();
            return entities;
        }

        /// <summary>
        /// Every category of every edition, unordered.
        /// </summary>
        public List<GlobalRaceClassCategory> GetGlobalRaceClassCategories()
        {
            List<GlobalRaceClassCategory> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalRaceClassCategories.AsNoTracking().Select(globalRaceClassCategories => globalRaceClassCategories).ToList();
            return entities;
        }

        /// <summary>
        /// Ordered by OrderNumber, so the returned list follows the stored display sequence for the
        /// chosen edition.
        /// </summary>
        public List<GlobalRaceClassCategory> GetGlobalRaceClassCategoriesBySoftwareEditionOrderByOrderNumber(SoftwareEdition softwareEdition)
        {
            List<GlobalRaceClassCategory> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalRaceClassCategories.AsNoTracking().Where(globalRaceClassCategories => globalRaceClassCategories.SoftwareEdition == softwareEdition).OrderBy(globalRaceClassCategories => globalRaceClassCategories.OrderNumber).ToList();
            return entities;
        }

        /// <summary>
        /// A missing category gives "?" rather than null, so callers can show the result directly
        /// but cannot tell it apart from a category actually named "?".
        /// </summary>
        public string GetGlobalRaceClassCategoryName(long globalRaceClassCategoryID)
        {
            GlobalRaceClassCategory entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.GlobalRaceClassCategories.AsNoTracking().Where(globalRaceClassCategories => globalRaceClassCategories.ID == globalRaceClassCategoryID).SingleOrDefault();

            if (entity == null)
                return "?";

            return entity.Name;
        }

        /// <summary>
        /// Null when no race class has the given ID.
        /// </summary>
        public GlobalRaceClass GetGlobalRaceClass(long? globalRaceClassID)
        {
            GlobalRaceClass entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.GlobalRaceClasses.AsNoTracking().Where(globalRaceClasses => globalRaceClasses.ID == globalRaceClassID).SingleOrDefault();
            return entity;
        }

        /// <summary>
        /// All race classes across categories and editions, unordered.
        /// </summary>
        public List<GlobalRaceClass> GetGlobalRaceClasses()
        {
            List<GlobalRaceClass> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalRaceClasses.AsNoTracking().Select(globalRaceClasses => globalRaceClasses).ToList();
            return entities;
        }

        /// <summary>
        /// Both the category ID and the edition must match; results follow OrderNumber.
        /// </summary>
        public List<GlobalRaceClass> GetGlobalRaceClassesByGlobalRaceClassCategorySoftwareEditionOrderByOrderNumber(long globalRaceClassCategoryID, SoftwareEdition softwareEdition)
        {
            List<GlobalRaceClass> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalRaceClasses.AsNoTracking().Where(globalRaceClasses => globalRaceClasses.GlobalRaceClassCategoryID == globalRaceClassCategoryID && globalRaceClasses.SoftwareEdition == softwareEdition).OrderBy(globalRaceClasses => globalRaceClasses.OrderNumber).ToList();
            return entities;
        }

        /// <summary>
        /// An ID with no row in the global table reports "Local Only", so a class known only
        /// locally still gets a label.
        /// </summary>
        public string GetGlobalRaceClassName(long globalRaceClassID)
        {
            GlobalRaceClass entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.GlobalRaceClasses.AsNoTracking().Where(globalRaceClasses => globalRaceClasses.ID == globalRaceClassID).SingleOrDefault();

            if (entity == null)
                return "Local Only";

            return entity.Name;
        }

        /// <summary>
        /// Falls back to "Unknown" when the track type ID has no row.
        /// </summary>
        public string GetGlobalTrackTypeName(long globaltrackTypeID)
        {
            GlobalTrackType entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.GlobalTrackTypes.AsNoTracking().Where(globalTrackTypes => globalTrackTypes.ID == globaltrackTypeID).SingleOrDefault();

            if (entity == null)
                return "Unknown";

            return entity.Name;
        }

        /// <summary>
        /// All track types, unordered.
        /// </summary>
        public List<GlobalTrackType> GetGlobalTrackTypes()
        {
            List<GlobalTrackType> entities;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entities = context.GlobalTrackTypes.AsNoTracking().Select(globalTrackTypes => globalTrackTypes).ToList();
            return entities;
        }
        #endregion
    }
}
