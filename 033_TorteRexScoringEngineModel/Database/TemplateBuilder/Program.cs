/*
 * Builds a template database by running SQL scripts into a fresh SQLite file, which appears at the
 * output path only after every script has run and the transaction has committed.
 */
using Microsoft.Data.Sqlite;

namespace TorteRex.ScoringEngine.Model.TemplateBuilder
{
    /// <summary>
    /// TemplateBuilder OUTPUT.db SCRIPT.sql...: makes a new SQLite file at OUTPUT.db and runs each
    /// script into it, in order, in one transaction.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: TemplateBuilder OUTPUT.db SCRIPT.sql...");
                // Exit code 2 when the output path or all of the scripts are missing from the
                // arguments.
                return 2;
            }

            string outputPath = Path.GetFullPath(args[0]);
            // The build goes into OUTPUT.db.tmp, so a failing script leaves any existing OUTPUT.db
            // untouched.
            string temporaryPath = outputPath + ".tmp";
            Directory.CreateDirectory(Path.GetDirectoryName(outputPath));
            // Removes a temporary file left by an earlier run so the build starts from an empty
            // database; a missing file is not an error.
            File.Delete(temporaryPath);

            // Pooling is off, so disposing the connection closes the file before File.Move runs.
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder
            {
                DataSource = temporaryPath,
                Mode = SqliteOpenMode.ReadWriteCreate,
                Pooling = false
            };

            using (SqliteConnection connection = new SqliteConnection(builder.ToString()))
            {
                connection.Open();
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string scriptPath in args.Skip(1))
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = File.ReadAllText(scriptPath);
                            // ExecuteNonQuery runs every statement in the script. An exception
                            // ends Main before Commit, so nothing is moved.
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
            }

            // Replaces any existing output file.
            File.Move(temporaryPath, outputPath, true);
            return 0;
        }
    }
}
