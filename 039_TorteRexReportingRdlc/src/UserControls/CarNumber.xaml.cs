using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TorteRex.Reporting.Rdlc.UserControls;

/// <summary>
/// Interaction logic for CarNumber.xaml
/// </summary>
public partial class CarNumber : UserControl
{
    /// <summary>
    /// Badge text shown in the control.
    /// </summary>
    private string _number;

    public string Number => _number;

    /// <summary>
    /// Primary and secondary colours are kept as strings as passed by the caller, unparsed here.
    /// </summary>
    private string _primaryColor;

    public string PrimaryColor => _primaryColor;

    private string _secondaryColor;

    public string SecondaryColor => _secondaryColor;
}
