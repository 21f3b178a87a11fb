/*
 * View model contract for receiving a password view and a password-changed notification.
 */
namespace TorteRex.RaceVision.ViewModel.Interfaces;

public interface IPasswordBoxViewModel
{
    void LoadPasswordBoxView(IPasswordBoxView passwordBoxView);

    void PasswordChanged();
}
