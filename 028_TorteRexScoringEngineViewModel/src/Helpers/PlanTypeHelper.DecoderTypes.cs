/*
 * Answers plan-dependent feature questions by switching on ScoringEngineGlobal.PlanType: which
 * decoder types may be added, which decoder to preselect, whether transponder car IDs apply, and
 * whether staggered-start live races sort by pace. Every method reads the global plan on each call
 * and caches nothing, so a plan change takes effect on the next call. Plan values not named in a
 * switch fall to its default branch, which yields false or null. ShowAddDecoderNotAllowedDialog is
 * the user-facing path for a decoder type the current plan does not admit.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
	public static partial class PlanTypeHelper
	{
		/// <summary>
		/// Returns true only when decoderType is in the allow-list for the current plan. Example:
		/// under MXStandard, DecoderType.MYLAPS returns false because the MX list has
		/// MYLAPS_Passive but not MYLAPS, whereas the KART and MS lists contain both.
		/// </summary>
		public static bool IsDecoderTypeAllowed(DecoderType decoderType)
		{
			switch (ScoringEngineGlobal.PlanType)
			{
				// Every Expired plan, in each sport group, admits MYLAPSX2 and nothing else.
				case PlanType.RCExpired:
					if (decoderType == DecoderType.MYLAPSX2)
						return true;
					return false;
				case PlanType.RCBasic:
					if (decoderType == DecoderType.MYLAPS || decoderType == DecoderType.HTTP_PASS_THROUGH || decoderType == DecoderType.MYLAPSX2 || decoderType == DecoderType.Flagtronics)
						return true;
					return false;
				case PlanType.RCStandard:
				case PlanType.RCPremium:
					// Standard and Premium share one list, which is the RCBasic list plus
					// MostlyProTiming, ProTiming and Ride.
					if (decoderType == DecoderType.MostlyProTiming || decoderType == DecoderType.ProTiming || decoderType == DecoderType.MYLAPS || decoderType == DecoderType.HTTP_PASS_THROUGH || decoderType == DecoderType.MYLAPSX2 || decoderType == DecoderType.Flagtronics || decoderType == DecoderType.Ride)
						return true;
					return false;
				case PlanType.FPVExpired:
					if (decoderType == DecoderType.MYLAPSX2)
						return true;
					return false;
				case PlanType.FPVBasic:
				case PlanType.FPVStandard:
				case PlanType.FPVPremium:
				case PlanType.FPVBroadcast:
				case PlanType.FPVBroadcastNoDeviceCenter:
					// All five FPV plans share this list, so FPVBasic gets the same decoders as
					// FPVBroadcast. Trilog, RotorHazard, Chorus and the two MYLAPSX2 server types
					// are admitted only in this group.
					switch (decoderType)
					{
						case DecoderType.MYLAPS:
						case DecoderType.HTTP_PASS_THROUGH:
						case DecoderType.Trilog:
						case DecoderType.MYLAPSX2:
						case DecoderType.RotorHazard:
						case DecoderType.Chorus:
						case DecoderType.MYLAPSX2Server:
						case DecoderType.MYLAPSX2LinkServer:
							return true;
						default:
							return false;
					}
				case PlanType.MXExpired:
					if (decoderType == DecoderType.MYLAPSX2)
						return true;
					return false;
				case PlanType.MXStandard:
				case PlanType.MXPremium:
					// This list matches the DRAG list exactly, while the KART and MS lists are the
					// same six types plus MYLAPS.
					if (decoderType == DecoderType.MYLAPS_Passive || decoderType == DecoderType.MYLAPSX2 || decoderType == DecoderType.Alfano || decoderType == DecoderType.ChampionTiming || decoderType == DecoderType.SpeedHive || decoderType == DecoderType.DiatoneRace)
						return true;
					return false;
				case PlanType.KARTExpired:
					if (decoderType == DecoderType.MYLAPSX2)
						return true;
					return false;
				case PlanType.KARTStandard:
				case PlanType.KARTPremium:
					switch (decoderType)
					{
						case DecoderType.MYLAPS:
						case DecoderType.MYLAPS_Passive:
						case DecoderType.MYLAPSX2:
						case DecoderType.Alfano:
						case DecoderType.ChampionTiming:
						case DecoderType.SpeedHive:
						case DecoderType.DiatoneRace:
							return true;
						default:
							return false;
					}
				case PlanType.MSExpired:
					if (decoderType == DecoderType.MYLAPSX2)
						return true;
					return false;
				case PlanType.MSBasic:
				case PlanType.MSStandard:
				case PlanType.MSPremium:
					// MSBasic gets the full MS list, unlike the RC group, where Basic has a
					// shorter list than Standard and Premium.
					switch (decoderType)
					{
						case DecoderType.MYLAPS:
						case DecoderType.MYLAPS_Passive:
						case DecoderType.MYLAPSX2:
						case DecoderType.Alfano:
						case DecoderType.ChampionTiming:
						case DecoderType.SpeedHive:
						case DecoderType.DiatoneRace:
							return true;
						default:
							return false;
					}
				case PlanType.SCALEDRAGExpired:
					if (decoderType == DecoderType.MYLAPSX2)
						return true;
					return false;
				case PlanType.SCALEDRAGStandard:
				case PlanType.SCALEDRAGPremium:
					// The scale drag group is the only one that admits MYLAPS2016 and Tavrok.
					if (decoderType == DecoderType.MYLAPSX2 || decoderType == DecoderType.MYLAPS2016 || decoderType == DecoderType.Tavrok)
						return true;
					return false;
				case PlanType.DRAGExpired:
					if (decoderType == DecoderType.MYLAPSX2)
						return true;
					return false;
				case PlanType.DRAGStandard:
				case PlanType.DRAGPremium:
					if (decoderType == DecoderType.MYLAPS_Passive || decoderType == DecoderType.MYLAPSX2 || decoderType == DecoderType.Alfano || decoderType == DecoderType.ChampionTiming || decoderType == DecoderType.SpeedHive || decoderType == DecoderType.DiatoneRace)
						return true;
					return false;
				// A plan value with no case here blocks every decoder type, so each new PlanType
				// needs its own case.
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the decoder type to preselect for the current plan, or null when there is none,
		/// so callers must handle the null result.
		/// </summary>
		public static DecoderType? GetDefaultDecoderType()
		{
			switch (ScoringEngineGlobal.PlanType)
			{
				// Expired plans get no default even though IsDecoderTypeAllowed still admits
				// MYLAPSX2 for them.
				case PlanType.RCExpired:
					return null;
				// Each default here must also pass IsDecoderTypeAllowed for the same plan and be a
				// type DecoderHelper.CreateDecoder builds.
				case PlanType.RCBasic:
					return DecoderType.MYLAPSX2;
				case PlanType.RCStandard:
				case PlanType.RCPremium:
					return DecoderType.MYLAPSX2;
				case PlanType.FPVExpired:
					return null;
				case PlanType.FPVBasic:
				case PlanType.FPVStandard:
				case PlanType.FPVPremium:
				case PlanType.FPVBroadcast:
				case PlanType.FPVBroadcastNoDeviceCenter:
					// The FPV group is the only one whose default is something other than
					// MYLAPSX2.
					return DecoderType.ChorusRFLaptimer;
				case PlanType.MXExpired:
					return null;
				case PlanType.MXStandard:
				case PlanType.MXPremium:
					return DecoderType.MYLAPSX2;
				case PlanType.KARTExpired:
					return null;
				case PlanType.KARTStandard:
				case PlanType.KARTPremium:
					return DecoderType.MYLAPSX2;
				case PlanType.MSExpired:
					return null;
				case PlanType.MSBasic:
				case PlanType.MSStandard:
				case PlanType.MSPremium:
					return DecoderType.MYLAPSX2;
				case PlanType.SCALEDRAGExpired:
					return null;
				case PlanType.SCALEDRAGStandard:
				case PlanType.SCALEDRAGPremium:
					return DecoderType.MYLAPSX2;
				case PlanType.DRAGExpired:
					return null;
				case PlanType.DRAGStandard:
				case PlanType.DRAGPremium:
					return DecoderType.MYLAPSX2;
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns true for the four RC plans, including RCExpired; every other named plan and any
		/// unnamed value returns false.
		/// </summary>
		public static bool IsTransponderCarIDAllowed()
		{
			switch (ScoringEngineGlobal.PlanType)
			{
				case PlanType.RCExpired:
					return true;
				case PlanType.RCBasic:
					return true;
				case PlanType.RCStandard:
					return true;
				case PlanType.RCPremium:
					return true;
				case PlanType.FPVExpired:
					// Each case from here to the default returns false.
					return false;
				case PlanType.FPVBasic:
					return false;
				case PlanType.FPVStandard:
					return false;
				case PlanType.FPVPremium:
					return false;
				case PlanType.FPVBroadcast:
					return false;
				case PlanType.FPVBroadcastNoDeviceCenter:
					return false;
				case PlanType.MXExpired:
					return false;
				case PlanType.MXStandard:
					return false;
				case PlanType.MXPremium:
					return false;
				case PlanType.KARTExpired:
					return false;
				case PlanType.KARTStandard:
					return false;
				case PlanType.KARTPremium:
					return false;
				case PlanType.MSExpired:
					return false;
				case PlanType.MSBasic:
					return false;
				case PlanType.MSStandard:
					return false;
				case PlanType.MSPremium:
					return false;
				case PlanType.SCALEDRAGExpired:
					return false;
				case PlanType.SCALEDRAGStandard:
					return false;
				case PlanType.SCALEDRAGPremium:
					return false;
				case PlanType.DRAGExpired:
					return false;
				case PlanType.DRAGStandard:
					return false;
				case PlanType.DRAGPremium:
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Asks a yes/no question with a fixed title and message. A "no" answer returns at once;
		/// only a "yes" answer goes on to open the subscription features page.
		/// </summary>
		public static void ShowAddDecoderNotAllowedDialog()
		{
			const string addDecoderNotAllowedMessage = "Adding more decoders requires a different subscription.  Would you like to learn more?";
			if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Add Decoder", addDecoderNotAllowedMessage))
				return;
			// The browser is opened through the global OnOpenBrowser handler rather than directly,
			// so its behaviour depends on how that handler is set up.
			ScoringEngineGlobal.OnOpenBrowser("https://www.vendor.example/features/");
		}

		/// <summary>
		/// Returns true for every RC and FPV plan, expired ones included, and false for the MX,
		/// KART, MS, scale drag and drag plans and for any unnamed plan value.
		/// </summary>
		public static bool IsStaggeredStartLiveRacesSortedByPace()
		{
			switch (ScoringEngineGlobal.PlanType)
			{
				case PlanType.RCExpired:
					return true;
				case PlanType.RCBasic:
					return true;
				case PlanType.RCStandard:
					return true;
				case PlanType.RCPremium:
					return true;
				case PlanType.FPVExpired:
					return true;
				case PlanType.FPVBasic:
					return true;
				case PlanType.FPVStandard:
					return true;
				case PlanType.FPVPremium:
					return true;
				case PlanType.FPVBroadcast:
					return true;
				case PlanType.FPVBroadcastNoDeviceCenter:
					return true;
				// Each case from here to the default returns false.
				case PlanType.MXExpired:
					return false;
				case PlanType.MXStandard:
					return false;
				case PlanType.MXPremium:
					return false;
				case PlanType.KARTExpired:
					return false;
				case PlanType.KARTStandard:
					return false;
				case PlanType.KARTPremium:
					return false;
				case PlanType.MSExpired:
					return false;
				case PlanType.MSBasic:
					return false;
				case PlanType.MSStandard:
					return false;
				case PlanType.MSPremium:
					return false;
				case PlanType.SCALEDRAGExpired:
					return false;
				case PlanType.SCALEDRAGStandard:
					return false;
				case PlanType.SCALEDRAGPremium:
					return false;
				case PlanType.DRAGExpired:
					return false;
				case PlanType.DRAGStandard:
					return false;
				case PlanType.DRAGPremium:
					return false;
				default:
					return false;
			}
		}
	}
}
