/*
 * Builds a race-number badge. The constructor keeps the number and both colour strings for
 * read-only access, then styles the XAML-defined rectangle and text block. ImageHelper renders it
 * at 80x80, by default as white text on "#1D8FB8".
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace TorteRex.Reporting.Rdlc.UserControls;

/// <summary>
/// Interaction logic for RaceNumber.xaml
/// </summary>
public partial class RaceNumber : UserControl
{
    private string _number;

    public string Number => _number;

    private string _primaryColor;

    public string PrimaryColor => _primaryColor;

    private string _secondaryColor;

    public string SecondaryColor => _secondaryColor;

    /// <summary>
    /// Shows the number in the primary colour on a rounded rectangle of the secondary colour.
    /// </summary>
    public RaceNumber(string number, string primaryColor, string secondaryColor)
    {
        // InitializeComponent must come before the field styling below, because it creates the
        // Rectangle and NumberText elements.
        InitializeComponent();

        this._number = number;
        this._primaryColor = primaryColor;
        this._secondaryColor = secondaryColor;

        // Both colours go through BrushConverter, so an unparsable value throws during
        // construction. When this happens inside ImageHelper, the result is an empty byte array.
        this.Rectangle.Fill = (Brush)new BrushConverter().ConvertFromString(secondaryColor);
        this.Rectangle.RadiusX = 4;
        this.Rectangle.RadiusY = 4;

        this.NumberText.Text = number;
        this.NumberText.Foreground = (Brush)new BrushConverter().ConvertFromString(primaryColor);
        this.NumberText.FontWeight = FontWeights.Bold;
        this.NumberText.HorizontalAlignment = HorizontalAlignment.Center;
        this.NumberText.VerticalAlignment = VerticalAlignment.Center;
    }
}
