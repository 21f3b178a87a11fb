/*
 * Exposes the timing column layout held in the shared _timingColumnSetting object as static
 * properties: order numbers for sectors 5 to 20, visibility flags for sectors 6 to 20, and both
 * for segments 1 to 11. Each getter reads straight from that object and returns 0 or false while
 * it is null. Each setter follows one sequence: it drops the write if the object is null, skips it
 * if the value is unchanged, and otherwise stores the value, passes the whole object to
 * DataManager.UpdateTimingColumnSetting, then calls OnTimingColumnSettingsChange. The object must
 * be assigned elsewhere in the partial class before any write here has an effect.
 */
using TorteRex.Broadcasting;
using TorteRex.ScoringEngine.Model;
using TorteRex.SharedResources;


namespace TorteRex.ScoringEngine.ViewModel;
public static partial class ScoringEngineGlobal
{
    /// <summary>
    /// Order number of sector 5. A getter result of 0 can mean either a stored 0 or that no
    /// settings object is loaded yet, because both cases return the same value.
    /// </summary>
    public static long Sector5OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector5OrderNumber;
        set
        {
            // Without a settings object the write is discarded rather than kept for later.
            // Assigning 3 and then reading back still yields 0 until the object exists.
            if (_timingColumnSetting is null) 
                return;

            // The inequality check stops a repeated write, such as a caller writing back the value
            // it just read, from triggering another update call and notification.
            if (_timingColumnSetting.Sector5OrderNumber != value)
            {
                // The field is changed before the two calls below.
                // DataManager.UpdateTimingColumnSetting therefore receives the object already
                // holding the new value, and anything run by OnTimingColumnSettingsChange reads
                // that value too.
                _timingColumnSetting.Sector5OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                // Runs only after the update call returns. If that call throws, the field keeps
                // the new value but no change notification is raised.
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 6 visibility. It reads false while no settings object is loaded, so callers see the
    /// column as not visible until the object exists.
    /// </summary>
    public static bool Sector6Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector6Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector6Visible != value)
            {
                // Example: with the flag currently true, writing false passes the guard, stores
                // false, then makes one update call and one notification. Writing false again
                // afterwards does neither.
                _timingColumnSetting.Sector6Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 6 order number, kept in the same object as its visibility flag. Each of the two is
    /// written and reported separately, so changing both takes two update calls and two
    /// notifications.
    /// </summary>
    public static long Sector6OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector6OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector6OrderNumber != value)
            {
                // Swapping two order numbers needs two writes. With sector 6 at 2 and sector 7 at
                // 3, setting sector 6 to 3 first leaves both at 3 when the first notification
                // fires. Only the second write restores distinct values.
                _timingColumnSetting.Sector6OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 7 visibility flag. It is gated like the others: no effect without a settings object,
    /// and no calls when the value is unchanged.
    /// </summary>
    public static bool Sector7Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector7Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector7Visible != value)
            {
                // Storing before the update means the object passed on always carries this flag's
                // new state along with every other column's current state.
                _timingColumnSetting.Sector7Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 7 order number. Nothing here checks range or uniqueness, so a negative value, or one
    /// already used by another column, is stored and passed on as given.
    /// </summary>
    public static long Sector7OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector7OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            // Comparing longs by value means writing 5 over a stored 5 is a no-op, while 5 over 6
            // goes through the full store, update and notify sequence.
            if (_timingColumnSetting.Sector7OrderNumber != value)
            {
                _timingColumnSetting.Sector7OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 8 visibility. Toggling false to true and back to false makes two update calls and two
    /// notifications, because each write differs from the value stored just before it.
    /// </summary>
    public static bool Sector8Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector8Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector8Visible != value)
            {
                _timingColumnSetting.Sector8Visible = value;
                // The whole settings object is passed, not just the changed field, so the call
                // receives every column's current visibility and order number at once.
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 8 order number, typed long. In the null case the getter's literal 0 converts
    /// implicitly to long.
    /// </summary>
    public static long Sector8OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector8OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            // The guard compares against the stored value. A write equal to the current number is
            // absorbed here before any outside call is made.
            if (_timingColumnSetting.Sector8OrderNumber != value)
            {
                _timingColumnSetting.Sector8OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 9 visibility. The getter returns false both when no object is loaded and when the
    /// stored flag is false; the two cases cannot be told apart from the result.
    /// </summary>
    public static bool Sector9Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector9Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector9Visible != value)
            {
                _timingColumnSetting.Sector9Visible = value;
                // Reached only for a real change, so each accepted write produces exactly one
                // update call, followed by one notification.
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 9 order number. Setters return early on null, so a value assigned before the settings
    /// object is loaded is lost rather than applied later.
    /// </summary>
    public static long Sector9OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector9OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector9OrderNumber != value)
            {
                _timingColumnSetting.Sector9OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 10 visibility, read from and written to the same shared object as every other column
    /// property in this class.
    /// </summary>
    public static bool Sector10Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector10Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector10Visible != value)
            {
                // Because _timingColumnSetting is shared static state, the new flag becomes
                // visible to every other reader as soon as this assignment runs, before the update
                // call.
                _timingColumnSetting.Sector10Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 10 order number. Reading it never causes side effects; only a changed write reaches
    /// DataManager or raises the notification.
    /// </summary>
    public static long Sector10OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector10OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector10OrderNumber != value)
            {
                // Example: with the stored number 4, assigning 9 stores 9, passes the object on,
                // and then notifies. Assigning 9 again is stopped by the guard above.
                _timingColumnSetting.Sector10OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 11 visibility. Its setter mirrors the sector 10 setter, so it has the same null and
    /// unchanged-value behaviour.
    /// </summary>
    public static bool Sector11Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector11Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector11Visible != value)
            {
                // If the settings object is replaced elsewhere between a read and this write, the
                // change lands on whichever object the field references at this point.
                _timingColumnSetting.Sector11Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 11 order number. A value of 0 is accepted and stored like any other number, since the
    /// setter only tests for null and equality.
    /// </summary>
    public static long Sector11OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector11OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector11OrderNumber != value)
            {
                _timingColumnSetting.Sector11OrderNumber = value;
                // The update receives the object itself, so the number just stored is already in
                // it when the call starts.
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 12 visibility. Returns false when no settings object is present.
    /// </summary>
    public static bool Sector12Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector12Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector12Visible != value)
            {
                // Setting sector 12 visible and changing its order number are independent writes.
                // After the first one, the notification reports a state that does not yet include
                // the second.
                _timingColumnSetting.Sector12Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 12 order number. The default of 0 returned on null is never written back into any
    /// object.
    /// </summary>
    public static long Sector12OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector12OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector12OrderNumber != value)
            {
                _timingColumnSetting.Sector12OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                // Comes after the update call, so a handler that reads these properties sees
                // values that have already been handed to DataManager.
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 13 visibility flag. The null check runs before the equality check because the
    /// comparison dereferences the settings object.
    /// </summary>
    public static bool Sector13Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector13Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector13Visible != value)
            {
                // The stored flag is replaced outright. No other column's visibility is touched,
                // even though the whole object is passed on below.
                _timingColumnSetting.Sector13Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 13 order number. Reads stay valid with no settings object loaded; they simply yield
    /// 0.
    /// </summary>
    public static long Sector13OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector13OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector13OrderNumber != value)
            {
                // Example: stored 7 and assigned 8, so the guard passes, 8 is stored, and the
                // update and notification each run once.
                _timingColumnSetting.Sector13OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 14 visibility, false until a settings object is assigned.
    /// </summary>
    public static bool Sector14Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector14Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector14Visible != value)
            {
                // Any false-to-true or true-to-false change reaches this line; a same-value write
                // never does.
                _timingColumnSetting.Sector14Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 14 order number. Like the other order numbers, any long value is accepted, including
    /// very large ones.
    /// </summary>
    public static long Sector14OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector14OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector14OrderNumber != value)
            {
                // The value is stored before the outside calls so that a handler writing this
                // property again sees the new number and is stopped by the equality guard, with no
                // further calls.
                _timingColumnSetting.Sector14OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 15 visibility. Writing without a settings object returns quietly, with no error and
    /// no notification.
    /// </summary>
    public static bool Sector15Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector15Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector15Visible != value)
            {
                _timingColumnSetting.Sector15Visible = value;
                // Called on every real change of this flag, with no batching, so several flag
                // changes in a row each make their own call.
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 15 order number, defaulting to 0 when the settings object is absent.
    /// </summary>
    public static long Sector15OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector15OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector15OrderNumber != value)
            {
                // Example of a collision: if sector 16 already holds 12, assigning 12 here is
                // still accepted, and both columns end up with the same number.
                _timingColumnSetting.Sector15OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 16 visibility. Its getter and setter read the same stored field, so a successful
    /// write is immediately visible through the getter.
    /// </summary>
    public static bool Sector16Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector16Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector16Visible != value)
            {
                // Assignment happens only after both guards pass: the object exists and the flag
                // actually differs.
                _timingColumnSetting.Sector16Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 16 order number, held in the shared settings object like the rest.
    /// </summary>
    public static long Sector16OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector16OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector16OrderNumber != value)
            {
                _timingColumnSetting.Sector16OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                // The notification carries no argument naming the column, so code reacting to it
                // cannot tell from the call which property changed.
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 17 visibility. It returns false with no object loaded.
    /// </summary>
    public static bool Sector17Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector17Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector17Visible != value)
            {
                // Flipping this flag leaves sector 17's order number as it was, so a column hidden
                // and shown again keeps its stored position value.
                _timingColumnSetting.Sector17Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 17 order number. A write of the current value makes no calls at all.
    /// </summary>
    public static long Sector17OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector17OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector17OrderNumber != value)
            {
                _timingColumnSetting.Sector17OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                // Reached once per accepted write. Setting sectors 17 and 18 in turn produces two
                // notifications, not one.
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 18 visibility flag, handled the same way as the neighbouring sector flags.
    /// </summary>
    public static bool Sector18Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector18Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector18Visible != value)
            {
                // The null check above guarantees the object exists here, so this assignment and
                // the calls after it cannot hit a null reference.
                _timingColumnSetting.Sector18Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 18 order number. Its null default of 0 matches every other order number getter here.
    /// </summary>
    public static long Sector18OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector18OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector18OrderNumber != value)
            {
                // Example: stored 0, assigned 0, so the guard fails and nothing changes. Assigning
                // 1 instead goes through all three steps.
                _timingColumnSetting.Sector18OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 19 visibility. It reads false when unset.
    /// </summary>
    public static bool Sector19Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector19Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector19Visible != value)
            {
                // No validation ties visibility to order number, so a column can be marked visible
                // while its number is still 0.
                _timingColumnSetting.Sector19Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 19 order number.
    /// </summary>
    public static long Sector19OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector19OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector19OrderNumber != value)
            {
                _timingColumnSetting.Sector19OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                // If OnTimingColumnSettingsChange throws, the value is already stored and already
                // passed to DataManager, and the exception reaches the caller of this setter.
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 20 visibility, the last of the sector flags handled here.
    /// </summary>
    public static bool Sector20Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Sector20Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector20Visible != value)
            {
                // Each accepted change stores the flag and then passes the whole object on, in
                // that order, so the object handed over is never stale for this field.
                _timingColumnSetting.Sector20Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Sector 20 order number, the last of the sector order numbers handled here.
    /// </summary>
    public static long Sector20OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Sector20OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Sector20OrderNumber != value)
            {
                // Example: moving sector 20 from 20 to 1 stores 1 and notifies once. Whatever
                // column already holds 1 keeps it until it is written separately.
                _timingColumnSetting.Sector20OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 1 visibility. Segment columns live in the same settings object as sector columns and
    /// go through the identical guard, store, update and notify sequence.
    /// </summary>
    public static bool Segment1Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment1Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment1Visible != value)
            {
                // Changing a segment flag passes the full object, so sector settings travel with
                // it unchanged.
                _timingColumnSetting.Segment1Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 1 order number. Segment and sector order numbers are plain longs in one object, and
    /// nothing here keeps the two groups' numbers apart.
    /// </summary>
    public static long Segment1OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment1OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment1OrderNumber != value)
            {
                // Example: setting segment 1 to 3 while sector 7 also holds 3 is accepted, leaving
                // two columns with order number 3.
                _timingColumnSetting.Segment1OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 2 visibility. It returns false when no settings object is loaded.
    /// </summary>
    public static bool Segment2Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment2Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment2Visible != value)
            {
                _timingColumnSetting.Segment2Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 2 order number. It returns 0 when no settings object is loaded.
    /// </summary>
    public static long Segment2OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment2OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment2OrderNumber != value)
            {
                _timingColumnSetting.Segment2OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 3 visibility. A write before the settings object exists has no lasting effect.
    /// </summary>
    public static bool Segment3Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment3Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment3Visible != value)
            {
                _timingColumnSetting.Segment3Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 3 order number. Only a write that differs from the stored value triggers the outside
    /// calls.
    /// </summary>
    public static long Segment3OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment3OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment3OrderNumber != value)
            {
                _timingColumnSetting.Segment3OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 4 visibility, gated on the settings object like every property in this class.
    /// </summary>
    public static bool Segment4Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment4Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment4Visible != value)
            {
                _timingColumnSetting.Segment4Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 4 order number. The stored value is replaced before the update call, as in the
    /// sector setters.
    /// </summary>
    public static long Segment4OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment4OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment4OrderNumber != value)
            {
                _timingColumnSetting.Segment4OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 5 visibility. It reads false until a settings object is assigned.
    /// </summary>
    public static bool Segment5Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment5Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment5Visible != value)
            {
                _timingColumnSetting.Segment5Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 5 order number. Any long value is stored without range checks.
    /// </summary>
    public static long Segment5OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment5OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment5OrderNumber != value)
            {
                _timingColumnSetting.Segment5OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 6 visibility. Repeated identical writes make no calls after the first change.
    /// </summary>
    public static bool Segment6Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment6Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment6Visible != value)
            {
                _timingColumnSetting.Segment6Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 6 order number. Swapping it with another segment's number takes two writes and
    /// raises two notifications.
    /// </summary>
    public static long Segment6OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment6OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment6OrderNumber != value)
            {
                _timingColumnSetting.Segment6OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 7 visibility, read from the shared settings object.
    /// </summary>
    public static bool Segment7Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment7Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment7Visible != value)
            {
                _timingColumnSetting.Segment7Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 7 order number. It yields 0 both when unset and when 0 is stored.
    /// </summary>
    public static long Segment7OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment7OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment7OrderNumber != value)
            {
                _timingColumnSetting.Segment7OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 8 visibility. It is independent of segment 8's order number; changing one never
    /// writes the other.
    /// </summary>
    public static bool Segment8Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment8Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment8Visible != value)
            {
                _timingColumnSetting.Segment8Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 8 order number. The value is lost if written while the settings object is null.
    /// </summary>
    public static long Segment8OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment8OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment8OrderNumber != value)
            {
                _timingColumnSetting.Segment8OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 9 visibility, following the same store, update and notify order as the other flags.
    /// </summary>
    public static bool Segment9Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment9Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment9Visible != value)
            {
                _timingColumnSetting.Segment9Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 9 order number. The equality guard keeps an unchanged write from reaching
    /// DataManager.
    /// </summary>
    public static long Segment9OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment9OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment9OrderNumber != value)
            {
                _timingColumnSetting.Segment9OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 10 visibility. It defaults to false with no settings object.
    /// </summary>
    public static bool Segment10Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment10Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment10Visible != value)
            {
                _timingColumnSetting.Segment10Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 10 order number. It defaults to 0 with no settings object.
    /// </summary>
    public static long Segment10OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment10OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment10OrderNumber != value)
            {
                _timingColumnSetting.Segment10OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 11 visibility, the last segment flag handled here.
    /// </summary>
    public static bool Segment11Visible
    {
        get =>
            _timingColumnSetting is null ? false : _timingColumnSetting.Segment11Visible;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment11Visible != value)
            {
                _timingColumnSetting.Segment11Visible = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                OnTimingColumnSettingsChange();
            }
        }
    }
    /// <summary>
    /// Segment 11 order number, the last property in the class part.
    /// </summary>
    public static long Segment11OrderNumber
    {
        get =>
            _timingColumnSetting is null ? 0 : _timingColumnSetting.Segment11OrderNumber;
        set
        {
            if (_timingColumnSetting is null)
                return;

            if (_timingColumnSetting.Segment11OrderNumber != value)
            {
                _timingColumnSetting.Segment11OrderNumber = value;
                DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                // As in every setter here, the notification comes last, so it always follows a
                // completed store and update call.
                OnTimingColumnSettingsChange();
            }
        }
    }
}
