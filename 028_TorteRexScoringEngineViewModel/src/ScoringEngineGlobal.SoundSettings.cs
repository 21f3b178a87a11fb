/*
 * Exposes each configurable sound as a pair of static properties, an on/off flag and a file path,
 * both read from and written to one shared _soundSetting object. Every setter first checks whether
 * the value really differs, then stores it, saves the whole settings object through
 * DataManager.UpdateSoundSetting, and finally calls SoundPlayerWorker.LoadSound with the
 * SoundPlayerSelection that matches the pair. The flag and the path of a pair pass the same
 * selection, so the player for that sound is rebuilt whichever half changes.
 * RaceSoundsDecoderNumber is saved but reloads no sound, and the culture property raises
 * OnCultureChange instead of saving.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using System.Globalization;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        /// <summary>
        /// File path for the controlled-practice start sound, kept in _soundSetting. Writing it
        /// saves the whole settings object and reloads the PracticeSoundsControlledPracticeStart
        /// player, so the path a caller reads back is always the one last handed to the player.
        /// </summary>
        public static string PracticeSoundsControlledPracticeStartFilePath { 
            // The getter reads straight from the shared settings object with no caching, so a
            // change made directly on _soundSetting elsewhere shows up here at once.
            get 
            { 
                return _soundSetting.PracticeSoundsControlledPracticeStartFilePath; 
            } 
            // The steps run in a fixed order: compare, assign, save, reload. The same order
            // repeats in every setter below.
            set 
            { 
                // String != compares values and is case-sensitive. Setting "start.wav" twice saves
                // and reloads only once, while changing to "Start.wav" counts as a change. Null
                // and an empty string also count as different values.
                if (_soundSetting.PracticeSoundsControlledPracticeStartFilePath != value) 
                { 
                    _soundSetting.PracticeSoundsControlledPracticeStartFilePath = value; 
                    // The whole _soundSetting object is handed over, not just this field, so every
                    // pending value in it is saved together. The second argument is always passed
                    // as null in this file.
                    DataManager.UpdateSoundSetting(_soundSetting, null); 
                    // The reload comes after the assignment because LoadSound receives the same
                    // settings object and can only see the new path once it has been written
                    // there.
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsControlledPracticeStart); 
                } 
            } 
        }
        /// <summary>
        /// On/off flag for the controlled-practice finish sound. Like every flag here, it shares
        /// its SoundPlayerSelection with the matching FilePath property below, so toggling it also
        /// rebuilds that player. Assigning the value it already holds does nothing: no save and no
        /// reload.
        /// </summary>
        public static bool PracticeSoundsControlledPracticeFinish { get { return _soundSetting.PracticeSoundsControlledPracticeFinish; } set { if (_soundSetting.PracticeSoundsControlledPracticeFinish != value) { _soundSetting.PracticeSoundsControlledPracticeFinish = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsControlledPracticeFinish); } } }
        /// <summary>
        /// Path for the controlled-practice finish sound. It reloads
        /// PracticeSoundsControlledPracticeFinish, the same selection its flag uses, so the two
        /// stay in step.
        /// </summary>
        public static string PracticeSoundsControlledPracticeFinishFilePath { 
            get 
            { 
                return _soundSetting.PracticeSoundsControlledPracticeFinishFilePath; 
            } 
            set 
            { 
                if (_soundSetting.PracticeSoundsControlledPracticeFinishFilePath != value) 
                { 
                    _soundSetting.PracticeSoundsControlledPracticeFinishFilePath = value; 
                    DataManager.UpdateSoundSetting(_soundSetting, null); 
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsControlledPracticeFinish); 
                } 
            } 
        }
        /// <summary>
        /// Practice lap-crossing flag. Setting false while it is already false skips the save and
        /// reload entirely. Setting it true from false persists the settings and reloads the
        /// PracticeSoundsLapCrossed player.
        /// </summary>
        public static bool PracticeSoundsLapCrossed { get { return _soundSetting.PracticeSoundsLapCrossed; } set { if (_soundSetting.PracticeSoundsLapCrossed != value) { _soundSetting.PracticeSoundsLapCrossed = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsLapCrossed); } } }
        /// <summary>
        /// Path for the practice lap-crossing sound, paired with PracticeSoundsLapCrossed through
        /// the same selection value.
        /// </summary>
        public static string PracticeSoundsLapCrossedFilePath
        {
            get
            {
                return _soundSetting.PracticeSoundsLapCrossedFilePath;
            }
            set
            {
                if (_soundSetting.PracticeSoundsLapCrossedFilePath != value)
                {
                    _soundSetting.PracticeSoundsLapCrossedFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsLapCrossed);
                }
            }
        }
        /// <summary>
        /// Practice invalid-lap flag. It follows the same compare, assign, save and reload sequence
        /// as the other flags.
        /// </summary>
        public static bool PracticeSoundsInvalidLap { get { return _soundSetting.PracticeSoundsInvalidLap; } set { if (_soundSetting.PracticeSoundsInvalidLap != value) { _soundSetting.PracticeSoundsInvalidLap = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsInvalidLap); } } }
        /// <summary>
        /// Path for the practice invalid-lap sound. It reloads PracticeSoundsInvalidLap after
        /// saving.
        /// </summary>
        public static string PracticeSoundsInvalidLapFilePath
        {
            get
            {
                return _soundSetting.PracticeSoundsInvalidLapFilePath;
            }
            set
            {
                if (_soundSetting.PracticeSoundsInvalidLapFilePath != value)
                {
                    _soundSetting.PracticeSoundsInvalidLapFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsInvalidLap);
                }
            }
        }
        /// <summary>
        /// Practice joker-lane flag. It is saved and reloads PracticeSoundsJokerLaneCrossed only
        /// when the value actually flips.
        /// </summary>
        public static bool PracticeSoundsJokerLaneCrossed { get { return _soundSetting.PracticeSoundsJokerLaneCrossed; } set { if (_soundSetting.PracticeSoundsJokerLaneCrossed != value) { _soundSetting.PracticeSoundsJokerLaneCrossed = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsJokerLaneCrossed); } } }
        /// <summary>
        /// Path for the practice joker-lane sound. It shares its selection with the flag above.
        /// </summary>
        public static string PracticeSoundsJokerLaneCrossedFilePath
        {
            get
            {
                return _soundSetting.PracticeSoundsJokerLaneCrossedFilePath;
            }
            set
            {
                if (_soundSetting.PracticeSoundsJokerLaneCrossedFilePath != value)
                {
                    _soundSetting.PracticeSoundsJokerLaneCrossedFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsJokerLaneCrossed);
                }
            }
        }
        /// <summary>
        /// Practice GPS speed-disqualify flag. It drives the PracticeSoundsGPSSpeedDisqualify
        /// player, the last of the practice-mode pairs.
        /// </summary>
        public static bool PracticeSoundsGPSSpeedDisqualify { get { return _soundSetting.PracticeSoundsGPSSpeedDisqualify; } set { if (_soundSetting.PracticeSoundsGPSSpeedDisqualify != value) { _soundSetting.PracticeSoundsGPSSpeedDisqualify = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsGPSSpeedDisqualify); } } }
        /// <summary>
        /// Path for the practice GPS speed-disqualify sound. Changing it persists the settings and
        /// rebuilds only that one selection, leaving the other players untouched.
        /// </summary>
        public static string PracticeSoundsGPSSpeedDisqualifyFilePath
        {
            get
            {
                return _soundSetting.PracticeSoundsGPSSpeedDisqualifyFilePath;
            }
            set
            {
                if (_soundSetting.PracticeSoundsGPSSpeedDisqualifyFilePath != value)
                {
                    _soundSetting.PracticeSoundsGPSSpeedDisqualifyFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsGPSSpeedDisqualify);
                }
            }
        }
        /// <summary>
        /// First of the race-mode pairs: the countdown-to-start flag. Race and practice keep
        /// separate fields and selections, so turning this off does not affect any practice sound.
        /// </summary>
        public static bool RaceSoundsCountdownToStart { get { return _soundSetting.RaceSoundsCountdownToStart; } set { if (_soundSetting.RaceSoundsCountdownToStart != value) { _soundSetting.RaceSoundsCountdownToStart = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsCountdownToStart); } } }
        /// <summary>
        /// Path for the race countdown sound. It reloads RaceSoundsCountdownToStart after the
        /// settings are saved.
        /// </summary>
        public static string RaceSoundsCountdownToStartFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsCountdownToStartFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsCountdownToStartFilePath != value)
                {
                    _soundSetting.RaceSoundsCountdownToStartFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsCountdownToStart);
                }
            }
        }
        /// <summary>
        /// Race start flag, tied to the RaceSoundsStartOfTheRace selection.
        /// </summary>
        public static bool RaceSoundsStartOfTheRace { get { return _soundSetting.RaceSoundsStartOfTheRace; } set { if (_soundSetting.RaceSoundsStartOfTheRace != value) { _soundSetting.RaceSoundsStartOfTheRace = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsStartOfTheRace); } } }
        /// <summary>
        /// Path for the race start sound. As with every path here, no check is made that the file
        /// exists before it is saved.
        /// </summary>
        public static string RaceSoundsStartOfTheRaceFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsStartOfTheRaceFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsStartOfTheRaceFilePath != value)
                {
                    _soundSetting.RaceSoundsStartOfTheRaceFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsStartOfTheRace);
                }
            }
        }
        /// <summary>
        /// Race lap-crossing flag. It is distinct from the leader variants below, each of which has
        /// its own field and selection.
        /// </summary>
        public static bool RaceSoundsLapCrossed { get { return _soundSetting.RaceSoundsLapCrossed; } set { if (_soundSetting.RaceSoundsLapCrossed != value) { _soundSetting.RaceSoundsLapCrossed = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsLapCrossed); } } }
        /// <summary>
        /// Path for the ordinary race lap-crossing sound. It reloads RaceSoundsLapCrossed.
        /// </summary>
        public static string RaceSoundsLapCrossedFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsLapCrossedFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsLapCrossedFilePath != value)
                {
                    _soundSetting.RaceSoundsLapCrossedFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsLapCrossed);
                }
            }
        }
        /// <summary>
        /// Flag for the lap crossed by the leader. It reloads RaceSoundsLapCrossedAsLeader, not the
        /// plain lap-crossing player.
        /// </summary>
        public static bool RaceSoundsLapCrossedAsLeader { get { return _soundSetting.RaceSoundsLapCrossedAsLeader; } set { if (_soundSetting.RaceSoundsLapCrossedAsLeader != value) { _soundSetting.RaceSoundsLapCrossedAsLeader = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsLapCrossedAsLeader); } } }
        /// <summary>
        /// Path for the leader lap sound. It is paired with the flag above through the same
        /// selection.
        /// </summary>
        public static string RaceSoundsLapCrossedAsLeaderFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsLapCrossedAsLeaderFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsLapCrossedAsLeaderFilePath != value)
                {
                    _soundSetting.RaceSoundsLapCrossedAsLeaderFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsLapCrossedAsLeader);
                }
            }
        }
        /// <summary>
        /// Flag for the leader lap variant with the WithTQ suffix. It has its own field and
        /// selection, separate from the plain leader sound.
        /// </summary>
        public static bool RaceSoundsLapCrossedAsLeaderWithTQ { get { return _soundSetting.RaceSoundsLapCrossedAsLeaderWithTQ; } set { if (_soundSetting.RaceSoundsLapCrossedAsLeaderWithTQ != value) { _soundSetting.RaceSoundsLapCrossedAsLeaderWithTQ = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsLapCrossedAsLeaderWithTQ); } } }
        /// <summary>
        /// Path for the WithTQ leader lap sound. It reloads RaceSoundsLapCrossedAsLeaderWithTQ.
        /// </summary>
        public static string RaceSoundsLapCrossedAsLeaderWithTQFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsLapCrossedAsLeaderWithTQFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsLapCrossedAsLeaderWithTQFilePath != value)
                {
                    _soundSetting.RaceSoundsLapCrossedAsLeaderWithTQFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsLapCrossedAsLeaderWithTQ);
                }
            }
        }
        /// <summary>
        /// Flag for the sound tied to one decoder number. It reloads
        /// RaceSoundsDecoderNumberCrossed, the selection shared with the path property below.
        /// </summary>
        public static bool RaceSoundsDecoderNumberCrossed { get { return _soundSetting.RaceSoundsDecoderNumberCrossed; } set { if (_soundSetting.RaceSoundsDecoderNumberCrossed != value) { _soundSetting.RaceSoundsDecoderNumberCrossed = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsDecoderNumberCrossed); } } }
        /// <summary>
        /// The decoder number itself, stored as a long. Unlike the flags and paths, a change here
        /// is only saved; LoadSound is not called. For example, changing it from 12 to 15 writes
        /// the new number but leaves the loaded RaceSoundsDecoderNumberCrossed player as it was.
        /// </summary>
        public static long RaceSoundsDecoderNumber { get { return _soundSetting.RaceSoundsDecoderNumber; } set { if (_soundSetting.RaceSoundsDecoderNumber != value) { _soundSetting.RaceSoundsDecoderNumber = value; DataManager.UpdateSoundSetting(_soundSetting, null); } } }
        /// <summary>
        /// Path for the decoder-number sound. Changing the path, not the number, is what reloads
        /// that player.
        /// </summary>
        public static string RaceSoundsDecoderNumberCrossedFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsDecoderNumberCrossedFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsDecoderNumberCrossedFilePath != value)
                {
                    _soundSetting.RaceSoundsDecoderNumberCrossedFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsDecoderNumberCrossed);
                }
            }
        }
        /// <summary>
        /// Photocell-detection flag. It reloads RaceSoundsPhotocellDetected when it flips.
        /// </summary>
        public static bool RaceSoundsPhotocellDetected { get { return _soundSetting.RaceSoundsPhotocellDetected; } set { if (_soundSetting.RaceSoundsPhotocellDetected != value) { _soundSetting.RaceSoundsPhotocellDetected = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsPhotocellDetected); } } }
        /// <summary>
        /// Path for the photocell sound, sharing its selection with the flag above.
        /// </summary>
        public static string RaceSoundsPhotocellDetectedFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsPhotocellDetectedFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsPhotocellDetectedFilePath != value)
                {
                    _soundSetting.RaceSoundsPhotocellDetectedFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsPhotocellDetected);
                }
            }
        }
        /// <summary>
        /// Unknown-transponder flag. It is saved and reloads RaceSoundsUnknownTransponder only when
        /// the value changes.
        /// </summary>
        public static bool RaceSoundsUnknownTransponder { get { return _soundSetting.RaceSoundsUnknownTransponder; } set { if (_soundSetting.RaceSoundsUnknownTransponder != value) { _soundSetting.RaceSoundsUnknownTransponder = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsUnknownTransponder); } } }
        /// <summary>
        /// Path for the unknown-transponder sound.
        /// </summary>
        public static string RaceSoundsUnknownTransponderFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsUnknownTransponderFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsUnknownTransponderFilePath != value)
                {
                    _soundSetting.RaceSoundsUnknownTransponderFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsUnknownTransponder);
                }
            }
        }
        /// <summary>
        /// Race invalid-lap flag. It has its own field, separate from PracticeSoundsInvalidLap, so
        /// each mode is set independently.
        /// </summary>
        public static bool RaceSoundsInvalidLap { get { return _soundSetting.RaceSoundsInvalidLap; } set { if (_soundSetting.RaceSoundsInvalidLap != value) { _soundSetting.RaceSoundsInvalidLap = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsInvalidLap); } } }
        /// <summary>
        /// Path for the race invalid-lap sound. It reloads RaceSoundsInvalidLap after saving.
        /// </summary>
        public static string RaceSoundsInvalidLapFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsInvalidLapFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsInvalidLapFilePath != value)
                {
                    _soundSetting.RaceSoundsInvalidLapFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsInvalidLap);
                }
            }
        }
        /// <summary>
        /// Race joker-lane flag, independent of the practice joker-lane flag.
        /// </summary>
        public static bool RaceSoundsJokerLaneCrossed { get { return _soundSetting.RaceSoundsJokerLaneCrossed; } set { if (_soundSetting.RaceSoundsJokerLaneCrossed != value) { _soundSetting.RaceSoundsJokerLaneCrossed = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsJokerLaneCrossed); } } }
        /// <summary>
        /// Path for the race joker-lane sound, paired with RaceSoundsJokerLaneCrossed.
        /// </summary>
        public static string RaceSoundsJokerLaneCrossedFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsJokerLaneCrossedFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsJokerLaneCrossedFilePath != value)
                {
                    _soundSetting.RaceSoundsJokerLaneCrossedFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsJokerLaneCrossed);
                }
            }
        }
        /// <summary>
        /// Race GPS speed-disqualify flag. It drives a separate player from the practice one of the
        /// same name.
        /// </summary>
        public static bool RaceSoundsGPSSpeedDisqualify { get { return _soundSetting.RaceSoundsGPSSpeedDisqualify; } set { if (_soundSetting.RaceSoundsGPSSpeedDisqualify != value) { _soundSetting.RaceSoundsGPSSpeedDisqualify = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsGPSSpeedDisqualify); } } }
        /// <summary>
        /// Path for the race GPS speed-disqualify sound.
        /// </summary>
        public static string RaceSoundsGPSSpeedDisqualifyFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsGPSSpeedDisqualifyFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsGPSSpeedDisqualifyFilePath != value)
                {
                    _soundSetting.RaceSoundsGPSSpeedDisqualifyFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsGPSSpeedDisqualify);
                }
            }
        }
        /// <summary>
        /// Green-flag sound toggle, first of the three flag-colour pairs. Each colour has its own
        /// field and selection.
        /// </summary>
        public static bool RaceSoundsGreenFlag { get { return _soundSetting.RaceSoundsGreenFlag; } set { if (_soundSetting.RaceSoundsGreenFlag != value) { _soundSetting.RaceSoundsGreenFlag = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsGreenFlag); } } }
        /// <summary>
        /// Path for the green-flag sound. It reloads RaceSoundsGreenFlag.
        /// </summary>
        public static string RaceSoundsGreenFlagFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsGreenFlagFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsGreenFlagFilePath != value)
                {
                    _soundSetting.RaceSoundsGreenFlagFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsGreenFlag);
                }
            }
        }
        /// <summary>
        /// Yellow-flag sound toggle.
        /// </summary>
        public static bool RaceSoundsYellowFlag { get { return _soundSetting.RaceSoundsYellowFlag; } set { if (_soundSetting.RaceSoundsYellowFlag != value) { _soundSetting.RaceSoundsYellowFlag = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsYellowFlag); } } }
        /// <summary>
        /// Path for the yellow-flag sound. It is saved first, then reloads RaceSoundsYellowFlag.
        /// </summary>
        public static string RaceSoundsYellowFlagFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsYellowFlagFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsYellowFlagFilePath != value)
                {
                    _soundSetting.RaceSoundsYellowFlagFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsYellowFlag);
                }
            }
        }
        /// <summary>
        /// Red-flag sound toggle.
        /// </summary>
        public static bool RaceSoundsRedFlag { get { return _soundSetting.RaceSoundsRedFlag; } set { if (_soundSetting.RaceSoundsRedFlag != value) { _soundSetting.RaceSoundsRedFlag = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsRedFlag); } } }
        /// <summary>
        /// Path for the red-flag sound.
        /// </summary>
        public static string RaceSoundsRedFlagFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsRedFlagFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsRedFlagFilePath != value)
                {
                    _soundSetting.RaceSoundsRedFlagFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsRedFlag);
                }
            }
        }
        /// <summary>
        /// End-of-race toggle, the last of the race-mode pairs.
        /// </summary>
        public static bool RaceSoundsEndOfTheRace { get { return _soundSetting.RaceSoundsEndOfTheRace; } set { if (_soundSetting.RaceSoundsEndOfTheRace != value) { _soundSetting.RaceSoundsEndOfTheRace = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsEndOfTheRace); } } }
        /// <summary>
        /// Path for the end-of-race sound. It reloads RaceSoundsEndOfTheRace.
        /// </summary>
        public static string RaceSoundsEndOfTheRaceFilePath
        {
            get
            {
                return _soundSetting.RaceSoundsEndOfTheRaceFilePath;
            }
            set
            {
                if (_soundSetting.RaceSoundsEndOfTheRaceFilePath != value)
                {
                    _soundSetting.RaceSoundsEndOfTheRaceFilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.RaceSoundsEndOfTheRace);
                }
            }
        }
        /// <summary>
        /// First of three numbered custom sound slots. Each slot has its own flag, path and
        /// SoundPlayerSelection, so changing slot 1 never reloads slot 2 or 3.
        /// </summary>
        public static bool CustomSounds1 { get { return _soundSetting.CustomSounds1; } set { if (_soundSetting.CustomSounds1 != value) { _soundSetting.CustomSounds1 = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.CustomSounds1); } } }
        /// <summary>
        /// Path for custom slot 1. It is persisted and then loaded through CustomSounds1.
        /// </summary>
        public static string CustomSounds1FilePath
        {
            get
            {
                return _soundSetting.CustomSounds1FilePath;
            }
            set
            {
                if (_soundSetting.CustomSounds1FilePath != value)
                {
                    _soundSetting.CustomSounds1FilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.CustomSounds1);
                }
            }
        }
        /// <summary>
        /// Flag for custom slot 2. It behaves exactly like slot 1 but with its own selection.
        /// </summary>
        public static bool CustomSounds2 { get { return _soundSetting.CustomSounds2; } set { if (_soundSetting.CustomSounds2 != value) { _soundSetting.CustomSounds2 = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.CustomSounds2); } } }
        public static string CustomSounds2FilePath
        {
            get
            {
                return _soundSetting.CustomSounds2FilePath;
            }
            set
            {
                if (_soundSetting.CustomSounds2FilePath != value)
                {
                    _soundSetting.CustomSounds2FilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.CustomSounds2);
                }
            }
        }
        /// <summary>
        /// Flag for custom slot 3.
        /// </summary>
        public static bool CustomSounds3 { get { return _soundSetting.CustomSounds3; } set { if (_soundSetting.CustomSounds3 != value) { _soundSetting.CustomSounds3 = value; DataManager.UpdateSoundSetting(_soundSetting, null); SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.CustomSounds3); } } }
        /// <summary>
        /// Path for custom slot 3. It is the last setter in this file that calls LoadSound.
        /// </summary>
        public static string CustomSounds3FilePath
        {
            get
            {
                return _soundSetting.CustomSounds3FilePath;
            }
            set
            {
                if (_soundSetting.CustomSounds3FilePath != value)
                {
                    _soundSetting.CustomSounds3FilePath = value;
                    DataManager.UpdateSoundSetting(_soundSetting, null);
                    SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.CustomSounds3);
                }
            }
        }
        /// <summary>
        /// Current culture, kept in _cultureInfo rather than in the sound settings object. It is
        /// neither saved through DataManager nor passed to the sound player.
        /// </summary>
        public static CultureInfo CultureInfo
        {
            get { return _cultureInfo; }
            // CultureInfo does not overload ==, so != here compares references. Assigning a new
            // CultureInfo("en-US") while an equal but different instance is stored still counts as
            // a change and calls OnCultureChange. Reassigning the very same instance does nothing.
            set { if (_cultureInfo != value) { _cultureInfo = value; OnCultureChange(); } }
        }
        /// <summary>
        /// Recomputed by PlanTypeHelper.IsCheckInAvailable on every read with nothing cached, so
        /// callers see the current answer each time but pay for the call on each access.
        /// </summary>
        public static bool IsCheckInAvailable => PlanTypeHelper.IsCheckInAvailable();
    }
}
