/*
 * Hosts the decoder area's tabbed pages, each backed by a sub-view-model that is created on first
 * access and kept for the life of this instance. SelectedIndex drives the page lifecycle: changing
 * it unloads the page at the old index and then loads the page at the new one, and construction
 * loads page 0. LoadTab and UnloadTab both wrap their work in ScoringEngineGlobal's waiting and
 * available requests. Leaving the area unloads the current page, while arriving does no loading of
 * its own.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.Text;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DecoderViewModel : ViewModelBase, IScoringEngineViewModel
    {
        #region Private Access Variables

        /// <summary>
        /// Index of the current tab, which the switches in LoadTab and UnloadTab map to a page; it
        /// starts at 0 by default.
        /// </summary>
        private long _selectedIndex;

        private DecoderConfigurationViewModel _decoderConfigurationViewModel;
        private DecoderMYLAPSX2ServerViewModel _decoderMYLAPSX2ServerViewModel;
        private DecoderMYLAPSX2LinkServerViewModel _decoderMYLAPSX2LinkServerViewModel;
        private DecoderFlagtronicsTrackDirectorViewModel _decoderFlagtronicsTrackDirectorViewModel;
        private DecoderSectorsViewModel _decoderSectorsViewModel;
        private DecoderSegmentsViewModel _decoderSegmentsViewModel;
        private DecoderFiltersViewModel _decoderFiltersViewModel;
        private DecoderPassingHistoryViewModel _decoderPassingHistoryViewModel;
        private DecoderGPSHistoryViewModel _decoderGPSHistoryViewModel;
        private DecoderSettingsViewModel _decoderSettingsViewModel;

        #endregion

        #region Public Access Variables

        public long SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // UnloadTab runs before the index changes because it switches on _selectedIndex;
                // with the order swapped it would unload the new tab instead of the old one.
                // Setting the same index skips both calls.
                if (_selectedIndex != value)
                {
                    UnloadTab();
                    _selectedIndex = value;
                    NotifyPropertyChanged("SelectedIndex");
                    LoadTab();
                }
            }
        }

        /// <summary>
        /// Worked out from the global on each read; no change notification is raised here when the
        /// selected track changes.
        /// </summary>
        public bool NeedTrackWarningVisible
        {
            get
            {
                return (ScoringEngineGlobal.SelectedTrack == null);
            }
        }

        /// <summary>
        /// Created on first read and then reused, so a page's bound inputs survive tab switches.
        /// LoadTab and UnloadTab go through these getters, so a page exists before its Load or
        /// Unload runs.
        /// </summary>
        public DecoderConfigurationViewModel DecoderConfigurationViewModel
        {
            get
            {
                if (_decoderConfigurationViewModel == null)
                {
                    _decoderConfigurationViewModel = new DecoderConfigurationViewModel();
                }
                return _decoderConfigurationViewModel;
            }
        }

        public DecoderMYLAPSX2ServerViewModel DecoderMYLAPSX2ServerViewModel
        {
            get
            {
                if (_decoderMYLAPSX2ServerViewModel == null)
                {
                    _decoderMYLAPSX2ServerViewModel = new DecoderMYLAPSX2ServerViewModel();
                }
                return _decoderMYLAPSX2ServerViewModel;
            }
        }

        public DecoderMYLAPSX2LinkServerViewModel DecoderMYLAPSX2LinkServerViewModel
        {
            get
            {
                if (_decoderMYLAPSX2LinkServerViewModel == null)
                {
                    _decoderMYLAPSX2LinkServerViewModel = new DecoderMYLAPSX2LinkServerViewModel();
                }
                return _decoderMYLAPSX2LinkServerViewModel;
            }
        }

        public DecoderFlagtronicsTrackDirectorViewModel DecoderFlagtronicsTrackDirectorViewModel
        {
            get
            {
                if (_decoderFlagtronicsTrackDirectorViewModel == null)
                {
                    _decoderFlagtronicsTrackDirectorViewModel = new DecoderFlagtronicsTrackDirectorViewModel();
                }
                return _decoderFlagtronicsTrackDirectorViewModel;
            }
        }

        public DecoderSectorsViewModel DecoderSectorsViewModel
        {
            get
            {
                if (_decoderSectorsViewModel == null)
                {
                    _decoderSectorsViewModel = new DecoderSectorsViewModel();
                }
                return _decoderSectorsViewModel;
            }
        }

        public DecoderSegmentsViewModel DecoderSegmentsViewModel
        {
            get
            {
                if (_decoderSegmentsViewModel == null)
                {
                    _decoderSegmentsViewModel = new DecoderSegmentsViewModel();
                }
                return _decoderSegmentsViewModel;
            }
        }

        public DecoderFiltersViewModel DecoderFiltersViewModel
        {
            get
            {
                if (_decoderFiltersViewModel == null)
                {
                    _decoderFiltersViewModel = new DecoderFiltersViewModel();
                }
                return _decoderFiltersViewModel;
            }
        }

        public DecoderPassingHistoryViewModel DecoderPassingHistoryViewModel
        {
            get
            {
                if (_decoderPassingHistoryViewModel == null)
                {
                    _decoderPassingHistoryViewModel = new DecoderPassingHistoryViewModel();
                }
                return _decoderPassingHistoryViewModel;
            }
        }

        public DecoderGPSHistoryViewModel DecoderGPSHistoryViewModel
        {
            get
            {
                if (_decoderGPSHistoryViewModel == null)
                {
                    _decoderGPSHistoryViewModel = new DecoderGPSHistoryViewModel();
                }
                return _decoderGPSHistoryViewModel;
            }
        }

        /// <summary>
        /// Reusing this instance keeps the settings page's retention-day inputs between tab
        /// switches, because those counts live in the instance and are set only by its constructor.
        /// </summary>
        public DecoderSettingsViewModel DecoderSettingsViewModel
        {
            get
            {
                if (_decoderSettingsViewModel == null)
                {
                    _decoderSettingsViewModel = new DecoderSettingsViewModel();
                }
                return _decoderSettingsViewModel;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Loads page 0 because _selectedIndex starts at 0; Initialize has an empty body, so it
        /// sets nothing first.
        /// </summary>
        public DecoderViewModel() : base()
        {
            Initialize();
            LoadTab();
        }

        #endregion

        #region IScoringEngineViewModel Members

        /// <summary>
        /// Does no loading, so after NavigateAway has unloaded the current page, that page is
        /// loaded again only when SelectedIndex changes.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            // Nothing special to perform here
        }

        public void RefreshTo()
        {
            // Nothing special to perform here
        }

        /// <summary>
        /// Acts only on the page at the current index; any page left earlier was already unloaded
        /// when SelectedIndex moved away from it.
        /// </summary>
        public void NavigateAway()
        {
            // Unload the current tab's view model data
            UnloadTab();
        }

        #endregion

        private void Initialize()
        {

        }

        /// <summary>
        /// An index outside 0 through 9 matches no case, so no page loads, but the waiting and
        /// available requests still fire. For example, index 9 loads the settings page, whose Load
        /// does nothing.
        /// </summary>
        private void LoadTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            switch (_selectedIndex)
            {
                case 0: // Decoder Configuration
                    DecoderConfigurationViewModel.Load();
                    break;
                case 1: // Decoder MYLAPS X2 Server
                    DecoderMYLAPSX2ServerViewModel.Load();
                    break;
                case 2: // Decoder MYLAPS X2 Link Server
                    DecoderMYLAPSX2LinkServerViewModel.Load();
                    break;
                case 3: // Decoder Flagtronics Track Director
                    DecoderFlagtronicsTrackDirectorViewModel.Load();
                    break;
                case 4: // Decoder Sectors
                    DecoderSectorsViewModel.Load();
                    break;
                case 5: // Decoder Segments
                    DecoderSegmentsViewModel.Load();
                    break;
                case 6: // Decoder Filters
                    DecoderFiltersViewModel.Load();
                    break;
                case 7: // Decoder Passing History
                    DecoderPassingHistoryViewModel.Load();
                    break;
                case 8: // Decoder GPS History
                    DecoderGPSHistoryViewModel.Load();
                    break;
                case 9: // Decoder Settings
                    DecoderSettingsViewModel.Load();
                    break;
            }           

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Must run while _selectedIndex still holds the outgoing tab; its case labels mirror
        /// LoadTab, so each page gets paired Load and Unload calls.
        /// </summary>
        private void UnloadTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            switch (_selectedIndex)
            {
                case 0: // Decoder Configuration
                    DecoderConfigurationViewModel.Unload();
                    break;
                case 1: // Decoder MYLAPS X2 Server
                    DecoderMYLAPSX2ServerViewModel.Unload();
                    break;
                case 2: // Decoder MYLAPS X2 Link Server
                    DecoderMYLAPSX2LinkServerViewModel.Unload();
                    break;
                case 3: // Decoder Flagtronics Track Director
                    DecoderFlagtronicsTrackDirectorViewModel.Unload();
                    break;
                case 4: // Decoder Sectors
                    DecoderSectorsViewModel.Unload();
                    break;
                case 5: // Decoder Segments
                    DecoderSegmentsViewModel.Unload();
                    break;
                case 6: // Decoder Filters
                    DecoderFiltersViewModel.Unload();
                    break;
                case 7: // Decoder Passing History
                    DecoderPassingHistoryViewModel.Unload();
                    break;
                case 8: // Decoder GPS History
                    DecoderGPSHistoryViewModel.Unload();
                    break;
                case 9: // Decoder Settings
                    DecoderSettingsViewModel.Unload();
                    break;
            }      

            ScoringEngineGlobal.OnAvailableRequest();
        }
    }
}
