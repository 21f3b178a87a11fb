/*
 * Hosts a WPF page whose bindings resolve against a DataViewModel it creates itself, and passes
 * the three IScoringEngineView lifecycle calls straight to that view model. Hyperlink clicks in
 * the page markup open the user's default browser instead of moving the page's own frame.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View;

public partial class DataView : Page, IScoringEngineView
{
    #region Instance Variables

    DataViewModel _dataViewModel;
    
    #endregion

    #region Constructors

    public DataView()
    {
        InitializeComponent();
        _dataViewModel = new DataViewModel();
        DataContext = _dataViewModel;
    }
    
    #endregion
    
    #region Implements IScoringEngineView
    
    public void NavigateTo(object viewNavigationOptions)
    {
        _dataViewModel.NavigateTo(viewNavigationOptions);
    }

    public void RefreshTo()
    {
        _dataViewModel.RefreshTo();
    }
    
    public void NavigateAway()
    {
        _dataViewModel.NavigateAway();
    }
    
    #endregion
    
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // Open the hyperlink in the default browser
        BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
        // Marking the event handled stops the hosting frame from also navigating to the link's
        // address inside the application.
        e.Handled = true;
    }
    
}
