/*
 * Rejects null or empty text with a message; any other string passes, including one made only of
 * spaces.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class StringRequiredRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if(string.IsNullOrEmpty((string)value))
            return new ValidationResult(false, "Value must be provided");
            
        return new ValidationResult(true, null);
    }
}
