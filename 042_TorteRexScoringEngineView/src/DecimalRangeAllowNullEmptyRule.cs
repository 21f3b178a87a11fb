/*
 * Checks bound text as a decimal within the inclusive Min to Max range, with AllowNullEmpty
 * deciding whether blank input passes. Blank and unparsable text give the same message.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class DecimalRangeAllowNullEmptyRule : ValidationRule
{
    private decimal _min;
    private decimal _max;
    /// <summary>
    /// Validate does not read this value, so it places no limit on the number of decimal places.
    /// </summary>
    private int _fractionalLength;
    private bool _allowNullEmpty;

    public decimal Min
    {
        get { return _min; }
        set { _min = value; }
    }

    public decimal Max
    {
        get { return _max; }
        set { _max = value; }
    }
    
    public int FractionalLength
    {
        get { return _fractionalLength; }
        set { _fractionalLength = value; }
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
        else if (!decimal.TryParse(valueAsString, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal value1))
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
