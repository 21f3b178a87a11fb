/*
 * Lets a view model read and write a view's password text.
 */
namespace TorteRex.ScoringEngine.ViewModel.Interfaces
{
  public interface IPasswordBoxView
  {
    string Password { get; set; }
  }
}
