/*
 * Long-backed first-passing audio choices: three base values 1 to 3, three aliases of them, and
 * TheNumber at 7.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum StaggeredFirstPassingAudioType : long
    {
        SoundEffectLapCrossed = 1,
        AnnouncementPhoneticName = 2,
        AnnouncementCarNumber = 3,
        PlayHorn = SoundEffectLapCrossed,
        SayDriverFirstLastName = AnnouncementPhoneticName,
        SayVehicleNumber = AnnouncementCarNumber,
        TheNumber = 7,
    }
}
