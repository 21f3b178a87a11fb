/*
 * Long-backed name display orders in which nine base orders take 1 to 9 and alternate names then
 * map onto them.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum NameDisplayOrder : long
    {
        NicknameOtherwiseFirstLast = 1,
        NicknameOtherwiseLastFirst = 2,
        FirstLast = 3,
        LastFirst = 4,
        NicknameFirstLast = 5,
        NicknameLastFirst = 6,
        FirstLastNickname = 7,
        LastFirstNickname = 8,
        TeamNameOtherwiseNicknameOtherwiseFirstLast = 9,
        /// <summary>
        /// Of the names from here down, only LastNameFirstInitial (12) and
        /// TeamNickNameFirstNameLastName (21) bring new values. The rest reuse 1 to 9 and compare
        /// equal to their targets.
        /// </summary>
        FirstNameLastName = NicknameOtherwiseFirstLast,
        FirstNameLastNameNickName = FirstLastNickname,
        LastNameFirstInitial = 12,
        LastNameFirstName = NicknameOtherwiseLastFirst,
        LastNameFirstNameNickName = LastFirstNickname,
        LastWCommaFirstWNick = LastFirstNickname,
        NickName = FirstLast,
        NickNameFirstNameLastName = NicknameFirstLast,
        NickNameLastName = LastFirst,
        NickNameLastNameFirstName = NicknameLastFirst,
        Team = TeamNameOtherwiseNicknameOtherwiseFirstLast,
        TeamNickNameFirstNameLastName = 21,
    }
}
