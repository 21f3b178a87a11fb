/*
 * Checks bound text as a 64-bit integer no smaller than the int-typed Min, with AllowNullEmpty
 * deciding whether blank input passes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class LongMinAllowNullEmptyRule : ValidationRule
{
    private int _min;
    private bool _allowNullEmpty;

    public int Min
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

        return new ValidationResult(true, null);
    }
}
