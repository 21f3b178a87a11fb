/*
 * Supplies the display values that a live race row binds to: a sort key from the latest valid lap,
 * a lap-time highlight colour, and per-split text, active flags and background colours for sectors
 * 1 to 20 and for segments numbered from 1 upward. Each value is worked out on every read from the
 * entry's lap collections, its IsRacingStarted and IsComplete flags, the base class's
 * CurrentSectorNumber and CurrentSegmentNumber, and the parent race view model held in
 * _raceViewModel; none of these properties stores state of its own. Text properties return an
 * empty string before racing starts and otherwise pass a fixed split number to a shared formatting
 * helper. Colour properties return "Transparent" unless their matching flag holds.
 * CurrentSectorNumber and CurrentSegmentNumber each hold a single value, so at most one sector
 * flag and at most one segment flag can be true at once.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Linq;
using System.Timers;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceEntryLiveViewModel : RaceEntryViewModel, System.ComponentModel.IDataErrorInfo, IEventFPVFrequencyChangable
{
    /// <summary>
    /// Sort key for ordering entries by their most recent valid lap time, falling back to
    /// decimal.MaxValue whenever there is no usable time.
    /// </summary>
    public decimal SortLapTime
    {
        get
        {
            // Before racing starts no lap counts, so decimal.MaxValue places the entry after every
            // entry with a smaller time in an ascending sort.
            if (IsRacingStarted == false)
                return decimal.MaxValue;
            // ToArray takes a copy of the lap collection at this moment; an empty copy means no
            // lap has been recorded yet.
            if (base.RaceLapViewModels.ToArray().Count() == 0)
                return decimal.MaxValue;
            // Laps whose IsValid is false are skipped, and the key is the last valid lap in
            // collection order, not the fastest one: with laps 31.2 (valid), 28.0 (invalid) and
            // 30.5 (valid), the result is 30.5.
            if (base.RaceLapViewModels.ToArray().Where(x => x.IsValid == true).LastOrDefault() != null)
                return base.RaceLapViewModels.ToArray().Where(x => x.IsValid == true).Last().LapTimeSeconds;
            // Laps exist but none is valid, so the entry sorts together with the entries that have
            // no time at all.
            return decimal.MaxValue;
        }
    }
            
    /// <summary>
    /// True only when the last valid lap in RaceLapLiveViewModels carries the fastest-lap flag; any
    /// invalid laps recorded after it are ignored.
    /// </summary>
    public bool IsLastLapFastestLap
    {
        get
        {
            // LastOrDefault yields null when there is no valid lap, and the null-conditional
            // access with ?? false turns that case into false instead of throwing.
            if (RaceLapLiveViewModels.ToArray<RaceLapLiveViewModel>().Where(x => x.IsValid == true).LastOrDefault()?.IsFastestLap ?? false) return true;
            return false;
        }
    }

    /// <summary>
    /// Mirrors IsLastLapFastestLap but reads the bad-lap flag of the last valid lap.
    /// </summary>
    public bool IsLastLapBadLap
    {
        get
        {
            // An empty lap list, or one with no valid lap, gives null here, and ?? false maps it
            // to false.
            if (RaceLapLiveViewModels.ToArray<RaceLapLiveViewModel>().Where(x => x.IsValid == true).LastOrDefault()?.IsBadLap ?? false)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Picks the lap-time cell colour; the checks run in order and the first one that matches
    /// decides the result.
    /// </summary>
    public string LapTimeBackgroundColor
    {
        get
        {
            // Before the start no highlight applies, whatever the lap flags say.
            if (IsRacingStarted == false)
                return "Transparent";
            // With no fastest lap recorded on the entry, the cell stays uncoloured even if the
            // last lap carries a flag.
            if (base.FastestLap == null)
                return "Transparent";
            // The fastest check comes before the bad check, so a last lap flagged both ways shows
            // the fastest colour.
            if (IsLastLapFastestLap == true)
                return _raceViewModel.ColorLastLapFastest;
            // The colour string comes from the parent race view model, so all entries in the race
            // share it.
            if (IsLastLapBadLap == true)
                return _raceViewModel.ColorLastLapBad;
            // A last lap that is neither fastest nor bad leaves the cell uncoloured.
            return "Transparent";
        }
    }

    /// <summary>
    /// Read through to the parent race view model, so each read returns the race's current unit
    /// setting.
    /// </summary>
    public MeasurementUnitType MeasurementUnitType => _raceViewModel.MeasurementUnitType;

    /// <summary>
    /// Sector columns follow one pattern for sector numbers 1 to 20: LastLap and ElapsedTime pass
    /// their number to two helpers, IsActive compares it with CurrentSectorNumber, and
    /// BackgroundColor maps IsActive to a colour.
    /// </summary>
    public string S1LastLap
    {
        get
        {
            // Returning an empty string before the start keeps the helper from being called for an
            // entry that has no laps to format.
            if (IsRacingStarted == false)
                return string.Empty;
            // The literal 1L selects sector 1, and the helper's string is returned unchanged.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(1L);
        }
    }

    public string S1ElapsedTime
    {
        get
        {
            // Same start guard as S1LastLap, so both sector 1 cells stay blank together before the
            // race begins.
            if (IsRacingStarted == false)
                return string.Empty;
            // Uses the start-to-sector helper rather than the per-sector one, again with sector
            // number 1.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(1L);
        }
    }

    /// <summary>
    /// Sector 1 is highlighted only when racing has started, the entry is not complete, the decoder
    /// manager reports at least one sector, and the entry's current sector is 1.
    /// </summary>
    public bool S1IsActive
    {
        get
        {
            // With a SectorCount of 0, this stays false even if CurrentSectorNumber is 1.
            if (IsRacingStarted == true && base.IsComplete == false && ScoringEngineGlobal.DecoderManager.SectorCount > 0L && base.CurrentSectorNumber == 1)
                return true;
            return false;
        }
    }

    public string S1BackgroundColor
    {
        get
        {
            // An active sector takes ColorSectorActive from the race view model; in every other
            // case the cell is transparent.
            if (S1IsActive)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }

    public string S2LastLap
    {
        get
        {
            // Blank before the start; afterwards the helper formats sector 2.
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(2L);
        }
    }

    public string S2ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Passes sector 2 to the start-to-sector helper.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(2L);
        }
    }

    public bool S2IsActive
    {
        get
        {
            // Once the entry is complete this returns false, even if CurrentSectorNumber still
            // equals 2.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 2)
                return true;
            return false;
        }
    }

    public string S2BackgroundColor
    {
        get
        {
            // Depends only on S2IsActive, so the colour changes whenever the current sector moves
            // onto or off sector 2.
            if (S2IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }

    public string S3LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 3 per-sector text; blank until racing starts.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(3L);
        }
    }

    public string S3ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector number 3.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(3L);
        }
    }

    public bool S3IsActive
    {
        get
        {
            // If CurrentSectorNumber is 0 or above 20, no sector flag, this one included, is true.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 3)
                return true;
            return false;
        }
    }

    public string S3BackgroundColor
    {
        get
        {
            // Uses the same ColorSectorActive value as every other sector cell, so only position
            // tells the active sectors apart.
            if (S3IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }

    public string S4LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 4 per-sector text, passing 4L to the helper.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(4L);
        }
    }

    public string S4ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 4.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(4L);
        }
    }

    public bool S4IsActive
    {
        get
        {
            // True only while sector 4 is current in an unfinished, started entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 4)
                return true;
            return false;
        }
    }

    public string S4BackgroundColor
    {
        get
        {
            // Falls back to "Transparent", the same string the lap-time colour uses when there is
            // no highlight.
            if (S4IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }

    public string S5LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 5 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(5L);
        }
    }

    public string S5ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 5.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(5L);
        }
    }

    public bool S5IsActive
    {
        get
        {
            // For example, with racing started, the entry not complete and CurrentSectorNumber 5,
            // this is the only sector flag that is true.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 5)
                return true;
            return false;
        }
    }

    public string S5BackgroundColor
    {
        get
        {
            // Follows S5IsActive.
            if (S5IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
        /// <summary>
        /// Sector 6 uses the same pattern, with 6L passed to the helpers.
        /// </summary>
        public string S6LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(6L);
        }
    }

    public string S6ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 6.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(6L);
        }
    }

    public bool S6IsActive
    {
        get
        {
            // Active only while sector 6 is current and the entry is still racing.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 6)
                return true;
            return false;
        }
    }

    public string S6BackgroundColor
    {
        get
        {
            // Highlight for sector 6 follows S6IsActive.
            if (S6IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S7LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 7 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(7L);
        }
    }

    public string S7ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 7.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(7L);
        }
    }

    public bool S7IsActive
    {
        get
        {
            // Requires a started, unfinished entry whose current sector is 7.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 7)
                return true;
            return false;
        }
    }

    public string S7BackgroundColor
    {
        get
        {
            // Follows S7IsActive.
            if (S7IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S8LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 8 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(8L);
        }
    }

    public string S8ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 8.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(8L);
        }
    }

    public bool S8IsActive
    {
        get
        {
            // Sector 8 is active only while it is current and the entry has not completed.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 8)
                return true;
            return false;
        }
    }

    public string S8BackgroundColor
    {
        get
        {
            // Follows S8IsActive.
            if (S8IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S9LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 9 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(9L);
        }
    }

    public string S9ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 9.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(9L);
        }
    }

    public bool S9IsActive
    {
        get
        {
            // Active only while sector 9 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 9)
                return true;
            return false;
        }
    }

    public string S9BackgroundColor
    {
        get
        {
            // Follows S9IsActive.
            if (S9IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S10LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 10 per-sector text, with 10L as the sector number.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(10L);
        }
    }

    public string S10ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 10.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(10L);
        }
    }

    public bool S10IsActive
    {
        get
        {
            // Active only while sector 10 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 10)
                return true;
            return false;
        }
    }

    public string S10BackgroundColor
    {
        get
        {
            // Follows S10IsActive.
            if (S10IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S11LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 11 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(11L);
        }
    }

    public string S11ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 11.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(11L);
        }
    }

    public bool S11IsActive
    {
        get
        {
            // Active only while sector 11 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 11)
                return true;
            return false;
        }
    }

    public string S11BackgroundColor
    {
        get
        {
            // Follows S11IsActive.
            if (S11IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S12LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 12 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(12L);
        }
    }

    public string S12ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 12.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(12L);
        }
    }

    public bool S12IsActive
    {
        get
        {
            // Active only while sector 12 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 12)
                return true;
            return false;
        }
    }

    public string S12BackgroundColor
    {
        get
        {
            // Follows S12IsActive.
            if (S12IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S13LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 13 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(13L);
        }
    }

    public string S13ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 13.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(13L);
        }
    }

    public bool S13IsActive
    {
        get
        {
            // Active only while sector 13 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 13)
                return true;
            return false;
        }
    }

    public string S13BackgroundColor
    {
        get
        {
            // Follows S13IsActive.
            if (S13IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S14LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 14 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(14L);
        }
    }

    public string S14ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 14.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(14L);
        }
    }

    public bool S14IsActive
    {
        get
        {
            // Active only while sector 14 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 14)
                return true;
            return false;
        }
    }

    public string S14BackgroundColor
    {
        get
        {
            // Follows S14IsActive.
            if (S14IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S15LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 15 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(15L);
        }
    }

    public string S15ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 15.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(15L);
        }
    }

    public bool S15IsActive
    {
        get
        {
            // Active only while sector 15 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 15)
                return true;
            return false;
        }
    }

    public string S15BackgroundColor
    {
        get
        {
            // Follows S15IsActive.
            if (S15IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S16LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 16 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(16L);
        }
    }

    public string S16ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 16.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(16L);
        }
    }

    public bool S16IsActive
    {
        get
        {
            // Active only while sector 16 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 16)
                return true;
            return false;
        }
    }

    public string S16BackgroundColor
    {
        get
        {
            // Follows S16IsActive.
            if (S16IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S17LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 17 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(17L);
        }
    }

    public string S17ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 17.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(17L);
        }
    }

    public bool S17IsActive
    {
        get
        {
            // Active only while sector 17 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 17)
                return true;
            return false;
        }
    }

    public string S17BackgroundColor
    {
        get
        {
            // Follows S17IsActive.
            if (S17IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S18LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 18 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(18L);
        }
    }

    public string S18ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 18.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(18L);
        }
    }

    public bool S18IsActive
    {
        get
        {
            // Active only while sector 18 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 18)
                return true;
            return false;
        }
    }

    public string S18BackgroundColor
    {
        get
        {
            // Follows S18IsActive.
            if (S18IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    public string S19LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 19 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(19L);
        }
    }

    public string S19ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 19.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(19L);
        }
    }

    public bool S19IsActive
    {
        get
        {
            // Active only while sector 19 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 19)
                return true;
            return false;
        }
    }

    public string S19BackgroundColor
    {
        get
        {
            // Follows S19IsActive.
            if (S19IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    
    /// <summary>
    /// Sector 20 is the highest sector number these properties cover; a current sector above 20
    /// lights none of these cells.
    /// </summary>
    public string S20LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Sector 20 per-sector text.
            return GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(20L);
        }
    }

    public string S20ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Start-to-sector text for sector 20.
            return GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(20L);
        }
    }

    public bool S20IsActive
    {
        get
        {
            // Active only while sector 20 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSectorNumber == 20)
                return true;
            return false;
        }
    }

    public string S20BackgroundColor
    {
        get
        {
            // Follows S20IsActive.
            if (S20IsActive == true)
                return _raceViewModel.ColorSectorActive;
            return "Transparent";
        }
    }
    /// <summary>
    /// Segment columns mirror the sector columns but read CurrentSegmentNumber, call the segment
    /// helper, and use ColorSegmentActive as the highlight colour.
    /// </summary>
    public string SG1LastLap
    {
        get
        {
            // No helper call is made before the start, so an entry that has not begun shows an
            // empty segment 1 cell.
            if (IsRacingStarted == false)
                return string.Empty;
            // The literal 1L selects segment 1, and the helper's string is returned unchanged.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(1L);
        }
    }

    public string SG1ElapsedTime
    {
        get
        {
            // Blank before the start, like every other text property in this class.
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(1L);
        }
    }

    public bool SG1IsActive
    {
        get
        {
            // Segment 1 also requires the decoder manager to report a SegmentCount above zero, so
            // with no segments configured it is never highlighted.
            if (IsRacingStarted == true && base.IsComplete == false && ScoringEngineGlobal.DecoderManager.SegmentCount > 0L && base.CurrentSegmentNumber == 1)
                return true;
            return false;
        }
    }

    public string SG1BackgroundColor
    {
        get
        {
            // ColorSegmentActive is a separate setting from ColorSectorActive, so segment and
            // sector highlights can differ.
            if (SG1IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    public string SG2LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 2 text, passing 2L to the segment helper.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(2L);
        }
    }

    public string SG2ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(2L);
        }
    }

    public bool SG2IsActive
    {
        get
        {
            // False once the entry completes, even if CurrentSegmentNumber still equals 2.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 2)
                return true;
            return false;
        }
    }

    public string SG2BackgroundColor
    {
        get
        {
            // Follows SG2IsActive.
            if (SG2IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    public string SG3LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 3 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(3L);
        }
    }

    public string SG3ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(3L);
        }
    }

    public bool SG3IsActive
    {
        get
        {
            // If CurrentSegmentNumber is 0, no segment flag, this one included, is true.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 3)
                return true;
            return false;
        }
    }

    public string SG3BackgroundColor
    {
        get
        {
            // Follows SG3IsActive.
            if (SG3IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    public string SG4LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 4 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(4L);
        }
    }

    public string SG4ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(4L);
        }
    }

    public bool SG4IsActive
    {
        get
        {
            // Active only while segment 4 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 4)
                return true;
            return false;
        }
    }

    public string SG4BackgroundColor
    {
        get
        {
            // Follows SG4IsActive.
            if (SG4IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    public string SG5LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 5 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(5L);
        }
    }

    public string SG5ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(5L);
        }
    }

    public bool SG5IsActive
    {
        get
        {
            // For example, with racing started, the entry not complete and CurrentSegmentNumber 5,
            // this is the only segment flag that is true.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 5)
                return true;
            return false;
        }
    }

    public string SG5BackgroundColor
    {
        get
        {
            // Follows SG5IsActive.
            if (SG5IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
        public string SG6LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 6 text, passing 6L to the segment helper.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(6L);
        }
    }

    public string SG6ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(6L);
        }
    }

    public bool SG6IsActive
    {
        get
        {
            // Active only while segment 6 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 6)
                return true;
            return false;
        }
    }

    public string SG6BackgroundColor
    {
        get
        {
            // Follows SG6IsActive.
            if (SG6IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
    public string SG7LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 7 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(7L);
        }
    }

    public string SG7ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(7L);
        }
    }

    public bool SG7IsActive
    {
        get
        {
            // Active only while segment 7 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 7)
                return true;
            return false;
        }
    }

    public string SG7BackgroundColor
    {
        get
        {
            // Follows SG7IsActive.
            if (SG7IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
    public string SG8LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 8 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(8L);
        }
    }

    public string SG8ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(8L);
        }
    }

    public bool SG8IsActive
    {
        get
        {
            // Active only while segment 8 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 8)
                return true;
            return false;
        }
    }

    public string SG8BackgroundColor
    {
        get
        {
            // Follows SG8IsActive.
            if (SG8IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
    public string SG9LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 9 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(9L);
        }
    }

    public string SG9ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(9L);
        }
    }

    public bool SG9IsActive
    {
        get
        {
            // Active only while segment 9 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 9)
                return true;
            return false;
        }
    }

    public string SG9BackgroundColor
    {
        get
        {
            // Follows SG9IsActive.
            if (SG9IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
    public string SG10LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 10 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(10L);
        }
    }

    public string SG10ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(10L);
        }
    }

    public bool SG10IsActive
    {
        get
        {
            // Active only while segment 10 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 10)
                return true;
            return false;
        }
    }

    public string SG10BackgroundColor
    {
        get
        {
            // Follows SG10IsActive.
            if (SG10IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
    public string SG11LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 11 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(11L);
        }
    }

    public string SG11ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(11L);
        }
    }

    public bool SG11IsActive
    {
        get
        {
            // Active only while segment 11 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 11)
                return true;
            return false;
        }
    }

    public string SG11BackgroundColor
    {
        get
        {
            // Follows SG11IsActive.
            if (SG11IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
    public string SG12LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Segment 12 text.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(12L);
        }
    }

    public string SG12ElapsedTime
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(12L);
        }
    }

    public bool SG12IsActive
    {
        get
        {
            // Active only while segment 12 is current in a started, unfinished entry.
            if (IsRacingStarted == true && base.IsComplete == false && base.CurrentSegmentNumber == 12)
                return true;
            return false;
        }
    }

    public string SG12BackgroundColor
    {
        get
        {
            // Follows SG12IsActive.
            if (SG12IsActive == true)
                return _raceViewModel.ColorSegmentActive;
            return "Transparent";
        }
    }
    
    /// <summary>
    /// Segment 13 text cells follow the same start guard and helper pattern as the lower segment
    /// numbers.
    /// </summary>
    public string SG13LastLap
    {
        get
        {
            if (IsRacingStarted == false)
                return string.Empty;
            // Passes 13L to the segment helper once racing has started.
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(13L);
        }
    }

    public string SG13ElapsedTime
    {
        get
        {
            // Empty before the start, so the segment 13 cells stay blank until the race begins.
            if (IsRacingStarted == false)
                return string.Empty;
            return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(13L);
        }
    }
}
