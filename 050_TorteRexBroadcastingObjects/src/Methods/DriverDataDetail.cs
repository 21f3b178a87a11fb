/*
 * Holds one driver's values as a flat set of public string auto-properties, with no constructor,
 * methods or validation, so every value stays unparsed text. Beside the driver-level fields, it
 * repeats a fixed block of 13 properties for each sector s1 to s20 and a block of 6 for each
 * segment sg1 to sg20. That gives 380 numbered properties with no array or indexer over them.
 * Nothing ties related properties together: setting one never updates another. Totals, positions
 * and flags must therefore be kept consistent by whoever fills the object.
 */
namespace TorteRex.Broadcasting.Objects.Methods
{
    /// <summary>
    /// No property has an initializer and there is no constructor, so new DriverDataDetail() leaves
    /// every property null. A reader must treat null as "not supplied" for each one, not only for
    /// the numbered blocks.
    /// </summary>
    public class DriverDataDetail
    {
        /// <summary>
        /// Kept as text, so ordinal string comparison puts "10" ahead of "2", and sorting drivers
        /// on this property without parsing it does not give numeric order. int.Parse also throws
        /// ArgumentNullException when the value was never set.
        /// </summary>
        public string position { get; set; }
        /// <summary>
        /// Stored on its own: it is not built from firstName, lastName or nickName, and changing
        /// those leaves this value as it was. A display that reads name and one that reads
        /// firstName can therefore disagree.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Text keeps leading zeros, so "07" and "7" are distinct keys here, while int.Parse maps
        /// both to 7. Converting before grouping or matching on this value can merge two different
        /// entries.
        /// </summary>
        public string carNum { get; set; }
        /// <summary>
        /// Lap arithmetic needs a parse and a write-back: with laps "41", int.Parse gives 41 and
        /// adding one gives 42. The property only changes once "42" is assigned back as a string.
        /// </summary>
        public string laps { get; set; }
        /// <summary>
        /// This class fixes no time format, and comparing two of these strings ordinally compares
        /// characters, not amounts. For example, "9.5" sorts after "10.2" even though 9.5 is the
        /// smaller number.
        /// </summary>
        public string lapTime { get; set; }
        public string elapsedTime { get; set; }
        public string pace { get; set; }
        /// <summary>
        /// Not derived from lapTime: assigning a new lapTime leaves fastLap unchanged.
        /// </summary>
        public string fastLap { get; set; }
        public string eqn { get; set; }
        /// <summary>
        /// If read as a bool, bool.Parse accepts "True" or "false" in any letter case but throws
        /// FormatException on "1" or "yes", and ArgumentNullException on null. bool.TryParse
        /// returns false for all three, so the choice of parser decides whether bad text fails
        /// loudly.
        /// </summary>
        public string done { get; set; }
        public string checkedIn { get; set; }
        /// <summary>
        /// With ==, two strings match only when they are ordinally and case-sensitively equal, so
        /// "12" and "012" are different keys. The same holds for raceLID, classLID, driverID and
        /// classID below.
        /// </summary>
        public string driverLID { get; set; }
        public string numPicks { get; set; }
        public string country { get; set; }
        public string sponsor { get; set; }
        public string avgLap { get; set; }
        /// <summary>
        /// This is one of three separate values with this root, alongside
        /// differencePositionAboveInClass and differencePositionAboveOverall near the end. Each is
        /// set independently and none is copied from another, so a caller must read the one its
        /// source fills.
        /// </summary>
        public string differencePositionAbove { get; set; }
        public string fastLapOn { get; set; }
        public string broken { get; set; }
        public string top3 { get; set; }
        /// <summary>
        /// Numeric text depends on the culture used to parse it. double.Parse("3,5",
        /// CultureInfo.InvariantCulture) returns 35 because the comma is read as a group separator,
        /// while a culture with a comma decimal separator returns 3.5. The same applies to
        /// temperature and every other numeric-looking string here.
        /// </summary>
        public string voltage { get; set; }
        public string temperature { get; set; }
        /// <summary>
        /// Starts the first of 20 sector blocks, s1 to s20, each with the same 13 suffixes in the
        /// same order, from Time through FastestTimeToSectorPersonal. Adding a sector s21 means
        /// declaring all 13 properties to the same pattern. Code that builds names from a sector
        /// number must stay within 1 to 20.
        /// </summary>
        public string s1Time { get; set; }
        public string s1ElapsedTime { get; set; }
        /// <summary>
        /// Time, ElapsedTime and DateTime are three independent texts for the same sector, and none
        /// is computed from the others. A caller that updates one has to update the rest itself to
        /// keep them in step.
        /// </summary>
        public string s1DateTime { get; set; }
        /// <summary>
        /// Per-sector positions sit beside the driver-level position, positionOverall and
        /// positionInClass. Nothing here reconciles them, so a sector position can differ from the
        /// driver-level ones.
        /// </summary>
        public string s1PositionOverall { get; set; }
        public string s1PositionInClass { get; set; }
        /// <summary>
        /// The four gap properties per sector cross two choices, leader or preceding and overall or
        /// in class, giving four values. Each must be filled separately, and a null one says
        /// nothing about the other three.
        /// </summary>
        public string s1TimeBehindLeaderOverall { get; set; }
        public string s1TimeBehindLeaderInClass { get; set; }
        public string s1TimeBedhindPrecedingOverall { get; set; }
        public string s1TimeBehindPrecedingInClass { get; set; }
        /// <summary>
        /// The overall and personal fastest flags are separate strings. Both can hold a
        /// true-looking value at once, or disagree with FastestSectorTimePersonal, and nothing here
        /// checks them against each other.
        /// </summary>
        public string s1IsFastestSectorOverall { get; set; }
        public string s1IsFastestSectorPersonal { get; set; }
        /// <summary>
        /// FastestSectorTimePersonal and FastestTimeToSectorPersonal are distinct properties whose
        /// names differ only in word order. Code that builds these names from parts must use each
        /// exact name, or Type.GetProperty returns null.
        /// </summary>
        public string s1FastestSectorTimePersonal { get; set; }
        public string s1FastestTimeToSectorPersonal { get; set; }
        /// <summary>
        /// Repeats the s1 layout for sector 2. Each later block through s20 uses the same 13
        /// suffixes, so sector number n maps to names such as "s" + n + "Time", which is "s2Time"
        /// for n = 2.
        /// </summary>
        public string s2Time { get; set; }
        public string s2ElapsedTime { get; set; }
        public string s2DateTime { get; set; }
        public string s2PositionOverall { get; set; }
        public string s2PositionInClass { get; set; }
        public string s2TimeBehindLeaderOverall { get; set; }
        public string s2TimeBehindLeaderInClass { get; set; }
        public string s2TimeBedhindPrecedingOverall { get; set; }
        public string s2TimeBehindPrecedingInClass { get; set; }
        public string s2IsFastestSectorOverall { get; set; }
        public string s2IsFastestSectorPersonal { get; set; }
        public string s2FastestSectorTimePersonal { get; set; }
        public string s2FastestTimeToSectorPersonal { get; set; }
        public string s3Time { get; set; }
        public string s3ElapsedTime { get; set; }
        public string s3DateTime { get; set; }
        public string s3PositionOverall { get; set; }
        public string s3PositionInClass { get; set; }
        public string s3TimeBehindLeaderOverall { get; set; }
        public string s3TimeBehindLeaderInClass { get; set; }
        public string s3TimeBedhindPrecedingOverall { get; set; }
        public string s3TimeBehindPrecedingInClass { get; set; }
        public string s3IsFastestSectorOverall { get; set; }
        public string s3IsFastestSectorPersonal { get; set; }
        public string s3FastestSectorTimePersonal { get; set; }
        public string s3FastestTimeToSectorPersonal { get; set; }
        public string s4Time { get; set; }
        public string s4ElapsedTime { get; set; }
        public string s4DateTime { get; set; }
        public string s4PositionOverall { get; set; }
        public string s4PositionInClass { get; set; }
        public string s4TimeBehindLeaderOverall { get; set; }
        public string s4TimeBehindLeaderInClass { get; set; }
        public string s4TimeBedhindPrecedingOverall { get; set; }
        public string s4TimeBehindPrecedingInClass { get; set; }
        public string s4IsFastestSectorOverall { get; set; }
        public string s4IsFastestSectorPersonal { get; set; }
        public string s4FastestSectorTimePersonal { get; set; }
        public string s4FastestTimeToSectorPersonal { get; set; }
        public string s5Time { get; set; }
        public string s5ElapsedTime { get; set; }
        public string s5DateTime { get; set; }
        public string s5PositionOverall { get; set; }
        public string s5PositionInClass { get; set; }
        public string s5TimeBehindLeaderOverall { get; set; }
        public string s5TimeBehindLeaderInClass { get; set; }
        public string s5TimeBedhindPrecedingOverall { get; set; }
        public string s5TimeBehindPrecedingInClass { get; set; }
        public string s5IsFastestSectorOverall { get; set; }
        public string s5IsFastestSectorPersonal { get; set; }
        public string s5FastestSectorTimePersonal { get; set; }
        public string s5FastestTimeToSectorPersonal { get; set; }
        public string s6Time { get; set; }
        public string s6ElapsedTime { get; set; }
        public string s6DateTime { get; set; }
        public string s6PositionOverall { get; set; }
        public string s6PositionInClass { get; set; }
        public string s6TimeBehindLeaderOverall { get; set; }
        public string s6TimeBehindLeaderInClass { get; set; }
        public string s6TimeBedhindPrecedingOverall { get; set; }
        public string s6TimeBehindPrecedingInClass { get; set; }
        public string s6IsFastestSectorOverall { get; set; }
        public string s6IsFastestSectorPersonal { get; set; }
        public string s6FastestSectorTimePersonal { get; set; }
        public string s6FastestTimeToSectorPersonal { get; set; }
        public string s7Time { get; set; }
        public string s7ElapsedTime { get; set; }
        public string s7DateTime { get; set; }
        public string s7PositionOverall { get; set; }
        public string s7PositionInClass { get; set; }
        public string s7TimeBehindLeaderOverall { get; set; }
        public string s7TimeBehindLeaderInClass { get; set; }
        public string s7TimeBedhindPrecedingOverall { get; set; }
        public string s7TimeBehindPrecedingInClass { get; set; }
        public string s7IsFastestSectorOverall { get; set; }
        public string s7IsFastestSectorPersonal {  get; set; }
        public string s7FastestSectorTimePersonal { get; set; }
        public string s7FastestTimeToSectorPersonal { get; set; }
        public string s8Time { get; set; }
        public string s8ElapsedTime { get; set; }
        public string s8DateTime { get; set; }
        public string s8PositionOverall { get; set; }
        public string s8PositionInClass { get; set; }
        public string s8TimeBehindLeaderOverall { get; set; }
        public string s8TimeBehindLeaderInClass { get; set; }
        public string s8TimeBedhindPrecedingOverall { get; set; }
        public string s8TimeBehindPrecedingInClass { get; set; }
        public string s8IsFastestSectorOverall { get; set; }
        public string s8IsFastestSectorPersonal { get; set; }
        public string s8FastestSectorTimePersonal { get; set; }
        public string s8FastestTimeToSectorPersonal { get; set; }
        public string s9Time { get; set; }
        public string s9ElapsedTime { get; set; }
        public string s9DateTime { get; set; }
        public string s9PositionOverall { get; set; }
        public string s9PositionInClass { get; set; }
        public string s9TimeBehindLeaderOverall { get; set; }
        public string s9TimeBehindLeaderInClass { get; set; }
        public string s9TimeBedhindPrecedingOverall { get; set; }
        public string s9TimeBehindPrecedingInClass { get; set; }
        public string s9IsFastestSectorOverall { get; set; }
        public string s9IsFastestSectorPersonal { get; set; }
        public string s9FastestSectorTimePersonal { get; set;}
        public string s9FastestTimeToSectorPersonal { get; set; }
        /// <summary>
        /// From here the sector number has two digits, so sorting property names ordinally puts
        /// "s10Time" before "s2Time". Code that walks the sectors in order has to build names from
        /// the number, not sort the names it finds.
        /// </summary>
        public string s10Time { get; set; }
        public string s10ElapsedTime { get; set; }
        public string s10DateTime { get; set; }
        public string s10PositionOverall { get; set; }
        public string s10PositionInClass { get; set; }
        public string s10TimeBehindLeaderOverall { get; set; }
        public string s10TimeBehindLeaderInClass { get; set; }
        public string s10TimeBedhindPrecedingOverall { get; set; }
        public string s10TimeBehindPrecedingInClass { get; set; }
        public string s10IsFastestSectorOverall { get; set; }
        public string s10IsFastestSectorPersonal { get; set; }
        public string s10FastestSectorTimePersonal { get; set; }
        public string s10FastestTimeToSectorPersonal { get; set; }
        public string s11Time { get; set; }
        public string s11ElapsedTime { get; set; }
        public string s11DateTime { get; set; }
        public string s11PositionOverall { get; set; }
        public string s11PositionInClass { get; set; }
        public string s11TimeBehindLeaderOverall { get; set; }
        public string s11TimeBehindLeaderInClass { get; set; }
        public string s11TimeBedhindPrecedingOverall { get; set; }
        public string s11TimeBehindPrecedingInClass { get; set; }
        public string s11IsFastestSectorOverall { get; set; }
        public string s11IsFastestSectorPersonal { get; set; }
        public string s11FastestSectorTimePersonal { get; set; }
        public string s11FastestTimeToSectorPersonal { get; set; }
        public string s12Time { get; set; }
        public string s12ElapsedTime { get; set; }
        public string s12DateTime { get; set; }
        public string s12PositionOverall { get; set; }
        public string s12PositionInClass { get; set; }
        public string s12TimeBehindLeaderOverall { get; set; }
        public string s12TimeBehindLeaderInClass { get; set; }
        public string s12TimeBedhindPrecedingOverall { get; set; }
        public string s12TimeBehindPrecedingInClass { get; set; }
        public string s12IsFastestSectorOverall { get; set; }
        public string s12IsFastestSectorPersonal { get; set; }
        public string s12FastestSectorTimePersonal { get; set; }
        public string s12FastestTimeToSectorPersonal { get; set; }
        public string s13Time { get; set; }
        public string s13ElapsedTime { get; set; }
        public string s13DateTime { get; set; }
        public string s13PositionOverall { get; set; }
        public string s13PositionInClass { get; set; }
        public string s13TimeBehindLeaderOverall { get; set; }
        public string s13TimeBehindLeaderInClass { get; set; }
        public string s13TimeBedhindPrecedingOverall { get; set; }
        public string s13TimeBehindPrecedingInClass { get; set; }
        public string s13IsFastestSectorOverall { get; set; }
        public string s13IsFastestSectorPersonal { get; set; }
        public string s13FastestSectorTimePersonal { get; set; }
        public string s13FastestTimeToSectorPersonal { get; set; }
        public string s14Time { get; set; }
        public string s14ElapsedTime { get; set; }
        public string s14DateTime { get; set; }
        public string s14PositionOverall { get; set; }
        public string s14PositionInClass { get; set; }
        public string s14TimeBehindLeaderOverall { get; set; }
        public string s14TimeBehindLeaderInClass { get; set; }
        public string s14TimeBedhindPrecedingOverall { get; set; }
        public string s14TimeBehindPrecedingInClass { get; set; }
        public string s14IsFastestSectorOverall { get; set; }
        public string s14IsFastestSectorPersonal { get; set; }
        public string s14FastestSectorTimePersonal { get; set; }
        public string s14FastestTimeToSectorPersonal { get; set; }
        public string s15Time { get; set; }
        public string s15ElapsedTime { get; set; }
        public string s15DateTime { get; set; }
        public string s15PositionOverall { get; set; }
        public string s15PositionInClass { get; set; }
        public string s15TimeBehindLeaderOverall { get; set; }
        public string s15TimeBehindLeaderInClass { get; set; }
        public string s15TimeBedhindPrecedingOverall { get; set; }
        public string s15TimeBehindPrecedingInClass { get; set; }
        public string s15IsFastestSectorOverall { get; set; }
        public string s15IsFastestSectorPersonal { get; set; }
        public string s15FastestSectorTimePersonal { get; set; }
        public string s15FastestTimeToSectorPersonal { get; set; }
        public string s16Time { get; set; }
        public string s16ElapsedTime { get; set; }
        public string s16DateTime { get; set; }
        public string s16PositionOverall { get; set; }
        public string s16PositionInClass { get; set; }
        public string s16TimeBehindLeaderOverall { get; set; }
        public string s16TimeBehindLeaderInClass { get; set; }
        public string s16TimeBedhindPrecedingOverall { get; set; }
        public string s16TimeBehindPrecedingInClass { get; set; }
        public string s16IsFastestSectorOverall { get; set; }
        public string s16IsFastestSectorPersonal { get; set; }
        public string s16FastestSectorTimePersonal { get; set; }
        public string s16FastestTimeToSectorPersonal { get; set; }
        public string s17Time { get; set; }
        public string s17ElapsedTime { get; set; }
        public string s17DateTime { get; set; }
        public string s17PositionOverall { get; set; }
        public string s17PositionInClass { get; set; }
        public string s17TimeBehindLeaderOverall { get; set; }
        public string s17TimeBehindLeaderInClass { get; set; }
        public string s17TimeBedhindPrecedingOverall { get; set; }
        public string s17TimeBehindPrecedingInClass { get; set; }
        public string s17IsFastestSectorOverall { get; set; }
        public string s17IsFastestSectorPersonal { get; set; }
        public string s17FastestSectorTimePersonal { get; set; }
        public string s17FastestTimeToSectorPersonal { get; set; }
        public string s18Time { get; set; }
        public string s18ElapsedTime { get; set; }
        public string s18DateTime { get; set; }
        public string s18PositionOverall { get; set; }
        public string s18PositionInClass { get; set; }
        public string s18TimeBehindLeaderOverall { get; set; }
        public string s18TimeBehindLeaderInClass { get; set; }
        public string s18TimeBedhindPrecedingOverall { get; set; }
        public string s18TimeBehindPrecedingInClass { get; set; }
        public string s18IsFastestSectorOverall { get; set; }
        public string s18IsFastestSectorPersonal { get; set; }
        public string s18FastestSectorTimePersonal { get; set; }
        public string s18FastestTimeToSectorPersonal { get; set; }
        public string s19Time { get; set; }
        public string s19ElapsedTime { get; set; }
        public string s19DateTime { get; set; }
        public string s19PositionOverall { get; set; }
        public string s19PositionInClass { get; set; }
        public string s19TimeBehindLeaderOverall { get; set; }
        public string s19TimeBehindLeaderInClass { get; set; }
        public string s19TimeBedhindPrecedingOverall { get; set; }
        public string s19TimeBehindPrecedingInClass { get; set; }
        public string s19IsFastestSectorOverall { get; set; }
        public string s19IsFastestSectorPersonal { get; set; }
        public string s19FastestSectorTimePersonal { get; set; }
        public string s19FastestTimeToSectorPersonal { get; set; }
        /// <summary>
        /// This is the last sector block: the s-prefixed properties end at s20, so
        /// GetProperty("s21Time") returns null. Data for any later sector has no slot in this
        /// class.
        /// </summary>
        public string s20Time { get; set; }
        public string s20ElapsedTime { get; set; }
        public string s20DateTime { get; set; }
        public string s20PositionOverall { get; set; }
        public string s20PositionInClass { get; set; }
        public string s20TimeBehindLeaderOverall { get; set; }
        public string s20TimeBehindLeaderInClass { get; set; }
        public string s20TimeBedhindPrecedingOverall { get; set; }
        public string s20TimeBehindPrecedingInClass { get; set; }
        public string s20IsFastestSectorOverall { get; set; }
        public string s20IsFastestSectorPersonal { get; set; }
        public string s20FastestSectorTimePersonal { get; set; }
        public string s20FastestTimeToSectorPersonal { get; set; }
        /// <summary>
        /// Held as text with no tie to the numbered blocks, and changing it does not select or
        /// clear any s-block. If its value is a sector number, the caller maps it to a block
        /// itself, for example "3" to s3Time through s3FastestTimeToSectorPersonal.
        /// </summary>
        public string currentSector { get; set; }
        /// <summary>
        /// The four pit-lane values are unrelated strings. A caller that increments pitLaneCount
        /// from "2" parses to 2, adds 1 and writes "3" back, and pitLaneActive, pitLaneTime and
        /// pitLaneLastEnterTime do not follow on their own.
        /// </summary>
        public string pitLaneActive { get; set; }
        public string pitLaneTime { get; set; }
        public string pitLaneCount { get; set; }
        public string pitLaneLastEnterTime { get; set; }
        /// <summary>
        /// These have the same names as the color properties of DriverGPSData, but the two classes
        /// share no storage or copying. A color changed here does not reach a DriverGPSData
        /// instance.
        /// </summary>
        public string primaryColor { get; set; }
        public string secondaryColor { get; set; }
        /// <summary>
        /// Fastest and latest speed values are separate properties. latestSpeedTrapKph and
        /// latestSpeedTrapNumber further down are never compared with this one, so a higher latest
        /// value leaves this property unchanged.
        /// </summary>
        public string fastestSpeedTrapKph { get; set; }
        public string fastestRaceLineKph { get; set; }
        public string dq { get; set; }
        /// <summary>
        /// Each instance keeps its own copy, so nothing stops several drivers from holding a
        /// true-looking value together, or none at all. Any one-at-a-time rule has to be kept by
        /// the code that sets it.
        /// </summary>
        public string isActiveCamDriver { get; set; }
        public string cameraGridOrderNumber { get; set; }
        /// <summary>
        /// Counted separately from isCurrentLapJoker at the end of the class; setting that flag
        /// does not change this count.
        /// </summary>
        public string jokerLaneCount { get; set; }
        public string nickName { get; set; }
        /// <summary>
        /// The three averages are stored, not computed. They read neither lapTime nor any sector
        /// field, so they stay as assigned when lap values change.
        /// </summary>
        public string top5Avg { get; set; }
        public string top10Avg { get; set; }
        public string top15Avg { get; set; }
        public string className { get; set; }
        public string globalManufacturerID { get; set; }
        public string globalChassisManufacturerID { get; set; }
        /// <summary>
        /// Sits apart from differenceLeaderInClass and differenceLeaderOverall further down, with
        /// no link between the three. Code reading one form gets null if its source filled only
        /// another.
        /// </summary>
        public string differenceLeader { get; set; }
        public string americanMotorcyclistAssociationNumber { get; set; }
        public string sanctioningBodyID { get; set; }
        public string top2Consecutive { get; set; }
        /// <summary>
        /// driverID and driverLID, like classID and classLID, are two separate properties. Nothing
        /// copies between them, and equality on either is plain string equality.
        /// </summary>
        public string driverID { get; set; }
        public string raceLID { get; set; }
        public string classID { get; set; }
        public string classLID { get; set; }
        /// <summary>
        /// Date and time text is parsed by whoever reads it. DateTime.Parse uses the current
        /// culture unless one is passed, so a day and month order that differs between cultures can
        /// turn the same string into two different moments.
        /// </summary>
        public string staggeredStartDateTime { get; set; }
        public string estimatedFinishTime { get; set; }
        public string positionInClass { get; set; }
        public string RT { get; set; }
        public string ET { get; set; }
        public string DialIn { get; set; }
        public string ETDI { get; set; }
        public string MPH { get; set; }
        public string Margin { get; set; }
        public string WL { get; set; }
        public string laneNumber { get; set; }
        public string isFalseStart { get; set; }
        public string sixtyFootTime { get; set; }
        public string midElapsedTime { get; set; }
        /// <summary>
        /// A second overall position beside position at the top. They are separate properties, so a
        /// source that fills only one leaves the other null.
        /// </summary>
        public string positionOverall { get; set; }
        /// <summary>
        /// A signed value parses as expected: double.Parse("-1.5", CultureInfo.InvariantCulture)
        /// gives -1.5. Adding it to any time here means parsing that time too, since both are text.
        /// </summary>
        public string adjustmentSeconds { get; set; }
        public string teamName { get; set; }
        public string latestSpeedTrapNumber { get; set; }
        public string latestSpeedTrapKph { get; set; }
        public string differencePositionAboveInClass { get; set; }
        public string differenceLeaderInClass { get; set; }
        public string differencePositionAboveOverall { get; set; }
        public string differenceLeaderOverall { get; set; }
        /// <summary>
        /// firstName and lastName are not joined into name. A display built as firstName + " " +
        /// lastName gives a leading or trailing space when one of them is null, because C# string
        /// concatenation treats null as empty.
        /// </summary>
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string hometown { get; set; }
        /// <summary>
        /// Age is text as well: int.Parse throws FormatException on an empty string and
        /// ArgumentNullException on null, while int.TryParse returns false for both.
        /// </summary>
        public string age { get; set; }
        /// <summary>
        /// int.Parse accepts a leading sign, so "+2" gives 2 and "-3" gives -3. Ordinal order of
        /// the raw strings puts "+2" before "-3" because '+' is 0x2B and '-' is 0x2D, which is
        /// unrelated to their numeric order.
        /// </summary>
        public string positionChangeSinceLastLap { get; set; }
        public string chaseTopGroup { get; set; }
        public string chaseBottomGroup { get; set; }
        /// <summary>
        /// The best-lap and fastest-sector flags in this run are independent strings, not derived
        /// from lapTime, fastLap or the s-blocks. Nothing clears them when a later lap arrives.
        /// </summary>
        public string isLastLapBestOverall { get; set; }
        public string isLastLapBestPersonal { get; set; }
        public string isFastestLapBestOverall { get; set; }
        /// <summary>
        /// isDNS and isDNF are separate strings, so nothing prevents both from holding a
        /// true-looking value at once.
        /// </summary>
        public string isDNS { get; set; }
        public string isDNF { get; set; }
        public string isFastestTimeToSectorOverall { get; set; }
        public string isFastestTimeToSectorPersonal { get; set; }
        /// <summary>
        /// Stored, not counted: it does not follow changes to laps or position.
        /// </summary>
        public string lapsLed { get; set; }
        public string differenceHoleShotPositionToPositionOverall { get; set; }

