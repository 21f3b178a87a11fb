namespace TorteRex.ScoringEngine.ViewModel.Interfaces
{
  /// <summary>
  /// Implements a class defining a scoring engine view model that is associated with a tab
  /// and is notified when that tab is loaded and unloaded.
  /// </summary>
  public interface IScoringEngineTabViewModel
  {
    /// <summary>
    /// Invokes when the tab is loaded that is associated with this view model.  This is useful when the tab
    /// should do something when it is active and then go quiescent when the tab is inactive.
    /// </summary>
    void Load();

    /// <summary>
    /// Invokes when the tab is about to be unloaded that is associated with this view model.  This is useful
    /// when the tab should do something special when it is about to be deactivated.
    /// </summary>
    void Unload();
  }
}
