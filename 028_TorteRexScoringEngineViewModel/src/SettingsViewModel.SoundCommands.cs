/*
 * Gives the settings screen a pair of commands for each configurable sound event, one for the
 * practice sounds and one for the race sounds. One command lets the user pick an audio file and
 * stores its path in the matching FilePath property. The other asks the shared
 * ScoringEngineGlobal.SoundPlayerWorker to play that event's sound selection. Each command is a
 * CommandStub created on the first read of its property and cached in a backing field, with its
 * private handler attached through OnExecuting. The file pickers read and then restore the
 * process-wide current directory, because every picker builds its starting folder from it.
 */
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.SharedResources;

using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;


namespace TorteRex.ScoringEngine.ViewModel;

public partial class SettingsViewModel : ViewModelBase, IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo 
{

    /// <summary>
    /// Opens the file picker for the practice invalid-lap sound. The command object comes from the
    /// lazy-creation pattern that every property in this file repeats.
    /// </summary>
    public ICommand PracticeSoundsInvalidLapOpenDialog
    {
        get
        {
            // The backing field is null until the first read, so the first binding creates the
            // command and every later read returns that same cached instance.
            if (_practiceSoundsInvalidLapOpenDialog == null)
            {
                _practiceSoundsInvalidLapOpenDialog = new CommandStub();
                // The handler is attached only inside the null branch, so it is subscribed once,
                // however many times the view reads the property.
                _practiceSoundsInvalidLapOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(practiceSoundsInvalidLapOpenDialog_OnExecuting);
            }

            // Callers always get a non-null command: either the one just built or the one cached
            // earlier.
            return _practiceSoundsInvalidLapOpenDialog;
        }
    }
    /// <summary>
    /// The parameter is ignored; which setting receives the chosen file is fixed by the handler
    /// itself. The body is the template that each OpenDialog handler below repeats, differing only
    /// in the property it writes.
    /// </summary>
    private void practiceSoundsInvalidLapOpenDialog_OnExecuting(Object parameter)
    {
        // The Win32 open dialog can change the process current directory while the user browses,
        // so the value is saved here and restored after the dialog closes.
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        // Clearing FileName means the dialog opens with an empty name box instead of the currently
        // configured path.
        openFileDialog.FileName = string.Empty;
        // The picker starts in a Sounds folder under the current directory; with a working
        // directory of "X", it opens at "X\Sounds". This is why the directory must be restored
        // afterward: otherwise the next picker would start under wherever the user last browsed.
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        // If the user types a name with no extension, the dialog adds ".wav".
        openFileDialog.DefaultExt = ".wav";
        // A single filter entry: the text before the bar is the label shown, and the
        // semicolon-separated patterns after it choose which files are listed.
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        // ShowDialog returns a nullable bool, so comparing with true treats both false (cancel or
        // close) and null as "no selection", and the setting is left unchanged.
        if (openFileDialog.ShowDialog() == true)
        {
            // The full path of the chosen file is stored, not a path relative to the Sounds
            // folder.
            PracticeSoundsInvalidLapFilePath = openFileDialog.FileName;
        }
        // This runs whether the user confirmed or cancelled, so the working directory is always
        // back to what it was before the picker opened.
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// The preview command for the practice invalid-lap sound is lazily built and cached the same
    /// way as the picker command above.
    /// </summary>
    public ICommand PracticeSoundsInvalidLapPreviewSound
    {
        get
        {
            if (_practiceSoundsInvalidLapPreviewSound == null)
            {
                _practiceSoundsInvalidLapPreviewSound = new CommandStub();
                _practiceSoundsInvalidLapPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceSoundsInvalidLapPreviewSound_OnExecuting);
            }

            return _practiceSoundsInvalidLapPreviewSound;
        }
    }
    /// <summary>
    /// The parameter is ignored. Playback is handed to the shared worker with the enum member for
    /// this event, and the worker decides what is played for that selection.
    /// </summary>
    private void practiceSoundsInvalidLapPreviewSound_OnExecuting(Object parameter)
    {
        // The handler returns once PlaySound returns; nothing here waits for the sound to finish
        // or checks whether a file has been chosen.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.PracticeSoundsInvalidLap);
    }
    /// <summary>
    /// Picker command for the practice joker-lane-crossed sound, created on first read and cached
    /// in its field.
    /// </summary>
    public ICommand PracticeSoundsJokerLaneCrossedOpenDialog
    {
        get
        {
            if (_practiceSoundsJokerLaneCrossedOpenDialog == null)
            {
                _practiceSoundsJokerLaneCrossedOpenDialog = new CommandStub();
                _practiceSoundsJokerLaneCrossedOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(practiceSoundsJokerLaneCrossedOpenDialog_OnExecuting);
            }

            return _practiceSoundsJokerLaneCrossedOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the practice invalid-lap picker: save the directory, show the filtered dialog
    /// starting in Sounds, store the path only on confirmation, then restore the directory.
    /// </summary>
    private void practiceSoundsJokerLaneCrossedOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            // Only a confirmed selection overwrites PracticeSoundsJokerLaneCrossedFilePath; a
            // cancelled dialog keeps the earlier value.
            PracticeSoundsJokerLaneCrossedFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the practice joker-lane-crossed sound.
    /// </summary>
    public ICommand PracticeSoundsJokerLaneCrossedPreviewSound
    {
        get
        {
            if (_practiceSoundsJokerLaneCrossedPreviewSound == null)
            {
                _practiceSoundsJokerLaneCrossedPreviewSound = new CommandStub();
                _practiceSoundsJokerLaneCrossedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceSoundsJokerLaneCrossedPreviewSound_OnExecuting);
            }

            return _practiceSoundsJokerLaneCrossedPreviewSound;
        }
    }
    private void practiceSoundsJokerLaneCrossedPreviewSound_OnExecuting(Object parameter)
    {
        // The enum member passed here selects the practice joker-lane event, not the race one of
        // the same name further down.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.PracticeSoundsJokerLaneCrossed);
    }
    /// <summary>
    /// Picker command for the practice GPS speed-disqualify sound.
    /// </summary>
    public ICommand PracticeSoundsGPSSpeedDisqualifyOpenDialog
    {
        get
        {
            if (_practiceSoundsGPSSpeedDisqualifyOpenDialog == null)
            {
                _practiceSoundsGPSSpeedDisqualifyOpenDialog = new CommandStub();
                _practiceSoundsGPSSpeedDisqualifyOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(practiceSoundsGPSSpeedDisqualifyOpenDialog_OnExecuting);
            }

            return _practiceSoundsGPSSpeedDisqualifyOpenDialog;
        }
    }
    /// <summary>
    /// Repeats the picker template. Any change to the filter or starting folder has to be made in
    /// each copy to keep all the pickers consistent.
    /// </summary>
    private void practiceSoundsGPSSpeedDisqualifyOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            // The chosen file goes into PracticeSoundsGPSSpeedDisqualifyFilePath.
            PracticeSoundsGPSSpeedDisqualifyFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the practice GPS speed-disqualify sound.
    /// </summary>
    public ICommand PracticeSoundsGPSSpeedDisqualifyPreviewSound
    {
        get
        {
            if (_practiceSoundsGPSSpeedDisqualifyPreviewSound == null)
            {
                _practiceSoundsGPSSpeedDisqualifyPreviewSound = new CommandStub();
                _practiceSoundsGPSSpeedDisqualifyPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(practiceSoundsGPSSpeedDisqualifyPreviewSound_OnExecuting);
            }

            return _practiceSoundsGPSSpeedDisqualifyPreviewSound;
        }
    }
    private void practiceSoundsGPSSpeedDisqualifyPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the practice GPS speed-disqualify selection through the shared worker.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.PracticeSoundsGPSSpeedDisqualify);
    }
    /// <summary>
    /// From here on the commands cover the race sounds, starting with the start countdown. The lazy
    /// creation and handler attachment follow the same pattern as the practice commands.
    /// </summary>
    public ICommand RaceSoundsCountdownToStartOpenDialog
    {
        get
        {
            if (_raceSoundsCountdownToStartOpenDialog == null)
            {
                _raceSoundsCountdownToStartOpenDialog = new CommandStub();
                _raceSoundsCountdownToStartOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsCountdownToStartOpenDialog_OnExecuting);
            }

            return _raceSoundsCountdownToStartOpenDialog;
        }
    }
    /// <summary>
    /// Same picker steps as above; the confirmed file path goes to
    /// RaceSoundsCountdownToStartFilePath.
    /// </summary>
    private void raceSoundsCountdownToStartOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsCountdownToStartFilePath = openFileDialog.FileName;
        }
        // Restoring the directory here also keeps later pickers, whichever setting they serve,
        // starting in the same Sounds folder.
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the race start countdown.
    /// </summary>
    public ICommand RaceSoundsCountdownToStartPreviewSound
    {
        get
        {
            if (_raceSoundsCountdownToStartPreviewSound == null)
            {
                _raceSoundsCountdownToStartPreviewSound = new CommandStub();
                _raceSoundsCountdownToStartPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsCountdownToStartPreviewSound_OnExecuting);
            }

            return _raceSoundsCountdownToStartPreviewSound;
        }
    }
    private void raceSoundsCountdownToStartPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the race countdown selection.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsCountdownToStart);
    }
    /// <summary>
    /// Picker command for the start-of-race sound. The command name says StartOfRace, but the
    /// property and enum member it uses say StartOfTheRace, so search for both forms when renaming.
    /// </summary>
    public ICommand RaceSoundsStartOfRaceOpenDialog
    {
        get
        {
            if (_raceSoundsStartOfRaceOpenDialog == null)
            {
                _raceSoundsStartOfRaceOpenDialog = new CommandStub();
                _raceSoundsStartOfRaceOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsStartOfRaceOpenDialog_OnExecuting);
            }

            return _raceSoundsStartOfRaceOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsStartOfTheRaceFilePath.
    /// </summary>
    private void raceSoundsStartOfRaceOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            // The property written here is RaceSoundsStartOfTheRaceFilePath, not a StartOfRace
            // name matching the command.
            RaceSoundsStartOfTheRaceFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the start-of-race sound.
    /// </summary>
    public ICommand RaceSoundsStartOfRacePreviewSound
    {
        get
        {
            if (_raceSoundsStartOfRacePreviewSound == null)
            {
                _raceSoundsStartOfRacePreviewSound = new CommandStub();
                _raceSoundsStartOfRacePreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsStartOfRacePreviewSound_OnExecuting);
            }

            return _raceSoundsStartOfRacePreviewSound;
        }
    }
    private void raceSoundsStartOfRacePreviewSound_OnExecuting(Object parameter)
    {
        // The enum member is RaceSoundsStartOfTheRace, matching the property name rather than the
        // command name.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsStartOfTheRace);
    }
    /// <summary>
    /// Picker command for the race lap-crossed sound.
    /// </summary>
    public ICommand RaceSoundsLapCrossedOpenDialog
    {
        get
        {
            if (_raceSoundsLapCrossedOpenDialog == null)
            {
                _raceSoundsLapCrossedOpenDialog = new CommandStub();
                _raceSoundsLapCrossedOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsLapCrossedOpenDialog_OnExecuting);
            }

            return _raceSoundsLapCrossedOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers; a confirmed file goes to RaceSoundsLapCrossedFilePath.
    /// </summary>
    private void raceSoundsLapCrossedOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsLapCrossedFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the race lap-crossed sound.
    /// </summary>
    public ICommand RaceSoundsLapCrossedPreviewSound
    {
        get
        {
            if (_raceSoundsLapCrossedPreviewSound == null)
            {
                _raceSoundsLapCrossedPreviewSound = new CommandStub();
                _raceSoundsLapCrossedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsLapCrossedPreviewSound_OnExecuting);
            }

            return _raceSoundsLapCrossedPreviewSound;
        }
    }
    private void raceSoundsLapCrossedPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the plain lap-crossed selection, which is separate from the two leader
        // variants that follow.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsLapCrossed);
    }
    /// <summary>
    /// Picker command for the lap-crossed-as-leader sound, which has its own file setting apart
    /// from the plain lap-crossed sound.
    /// </summary>
    public ICommand RaceSoundsLapCrossedAsLeaderOpenDialog
    {
        get
        {
            if (_raceSoundsLapCrossedAsLeaderOpenDialog == null)
            {
                _raceSoundsLapCrossedAsLeaderOpenDialog = new CommandStub();
                _raceSoundsLapCrossedAsLeaderOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsLapCrossedAsLeaderOpenDialog_OnExecuting);
            }

            return _raceSoundsLapCrossedAsLeaderOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsLapCrossedAsLeaderFilePath on
    /// confirmation.
    /// </summary>
    private void raceSoundsLapCrossedAsLeaderOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsLapCrossedAsLeaderFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the lap-crossed-as-leader sound.
    /// </summary>
    public ICommand RaceSoundsLapCrossedAsLeaderPreviewSound
    {
        get
        {
            if (_raceSoundsLapCrossedAsLeaderPreviewSound == null)
            {
                _raceSoundsLapCrossedAsLeaderPreviewSound = new CommandStub();
                _raceSoundsLapCrossedAsLeaderPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsLapCrossedAsLeaderPreviewSound_OnExecuting);
            }

            return _raceSoundsLapCrossedAsLeaderPreviewSound;
        }
    }
    private void raceSoundsLapCrossedAsLeaderPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the leader selection only, not the plain lap sound.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsLapCrossedAsLeader);
    }
    /// <summary>
    /// Picker command for the lap-crossed-as-leader-with-TQ sound, a third lap variant with its own
    /// file setting.
    /// </summary>
    public ICommand RaceSoundsLapCrossedAsLeaderWithTQOpenDialog
    {
        get
        {
            if (_raceSoundsLapCrossedAsLeaderWithTQOpenDialog == null)
            {
                _raceSoundsLapCrossedAsLeaderWithTQOpenDialog = new CommandStub();
                _raceSoundsLapCrossedAsLeaderWithTQOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsLapCrossedAsLeaderWithTQOpenDialog_OnExecuting);
            }

            return _raceSoundsLapCrossedAsLeaderWithTQOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsLapCrossedAsLeaderWithTQFilePath.
    /// </summary>
    private void raceSoundsLapCrossedAsLeaderWithTQOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsLapCrossedAsLeaderWithTQFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the lap-crossed-as-leader-with-TQ sound.
    /// </summary>
    public ICommand RaceSoundsLapCrossedAsLeaderWithTQPreviewSound
    {
        get
        {
            if (_raceSoundsLapCrossedAsLeaderWithTQPreviewSound == null)
            {
                _raceSoundsLapCrossedAsLeaderWithTQPreviewSound = new CommandStub();
                _raceSoundsLapCrossedAsLeaderWithTQPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsLapCrossedAsLeaderWithTQPreviewSound_OnExecuting);
            }

            return _raceSoundsLapCrossedAsLeaderWithTQPreviewSound;
        }
    }
    private void raceSoundsLapCrossedAsLeaderWithTQPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the WithTQ selection.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsLapCrossedAsLeaderWithTQ);
    }
    /// <summary>
    /// Picker command for the decoder-number-crossed sound.
    /// </summary>
    public ICommand RaceSoundsDecoderNumberCrossedOpenDialog
    {
        get
        {
            if (_raceSoundsDecoderNumberCrossedOpenDialog == null)
            {
                _raceSoundsDecoderNumberCrossedOpenDialog = new CommandStub();
                _raceSoundsDecoderNumberCrossedOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsDecoderNumberCrossedOpenDialog_OnExecuting);
            }

            return _raceSoundsDecoderNumberCrossedOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsDecoderNumberCrossedFilePath.
    /// </summary>
    private void raceSoundsDecoderNumberCrossedOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsDecoderNumberCrossedFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the decoder-number-crossed sound.
    /// </summary>
    public ICommand RaceSoundsDecoderNumberCrossedPreviewSound
    {
        get
        {
            if (_raceSoundsDecoderNumberCrossedPreviewSound == null)
            {
                _raceSoundsDecoderNumberCrossedPreviewSound = new CommandStub();
                _raceSoundsDecoderNumberCrossedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsDecoderNumberCrossedPreviewSound_OnExecuting);
            }

            return _raceSoundsDecoderNumberCrossedPreviewSound;
        }
    }
    private void raceSoundsDecoderNumberCrossedPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the decoder-number-crossed selection.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsDecoderNumberCrossed);
    }
    /// <summary>
    /// Picker command for the photocell-detected sound.
    /// </summary>
    public ICommand RaceSoundsPhotocellDetectedOpenDialog
    {
        get
        {
            if (_raceSoundsPhotocellDetectedOpenDialog == null)
            {
                _raceSoundsPhotocellDetectedOpenDialog = new CommandStub();
                _raceSoundsPhotocellDetectedOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsPhotocellDetectedOpenDialog_OnExecuting);
            }

            return _raceSoundsPhotocellDetectedOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsPhotocellDetectedFilePath when the
    /// dialog is confirmed.
    /// </summary>
    private void raceSoundsPhotocellDetectedOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsPhotocellDetectedFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the photocell-detected sound.
    /// </summary>
    public ICommand RaceSoundsPhotocellDetectedPreviewSound
    {
        get
        {
            if (_raceSoundsPhotocellDetectedPreviewSound == null)
            {
                _raceSoundsPhotocellDetectedPreviewSound = new CommandStub();
                _raceSoundsPhotocellDetectedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsPhotocellDetectedPreviewSound_OnExecuting);
            }

            return _raceSoundsPhotocellDetectedPreviewSound;
        }
    }
    private void raceSoundsPhotocellDetectedPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the photocell selection.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsPhotocellDetected);
    }
    /// <summary>
    /// Picker command for the unknown-transponder sound.
    /// </summary>
    public ICommand RaceSoundsUnknownTransponderOpenDialog
    {
        get
        {
            if (_raceSoundsUnknownTransponderOpenDialog == null)
            {
                _raceSoundsUnknownTransponderOpenDialog = new CommandStub();
                _raceSoundsUnknownTransponderOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsUnknownTransponderOpenDialog_OnExecuting);
            }

            return _raceSoundsUnknownTransponderOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsUnknownTransponderFilePath.
    /// </summary>
    private void raceSoundsUnknownTransponderOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsUnknownTransponderFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the unknown-transponder sound.
    /// </summary>
    public ICommand RaceSoundsUnknownTransponderPreviewSound
    {
        get
        {
            if (_raceSoundsUnknownTransponderPreviewSound == null)
            {
                _raceSoundsUnknownTransponderPreviewSound = new CommandStub();
                _raceSoundsUnknownTransponderPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsUnknownTransponderPreviewSound_OnExecuting);
            }

            return _raceSoundsUnknownTransponderPreviewSound;
        }
    }
    private void raceSoundsUnknownTransponderPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the unknown-transponder selection.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsUnknownTransponder);
    }
    /// <summary>
    /// Picker command for the race invalid-lap sound. It is a separate setting from the practice
    /// invalid-lap sound at the top of the file.
    /// </summary>
    public ICommand RaceSoundsInvalidLapOpenDialog
    {
        get
        {
            if (_raceSoundsInvalidLapOpenDialog == null)
            {
                _raceSoundsInvalidLapOpenDialog = new CommandStub();
                _raceSoundsInvalidLapOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsInvalidLapOpenDialog_OnExecuting);
            }

            return _raceSoundsInvalidLapOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsInvalidLapFilePath; the practice path
    /// is left untouched.
    /// </summary>
    private void raceSoundsInvalidLapOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsInvalidLapFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the race invalid-lap sound.
    /// </summary>
    public ICommand RaceSoundsInvalidLapPreviewSound
    {
        get
        {
            if (_raceSoundsInvalidLapPreviewSound == null)
            {
                _raceSoundsInvalidLapPreviewSound = new CommandStub();
                _raceSoundsInvalidLapPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsInvalidLapPreviewSound_OnExecuting);
            }

            return _raceSoundsInvalidLapPreviewSound;
        }
    }
    private void raceSoundsInvalidLapPreviewSound_OnExecuting(Object parameter)
    {
        // This uses the race member of the enum, so it can play a different file from the practice
        // invalid-lap preview.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsInvalidLap);
    }
    /// <summary>
    /// Picker command for the race joker-lane-crossed sound, separate from the practice joker-lane
    /// setting.
    /// </summary>
    public ICommand RaceSoundsJokerLaneCrossedOpenDialog
    {
        get
        {
            if (_raceSoundsJokerLaneCrossedOpenDialog == null)
            {
                _raceSoundsJokerLaneCrossedOpenDialog = new CommandStub();
                _raceSoundsJokerLaneCrossedOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsJokerLaneCrossedOpenDialog_OnExecuting);
            }

            return _raceSoundsJokerLaneCrossedOpenDialog;
        }
    }
    /// <summary>
    /// Same steps as the other pickers, writing to RaceSoundsJokerLaneCrossedFilePath.
    /// </summary>
    private void raceSoundsJokerLaneCrossedOpenDialog_OnExecuting(Object parameter)
    {
        var previousDirectory = System.Environment.CurrentDirectory;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.FileName = string.Empty;
        openFileDialog.InitialDirectory = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Sounds");
        openFileDialog.DefaultExt = ".wav";
        openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";
        if (openFileDialog.ShowDialog() == true)
        {
            RaceSoundsJokerLaneCrossedFilePath = openFileDialog.FileName;
        }
        System.Environment.CurrentDirectory = previousDirectory;
    }

    /// <summary>
    /// Preview command for the race joker-lane-crossed sound.
    /// </summary>
    public ICommand RaceSoundsJokerLaneCrossedPreviewSound
    {
        get
        {
            if (_raceSoundsJokerLaneCrossedPreviewSound == null)
            {
                _raceSoundsJokerLaneCrossedPreviewSound = new CommandStub();
                _raceSoundsJokerLaneCrossedPreviewSound.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsJokerLaneCrossedPreviewSound_OnExecuting);
            }

            return _raceSoundsJokerLaneCrossedPreviewSound;
        }
    }
    private void raceSoundsJokerLaneCrossedPreviewSound_OnExecuting(Object parameter)
    {
        // This plays the race joker-lane selection.
        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsJokerLaneCrossed);
    }
    /// <summary>
    /// Picker command for the race GPS speed-disqualify sound, lazily created and cached like the
    /// others. On first read it attaches raceSoundsGPSSpeedDisqualifyOpenDialog_OnExecuting.
    /// </summary>
    public ICommand RaceSoundsGPSSpeedDisqualifyOpenDialog
    {
        get
        {
            // Null only before the first read; after that the same cached instance is returned.
            if (_raceSoundsGPSSpeedDisqualifyOpenDialog == null)
            {
                _raceSoundsGPSSpeedDisqualifyOpenDialog = new CommandStub();
                // The handler named here must exist with the ExecutingEventHandler signature,
                // taking one object parameter, for this subscription to compile.
                _raceSoundsGPSSpeedDisqualifyOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(raceSoundsGPSSpeedDisqualifyOpenDialog_OnExecuting);
            }

            return _raceSoundsGPSSpeedDisqualifyOpenDialog;
        }
    }
}