        /// <summary>
        /// Starts 20 segment blocks, sg1 to sg20, each with 6 properties: Time, ElapsedTime,
        /// DateTime, two fastest flags and FastestSegmentTimePersonal. Unlike the sector blocks
        /// they have no positions and no gaps, so a name built from a sector suffix, such as
        /// "sg1PositionOverall", matches no property.
        /// </summary>
        public string sg1Time { get; set; }
        public string sg1ElapsedTime { get; set; }
        public string sg1DateTime { get; set; }
        public string sg1IsFastestSegmentOverall { get; set; }
        public string sg1IsFastestSegmentPersonal { get; set; }
        public string sg1FastestSegmentTimePersonal { get; set; }

        public string sg2Time { get; set; }
        public string sg2ElapsedTime { get; set; }
        public string sg2DateTime { get; set; }
        public string sg2IsFastestSegmentOverall { get; set; }
        public string sg2IsFastestSegmentPersonal { get; set; }
        public string sg2FastestSegmentTimePersonal { get; set; }

        public string sg3Time { get; set; }
        public string sg3ElapsedTime { get; set; }
        public string sg3DateTime { get; set; }
        public string sg3IsFastestSegmentOverall { get; set; }
        public string sg3IsFastestSegmentPersonal { get; set; }
        public string sg3FastestSegmentTimePersonal { get; set; }

