/*
 * Wires a WPF page to a DecoderViewModel it creates and makes its binding source. The page then
 * passes the IScoringEngineView lifecycle calls NavigateTo, RefreshTo and NavigateAway unchanged
 * to that view model, forwarding the options object without inspecting it.
 */
using System.Windows.Controls;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View;

public partial class DecoderView : Page, IScoringEngineView
{
    #region Instance Variables

    DecoderViewModel _decoderViewModel;
    
    #endregion

    #region Constructors

    public DecoderView()
    {
        InitializeComponent();
        _decoderViewModel = new DecoderViewModel();
        DataContext = _decoderViewModel;
    }
    
    #endregion
    
    #region Implements IScoringEngineView
    
    public void NavigateTo(object viewNavigationOptions)
    {
        _decoderViewModel.NavigateTo(viewNavigationOptions);
    }

    public void RefreshTo()
    {
        _decoderViewModel.RefreshTo();
    }
    
    public void NavigateAway()
    {
        _decoderViewModel.NavigateAway();
    }
    
    #endregion
}
