/*
 * Turns decoder type and connection type enum values into fixed display labels through extension
 * methods. Each method maps one value to one string and returns "Unknown" for any value it does
 * not list, so callers get a label instead of an exception.
 */
using TorteRex.Decoder.Objects.Enums;

namespace TorteRex.Decoder.Shared.Helpers
{
	public static class DecoderHelper
	{
		/// <summary>
		/// Called as decoderType.TypeDisplay(). The discard arm catches unlisted values, such as an
		/// integer cast to DecoderType.
		/// </summary>
		public static string TypeDisplay(this DecoderType decoderType) => decoderType switch
		{
			DecoderType.Mock => "Mock Decoder",
			DecoderType.Mylaps_P3_Protocol => "MYLAPS (P3 Protocol)",
			DecoderType.Mylaps_Enhanced_Protocol => "MYLAPS (Enhanced Protocol)",
			DecoderType.ILap => "I-Lap",
			DecoderType.Trackmate => "Trackmate",
			DecoderType.MiberenMemory => "Miberen",
			DecoderType.ImmersionRC_Classic => "Immersion RC (Classic)",
			DecoderType.ImmersionRC_LapRF => "Immersion RC LapRF",
			DecoderType.TBS_EventTracker => "TBS EventTracker",
			DecoderType.Delta5 => "Delta 5",
			DecoderType.Chorus_RF_Laptimer => "Chorus RF Laptimer",
			DecoderType.Mylaps_Drone => "MYLAPS (Drone)",
			DecoderType.Mylaps_X2 => "MYLAPS X2",
			DecoderType.Mylaps_TranX_3 => "MYLAPS TranX-3",
			DecoderType.Mylaps_TranX_2 => "MYLAPS TranX-2",
			DecoderType.EasyLap => "EasyLAP",
			DecoderType.TorteRexDragDecoder => "TorteRex Drag Race Decoder",
			DecoderType.RaceResult => "Race Result",
			DecoderType.Portatre => "Portatree",
			DecoderType.Vostok => "Vostok",
			_ => "Unknown",
		};

		public static string ConnectionTypeDisplay(this DecoderConnectionType decoderConnectionType)
		{
			// Every case returns directly, so no break statements are needed.
			switch (decoderConnectionType)
			{
				case DecoderConnectionType.Serial:
				{
					return "Serial/USB";
				}
				case DecoderConnectionType.Ethernet:
				{
					return "Ethernet";
				}
				case DecoderConnectionType.Bluetooth:
				{
					return "Bluetooth Smart";
				}
				case DecoderConnectionType.Usb_Direct:
				{
					return "USB Direct";
				}
				// This mirrors the "Unknown" fallback in TypeDisplay for unlisted connection
				// values.
				default:
				{
					return "Unknown";
				}
			}
		}
	}
}
