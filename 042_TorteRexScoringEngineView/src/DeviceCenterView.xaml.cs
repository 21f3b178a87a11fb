/*
 * Wires a WPF page to a DeviceCenterViewModel it creates and makes its binding source. The page
 * then passes the IScoringEngineView lifecycle calls NavigateTo, RefreshTo and NavigateAway
 * unchanged to that view model, and it handles no events of its own.
 */
using System.Windows.Controls;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View;

public partial class DeviceCenterView : Page, IScoringEngineView
{
    #region Instance Variables

    DeviceCenterViewModel _deviceCenterViewModel;
    
    #endregion

    #region Constructors

    public DeviceCenterView()
    {
        InitializeComponent();
        _deviceCenterViewModel = new DeviceCenterViewModel();
        DataContext = _deviceCenterViewModel;
    }
    
    #endregion
    
    #region Implements IScoringEngineView
    
    public void NavigateTo(object viewNavigationOptions)
    {
        _deviceCenterViewModel.NavigateTo(viewNavigationOptions);
    }

    public void RefreshTo()
    {
        _deviceCenterViewModel.RefreshTo();
    }
    
    public void NavigateAway()
    {
        _deviceCenterViewModel.NavigateAway();
    }
    
    #endregion
}
