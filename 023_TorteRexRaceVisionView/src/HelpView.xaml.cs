/*
 * A help page for the RaceVision frame: it binds itself to a new HelpViewModel when built, and it
 * does nothing when navigated to or away from.
 */
using System.Windows.Controls;
using TorteRex.RaceVision.ViewModel;

namespace TorteRex.RaceVision.View;

/// <summary>
/// Interaction logic for HelpView.xaml
/// </summary>
public partial class HelpView : Page, IRaceVisionFrameView
{
    private HelpViewModel _helpViewModel;

    public HelpView()
    {
        InitializeComponent();

        _helpViewModel = new HelpViewModel();
        this.DataContext = _helpViewModel;
    }

    public void NavigateTo()
    {
    }

    public void NavigateAway()
    {
    }
}
