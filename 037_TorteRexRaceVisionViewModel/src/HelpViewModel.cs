/*
 * Empty help view model that only runs the base constructor.
 */
namespace TorteRex.RaceVision.ViewModel
{
    public class HelpViewModel : ViewModelBase
    {
        public HelpViewModel() : base()
        {
        }
        private void Initialize()
        {
        }
    }
}
