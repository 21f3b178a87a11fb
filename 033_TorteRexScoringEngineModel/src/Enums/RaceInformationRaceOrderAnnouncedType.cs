namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceInformationRaceOrderAnnouncedType : long
    {
        /// <summary>
        /// Numbers are not in listed order; keep them stable.
        /// </summary>
        CarNumbersAndPhoneticNames = 1,

        TransponderVideoFrequencyAndPhoneticNames = 4,

        // HIDDEN - cannot test
        CarNumbersOnly = 2,
        PhoneticNamesOnly = 3,
    }
}
