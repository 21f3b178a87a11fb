/*
 * Maps one row of the TimingColumnSetting table that lays out the live timing grid. Most columns
 * are a pair: a Visible flag that shows or hides the column and an OrderNumber that places it.
 * Position, car number and permanent car number have only an order number. Laps and AdjustmentLaps
 * add a ButtonsVisible flag, and the three Details flags at the end have no order number. Sectors
 * and segments get twenty fixed slots each. No attribute or code here keeps order numbers unique,
 * contiguous or positive.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace TorteRex.ScoringEngine.Model;

/// <summary>
/// Visibility and column-ordering configuration for the live timing grid.
/// </summary>
[Table("TimingColumnSetting")]
public class TimingColumnSetting
{
	[Key]
	public long LID { get; set; }

	/// <summary>
	/// QueueStartCheckbox opens the class's Visible/OrderNumber pairs. The flag and the number are
	/// independent, so a hidden column keeps its order number.
	/// </summary>
	public bool QueueStartCheckboxVisible { get; set; }

	public long QueueStartCheckboxOrderNumber { get; set; }

	/// <summary>
	/// No PositionVisible flag exists, so this class offers no way to hide the position column,
	/// only to place it.
	/// </summary>
	public long PositionOrderNumber { get; set; }

	public bool TransPaceVisible { get; set; }

	public long TransPaceOrderNumber { get; set; }

	/// <summary>
	/// Like PositionOrderNumber, CarNumber and PermanentCarNumber carry an order number without a
	/// visibility flag.
	/// </summary>
	public long CarNumberOrderNumber { get; set; }

	public long PermanentCarNumberOrderNumber { get; set; }

	/// <summary>
	/// From here on each column again has both properties, declared flag first and order number
	/// second.
	/// </summary>
	public bool DriverPictureVisible { get; set; }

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

	public bool DialInTimeVisible { get; set; }

	public long DialInTimeOrderNumber { get; set; }

	public bool ReactionTimeVisible { get; set; }

	public long ReactionTimeOrderNumber { get; set; }

	public bool SixtyFootTimeVisible { get; set; }

	public long SixtyFootTimeOrderNumber { get; set; }

	public bool MidElapsedTimeVisible { get; set; }

	public long MidElapsedTimeOrderNumber { get; set; }

	public bool FinalElapsedTimeVisible { get; set; }

	public long FinalElapsedTimeOrderNumber { get; set; }

	public bool HoleShotTimeVisible { get; set; }

	public long HoleShotTimeOrderNumber { get; set; }

	/// <summary>
	/// Laps has two visibility flags, LapsVisible for the column and LapsButtonsVisible for its
	/// buttons, and both share LapsOrderNumber. The class does not stop the buttons flag from being
	/// true while the column is hidden.
	/// </summary>
	public bool LapsVisible { get; set; }

	public bool LapsButtonsVisible { get; set; }

	public long LapsOrderNumber { get; set; }

	/// <summary>
	/// AdjustmentLaps repeats the Laps layout with its own column flag, buttons flag and order
	/// number.
	/// </summary>
	public bool AdjustmentLapsVisible { get; set; }

	public bool AdjustmentLapsButtonsVisible { get; set; }

	public long AdjustmentLapsOrderNumber { get; set; }

	public bool AdjustmentTimeVisible { get; set; }

	public long AdjustmentTimeOrderNumber { get; set; }

	public bool LapTimeVisible { get; set; }

	public long LapTimeOrderNumber { get; set; }

	public bool SpeedVisible { get; set; }

	public long SpeedOrderNumber { get; set; }

	/// <summary>
	/// GPSSpeed and Speed are separate columns, each with its own flag and position.
	/// </summary>
	public bool GPSSpeedVisible { get; set; }

	public long GPSSpeedOrderNumber { get; set; }

	public bool RaceLineVisible { get; set; }

	public long RaceLineOrderNumber { get; set; }

	/// <summary>
	/// Sector1 to Sector20 are twenty fixed slots with one Visible/OrderNumber pair each, so a
	/// twenty-first sector would need two new properties and columns.
	/// </summary>
	public bool Sector1Visible { get; set; }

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

	/// <summary>
	/// This is the last sector slot. The segment slots that follow use the same numbering from 1 to
	/// 20.
	/// </summary>
	public bool Sector20Visible { get; set; }

	public long Sector20OrderNumber { get; set; }

	/// <summary>
	/// Segment1 to Segment20 mirror the sector slots exactly, as twenty Visible/OrderNumber pairs
	/// stored in separate columns.
	/// </summary>
	public bool Segment1Visible { get; set; }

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
	/// After the segment slots, the remaining columns return to named pairs, one per column.
	/// </summary>
	public bool JokerLaneVisible { get; set; }

	public long JokerLaneOrderNumber { get; set; }

	public bool PitTimeVisible { get; set; }

	public long PitTimeOrderNumber { get; set; }

	public bool PitLastVisible { get; set; }

	public long PitLastOrderNumber { get; set; }

	public bool PaceVisible { get; set; }

	public long PaceOrderNumber { get; set; }

	public bool BehindLeadVisible { get; set; }

	public long BehindLeadOrderNumber { get; set; }

	public bool BehindNextVisible { get; set; }

	public long BehindNextOrderNumber { get; set; }

	/// <summary>
	/// TimeVisible, ClockUpVisible and ClockDownVisible are three separate columns, so any mix of
	/// them can be shown at once.
	/// </summary>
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

	/// <summary>
	/// Top2Consecutive and Top3Consecutive are separate columns, each with its own flag and
	/// position.
	/// </summary>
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
	/// The Top5, Top10 and Top15 averages are three independent columns rather than one column with
	/// a setting.
	/// </summary>
	public bool Top5AverageVisible { get; set; }

	public long Top5AverageOrderNumber { get; set; }

	public bool Top10AverageVisible { get; set; }

	public long Top10AverageOrderNumber { get; set; }

	public bool Top15AverageVisible { get; set; }

	public long Top15AverageOrderNumber { get; set; }

	/// <summary>
	/// This column is named SectorOrderNumber, so its position property becomes
	/// SectorOrderNumberOrderNumber. SplitOrderNumberOrderNumber below follows the same pattern.
	/// </summary>
	public bool SectorOrderNumberVisible { get; set; }

	public long SectorOrderNumberOrderNumber { get; set; }

	/// <summary>
	/// The three sector columns here are matched by three split columns further down, each with its
	/// own Visible/OrderNumber pair.
	/// </summary>
	public bool SectorTimeSinceLastLapVisible { get; set; }

	public long SectorTimeSinceLastLapOrderNumber { get; set; }

	public bool TimePlusSectorTimeSinceLastLapVisible { get; set; }

	public long TimePlusSectorTimeSinceLastLapOrderNumber { get; set; }

	public bool SplitOrderNumberVisible { get; set; }

	public long SplitOrderNumberOrderNumber { get; set; }

	public bool SplitTimeSinceLastLapVisible { get; set; }

	public long SplitTimeSinceLastLapOrderNumber { get; set; }

	public bool TimePlusSplitTimeSinceLastLapVisible { get; set; }

	public long TimePlusSplitTimeSinceLastLapOrderNumber { get; set; }

	public bool StartPositionVisible { get; set; }

	public long StartPositionOrderNumber { get; set; }

	public bool EstimatedFinishDateTimeVisible { get; set; }

	public long EstimatedFinishDateTimeOrderNumber { get; set; }

	public bool PositionsChangedVisible { get; set; }

	public long PositionsChangedOrderNumber { get; set; }

	public bool ChargedYellowsVisible { get; set; }

	public long ChargedYellowsOrderNumber { get; set; }

	/// <summary>
	/// DetailsClassVisible, DetailsPersonalBestVisible and DetailsLapsVisible are flags only, with
	/// no order number, so nothing in this class positions them.
	/// </summary>
	public bool DetailsClassVisible { get; set; }

	public bool DetailsPersonalBestVisible { get; set; }

	public bool DetailsLapsVisible { get; set; }
}
