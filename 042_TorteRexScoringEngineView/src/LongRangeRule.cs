/*
 * Accepts text that parses as a 64-bit integer within the inclusive Min to Max range; blank input
 * fails the parse.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class LongRangeRule : ValidationRule
{
    private long _min;
    private long _max;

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

    /// <summary>
    /// Starting from the full long range means markup that sets only one bound leaves the other
    /// open.
    /// </summary>
    public LongRangeRule()
    {
        _min = long.MinValue;
        _max = long.MaxValue;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        long number = 0;
        if(!Int64.TryParse((string)value, out number))
            return new ValidationResult(false, "Value must be a number");

        // Both bounds are inclusive: with Min 0 and Max 100, "100" passes, while "101" and "-1"
        // fail with the same message.
        if (number < Min || number > Max)
            return new ValidationResult(false, $"Value must be in between: {Min} - {Max}.");

        return new ValidationResult(true, null);
    }
}
