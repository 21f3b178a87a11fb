using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Interfaces
{
  /// <summary>
  /// Implements a class defining a scoring engine view model for verious views that
  /// are mapped by MainFrame, not tabs (See IScoringEngineTabViewModel).
  /// </summary>
  public interface IScoringEngineViewModel
  {
    /// <summary>
    /// Invoked when a view navigates to a linked view model.  This is useful to
    /// build out the information according to a destination URL.
    /// </summary>
    /// <param name="viewNavigationOptions">a destination URL (object since some nav options are enumerated types)</param>
    void NavigateTo(object viewNavigationOptions);

    /// <summary>
    /// Invoked when a view refreshes a linked view model.  This is useful to
    /// rebuild out the information according to a destination URL.
    /// </summary>
    void RefreshTo();

    /// <summary>
    /// Invoked when a view navigates away from a linked view model.  It is
    /// advised that port any view information that should be saved to the
    /// DataContext (business rules, not View)
    /// </summary>
    void NavigateAway();
  }
}
