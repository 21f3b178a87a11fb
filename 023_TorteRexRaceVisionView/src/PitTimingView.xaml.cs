/*
 * Pit timing page that binds to its own view model. MainWindowView calls NavigateTo and
 * NavigateAway when switching live content, and these pass through to the view model's NavigateTo
 * and Unload.
 */
using System.Windows.Controls;
using TorteRex.RaceVision.ViewModel;

namespace TorteRex.RaceVision.View;

/// <summary>
/// Interaction logic for PitTimingView.xaml
/// </summary>
public partial class PitTimingView : Page, IRaceVisionFrameView
{
    private PitTimingViewModel _pitTimingViewModel;

    public PitTimingView()
    {
        InitializeComponent();

        _pitTimingViewModel = new PitTimingViewModel();
        this.DataContext = _pitTimingViewModel;
    }

    public void NavigateTo()
    {
        _pitTimingViewModel.NavigateTo();
    }

    public void NavigateAway()
    {
        _pitTimingViewModel.Unload();
    }
}
