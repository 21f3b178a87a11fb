/*
 * Backs the help screen: a tab index chosen by navigation, a free-text issue description, the
 * running version, and release notes fetched from the cloud. Construction starts a background
 * request for the release notes, which reach ReleaseNotes whenever the response arrives. Sending
 * logs checks IssueText with the same IDataErrorInfo rule the view uses. It wraps the work in the
 * global waiting and available requests and appends the on-disk error log to the issue text before
 * passing it to Logger.Send. Each command is created lazily on the first read of its property.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion;
using TorteRex.Logging;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class HelpViewModel
        : ViewModelBase, IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Members

        /// <summary>
        /// Selected tab: 0 help, 1 logs, 2 upload, 3 about, as NavigateTo sets it.
        /// </summary>
        private long _helpSelectedIndex;
        private string _issueText;
        private string _releaseNotes;

        #endregion

        #region Properties

        public long HelpSelectedIndex
        {
            get { return _helpSelectedIndex; }
            set
            {
                if (_helpSelectedIndex != value)
                {
                    _helpSelectedIndex = value;

                    NotifyPropertyChanged("HelpSelectedIndex");
                }
            }
        }

        public string IssueText
        {
            get { return _issueText; }
            set
            {
                if (_issueText != value)
                {
                    _issueText = value;

                    NotifyPropertyChanged("IssueText");
                }
            }
        }

        /// <summary>
        /// Read from the global on every get, with no change notification raised here.
        /// </summary>
        public string VersionNumber
        {
            get { return ScoringEngineGlobal.VersionNumberWithRevision; }
        }

        public string ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                if (_releaseNotes != value)
                {
                    _releaseNotes = value;

                    NotifyPropertyChanged("ReleaseNotes");
                }
            }
        }

        #endregion

        #region Constructor, Public Methods

        public HelpViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Selects the tab that matches the option type, so About sets the index to 3. A null
        /// argument, an object of another type, or a type outside the four listed leaves the
        /// current tab unchanged.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            if (viewNavigationOptions != null)
            {
                var options = viewNavigationOptions as HelpViewNavigationOptions;

                if (options != null)
                {
                    switch (options.Type)
                    {
                        case HelpViewNavigationOptionType.Help:
                            HelpSelectedIndex = 0;
                            break;
                        case HelpViewNavigationOptionType.Logs:
                            HelpSelectedIndex = 1;
                            break;
                        case HelpViewNavigationOptionType.Upload:
                            HelpSelectedIndex = 2;
                            break;
                        case HelpViewNavigationOptionType.About:
                            HelpSelectedIndex = 3;
                            break;
                    }
                }
            }
        }

        public void RefreshTo()
        {
        }

        public void NavigateAway()
        {
        }

        #endregion

        #region Commands

        #region Browse Logs Folder Command

        private CommandStub _browseLogsFolderCommand;

        /// <summary>
        /// Created on the first read, and the handler is attached only then, so repeated reads
        /// return the same command with a single subscription.
        /// </summary>
        public ICommand BrowseLogsFolderCommand
        {
            get
            {
                if (_browseLogsFolderCommand == null)
                {
                    _browseLogsFolderCommand = new CommandStub();
                    _browseLogsFolderCommand.OnExecuting += browseLogsFolderCommand_OnExecuting;
                }

                return _browseLogsFolderCommand;
            }
        }

        private void browseLogsFolderCommand_OnExecuting(object parameter)
        {
            // Builds the Logs folder beside the executable with a trailing separator, e.g.
            // C:\App\Logs\ for an executable in C:\App.
            string logsFolderPath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Logs") + Path.DirectorySeparatorChar;

            Process.Start("explorer", logsFolderPath);
        }

        #endregion

        #region Send Logs Command

        private CommandStub _sendLogsCommand;

        public ICommand SendLogsCommand
        {
            get
            {
                if (_sendLogsCommand == null)
                {
                    _sendLogsCommand = new CommandStub();
                    _sendLogsCommand.OnExecuting += sendLogsCommand_OnExecuting;
                }

                return _sendLogsCommand;
            }
        }

        /// <summary>
        /// Validation runs before the waiting request, so a rejected send has nothing to undo.
        /// After OnWaitingRequest, every exit path calls OnAvailableRequest exactly once: the
        /// missing-log return and the finally block.
        /// </summary>
        private void sendLogsCommand_OnExecuting(object parameter)
        {
            // The rule is evaluated again for the message text; both calls see the same IssueText.
            if (ValidateProperty("IssueText") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Send Logs", ValidateProperty("IssueText"));

                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            string errorLogPath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Logs", "ErrorLog.txt");

            if (!File.Exists(errorLogPath))
            {
                ScoringEngineGlobal.ShowErrorMessage("Send Error Log", string.Format("No log was found to send at {0}", errorLogPath));

                ScoringEngineGlobal.OnAvailableRequest();

                return;
            }

            // Message layout is the issue text, one blank line, then the whole log, e.g. "Crash on
            // start\r\n\r\n<log contents>" on Windows.
            string detailedMessage = _issueText + Environment.NewLine + Environment.NewLine;

            try
            {
                using (StreamReader streamReader = new StreamReader(errorLogPath))
                {
                    detailedMessage += streamReader.ReadToEnd();
                }

                Logger.Send("Send Error Log", detailedMessage, ScoringEngineGlobal.Account.ID, ScoringEngineGlobal.Workstation.ID, ScoringEngineGlobal.DataManager.DatabaseFileName);

                ScoringEngineGlobal.ShowInformationMessage("Send Error Log", "Error log has been sent.");

                // Cleared only after a successful send. If reading or sending throws, the text
                // stays, and the exception leaves this handler once the finally block has run.
                IssueText = string.Empty;
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }



        #endregion

        #endregion

        #region Private Methods

        public void Initialize()
        {
            // Runs on a thread-pool thread so the cloud call does not block construction;
            // ReleaseNotes is then assigned from that thread.
            Task.Run(() => GetReleaseNotes());
        }

        private void GetReleaseNotes()
        {
            // Asks for notes on the exact running version, with each part of System.Version in its
            // own request field.
            System.Version version = ScoringEngineGlobal.GetVersion();

            TorteRexVersionGetVersionRequest request = new TorteRexVersionGetVersionRequest()
            {
                software_edition = 1,
                product = "TorteRex SE",
                major = version.Major,
                minor = version.Minor,
                build = version.Build,
                revision = version.Revision
            };

            var response = ScoringEngineGlobal.CloudWorker.SendTorteRexVersionGetVersionRequest(request);

            // A null response or null data gives null notes instead of an exception.
            ReleaseNotes = response?.data?.release_notes;
        }

        #endregion

        #region IDataErrorInfo Implementation

        public string Error
        {
            // No object-level error exists; all checking is per property.
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Only IssueText has a rule: null or empty returns the message. Any other property or text
        /// returns string.Empty, which callers compare against to mean valid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string message = string.Empty;

            if (propertyName == "IssueText" && string.IsNullOrEmpty(IssueText))
            {
                message = "Issue text is required before sending.";
            }

            return message;
        }

        #endregion
    }
}
