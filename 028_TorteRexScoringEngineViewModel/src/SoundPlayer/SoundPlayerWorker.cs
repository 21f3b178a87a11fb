/*
 * Maps each SoundPlayerSelection value to an audio file and plays it through a fixed pool of WPF
 * MediaPlayer objects. The constructor builds the pool and then resolves every selection's file
 * path from a SoundSetting into a stored Uri. PlaySound looks up the Uri for a selection and hands
 * it to the next player in round-robin order, applying the current volume and balance at that
 * moment. Several sounds can overlap, up to the pool size. StopAll silences and stops every
 * player, and the enabled flag gates all new playback.
 */
using TorteRex.ScoringEngine.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel.SoundPlayer
{
    /// <summary>
    /// Keeps one stored Uri per sound selection plus the shared player pool and the round-robin
    /// cursor that all playback goes through.
    /// </summary>
    public class SoundPlayerWorker
    {
        /// <summary>
        /// Starts false, so nothing plays until a caller sets IsEnabled to true.
        /// </summary>
        private bool _isEnabled;
        /// <summary>
        /// Starts at 0, so a sound plays silently until Volume is set; PlaySound caps it at 0.99
        /// when applying it.
        /// </summary>
        private double _volume;
        /// <summary>
        /// Copied unchanged to each player's Balance on every PlaySound call.
        /// </summary>
        private double _balance;

        #region 사운드 파일 경로
        /// <summary>
        /// Each Uri stays null until LoadSound finds an existing file for its selection, and it
        /// keeps its last value if a later load fails.
        /// </summary>
        private Uri? _practiceSoundsControlledPracticeStartUri;
        private Uri? _practiceSoundsControlledPracticeFinishUri;
        private Uri? _practiceSoundsLapCrossedUri;
        private Uri? _practiceSoundsInvalidLapUri;
        private Uri? _practiceSoundsJokerLaneCrossedUri;
        private Uri? _practiceSoundsGPSSpeedDisqualifyUri;

        /// <summary>
        /// Race-event Uris, filled and played the same way as the practice group above.
        /// </summary>
        private Uri? _raceSoundsCountdownToStartUri;
        private Uri? _raceSoundsStartOfTheRaceUri;
        private Uri? _raceSoundsLapCrossedUri;
        private Uri? _raceSoundsLapCrossedAsLeaderUri;
        private Uri? _raceSoundsLapCrossedAsLeaderWithTQUri;
        private Uri? _raceSoundsDecoderNumberCrossedUri;
        private Uri? _raceSoundsPhotocellDetectedUri;
        private Uri? _raceSoundsUnknownTransponderUri;
        private Uri? _raceSoundsInvalidLapUri;
        private Uri? _raceSoundsJokerLaneCrossedUri;
        private Uri? _raceSoundsGPSSpeedDisqualifyUri;
        private Uri? _raceSoundsGreenFlagUri;
        private Uri? _raceSoundsYellowFlagUri;
        private Uri? _raceSoundsRedFlagUri;
        private Uri? _raceSoundsEndOfTheRaceUri;

        /// <summary>
        /// Three user-assignable slots, handled like the event sounds.
        /// </summary>
        private Uri? _customSounds1Uri;
        private Uri? _customSounds2Uri;
        private Uri? _customSounds3Uri;
        #endregion

        /// <summary>
        /// Created once in Initialize and never resized, so its count is the most sounds that can
        /// play at the same time.
        /// </summary>
        private SynchronizedCollection<MediaPlayer> _mediaPlayers;
        /// <summary>
        /// Index of the player used by the latest PlaySound; it starts at 0, so the first sound
        /// goes to player 1 when the pool has more than one player.
        /// </summary>
        private int _lastMediaPlayerUsedIndex;

        /// <summary>
        /// Only stored; it gates later PlaySound calls and does not stop sounds that are already
        /// playing.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                    _isEnabled = value;
            }
        }
        /// <summary>
        /// Only stored; a playing sound keeps its volume, and the new value takes effect on the
        /// next PlaySound.
        /// </summary>
        public double Volume
        {
            get => _volume;
            set
            {
                if (_volume != value)
                    _volume = value;
            }
        }

        /// <summary>
        /// Like Volume, this affects only sounds started after the change.
        /// </summary>
        public double Balance
        {
            get => _balance;
            set
            {
                if (_balance != value)
                    _balance = value;
            }
        }

        /// <summary>
        /// Builds the pool before loading sounds, so the players exist before any public method can
        /// run; soundsCountMax sets the pool size.
        /// </summary>
        public SoundPlayerWorker(int soundsCountMax, SoundSetting soundSetting)
        {
            Initialize(soundsCountMax);
            LoadAllSounds(soundSetting);
        }

        /// <summary>
        /// Can be called again later to reload every path from a changed SoundSetting; selections
        /// whose new file is missing keep their earlier Uri.
        /// </summary>
        public void LoadAllSounds(SoundSetting soundSetting)
        {
            // Walks every value the enum defines, so a value with no case in LoadSound falls
            // through to its default and loads nothing.
            foreach (SoundPlayerSelection item in Enum.GetValues(typeof(SoundPlayerSelection)))
            {
                LoadSound(soundSetting, item);
            }
        }

        /// <summary>
        /// Resolves one selection's configured path into its Uri field, leaving the field unchanged
        /// on any problem.
        /// </summary>
        public void LoadSound(SoundSetting soundSetting, SoundPlayerSelection soundPlayerSelection)
        {
            // A null setting loads nothing, and every existing Uri stays as it was.
            if (soundSetting == null)
                return;

            // Every case follows one pattern: check that the file exists, build a Uri from the
            // path, and assign it only if construction succeeds.
            switch (soundPlayerSelection)
            {
                case SoundPlayerSelection.PracticeSoundsControlledPracticeStart:
                    // File.Exists returns false for a null, empty or nonexistent path, so such a
                    // setting leaves this Uri as it was rather than clearing it.
                    if (System.IO.File.Exists(soundSetting.PracticeSoundsControlledPracticeStartFilePath))
                    {
                        try
                        {
                            // The Uri is built from the raw path; if the constructor throws, the
                            // empty catch leaves the field holding its earlier value.
                            _practiceSoundsControlledPracticeStartUri = new Uri(soundSetting.PracticeSoundsControlledPracticeStartFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.PracticeSoundsControlledPracticeFinish:
                    if (System.IO.File.Exists(soundSetting.PracticeSoundsControlledPracticeFinishFilePath))
                    {
                        try
                        {
                            _practiceSoundsControlledPracticeFinishUri = new Uri(soundSetting.PracticeSoundsControlledPracticeFinishFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.PracticeSoundsLapCrossed:
                    if (System.IO.File.Exists(soundSetting.PracticeSoundsLapCrossedFilePath))
                    {
                        try
                        {
                            _practiceSoundsLapCrossedUri = new Uri(soundSetting.PracticeSoundsLapCrossedFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.PracticeSoundsInvalidLap:
                    if (System.IO.File.Exists(soundSetting.PracticeSoundsInvalidLapFilePath))
                    {
                        try
                        {
                            _practiceSoundsInvalidLapUri = new Uri(soundSetting.PracticeSoundsInvalidLapFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.PracticeSoundsJokerLaneCrossed:
                    if (System.IO.File.Exists(soundSetting.PracticeSoundsJokerLaneCrossedFilePath))
                    {
                        try
                        {
                            _practiceSoundsJokerLaneCrossedUri = new Uri(soundSetting.PracticeSoundsJokerLaneCrossedFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.PracticeSoundsGPSSpeedDisqualify:
                    if (System.IO.File.Exists(soundSetting.PracticeSoundsGPSSpeedDisqualifyFilePath))
                    {
                        try
                        {
                            _practiceSoundsGPSSpeedDisqualifyUri = new Uri(soundSetting.PracticeSoundsGPSSpeedDisqualifyFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsCountdownToStart:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsCountdownToStartFilePath))
                    {
                        try
                        {
                            _raceSoundsCountdownToStartUri = new Uri(soundSetting.RaceSoundsCountdownToStartFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsStartOfTheRace:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsStartOfTheRaceFilePath))
                    {
                        try
                        {
                            _raceSoundsStartOfTheRaceUri = new Uri(soundSetting.RaceSoundsStartOfTheRaceFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsLapCrossed:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsLapCrossedFilePath))
                    {
                        try
                        {
                            _raceSoundsLapCrossedUri = new Uri(soundSetting.RaceSoundsLapCrossedFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsLapCrossedAsLeader:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsLapCrossedAsLeaderFilePath))
                    {
                        try
                        {
                            _raceSoundsLapCrossedAsLeaderUri = new Uri(soundSetting.RaceSoundsLapCrossedAsLeaderFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsLapCrossedAsLeaderWithTQ:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsLapCrossedAsLeaderWithTQFilePath))
                    {
                        try
                        {
                            _raceSoundsLapCrossedAsLeaderWithTQUri = new Uri(soundSetting.RaceSoundsLapCrossedAsLeaderWithTQFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsDecoderNumberCrossed:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsDecoderNumberCrossedFilePath))
                    {
                        try
                        {
                            _raceSoundsDecoderNumberCrossedUri = new Uri(soundSetting.RaceSoundsDecoderNumberCrossedFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsPhotocellDetected:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsPhotocellDetectedFilePath))
                    {
                        try
                        {
                            _raceSoundsPhotocellDetectedUri = new Uri(soundSetting.RaceSoundsPhotocellDetectedFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsUnknownTransponder:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsUnknownTransponderFilePath))
                    {
                        try
                        {
                            _raceSoundsUnknownTransponderUri = new Uri(soundSetting.RaceSoundsUnknownTransponderFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsInvalidLap:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsInvalidLapFilePath))
                    {
                        try
                        {
                            _raceSoundsInvalidLapUri = new Uri(soundSetting.RaceSoundsInvalidLapFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsJokerLaneCrossed:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsJokerLaneCrossedFilePath))
                    {
                        try
                        {
                            _raceSoundsJokerLaneCrossedUri = new Uri(soundSetting.RaceSoundsJokerLaneCrossedFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsGPSSpeedDisqualify:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsGPSSpeedDisqualifyFilePath))
                    {
                        try
                        {
                            _raceSoundsGPSSpeedDisqualifyUri = new Uri(soundSetting.RaceSoundsGPSSpeedDisqualifyFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsGreenFlag:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsGreenFlagFilePath))
                    {
                        try
                        {
                            _raceSoundsGreenFlagUri = new Uri(soundSetting.RaceSoundsGreenFlagFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsYellowFlag:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsYellowFlagFilePath))
                    {
                        try
                        {
                            _raceSoundsYellowFlagUri = new Uri(soundSetting.RaceSoundsYellowFlagFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsRedFlag:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsRedFlagFilePath))
                    {
                        try
                        {
                            _raceSoundsRedFlagUri = new Uri(soundSetting.RaceSoundsRedFlagFilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.RaceSoundsEndOfTheRace:
                    if (System.IO.File.Exists(soundSetting.RaceSoundsEndOfTheRaceFilePath))
                    {
                        try
                        {
                            _raceSoundsEndOfTheRaceUri = new Uri(soundSetting.RaceSoundsEndOfTheRaceFilePath);
                        }
                        catch { }
                    }
                    break;

                // The custom slots use the same exists-then-construct pattern as the event sounds.
                case SoundPlayerSelection.CustomSounds1:
                    if (System.IO.File.Exists(soundSetting.CustomSounds1FilePath))
                    {
                        try
                        {
                            _customSounds1Uri = new Uri(soundSetting.CustomSounds1FilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.CustomSounds2:
                    if (System.IO.File.Exists(soundSetting.CustomSounds2FilePath))
                    {
                        try
                        {
                            _customSounds2Uri = new Uri(soundSetting.CustomSounds2FilePath);
                        }
                        catch { }
                    }
                    break;

                case SoundPlayerSelection.CustomSounds3:
                    if (System.IO.File.Exists(soundSetting.CustomSounds3FilePath))
                    {
                        try
                        {
                            _customSounds3Uri = new Uri(soundSetting.CustomSounds3FilePath);
                        }
                        catch { }
                    }
                    break;

                // Unlisted enum values load nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the selection to its stored Uri and delegates to the private overload; a selection
        /// whose file never loaded passes null.
        /// </summary>
        public void PlaySound(SoundPlayerSelection soundPlayerSelection)
        {
            // Each case must name the same field that LoadSound fills for that selection, or a
            // loaded sound would never be heard.
            switch (soundPlayerSelection)
            {
                case SoundPlayerSelection.PracticeSoundsControlledPracticeStart:
                    PlaySound(_practiceSoundsControlledPracticeStartUri);
                    break;

                case SoundPlayerSelection.PracticeSoundsControlledPracticeFinish:
                    PlaySound(_practiceSoundsControlledPracticeFinishUri);
                    break;

                case SoundPlayerSelection.PracticeSoundsLapCrossed:
                    PlaySound(_practiceSoundsLapCrossedUri);
                    break;

                case SoundPlayerSelection.PracticeSoundsInvalidLap:
                    PlaySound(_practiceSoundsInvalidLapUri);
                    break;

                case SoundPlayerSelection.PracticeSoundsJokerLaneCrossed:
                    PlaySound(_practiceSoundsJokerLaneCrossedUri);
                    break;

                case SoundPlayerSelection.PracticeSoundsGPSSpeedDisqualify:
                    PlaySound(_practiceSoundsGPSSpeedDisqualifyUri);
                    break;

                case SoundPlayerSelection.RaceSoundsCountdownToStart:
                    PlaySound(_raceSoundsCountdownToStartUri);
                    break;

                case SoundPlayerSelection.RaceSoundsStartOfTheRace:
                    PlaySound(_raceSoundsStartOfTheRaceUri);
                    break;

                case SoundPlayerSelection.RaceSoundsLapCrossed:
                    PlaySound(_raceSoundsLapCrossedUri);
                    break;

                case SoundPlayerSelection.RaceSoundsLapCrossedAsLeader:
                    PlaySound(_raceSoundsLapCrossedAsLeaderUri);
                    break;

                case SoundPlayerSelection.RaceSoundsLapCrossedAsLeaderWithTQ:
                    PlaySound(_raceSoundsLapCrossedAsLeaderWithTQUri);
                    break;

                case SoundPlayerSelection.RaceSoundsDecoderNumberCrossed:
                    PlaySound(_raceSoundsDecoderNumberCrossedUri);
                    break;

                case SoundPlayerSelection.RaceSoundsPhotocellDetected:
                    PlaySound(_raceSoundsPhotocellDetectedUri);
                    break;

                case SoundPlayerSelection.RaceSoundsUnknownTransponder:
                    PlaySound(_raceSoundsUnknownTransponderUri);
                    break;

                case SoundPlayerSelection.RaceSoundsInvalidLap:
                    PlaySound(_raceSoundsInvalidLapUri);
                    break;

                case SoundPlayerSelection.RaceSoundsJokerLaneCrossed:
                    PlaySound(_raceSoundsJokerLaneCrossedUri);
                    break;

                case SoundPlayerSelection.RaceSoundsGPSSpeedDisqualify:
                    PlaySound(_raceSoundsGPSSpeedDisqualifyUri);
                    break;

                case SoundPlayerSelection.RaceSoundsGreenFlag:
                    PlaySound(_raceSoundsGreenFlagUri);
                    break;

                case SoundPlayerSelection.RaceSoundsYellowFlag:
                    PlaySound(_raceSoundsYellowFlagUri);
                    break;

                case SoundPlayerSelection.RaceSoundsRedFlag:
                    PlaySound(_raceSoundsRedFlagUri);
                    break;

                case SoundPlayerSelection.RaceSoundsEndOfTheRace:
                    PlaySound(_raceSoundsEndOfTheRaceUri);
                    break;

                case SoundPlayerSelection.CustomSounds1:
                    PlaySound(_customSounds1Uri);
                    break;

                case SoundPlayerSelection.CustomSounds2:
                    PlaySound(_customSounds2Uri);
                    break;

                case SoundPlayerSelection.CustomSounds3:
                    PlaySound(_customSounds3Uri);
                    break;

                // Unlisted values play nothing and leave the round-robin cursor where it is.
                default:
                    break;
            }
        }

        /// <summary>
        /// Works across the whole pool, whichever player is busy, and leaves the round-robin cursor
        /// unchanged.
        /// </summary>
        public void StopAll()
        {
            foreach (var item in _mediaPlayers)
            {
                // The volume is zeroed as well as stopped; the next PlaySound on this player
                // restores volume from _volume, so stopping does not silence later sounds.
                item.Volume = 0;
                item.Stop();
            }
        }

        /// <summary>
        /// Delegates entirely to StopAll, so the players stay in the pool and can still play if
        /// PlaySound is called later.
        /// </summary>
        public void Shutdown()
        {
            StopAll();
        }

        /// <summary>
        /// Fills the pool with soundsCountMax fresh players; with 0 the pool is empty, and every
        /// later PlaySound fails its lookup inside the try, so nothing is heard.
        /// </summary>
        private void Initialize(int soundsCountMax)
        {
            _mediaPlayers = new SynchronizedCollection<MediaPlayer>();

            // Each player is independent, so up to soundsCountMax sounds can overlap.
            for (int i = 0; i < soundsCountMax; i++)
            {
                MediaPlayer mediaPlayer = new MediaPlayer();

                _mediaPlayers.Add(mediaPlayer);
            }

            // Resets the cursor so the first PlaySound advances it to 1, or back to 0 when the
            // pool holds one player.
            _lastMediaPlayerUsedIndex = 0;
        }

        /// <summary>
        /// Plays a Uri on the next player in rotation. With N players, a sound started N calls
        /// earlier is replaced if it is still playing.
        /// </summary>
        private void PlaySound(Uri uri)
        {
            // Returns before moving the cursor, so calls made while disabled do not shift which
            // player is used next.
            if (!_isEnabled)
                return;

            // Advances the cursor with wraparound; for a pool of 3 starting at 0, successive calls
            // use players 1, 2, 0, 1 and so on.
            if (_lastMediaPlayerUsedIndex == _mediaPlayers.Count - 1)
            {
                _lastMediaPlayerUsedIndex = 0;
            }
            else
            {
                _lastMediaPlayerUsedIndex++;
            }
            // Any exception from lookup, open or play is swallowed, so a bad Uri or index fails
            // silently and the caller never learns of it; the cursor has already advanced.
            try
            {
                // Indexing the pool here depends on the cursor being below Count, which holds
                // whenever the pool is not empty.
                MediaPlayer player = _mediaPlayers[_lastMediaPlayerUsedIndex];

                // Clears any mute so a reused player is audible, whatever state it was left in.
                player.IsMuted = false;

                // Values above 0.99 are capped; for example, Volume 1.0 is applied as 0.99, while
                // 0.5 passes through unchanged.
                player.Volume = Math.Min(_volume, 0.99);
                player.Balance = _balance;
                // Opening a new Uri on this player replaces whatever it was playing, which is how
                // the oldest sound is cut off once all players are busy.
                player.Open(uri);
                player.Play();
            }
            catch { }
        }
    }
}
