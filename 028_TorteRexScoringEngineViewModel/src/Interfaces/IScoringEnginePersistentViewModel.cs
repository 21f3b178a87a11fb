namespace TorteRex.ScoringEngine.ViewModel.Interfaces
{
  /// <summary>
  /// Implements a class defining a scoring engine view model that persistents for the life
  /// of the application, e.g., Dashboard.  This class is separated from the IScoringEngineViewModel
  /// because when loading a view it can be linked to any view model.  When unloading a view, in
  /// order to dispose of it properly, it needs to be a persistent view model and shares the 
  /// standard onnects to its view model object that will always remap to a single view model, e.g., Dashboard.
  /// </summary>
  public interface IScoringEnginePersistentViewModel
  {
    /// <summary>
    /// Invokes when a view is "closing" and as such detaches its view from the view model because
    /// the view will be destroyed, e.g., transitioning away from the Teams tab or Dashboard
    /// </summary>
    void Close();
  }
}