        public string sg4Time { get; set; }
        public string sg4ElapsedTime { get; set; }
        public string sg4DateTime { get; set; }
        public string sg4IsFastestSegmentOverall { get; set; }
        public string sg4IsFastestSegmentPersonal { get; set; }
        public string sg4FastestSegmentTimePersonal { get; set; }

        public string sg5Time { get; set; }
        public string sg5ElapsedTime { get; set; }
        public string sg5DateTime { get; set; }
        public string sg5IsFastestSegmentOverall { get; set; }
        public string sg5IsFastestSegmentPersonal { get; set; }
        public string sg5FastestSegmentTimePersonal { get; set; }

        public string sg6Time { get; set; }
        public string sg6ElapsedTime { get; set; }
        public string sg6DateTime { get; set; }
        public string sg6IsFastestSegmentOverall { get; set; }
        public string sg6IsFastestSegmentPersonal { get; set; }
        public string sg6FastestSegmentTimePersonal { get; set; }

        public string sg7Time { get; set; }
        public string sg7ElapsedTime { get; set; }
        public string sg7DateTime { get; set; }
        public string sg7IsFastestSegmentOverall { get; set; }
        public string sg7IsFastestSegmentPersonal { get; set; }
        public string sg7FastestSegmentTimePersonal { get; set; }

