/*
 * Page for unconfigured live content that binds to its own view model and passes the frame's
 * NavigateTo and NavigateAway straight through to the view model's NavigateTo and Unload.
 */
using System.Windows.Controls;
using TorteRex.RaceVision.ViewModel;

namespace TorteRex.RaceVision.View;

/// <summary>
/// Interaction logic for OpeningSplashView.xaml
/// </summary>
public partial class OpeningSplashView : Page, IRaceVisionFrameView
{
    private OpeningSplashViewModel _openingSplashViewModel;

    public OpeningSplashView()
    {
        InitializeComponent();

        _openingSplashViewModel = new OpeningSplashViewModel();
        this.DataContext = _openingSplashViewModel;
    }

    public void NavigateTo()
    {
        _openingSplashViewModel.NavigateTo();
    }

    public void NavigateAway()
    {
        _openingSplashViewModel.Unload();
    }
}
