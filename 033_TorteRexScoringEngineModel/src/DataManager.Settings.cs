/*
 * Reads the single-row settings tables and the account table. Each method opens its own
 * short-lived context from CreateScoringEngineDBContext, runs one no-tracking query, and disposes
 * the context before it returns, so no state is shared between calls and they can be made in any
 * order.
 */
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region Settings

        // Each settings table holds one row; like GetGeneralSetting, these take the first row and
        // give null on an empty table, which EnsureSettingsCreated reads as "seed it".

        public AnnouncerSetting? GetAnnouncerSetting()
        {
            // The query uses AsNoTracking inside a using block, so the returned entity is
            // detached. The context is disposed before the return, and edits made to the object
            // are not saved by this context; they have to go back through an update call. The
            // other Get*Setting methods below follow the same pattern.
            AnnouncerSetting? entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.AnnouncerSettings.AsNoTracking().FirstOrDefault();
            return entity;
        }

        public ArchiveSetting? GetArchiveSetting()
        {
            ArchiveSetting? entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.ArchiveSettings.AsNoTracking().FirstOrDefault();
            return entity;
        }

        public BroadcastSetting? GetBroadcastSetting()
        {
            BroadcastSetting? entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.BroadcastSettings.AsNoTracking().FirstOrDefault();
            return entity;
        }

        public DataSetting? GetDataSetting()
        {
            DataSetting? entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.DataSettings.AsNoTracking().FirstOrDefault();
            return entity;
        }

        public DeviceCenterSetting? GetDeviceCenterSetting()
        {
            DeviceCenterSetting? entity;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                entity = context.DeviceCenterSettings.AsNoTracking().FirstOrDefault();
            return entity;
        }

        #endregion

        #region Account

        /// <summary>
        /// Every account row; a workstation's database normally holds exactly one.
        /// </summary>
        public List<Account> GetAccounts()
        {
            // ToList runs the query while the context is still open. An empty table gives an empty
            // list, never null, so callers must check the count rather than test for null when
            // they expect the single account row.
            List<Account> accounts;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                accounts = context.Accounts.AsNoTracking().ToList();
            return accounts;
        }

        #endregion
    }
}