        public string sg8Time { get; set; }
        public string sg8ElapsedTime { get; set; }
        public string sg8DateTime { get; set; }
        public string sg8IsFastestSegmentOverall { get; set; }
        public string sg8IsFastestSegmentPersonal { get; set; }
        public string sg8FastestSegmentTimePersonal { get; set; }

        public string sg9Time { get; set; }
        public string sg9ElapsedTime { get; set; }
        public string sg9DateTime { get; set; }
        public string sg9IsFastestSegmentOverall { get; set; }
        public string sg9IsFastestSegmentPersonal { get; set; }
        public string sg9FastestSegmentTimePersonal { get; set; }

        /// <summary>
        /// Two-digit segment numbers start here and sort the same way as s10: "sg10Time" comes
        /// before "sg2Time" in ordinal order.
        /// </summary>
        public string sg10Time { get; set; }
        public string sg10ElapsedTime { get; set; }
        public string sg10DateTime { get; set; }
        public string sg10IsFastestSegmentOverall { get; set; }
        public string sg10IsFastestSegmentPersonal { get; set; }
        public string sg10FastestSegmentTimePersonal { get; set; }

        public string sg11Time { get; set; }
        public string sg11ElapsedTime { get; set; }
        public string sg11DateTime { get; set; }
        public string sg11IsFastestSegmentOverall { get; set; }
        public string sg11IsFastestSegmentPersonal { get; set; }
        public string sg11FastestSegmentTimePersonal { get; set; }

