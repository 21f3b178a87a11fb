/*
 * Names the Help tab that HelpViewModel.NavigateTo selects from Type.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class HelpViewNavigationOptions
    {
        public HelpViewNavigationOptionType Type
        {
            get; set;
        }
    }
}
