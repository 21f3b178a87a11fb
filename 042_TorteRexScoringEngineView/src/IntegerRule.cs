/*
 * Accepts only text that parses as a 32-bit integer in the current culture; blank, fractional or
 * out-of-range input such as "3000000000" fails.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class IntegerRule : ValidationRule
{
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        int number = 0;
        if(!Int32.TryParse((string)value, out number))
            return new ValidationResult(false, "Value must be an integer");
            
        return new ValidationResult(true, null);
    }
}
