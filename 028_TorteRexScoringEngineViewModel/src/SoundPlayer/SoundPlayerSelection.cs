/*
 * Sound cues grouped as practice, race heads-up, race manual override and custom slots, numbered
 * consecutively from 0.
 */
namespace TorteRex.ScoringEngine.ViewModel.SoundPlayer
{
  /// <summary>
  /// Only the first member has an explicit value, so inserting or reordering members shifts every
  /// later number, e.g. RaceSoundsCountdownToStart is 6.
  /// </summary>
  public enum SoundPlayerSelection
  {
    // Practice Sounds
    PracticeSoundsControlledPracticeStart = 0,
    PracticeSoundsControlledPracticeFinish,
    PracticeSoundsLapCrossed,
    PracticeSoundsInvalidLap,
    PracticeSoundsJokerLaneCrossed,
    PracticeSoundsGPSSpeedDisqualify,

    // Race Sounds Headsup
    RaceSoundsCountdownToStart,
    RaceSoundsStartOfTheRace,
    RaceSoundsLapCrossed,
    RaceSoundsLapCrossedAsLeader,
    RaceSoundsLapCrossedAsLeaderWithTQ,
    RaceSoundsDecoderNumberCrossed,
    RaceSoundsUnknownTransponder,
    RaceSoundsInvalidLap,
    RaceSoundsJokerLaneCrossed,
    RaceSoundsGPSSpeedDisqualify,

    // Race Sounds Manual Override
    RaceSoundsGreenFlag,
    RaceSoundsYellowFlag,
    RaceSoundsRedFlag,
    RaceSoundsEndOfTheRace,
    RaceSoundsPhotocellDetected,
    
    /// <summary>
    /// Custom slots take 21 to 23, after the twenty-one built-in cues.
    /// </summary>
    CustomSounds1,
    CustomSounds2,
    CustomSounds3
  }
}
