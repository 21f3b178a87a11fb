namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum StaggeredFirstPassingAudioType : long
    {
        SoundEffectLapCrossed = 1,
        AnnouncementPhoneticName = 2,
        AnnouncementCarNumber = 3,
        PlayHorn = 4,
        SayDriverFirstLastName = 5,
        SayVehicleNumber = 6,
        TheNumber = 7,
    }
}
