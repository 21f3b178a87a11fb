namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum LetterTripleMainResultTieBreakerRule : long
    {
        /// <summary>
        /// Values are persisted; members are in numeric order, so a new rule should take 7.
        /// </summary>
        IFMARandROAR = 1,
        ROARPre2025 = 2,
        Traditional = 3,        // This actually doesn't use points, but does use positions, but I didn't feel like creating a new type of field for positions combined for ties
        Total = 4,
        Olympic = 5,
        IHRAPersonalWatercraft = 6,
    }
}
