/*
 * Provides the settings screen's sound and announcer commands. Each ICommand property builds one
 * CommandStub the first time it is read, subscribes a private handler to its OnExecuting event,
 * and keeps it in a backing field. Open-dialog handlers let the user pick a sound file, starting
 * in a Sounds folder under the process working directory. They store the chosen path in the
 * matching file-path property and then put the working directory back. Preview handlers either
 * pass a SoundPlayerSelection slot to the shared sound player worker, or queue sample text,
 * sometimes chosen by the current announcement-type setting, on the shared announcer worker.
 */
using System;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase, IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Lets the user choose the GPS speed disqualify sound. Every open-dialog handler below
        /// runs the same steps and differs only in the property it writes. The path is assigned
        /// only when ShowDialog returns true, so cancelling or closing the dialog leaves
        /// RaceSoundsGPSSpeedDisqualifyFilePath unchanged. The command parameter is never read.
        /// </summary>
        private void raceSoundsGPSSpeedDisqualifyOpenDialog_OnExecuting(object parameter)
        {
            // The working directory is captured before the dialog opens because browsing in an
            // open-file dialog can change the process working directory. The last step of the
            // method writes this saved value back.
            string currentDirectory = Environment.CurrentDirectory;

            // A new dialog is built on every run, so no selection or filter state carries over
            // from an earlier pick.
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // An empty file name opens the dialog with the name box blank rather than showing a
            // previous choice.
            openFileDialog.FileName = string.Empty;   // Default file name
            // The start folder is derived from the working directory at call time. For example, a
            // working directory of C:\App gives C:\App\Sounds. Because of this, restoring the
            // working directory afterwards keeps later dialogs starting in the same folder.
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            // The default extension lets the dialog add .wav when the user types a bare name. It
            // does not restrict which of the filtered types may be picked.
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            // This is a single filter entry. The text before the bar is the label the user sees,
            // and the semicolon-separated patterns after it allow four extensions in one list.
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { RaceSoundsGPSSpeedDisqualifyFilePath = openFileDialog.FileName; }

            // This runs whether the user pressed OK or cancelled. Without it, later relative paths
            // could resolve against whichever folder the user last browsed to, including the next
            // dialog's Sounds folder.
            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// The command is created on first read and stored in its backing field, so every later
        /// read returns the same instance and the handler is subscribed only once. Without the null
        /// check, each binding read would build a fresh command with its own subscription. Every
        /// command property in this class follows this pattern.
        /// </summary>
        public ICommand RaceSoundsGPSSpeedDisqualifyPreviewSound
        {
            get
            {
                if (_raceSoundsGPSSpeedDisqualifyPreviewSound == null)
                {
                    this._raceSoundsGPSSpeedDisqualifyPreviewSound = new CommandStub();
                    // The subscription is the only link between the command and the handler.
                    // Invoking the command raises OnExecuting, which runs the handler.
                    this._raceSoundsGPSSpeedDisqualifyPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsGPSSpeedDisqualifyPreviewSound_OnExecuting);
                }
                return _raceSoundsGPSSpeedDisqualifyPreviewSound;
            }
        }
        /// <summary>
        /// Only the slot enum is passed to the worker, so the worker decides which file plays for
        /// the GPS speed disqualify slot. The path property is not read here. This also means a
        /// newly picked path has an effect only if the worker already knows about it.
        /// </summary>
        private void raceSoundsGPSSpeedDisqualifyPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsGPSSpeedDisqualify);
        }

        /// <summary>
        /// The command is cached the same way and bound to the green flag file picker.
        /// </summary>
        public ICommand RaceSoundsGreenFlagOpenDialog
        {
            get
            {
                if (_raceSoundsGreenFlagOpenDialog == null)
                {
                    this._raceSoundsGreenFlagOpenDialog = new CommandStub();
                    this._raceSoundsGreenFlagOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsGreenFlagOpenDialog_OnExecuting);
                }
                return _raceSoundsGreenFlagOpenDialog;
            }
        }
        /// <summary>
        /// Runs the same steps as the GPS speed disqualify picker but writes
        /// RaceSoundsGreenFlagFilePath. A cancelled dialog keeps the old path, and the working
        /// directory is restored either way.
        /// </summary>
        private void raceSoundsGreenFlagOpenDialog_OnExecuting(object parameter)
        {
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.FileName = string.Empty;   // Default file name
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { RaceSoundsGreenFlagFilePath = openFileDialog.FileName; }

            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// Cached command for previewing the green flag slot.
        /// </summary>
        public ICommand RaceSoundsGreenFlagPreviewSound
        {
            get
            {
                if (_raceSoundsGreenFlagPreviewSound == null)
                {
                    this._raceSoundsGreenFlagPreviewSound = new CommandStub();
                    this._raceSoundsGreenFlagPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsGreenFlagPreviewSound_OnExecuting);
                }
                return _raceSoundsGreenFlagPreviewSound;
            }
        }
        /// <summary>
        /// Plays the green flag slot through the shared worker. What is heard depends on what the
        /// worker holds for that slot.
        /// </summary>
        private void raceSoundsGreenFlagPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsGreenFlag);
        }

        /// <summary>
        /// Cached command for the yellow flag file picker.
        /// </summary>
        public ICommand RaceSoundsYellowFlagOpenDialog
        {
            get
            {
                if (_raceSoundsYellowFlagOpenDialog == null)
                {
                    this._raceSoundsYellowFlagOpenDialog = new CommandStub();
                    this._raceSoundsYellowFlagOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsYellowFlagOpenDialog_OnExecuting);
                }
                return _raceSoundsYellowFlagOpenDialog;
            }
        }
        /// <summary>
        /// Same picker steps, writing RaceSoundsYellowFlagFilePath only when the dialog returns
        /// true.
        /// </summary>
        private void raceSoundsYellowFlagOpenDialog_OnExecuting(object parameter)
        {
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.FileName = string.Empty;   // Default file name
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { RaceSoundsYellowFlagFilePath = openFileDialog.FileName; }

            // The working directory is put back for the same reason as in the other pickers: the
            // next dialog's start folder is built from it.
            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// Cached command for previewing the yellow flag slot.
        /// </summary>
        public ICommand RaceSoundsYellowFlagPreviewSound
        {
            get
            {
                if (_raceSoundsYellowFlagPreviewSound == null)
                {
                    this._raceSoundsYellowFlagPreviewSound = new CommandStub();
                    this._raceSoundsYellowFlagPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsYellowFlagPreviewSound_OnExecuting);
                }
                return _raceSoundsYellowFlagPreviewSound;
            }
        }
        /// <summary>
        /// Passes the yellow flag selection to the sound player worker.
        /// </summary>
        private void raceSoundsYellowFlagPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsYellowFlag);
        }

        /// <summary>
        /// Cached command for the red flag file picker.
        /// </summary>
        public ICommand RaceSoundsRedFlagOpenDialog
        {
            get
            {
                if (_raceSoundsRedFlagOpenDialog == null)
                {
                    this._raceSoundsRedFlagOpenDialog = new CommandStub();
                    this._raceSoundsRedFlagOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsRedFlagOpenDialog_OnExecuting);
                }
                return _raceSoundsRedFlagOpenDialog;
            }
        }
        /// <summary>
        /// Same picker steps, writing RaceSoundsRedFlagFilePath. A null or false dialog result
        /// leaves it unchanged.
        /// </summary>
        private void raceSoundsRedFlagOpenDialog_OnExecuting(object parameter)
        {
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.FileName = string.Empty;   // Default file name
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { RaceSoundsRedFlagFilePath = openFileDialog.FileName; }

            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// Cached command for previewing the red flag slot.
        /// </summary>
        public ICommand RaceSoundsRedFlagPreviewSound
        {
            get
            {
                if (_raceSoundsRedFlagPreviewSound == null)
                {
                    this._raceSoundsRedFlagPreviewSound = new CommandStub();
                    this._raceSoundsRedFlagPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsRedFlagPreviewSound_OnExecuting);
                }
                return _raceSoundsRedFlagPreviewSound;
            }
        }
        /// <summary>
        /// Passes the red flag selection to the sound player worker.
        /// </summary>
        private void raceSoundsRedFlagPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsRedFlag);
        }

        /// <summary>
        /// Cached command for the end-of-race file picker.
        /// </summary>
        public ICommand RaceSoundsEndOfTheRaceOpenDialog
        {
            get
            {
                if (_raceSoundsEndOfTheRaceOpenDialog == null)
                {
                    this._raceSoundsEndOfTheRaceOpenDialog = new CommandStub();
                    this._raceSoundsEndOfTheRaceOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsEndOfTheRaceOpenDialog_OnExecuting);
                }
                return _raceSoundsEndOfTheRaceOpenDialog;
            }
        }
        /// <summary>
        /// Same picker steps, writing RaceSoundsEndOfTheRaceFilePath.
        /// </summary>
        private void raceSoundsEndOfTheRaceOpenDialog_OnExecuting(object parameter)
        {
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.FileName = string.Empty;   // Default file name
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { RaceSoundsEndOfTheRaceFilePath = openFileDialog.FileName; }

            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// Cached command for previewing the end-of-race slot.
        /// </summary>
        public ICommand RaceSoundsEndOfTheRacePreviewSound
        {
            get
            {
                if (_raceSoundsEndOfTheRacePreviewSound == null)
                {
                    this._raceSoundsEndOfTheRacePreviewSound = new CommandStub();
                    this._raceSoundsEndOfTheRacePreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsEndOfTheRacePreviewSound_OnExecuting);
                }
                return _raceSoundsEndOfTheRacePreviewSound;
            }
        }
        /// <summary>
        /// Passes the end-of-race selection to the sound player worker.
        /// </summary>
        private void raceSoundsEndOfTheRacePreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsEndOfTheRace);
        }

        /// <summary>
        /// Cached command for the first custom sound picker. The three custom slots are wired
        /// identically, each to its own property and selection.
        /// </summary>
        public ICommand CustomSounds1OpenDialog
        {
            get
            {
                if (_customSounds1OpenDialog == null)
                {
                    this._customSounds1OpenDialog = new CommandStub();
                    this._customSounds1OpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(customSounds1OpenDialog_OnExecuting);
                }
                return _customSounds1OpenDialog;
            }
        }
        /// <summary>
        /// Same picker steps, writing CustomSounds1FilePath only on a confirmed choice.
        /// </summary>
        private void customSounds1OpenDialog_OnExecuting(object parameter)
        {
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.FileName = string.Empty;   // Default file name
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { CustomSounds1FilePath = openFileDialog.FileName; }

            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// Cached command for previewing custom slot 1.
        /// </summary>
        public ICommand CustomSounds1PreviewSound
        {
            get
            {
                if (_customSounds1PreviewSound == null)
                {
                    this._customSounds1PreviewSound = new CommandStub();
                    this._customSounds1PreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(customSounds1PreviewSound_OnExecuting);
                }
                return _customSounds1PreviewSound;
            }
        }
        /// <summary>
        /// Plays the CustomSounds1 selection.
        /// </summary>
        private void customSounds1PreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.CustomSounds1);
        }

        /// <summary>
        /// Cached command for the second custom sound picker.
        /// </summary>
        public ICommand CustomSounds2OpenDialog
        {
            get
            {
                if (_customSounds2OpenDialog == null)
                {
                    this._customSounds2OpenDialog = new CommandStub();
                    this._customSounds2OpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(customSounds2OpenDialog_OnExecuting);
                }
                return _customSounds2OpenDialog;
            }
        }
        /// <summary>
        /// Same picker steps, writing CustomSounds2FilePath.
        /// </summary>
        private void customSounds2OpenDialog_OnExecuting(object parameter)
        {
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.FileName = string.Empty;   // Default file name
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { CustomSounds2FilePath = openFileDialog.FileName; }

            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// Cached command for previewing custom slot 2.
        /// </summary>
        public ICommand CustomSounds2PreviewSound
        {
            get
            {
                if (_customSounds2PreviewSound == null)
                {
                    this._customSounds2PreviewSound = new CommandStub();
                    this._customSounds2PreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(customSounds2PreviewSound_OnExecuting);
                }
                return _customSounds2PreviewSound;
            }
        }
        /// <summary>
        /// Plays the CustomSounds2 selection.
        /// </summary>
        private void customSounds2PreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.CustomSounds2);
        }

        /// <summary>
        /// Cached command for the third custom sound picker.
        /// </summary>
        public ICommand CustomSounds3OpenDialog
        {
            get
            {
                if (_customSounds3OpenDialog == null)
                {
                    this._customSounds3OpenDialog = new CommandStub();
                    this._customSounds3OpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(customSounds3OpenDialog_OnExecuting);
                }
                return _customSounds3OpenDialog;
            }
        }
        /// <summary>
        /// Same picker steps, writing CustomSounds3FilePath.
        /// </summary>
        private void customSounds3OpenDialog_OnExecuting(object parameter)
        {
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.FileName = string.Empty;   // Default file name
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";       // Default file extension
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // Show open file dialog box
            if (openFileDialog.ShowDialog() == true) { CustomSounds3FilePath = openFileDialog.FileName; }

            Environment.CurrentDirectory = currentDirectory;
        }

        /// <summary>
        /// Cached command for previewing custom slot 3.
        /// </summary>
        public ICommand CustomSounds3PreviewSound
        {
            get
            {
                if (_customSounds3PreviewSound == null)
                {
                    this._customSounds3PreviewSound = new CommandStub();
                    this._customSounds3PreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(customSounds3PreviewSound_OnExecuting);
                }
                return _customSounds3PreviewSound;
            }
        }
        /// <summary>
        /// Plays the CustomSounds3 selection.
        /// </summary>
        private void customSounds3PreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.CustomSounds3);
        }

        /// <summary>
        /// A single command shared by every sound preview rather than one per slot.
        /// </summary>
        public ICommand StopPreviewSound
        {
            get
            {
                if (_stopPreviewSound == null)
                {
                    this._stopPreviewSound = new CommandStub();
                    this._stopPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(stopPreviewSound_OnExecuting);
                }
                return _stopPreviewSound;
            }
        }
        /// <summary>
        /// Calls StopAll on the sound player worker only. This command makes no call to the
        /// announcer worker, so spoken previews queued below are not covered by it.
        /// </summary>
        private void stopPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.StopAll();
        }

        /// <summary>
        /// Cached command for a general speech test that does not depend on any announcement
        /// setting.
        /// </summary>
        public ICommand PreviewAnnouncerCommand
        {
            get
            {
                if (_previewAnnouncerCommand == null)
                {
                    this._previewAnnouncerCommand = new CommandStub();
                    this._previewAnnouncerCommand.OnExecuting += new CommandStub.ExecutingEventHandler(previewAnnouncerCommand_OnExecuting);
                }
                return _previewAnnouncerCommand;
            }
        }
        /// <summary>
        /// Hands one fixed sentence to the announcer worker's queueing method, so it can be used to
        /// check speech output before any announcement option is chosen.
        /// </summary>
        private void previewAnnouncerCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Welcome to TorteRex scoring engine.  This is a speech test.");
        }

        /// <summary>
        /// Cached command for previewing the controlled practice start announcement.
        /// </summary>
        public ICommand PracticeControlledPracticeChangesAnnouncedPreviewSound
        {
            get
            {
                if (_practiceControlledPracticeChangesAnnouncedPreviewSound == null)
                {
                    this._practiceControlledPracticeChangesAnnouncedPreviewSound = new CommandStub();
                    this._practiceControlledPracticeChangesAnnouncedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceControlledPracticeChangesAnnouncedPreviewSound_OnExecuting);
                }
                return _practiceControlledPracticeChangesAnnouncedPreviewSound;
            }
        }
        /// <summary>
        /// Queues fixed text. No setting is read, so the preview sounds the same whatever options
        /// are selected.
        /// </summary>
        private void practiceControlledPracticeChangesAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Controlled practice has started");
        }

        /// <summary>
        /// Cached command for previewing the minutes-remaining announcement.
        /// </summary>
        public ICommand PracticeControlledPracticeMinutesRemainingAnnouncedPreviewSound
        {
            get
            {
                if (_practiceControlledPracticeMinutesRemainingAnnouncedPreviewSound == null)
                {
                    this._practiceControlledPracticeMinutesRemainingAnnouncedPreviewSound = new CommandStub();
                    this._practiceControlledPracticeMinutesRemainingAnnouncedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceControlledPracticeMinutesRemainingAnnouncedPreviewSound_OnExecuting);
                }
                return _practiceControlledPracticeMinutesRemainingAnnouncedPreviewSound;
            }
        }
        /// <summary>
        /// The phrase is fixed at one minute. It does not read any value from this view model, so
        /// the preview does not change with other settings.
        /// </summary>
        private void practiceControlledPracticeMinutesRemainingAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("One minute left");
        }

        /// <summary>
        /// Cached command for previewing the fifteen-second interval announcement.
        /// </summary>
        public ICommand PracticeControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound
        {
            get
            {
                if (_practiceControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound == null)
                {
                    this._practiceControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound = new CommandStub();
                    this._practiceControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound_OnExecuting);
                }
                return _practiceControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound;
            }
        }
        /// <summary>
        /// Queues one fixed sample of the interval announcement.
        /// </summary>
        private void practiceControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Fifteen seconds to the start of the race");
        }

        /// <summary>
        /// Cached command whose preview wording follows the chosen driver check-in type.
        /// </summary>
        public ICommand PracticeDriverCheckInAnnouncedPreviewSound
        {
            get
            {
                if (_practiceDriverCheckInAnnouncedPreviewSound == null)
                {
                    this._practiceDriverCheckInAnnouncedPreviewSound = new CommandStub();
                    this._practiceDriverCheckInAnnouncedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceDriverCheckInAnnouncedPreviewSound_OnExecuting);
                }
                return _practiceDriverCheckInAnnouncedPreviewSound;
            }
        }
        /// <summary>
        /// Chooses the sample text from the current PracticeDriverCheckInType value, so the preview
        /// matches whatever option is selected when the command runs.
        /// </summary>
        private void practiceDriverCheckInAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            switch (PracticeDriverCheckInType)
            {
                // The name-only and name-plus-pilot-number cases speak the same sample text, so
                // these two options sound identical in the preview.
                case PracticeDriverCheckInType.DriversName:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("John Doe");
                    break;
                case PracticeDriverCheckInType.DriversNameAndPilotNumber:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("John Doe");
                    break;
                // The car-number option speaks a short sample number as written.
                case PracticeDriverCheckInType.CarNumber:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("R 1");
                    break;
                case PracticeDriverCheckInType.VehicleNumberAndPilotNumber:
                    // The sample number 1 is appended, after a space, to the text the display
                    // helper returns for these two false flags. The spoken prefix therefore comes
                    // from that helper, not from this class.
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.VehicleTypeDisplay(false, false) + " 1");
                    break;
                // Any enum value without its own case is skipped, and nothing is queued.
                default:
                    break;
            }
        }

        /// <summary>
        /// Cached command whose preview follows the each-lap announcement type.
        /// </summary>
        public ICommand PracticeDriverAnnouncedEachLapPreviewSound
        {
            get
            {
                if (_practiceDriverAnnouncedEachLapPreviewSound == null)
                {
                    this._practiceDriverAnnouncedEachLapPreviewSound = new CommandStub();
                    this._practiceDriverAnnouncedEachLapPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceDriverAnnouncedEachLapPreviewSound_OnExecuting);
                }
                return _practiceDriverAnnouncedEachLapPreviewSound;
            }
        }
        /// <summary>
        /// Same four-way choice as the check-in preview, but it reads
        /// PracticeDriverAnnouncedEachLapType, so the two previews can differ when their settings
        /// differ.
        /// </summary>
        private void practiceDriverAnnouncedEachLapPreviewSound_OnExecuting(object parameter)
        {
            switch (PracticeDriverAnnouncedEachLapType)
            {
                case PracticeDriverAnnouncedEachLapType.DriversName:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("John Doe");
                    break;
                case PracticeDriverAnnouncedEachLapType.DriversNameAndPilotNumber:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("John Doe");
                    break;
                case PracticeDriverAnnouncedEachLapType.CarNumber:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("R 1");
                    break;
                case PracticeDriverAnnouncedEachLapType.VehicleNumberAndPilotNumber:
                    // Uses the same helper call and appended number as the check-in preview.
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.VehicleTypeDisplay(false, false) + " 1");
                    break;
                // Unlisted values queue nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Cached command for previewing a spoken lap time.
        /// </summary>
        public ICommand PracticePracticeTimesAnnouncedPreviewSound
        {
            get
            {
                if (_practicePracticeTimesAnnouncedPreviewSound == null)
                {
                    this._practicePracticeTimesAnnouncedPreviewSound = new CommandStub();
                    this._practicePracticeTimesAnnouncedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practicePracticeTimesAnnouncedPreviewSound_OnExecuting);
                }
                return _practicePracticeTimesAnnouncedPreviewSound;
            }
        }
        /// <summary>
        /// The sample time is written with the decimal as the word "point", so the text is queued
        /// exactly as it should be spoken.
        /// </summary>
        private void practicePracticeTimesAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("14 point 2");
        }

        /// <summary>
        /// Cached command for previewing the tenths-only time form.
        /// </summary>
        public ICommand PracticeOnlyTenthOfSecondAnnouncedPreviewSound
        {
            get
            {
                if (_practiceOnlyTenthOfSecondAnnouncedPreviewSound == null)
                {
                    this._practiceOnlyTenthOfSecondAnnouncedPreviewSound = new CommandStub();
                    this._practiceOnlyTenthOfSecondAnnouncedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceOnlyTenthOfSecondAnnouncedPreviewSound_OnExecuting);
                }
                return _practiceOnlyTenthOfSecondAnnouncedPreviewSound;
            }
        }
        /// <summary>
        /// Speaks only the fractional part of the same sample time used by the full lap-time
        /// preview.
        /// </summary>
        private void practiceOnlyTenthOfSecondAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("point 2");
        }

        /// <summary>
        /// Cached command for previewing the speed trap announcement.
        /// </summary>
        public ICommand PracticeAnnounceSpeedTrapPreviewSound
        {
            get
            {
                if (_practiceAnnounceSpeedTrapPreviewSound == null)
                {
                    this._practiceAnnounceSpeedTrapPreviewSound = new CommandStub();
                    this._practiceAnnounceSpeedTrapPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceAnnounceSpeedTrapPreviewSound_OnExecuting);
                }
                return _practiceAnnounceSpeedTrapPreviewSound;
            }
        }
        /// <summary>
        /// The text is built by the speech helper rather than written here, so the preview follows
        /// whatever wording that helper produces for the given speed.
        /// </summary>
        private void practiceAnnounceSpeedTrapPreviewSound_OnExecuting(object parameter)
        {
            // A fixed sample value. Changing it changes only what the preview says, not any
            // setting.
            int exampleSpeed = 20;
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(TorteRex.ScoringEngine.ViewModel.Helpers.TextToSpeechHelper.GenerateSpeedTrapSpeechText(exampleSpeed));
        }

        /// <summary>
        /// Cached command for previewing the joker lane wording.
        /// </summary>
        public ICommand PracticeJokerLaneAnnouncementTypePreviewSound
        {
            get
            {
                if (_practiceJokerLaneAnnouncementTypePreviewSound == null)
                {
                    this._practiceJokerLaneAnnouncementTypePreviewSound = new CommandStub();
                    this._practiceJokerLaneAnnouncementTypePreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceJokerLaneAnnouncementTypePreviewSound_OnExecuting);
                }
                return _practiceJokerLaneAnnouncementTypePreviewSound;
            }
        }
        /// <summary>
        /// Picks one of four single words from the current joker lane announcement type.
        /// </summary>
        private void practiceJokerLaneAnnouncementTypePreviewSound_OnExecuting(object parameter)
        {
            // Unlike the neighbouring previews, this switch reads the value from
            // ScoringEngineGlobal instead of a property of this view model.
            switch (ScoringEngineGlobal.PracticeJokerLaneAnnouncementType)
            {
                case JokerLaneAnnouncementType.Joker:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Joker");
                    break;
                case JokerLaneAnnouncementType.Bonus:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Bonus");
                    break;
                case JokerLaneAnnouncementType.Ninja:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Ninja");
                    break;
                case JokerLaneAnnouncementType.Shortcut:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Shortcut");
                    break;
                // Values outside the four listed cases queue nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Cached command for previewing the finish announcement.
        /// </summary>
        public ICommand PracticeDriverAnnouncedOnFinishPreviewSound
        {
            get
            {
                if (_practiceDriverAnnouncedOnFinishPreviewSound == null)
                {
                    this._practiceDriverAnnouncedOnFinishPreviewSound = new CommandStub();
                    this._practiceDriverAnnouncedOnFinishPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceDriverAnnouncedOnFinishPreviewSound_OnExecuting);
                }
                return _practiceDriverAnnouncedOnFinishPreviewSound;
            }
        }
        /// <summary>
        /// Chooses between two sample forms by comparing the type ID with 1.
        /// </summary>
        private void practiceDriverAnnouncedOnFinishPreviewSound_OnExecuting(object parameter)
        {
            // Only an ID of exactly 1 gives the name form. Any other value, including 0 or a
            // negative number, falls through to the vehicle-type form.
            if (PracticeDriverAnnouncedOnFinishTypeID == 1)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"John Doe done");
            }
            else
            {
                // The helper's text for the flags true and false is followed by " 1 done". For
                // example, if the helper returned a word W, the queued text would be "W 1 done".
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"{TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.VehicleTypeDisplay(true, false)} 1 done");
            }
        }

        /// <summary>
        /// Cached command for previewing the race information announcement.
        /// </summary>
        public ICommand RaceInformationAnnouncedPreviewSound
        {
            get
            {
                if (_raceInformationAnnouncedPreviewSound == null)
                {
                    this._raceInformationAnnouncedPreviewSound = new CommandStub();
                    this._raceInformationAnnouncedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceInformationAnnouncedPreviewSound_OnExecuting);
                }
                return _raceInformationAnnouncedPreviewSound;
            }
        }
        /// <summary>
        /// Chooses the sample from the current RaceInformationAnnouncementType value.
        /// </summary>
        private void raceInformationAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            switch (RaceInformationAnnouncementType)
            {
                // The fuller option adds a sample division and heat count after the race number.
                case RaceInformationAnnouncementType.RaceNumberAndDivisionName:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Up next, race number 1, buggy, heat 1 of 2");
                    break;
                // The shorter option stops after the race number.
                case RaceInformationAnnouncementType.RaceNumberOnly:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Up next, race number 1");
                    break;
                // Any other value queues nothing, so the button gives no sound.
                default:
                    break;
            }
        }

        /// <summary>
        /// Cached and subscribed like every other command here. The subscribed handler decides what
        /// the race order preview says.
        /// </summary>
        public ICommand RaceInformationRaceOrderAnnouncedPreviewSound
        {
            get
            {
                if (_raceInformationRaceOrderAnnouncedPreviewSound == null)
                {
                    this._raceInformationRaceOrderAnnouncedPreviewSound = new CommandStub();
                    this._raceInformationRaceOrderAnnouncedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceInformationRaceOrderAnnouncedPreviewSound_OnExecuting);
                }
                return _raceInformationRaceOrderAnnouncedPreviewSound;
            }
        }
    }
}
