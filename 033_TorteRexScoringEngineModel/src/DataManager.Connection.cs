using System.Collections.Concurrent;
using System.Data;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region Fields

        /// <summary>
        /// The newest database version this software knows; RunNextUpdate steps a database up to it
        /// and the template database is created at it.
        /// </summary>
        public const long DATABASE_VERSION = 327;

        private readonly string _directoryName;
        private readonly string _databaseFileName;
        private readonly string _connectionString;

        /// <summary>
        /// Open connections waiting for the next context. A context takes one in
        /// CreateScoringEngineDBContext and hands it back in Dispose.
        /// </summary>
        private readonly ConcurrentBag<SqliteConnection> _sqliteConnectionPool = new ConcurrentBag<SqliteConnection>();

        #endregion

        #region Constructor

        /// <summary>
        /// Works on the SQLite file databaseFileName in directoryName. No connection is opened
        /// until the first context is made.
        /// </summary>
        public DataManager(string directoryName, string databaseFileName)
        {
            this._directoryName = directoryName;
            this._databaseFileName = databaseFileName;

            // The pool is kept here, so SQLite's own pooling is off: clearing this pool closes the
            // file and lets it be copied, restored or deleted.
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder
            {
                DataSource = Path.Combine(directoryName, databaseFileName),
                Mode = SqliteOpenMode.ReadWrite,
                Pooling = false
            };
            this._connectionString = builder.ToString();
        }

        #endregion

        #region Properties

        public string DirectoryName
        {
            get
            {
                return this._directoryName;
            }
        }

        public string DatabaseFileName
        {
            get
            {
                return this._databaseFileName;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes a context on a pooled open connection, or on a new one when the pool is empty.
        /// The caller disposes the context, which returns the connection.
        /// </summary>
        public ScoringEngineDbContext CreateScoringEngineDBContext()
        {
            SqliteConnection sqliteConnection;
            if (!this._sqliteConnectionPool.TryTake(out sqliteConnection))
            {
                sqliteConnection = new SqliteConnection(this._connectionString);
                sqliteConnection.Open();
            }

            return new ScoringEngineDbContext(this, sqliteConnection);
        }

        public void AddSqliteConnectionToPool(SqliteConnection sqliteConnection)
        {
            if (sqliteConnection == null)
            {
                return;
            }

            this._sqliteConnectionPool.Add(sqliteConnection);
        }

        /// <summary>
        /// Closes every pooled connection, so no handle stays open on the file.
        /// </summary>
        public void ClearSqliteConnectionPool()
        {
            SqliteConnection sqliteConnection;
            while (this._sqliteConnectionPool.TryTake(out sqliteConnection))
            {
                sqliteConnection.Dispose();
            }
        }

        /// <summary>
        /// Runs one or more SQL statements and returns the number of rows they changed.
        /// </summary>
        public int ExecuteSQLCommand(string sqlCommand)
        {
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                using (SqliteCommand command = context.GetSQLiteConnection().CreateCommand())
                {
                    command.CommandText = sqlCommand;
                    return command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs a query and returns its rows as a table whose columns are named as the query
        /// names them; NULL comes back as DBNull.
        /// </summary>
        public DataTable ExecuteSQLCommandPlusReturnResults(string sqlCommand)
        {
            DataTable dataTable = new DataTable();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                using (SqliteCommand command = context.GetSQLiteConnection().CreateCommand())
                {
                    command.CommandText = sqlCommand;
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        // SQLite types each value, not each column, so the columns hold objects.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            dataTable.Columns.Add(reader.GetName(i), typeof(object));
                        }

                        while (reader.Read())
                        {
                            object[] values = new object[reader.FieldCount];
                            reader.GetValues(values);
                            dataTable.Rows.Add(values);
                        }
                    }
                }
            }
            return dataTable;
        }

        public void VacuumDatabase()
        {
            this.ExecuteSQLCommand("VACUUM;");
        }

        public bool IsDatabaseVersionOutOfDate()
        {
            return this.GetSystemVersion().Database < DATABASE_VERSION;
        }

        public bool IsDatabaseVersionNewerThanSoftware()
        {
            return this.GetSystemVersion().Database > DATABASE_VERSION;
        }

        #endregion
    }
}
