/*
 * Defines the payload types for forced actions: a base class holding a ForcedActionType and one
 * subclass per action with only the data that action needs. No constructor sets ForcedActionType,
 * so whoever builds an item must set it as well as the payload. It is the only member every item
 * shares. Times are long microsecond UTC values, and entries, rounds and races are identified
 * either by LID or by order number.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel
{
    // Class Structure

    public class ForcedActionItem
    {
        public ForcedActionType ForcedActionType { get; set; }
    }

    // Individual Items

    public class ForcedActionItemStartQueuedStaggeredStarts : ForcedActionItem
    {
        /// <summary>
        /// One start time applies to every listed race entry in this item.
        /// </summary>
        public List<long> RaceEntryLIDs { get; set; }
        public long MicrosecondsUTC { get; set; }
    }

    public class ForcedActionItemForceRaceStart : ForcedActionItem
    {
        /// <summary>
        /// The start time comes with the request instead of being taken when the item is handled.
        /// </summary>
        public long StartMicrosecondsUTC { get; set; }
    }

    public class ForcedActionItemForceStartNextRace : ForcedActionItem
    {
        public long StartMicrosecondsUTC { get; set; }
    }

    public class ForcedActionItemForceRaceFinish : ForcedActionItem
    {
        public long EndMicrosecondsUTC { get; set; }
    }

    /// <summary>
    /// Items with no members of their own carry only the inherited ForcedActionType.
    /// </summary>
    public class ForcedActionItemForceBumpUpFinishRequest : ForcedActionItem
    {

    }

    public class ForcedActionItemForceRaceFalseStart : ForcedActionItem
    {

    }

    public class ForcedActionItemForceFalseStartNextRace : ForcedActionItem
    {

    }

    /// <summary>
    /// This class identifies a race by round and race order numbers; the next class identifies it
    /// by LIDs.
    /// </summary>
    public class ForcedActionItemForceRaceChangeByOrderNumber : ForcedActionItem
    {
        public long RoundOrderNumber { get; set; }
        public long RaceOrderNumber { get; set; }
    }

    public class ForcedActionItemForceRaceChangeByRoundLIDRaceLID : ForcedActionItem
    {
        public long RoundLID { get; set; }
        public long RaceLID { get; set; }
    }

    public class ForcedActionItemForcedFlagAdd : ForcedActionItem
    {
        public FlagType FlagType { get; set; }
        public long MicrosecondsUTC { get; set; }
    }

    public class ForcedActionItemForcedFlagRemove : ForcedActionItem
    {
        public FlagType FlagType { get; set; }
        public long MicrosecondsUTC { get; set; }
    }

    /// <summary>
    /// Carries the prior time as well as the new one, whereas add and remove carry a single time.
    /// </summary>
    public class ForcedActionItemForcedFlagChange : ForcedActionItem
    {
        public FlagType FlagType { get; set; }
        public long PriorMicrosecondsUTC { get; set; }
        public long MicrosecondsUTC { get; set; }
    }

    /// <summary>
    /// The rental color and rental number are nullable, while IsTransponderRental is a plain bool;
    /// every other member is a non-nullable value.
    /// </summary>
    public class ForcedActionItemSetTransponderToLiveRaceEntry : ForcedActionItem
    {
        public long RaceEntryLID { get; set; }
        public TransponderType TransponderType { get; set; }
        public long TransponderNumber { get; set; }
        public long CarID { get; set; }
        public bool IsTransponderRental { get; set; }
        public TransponderRentalColor? TransponderRentalColor { get; set; }
        public long? TranspondeRentalNumber { get; set; }
    }

    public class ForcedActionItemRemoveTransponderFromLiveRaceEntry : ForcedActionItem
    {
        public long RaceEntryLID { get; set; }
    }

    /// <summary>
    /// IsBumpUp carries the value to set on the entry, so the same item type can switch the flag
    /// either way.
    /// </summary>
    public class ForcedActionItemSetBumpUpToRaceEntry : ForcedActionItem
    {
        public long RaceEntryLID { get; set; }
        public bool IsBumpUp { get; set; }
    }
}
