/*
 * Checks a bound TimeSpan value, not text, against the inclusive Min to Max range and rejects
 * null. Both bounds default to zero.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class TimeSpanRangeRule : ValidationRule
{
    private TimeSpan _min;
    private TimeSpan _max;

    public TimeSpan Min
    {
        get { return _min; }
        set { _min = value; }
    }

    public TimeSpan Max
    {
        get { return _max; }
        set { _max = value; }
    }
    
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        if (value == null)
        {
            return new ValidationResult(false, "Value must not be null");
        }
    
        // The unboxing cast throws for any value that is not a TimeSpan, such as raw text, so the
        // rule needs the already converted value.
        var valueAsString = (TimeSpan)value!;
        if (valueAsString < Min || valueAsString > Max)
            return new ValidationResult(false, $"Value must be in between: {Min} - {Max}.");

        return new ValidationResult(true, null);
    }
}
