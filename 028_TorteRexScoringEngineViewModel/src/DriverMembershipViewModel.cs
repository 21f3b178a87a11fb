/*
 * Exposes one driver's membership record to bindable views and writes every edit straight through
 * to storage. The constructor keeps the owning DriverViewModel and puts a blank record in place.
 * Load then swaps in the selected driver's stored record, creating one with defaults when none
 * exists, and announces every property. Each setter that sees a new value updates the shared
 * record, raises its change notice and saves it through ScoringEngineGlobal.DataManager. The skill
 * level and the three age flags also copy the value onto the driver's registrations for the
 * selected event and into the event information view model. An expiry change refreshes the expired
 * flag on the driver's search result.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel;

/// <summary>
/// Holds no copy of the data: every accessor reads and writes the single _driverMembership
/// instance, so what the view shows is the same record handed to the data manager on each save.
/// </summary>
public class DriverMembershipViewModel : ViewModelBase, IDataErrorInfo
{
    /// <summary>
    /// The driver view model is needed both to find the selected driver in Load and, later, to
    /// reach its search results, its class information view model and its changed flag from the
    /// setters.
    /// </summary>
    public DriverMembershipViewModel(DriverViewModel driverViewModel)
    {
        _driverViewModel = driverViewModel;

        // Initialize runs first so the field already holds a blank record before Load replaces it
        // and raises notifications.
        Initialize();
        Load();
    }

    //------------------------------------------------------------------------------
    #region Accessor Properties

    public long? FENNELIXNumber
    {
        get
        {
            return _driverMembership.FENNELIXNumber;
        }
        // The setters in this class share one pattern. A value equal to the current one gets no
        // further, so re-assigning it raises no notice and causes no database write. Otherwise the
        // record is changed first, then the notice is raised, then the whole record is saved.
        set
        {
            if (_driverMembership.FENNELIXNumber != value)
            {
                _driverMembership.FENNELIXNumber = value;
                //------------------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXNumber");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public FENNELIXRegion? FENNELIXRegion
    {
        get
        {
            return _driverMembership.FENNELIXRegion;
        }
        set
        {
            if (_driverMembership.FENNELIXRegion != value)
            {
                _driverMembership.FENNELIXRegion = value;
                // ----------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXRegion");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public long? FENNELIXDriverRanking
    {
        get
        {
            return _driverMembership.FENNELIXDriverRanking;
        }
        set
        {
            if (_driverMembership.FENNELIXDriverRanking != value)
            {
                _driverMembership.FENNELIXDriverRanking = value;
                //---------------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXDriverRanking");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public FENNELIXFormulaGrade? FENNELIXFormulaGrade
    {
        get
        {
            return _driverMembership.FENNELIXFormulaGrade;
        }
        set
        {
            if (_driverMembership.FENNELIXFormulaGrade != value)
            {
                _driverMembership.FENNELIXFormulaGrade = value;
                // -------------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXFormulaGrade");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    /// <summary>
    /// Unlike the plain setters, a skill level change reaches beyond the membership record. It is
    /// copied to the driver's registrations for the selected event and pushed into the event
    /// information view model when one exists. The driver view model is then flagged as changed.
    /// </summary>
    public FENNELIXSkillLevel FENNELIXSkillLevel
    {
        get
        {
            return _driverMembership.FENNELIXSkillLevel;
        }
        set
        {
            if (_driverMembership.FENNELIXSkillLevel != value)
            {
                _driverMembership.FENNELIXSkillLevel = value;
                // -------------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXSkillLevel");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
                // We also update any event registrations on the selected event...
                foreach (EventRegistration eventRegistration in ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID((ScoringEngineGlobal.SelectedEvent?.LID ?? 0), _driverMembership.DriverLID))
                {
                    // The registrations come from a lookup by selected event LID and driver LID,
                    // and with no event selected the event LID passed is 0. Each registration is
                    // saved on its own right after it is changed.
                    eventRegistration.FENNELIXSkillLevel = value;
                    // Update the DB...
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                }
                // Also potentially update the view model (for display settings)...
                if (_driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel != null)
                {
                    // Skipped when the event information view model does not exist, so in that
                    // case only the stored data changes.
                    _driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel.FENNELIXSkillLevel = value;
                }
                // --
                _driverViewModel.IsDriverInformationChanged = true;
            }
        }
    }

    /// <summary>
    /// Takes the same path as FENNELIXSkillLevel: the membership record, then each registration for
    /// the selected event, then the event information view model if present, then the changed flag.
    /// </summary>
    public bool FENNELIXIsYoungJunior
    {
        get
        {
            return _driverMembership.FENNELIXIsYoungJunior;
        }
        set
        {
            if (_driverMembership.FENNELIXIsYoungJunior != value)
            {
                _driverMembership.FENNELIXIsYoungJunior = value;
                // -------------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXIsYoungJunior");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
                // We also update any event registrations on the selected event...
                foreach (EventRegistration eventRegistration in ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID((ScoringEngineGlobal.SelectedEvent?.LID ?? 0), _driverMembership.DriverLID))
                {
                    eventRegistration.FENNELIXIsYoungJunior = value;
                    // Update the DB...
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                }
                // Also potentially update the view model (for display settings)...
                if (_driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel != null)
                {
                    _driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel.FENNELIXIsYoungJunior = value;
                }
                // --
                _driverViewModel.IsDriverInformationChanged = true;
            }
        }
    }

    /// <summary>
    /// Same propagation path as FENNELIXIsYoungJunior, applied to this flag.
    /// </summary>
    public bool FENNELIXIsJunior
    {
        get
        {
            return _driverMembership.FENNELIXIsJunior;
        }
        set
        {
            if (_driverMembership.FENNELIXIsJunior != value)
            {
                _driverMembership.FENNELIXIsJunior = value;
                // -------------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXIsJunior");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
                // We also update any event registrations on the selected event...
                foreach (EventRegistration eventRegistration in ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID((ScoringEngineGlobal.SelectedEvent?.LID ?? 0), _driverMembership.DriverLID))
                {
                    eventRegistration.FENNELIXIsJunior = value;
                    // Update the DB...
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                }
                // Also potentially update the view model (for display settings)...
                if (_driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel != null)
                {
                    _driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel.FENNELIXIsJunior = value;
                }
                // --
                _driverViewModel.IsDriverInformationChanged = true;
            }
        }
    }

    /// <summary>
    /// Same propagation path as FENNELIXIsYoungJunior, applied to this flag.
    /// </summary>
    public bool FENNELIXIsMasters
    {
        get
        {
            return _driverMembership.FENNELIXIsMasters;
        }
        set
        {
            if (_driverMembership.FENNELIXIsMasters != value)
            {
                _driverMembership.FENNELIXIsMasters = value;
                // -------------------------------------------------------------
                this.NotifyPropertyChanged("FENNELIXIsMasters");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
                // We also update any event registrations on the selected event...
                foreach (EventRegistration eventRegistration in ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDDriverLID((ScoringEngineGlobal.SelectedEvent?.LID ?? 0), _driverMembership.DriverLID))
                {
                    eventRegistration.FENNELIXIsMasters = value;
                    // Update the DB...
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                }
                // Also potentially update the view model (for display settings)...
                if (_driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel != null)
                {
                    _driverViewModel.DriverClassesViewModel.DriverClassesEventInformationViewModel.FENNELIXIsMasters = value;
                }
                // --
                _driverViewModel.IsDriverInformationChanged = true;
            }
        }
    }

    public long? EFRAAbility
    {
        get
        {
            return _driverMembership.EFRAAbility;
        }
        set
        {
            if (_driverMembership.EFRAAbility != value)
            {
                _driverMembership.EFRAAbility = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("EFRAAbility");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? ClubName
    {
        get
        {
            return _driverMembership.ClubName;
        }
        set
        {
            if (_driverMembership.ClubName != value)
            {
                _driverMembership.ClubName = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("ClubName");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? ClubRegion
    {
        get
        {
            return _driverMembership.ClubRegion;
        }
        set
        {
            if (_driverMembership.ClubRegion != value)
            {
                _driverMembership.ClubRegion = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("ClubRegion");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    /// <summary>
    /// Besides saving, this setter marks the driver information as changed, which the other club
    /// and association fields here do not. It leaves event registrations alone.
    /// </summary>
    public string? AmericanMotorcyclistAssociationNumber
    {
        get
        {
            return _driverMembership.AmericanMotorcyclistAssociationNumber;
        }
        set
        {
            if (_driverMembership.AmericanMotorcyclistAssociationNumber != value)
            {
                _driverMembership.AmericanMotorcyclistAssociationNumber = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("AmericanMotorcyclistAssociationNumber");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
                // --
                _driverViewModel.IsDriverInformationChanged = true;
            }
        }
    }

    public DateTime? AmericanMotorcyclistAssociationExpirationDate
    {
        get
        {
            return _driverMembership.AmericanMotorcyclistAssociationExpirationDate;
        }
        set
        {
            if (_driverMembership.AmericanMotorcyclistAssociationExpirationDate != value)
            {
                _driverMembership.AmericanMotorcyclistAssociationExpirationDate = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("AmericanMotorcyclistAssociationExpirationDate");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? AcademyOfModelAeronauticsNumber
    {
        get
        {
            return _driverMembership.AcademyOfModelAeronauticsNumber;
        }
        set
        {
            if (_driverMembership.AcademyOfModelAeronauticsNumber != value)
            {
                _driverMembership.AcademyOfModelAeronauticsNumber = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("AcademyOfModelAeronauticsNumber");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public DateTime? AcademyOfModelAeronauticsExpirationDate
    {
        get
        {
            return _driverMembership.AcademyOfModelAeronauticsExpirationDate;
        }
        set
        {
            if (_driverMembership.AcademyOfModelAeronauticsExpirationDate != value)
            {
                _driverMembership.AcademyOfModelAeronauticsExpirationDate = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("AcademyOfModelAeronauticsExpirationDate");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? HAMCallSign
    {
        get
        {
            return _driverMembership.HAMCallSign;
        }
        set
        {
            if (_driverMembership.HAMCallSign != value)
            {
                _driverMembership.HAMCallSign = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("HAMCallSign");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? FAANumber
    {
        get
        {
            return _driverMembership.FAANumber;
        }
        set
        {
            if (_driverMembership.FAANumber != value)
            {
                _driverMembership.FAANumber = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("FAANumber");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? IJSBANumber
    {
        get
        {
            return _driverMembership.IJSBANumber;
        }
        set
        {
            if (_driverMembership.IJSBANumber != value)
            {
                _driverMembership.IJSBANumber = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("IJSBANumber");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? Type
    {
        get
        {
            return _driverMembership.Type;
        }
        set
        {
            if (_driverMembership.Type != value)
            {
                _driverMembership.Type = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("Type");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    public string? Code
    {
        get
        {
            return _driverMembership.Code;
        }
        set
        {
            if (_driverMembership.Code != value)
            {
                _driverMembership.Code = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("Code");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
            }
        }
    }

    /// <summary>
    /// Changing the expiry also recomputes whether the membership counts as expired. The result is
    /// stored on the matching entry of the driver view model's filtered search results.
    /// </summary>
    public DateTime? ExpirationDate
    {
        get
        {
            return _driverMembership.ExpirationDate;
        }
        set
        {
            if (_driverMembership.ExpirationDate != value)
            {
                _driverMembership.ExpirationDate = value;
                // ----------------------------------------------
                this.NotifyPropertyChanged("ExpirationDate");
                // Update the DB...
                ScoringEngineGlobal.DataManager.UpdateDriverMembership(_driverMembership);
                // Also update the DriverSearchResultViewModel...
                var found = _driverViewModel.FilteredDriverSearchResultViewModels.Where(x => x.DriverLID == _driverViewModel.SelectedDriver!.LID).FirstOrDefault();
                // --
                if (found != null)
                {
                    // The entry is matched by the selected driver's LID, and when the driver is
                    // not in the filtered list nothing is refreshed. IsMembershipExpired reads the
                    // record that was just updated, so it sees the new date.
                    found.IsExpiredMembership = IsMembershipExpired();
                }
            }
        }
    }

    #endregion

    //------------------------------------------------------------------------------
    #region Commands

    public void Load()
    {
        // Without a selected driver the view falls back to a new DriverMembership that Load does
        // not store, so bindings still have an object to read. Both branches end with NotifyAll,
        // so every bound field rereads from the new record.
        if (_driverViewModel.SelectedDriver != null)
        {
            _driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(_driverViewModel.SelectedDriver.LID);
            // --
            if (_driverMembership == null)
            {
                // No stored record exists yet, so one is created for the driver. Novice is passed
                // as the skill level and false, null or empty strings for the remaining arguments.
                _driverMembership = ScoringEngineGlobal.DataManager.CreateDriverMembership(
                    _driverViewModel.SelectedDriver.LID,
                    null,
                    null,
                    null,
                    null,
                    FENNELIXSkillLevel.Novice,
                    false,
                    false,
                    false,
                    null,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    null,
                    string.Empty,
                    null,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    null
                );
            }
        }
        else
        {
            // This blank record replaces whatever the previous driver had, so stale values are not
            // left on screen.
            _driverMembership = new DriverMembership();
        }
        // --
        NotifyAll();
    }

    #endregion
    
    //------------------------------------------------------------------------------
    #region Private/Protected Methods

    private void Initialize()
    {
        // Starts with a blank record so property getters have something to read before Load runs.
        _driverMembership = new DriverMembership();
    }

    /// <summary>
    /// Decides whether the membership is shown as expired for the selected event, checking in
    /// order. No selected event, or an event that does not require an active membership, gives
    /// false. A missing record or a missing expiry date gives true. Otherwise the membership is
    /// expired only when its date falls before today: a date of today gives false, yesterday gives
    /// true.
    /// </summary>
    private bool IsMembershipExpired()
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return false;
        }
        // --
        if (!ScoringEngineGlobal.SelectedEvent.IsRequiredActiveMembership)
        {
            // Events that do not require an active membership never flag anyone as expired,
            // whatever the date.
            return false;
        }
        // --
        if (_driverMembership == null)
        {
            return true;
        }
        // --
        if (_driverMembership.ExpirationDate == null)
        {
            // A record with no expiry date counts as expired, not as open-ended.
            return true;
        }
        // --
        if (_driverMembership.ExpirationDate < DateTime.Today)
        {
            // DateTime.Today has no time of day. A date on today at any hour is not earlier than
            // it, so only earlier days count as expired.
            return true;
        }
        // --
        return false;
    }

    /// <summary>
    /// Raises a change notice for each of the 21 accessor properties, so swapping in a new record
    /// refreshes every binding at once. A property added to the class needs its name added here
    /// too.
    /// </summary>
    private void NotifyAll()
    {
        this.NotifyPropertyChanged("FENNELIXNumber");
        this.NotifyPropertyChanged("FENNELIXRegion");
        this.NotifyPropertyChanged("FENNELIXDriverRanking");
        this.NotifyPropertyChanged("FENNELIXFormulaGrade");
        this.NotifyPropertyChanged("FENNELIXSkillLevel");
        this.NotifyPropertyChanged("FENNELIXIsYoungJunior");
        this.NotifyPropertyChanged("FENNELIXIsJunior");
        this.NotifyPropertyChanged("FENNELIXIsMasters");
        this.NotifyPropertyChanged("EFRAAbility");
        this.NotifyPropertyChanged("ClubName");
        this.NotifyPropertyChanged("ClubRegion");
        this.NotifyPropertyChanged("AmericanMotorcyclistAssociationNumber");
        this.NotifyPropertyChanged("AmericanMotorcyclistAssociationExpirationDate");
        this.NotifyPropertyChanged("AcademyOfModelAeronauticsNumber");
        this.NotifyPropertyChanged("AcademyOfModelAeronauticsExpirationDate");
        this.NotifyPropertyChanged("HAMCallSign");
        this.NotifyPropertyChanged("FAANumber");
        this.NotifyPropertyChanged("IJSBANumber");
        this.NotifyPropertyChanged("Type");
        this.NotifyPropertyChanged("Code");
        this.NotifyPropertyChanged("ExpirationDate");
    }

    /// <summary>
    /// Part of IDataErrorInfo; no object-level error is reported.
    /// </summary>
    public string Error
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Bindings that validate ask this indexer for each property, and it passes the name to
    /// ValidateProperty.
    /// </summary>
    public string this[string propertyName]
    {
        get { return this.ValidateProperty(propertyName); }
    }

    /// <summary>
    /// Returns an empty string for every property name, so no field is ever flagged as invalid.
    /// </summary>
    public string ValidateProperty(string propertyName)
    {
        string result = string.Empty;
        //----------------------------------------------------------------------
        return result;
    }

    #endregion

    //------------------------------------------------------------------------------
    #region Members

    DriverViewModel _driverViewModel;
    /// <summary>
    /// The one record that every property reads and writes. Load replaces it, and the setters save
    /// it whole.
    /// </summary>
    DriverMembership _driverMembership;

    #endregion
}
