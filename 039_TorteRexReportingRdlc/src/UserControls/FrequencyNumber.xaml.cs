using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace TorteRex.Reporting.Rdlc.UserControls;

/// <summary>
/// Interaction logic for FrequencyNumber.xaml
/// </summary>
public partial class FrequencyNumber : UserControl
{
    /// <summary>
    /// Shows the frequency in the secondary colour on a rounded rectangle of the primary colour (the order 028's
    /// callers pass them: background, then text); a changed video frequency shows a bar of the text colour at the right.
    /// </summary>
    public FrequencyNumber(bool isVideoFrequencyChanged, string number, string primaryColor, string secondaryColor)
    {
        InitializeComponent();

        var textBrush = (Brush)new BrushConverter().ConvertFromString(secondaryColor);

        this.Rectangle.Fill = (Brush)new BrushConverter().ConvertFromString(primaryColor);
        this.Rectangle.RadiusX = 4;
        this.Rectangle.RadiusY = 4;

        this.IsVideoFrequencyChangedIndicator.Background = textBrush;
        this.IsVideoFrequencyChangedIndicator.Width = 5;
        this.IsVideoFrequencyChangedIndicator.HorizontalAlignment = HorizontalAlignment.Right;
        this.IsVideoFrequencyChangedIndicator.Visibility = isVideoFrequencyChanged ? Visibility.Visible : Visibility.Collapsed;

        this.NumberText.Text = number;
        this.NumberText.Foreground = textBrush;
        this.NumberText.FontWeight = FontWeights.Bold;
        this.NumberText.HorizontalAlignment = HorizontalAlignment.Center;
        this.NumberText.VerticalAlignment = VerticalAlignment.Center;
    }
}
