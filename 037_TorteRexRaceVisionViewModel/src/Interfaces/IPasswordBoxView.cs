/*
 * Exposes a view's password as a readable and writable string property.
 */
namespace TorteRex.RaceVision.ViewModel.Interfaces;

public interface IPasswordBoxView
{
    string Password { get; set; }
}
