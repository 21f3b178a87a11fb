/*
 * Backs the home screen: account details and add-on flags read from ScoringEngineGlobal, and
 * warning banners for low disk space, a missing Windows Media Player and systems other than
 * Windows 11. It also shows the SMS credit balance and two RSS feed lists, and offers commands
 * that open web pages, folders or the Help view. The constructor creates the feed collections,
 * runs the local checks synchronously, and then starts one background task that loads the credits
 * and both feeds in turn. That task pushes its results into bound members through the application
 * dispatcher. Network and parse failures are swallowed, so the defaults stay on screen: zero
 * credits and empty or partly filled lists.
 */
using TorteRex.Cloud.Objects.Methods.GetSMSCredits;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.ServiceModel.Syndication;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class HomeViewModel
        : ViewModelBase, IScoringEngineViewModel
    {
        #region Constants

        /// <summary>
        /// Feed addresses for the two loaders; each is fetched once per HomeViewModel, on the
        /// background task.
        /// </summary>
        private const string LIVE_RC_RSS_FEEDS = "http://feeds.feedburner.com/LiveRC";
        private const string TORTEREX_YOUTUBE_RSS_FEEDS = "http://feeds.feedburner.com/TorteRexVideoTutorials";

        #endregion

        #region Members

        /// <summary>
        /// Looked up once in the constructor from the account's optional IDs, and null when the
        /// account has no such ID.
        /// </summary>
        private State _state;
        private Country _country;
        private bool _manageAccountFocus;
        private int _smsCreditsAvailable;
        private bool _isHardDriveFullVisible;
        private bool _isWindowsMediaPlayerMissingVisible;
        private bool _isMediaFeaturePackWindows7ButtonVisible;
        private bool _isMediaFeaturePackWindows10ButtonVisible;
        private bool _isWindows10EndOfLifeVisible;
        /// <summary>
        /// Created in Initialize and then filled item by item from the background task; the loaders
        /// only Add and never replace the collection.
        /// </summary>
        private ObservableCollection<Feed> _torteRexYouTubeRSSFeeds;
        private ObservableCollection<Feed> _liveRCRSSFeeds;

        #endregion

        #region Properties

        /// <summary>
        /// Account fields are read live from the global account with no change notification, so
        /// they show whatever was current when the view bound.
        /// </summary>
        public string AccountName
        {
            get { return ScoringEngineGlobal.Account.Name; }
        }

        public string AccountAddress
        {
            get { return ScoringEngineGlobal.Account.Address; }
        }

        public string AccountCity
        {
            get { return ScoringEngineGlobal.Account.City; }
        }

        /// <summary>
        /// Empty string when no state was loaded, e.g. for an account with no StateID.
        /// </summary>
        public string AccountState
        {
            get
            {
                if (_state != null)
                {
                    return _state.Abbreviation;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string AccountZipCode
        {
            get { return ScoringEngineGlobal.Account.ZipCode; }
        }

        public string AccountCountry
        {
            get
            {
                if (_country != null)
                {
                    return _country.Abbreviation;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string PlanType
        {
            get { return DisplayHelper.PlanTypeDisplay(ScoringEngineGlobal.PlanType); }
        }

        public string AccountExpirationDate
        {
            get { return DisplayHelper.DateDisplay(ScoringEngineGlobal.ExpirationDate); }
        }

        /// <summary>
        /// Raises the notification on every set, even when the value is unchanged, so setting true
        /// again still signals the view.
        /// </summary>
        public bool ManageAccountFocus
        {
            get { return _manageAccountFocus; }
            set
            {
                _manageAccountFocus = value;

                NotifyPropertyChanged("ManageAccountFocus");
            }
        }

        public bool IsTrackPortalWebAddressVisibile
        {
            get { return ScoringEngineGlobal.IsTrackPortalWebAddressVisibile; }
        }

        public string TrackPortalWebAddress
        {
            get { return ScoringEngineGlobal.TrackPortalWebAddress; }
        }

        public int SMSCreditsAvailable
        {
            get
            {
                return _smsCreditsAvailable;
            }
            set
            {
                if (_smsCreditsAvailable != value)
                {
                    _smsCreditsAvailable = value;

                    NotifyPropertyChanged("SMSCreditsAvailable");
                }
            }
        }

        public bool IsBetaTester
        {
            get { return ScoringEngineGlobal.IsBetaTester; }
        }

        public bool IsRentalsActive
        {
            get { return ScoringEngineGlobal.IsRentalsActive; }
        }

        public bool IsEventBroadcastActive
        {
            get { return ScoringEngineGlobal.IsEventBroadcastActive; }
        }

        public bool IsRIDEAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsRIDEAddOnAvailable; }
        }

        public bool IsRMonitorAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsRMonitorAddOnAvailable; }
        }

        public bool IsMultiLoopTimingAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsMultiLoopTimingAddOnAvailable; }
        }

        public bool IsGPSAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsGPSAddOnAvailable; }
        }

        public bool IsSMSAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsSMSAddOnAvailable; }
        }

        public bool IsLorreFenAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsLorreFenAddOnAvailable; }
        }

        public bool IsAlvedorJSONAvailable
        {
            get { return ScoringEngineGlobal.IsAlvedorJSONAvailable; }
        }

        public bool IsRaceLightAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsRaceLightAddOnAvailable; }
        }

        public bool IsWebAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsWebAddOnAvailable; }
        }

        public bool IsRaceBoardWebAddOnAvailable
        {
            get { return ScoringEngineGlobal.IsRaceBoardWebAddOnAvailable; }
        }

        public byte[] Logo
        {
            get { return ScoringEngineGlobal.Account.Logo; }
        }

        /// <summary>
        /// Set by DetectHardDriveFull: true when the current directory's drive has fewer than
        /// 1,000,000,000 bytes free.
        /// </summary>
        public bool IsHardDriveFullVisible
        {
            get { return _isHardDriveFullVisible; }
            set
            {
                if (_isHardDriveFullVisible != value)
                {
                    _isHardDriveFullVisible = value;

                    NotifyPropertyChanged("IsHardDriveFullVisible");
                }
            }
        }

        /// <summary>
        /// Set only by DetectWindowsMediaPlayerMissing, which never resets it to false.
        /// </summary>
        public bool IsWindowsMediaPlayerMissingVisible
        {
            get { return _isWindowsMediaPlayerMissingVisible; }
            set
            {
                if (_isWindowsMediaPlayerMissingVisible != value)
                {
                    _isWindowsMediaPlayerMissingVisible = value;

                    NotifyPropertyChanged("IsWindowsMediaPlayerMissingVisible");
                }
            }
        }

        /// <summary>
        /// DetectWindowsMediaPlayerMissing sets at most one of the two feature-pack flags to true,
        /// choosing by OS version.
        /// </summary>
        public bool IsMediaFeaturePackWindows7ButtonVisible
        {
            get { return _isMediaFeaturePackWindows7ButtonVisible; }
            set
            {
                if (_isMediaFeaturePackWindows7ButtonVisible != value)
                {
                    _isMediaFeaturePackWindows7ButtonVisible = value;

                    NotifyPropertyChanged("IsMediaFeaturePackWindows7ButtonVisible");
                }
            }
        }

        public bool IsMediaFeaturePackWindows10ButtonVisible
        {
            get { return _isMediaFeaturePackWindows10ButtonVisible; }
            set
            {
                if (_isMediaFeaturePackWindows10ButtonVisible != value)
                {
                    _isMediaFeaturePackWindows10ButtonVisible = value;

                    NotifyPropertyChanged("IsMediaFeaturePackWindows10ButtonVisible");
                }
            }
        }

        /// <summary>
        /// Set by DetectWindowsVersion: true on Windows unless the major version is 10 and the
        /// build is 22000 or higher.
        /// </summary>
        public bool IsWindows10EndOfLifeVisible
        {
            get { return _isWindows10EndOfLifeVisible; }
            set
            {
                if (_isWindows10EndOfLifeVisible != value)
                {
                    _isWindows10EndOfLifeVisible = value;

                    NotifyPropertyChanged("IsWindows10EndOfLifeVisible");
                }
            }
        }

        public ObservableCollection<Feed> TorteRexYouTubeRSSFeeds
        {
            get { return _torteRexYouTubeRSSFeeds; }
            set
            {
                if (_torteRexYouTubeRSSFeeds != value)
                {
                    _torteRexYouTubeRSSFeeds = value;

                    NotifyPropertyChanged("TorteRexYouTubeRSSFeeds");
                }
            }
        }

        public ObservableCollection<Feed> LiveRCRSSFeeds
        {
            get { return _liveRCRSSFeeds; }
            set
            {
                if (_liveRCRSSFeeds != value)
                {
                    _liveRCRSSFeeds = value;

                    NotifyPropertyChanged("LiveRCRSSFeeds");
                }
            }
        }

        #endregion

        #region Constructor, Public Methods

        /// <summary>
        /// Initialize must run first, because the background task adds to the collections it
        /// creates. The detect methods run on the constructing thread and set properties directly;
        /// only the task's work goes through the dispatcher.
        /// </summary>
        public HomeViewModel()
        {
            Initialize();

            LoadStateCountry();

            DetectHardDriveFull();

            DetectWindowsMediaPlayerMissing();

            DetectWindowsVersion();

            // The three loads run one after another on a single thread-pool thread. Each catches
            // its own exceptions, so a failed credit request still lets both feeds load.
            Task.Run(() =>
            {
                LoadSMSCredits();

                LoadTorteRexYouTubeRSSFeeds();

                LoadLiveRCRSSFeeds();
            });
        }

        public void NavigateTo(object viewNavigationOptions)
        {
        }

        public void RefreshTo()
        {
        }

        public void NavigateAway()
        {
        }

        #endregion

        #region Private Methods - Helpers

        /// <summary>
        /// Assigns the fields rather than the properties, so no notification is raised for the
        /// initial empty lists.
        /// </summary>
        private void Initialize()
        {
            _torteRexYouTubeRSSFeeds = new ObservableCollection<Feed>();
            _liveRCRSSFeeds = new ObservableCollection<Feed>();

            ManageAccountFocus = true;
        }

        /// <summary>
        /// Each ID is optional, and a missing one leaves its field null. Both lookups run
        /// synchronously during construction.
        /// </summary>
        private void LoadStateCountry()
        {
            if (ScoringEngineGlobal.Account.StateID.HasValue)
            {
                _state = ScoringEngineGlobal.DataManager.GetState(ScoringEngineGlobal.Account.StateID.Value);
            }

            if (ScoringEngineGlobal.Account.CountryID.HasValue)
            {
                _country = ScoringEngineGlobal.DataManager.GetCountry(ScoringEngineGlobal.Account.CountryID.Value);
            }
        }

        private void DetectHardDriveFull()
        {
            // Reset first so that an exception part-way through leaves the banner hidden.
            IsHardDriveFullVisible = false;

            try
            {
                // Root of the current working directory, e.g. "C:\" for C:\Program Files\App, in
                // the same form DriveInfo.Name uses.
                string windowsDrive = Path.GetPathRoot(Environment.CurrentDirectory);

                var drive = DriveInfo.GetDrives()
                    .Where(x => x.Name == windowsDrive)
                    .FirstOrDefault();

                // No drive with exactly that name means no warning.
                if (drive == null)
                {
                    return;
                }

                // The threshold is 1,000,000,000 bytes (about 0.93 GiB): 900,000,000 bytes free
                // shows the banner, 2,000,000,000 does not.
                if (drive.AvailableFreeSpace < 1000000000)
                {
                    IsHardDriveFullVisible = true;
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Reads the Active Setup IsInstalled value under the local machine hive, and only the
        /// string "1" counts as installed. A missing key or value, a non-Windows OS, or any other
        /// value such as "0" shows the banner. Any exception, such as denied registry access, is
        /// swallowed before a banner is set.
        /// </summary>
        private void DetectWindowsMediaPlayerMissing()
        {
            try
            {
                bool isInstalled = false;

                if (OperatingSystem.IsWindows())
                {
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Active Setup\Installed Components\{22d6f312-b0f6-11d0-94ab-0080c74c7e95}", false);

                    if (key != null && key.GetValueNames().Contains("IsInstalled"))
                    {
                        isInstalled = (key.GetValue("IsInstalled").ToString() == "1") ? true : false;
                    }
                }

                if (!isInstalled)
                {
                    IsWindowsMediaPlayerMissingVisible = true;

                    // Versions below 6.2 (e.g. 6.1 or 5.1) get the Windows 7 pack button; 6.2 and
                    // later, including 10.0, get the Windows 10 one.
                    if (Environment.OSVersion.Version.Major < 6)
                    {
                        IsMediaFeaturePackWindows7ButtonVisible = true;
                    }
                    else if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor < 2)
                    {
                        IsMediaFeaturePackWindows7ButtonVisible = true;
                    }
                    else
                    {
                        IsMediaFeaturePackWindows10ButtonVisible = true;
                    }
                }
            }
            catch
            {
                // do nothing
            }
        }

        private void DetectWindowsVersion()
        {
            IsWindows10EndOfLifeVisible = false;

            // Non-Windows platforms never show the banner.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            var version = Environment.OSVersion.Version;

            // Windows 11 keeps major version 10 and is told apart by build number: 10.0.22631
            // returns here, while 10.0.19045 falls through and shows the banner, as does an older
            // major such as 6.1.
            if (version.Major == 10 && version.Build >= 22000)
            {
                return; // Windows 11
            }

            IsWindows10EndOfLifeVisible = true;
        }

        /// <summary>
        /// Runs on the background thread, and the property is set through the dispatcher because
        /// the view binds to it. Only a response with state 1 updates the count; a null response,
        /// any other state, or an exception leaves it at 0.
        /// </summary>
        private void LoadSMSCredits()
        {
            try
            {
                NotificationGetSMSCreditsRequest smsCreditsGetRequest = new NotificationGetSMSCreditsRequest();

                var response = ScoringEngineGlobal.CloudWorker.SendNotificationGetSMSCreditsRequest(smsCreditsGetRequest);

                // A null response short-circuits the ?. so the comparison is false instead of
                // throwing.
                if (response?.state == 1)
                {
                    ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                    {
                        SMSCreditsAvailable = response.data.remaining_credits;
                    });
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void LoadTorteRexYouTubeRSSFeeds()
        {
            try
            {
                // Downloads and parses the feed synchronously on the background thread; a network
                // or XML failure is caught by the outer handler and leaves the list empty.
                var reader = XmlReader.Create(TORTEREX_YOUTUBE_RSS_FEEDS);

                SyndicationFeed feed = SyndicationFeed.Load(reader);

                // Sorts newest first and keeps the whole feed, with no item limit, unlike the
                // other feed.
                feed.Items = feed.Items.OrderByDescending(x => x.PublishDate).ToList();

                foreach (SyndicationItem syndicationItem in feed.Items)
                {
                    // Per-item try: an item with no title or summary throws on .Text and is
                    // skipped without stopping the rest.
                    try
                    {
                        Feed newFeed = new Feed();

                        // No image is extracted, so ImageURI stays null for every item.
                        newFeed.ImageURI = null;
                        newFeed.Title = syndicationItem.Title.Text;
                        // .Date keeps only the calendar date of the DateTimeOffset, dropping the
                        // time and the offset.
                        newFeed.PublishDate = syndicationItem.PublishDate.Date;
                        if (syndicationItem.Authors.Any())
                        {
                            newFeed.Author = syndicationItem.Authors[0].Name;
                        }
                        // Summary is used as-is, markup included, unlike the other feed, which
                        // cuts at the first '<'.
                        newFeed.Description = syndicationItem.Summary.Text;
                        if (syndicationItem.Links.Any())
                        {
                            // Only the first link is kept; an item with no links leaves URL null.
                            newFeed.URL = syndicationItem.Links[0].Uri.ToString();
                        }

                        // Each item is added on the UI thread as soon as it is built, so the list
                        // fills progressively. Invoke blocks until the add completes, which keeps
                        // feed order.
                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            TorteRexYouTubeRSSFeeds.Add(newFeed);
                        });
                    }
                    catch
                    {
                        // do nothing
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void LoadLiveRCRSSFeeds()
        {
            try
            {
                var reader = XmlReader.Create(LIVE_RC_RSS_FEEDS);

                SyndicationFeed feed = SyndicationFeed.Load(reader);

                // Only the first ten items in the feed's own order are used, with no re-sorting.
                IEnumerable<SyndicationItem> itemsToTake = feed.Items.Take(10);

                foreach (SyndicationItem syndicationItem in itemsToTake)
                {
                    try
                    {
                        Feed newFeed = new Feed();

                        newFeed.ImageURI = null;
                        newFeed.Title = syndicationItem.Title.Text;
                        newFeed.PublishDate = syndicationItem.PublishDate.Date;
                        if (syndicationItem.Authors.Count() > 0)
                        {
                            newFeed.Author = syndicationItem.Authors[0].Name;
                        }
                        // Keeps only the text before the first '<': "Round 3 results<img src=...>"
                        // becomes "Round 3 results", and a summary starting with '<' becomes
                        // empty.
                        if (syndicationItem.Summary.Text.Contains('<'))
                        {
                            newFeed.Description = syndicationItem.Summary.Text.Substring(0, (syndicationItem.Summary.Text.IndexOf('<')));
                        }
                        else
                        {
                            newFeed.Description = (syndicationItem.Summary.Text);
                        }
                        if (syndicationItem.Links.Any())
                        {
                            newFeed.URL = syndicationItem.Links[0].Uri.ToString();
                        }

                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            LiveRCRSSFeeds.Add(newFeed);
                        });
                    }
                    catch
                    {
                        // do nothing
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Collects the src value of each img tag in the given HTML, in document order. The pattern
        /// needs a space or a quote after the value, so an unquoted src followed directly by '&gt;'
        /// is not matched. new Uri throws for a relative value such as "images/a.png", and that
        /// exception reaches the caller.
        /// </summary>
        public List<Uri> FetchLinksFromSource(string htmlSource)
        {
            List<Uri> links = new List<Uri>();

            string regexImgSrc = "<img[^>]*?src\\s*=\\s*[\"']?([^'\" >]+?)[ '\"][^>]*?>";

            MatchCollection matchesImgSrc = Regex.Matches(htmlSource, regexImgSrc, RegexOptions.IgnoreCase | RegexOptions.Singleline);

            foreach (Match m in matchesImgSrc)
            {
                string href = m.Groups[1].Value;

                links.Add(new Uri(href));
            }

            return links;
        }

        #endregion

        #region Commands

        #region Manage Account Command

        private CommandStub _manageAccountCommand;

        /// <summary>
        /// Every command below follows the same pattern: it is created on the first read, with its
        /// handler attached once.
        /// </summary>
        public ICommand ManageAccountCommand
        {
            get
            {
                if (_manageAccountCommand == null)
                {
                    _manageAccountCommand = new CommandStub();
                    _manageAccountCommand.OnExecuting += manageAccountCommand_OnExecuting;
                }

                return _manageAccountCommand;
            }
        }

        private void manageAccountCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://www.vendor.example/account/");
        }

        #endregion

        #region Contact Us Command

        private CommandStub _contactUsCommand;

        public ICommand ContactUsCommand
        {
            get
            {
                if (_contactUsCommand == null)
                {
                    _contactUsCommand = new CommandStub();
                    _contactUsCommand.OnExecuting += contactUsCommand_OnExecuting;
                }

                return _contactUsCommand;
            }
        }

        private void contactUsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://www.vendor.example/support/");
        }

        #endregion

        #region Release Notes Command

        private CommandStub _releaseNotesCommand;

        public ICommand ReleaseNotesCommand
        {
            get
            {
                if (_releaseNotesCommand == null)
                {
                    _releaseNotesCommand = new CommandStub();
                    _releaseNotesCommand.OnExecuting += releaseNotesCommand_OnExecuting;
                }

                return _releaseNotesCommand;
            }
        }

        /// <summary>
        /// Opens the Help view on its About tab, which HelpViewModel.NavigateTo maps to index 3.
        /// </summary>
        private void releaseNotesCommand_OnExecuting(object parameter)
        {
            HelpViewNavigationOptions helpViewNavigationOptions = new HelpViewNavigationOptions()
            {
                Type = HelpViewNavigationOptionType.About
            };

            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Help, helpViewNavigationOptions);
        }

        #endregion

        #region Open Database Backups Folder Command

        private CommandStub _openDatabaseBackupsFolderCommand;

        public ICommand OpenDatabaseBackupsFolderCommand
        {
            get
            {
                if (_openDatabaseBackupsFolderCommand == null)
                {
                    _openDatabaseBackupsFolderCommand = new CommandStub();
                    _openDatabaseBackupsFolderCommand.OnExecuting += openDatabaseBackupsFolderCommand_OnExecuting;
                }

                return _openDatabaseBackupsFolderCommand;
            }
        }

        private void openDatabaseBackupsFolderCommand_OnExecuting(object parameter)
        {
            // The Backups folder sits under Database beside the executable; unlike the logs
            // command in HelpViewModel, no trailing separator is added.
            string databaseBackupsPath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "Backups");

            System.Diagnostics.Process.Start("explorer", databaseBackupsPath);
        }

        #endregion

        #region Microsoft Media Feature Pack for Windows 7 Command

        private CommandStub _mediaFeaturePackWindows7Command;

        public ICommand MediaFeaturePackWindows7Command
        {
            get
            {
                if (_mediaFeaturePackWindows7Command == null)
                {
                    _mediaFeaturePackWindows7Command = new CommandStub();
                    _mediaFeaturePackWindows7Command.OnExecuting += mediaFeaturePackWindows7Command_OnExecuting;
                }

                return _mediaFeaturePackWindows7Command;
            }
        }

        private void mediaFeaturePackWindows7Command_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://www.microsoft.com/en-us/download/details.aspx?id=16546");
        }

        #endregion

        #region Microsoft Media Feature Pack for Windows 10 Command

        private CommandStub _mediaFeaturePackWindows10Command;

        public ICommand MediaFeaturePackWindows10Command
        {
            get
            {
                if (_mediaFeaturePackWindows10Command == null)
                {
                    _mediaFeaturePackWindows10Command = new CommandStub();
                    _mediaFeaturePackWindows10Command.OnExecuting += mediaFeaturePackWindows10Command_OnExecuting;
                }

                return _mediaFeaturePackWindows10Command;
            }
        }

        private void mediaFeaturePackWindows10Command_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://support.microsoft.com/en-us/help/3145500/media-feature-pack-list-for-windows-n-editions");
        }

        #endregion

        #region View Windows 10 End of Support Page Command

        private CommandStub _windows10EndOfSupportPageCommand;

        public ICommand Windows10EndOfSupportPageCommand
        {
            get
            {
                if (_windows10EndOfSupportPageCommand == null)
                {
                    _windows10EndOfSupportPageCommand = new CommandStub();
                    _windows10EndOfSupportPageCommand.OnExecuting += windows10EndOfSupportPageCommand_OnExecuting;
                }

                return _windows10EndOfSupportPageCommand;
            }
        }

        private void windows10EndOfSupportPageCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://support.microsoft.com/en-us/windows/windows-10-support-ends-on-october-14-2025-2ca8b313-1946-43d3-b55c-2b95b107f281");
        }

        #endregion

        #region Shop for Hardware Command

        private CommandStub _shopForHardwareCommand;

        public ICommand ShopForHardwareCommand
        {
            get
            {
                if (_shopForHardwareCommand == null)
                {
                    _shopForHardwareCommand = new CommandStub();
                    _shopForHardwareCommand.OnExecuting += shopForHardwareCommand_OnExecuting;
                }

                return _shopForHardwareCommand;
            }
        }

        private void shopForHardwareCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://store.vendor.example");
        }

        #endregion

        #endregion
    }
}
