/*
 * Long-backed countdown audio choices where Announcer and Sounds alias values 2 and 1.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CountdownAudioType : long
    {
        CountdownSoundEffect = 1,
        AnnouncerNumber = 2,
        Announcer = AnnouncerNumber,
        Country = 4,
        Sounds = CountdownSoundEffect,
    }
}
