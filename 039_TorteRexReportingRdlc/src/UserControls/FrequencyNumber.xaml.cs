using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TorteRex.Reporting.Rdlc.UserControls;

/// <summary>
/// Interaction logic for FrequencyNumber.xaml
/// </summary>
public partial class FrequencyNumber : UserControl
{
}
