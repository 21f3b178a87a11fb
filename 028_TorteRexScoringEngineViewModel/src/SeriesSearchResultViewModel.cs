/*
 * Wraps one Series as a search result, exposing its fields as read-only properties that read
 * straight through to the wrapped object, so they always show its current values. A command, built
 * on first use, passes the series back to the owning SeriesViewModel to start a new series based
 * on it. The validation members report no errors for any property.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

using System;
using System.ComponentModel;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class SeriesSearchResultViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Owning view model that receives copy requests; if it is null, running the copy command
        /// throws.
        /// </summary>
        SeriesViewModel _seriesViewModel;
        Series _series;

        CommandStub _copyCommand;

        public string Name
        {
            get { return _series.Name; }
        }

        public string SeasonAbbreviation
        {
            get { return _series.SeasonAbbreviation; }
        }

        public long? SeasonYear
        {
            get { return _series.SeasonYear; }
        }

        public SeriesType Type
        {
            get { return _series.Type; }
        }

        public DateTime StartDate
        {
            get { return _series.StartDate; }
        }

        public DateTime EndDate
        {
            get { return _series.EndDate; }
        }

        public SeriesTieBreakerRule TieBreakerRule
        {
            get { return _series.TieBreakerRule; }
        }

        public string Description
        {
            get { return _series.Description; }
        }

        public SeriesSearchResultViewModel(SeriesViewModel seriesViewModel, Series series)
        {
            _seriesViewModel = seriesViewModel;
            _series = series;
        }

        public Series GetSeries()
        {
            return _series;
        }

        #region ICommand

        public ICommand CopyCommand
        {
            get
            {
                // Built on first read and cached, so every binding gets the same command and the
                // handler is subscribed only once.
                if (_copyCommand == null)
                {
                    _copyCommand = new CommandStub();
                    _copyCommand.OnExecuting += copyCommand_OnExecuting;
                }

                return _copyCommand;
            }
        }

        void copyCommand_OnExecuting(object parameter)
        {
            // Passes the wrapped series itself; building the new series is left to
            // SeriesViewModel.
            _seriesViewModel.CreateSeriesCopyingPreviousSeries(_series);
        }
        
        #endregion


        #region IDataErrorInfo

        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Always returns an empty string, which IDataErrorInfo treats as no error, so every
        /// property counts as valid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }

        #endregion
    }
}
