/*
 * Checks bound text as a decimal no smaller than Min, with AllowNullEmpty deciding whether blank
 * input passes; WPF shows the returned message when validation fails.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class DecimalMinAllowNullEmptyRule : ValidationRule
{
    private decimal _min;
    private bool _allowNullEmpty;

    public decimal Min
    {
        get { return _min; }
        set { _min = value; }
    }
    
    public bool AllowNullEmpty
    {
        get { return _allowNullEmpty; }
        set { _allowNullEmpty = value; }
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // The direct cast throws if the bound value is neither a string nor null, so this rule is
        // only for text inputs.
        var valueAsString = (string)value;
        if (string.IsNullOrEmpty(valueAsString) && _allowNullEmpty)
        {
            return new ValidationResult(true, null);
        }
        else if (string.IsNullOrEmpty(valueAsString))
        {
            return new ValidationResult(false, "Value must be a number");
        }
        else if (!decimal.TryParse(valueAsString, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal value1))
        {
            return new ValidationResult(false, "Value must be a number");
        }
        else if (value1 < Min)
        {
            return new ValidationResult(false, "Value must be at least " + Min + ".");
        }

        return new ValidationResult(true, null);
    }
}
