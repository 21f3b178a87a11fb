/*
 * Declares a view contract whose single operation closes the view.
 */
namespace TorteRex.ScoringEngine.View 
{
    public interface IScoringEnginePersistentView
    {
        void Close();
    }
}
