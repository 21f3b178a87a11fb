/*
 * Receives its IPasswordBoxView, then is told when the password changes.
 */
namespace TorteRex.ScoringEngine.ViewModel.Interfaces
{
  public interface IPasswordBoxViewModel
  {
    void LoadPasswordBoxView(IPasswordBoxView passwordBoxView);
    void PasswordChanged();
  }
}
