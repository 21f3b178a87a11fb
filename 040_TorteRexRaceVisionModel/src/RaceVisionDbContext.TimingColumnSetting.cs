/*
 * Maps one row of TimingColumnSetting, which describes the timing table's layout. For most columns
 * a Visible flag says whether it is shown and an OrderNumber gives its position. Position, car
 * number and permanent car number have only an order number, and the three Details flags have no
 * order number. Sectors and segments are spelled out as twenty fixed pairs each rather than a
 * collection, so every slot is its own table column. Nothing here limits order numbers to a range
 * or makes them unique.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.RaceVision.Model;

[Table("TimingColumnSetting")]
public class TimingColumnSetting
{
    /// <summary>
    /// As in TimingColorSetting, no generation option is declared, so EF Core's conventions govern
    /// LID.
    /// </summary>
    [Key]
    public long LID { get; set; }

    // --- Fixed Columns ---

    public long PositionOrderNumber { get; set; }
  
    /// <summary>
    /// Each pair is independent: clearing a Visible flag leaves its OrderNumber stored as it was.
    /// </summary>
    public bool TransPaceVisible { get; set; }
    public long TransPaceOrderNumber { get; set; }

    /// <summary>
    /// Car number and permanent car number have no Visible flag, so this type offers no way to hide
    /// them; only their position can change.
    /// </summary>
    public long CarNumberOrderNumber { get; set; }
    public long PermanentCarNumberOrderNumber { get; set; }

    public bool DriverPictureVisible { get; set; }
    /// <summary>
    /// Driver picture, manufacturer, chassis manufacturer and country flag follow the standard
    /// pair: a bool for visibility and a long for position.
    /// </summary>
    public long DriverPictureOrderNumber { get; set; }

    public bool ManufacturerVisible { get; set; }
    public long ManufacturerOrderNumber { get; set; }

    public bool ChassisManufacturerVisible { get; set; }
    public long ChassisManufacturerOrderNumber { get; set; }

    public bool CountryFlagVisible { get; set; }
    public long CountryFlagOrderNumber { get; set; }

    public bool GroupingsVisible { get; set; }
    public long GroupingsOrderNumber { get; set; }

    public bool DriverNameVisible { get; set; }
    public long DriverNameOrderNumber { get; set; }

    /// <summary>
    /// Laps, lap time, speed and race line complete the fixed group; as with any C# bool and long,
    /// a newly constructed object has every Visible flag false and every OrderNumber zero until
    /// set.
    /// </summary>
    public bool LapsVisible { get; set; }
    public long LapsOrderNumber { get; set; }

    public bool LapTimeVisible { get; set; }
    public long LapTimeOrderNumber { get; set; }

    public bool SpeedVisible { get; set; }
    public long SpeedOrderNumber { get; set; }

    public bool RaceLineVisible { get; set; }
    public long RaceLineOrderNumber { get; set; }

    // --- Sectors (1-20) ---
 
    public bool Sector1Visible { get; set; }
    /// <summary>
    /// Sector slots run 1 to 20 with no array behind them, so code that walks them must name each
    /// property, and adding a 21st means a new property pair and a new table column.
    /// </summary>
    public long Sector1OrderNumber { get; set; }
    
    public bool Sector2Visible { get; set; }
    public long Sector2OrderNumber { get; set; }

    public bool Sector3Visible { get; set; }
    public long Sector3OrderNumber { get; set; }

    public bool Sector4Visible { get; set; }
    public long Sector4OrderNumber { get; set; }

    public bool Sector5Visible { get; set; }
    public long Sector5OrderNumber { get; set; }

    public bool Sector6Visible { get; set; }
    public long Sector6OrderNumber { get; set; }

    public bool Sector7Visible { get; set; }
    public long Sector7OrderNumber { get; set; }

    public bool Sector8Visible { get; set; }
    public long Sector8OrderNumber { get; set; }

    public bool Sector9Visible { get; set; }
    public long Sector9OrderNumber { get; set; }

    public bool Sector10Visible { get; set; }
    public long Sector10OrderNumber { get; set; }

    public bool Sector11Visible { get; set; }
    public long Sector11OrderNumber { get; set; }

    public bool Sector12Visible { get; set; }
    public long Sector12OrderNumber { get; set; }

    public bool Sector13Visible { get; set; }
    public long Sector13OrderNumber { get; set; }

    public bool Sector14Visible { get; set; }
    public long Sector14OrderNumber { get; set; }

    public bool Sector15Visible { get; set; }
    public long Sector15OrderNumber { get; set; }

    public bool Sector16Visible { get; set; }
    public long Sector16OrderNumber { get; set; }

    public bool Sector17Visible { get; set; }
    public long Sector17OrderNumber { get; set; }

    public bool Sector18Visible { get; set; }
    public long Sector18OrderNumber { get; set; }

    public bool Sector19Visible { get; set; }
    public long Sector19OrderNumber { get; set; }

    public bool Sector20Visible { get; set; }
    public long Sector20OrderNumber { get; set; }

    // --- Segments (1-20) ---

    public bool Segment1Visible { get; set; }
    /// <summary>
    /// Segments follow the same twenty-slot pattern as sectors, with the same fixed limit.
    /// </summary>
    public long Segment1OrderNumber { get; set; }

    public bool Segment2Visible { get; set; }
    public long Segment2OrderNumber { get; set; }

    public bool Segment3Visible { get; set; }
    public long Segment3OrderNumber { get; set; }

    public bool Segment4Visible { get; set; }
    public long Segment4OrderNumber { get; set; }

    public bool Segment5Visible { get; set; }
    public long Segment5OrderNumber { get; set; }

    public bool Segment6Visible { get; set; }
    public long Segment6OrderNumber { get; set; }

    public bool Segment7Visible { get; set; }
    public long Segment7OrderNumber { get; set; }

    public bool Segment8Visible { get; set; }
    public long Segment8OrderNumber { get; set; }

    public bool Segment9Visible { get; set; }
    public long Segment9OrderNumber { get; set; }

    public bool Segment10Visible { get; set; }
    public long Segment10OrderNumber { get; set; }

    public bool Segment11Visible { get; set; }
    public long Segment11OrderNumber { get; set; }

    public bool Segment12Visible { get; set; }
    public long Segment12OrderNumber { get; set; }

    public bool Segment13Visible { get; set; }
    public long Segment13OrderNumber { get; set; }

    public bool Segment14Visible { get; set; }
    public long Segment14OrderNumber { get; set; }

    public bool Segment15Visible { get; set; }
    public long Segment15OrderNumber { get; set; }

    public bool Segment16Visible { get; set; }
    public long Segment16OrderNumber { get; set; }

    public bool Segment17Visible { get; set; }
    public long Segment17OrderNumber { get; set; }

    public bool Segment18Visible { get; set; }
    public long Segment18OrderNumber { get; set; }

    public bool Segment19Visible { get; set; }
    public long Segment19OrderNumber { get; set; }

    public bool Segment20Visible { get; set; }
    public long Segment20OrderNumber { get; set; }

    /// <summary>
    /// Joker lane, pit and pace columns come after the segments but use the same flag-and-position
    /// pair.
    /// </summary>
    public bool JokerLaneVisible { get; set; }
    public long JokerLaneOrderNumber { get; set; }

    public bool PitTimeVisible { get; set; }
    public long PitTimeOrderNumber { get; set; }

    public bool PitLastVisible { get; set; }
    public long PitLastOrderNumber { get; set; }

    public bool PaceVisible { get; set; }
    public long PaceOrderNumber { get; set; }

    // --- Timing / Gaps / Averages ---

    public bool BehindLeadVisible { get; set; }
    /// <summary>
    /// Order numbers in this group are stored exactly as given; a value equal to another column's
    /// is kept, since no uniqueness rule is declared.
    /// </summary>
    public long BehindLeadOrderNumber { get; set; }

    public bool BehindNextVisible { get; set; }
    public long BehindNextOrderNumber { get; set; }

    public bool TimeVisible { get; set; }
    public long TimeOrderNumber { get; set; }

    public bool ClockUpVisible { get; set; }
    public long ClockUpOrderNumber { get; set; }

    public bool ClockDownVisible { get; set; }
    public long ClockDownOrderNumber { get; set; }

    public bool AverageVisible { get; set; }
    public long AverageOrderNumber { get; set; }

    public bool FastVisible { get; set; }
    public long FastOrderNumber { get; set; }

    public bool Top2ConsecutiveVisible { get; set; }
    public long Top2ConsecutiveOrderNumber { get; set; }

    public bool Top3ConsecutiveVisible { get; set; }
    public long Top3ConsecutiveOrderNumber { get; set; }

    public bool LiveEQPVisible { get; set; }
    public long LiveEQPOrderNumber { get; set; }

    public bool StartEQPVisible { get; set; }
    public long StartEQPOrderNumber { get; set; }

    public bool TransponderInfoVisible { get; set; }
    public long TransponderInfoOrderNumber { get; set; }

    /// <summary>
    /// Top5, Top10 and Top15 averages are three separate columns with separate flags, not one
    /// column with a configurable count.
    /// </summary>
    public bool Top5AverageVisible { get; set; }
    public long Top5AverageOrderNumber { get; set; }

    public bool Top10AverageVisible { get; set; }
    public long Top10AverageOrderNumber { get; set; }

    public bool Top15AverageVisible { get; set; }
    public long Top15AverageOrderNumber { get; set; }

    // --- Practice / Miscellaneous ---

    public bool HoleShotTimeVisible { get; set; }
    /// <summary>
    /// Hole shot time sits in the practice and miscellaneous group but is stored the same way as
    /// any race column.
    /// </summary>
    public long HoleShotTimeOrderNumber { get; set; }

    public bool SectorOrderNumberVisible { get; set; }
    /// <summary>
    /// The column itself is named SectorOrderNumber, so adding the pattern's OrderNumber suffix
    /// gives SectorOrderNumberOrderNumber; SplitOrderNumber below follows the same rule.
    /// </summary>
    public long SectorOrderNumberOrderNumber { get; set; }

    public bool SplitOrderNumberVisible { get; set; }
    public long SplitOrderNumberOrderNumber { get; set; }

    // --- Details ---

    public bool DetailsClassVisible { get; set; }
    /// <summary>
    /// Details flags have no order numbers, so these entries can be switched on or off but have no
    /// position in the column sequence.
    /// </summary>
    public bool DetailsPersonalBestVisible { get; set; }
    public bool DetailsLapsVisible { get; set; }
}
