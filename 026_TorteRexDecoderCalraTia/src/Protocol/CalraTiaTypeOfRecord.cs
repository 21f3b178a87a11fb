/*
 * Defines named record kinds as an enum with implicitly numbered members.
 */
namespace TorteRex.Decoder.CalraTia.Protocol;

public enum CalraTiaTypeOfRecord
{
	/// <summary>
	/// Numbering starts at zero here and is the default value, so reordering shifts later values.
	/// </summary>
	PassingRecord,
	Starting,
	Ready,
	Rebooting,
	Mode,
	ControlMode,
	DebugMode,
	BoardOnlyMode,
	StartMode,
	StartDelay,
	RaceTimeout,
	RaceStart,
	RaceFinished,
	RaceReset,
	Pong,
	Version,
	GetUptime,
	SensorsEnabled,
	Error,
}
