/*
 * Lets view model code pass an action, typed as object, to an Invoke implementation.
 */
namespace TorteRex.RaceVision.ViewModel.Interfaces;

public interface IDispatcher
{
    void Invoke(object invokedAction);
}