        public string sg12Time { get; set; }
        public string sg12ElapsedTime { get; set; }
        public string sg12DateTime { get; set; }
        public string sg12IsFastestSegmentOverall { get; set; }
        public string sg12IsFastestSegmentPersonal { get; set; }
        public string sg12FastestSegmentTimePersonal { get; set; }

        public string sg13Time { get; set; }
        public string sg13ElapsedTime { get; set; }
        public string sg13DateTime { get; set; }
        public string sg13IsFastestSegmentOverall { get; set; }
        public string sg13IsFastestSegmentPersonal { get; set; }
        public string sg13FastestSegmentTimePersonal { get; set; }

        public string sg14Time { get; set; }
        public string sg14ElapsedTime { get; set; }
        public string sg14DateTime { get; set; }
        public string sg14IsFastestSegmentOverall { get; set; }
        public string sg14IsFastestSegmentPersonal { get; set; }
        public string sg14FastestSegmentTimePersonal { get; set; }

        public string sg15Time { get; set; }
        public string sg15ElapsedTime { get; set; }
        public string sg15DateTime { get; set; }
        public string sg15IsFastestSegmentOverall { get; set; }
        public string sg15IsFastestSegmentPersonal { get; set; }
        public string sg15FastestSegmentTimePersonal { get; set; }

