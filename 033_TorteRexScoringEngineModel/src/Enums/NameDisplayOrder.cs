namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// The nickname-otherwise orders fall back to names when no nickname is set.
    /// </summary>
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
        FirstNameLastName = 10,
        FirstNameLastNameNickName = 11,
        LastNameFirstInitial = 12,
        LastNameFirstName = 13,
        LastNameFirstNameNickName = 14,
        LastWCommaFirstWNick = 15,
        NickName = 16,
        NickNameFirstNameLastName = 17,
        NickNameLastName = 18,
        NickNameLastNameFirstName = 19,
        Team = 20,
        TeamNickNameFirstNameLastName = 21,
    }
}
