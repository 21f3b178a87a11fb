/*
 * Lists the alternate name kinds, numbered one to three, with None last.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum AlternateNameType
    {
        NickName = 1,
        CallSign = 2,
        None = 3,
    }
}
