/*
 * Provides a plain colour swatch. The constructor keeps the colour string and fills the XAML
 * rectangle with it, rounding the corners at radius 10.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace TorteRex.Reporting.Rdlc.UserControls;

/// <summary>
/// Interaction logic for RoundedRectangle.xaml
/// </summary>
public partial class RoundedRectangle : UserControl
{
    private string _color;

    public string Color => _color;

    public RoundedRectangle(string color)
    {
        InitializeComponent();

        this._color = color;

        // The colour must parse through BrushConverter, for example "#01B2F0"; otherwise
        // construction throws.
        this.Rectangle.Fill = (Brush)new BrushConverter().ConvertFromString(color);
        this.Rectangle.RadiusX = 10;
        this.Rectangle.RadiusY = 10;
    }
}
