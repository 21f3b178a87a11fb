/*
 * Holds the bindable state of the main window: a title, three colours read straight from
 * RaceVisionGlobal, and settable slots for the option view, the live content and the window's
 * maximized and full-screen flags. Each setter stores the value and raises NotifyPropertyChanged
 * only when it differs from the current one. The commands are created on first read. Except for
 * hiding the option view, each command only raises a request on RaceVisionGlobal and changes no
 * window state here. A GeneralSettingChanged subscription made in the constructor re-announces the
 * colour properties, so bindings read the new global values.
 */
using System;
using System.Windows.Input;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// The main window's chrome: title, the option frame (Service, Settings, Help) and the live
    /// content frame. The views are held as object, because their interface lives in the view
    /// assembly.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        #region Properties

        public string Title
        {
            // Built on each read from the global version text. This class raises no change
            // notification for Title, so a binding keeps whatever it read first.
            get { return "TorteRex RaceVision " + RaceVisionGlobal.VersionNumberWithRevisionIfNotZero; }
        }

        public string PrimaryForegroundColor
        {
            // There is no backing field, so each read returns the current global value. The
            // GeneralSettingChanged handler below is what tells bindings to read again.
            get { return RaceVisionGlobal.PrimaryForegroundColor; }
        }

        public string PrimaryBackgroundColor
        {
            get { return RaceVisionGlobal.PrimaryBackgroundColor; }
        }

        public string LiveContentBackgroundColor
        {
            get { return RaceVisionGlobal.LiveContentBackgroundColor; }
        }

        private bool _optionViewIsVisible;
        public bool OptionViewIsVisible
        {
            get { return this._optionViewIsVisible; }
            set
            {
                // Skipping equal values keeps redundant PropertyChanged events from reaching the
                // view; the same guard is on every setter in this class.
                if (this._optionViewIsVisible != value)
                {
                    this._optionViewIsVisible = value;
                    // The name is passed as a string, so renaming the property without changing
                    // this text leaves its bindings without updates.
                    NotifyPropertyChanged("OptionViewIsVisible");
                }
            }
        }

        private object _optionView;
        public object OptionView
        {
            get { return this._optionView; }
            set
            {
                // OptionView is typed object, so != here compares references. Assigning the same
                // view instance again raises nothing, while any other instance replaces it even if
                // it is equal.
                if (this._optionView != value)
                {
                    this._optionView = value;
                    NotifyPropertyChanged("OptionView");
                }
            }
        }

        private string _liveContentType;
        public string LiveContentType
        {
            get { return this._liveContentType; }
            set
            {
                // For string, != compares contents, so assigning an equal string built elsewhere
                // raises no notification.
                if (this._liveContentType != value)
                {
                    this._liveContentType = value;
                    NotifyPropertyChanged("LiveContentType");
                }
            }
        }

        private object _liveContentView;
        public object LiveContentView
        {
            get { return this._liveContentView; }
            set
            {
                if (this._liveContentView != value)
                {
                    this._liveContentView = value;
                    NotifyPropertyChanged("LiveContentView");
                }
            }
        }

        private bool _isMaximized;
        /// <summary>
        /// Only this setter changes the flag. MaximizeRestoreCommand below calls RaceVisionGlobal
        /// and does not touch it.
        /// </summary>
        public bool IsMaximized
        {
            get { return this._isMaximized; }
            set
            {
                if (this._isMaximized != value)
                {
                    this._isMaximized = value;
                    NotifyPropertyChanged("IsMaximized");
                }
            }
        }

        private bool _isFullScreen;
        /// <summary>
        /// Like IsMaximized, this flag is not set by FullScreenCommand; it changes only when a
        /// caller assigns it.
        /// </summary>
        public bool IsFullScreen
        {
            get { return this._isFullScreen; }
            set
            {
                if (this._isFullScreen != value)
                {
                    this._isFullScreen = value;
                    NotifyPropertyChanged("IsFullScreen");
                }
            }
        }

        #endregion

        #region Methods

        public MainWindowViewModel() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            // The event is static on RaceVisionGlobal, so it holds a reference to this instance
            // for as long as the handler is attached.
            RaceVisionGlobal.GeneralSettingChanged += RaceVisionGlobal_GeneralSettingChanged;
        }

        private void RaceVisionGlobal_GeneralSettingChanged(object sender, EventArgs e)
        {
            // Only the three colour properties are re-announced, because Title and the stored view
            // state do not come from the general settings.
            NotifyPropertyChanged("PrimaryForegroundColor");
            NotifyPropertyChanged("PrimaryBackgroundColor");
            NotifyPropertyChanged("LiveContentBackgroundColor");
        }

        #endregion

        #region Commands

        private CommandStub _serviceCommand;
        public ICommand ServiceCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command object
                // and the handler is attached exactly once.
                if (this._serviceCommand == null)
                {
                    this._serviceCommand = new CommandStub();
                    // The command parameter is ignored; the OptionViewChangeType value alone tells
                    // RaceVisionGlobal which option view is wanted.
                    this._serviceCommand.OnExecuting += (parameter) => RaceVisionGlobal.OnOptionViewChange(OptionViewChangeType.Service);
                }
                return this._serviceCommand;
            }
        }

        private CommandStub _settingsCommand;
        public ICommand SettingsCommand
        {
            get
            {
                if (this._settingsCommand == null)
                {
                    this._settingsCommand = new CommandStub();
                    this._settingsCommand.OnExecuting += (parameter) => RaceVisionGlobal.OnOptionViewChange(OptionViewChangeType.Settings);
                }
                return this._settingsCommand;
            }
        }

        private CommandStub _helpCommand;
        public ICommand HelpCommand
        {
            get
            {
                if (this._helpCommand == null)
                {
                    this._helpCommand = new CommandStub();
                    this._helpCommand.OnExecuting += (parameter) => RaceVisionGlobal.OnOptionViewChange(OptionViewChangeType.Help);
                }
                return this._helpCommand;
            }
        }

        private CommandStub _closeOptionViewCommand;
        public ICommand CloseOptionViewCommand
        {
            get
            {
                if (this._closeOptionViewCommand == null)
                {
                    this._closeOptionViewCommand = new CommandStub();
                    // This only hides the frame: OptionView keeps its current view object.
                    this._closeOptionViewCommand.OnExecuting += (parameter) => OptionViewIsVisible = false;
                }
                return this._closeOptionViewCommand;
            }
        }

        private CommandStub _minimizeCommand;
        public ICommand MinimizeCommand
        {
            get
            {
                if (this._minimizeCommand == null)
                {
                    this._minimizeCommand = new CommandStub();
                    // Minimize, maximize/restore, full screen and close are all raised as requests
                    // on RaceVisionGlobal; whatever handles them there performs the window change.
                    this._minimizeCommand.OnExecuting += (parameter) => RaceVisionGlobal.OnMinimizeRequest();
                }
                return this._minimizeCommand;
            }
        }

        private CommandStub _maximizeRestoreCommand;
        public ICommand MaximizeRestoreCommand
        {
            get
            {
                if (this._maximizeRestoreCommand == null)
                {
                    this._maximizeRestoreCommand = new CommandStub();
                    this._maximizeRestoreCommand.OnExecuting += (parameter) => RaceVisionGlobal.OnMaximizeRestoreRequest();
                }
                return this._maximizeRestoreCommand;
            }
        }

        private CommandStub _fullScreenCommand;
        public ICommand FullScreenCommand
        {
            get
            {
                if (this._fullScreenCommand == null)
                {
                    this._fullScreenCommand = new CommandStub();
                    this._fullScreenCommand.OnExecuting += (parameter) => RaceVisionGlobal.OnFullScreenRequest();
                }
                return this._fullScreenCommand;
            }
        }

        private CommandStub _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (this._closeCommand == null)
                {
                    this._closeCommand = new CommandStub();
                    this._closeCommand.OnExecuting += (parameter) => RaceVisionGlobal.CloseApplication();
                }
                return this._closeCommand;
            }
        }

        #endregion
    }
}
