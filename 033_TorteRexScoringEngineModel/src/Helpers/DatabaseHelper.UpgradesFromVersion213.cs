/*
 * Steps a database's stored schema version forward one number at a time, from 213 up to 259, with
 * one static method per step on the partial DatabaseHelper class. Each method passes a versioned
 * script name to ExecuteSQLScriptResource. From the 223-to-224 step on, each also calls
 * VacuumDatabase on the same DataManager. Only then does it rewrite the SystemVersion row with an
 * UPDATE whose WHERE clause matches the step's starting number. Each method's target number is the
 * next method's starting number, so a caller chains them in ascending order. Two steps also take a
 * SoftwareEdition and run extra edition-specific scripts. Any exception is logged through
 * Logger.LogAndSend and turned into a false return instead of being rethrown.
 */
using System;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static partial class DatabaseHelper
    {
        #region Database Upgrade

        /// <summary>
        /// Moves a version-213 database to 214 and reports the outcome as a bool. The steps run in
        /// a fixed order inside one try block: the script first, then the version stamp. An
        /// exception from either lands in the catch, so true means both finished and false means at
        /// least one threw.
        /// </summary>
        public static bool UpgradeDatabaseVersion213ToVersion214(DataManager dataManager)
        {
            try
            {
                // Nothing before this call checks the stored version, so the script runs whatever
                // number the database holds; the caller must pick this method only for a database
                // at 213.
                ExecuteSQLScriptResource(dataManager, $"Version213ToVersion214.sql");

                // The WHERE clause makes the stamp conditional: a row holding 213 becomes 214. A
                // row holding any other number, say 212 or 214, is matched by nothing and keeps
                // its value, so the stamp never moves a database that was not at 213.
                string sql = "UPDATE SystemVersion SET Database = 214 WHERE Database = 213;";

                // The stamp runs after the script, so if the script throws this line is never
                // reached and the stored version still reads 213.
                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                // e.ToString() carries the exception type, message and stack trace, not only the
                // message. The database file name goes along so the entry says which file failed.
                // The two null arguments and the ErrorLog.txt name are passed to Logger.LogAndSend
                // as they are.
                Logger.LogAndSend("Upgrade Database Version 213 to Version 214 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                // The exception is swallowed here, and a caller sees only false. A caller that
                // ignores it and calls the 214-to-215 step would run that script against a
                // database still stamped 213, and that step's stamp would then match no row.
                return false;
            }

        }

        /// <summary>
        /// Same shape as the 213-to-214 step, one number higher: it expects a database that the
        /// previous method has just stamped 214, and on success leaves it at 215.
        /// </summary>
        public static bool UpgradeDatabaseVersion214ToVersion215(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version214ToVersion215.sql");

                // Worked through: after the previous step the row reads 214, so this WHERE matches
                // it and sets 215. Had the previous step returned false, the row would still read
                // 213 and this update would change nothing.
                string sql = "UPDATE SystemVersion SET Database = 215 WHERE Database = 214;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                // The message text names both numbers of this step, so a log entry tells which
                // link of the chain failed.
                Logger.LogAndSend("Upgrade Database Version 214 to Version 215 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }

        }

        /// <summary>
        /// Upgrades 215 to 216 in the same script-then-stamp order; the script name follows the
        /// VersionNToVersionM pattern that gives each method its own resource name.
        /// </summary>
        public static bool UpgradeDatabaseVersion215ToVersion216(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version215ToVersion216.sql");

                // Matches only 215, the value the 214-to-215 step writes.
                string sql = "UPDATE SystemVersion SET Database = 216 WHERE Database = 215;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 215 to Version 216 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 216 to 217. Like every step up to 222-to-223, it has no vacuum call, so its
        /// only two database operations are the script and the stamp.
        /// </summary>
        public static bool UpgradeDatabaseVersion216ToVersion217(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version216ToVersion217.sql");

                // A repeated call after success finds no row at 216, so the stamp is not applied
                // twice, although the script still runs again.
                string sql = "UPDATE SystemVersion SET Database = 217 WHERE Database = 216;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 216 to Version 217 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 217 to 218, returning false with a log entry if either of its two calls throws.
        /// </summary>
        public static bool UpgradeDatabaseVersion217ToVersion218(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version217ToVersion218.sql");

                string sql = "UPDATE SystemVersion SET Database = 218 WHERE Database = 217;";

                // Only after the 217-to-218 script has returned does the row move to 218.
                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 217 to Version 218 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 218 to 219; the script name is an interpolated string with no placeholders, so
        /// it is the same text on every call.
        /// </summary>
        public static bool UpgradeDatabaseVersion218ToVersion219(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version218ToVersion219.sql");

                string sql = "UPDATE SystemVersion SET Database = 219 WHERE Database = 218;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 218 to Version 219 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 219 to 220 under the same contract. dataManager must be non-null, because even
        /// the catch block reads dataManager.DatabaseFileName; with null, the catch itself throws
        /// and the exception escapes instead of becoming false.
        /// </summary>
        public static bool UpgradeDatabaseVersion219ToVersion220(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version219ToVersion220.sql");

                string sql = "UPDATE SystemVersion SET Database = 220 WHERE Database = 219;";

                // Example: a row at 219 becomes 220, while a row already at 220 is left unchanged.
                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 219 to Version 220 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 220 to 221. Each step is a separate public entry point, so a caller can resume
        /// from any stored number between 213 and 258 by starting at the matching method.
        /// </summary>
        public static bool UpgradeDatabaseVersion220ToVersion221(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version220ToVersion221.sql");

                string sql = "UPDATE SystemVersion SET Database = 221 WHERE Database = 220;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 220 to Version 221 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 221 to 222 with the plain two-operation pattern.
        /// </summary>
        public static bool UpgradeDatabaseVersion221ToVersion222(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version221ToVersion222.sql");

                // Worked case: a database stamped 221 passes this filter and reads 222 afterwards,
                // while one stamped 222 is left alone.
                string sql = "UPDATE SystemVersion SET Database = 222 WHERE Database = 221;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 221 to Version 222 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 222 to 223, the last step in this file without a VacuumDatabase call.
        /// </summary>
        public static bool UpgradeDatabaseVersion222ToVersion223(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version222ToVersion223.sql");

                string sql = "UPDATE SystemVersion SET Database = 223 WHERE Database = 222;";

                // After this stamp succeeds the database reads 223, the starting number of the
                // first vacuuming step.
                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 222 to Version 223 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 223 to 224 and is the first step to call VacuumDatabase on the same DataManager
        /// between the script and the version stamp. Every later step in this file keeps that
        /// three-call order.
        /// </summary>
        public static bool UpgradeDatabaseVersion223ToVersion224(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version223ToVersion224.sql");

                // Placed after the script so it works on the database the script has just changed,
                // and before the stamp so that if it throws, the stored version still reads 223.
                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 224 WHERE Database = 223;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 223 to Version 224 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Upgrades 224 to 225 with script, vacuum and stamp; a failure in any of the three yields
        /// false and a log entry naming 224 and 225.
        /// </summary>
        public static bool UpgradeDatabaseVersion224ToVersion225(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version224ToVersion225.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 225 WHERE Database = 224;";

                // Stamps 225 only after both the script and the vacuum have returned.
                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 224 to Version 225 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 225 to 226 under the same three-call order as the two steps before it.
            /// </summary>
            public static bool UpgradeDatabaseVersion225ToVersion226(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version225ToVersion226.sql");

                dataManager.VacuumDatabase();

                // A database left at 225 by a failed vacuum is still matched here on the next
                // attempt, since the stamp has not moved.
                string sql = "UPDATE SystemVersion SET Database = 226 WHERE Database = 225;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 225 to Version 226 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 226 to 227, with the version stamped only after VacuumDatabase has returned
            /// normally.
            /// </summary>
            public static bool UpgradeDatabaseVersion226ToVersion227(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version226ToVersion227.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 227 WHERE Database = 226;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 226 to Version 227 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 227 to 228. The catch takes the base Exception type, so whatever
            /// ExecuteSQLScriptResource or the DataManager calls throw ends in the same false
            /// result.
            /// </summary>
            public static bool UpgradeDatabaseVersion227ToVersion228(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version227ToVersion228.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 228 WHERE Database = 227;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 227 to Version 228 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 228 to 229 and returns as soon as the stamp finishes; nothing afterwards
            /// re-reads the version to confirm a row was changed.
            /// </summary>
            public static bool UpgradeDatabaseVersion228ToVersion229(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version228ToVersion229.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 229 WHERE Database = 228;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 228 to Version 229 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 229 to 230, carrying the stored version into the 230s.
            /// </summary>
            public static bool UpgradeDatabaseVersion229ToVersion230(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version229ToVersion230.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 230 WHERE Database = 229;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 229 to Version 230 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 230 to 231; a caller that started at 213 reaches this method after
            /// seventeen earlier steps.
            /// </summary>
            public static bool UpgradeDatabaseVersion230ToVersion231(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version230ToVersion231.sql");

                dataManager.VacuumDatabase();

                // Filters on 230 only, so a database already at 231 or beyond is untouched by this
                // stamp.
                string sql = "UPDATE SystemVersion SET Database = 231 WHERE Database = 230;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 230 to Version 231 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            public static bool UpgradeDatabaseVersion231ToVersion232(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version231ToVersion232.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 232 WHERE Database = 231;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 231 to Version 232 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 232 to 233 under the script, vacuum, stamp order.
            /// </summary>
            public static bool UpgradeDatabaseVersion232ToVersion233(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version232ToVersion233.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 233 WHERE Database = 232;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 232 to Version 233 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 233 to 234. Its catch passes the same ErrorLog.txt name as every other
            /// step, so all failures from this file go to one log name.
            /// </summary>
            public static bool UpgradeDatabaseVersion233ToVersion234(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version233ToVersion234.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 234 WHERE Database = 233;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 233 to Version 234 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 234 to 235. The vacuum call here, as in its neighbours, runs whether or not
            /// the script changed anything, since nothing checks what the script did.
            /// </summary>
            public static bool UpgradeDatabaseVersion234ToVersion235(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version234ToVersion235.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 235 WHERE Database = 234;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 234 to Version 235 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 235 to 236. True means no call threw; the method itself does not inspect
            /// how many rows the update changed.
            /// </summary>
            public static bool UpgradeDatabaseVersion235ToVersion236(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version235ToVersion236.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 236 WHERE Database = 235;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 235 to Version 236 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 236 to 237; on failure the row stays at 236, so the same method can be
            /// called again on that database.
            /// </summary>
            public static bool UpgradeDatabaseVersion236ToVersion237(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version236ToVersion237.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 237 WHERE Database = 236;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 236 to Version 237 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 237 to 238 with one script, one vacuum and one stamp.
            /// </summary>
            public static bool UpgradeDatabaseVersion237ToVersion238(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version237ToVersion238.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 238 WHERE Database = 237;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 237 to Version 238 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 238 to 239, passing only the DataManager, like every step except 243-to-244
            /// and 258-to-259.
            /// </summary>
            public static bool UpgradeDatabaseVersion238ToVersion239(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version238ToVersion239.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 239 WHERE Database = 238;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 238 to Version 239 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 239 to 240, taking the stamp into the 240s.
            /// </summary>
            public static bool UpgradeDatabaseVersion239ToVersion240(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version239ToVersion240.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 240 WHERE Database = 239;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 239 to Version 240 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 240 to 241; its stamp filter, 240, equals the SET value of the step before.
            /// </summary>
            public static bool UpgradeDatabaseVersion240ToVersion241(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version240ToVersion241.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 241 WHERE Database = 240;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 240 to Version 241 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 241 to 242 with the unchanged three-call order.
            /// </summary>
            public static bool UpgradeDatabaseVersion241ToVersion242(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version241ToVersion242.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 242 WHERE Database = 241;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 241 to Version 242 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 242 to 243, the last step before the first edition-dependent one, so its
            /// caller still needs no SoftwareEdition.
            /// </summary>
            public static bool UpgradeDatabaseVersion242ToVersion243(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version242ToVersion243.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 243 WHERE Database = 242;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 242 to Version 243 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 243 to 244 and is the first step whose work depends on the edition passed
            /// in. The shared script always runs; the extra script runs only when softwareEdition
            /// equals SoftwareEdition.SCALEDRAG. Example: SCALEDRAG runs
            /// Version243ToVersion244.sql, then Version243ToVersion244SCALEDRAG.sql, and any other
            /// edition runs just the first.
            /// </summary>
            public static bool UpgradeDatabaseVersion243ToVersion244(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version243ToVersion244.sql");

                // The shared script runs first, so the edition script always sees the database as
                // the shared script left it.
                if (softwareEdition == SoftwareEdition.SCALEDRAG)
                {
                    ExecuteSQLScriptResource(dataManager, $"Version243ToVersion244SCALEDRAG.sql");
                }

                // The vacuum follows both scripts, whichever of them ran, so it covers the edition
                // work too.
                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 244 WHERE Database = 243;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 243 to Version 244 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 244 to 245 and takes no edition again, so the caller drops the
            /// SoftwareEdition argument after the 243-to-244 step.
            /// </summary>
            public static bool UpgradeDatabaseVersion244ToVersion245(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version244ToVersion245.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 245 WHERE Database = 244;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 244 to Version 245 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 245 to 246. Like every one-argument step, it runs exactly one script
            /// whatever the edition.
            /// </summary>
            public static bool UpgradeDatabaseVersion245ToVersion246(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version245ToVersion246.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 246 WHERE Database = 245;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 245 to Version 246 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 246 to 247; a failure leaves the row at 246 and logs under that pair of
            /// numbers.
            /// </summary>
            public static bool UpgradeDatabaseVersion246ToVersion247(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version246ToVersion247.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 247 WHERE Database = 246;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 246 to Version 247 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 247 to 248 with the same three calls and the same bool contract as its
            /// neighbours.
            /// </summary>
            public static bool UpgradeDatabaseVersion247ToVersion248(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version247ToVersion248.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 248 WHERE Database = 247;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 247 to Version 248 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 248 to 249. Example: a database at 248 passes all three calls and reads
            /// 249, ready for the next method's filter.
            /// </summary>
            public static bool UpgradeDatabaseVersion248ToVersion249(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version248ToVersion249.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 249 WHERE Database = 248;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 248 to Version 249 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 249 to 250, taking the stored value into the 250s.
            /// </summary>
            public static bool UpgradeDatabaseVersion249ToVersion250(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version249ToVersion250.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 250 WHERE Database = 249;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 249 to Version 250 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 250 to 251. If the script throws, neither the vacuum nor the stamp runs,
            /// since both sit later in the same try block.
            /// </summary>
            public static bool UpgradeDatabaseVersion250ToVersion251(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version250ToVersion251.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 251 WHERE Database = 250;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 250 to Version 251 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 251 to 252 with one script name and no edition check.
            /// </summary>
            public static bool UpgradeDatabaseVersion251ToVersion252(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version251ToVersion252.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 252 WHERE Database = 251;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 251 to Version 252 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 252 to 253; its WHERE value 252 is exactly the SET value of the step
            /// before.
            /// </summary>
            public static bool UpgradeDatabaseVersion252ToVersion253(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version252ToVersion253.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 253 WHERE Database = 252;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 252 to Version 253 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

            /// <summary>
            /// Upgrades 253 to 254, keeping the vacuum between script and stamp.
            /// </summary>
            public static bool UpgradeDatabaseVersion253ToVersion254(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version253ToVersion254.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 254 WHERE Database = 253;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 253 to Version 254 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

             /// <summary>
             /// Upgrades 254 to 255 with the vacuuming pattern unchanged.
             /// </summary>
             public static bool UpgradeDatabaseVersion254ToVersion255(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version254ToVersion255.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 255 WHERE Database = 254;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 254 to Version 255 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

             /// <summary>
             /// Upgrades 255 to 256; a false return here means the stored version still reads 255.
             /// </summary>
             public static bool UpgradeDatabaseVersion255ToVersion256(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version255ToVersion256.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 256 WHERE Database = 255;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 255 to Version 256 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

             /// <summary>
             /// Upgrades 256 to 257; on success the next call in the chain is the 257-to-258 step.
             /// </summary>
             public static bool UpgradeDatabaseVersion256ToVersion257(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version256ToVersion257.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 257 WHERE Database = 256;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 256 to Version 257 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

             /// <summary>
             /// Upgrades 257 to 258, the last single-script step before the edition-dependent
             /// 258-to-259 step.
             /// </summary>
             public static bool UpgradeDatabaseVersion257ToVersion258(DataManager dataManager)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version257ToVersion258.sql");

                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 258 WHERE Database = 257;";

                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 257 to Version 258 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

             /// <summary>
             /// Upgrades 258 to 259, choosing extra scripts from the edition with two independent
             /// if statements, so one edition can match both. Traced: SCALEDRAG or FPVMX runs the
             /// shared script, then the FPVMX script, then the RCFPVMXKARTMS script. RC, KART or
             /// MOTORSPORT run the shared script, then the RCFPVMXKARTMS script. Any other edition
             /// runs only the shared script.
             /// </summary>
             public static bool UpgradeDatabaseVersion258ToVersion259(DataManager dataManager, SoftwareEdition softwareEdition)
        {
            try
            {
                ExecuteSQLScriptResource(dataManager, $"Version258ToVersion259.sql");

                // The pattern "is A or B" compares softwareEdition with each constant. SCALEDRAG
                // shares the FPVMX script here, unlike the 243-to-244 step, where it had a script
                // of its own.
                if (softwareEdition is SoftwareEdition.FPVMX or SoftwareEdition.SCALEDRAG)
                {
                    ExecuteSQLScriptResource(dataManager, $"Version258ToVersion259FPVMX.sql");
                }
                
                // Checked after the first if rather than in an else, so the two editions that
                // matched above get this script as well; the five listed values are the only ones
                // that reach it.
                if (softwareEdition is SoftwareEdition.RC or SoftwareEdition.FPVMX or SoftwareEdition.SCALEDRAG or SoftwareEdition.KART or SoftwareEdition.MOTORSPORT)
                {
                    ExecuteSQLScriptResource(dataManager, $"Version258ToVersion259RCFPVMXKARTMS.sql");
                }

                // Runs once, after however many scripts applied: one, two or three.
                dataManager.VacuumDatabase();

                string sql = "UPDATE SystemVersion SET Database = 259 WHERE Database = 258;";

                // As the last step in the file, this leaves the stored version at 259 when
                // everything succeeded.
                dataManager.ExecuteSQLCommand(sql);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogAndSend("Upgrade Database Version 258 to Version 259 Error", e.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        #endregion
    }
}
