/*
 * Holds the SQL text a user types and the table it returns, and runs that text through the
 * ExecuteSQLCommand. The command first checks the text with ValidateProperty, then calls
 * ScoringEngineGlobal.DataManager between the waiting and available requests, stores the returned
 * table in ResultDataTable, and reports the outcome through ScoringEngineGlobal messages. Both the
 * command and the IDataErrorInfo indexer use ValidateProperty, so the command and the binding show
 * the same blank-text error.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// DataSQLViewModel
    /// </summary>
    public class DataSQLViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// _SQLStatement
        /// </summary>
        private string _SQLStatement;
        /// <summary>
        /// SQLStatement
        /// </summary>
        public string SQLStatement
        {
            get
            {
                return _SQLStatement;
            }
            set
            {
                // The change event is raised only when the new string differs, so assigning the
                // same text again fires no notification.
                if (_SQLStatement != value)
                {
                    _SQLStatement = value;
                    NotifyPropertyChanged("SQLStatement");
                }
            }
        }

        /// <summary>
        /// _resultDataTable
        /// </summary>
        private DataTable _resultDataTable;
        /// <summary>
        /// ResultDataTable
        /// </summary>
        public DataTable ResultDataTable
        {
            get
            {
                return _resultDataTable;
            }
            set
            {
                // DataTable does not overload the equality operator, so this compares references:
                // a new table instance always notifies, but changes made inside the current table
                // do not.
                if (_resultDataTable != value)
                {
                    _resultDataTable = value;
                    NotifyPropertyChanged("ResultDataTable");
                }
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public DataSQLViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Load
        /// </summary>
        public void Load()
        {
        }

        #region Events
        /// <summary>
        /// _executeSQLCommand
        /// </summary>
        private CommandStub _executeSQLCommand;
        /// <summary>
        /// ExecuteSQLCommand
        /// </summary>
        public System.Windows.Input.ICommand ExecuteSQLCommand
        {
            get
            {
                // The command is created on first access and then reused, so the handler is
                // attached only once.
                if (_executeSQLCommand == null)
                {
                    _executeSQLCommand = new CommandStub();
                    _executeSQLCommand.OnExecuting += new CommandStub.ExecutingEventHandler(executeSQLCommand_OnExecuting);
                }
                return _executeSQLCommand;
            }
        }
        /// <summary>
        /// executeSQLCommand_OnExecuting
        /// </summary>
        /// <param name="parameter"></param>
        private void executeSQLCommand_OnExecuting(object parameter)
        {
            // Text that is null, empty or only whitespace stops the command here, before the wait
            // state begins, so it never reaches the data manager.
            if (ValidateProperty("SQLStatement") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Execute SQL", ValidateProperty("SQLStatement"));
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();
            int resultCount = 0;
            string errorString = string.Empty;
            // The exception is caught rather than allowed to propagate, so OnAvailableRequest
            // below still runs when the query fails.
            try
            {
                // If the call throws, this assignment does not happen and the previous result
                // table stays on display.
                ResultDataTable = ScoringEngineGlobal.DataManager.ExecuteSQLCommandPlusReturnResults(_SQLStatement);
            }
            catch (Exception ex)
            {
                errorString = ex.Message.ToString();
            }
            ScoringEngineGlobal.OnAvailableRequest();

            // The error message is shown only after the available request, so it appears once the
            // wait state has ended.
            if (errorString != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Execute SQL", string.Format("An error occurred while executing your SQL statement:" + Environment.NewLine + "{0}", errorString));
                return;
            }
            ScoringEngineGlobal.ShowInformationMessage("Execute SQL", string.Format("The SQL command has been executed.  {0} row(s) have been affected.", resultCount));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
             // The backing fields are set directly, so no change notifications are raised during
             // construction. Bindings start with an empty string and an empty table rather than
             // null.
             _SQLStatement = string.Empty;
            _resultDataTable = new DataTable();
        }
        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// No object-level error is reported; each property's errors come from the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the error message for a property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The error message.</returns>
        public String this[String propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Only "SQLStatement" is checked, and any other name returns an empty string. For example,
        /// "   " returns "SQL statement can not be blank,". Messages are joined with +=, so any
        /// later checks would be appended to it.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string errorString = string.Empty;

            if (propertyName == "SQLStatement" && string.IsNullOrWhiteSpace(this.SQLStatement))
            {
                errorString += "SQL statement can not be blank,";
            }

            return errorString;
        }
        #endregion
    }
}
