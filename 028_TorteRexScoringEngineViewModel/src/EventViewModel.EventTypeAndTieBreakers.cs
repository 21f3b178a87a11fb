/*
 * Keeps the event editor's visibility and enabled flags, and its seeding tie-breaker choices, in
 * step with the selected event type and main seeding type. It also copies seat and time table
 * settings from one event to another. AdjustVisibilityForEventType shows or hides setting groups
 * and asks the Determine helpers, which read _editableEvent, whether the seeding controls may be
 * edited. SetEventTypeDefaults forces values for some event types.
 * PresentRelevantMainSeedingTieBreakerRules shows the tie-breaker group for a seeding type and
 * replaces any main seeding tie breaker that group does not offer, while the two AutoSelected
 * methods derive the letter double-main and triple-main result tie breakers from a main seeding
 * rule. The copy methods read the old event's rows through ScoringEngineGlobal.DataManager and
 * create matching rows under the new event's LID, each only when its IsCopy flag is set.
 */
namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EventViewModel : ViewModelBase, TorteRex.ScoringEngine.ViewModel.Interfaces.IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Sets all ten display flags for eventType in every branch, so calling it again after a
        /// type change leaves no flag over from the previous type. Standard, CombinedClasses and
        /// GrandPrix take the four enabled flags from the Determine helpers, so those flags also
        /// depend on _editableEvent. Showcase and any unlisted type switch every flag off. Example:
        /// a Standard event on a plan where PlanTypeHelper allows letter mains but not bracket
        /// mains shows the main settings and the letter settings but hides the bracket settings.
        /// </summary>
        private void AdjustVisibilityForEventType(TorteRex.ScoringEngine.Model.Enums.EventType eventType)
        {
            // The branches differ only in which groups are shown; none of them writes a setting
            // value, so changing the event type through this method alone never alters the event's
            // data.
            switch (eventType)
            {
                case TorteRex.ScoringEngine.Model.Enums.EventType.Standard:
                    // The optional round area appears when either PlanTypeHelper check passes, and
                    // it is hidden only when both fail.
                    this.IsEditableEventOptionalRoundVisible = TorteRex.ScoringEngine.ViewModel.Helpers.PlanTypeHelper.IsSuperPoleAllowed() || TorteRex.ScoringEngine.ViewModel.Helpers.PlanTypeHelper.IsLastChanceQualifierAllowed();
                    this.IsEditableEventQualifyingSettingsVisible = true;
                    // Only the four enabled flags come from the helpers, and each helper returns
                    // false while _editableEvent is null. _editableEvent therefore has to be set
                    // before this runs, or these controls stay disabled even for a Standard event.
                    this.IsEditableEventMainSeedingTypeEnabled = this.DetermineIsEditableEventMainSeedingTypeEnabled();
                    this.IsEditableEventBestNumberOfQualifyingRoundsEnabled = this.DetermineIsEditableEventBestNumberOfQualifyingRoundsEnabled();
                    this.IsEditableEventQualifyingRoundsToCompleteEnabled = this.DetermineIsEditableEventQualifyingRoundsToCompleteEnabled();
                    this.IsEditableEventMainSeedingTieBreakerRuleEnabled = this.DetermineIsEditableEventMainSeedingTieBreakerRuleEnabled();
                    this.IsEditableEventCombinedClassesSettingsVisible = false;
                    this.IsEditableEventMainSettingsVisible = true;
                    // Letter and bracket main settings follow the plan independently, so both, one
                    // or neither may be shown beneath the main settings.
                    this.IsEditableEventLetterMainSettingsVisible = TorteRex.ScoringEngine.ViewModel.Helpers.PlanTypeHelper.IsMainTypeLetterAllowed();
                    this.IsEditableEventBracketMainSettingsVisible = TorteRex.ScoringEngine.ViewModel.Helpers.PlanTypeHelper.IsMainTypeBracketAllowed();
                    break;
                // CombinedClasses swaps the qualifying and main groups for the combined classes
                // group, yet it still computes the seeding enabled flags from _editableEvent.
                case TorteRex.ScoringEngine.Model.Enums.EventType.CombinedClasses:
                    this.IsEditableEventOptionalRoundVisible = false;
                    this.IsEditableEventQualifyingSettingsVisible = false;
                    this.IsEditableEventMainSeedingTypeEnabled = this.DetermineIsEditableEventMainSeedingTypeEnabled();
                    this.IsEditableEventBestNumberOfQualifyingRoundsEnabled = this.DetermineIsEditableEventBestNumberOfQualifyingRoundsEnabled();
                    this.IsEditableEventQualifyingRoundsToCompleteEnabled = this.DetermineIsEditableEventQualifyingRoundsToCompleteEnabled();
                    this.IsEditableEventMainSeedingTieBreakerRuleEnabled = this.DetermineIsEditableEventMainSeedingTieBreakerRuleEnabled();
                    this.IsEditableEventCombinedClassesSettingsVisible = true;
                    this.IsEditableEventMainSettingsVisible = false;
                    this.IsEditableEventLetterMainSettingsVisible = false;
                    this.IsEditableEventBracketMainSettingsVisible = false;
                    break;
                // GrandPrix keeps the qualifying settings but hides every main group, including
                // the letter and bracket settings whatever the plan allows.
                case TorteRex.ScoringEngine.Model.Enums.EventType.GrandPrix:
                    this.IsEditableEventOptionalRoundVisible = false;
                    this.IsEditableEventQualifyingSettingsVisible = true;
                    this.IsEditableEventMainSeedingTypeEnabled = this.DetermineIsEditableEventMainSeedingTypeEnabled();
                    this.IsEditableEventBestNumberOfQualifyingRoundsEnabled = this.DetermineIsEditableEventBestNumberOfQualifyingRoundsEnabled();
                    this.IsEditableEventQualifyingRoundsToCompleteEnabled = this.DetermineIsEditableEventQualifyingRoundsToCompleteEnabled();
                    this.IsEditableEventMainSeedingTieBreakerRuleEnabled = this.DetermineIsEditableEventMainSeedingTieBreakerRuleEnabled();
                    this.IsEditableEventCombinedClassesSettingsVisible = false;
                    this.IsEditableEventMainSettingsVisible = false;
                    this.IsEditableEventLetterMainSettingsVisible = false;
                    this.IsEditableEventBracketMainSettingsVisible = false;
                    break;
                // Showcase disables the seeding controls outright without consulting
                // _editableEvent, which gives the same result as the default branch.
                case TorteRex.ScoringEngine.Model.Enums.EventType.Showcase:
                    this.IsEditableEventOptionalRoundVisible = false;
                    this.IsEditableEventQualifyingSettingsVisible = false;
                    this.IsEditableEventMainSeedingTypeEnabled = false;
                    this.IsEditableEventBestNumberOfQualifyingRoundsEnabled = false;
                    this.IsEditableEventQualifyingRoundsToCompleteEnabled = false;
                    this.IsEditableEventMainSeedingTieBreakerRuleEnabled = false;
                    this.IsEditableEventCombinedClassesSettingsVisible = false;
                    this.IsEditableEventMainSettingsVisible = false;
                    this.IsEditableEventLetterMainSettingsVisible = false;
                    this.IsEditableEventBracketMainSettingsVisible = false;
                    break;
                // Any EventType value not named above lands here and hides or disables everything.
                default:
                    this.IsEditableEventOptionalRoundVisible = false;
                    this.IsEditableEventQualifyingSettingsVisible = false;
                    this.IsEditableEventMainSeedingTypeEnabled = false;
                    this.IsEditableEventBestNumberOfQualifyingRoundsEnabled = false;
                    this.IsEditableEventQualifyingRoundsToCompleteEnabled = false;
                    this.IsEditableEventMainSeedingTieBreakerRuleEnabled = false;
                    this.IsEditableEventCombinedClassesSettingsVisible = false;
                    this.IsEditableEventMainSettingsVisible = false;
                    this.IsEditableEventLetterMainSettingsVisible = false;
                    this.IsEditableEventBracketMainSettingsVisible = false;
                    break;
            }
        }

        /// <summary>
        /// Returns false when no event is being edited or when its CalneVoRaceType is Circuit, and
        /// true otherwise. The best-number and tie-breaker helpers below use the same two checks.
        /// </summary>
        private bool DetermineIsEditableEventMainSeedingTypeEnabled()
        {
            if (this._editableEvent == null) return false;
            if (this._editableEvent.CalneVoRaceType == TorteRex.ScoringEngine.Model.Enums.CalneVoRaceType.Circuit) return false;
            return true;
        }

        /// <summary>
        /// Uses the same null and Circuit checks as the seeding type helper, so the three
        /// Circuit-sensitive controls are always enabled or disabled together.
        /// </summary>
        private bool DetermineIsEditableEventBestNumberOfQualifyingRoundsEnabled()
        {
            if (this._editableEvent == null) return false;
            if (this._editableEvent.CalneVoRaceType == TorteRex.ScoringEngine.Model.Enums.CalneVoRaceType.Circuit) return false;
            return true;
        }

        /// <summary>
        /// Unlike its neighbours, this helper ignores CalneVoRaceType. A Circuit event still gets
        /// true here; only a null _editableEvent gives false.
        /// </summary>
        private bool DetermineIsEditableEventQualifyingRoundsToCompleteEnabled()
        {
            if (this._editableEvent == null) return false;
            return true;
        }

        /// <summary>
        /// Example: an edited event with CalneVoRaceType Circuit gives false here, so
        /// AdjustVisibilityForEventType disables the tie breaker rule even for a Standard event,
        /// while the rounds-to-complete control stays enabled.
        /// </summary>
        private bool DetermineIsEditableEventMainSeedingTieBreakerRuleEnabled()
        {
            if (this._editableEvent == null) return false;
            if (this._editableEvent.CalneVoRaceType == TorteRex.ScoringEngine.Model.Enums.CalneVoRaceType.Circuit) return false;
            return true;
        }

        /// <summary>
        /// Applies the values that follow from choosing eventType. Only CombinedClasses changes
        /// settings beyond the visibility of the rounds-to-complete field; the other three listed
        /// types set that single flag, and because there is no default branch, any other type
        /// changes nothing. Nothing here restores values that were forced for CombinedClasses, so
        /// after a later switch to another type those values stay until the user changes them.
        /// </summary>
        private void SetEventTypeDefaults(TorteRex.ScoringEngine.Model.Enums.EventType eventType)
        {
            // Standard and Showcase hide the rounds-to-complete field, while CombinedClasses and
            // GrandPrix show it.
            switch (eventType)
            {
                case TorteRex.ScoringEngine.Model.Enums.EventType.Standard:
                    this.IsEditableEventQualifyingRoundsToCompleteVisible = false;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.EventType.CombinedClasses:
                    this.IsEditableEventQualifyingRoundsToCompleteVisible = true;
                    // Combined classes seeding is fixed to race points with the earliest
                    // qualifying race tie breaker. Both values are written through the properties
                    // rather than the fields, so any setter logic runs for them.
                    this.EditableEventMainSeedingType = TorteRex.ScoringEngine.Model.Enums.MainSeedingType.RacePointsOnly;
                    this.EditableEventCombinedClassesTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.CombinedClassesTieBreakerRule.EarliestQualifyingRace;
                    this.SelectedPointsRuleSet = TorteRex.ScoringEngine.ViewModel.Enums.PointsRuleSet.RacePointsHRQF;
                    // GenerateRuleSet is called only after SelectedPointsRuleSet holds
                    // RacePointsHRQF, so anything it reads from that property sees the new value.
                    // Swapping these two lines would change that.
                    this.GenerateRuleSet();
                    // Both replacement options are switched off for combined classes.
                    this.IsNoLapsInRaceReplacementEnabled = false;
                    this.IsDisqualificationReplacementEnabled = false;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.EventType.GrandPrix:
                    this.IsEditableEventQualifyingRoundsToCompleteVisible = true;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.EventType.Showcase:
                    this.IsEditableEventQualifyingRoundsToCompleteVisible = false;
                    break;
            }
        }

        /// <summary>
        /// For mainSeedingType, shows a single tie-breaker group (race points also shows its pill
        /// number, heat number and fastest heat extras). It then makes sure
        /// EditableEventMainSeedingTieBreakerRule holds a rule that fits, leaving a rule that
        /// already fits as the user chose it. SessionNumber shows no group at all but still forces
        /// DriverRegistrationDateTime. An unlisted seeding type changes neither the flags nor the
        /// rule, so the previous group stays on screen.
        /// </summary>
        private void PresentRelevantMainSeedingTieBreakerRules(TorteRex.ScoringEngine.Model.Enums.MainSeedingType mainSeedingType)
        {
            // Every case writes all seven visibility flags before it checks the rule, so the flags
            // never mix groups from two seeding types.
            switch (mainSeedingType)
            {
                // The six combined-time seeding types that follow share this shape: only the
                // combined time group is shown, and the rule is pinned to
                // CombinedTimeDifferenceBehindWinner.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.NoPointsTotalLapsTotalTime:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = true;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    // Compared before assigning, so the property setter runs only when the rule
                    // actually changes. The same guard appears in every single-rule case below.
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner;
                    }
                    break;
                // Handled exactly like NoPointsTotalLapsTotalTime; only the seeding type value
                // differs.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.QualifyingPointsMinusBestLapInclHolShot:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = true;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner;
                    }
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.QualifyingPointsMinusBestQualifyingLap:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = true;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner;
                    }
                    break;
                // QualifyingPointsPlusRacePoints uses the combined time group, not the race points
                // group, so a race points tie breaker chosen earlier is replaced here.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.QualifyingPointsPlusRacePoints:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = true;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner;
                    }
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.QualifyingPointsMinusLapsTotalTimeInclHoleShot:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = true;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner;
                    }
                    break;
                // Identical to the inclusive hole shot case above; only the seeding type differs.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.QualifyingPointsMinusLapsTotalTimeExclHoleShot:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = true;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner;
                    }
                    break;
                // QualifyingPointsOnly is the only seeding type that shows the qualifying points
                // group.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.QualifyingPointsOnly:
                    this.IsEditableEventQualPointsTieBreakersVisible = true;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = false;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    // Five rules are kept: Drivers, the three qualification points rules and
                    // CombinedTimeDifferenceBehindFastest, even though the combined time group is
                    // hidden for this type. Example: switching from RacePointsOnly with
                    // RacePointsSystemOrder selected fails all five tests, so the fallback below
                    // runs.
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.Drivers &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsSystemOrder &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsBestRace &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsSecondBestRace &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindFastest)
                    {
                        // Drivers is assigned first so the override lookup receives it as the
                        // current rule. The helper, keyed by ScoringEngineGlobal.UserName, decides
                        // the final value, and the property is written twice on this path.
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.Drivers;
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.ViewModel.Helpers.AccountOverrideHelper.GetMainSeedingTypeQualPointsTieBreakerDefaultOverride(ScoringEngineGlobal.UserName, this.EditableEventMainSeedingTieBreakerRule);
                    }
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.RacePointsOnly:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = false;
                    // RacePointsOnly is the only seeding type that shows the pill number, heat
                    // number and fastest heat tie breakers.
                    this.IsEditableEventRacePointsTieBreakersVisible = true;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = true;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = true;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = true;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    // A user choice among the race-points and positions-gained rules and
                    // CalneVoVelocity is kept. Any other rule falls back to RacePointsSystemOrder.
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.RacePointsSystemOrder &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGained &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostDNFHighestLap &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostDNFFastestLap &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostLapsDNFHighestLap &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostLapsDNFFastestLap &&
                            this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CalneVoVelocity)
                    {
                        // Example: coming from QualifyingPointsOnly with Drivers selected, Drivers
                        // is not in the kept list, so the rule becomes RacePointsSystemOrder.
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.RacePointsSystemOrder;
                    }
                    break;
                // The four registration date types show the online registration date group and
                // always end with DriverRegistrationDateTime, the only rule they accept.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.OnlineRegistrationDate:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = false;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = true;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime;
                    }
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.CorporateRegistrationDate:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = false;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = true;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime;
                    }
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.KioskRegistrationDate:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = false;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = true;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime;
                    }
                    break;
                // Same handling as the online, corporate and kiosk registration date cases.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.ManualRegistrationDate:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = false;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = true;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime;
                    }
                    break;
                // SessionNumber hides the online registration date group, unlike the registration
                // date types, yet still forces DriverRegistrationDateTime, so the user sees no
                // tie-breaker choice for this seeding type.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingType.SessionNumber:
                    this.IsEditableEventQualPointsTieBreakersVisible = false;
                    this.IsEditableEventCombinedTimeTieBreakersVisible = false;
                    this.IsEditableEventRacePointsTieBreakersVisible = false;
                    this.IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
                    this.IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
                    this.IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (this.EditableEventMainSeedingTieBreakerRule != TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime)
                    {
                        this.EditableEventMainSeedingTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.DriverRegistrationDateTime;
                    }
                    break;
                // Unlisted seeding types return without touching any visibility flag or the
                // selected rule.
                default:
                    break;
            }
        }

        /// <summary>
        /// Derives the letter double-main result tie breaker from a main seeding tie breaker.
        /// Drivers and QualificationPointsSystemOrder give TimeDifferenceBehindWinner, and every
        /// other listed rule gives Bracket. A rule that is not listed, such as
        /// DriverRegistrationDateTime, leaves the current double-main rule as it was. Example:
        /// CombinedTimeDifferenceBehindWinner, the rule the combined time seeding types pin, yields
        /// Bracket.
        /// </summary>
        private void AutoSelectedDoubleMainTieBreaker(TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
        {
            // The mapping only ever writes EditableEventLetterDoubleMainResultTieBreakerRule; it
            // never reads the current value, so a manual choice is overwritten for every listed
            // rule.
            switch (mainSeedingTieBreakerRule)
            {
                // OutQualificationPointsForEachTieBreaker is mapped here, although no branch of
                // PresentRelevantMainSeedingTieBreakerRules keeps or selects it.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.OutQualificationPointsForEachTieBreaker:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                // Only these two rules map to TimeDifferenceBehindWinner.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.Drivers:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.TimeDifferenceBehindWinner;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsSystemOrder:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.TimeDifferenceBehindWinner;
                    break;
                // QualificationPointsBestRace maps to Bracket here but to
                // TimeDifferenceBehindWinnerQuat in the triple-main mapping below, so the two
                // mappings group the rules differently.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsBestRace:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillNumber:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillBestRace:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillBestRaceLessParticipations:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillSecondBestRace:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsSecondBestRace:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindFastest:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.RacePointsSystemOrder:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGained:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostDNFHighestLap:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostDNFFastestLap:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostLapsDNFHighestLap:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostLapsDNFFastestLap:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CalneVoVelocity:
                    this.EditableEventLetterDoubleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterDoubleMainResultTieBreakerRule.Bracket;
                    break;
                // Rules outside this list, including DriverRegistrationDateTime, leave
                // EditableEventLetterDoubleMainResultTieBreakerRule unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Derives the letter triple-main result tie breaker in the same way. Drivers,
        /// QualificationPointsSystemOrder and QualificationPointsBestRace give
        /// TimeDifferenceBehindWinnerQuat. Every other listed rule, including
        /// OutQualificationPointsForEachTieBreaker, gives TimeDifferenceBehindWinnerTert, and an
        /// unlisted rule changes nothing.
        /// </summary>
        private void AutoSelectedTripleMainTieBreaker(TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
        {
            // Like the double-main mapping, this writes only
            // EditableEventLetterTripleMainResultTieBreakerRule and ignores its current value.
            switch (mainSeedingTieBreakerRule)
            {
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.OutQualificationPointsForEachTieBreaker:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                // Of the rules QualifyingPointsOnly keeps, Drivers, QualificationPointsSystemOrder
                // and QualificationPointsBestRace take the Quat variant, while
                // QualificationPointsSecondBestRace and CombinedTimeDifferenceBehindFastest take
                // Tert.
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.Drivers:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerQuat;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsSystemOrder:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerQuat;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsBestRace:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerQuat;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillNumber:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillBestRace:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillBestRaceLessParticipations:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.EliminationQualificationPointsPillSecondBestRace:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.QualificationPointsSecondBestRace:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindFastest:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CombinedTimeDifferenceBehindWinner:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.RacePointsSystemOrder:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGained:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostDNFHighestLap:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostDNFFastestLap:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostLapsDNFHighestLap:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.MostPositionsGainedLostLapsDNFFastestLap:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                case TorteRex.ScoringEngine.Model.Enums.MainSeedingTieBreakerRule.CalneVoVelocity:
                    this.EditableEventLetterTripleMainResultTieBreakerRule = TorteRex.ScoringEngine.Model.Enums.LetterTripleMainResultTieBreakerRule.TimeDifferenceBehindWinnerTert;
                    break;
                // An unlisted rule, such as DriverRegistrationDateTime, leaves
                // EditableEventLetterTripleMainResultTieBreakerRule as it was.
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the FPV frequency rows of oldEvent onto newEvent. It does nothing unless the
        /// edition is Pro, both events are non-null and IsCopyEventSeatSettings is set; otherwise
        /// no rows are read or written. Each copy keeps the band, channel, frequency, polarity,
        /// order number, color and grid position, and only the owning event LID changes. Nothing
        /// here checks newEvent for existing rows before creating new ones.
        /// </summary>
        private void CopyEventSeatSettings(TorteRex.ScoringEngine.Model.Event oldEvent, TorteRex.ScoringEngine.Model.Event newEvent)
        {
            // Seat settings are copied only in the Pro edition; the time table copy below has no
            // such check.
            if (ScoringEngineGlobal.SoftwareEdition != TorteRex.ScoringEngine.Model.Enums.SoftwareEdition.Pro) return;
            if (oldEvent == null) return;
            if (newEvent == null) return;
            if (!this.IsCopyEventSeatSettings) return;
            // Frequencies are fetched before the context exists, and this call does not receive
            // that context.
            var oldEventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(oldEvent.LID);
            // One context serves every create call in the loop. The using block disposes it after
            // SaveChanges, and also if a create call throws.
            using (var scoringEngineDBContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Rows are created in the order the data manager returns them; OrderNumber is
                // copied as a value, so the new event's ordering does not depend on this loop
                // order.
                foreach (var oldEventFPVFrequency in oldEventFPVFrequencies)
                {
                    // newEvent.LID becomes the owner of each copy, so newEvent must already carry
                    // its LID when this runs.
                    ScoringEngineGlobal.DataManager.CreateEventFPVFrequency(
                        newEvent.LID,
                        oldEventFPVFrequency.Band,
                        oldEventFPVFrequency.Channel,
                        oldEventFPVFrequency.Frequency,
                        oldEventFPVFrequency.PolarityType,
                        oldEventFPVFrequency.OrderNumber,
                        oldEventFPVFrequency.Color,
                        oldEventFPVFrequency.GridPosition,
                        scoringEngineDBContext);
                }
                // SaveChanges is called once after the loop, not once per row. When oldEvent has
                // no frequencies, the loop is skipped and SaveChanges runs with nothing added by
                // this method.
                scoringEngineDBContext.SaveChanges();
            }
        }

        /// <summary>
        /// Copies oldEvent's time table onto newEvent when IsCopyEventTimeTableSettings is set and
        /// both events are non-null. Unlike the seat copy, it has no edition check and creates no
        /// context of its own.
        /// </summary>
        private void CopyEventTimeTableSettings(TorteRex.ScoringEngine.Model.Event oldEvent, TorteRex.ScoringEngine.Model.Event newEvent)
        {
            // The null checks come before the flag check, so a null event returns early whatever
            // the flag says.
            if (oldEvent == null) return;
            if (newEvent == null) return;
            if (!this.IsCopyEventTimeTableSettings) return;
            var oldEventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(oldEvent.LID);
            // An old event without a time table leaves newEvent without one; nothing is created in
            // that case.
            if (oldEventTimeTable != null)
            {
                // Every field is carried over unchanged except TypeID: a value of 3 is written as
                // 1, while 1, 2 or any other value passes through as is. The final argument is
                // null here, where the seat copy passes its context.
                ScoringEngineGlobal.DataManager.CreateEventTimeTable(
                    newEvent.LID,
                    oldEventTimeTable.TypeID == 3 ? 1 : oldEventTimeTable.TypeID,
                    oldEventTimeTable.IsAutomaticNextRace,
                    oldEventTimeTable.AutomaticNextRaceDelaySeconds,
                    oldEventTimeTable.IsAutomaticStartRaceCountdown,
                    oldEventTimeTable.AutomaticStartRaceCountdownSeconds,
                    oldEventTimeTable.IsAutomaticStartRace,
                    oldEventTimeTable.IsAutomaticFinishRaceWhenAllDriversFinished,
                    oldEventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire,
                    oldEventTimeTable.AutomaticFinishRaceWhenTimerLapsExpireSeconds,
                    oldEventTimeTable.PrintCaption,
                    null);
            }
        }
    }
}
