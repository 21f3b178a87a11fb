/*
 * Holds a read-only snapshot of one driver for race display. Values are set once in the
 * constructor and exposed through getters with no change notification. The permanent number is
 * kept both as given and as a numeric sort key derived through SortingHelper. Missing colors fall
 * back to Black for the primary and White for the secondary.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class RaceDriverViewModel : ViewModelBase
    {
        private long _driverLID;
        private string _firstName;
        private string _lastName;
        private string _nickName;
        private string _permanentNumber;
        private long _sortPermanentNumber;
        private string _primaryColor;
        private string _secondaryColor;
        public long DriverLID => _driverLID;
        public string FirstName => _firstName;
        public string LastName => _lastName;
        public string NickName => _nickName;
        public string PermanentNumber => _permanentNumber;
        public long SortPermanentNumber => _sortPermanentNumber;
        public string PrimaryColor => _primaryColor;
        public string SecondaryColor => _secondaryColor;
        public RaceDriverViewModel(long driverLID, string firstName, string lastName, string nickName, string permanentNumber, string primaryColor, string secondaryColor)
        {
            _driverLID = driverLID;
            _firstName = firstName;
            _lastName = lastName;
            _nickName = nickName;
            _permanentNumber = permanentNumber;
            _sortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(permanentNumber);
            // Only null is replaced; an empty string is kept as given.
            _primaryColor = primaryColor ?? "Black";
            _secondaryColor = secondaryColor ?? "White";
        }
    }
}