        public string sg16Time { get; set; }
        public string sg16ElapsedTime { get; set; }
        public string sg16DateTime { get; set; }
        public string sg16IsFastestSegmentOverall { get; set; }
        public string sg16IsFastestSegmentPersonal { get; set; }
        public string sg16FastestSegmentTimePersonal { get; set; }

        public string sg17Time { get; set; }
        public string sg17ElapsedTime { get; set; }
        public string sg17DateTime { get; set; }
        public string sg17IsFastestSegmentOverall { get; set; }
        public string sg17IsFastestSegmentPersonal { get; set; }
        public string sg17FastestSegmentTimePersonal { get; set; }

        public string sg18Time { get; set; }
        public string sg18ElapsedTime { get; set; }
        public string sg18DateTime { get; set; }
        public string sg18IsFastestSegmentOverall { get; set; }
        public string sg18IsFastestSegmentPersonal { get; set; }
        public string sg18FastestSegmentTimePersonal { get; set; }

        public string sg19Time { get; set; }
        public string sg19ElapsedTime { get; set; }
        public string sg19DateTime { get; set; }
        public string sg19IsFastestSegmentOverall { get; set; }
        public string sg19IsFastestSegmentPersonal { get; set; }
        public string sg19FastestSegmentTimePersonal { get; set; }

        /// <summary>
        /// This is the last segment block. sg21 names match no property, so a segment number past
        /// 20 has no slot here.
        /// </summary>
        public string sg20Time { get; set; }
        public string sg20ElapsedTime { get; set; }
        public string sg20DateTime { get; set; }
        public string sg20IsFastestSegmentOverall { get; set; }
        public string sg20IsFastestSegmentPersonal { get; set; }
        public string sg20FastestSegmentTimePersonal { get; set; }
        /// <summary>
        /// Like currentSector, this is plain text with no link to the sg blocks, so changing it
        /// selects, clears or validates nothing.
        /// </summary>
        public string currentSegment { get; set; }
        public string isCurrentLapJoker { get; set; }

    }
}
