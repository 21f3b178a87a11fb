
namespace TorteRex.ScoringEngine.Model.Helpers;

public static partial class DatabaseHelper
{
    public static void EnsureSoundSettingsProgramFilesPathExists(DataManager dataManager)
    {
        // With no saved sound settings there is nothing to check.
        SoundSetting? sound = dataManager.GetSoundSetting();
        if (sound == null)
        {
            return;
        }

        // Accumulates whether any of the paths changed, so the settings are written at most once
        // and not at all when every path still resolves.
        bool updateDatabase = false;
        bool update2 = false;

        sound.PracticeSoundsControlledPracticeStartFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsControlledPracticeStartFilePath, out update2);
        // Each call resets update2, so the result has to be folded in right after the call;
        // reading it only at the end would reflect just the last path.
        updateDatabase = (update2) ? true : updateDatabase;
        sound.PracticeSoundsControlledPracticeFinishFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsControlledPracticeFinishFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.PracticeSoundsLapCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsLapCrossedFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.PracticeSoundsInvalidLapFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsInvalidLapFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.PracticeSoundsJokerLaneCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsJokerLaneCrossedFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.PracticeSoundsGPSSpeedDisqualifyFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsGPSSpeedDisqualifyFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsStartOfTheRaceFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsStartOfTheRaceFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsCountdownToStartFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsCountdownToStartFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsLapCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsLapCrossedFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsLapCrossedAsLeaderFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsLapCrossedAsLeaderFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsLapCrossedAsLeaderWithTQFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsLapCrossedAsLeaderWithTQFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsPhotocellDetectedFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsPhotocellDetectedFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsUnknownTransponderFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsUnknownTransponderFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsInvalidLapFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsInvalidLapFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsJokerLaneCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsJokerLaneCrossedFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsGPSSpeedDisqualifyFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsGPSSpeedDisqualifyFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsGreenFlagFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsGreenFlagFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsYellowFlagFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsYellowFlagFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsRedFlagFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsRedFlagFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.RaceSoundsEndOfTheRaceFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsEndOfTheRaceFilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        // Every file path property of the sound settings must appear in this list; a property left
        // out is never redirected.
        sound.CustomSounds1FilePath = FixSoundSettingsProgramFilesPath(sound.CustomSounds1FilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.CustomSounds2FilePath = FixSoundSettingsProgramFilesPath(sound.CustomSounds2FilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;
        sound.CustomSounds3FilePath = FixSoundSettingsProgramFilesPath(sound.CustomSounds3FilePath, out update2);
        updateDatabase = (update2) ? true : updateDatabase;

        if (updateDatabase)
        {
            // The object has already been updated in memory, so a skipped save leaves memory and
            // storage out of step only for this run.
            dataManager.UpdateSoundSetting(sound, null);
        }
    }

    public static string FixSoundSettingsProgramFilesPath(string? path, out bool updateDatabase)
    {
        updateDatabase = false;

        // File.Exists returns false for null or empty input rather than throwing, so missing
        // settings fall through to the name checks below.
        if (File.Exists(path))
        {
            return path;
        }

        // Path.GetFileName returns null for a null path and an empty string for a path ending in a
        // separator; both cases stop at the next check, leaving the stored value unchanged.
        string filename = Path.GetFileName(path);
        if (string.IsNullOrWhiteSpace(filename))
        {
            return path;
        }
        // Resolves against the process working directory, not the executable's folder, so the
        // lookup only finds the bundled sounds when the program is started from its install
        // directory.
        string newPath = Path.Combine(Environment.CurrentDirectory, @"Sounds", filename);
        if (!File.Exists(newPath))
        {
            return path;
        }

        // The flag is raised only when a replacement file actually exists, so a path that is
        // missing in both places is kept as recorded and never triggers a save.
        updateDatabase = true;
        return newPath;
    }
}
