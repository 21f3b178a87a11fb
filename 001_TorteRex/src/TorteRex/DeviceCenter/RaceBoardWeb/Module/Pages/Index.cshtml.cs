/*
 * Razor page model that fills Drivers from the injected DataManager's active-driver list on each
 * GET.
 */
using TorteRex.ScoringEngine.Model;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.RaceBoardWeb.Module.Pages
{
    public class IndexModel : PageModel
    {
        private DataManager _dataManager;
        public List<Driver> Drivers { get { return _drivers; } }
        private List<Driver> _drivers;

        public IndexModel(DataManager dataManager)
        {
            _dataManager = dataManager;
            // Drivers is an empty list rather than null until OnGet replaces it.
            _drivers = new List<Driver>();
        }

        public void OnGet()
        {
            _drivers = _dataManager.GetDriversActive();
        }
    }
}
