/*
 * Exposes display settings for lap time, speed, GPS speed, race line and numbered sector and
 * segment entries as bindable properties. Their state lives in ScoringEngineGlobal rather than in
 * fields of this view model. Every setter compares the incoming value with the stored one and does
 * nothing when they match, so repeated assignments raise no notification. OrderNumber setters also
 * accept only values above 9 and silently ignore 9, zero and negatives. GPSSpeedVisible is the
 * only getter that filters: it reports false whenever ScoringEngineGlobal.IsGPSAddOnAvailable is
 * false.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO.Ports;
using System.Timers;

using TorteRex.Decoder.MYLAPSX2;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.SharedResources.Objects;
using TorteRex.TimingEngine;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    /// <summary>
    /// Reads and writes ScoringEngineGlobal.LapTimeVisible directly, so a reader always gets what
    /// that member holds at that moment. This property raises a notification only when a change
    /// passes through its own setter, not when other code writes ScoringEngineGlobal.LapTimeVisible
    /// directly.
    /// </summary>
    public bool LapTimeVisible
    {
        get { return ScoringEngineGlobal.LapTimeVisible; }

        set
        {
            // Comparing before writing makes the setter idempotent. Assigning true when true is
            // already stored leaves the store untouched and raises nothing, which stops two-way
            // bindings from echoing a notification back for every write.
            if (ScoringEngineGlobal.LapTimeVisible != value)
            {
                ScoringEngineGlobal.LapTimeVisible = value;

                // NotifyPropertyChanged receives the name as plain text, so it must match the
                // property name exactly. A typo, or a rename that skips this literal, would
                // announce a name that no binding listens for.
                NotifyPropertyChanged("LapTimeVisible");
            }
        }
    }

    /// <summary>
    /// Accepts only values greater than 9 when written. The getter returns the stored value
    /// unfiltered.
    /// </summary>
    public long LapTimeOrderNumber
    {
        get { return ScoringEngineGlobal.LapTimeOrderNumber; }

        set
        {
            // The equality check runs before the range check, so assigning the current value is a
            // no-op whatever that value is.
            if (ScoringEngineGlobal.LapTimeOrderNumber != value)
            {
                // Worked cases with 10 stored: assigning 9 is rejected, the store stays 10 and
                // nothing is raised. Assigning 10 is equal, so nothing happens. Assigning 11
                // stores 11 and announces LapTimeOrderNumber. Zero and negative values take the
                // same rejected branch as 9, with no exception or error message, so the setter
                // gives the caller no sign that the value was dropped.
                if (value > 9)
                {
                    ScoringEngineGlobal.LapTimeOrderNumber = value;

                    // Raised only on the accepted path, so a rejected assignment leaves listeners
                    // with no notification at all.
                    NotifyPropertyChanged("LapTimeOrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.SpeedVisible. Only a real change reaches the store and
    /// triggers the SpeedVisible notification.
    /// </summary>
    public bool SpeedVisible
    {
        get { return ScoringEngineGlobal.SpeedVisible; }

        set
        {
            if (ScoringEngineGlobal.SpeedVisible != value)
            {
                ScoringEngineGlobal.SpeedVisible = value;

                NotifyPropertyChanged("SpeedVisible");
            }
        }
    }

    /// <summary>
    /// Example with 12 stored: assigning 15 stores 15 and announces SpeedOrderNumber. Assigning 5
    /// afterwards is ignored, and the getter still returns 15.
    /// </summary>
    public long SpeedOrderNumber
    {
        get { return ScoringEngineGlobal.SpeedOrderNumber; }

        set
        {
            if (ScoringEngineGlobal.SpeedOrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.SpeedOrderNumber = value;

                    NotifyPropertyChanged("SpeedOrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Combines two stored values. The result is true only when
    /// ScoringEngineGlobal.IsGPSAddOnAvailable and ScoringEngineGlobal.GPSSpeedVisible are both
    /// true.
    /// </summary>
    public bool GPSSpeedVisible
    {
        get
        {
            // This early return masks the stored flag. While the add-on is unavailable, the getter
            // reports false even if GPSSpeedVisible was saved as true.
            if (!ScoringEngineGlobal.IsGPSAddOnAvailable) return false;

            return ScoringEngineGlobal.GPSSpeedVisible;
        }

        // The setter does not consult IsGPSAddOnAvailable, and it compares against the stored flag
        // rather than the getter's result. Trace with the add-on unavailable and true stored:
        // assigning true is a no-op. Assigning false writes false and notifies, yet the getter
        // returns false both before and after. Once the add-on is available, the getter reflects
        // whatever the setter last stored.
        set
        {
            if (ScoringEngineGlobal.GPSSpeedVisible != value)
            {
                ScoringEngineGlobal.GPSSpeedVisible = value;

                NotifyPropertyChanged("GPSSpeedVisible");
            }
        }
    }

    /// <summary>
    /// Independent of IsGPSAddOnAvailable: values above 9 are stored and returned whether or not
    /// the add-on is available.
    /// </summary>
    public long GPSSpeedOrderNumber
    {
        get { return ScoringEngineGlobal.GPSSpeedOrderNumber; }

        set
        {
            if (ScoringEngineGlobal.GPSSpeedOrderNumber != value)
            {
                // Uses the same lower bound as every other OrderNumber setter here, so 10 is the
                // smallest value that reaches ScoringEngineGlobal.GPSSpeedOrderNumber.
                if (value > 9)
                {
                    ScoringEngineGlobal.GPSSpeedOrderNumber = value;

                    NotifyPropertyChanged("GPSSpeedOrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.RaceLineVisible. A true-to-true or false-to-false assignment
    /// is dropped before the write.
    /// </summary>
    public bool RaceLineVisible
    {
        get { return ScoringEngineGlobal.RaceLineVisible; }

        set
        {
            if (ScoringEngineGlobal.RaceLineVisible != value)
            {
                ScoringEngineGlobal.RaceLineVisible = value;

                NotifyPropertyChanged("RaceLineVisible");
            }
        }
    }

    /// <summary>
    /// Example with 20 stored: assigning 20 fails the inequality test, so nothing is stored or
    /// raised. Assigning 21 stores 21 and announces RaceLineOrderNumber.
    /// </summary>
    public long RaceLineOrderNumber
    {
        get { return ScoringEngineGlobal.RaceLineOrderNumber; }

        set
        {
            if (ScoringEngineGlobal.RaceLineOrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.RaceLineOrderNumber = value;

                    NotifyPropertyChanged("RaceLineOrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Each numbered sector repeats one pattern: a flag and an order number stored under
    /// ScoringEngineGlobal members of matching names. Within one property the number appears in
    /// five places: the property name, three ScoringEngineGlobal references and the notification
    /// string. When copying a block, all five must change together.
    /// </summary>
    public bool Sector1Visible
    {
        get { return ScoringEngineGlobal.Sector1Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector1Visible != value)
            {
                ScoringEngineGlobal.Sector1Visible = value;

                NotifyPropertyChanged("Sector1Visible");
            }
        }
    }

    /// <summary>
    /// Each sector order number is stored separately. Nothing here checks that two entries hold
    /// different values, so 10 is accepted for both Sector1OrderNumber and LapTimeOrderNumber.
    /// </summary>
    public long Sector1OrderNumber
    {
        get { return ScoringEngineGlobal.Sector1OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector1OrderNumber != value)
            {
                // Trace with 14 stored: assigning -3 is rejected by this test, and the store stays
                // 14. Assigning 14 is stopped earlier by the equality test.
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector1OrderNumber = value;

                    NotifyPropertyChanged("Sector1OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// The write goes straight to ScoringEngineGlobal.Sector2Visible. The view model keeps no
    /// cached copy, so nothing local has to be kept in sync.
    /// </summary>
    public bool Sector2Visible
    {
        get { return ScoringEngineGlobal.Sector2Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector2Visible != value)
            {
                ScoringEngineGlobal.Sector2Visible = value;

                NotifyPropertyChanged("Sector2Visible");
            }
        }
    }

    /// <summary>
    /// Values 0 through 9 are ignored silently. The first value accepted from below is 10.
    /// </summary>
    public long Sector2OrderNumber
    {
        get { return ScoringEngineGlobal.Sector2OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector2OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector2OrderNumber = value;

                    NotifyPropertyChanged("Sector2OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Changing this flag raises only Sector3Visible, not the matching order-number notification.
    /// </summary>
    public bool Sector3Visible
    {
        get { return ScoringEngineGlobal.Sector3Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector3Visible != value)
            {
                ScoringEngineGlobal.Sector3Visible = value;

                NotifyPropertyChanged("Sector3Visible");
            }
        }
    }

    /// <summary>
    /// There is no upper bound: long.MaxValue passes the test and is stored as it is.
    /// </summary>
    public long Sector3OrderNumber
    {
        get { return ScoringEngineGlobal.Sector3OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector3OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector3OrderNumber = value;

                    NotifyPropertyChanged("Sector3OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Trace with false stored: assigning true writes and notifies. Assigning true again does
    /// neither.
    /// </summary>
    public bool Sector4Visible
    {
        get { return ScoringEngineGlobal.Sector4Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector4Visible != value)
            {
                ScoringEngineGlobal.Sector4Visible = value;

                NotifyPropertyChanged("Sector4Visible");
            }
        }
    }

    /// <summary>
    /// Example with 10 stored: assigning 100 stores 100 and announces Sector4OrderNumber, and the
    /// getter then returns 100.
    /// </summary>
    public long Sector4OrderNumber
    {
        get { return ScoringEngineGlobal.Sector4OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector4OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector4OrderNumber = value;

                    NotifyPropertyChanged("Sector4OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Visibility and order number are independent: hiding Sector5 leaves Sector5OrderNumber
    /// unchanged.
    /// </summary>
    public bool Sector5Visible
    {
        get { return ScoringEngineGlobal.Sector5Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector5Visible != value)
            {
                ScoringEngineGlobal.Sector5Visible = value;

                NotifyPropertyChanged("Sector5Visible");
            }
        }
    }

    /// <summary>
    /// The getter applies no lower bound. If ScoringEngineGlobal.Sector5OrderNumber holds 9 or
    /// less, that value is returned as it is, because the limit applies only to writes through this
    /// setter.
    /// </summary>
    public long Sector5OrderNumber
    {
        get { return ScoringEngineGlobal.Sector5OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector5OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector5OrderNumber = value;

                    NotifyPropertyChanged("Sector5OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector6Visible, with the same change-only write and
    /// notification.
    /// </summary>
    public bool Sector6Visible
    {
        get { return ScoringEngineGlobal.Sector6Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector6Visible != value)
            {
                ScoringEngineGlobal.Sector6Visible = value;

                NotifyPropertyChanged("Sector6Visible");
            }
        }
    }

    /// <summary>
    /// Example with 13 stored: assigning 10 lowers the value and is accepted, because only values
    /// up to 9 are refused.
    /// </summary>
    public long Sector6OrderNumber
    {
        get { return ScoringEngineGlobal.Sector6OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector6OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector6OrderNumber = value;

                    NotifyPropertyChanged("Sector6OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Reading this property never changes state. Only the setter writes, and only when the value
    /// differs.
    /// </summary>
    public bool Sector7Visible
    {
        get { return ScoringEngineGlobal.Sector7Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector7Visible != value)
            {
                ScoringEngineGlobal.Sector7Visible = value;

                NotifyPropertyChanged("Sector7Visible");
            }
        }
    }

    /// <summary>
    /// A rejected value leaves both the store and the previous notification state as they were, so
    /// listeners keep whatever they last read.
    /// </summary>
    public long Sector7OrderNumber
    {
        get { return ScoringEngineGlobal.Sector7OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector7OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector7OrderNumber = value;

                    NotifyPropertyChanged("Sector7OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector8Visible. Setting it to its current value costs one
    /// comparison and nothing more.
    /// </summary>
    public bool Sector8Visible
    {
        get { return ScoringEngineGlobal.Sector8Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector8Visible != value)
            {
                ScoringEngineGlobal.Sector8Visible = value;

                NotifyPropertyChanged("Sector8Visible");
            }
        }
    }

    /// <summary>
    /// Example with 10 stored: assigning 0 is refused, and assigning 1000 is stored and announced
    /// as Sector8OrderNumber.
    /// </summary>
    public long Sector8OrderNumber
    {
        get { return ScoringEngineGlobal.Sector8OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector8OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector8OrderNumber = value;

                    NotifyPropertyChanged("Sector8OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Flag and notification name both use Sector9, so this property is announced separately from
    /// Segment9Visible.
    /// </summary>
    public bool Sector9Visible
    {
        get { return ScoringEngineGlobal.Sector9Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector9Visible != value)
            {
                ScoringEngineGlobal.Sector9Visible = value;

                NotifyPropertyChanged("Sector9Visible");
            }
        }
    }

    /// <summary>
    /// Same guard order as the other order numbers: the equality test comes first, then the lower
    /// bound.
    /// </summary>
    public long Sector9OrderNumber
    {
        get { return ScoringEngineGlobal.Sector9OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector9OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector9OrderNumber = value;

                    NotifyPropertyChanged("Sector9OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector10Visible. Double-digit sector numbers follow the same
    /// single-member pattern as the rest.
    /// </summary>
    public bool Sector10Visible
    {
        get { return ScoringEngineGlobal.Sector10Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector10Visible != value)
            {
                ScoringEngineGlobal.Sector10Visible = value;

                NotifyPropertyChanged("Sector10Visible");
            }
        }
    }

    /// <summary>
    /// Example with 25 stored: assigning 9 is refused, and the getter keeps returning 25.
    /// </summary>
    public long Sector10OrderNumber
    {
        get { return ScoringEngineGlobal.Sector10OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector10OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector10OrderNumber = value;

                    NotifyPropertyChanged("Sector10OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Stores the flag in ScoringEngineGlobal.Sector11Visible. The only side effect of a change is
    /// the Sector11Visible notification.
    /// </summary>
    public bool Sector11Visible
    {
        get { return ScoringEngineGlobal.Sector11Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector11Visible != value)
            {
                ScoringEngineGlobal.Sector11Visible = value;

                NotifyPropertyChanged("Sector11Visible");
            }
        }
    }

    /// <summary>
    /// A value of exactly 10 is accepted, because the test is strictly greater than 9.
    /// </summary>
    public long Sector11OrderNumber
    {
        get { return ScoringEngineGlobal.Sector11OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector11OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector11OrderNumber = value;

                    NotifyPropertyChanged("Sector11OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector12Visible, with a write and notification only on an
    /// actual change.
    /// </summary>
    public bool Sector12Visible
    {
        get { return ScoringEngineGlobal.Sector12Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector12Visible != value)
            {
                ScoringEngineGlobal.Sector12Visible = value;

                NotifyPropertyChanged("Sector12Visible");
            }
        }
    }

    /// <summary>
    /// Trace with 11 stored: assigning 12 stores 12 and notifies, assigning 12 again does nothing,
    /// and assigning 2 is refused.
    /// </summary>
    public long Sector12OrderNumber
    {
        get { return ScoringEngineGlobal.Sector12OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector12OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector12OrderNumber = value;

                    NotifyPropertyChanged("Sector12OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector13Visible. The notification string must stay
    /// Sector13Visible for bindings to update.
    /// </summary>
    public bool Sector13Visible
    {
        get { return ScoringEngineGlobal.Sector13Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector13Visible != value)
            {
                ScoringEngineGlobal.Sector13Visible = value;

                NotifyPropertyChanged("Sector13Visible");
            }
        }
    }

    /// <summary>
    /// Negative input such as -1 is treated like any other value up to 9: it is dropped without any
    /// signal.
    /// </summary>
    public long Sector13OrderNumber
    {
        get { return ScoringEngineGlobal.Sector13OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector13OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector13OrderNumber = value;

                    NotifyPropertyChanged("Sector13OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector14Visible, with the same compare, write and notify
    /// sequence.
    /// </summary>
    public bool Sector14Visible
    {
        get { return ScoringEngineGlobal.Sector14Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector14Visible != value)
            {
                ScoringEngineGlobal.Sector14Visible = value;

                NotifyPropertyChanged("Sector14Visible");
            }
        }
    }

    /// <summary>
    /// Example with 10 stored: assigning 50 stores 50, and a later assignment of 50 is a no-op.
    /// </summary>
    public long Sector14OrderNumber
    {
        get { return ScoringEngineGlobal.Sector14OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector14OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector14OrderNumber = value;

                    NotifyPropertyChanged("Sector14OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector15Visible. Toggling it does not touch
    /// Sector15OrderNumber.
    /// </summary>
    public bool Sector15Visible
    {
        get { return ScoringEngineGlobal.Sector15Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector15Visible != value)
            {
                ScoringEngineGlobal.Sector15Visible = value;

                NotifyPropertyChanged("Sector15Visible");
            }
        }
    }

    /// <summary>
    /// No range check applies to reads, so the getter returns exactly what
    /// ScoringEngineGlobal.Sector15OrderNumber holds.
    /// </summary>
    public long Sector15OrderNumber
    {
        get { return ScoringEngineGlobal.Sector15OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector15OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector15OrderNumber = value;

                    NotifyPropertyChanged("Sector15OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector16Visible, with a write and notification only when the
    /// value differs.
    /// </summary>
    public bool Sector16Visible
    {
        get { return ScoringEngineGlobal.Sector16Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector16Visible != value)
            {
                ScoringEngineGlobal.Sector16Visible = value;

                NotifyPropertyChanged("Sector16Visible");
            }
        }
    }

    /// <summary>
    /// Example with 30 stored: assigning 8 is refused, and assigning 31 is stored and announced as
    /// Sector16OrderNumber.
    /// </summary>
    public long Sector16OrderNumber
    {
        get { return ScoringEngineGlobal.Sector16OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector16OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector16OrderNumber = value;

                    NotifyPropertyChanged("Sector16OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector17Visible, following the same pattern.
    /// </summary>
    public bool Sector17Visible
    {
        get { return ScoringEngineGlobal.Sector17Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector17Visible != value)
            {
                ScoringEngineGlobal.Sector17Visible = value;

                NotifyPropertyChanged("Sector17Visible");
            }
        }
    }

    /// <summary>
    /// Equal values stop at the first test even when they are 10 or more. With 17 stored, assigning
    /// 17 raises nothing.
    /// </summary>
    public long Sector17OrderNumber
    {
        get { return ScoringEngineGlobal.Sector17OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector17OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector17OrderNumber = value;

                    NotifyPropertyChanged("Sector17OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector18Visible, with a write only on change.
    /// </summary>
    public bool Sector18Visible
    {
        get { return ScoringEngineGlobal.Sector18Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector18Visible != value)
            {
                ScoringEngineGlobal.Sector18Visible = value;

                NotifyPropertyChanged("Sector18Visible");
            }
        }
    }

    /// <summary>
    /// Trace with 10 stored: assigning 9 is refused and assigning 18 is accepted.
    /// </summary>
    public long Sector18OrderNumber
    {
        get { return ScoringEngineGlobal.Sector18OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector18OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector18OrderNumber = value;

                    NotifyPropertyChanged("Sector18OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector19Visible. Its notification is independent of every
    /// other sector.
    /// </summary>
    public bool Sector19Visible
    {
        get { return ScoringEngineGlobal.Sector19Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector19Visible != value)
            {
                ScoringEngineGlobal.Sector19Visible = value;

                NotifyPropertyChanged("Sector19Visible");
            }
        }
    }

    /// <summary>
    /// Values up to 9 are dropped. Anything from 10 to long.MaxValue is stored when it differs from
    /// the current value.
    /// </summary>
    public long Sector19OrderNumber
    {
        get { return ScoringEngineGlobal.Sector19OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector19OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector19OrderNumber = value;

                    NotifyPropertyChanged("Sector19OrderNumber");
                }
            }
        }
    }

    /// <summary>
    /// Backed by ScoringEngineGlobal.Sector20Visible, the last sector flag in this block.
    /// </summary>
    public bool Sector20Visible
    {
        get { return ScoringEngineGlobal.Sector20Visible; }

        set
        {
            if (ScoringEngineGlobal.Sector20Visible != value)
            {
                ScoringEngineGlobal.Sector20Visible = value;

                NotifyPropertyChanged("Sector20Visible");
            }
        }
    }

    /// <summary>
    /// Example with 10 stored: assigning 20 stores 20 and announces Sector20OrderNumber.
    /// </summary>
    public long Sector20OrderNumber
    {
        get { return ScoringEngineGlobal.Sector20OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Sector20OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Sector20OrderNumber = value;

                    NotifyPropertyChanged("Sector20OrderNumber");
                }
            }
        }
    }    
    
    /// <summary>
    /// Segment entries mirror the sector pattern but use their own ScoringEngineGlobal members. A
    /// segment and a sector with the same number are separate settings, so Segment1Visible and
    /// Sector1Visible can differ.
    /// </summary>
    public bool Segment1Visible
    {
        get { return ScoringEngineGlobal.Segment1Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment1Visible != value)
            {
                ScoringEngineGlobal.Segment1Visible = value;

                NotifyPropertyChanged("Segment1Visible");
            }
        }
    }

    /// <summary>
    /// Example with 10 stored: assigning 9 is refused, and assigning 40 is stored and announced as
    /// Segment1OrderNumber.
    /// </summary>
    public long Segment1OrderNumber
    {
        get { return ScoringEngineGlobal.Segment1OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment1OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment1OrderNumber = value;

                    NotifyPropertyChanged("Segment1OrderNumber");
                }
            }
        }
    }    
    
    /// <summary>
    /// Backed by ScoringEngineGlobal.Segment2Visible, with a write and notification only on change.
    /// </summary>
    public bool Segment2Visible
    {
        get { return ScoringEngineGlobal.Segment2Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment2Visible != value)
            {
                ScoringEngineGlobal.Segment2Visible = value;

                NotifyPropertyChanged("Segment2Visible");
            }
        }
    }

    /// <summary>
    /// Shares the lower bound of 10 with the sector order numbers. Nothing here checks a segment
    /// value against a sector value.
    /// </summary>
    public long Segment2OrderNumber
    {
        get { return ScoringEngineGlobal.Segment2OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment2OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment2OrderNumber = value;

                    NotifyPropertyChanged("Segment2OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment3Visible
    {
        get { return ScoringEngineGlobal.Segment3Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment3Visible != value)
            {
                ScoringEngineGlobal.Segment3Visible = value;

                NotifyPropertyChanged("Segment3Visible");
            }
        }
    }

    public long Segment3OrderNumber
    {
        get { return ScoringEngineGlobal.Segment3OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment3OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment3OrderNumber = value;

                    NotifyPropertyChanged("Segment3OrderNumber");
                }
            }
        }
    }    
    
    /// <summary>
    /// Backed by ScoringEngineGlobal.Segment4Visible. Assigning the stored value is a no-op.
    /// </summary>
    public bool Segment4Visible
    {
        get { return ScoringEngineGlobal.Segment4Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment4Visible != value)
            {
                ScoringEngineGlobal.Segment4Visible = value;

                NotifyPropertyChanged("Segment4Visible");
            }
        }
    }

    public long Segment4OrderNumber
    {
        get { return ScoringEngineGlobal.Segment4OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment4OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment4OrderNumber = value;

                    NotifyPropertyChanged("Segment4OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment5Visible
    {
        get { return ScoringEngineGlobal.Segment5Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment5Visible != value)
            {
                ScoringEngineGlobal.Segment5Visible = value;

                NotifyPropertyChanged("Segment5Visible");
            }
        }
    }

    /// <summary>
    /// Trace with 12 stored: assigning 0 is refused, assigning 12 is equal, and assigning 13 is
    /// stored and announced.
    /// </summary>
    public long Segment5OrderNumber
    {
        get { return ScoringEngineGlobal.Segment5OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment5OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment5OrderNumber = value;

                    NotifyPropertyChanged("Segment5OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment6Visible
    {
        get { return ScoringEngineGlobal.Segment6Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment6Visible != value)
            {
                ScoringEngineGlobal.Segment6Visible = value;

                NotifyPropertyChanged("Segment6Visible");
            }
        }
    }

    public long Segment6OrderNumber
    {
        get { return ScoringEngineGlobal.Segment6OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment6OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment6OrderNumber = value;

                    NotifyPropertyChanged("Segment6OrderNumber");
                }
            }
        }
    }    
    
    /// <summary>
    /// Backed by ScoringEngineGlobal.Segment7Visible, following the same compare, write and notify
    /// order.
    /// </summary>
    public bool Segment7Visible
    {
        get { return ScoringEngineGlobal.Segment7Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment7Visible != value)
            {
                ScoringEngineGlobal.Segment7Visible = value;

                NotifyPropertyChanged("Segment7Visible");
            }
        }
    }

    public long Segment7OrderNumber
    {
        get { return ScoringEngineGlobal.Segment7OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment7OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment7OrderNumber = value;

                    NotifyPropertyChanged("Segment7OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment8Visible
    {
        get { return ScoringEngineGlobal.Segment8Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment8Visible != value)
            {
                ScoringEngineGlobal.Segment8Visible = value;

                NotifyPropertyChanged("Segment8Visible");
            }
        }
    }

    public long Segment8OrderNumber
    {
        get { return ScoringEngineGlobal.Segment8OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment8OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment8OrderNumber = value;

                    NotifyPropertyChanged("Segment8OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment9Visible
    {
        get { return ScoringEngineGlobal.Segment9Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment9Visible != value)
            {
                ScoringEngineGlobal.Segment9Visible = value;

                NotifyPropertyChanged("Segment9Visible");
            }
        }
    }

    /// <summary>
    /// The getter is unfiltered, so stored values below 10 set elsewhere are returned as they are.
    /// </summary>
    public long Segment9OrderNumber
    {
        get { return ScoringEngineGlobal.Segment9OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment9OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment9OrderNumber = value;

                    NotifyPropertyChanged("Segment9OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment10Visible
    {
        get { return ScoringEngineGlobal.Segment10Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment10Visible != value)
            {
                ScoringEngineGlobal.Segment10Visible = value;

                NotifyPropertyChanged("Segment10Visible");
            }
        }
    }

    /// <summary>
    /// Example with 15 stored: assigning 10 is accepted, because only values up to 9 are refused.
    /// </summary>
    public long Segment10OrderNumber
    {
        get { return ScoringEngineGlobal.Segment10OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment10OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment10OrderNumber = value;

                    NotifyPropertyChanged("Segment10OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment11Visible
    {
        get { return ScoringEngineGlobal.Segment11Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment11Visible != value)
            {
                ScoringEngineGlobal.Segment11Visible = value;

                NotifyPropertyChanged("Segment11Visible");
            }
        }
    }

    public long Segment11OrderNumber
    {
        get { return ScoringEngineGlobal.Segment11OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment11OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment11OrderNumber = value;

                    NotifyPropertyChanged("Segment11OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment12Visible
    {
        get { return ScoringEngineGlobal.Segment12Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment12Visible != value)
            {
                ScoringEngineGlobal.Segment12Visible = value;

                NotifyPropertyChanged("Segment12Visible");
            }
        }
    }

    public long Segment12OrderNumber
    {
        get { return ScoringEngineGlobal.Segment12OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment12OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment12OrderNumber = value;

                    NotifyPropertyChanged("Segment12OrderNumber");
                }
            }
        }
    }    
    
    /// <summary>
    /// Backed by ScoringEngineGlobal.Segment13Visible, with the notification named after the
    /// property.
    /// </summary>
    public bool Segment13Visible
    {
        get { return ScoringEngineGlobal.Segment13Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment13Visible != value)
            {
                ScoringEngineGlobal.Segment13Visible = value;

                NotifyPropertyChanged("Segment13Visible");
            }
        }
    }

    public long Segment13OrderNumber
    {
        get { return ScoringEngineGlobal.Segment13OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment13OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment13OrderNumber = value;

                    NotifyPropertyChanged("Segment13OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment14Visible
    {
        get { return ScoringEngineGlobal.Segment14Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment14Visible != value)
            {
                ScoringEngineGlobal.Segment14Visible = value;

                NotifyPropertyChanged("Segment14Visible");
            }
        }
    }

    public long Segment14OrderNumber
    {
        get { return ScoringEngineGlobal.Segment14OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment14OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment14OrderNumber = value;

                    NotifyPropertyChanged("Segment14OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment15Visible
    {
        get { return ScoringEngineGlobal.Segment15Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment15Visible != value)
            {
                ScoringEngineGlobal.Segment15Visible = value;

                NotifyPropertyChanged("Segment15Visible");
            }
        }
    }

    /// <summary>
    /// Example with 10 stored: assigning long.MaxValue is stored, with no upper limit.
    /// </summary>
    public long Segment15OrderNumber
    {
        get { return ScoringEngineGlobal.Segment15OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment15OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment15OrderNumber = value;

                    NotifyPropertyChanged("Segment15OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment16Visible
    {
        get { return ScoringEngineGlobal.Segment16Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment16Visible != value)
            {
                ScoringEngineGlobal.Segment16Visible = value;

                NotifyPropertyChanged("Segment16Visible");
            }
        }
    }

    public long Segment16OrderNumber
    {
        get { return ScoringEngineGlobal.Segment16OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment16OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment16OrderNumber = value;

                    NotifyPropertyChanged("Segment16OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment17Visible
    {
        get { return ScoringEngineGlobal.Segment17Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment17Visible != value)
            {
                ScoringEngineGlobal.Segment17Visible = value;

                NotifyPropertyChanged("Segment17Visible");
            }
        }
    }

    public long Segment17OrderNumber
    {
        get { return ScoringEngineGlobal.Segment17OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment17OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment17OrderNumber = value;

                    NotifyPropertyChanged("Segment17OrderNumber");
                }
            }
        }
    }    
    
    /// <summary>
    /// Backed by ScoringEngineGlobal.Segment18Visible, with a write only on change.
    /// </summary>
    public bool Segment18Visible
    {
        get { return ScoringEngineGlobal.Segment18Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment18Visible != value)
            {
                ScoringEngineGlobal.Segment18Visible = value;

                NotifyPropertyChanged("Segment18Visible");
            }
        }
    }

    public long Segment18OrderNumber
    {
        get { return ScoringEngineGlobal.Segment18OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment18OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment18OrderNumber = value;

                    NotifyPropertyChanged("Segment18OrderNumber");
                }
            }
        }
    }    
    
    public bool Segment19Visible
    {
        get { return ScoringEngineGlobal.Segment19Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment19Visible != value)
            {
                ScoringEngineGlobal.Segment19Visible = value;

                NotifyPropertyChanged("Segment19Visible");
            }
        }
    }

    /// <summary>
    /// With 19 stored, assigning 19 stops at the equality test and assigning 5 stops at the range
    /// test, so neither raises a notification.
    /// </summary>
    public long Segment19OrderNumber
    {
        get { return ScoringEngineGlobal.Segment19OrderNumber; }

        set
        {
            if (ScoringEngineGlobal.Segment19OrderNumber != value)
            {
                if (value > 9)
                {
                    ScoringEngineGlobal.Segment19OrderNumber = value;

                    NotifyPropertyChanged("Segment19OrderNumber");
                }
            }
        }
    }    
    
    /// <summary>
    /// Backed by ScoringEngineGlobal.Segment20Visible. As with every flag here, only a changed
    /// value is written and announced under the name Segment20Visible.
    /// </summary>
    public bool Segment20Visible
    {
        get { return ScoringEngineGlobal.Segment20Visible; }

        set
        {
            if (ScoringEngineGlobal.Segment20Visible != value)
            {
                ScoringEngineGlobal.Segment20Visible = value;

                NotifyPropertyChanged("Segment20Visible");
            }
        }
    }

}
