/*
 * Checks bound text as a 64-bit integer within the inclusive Min to Max range, with AllowNullEmpty
 * deciding whether blank input passes. Blank and unparsable text give the same message.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class LongRangeAllowNullRule : ValidationRule
{
    private long _min;
    private long _max;
    private bool _allowNullEmpty;

    public long Min
    {
        get { return _min; }
        set { _min = value; }
    }

    public long Max
    {
        get { return _max; }
        set { _max = value; }
    }
    
    public bool AllowNullEmpty
    {
        get { return _allowNullEmpty; }
        set { _allowNullEmpty = value; }
    }

    /// <summary>
    /// Starting from the full long range means markup that sets only one bound leaves the other
    /// open, and AllowNullEmpty starts false.
    /// </summary>
    public LongRangeAllowNullRule()
    {
        _min = long.MinValue;
        _max = long.MaxValue;
    }
    
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        // The direct cast throws if the bound value is neither a string nor null.
        var valueAsString = (string)value;
        if (string.IsNullOrEmpty(valueAsString) && _allowNullEmpty)
        {
            return new ValidationResult(true, null);
        }
        else if (string.IsNullOrEmpty(valueAsString))
        {
            return new ValidationResult(false, "Value must be a number");
        }
        else if (!long.TryParse(valueAsString, out long value1))
        {
            return new ValidationResult(false, "Value must be a number");
        }
        else if (value1 < Min)
        {
            return new ValidationResult(false, "Value must be at least " + Min + ".");
        }
        else if (value1 > Max)
        {
            return new ValidationResult(false, "Value must be less than " + Max + ".");
        }

        return new ValidationResult(true, null);
    }
}
