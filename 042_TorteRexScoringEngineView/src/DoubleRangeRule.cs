/*
 * Accepts text that parses as a double within the inclusive Min to Max range.
 */
using System.Globalization;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View;

public class DoubleRangeRule : ValidationRule
{
    private double _min;
    private double _max;

    public double Min
    {
        get { return _min; }
        set { _min = value; }
    }

    public double Max
    {
        get { return _max; }
        set { _max = value; }
    }

    /// <summary>
    /// Starting from the full double range means markup that sets only one bound leaves the other
    /// open.
    /// </summary>
    public DoubleRangeRule()
    {
        _min = double.MinValue;
        _max = double.MaxValue;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        double number = 0;
        // This overload ignores the cultureInfo argument and parses in the current culture. Null
        // or empty text fails here and is reported as not a number.
        if(!Double.TryParse((string)value, out number))
            return new ValidationResult(false, "Value must be a number");

        if (number < Min || number > Max)
            return new ValidationResult(false, $"Value must be in between: {Min} - {Max}.");
            
        return new ValidationResult(true, null);
    }
}
