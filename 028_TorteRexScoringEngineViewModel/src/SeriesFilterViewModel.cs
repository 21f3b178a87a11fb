/*
 * Shows one filter of a series. It holds the filter model plus whichever single value it matches
 * on: a race class, region, skill level or boolean, passed in by the creator, with the others left
 * null. Display strings come from DisplayHelper. Its delete command removes the filter from
 * storage through DataManager and then asks the owning SeriesViewModel to drop this view model
 * from its list.
 */
using System;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class SeriesFilterViewModel : ViewModelBase
    {
        private SeriesViewModel _seriesViewModel;
        private SeriesFilter _seriesFilter;
        private RaceClass? _raceClass;
        private Region? _region;
        private FENNELIXSkillLevel? _fennelixSkillLevel;
        private bool? _booleanValue;

        private CommandStub _deleteCommand;

        public SeriesFilterType Type => _seriesFilter.Type;
        public string TypeDisplay => DisplayHelper.SeriesFilterTypeDisplay(_seriesFilter.Type);

        public RaceClass? RaceClass => _raceClass;
        public long? RaceClassLID => _raceClass?.LID;
        /// <summary>
        /// Falls back to "Transparent" when the filter has no race class, so a bound color stays
        /// valid.
        /// </summary>
        public string RaceClassColor => _raceClass?.Color ?? "Transparent";
        public string? RaceClassName => _raceClass?.Name;

        public Region? Region => _region;
        public string RegionDisplay => DisplayHelper.RegionDisplay(_region);

        public FENNELIXSkillLevel? FENNELIXSkillLevel => _fennelixSkillLevel;
        public string FENNELIXSkillLevelDisplay => DisplayHelper.FENNELIXSkillLevelDisplay(_fennelixSkillLevel);

        public bool? BooleanValue => _booleanValue;

        public SeriesFilterViewModel(
            SeriesViewModel seriesViewModel, 
            SeriesFilter seriesFilter, 
            RaceClass? raceClass = null,
            Region? region = null,
            FENNELIXSkillLevel? fennelixSkillLevel = null,
            bool? boolean = null)
        {
            _seriesViewModel = seriesViewModel;
            _seriesFilter = seriesFilter;
            _raceClass = raceClass;
            _region = region;
            _fennelixSkillLevel = fennelixSkillLevel;
            _booleanValue = boolean;
        }

        public ICommand DeleteCommand
        {
            get
            {
                // The command is created on first read and reused, so the handler is subscribed
                // once per instance however often the binding reads the property.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteCommand_OnExecuting);
                }
                return _deleteCommand;
            }
        }
        private void deleteCommand_OnExecuting(object parameter)
        {
            // Storage is deleted before the series list is updated; the parameter passed in by the
            // command is not used.
            ScoringEngineGlobal.DataManager.DeleteSeriesFilter(_seriesFilter);
            _seriesViewModel.RemoveSeriesFilterViewModel(this);
        }
    }
}
