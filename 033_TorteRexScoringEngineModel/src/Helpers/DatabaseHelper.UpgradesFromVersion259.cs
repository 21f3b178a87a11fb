/*
 * Steps a database forward one version at a time, from 259 up to 305, with one static method per
 * step. Each step runs a named SQL script through ExecuteSQLScriptResource, then calls
 * VacuumDatabase on the DataManager, and only then rewrites the SystemVersion row from the old
 * number to the new one, so the stored number changes last. Two steps also take a SoftwareEdition
 * and run an extra edition-specific script after the common one. Any exception in a step is
 * caught, logged with the database file name and turned into a false return, and the caller
 * decides whether to go on to the next step.
 */
using System;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model.Helpers;

public static partial class DatabaseHelper
{
    /// <summary>
    /// Moves a database at version 259 to 260. It returns true once the script, the vacuum and the
    /// version update have all completed without throwing, and false otherwise.
    /// </summary>
    public static bool UpgradeDatabaseVersion259ToVersion260(DataManager dataManager)
    {
        try
        {
            // Anything this call throws lands in the catch below before the version row is
            // touched.
            ExecuteSQLScriptResource(dataManager, "Version259ToVersion260.sql");

            // Runs after the schema script and before the version update. A throw here leaves the
            // stored version at 259 even though the script has already run.
            dataManager.VacuumDatabase();

            // The WHERE guard makes the update conditional: a row holding 259 becomes 260, and a
            // row holding any other number is left as it is. Nothing here checks how many rows
            // changed.
            string sqlScript = "UPDATE SystemVersion SET Database = 260 WHERE Database = 259;";

            dataManager.ExecuteSQLCommand(sqlScript);
            // This line is reached only after all three calls returned normally.
            return true;
        }
        catch (Exception ex)
        {
            // ex.ToString() carries the exception type, message and stack trace, including inner
            // exceptions. databaseFileName identifies which file the failed step was working on.
            Logger.LogAndSend("Upgrade Database Version 259 to Version 260 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            // No exception escapes this method. False tells the caller that this step did not
            // finish.
            return false;
        }
    }

    /// <summary>
    /// Takes the edition because RC databases get a second script in this step. Every other edition
    /// runs only the common script.
    /// </summary>
    public static bool UpgradeDatabaseVersion260ToVersion261(DataManager dataManager, SoftwareEdition softwareEdition)
    {
        try
        {
            // The common script runs first for every edition, so the RC script always runs against
            // a schema the common script has already changed.
            ExecuteSQLScriptResource(dataManager, "Version260ToVersion261.sql");

            // Only SoftwareEdition.RC matches. For example, a SCALEDRAG database goes straight
            // from the common script to the vacuum.
            if (softwareEdition == SoftwareEdition.RC)
                ExecuteSQLScriptResource(dataManager, "Version260ToVersion261RC.sql");

            // If either script throws, this vacuum and the version update are both skipped.
            dataManager.VacuumDatabase();

            // Example: an RC database at 260 gets both scripts, then this row moves from 260 to
            // 261.
            string sqlScript = "UPDATE SystemVersion SET Database = 261 WHERE Database = 260;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            // The logged title names only the version step, not the edition that was being
            // upgraded.
            Logger.LogAndSend("Upgrade Database Version 260 to Version 261 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Moves 261 to 262 in the same way for every edition. Unlike the previous step it takes no
    /// SoftwareEdition, so nothing here varies by edition.
    /// </summary>
    public static bool UpgradeDatabaseVersion261ToVersion262(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version261ToVersion262.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 262 WHERE Database = 261;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 261 to Version 262 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Expects the database to read 262. Run against a database still at 261, the script would
    /// still execute, but the guarded update below would leave 261 in place.
    /// </summary>
    public static bool UpgradeDatabaseVersion262ToVersion263(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version262ToVersion263.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 263 WHERE Database = 262;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 262 to Version 263 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Each method is one link of the chain. Its success leaves the row at the exact number the
    /// next method's WHERE clause looks for, here 264 for the 264→265 step.
    /// </summary>
    public static bool UpgradeDatabaseVersion263ToVersion264(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version263ToVersion264.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 264 WHERE Database = 263;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 263 to Version 264 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Returns false without rethrowing. A caller that ignores the result could go on to the
    /// 265→266 step while the row still reads 264.
    /// </summary>
    public static bool UpgradeDatabaseVersion264ToVersion265(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version264ToVersion265.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 265 WHERE Database = 264;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 264 to Version 265 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The order is script first, vacuum second, version last. Bumping the version first would let
    /// a failed script leave a database that claims 266 without this step's changes.
    /// </summary>
    public static bool UpgradeDatabaseVersion265ToVersion266(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version265ToVersion266.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 266 WHERE Database = 265;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 265 to Version 266 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Throws nothing to its caller. Both outcomes come back as the bool, and the details of a
    /// failure appear only in the log.
    /// </summary>
    public static bool UpgradeDatabaseVersion266ToVersion267(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version266ToVersion267.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 267 WHERE Database = 266;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 266 to Version 267 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Worked case: the stored version is 267, the script and vacuum succeed, the update sets 268
    /// and the method returns true. If the vacuum throws instead, the row stays at 267 and the
    /// method returns false.
    /// </summary>
    public static bool UpgradeDatabaseVersion267ToVersion268(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version267ToVersion268.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 268 WHERE Database = 267;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 267 to Version 268 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The version numbers appear three times (script name, UPDATE and log title) and must agree.
    /// Here each of them pairs 268 with 269.
    /// </summary>
    public static bool UpgradeDatabaseVersion268ToVersion269(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version268ToVersion269.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 269 WHERE Database = 268;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 268 to Version 269 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Nothing in this method reads the current version before running the script. Only the final
    /// UPDATE depends on the row holding 269.
    /// </summary>
    public static bool UpgradeDatabaseVersion269ToVersion270(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version269ToVersion270.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 270 WHERE Database = 269;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 269 to Version 270 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The DataManager's DatabaseFileName is used only in the error log within this method.
    /// </summary>
    public static bool UpgradeDatabaseVersion270ToVersion271(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version270ToVersion271.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 271 WHERE Database = 270;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 270 to Version 271 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion271ToVersion272(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version271ToVersion272.sql");

            dataManager.VacuumDatabase();

            // This is literal SQL with no parameters. Both numbers are fixed for this step rather
            // than computed.
            string sqlScript = "UPDATE SystemVersion SET Database = 272 WHERE Database = 271;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 271 to Version 272 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// This is the last edition-independent step before the edition-dependent 273→274 step.
    /// </summary>
    public static bool UpgradeDatabaseVersion272ToVersion273(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version272ToVersion273.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 273 WHERE Database = 272;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 272 to Version 273 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Runs at most one extra script, chosen by edition, after the common one. Five editions share
    /// one script, SCALEDRAG has its own, and any other edition runs only the common script.
    /// </summary>
    public static bool UpgradeDatabaseVersion273ToVersion274(DataManager dataManager, SoftwareEdition softwareEdition)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version273ToVersion274.sql");

            // The five listed editions take this branch. For example, an FPV database at 273 runs
            // the common script, then the shared script, then vacuums and moves to 274.
            if ((softwareEdition == SoftwareEdition.RC)
                || (softwareEdition == SoftwareEdition.FPV)
                || (softwareEdition == SoftwareEdition.MSPOINTTR)
                || (softwareEdition == SoftwareEdition.XKARTSPEED)
                || (softwareEdition == SoftwareEdition.MSPOINTTRLAMBDA))
            {
                // One script serves all five editions matched above.
                ExecuteSQLScriptResource(dataManager, "Version273ToVersion274RCFPVMXKARTMS.sql");
            }
            else if (softwareEdition == SoftwareEdition.SCALEDRAG)
            {
                // Reached only for SCALEDRAG, because the branches test different editions and
                // cannot overlap.
                ExecuteSQLScriptResource(dataManager, "Version273ToVersion274SCAREDRAG.sql");
            }

            // Runs for every edition, including editions that matched neither branch.
            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 274 WHERE Database = 273;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            // A failure in the common script or in either edition script lands here under the same
            // title.
            Logger.LogAndSend("Upgrade Database Version 273 to Version 274 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// From this step on, every method takes only the DataManager, so no later step depends on the
    /// edition.
    /// </summary>
    public static bool UpgradeDatabaseVersion274ToVersion275(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version274ToVersion275.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 275 WHERE Database = 274;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 274 to Version 275 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion275ToVersion276(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version275ToVersion276.sql");

            dataManager.VacuumDatabase();

            // If the row held some other value, say 274, this UPDATE would match nothing and the
            // row would keep 274.
            string sqlScript = "UPDATE SystemVersion SET Database = 276 WHERE Database = 275;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 275 to Version 276 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The vacuum comes before the version write. A database reporting 277 has therefore completed
    /// both the script and the vacuum for this step.
    /// </summary>
    public static bool UpgradeDatabaseVersion276ToVersion277(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version276ToVersion277.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 277 WHERE Database = 276;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 276 to Version 277 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion277ToVersion278(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version277ToVersion278.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 278 WHERE Database = 277;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            // databaseFileName is passed by name, so the log entry identifies which database file
            // failed the 277→278 step.
            Logger.LogAndSend("Upgrade Database Version 277 to Version 278 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Each step runs VacuumDatabase once. A run from 278 to the top of this chain therefore
    /// vacuums 27 times, once per step.
    /// </summary>
    public static bool UpgradeDatabaseVersion278ToVersion279(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version278ToVersion279.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 279 WHERE Database = 278;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 278 to Version 279 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// On false, the file may already hold this step's script changes while still reading 279.
    /// Nothing here undoes the script when the later vacuum or update throws.
    /// </summary>
    public static bool UpgradeDatabaseVersion279ToVersion280(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version279ToVersion280.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 280 WHERE Database = 279;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 279 to Version 280 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion280ToVersion281(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version280ToVersion281.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 281 WHERE Database = 280;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            // Logging happens before the return, so the failure is recorded even if the caller
            // discards the false.
            Logger.LogAndSend("Upgrade Database Version 280 to Version 281 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The catch covers every Exception type, including one thrown by ExecuteSQLCommand itself, so
    /// a failed version write also yields false.
    /// </summary>
    public static bool UpgradeDatabaseVersion281ToVersion282(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version281ToVersion282.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 282 WHERE Database = 281;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 281 to Version 282 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// This method neither opens nor closes anything on the DataManager. It works with whatever
    /// state the DataManager already holds.
    /// </summary>
    public static bool UpgradeDatabaseVersion282ToVersion283(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version282ToVersion283.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 283 WHERE Database = 282;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 282 to Version 283 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// A caller running steps in sequence has to pass the same DataManager to each step. The
    /// version row this step writes is the one the next step's WHERE clause checks.
    /// </summary>
    public static bool UpgradeDatabaseVersion283ToVersion284(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version283ToVersion284.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 284 WHERE Database = 283;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 283 to Version 284 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion284ToVersion285(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version284ToVersion285.sql");

            dataManager.VacuumDatabase();

            // Only the Database column is set. Any other columns of SystemVersion keep their
            // values.
            string sqlScript = "UPDATE SystemVersion SET Database = 285 WHERE Database = 284;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 284 to Version 285 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Every row whose Database value is 285 is updated. If SystemVersion held several such rows,
    /// all of them would move to 286.
    /// </summary>
    public static bool UpgradeDatabaseVersion285ToVersion286(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version285ToVersion286.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 286 WHERE Database = 285;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 285 to Version 286 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Reports true only after all three calls complete. After the first call that throws, the
    /// later calls are skipped and false is returned.
    /// </summary>
    public static bool UpgradeDatabaseVersion286ToVersion287(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version286ToVersion287.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 287 WHERE Database = 286;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 286 to Version 287 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Worked case for a failing script: the row keeps 287, the log title reads "Upgrade Database
    /// Version 287 to Version 288 Error", and the method returns false.
    /// </summary>
    public static bool UpgradeDatabaseVersion287ToVersion288(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version287ToVersion288.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 288 WHERE Database = 287;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 287 to Version 288 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Holds no state of its own. Everything it touches goes through the DataManager argument and
    /// the static Logger.
    /// </summary>
    public static bool UpgradeDatabaseVersion288ToVersion289(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version288ToVersion289.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 289 WHERE Database = 288;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 288 to Version 289 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion289ToVersion290(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version289ToVersion290.sql");

            dataManager.VacuumDatabase();

            // No method here moves the version by more than one, so a database reaches 290 only
            // through this step.
            string sqlScript = "UPDATE SystemVersion SET Database = 290 WHERE Database = 289;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 289 to Version 290 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The edition plays no part here, so the database of every edition gets the same script for
    /// 290→291.
    /// </summary>
    public static bool UpgradeDatabaseVersion290ToVersion291(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version290ToVersion291.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 291 WHERE Database = 290;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 290 to Version 291 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Returns true as soon as ExecuteSQLCommand returns. The method does not read the version back
    /// to confirm that it is now 292.
    /// </summary>
    public static bool UpgradeDatabaseVersion291ToVersion292(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version291ToVersion292.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 292 WHERE Database = 291;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 291 to Version 292 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion292ToVersion293(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version292ToVersion293.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 293 WHERE Database = 292;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            // An exception thrown by the logging call inside this catch is not caught here and
            // would propagate to the caller.
            Logger.LogAndSend("Upgrade Database Version 292 to Version 293 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The vacuum runs once per step rather than once after the whole chain, so every true return
    /// means VacuumDatabase completed during this step.
    /// </summary>
    public static bool UpgradeDatabaseVersion293ToVersion294(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version293ToVersion294.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 294 WHERE Database = 293;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 293 to Version 294 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// The precondition is a stored version of 294. The script name pairs 294 with 295, as the
    /// UPDATE does.
    /// </summary>
    public static bool UpgradeDatabaseVersion294ToVersion295(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version294ToVersion295.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 295 WHERE Database = 294;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 294 to Version 295 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    } 

    public static bool UpgradeDatabaseVersion295ToVersion296(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version295ToVersion296.sql");

            dataManager.VacuumDatabase();

            // Changing one number in this statement without the other would break the chain. For
            // example, "SET Database = 297" would leave the 296→297 step's WHERE clause matching
            // nothing.
            string sqlScript = "UPDATE SystemVersion SET Database = 296 WHERE Database = 295;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 295 to Version 296 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Success or failure is reported only through the bool and the log. No out value or rethrown
    /// exception carries the cause to the caller.
    /// </summary>
    public static bool UpgradeDatabaseVersion296ToVersion297(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version296ToVersion297.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 297 WHERE Database = 296;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 296 to Version 297 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion297ToVersion298(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version297ToVersion298.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 298 WHERE Database = 297;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 297 to Version 298 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Worked case: a database at 298 that passes this step and the next one ends at 300, by way of
    /// 299.
    /// </summary>
    public static bool UpgradeDatabaseVersion298ToVersion299(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version298ToVersion299.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 299 WHERE Database = 298;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 298 to Version 299 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// Success puts the row at 300, the value the 300→301 step's WHERE clause looks for.
    /// </summary>
    public static bool UpgradeDatabaseVersion299ToVersion300(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version299ToVersion300.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 300 WHERE Database = 299;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 299 to Version 300 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    public static bool UpgradeDatabaseVersion300ToVersion301(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version300ToVersion301.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 301 WHERE Database = 300;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
                // The title follows the format of every step, with the old number first and the
                // new number second.
                Logger.LogAndSend("Upgrade Database Version 300 to Version 301 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// When a step throws partway, neither that step's vacuum nor its version update runs. Because
    /// the method always starts with the script, a later call repeats the whole step.
    /// </summary>
    public static bool UpgradeDatabaseVersion301ToVersion302(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version301ToVersion302.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 302 WHERE Database = 301;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 301 to Version 302 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// This method makes no retry. A single exception ends the step with false.
    /// </summary>
    public static bool UpgradeDatabaseVersion302ToVersion303(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version302ToVersion303.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 303 WHERE Database = 302;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 302 to Version 303 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// This is the second-to-last step in this class. After it succeeds, the row reads 304.
    /// </summary>
    public static bool UpgradeDatabaseVersion303ToVersion304(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version303ToVersion304.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 304 WHERE Database = 303;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 303 to Version 304 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }

    /// <summary>
    /// This is the highest step in this class. After a true return the row holds 305, and no method
    /// here moves it further.
    /// </summary>
    public static bool UpgradeDatabaseVersion304ToVersion305(DataManager dataManager)
    {
        try
        {
            ExecuteSQLScriptResource(dataManager, "Version304ToVersion305.sql");

            dataManager.VacuumDatabase();

            string sqlScript = "UPDATE SystemVersion SET Database = 305 WHERE Database = 304;";

            dataManager.ExecuteSQLCommand(sqlScript);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("Upgrade Database Version 304 to Version 305 Error", ex.ToString(), databaseFileName: dataManager.DatabaseFileName);
            return false;
        }
    }
}
