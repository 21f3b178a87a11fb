/*
 * Accepts text that parses as a 64-bit integer no smaller than the int-typed Min; blank input
 * fails the parse.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class LongMinRule : ValidationRule
{
    private int _min;

    public int Min
    {
        get { return _min; }
        set { _min = value; }
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        long number = 0;
        // This overload ignores the cultureInfo argument and parses in the current culture.
        if(!Int64.TryParse((string)value, out number))
            return new ValidationResult(false, "Value must be a number");

        if (number < Min)
            return new ValidationResult(false, $"Value must be at least {Min}.");

        return new ValidationResult(true, null);
    }
}
