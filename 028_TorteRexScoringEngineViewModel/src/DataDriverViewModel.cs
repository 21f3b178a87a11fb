/*
 * Pairs a Driver with a flag saying whether that driver is registered in the current event. Both
 * values are set once in the constructor and are read-only afterwards, so a changed registration
 * needs a new instance.
 */
using System.ComponentModel.DataAnnotations;

using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// View model for driver data
    /// </summary>
    public class DataDriverViewModel
    {
        private Driver _driver;
        private bool _isRegisteredInCurrentEvent;

        public Driver Driver { get { return _driver; } }
        public bool IsRegisteredInCurrentEvent { get { return _isRegisteredInCurrentEvent; } }

        public DataDriverViewModel(
            Driver driver,
            bool isRegisteredInCurrentEvent)
        {
            _driver = driver;
            _isRegisteredInCurrentEvent = isRegisteredInCurrentEvent;
        }
    }
}
