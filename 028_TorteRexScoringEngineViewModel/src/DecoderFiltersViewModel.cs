/*
 * Backs a tab for editing the selected track's decoder passing filters, each made of a filter
 * type, a transponder number range from NumberFrom to NumberTo, and notes. Load resets the entry
 * fields and fills TrackDecoderPassingFilters from the data manager for the selected track. The
 * add and delete commands first change the stored filter through the data manager, then change the
 * bound collection, and then copy the whole collection into the shared
 * ScoringEngineGlobal.TrackDecoderPassingFilters list. ValidateProperty serves both IDataErrorInfo
 * binding and the add command's checks.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
	public class DecoderFiltersViewModel : ViewModelBase, IScoringEngineTabViewModel, IDataErrorInfo
	{
		private TrackDecoderPassingFilterType _trackDecoderPassingFilterType;
		/// <summary>
		/// Nullable so that an empty entry box is told apart from zero; ValidateProperty reports a
		/// null end as an error, and the add command stops until both ends have a value.
		/// </summary>
		private long? _numberFrom;
		private long? _numberTo;
		private string _notes;

		public TrackDecoderPassingFilterType TrackDecoderPassingFilterType
		{
			get
			{
				return _trackDecoderPassingFilterType;
			}
			set
			{
				if (_trackDecoderPassingFilterType != value)
				{
					_trackDecoderPassingFilterType = value;
					NotifyPropertyChanged(nameof(TrackDecoderPassingFilterType));
				}
			}
		}
		public long? NumberFrom
		{
			get { return _numberFrom; }
			set
			{
				if (_numberFrom != value)
				{
					_numberFrom = value;
					NotifyPropertyChanged(nameof(NumberFrom));
				}
			}
		}
		public long? NumberTo
		{
			get { return _numberTo; }
			set
			{
				if (_numberTo != value)
				{
					_numberTo = value;
					NotifyPropertyChanged(nameof(NumberTo));
				}
			}
		}
		public string Notes
		{
			get { return _notes; }
			set
			{
				if (_notes != value)
				{
					_notes = value;
					NotifyPropertyChanged(nameof(Notes));
				}
			}
		}
		private ObservableCollection<TrackDecoderPassingFilter> _trackDecoderPassingFilters;
		public ObservableCollection<TrackDecoderPassingFilter> TrackDecoderPassingFilters
		{
			get { return _trackDecoderPassingFilters; }
			set
			{
				if (_trackDecoderPassingFilters != value)
				{
					_trackDecoderPassingFilters = value;
					NotifyPropertyChanged(nameof(TrackDecoderPassingFilters));
				}
			}
		}

		private TrackDecoderPassingFilter _selectedTrackDecoderPassingFilter;
		public TrackDecoderPassingFilter SelectedTrackDecoderPassingFilter
		{
			get { return _selectedTrackDecoderPassingFilter; }
			set
			{
				if (_selectedTrackDecoderPassingFilter != value)
				{
					_selectedTrackDecoderPassingFilter = value;
					NotifyPropertyChanged(nameof(SelectedTrackDecoderPassingFilter));
				}
			}
		}
		public DecoderFiltersViewModel()
		{
			Initialize();
		}

		public void Load()
		{
			// Resets the entry form to Include with an empty range and empty notes, so each load
			// starts a fresh entry.
			TrackDecoderPassingFilterType = TrackDecoderPassingFilterType.Include;
			NumberFrom = default(long?);
			NumberTo = default(long?);
			Notes = String.Empty;
			// When no track is selected, LID 0 is passed instead of null; the add and delete
			// commands return at once in that state.
			TrackDecoderPassingFilters = new ObservableCollection<TrackDecoderPassingFilter>(ScoringEngineGlobal.DataManager.GetTrackDecoderPassingFiltersByTrackLID(ScoringEngineGlobal.SelectedTrack?.LID ?? 0));
		}

		public void Unload()
		{
		}

		#region Commands

		private CommandStub _addFilterCommand;
		public ICommand AddFilterCommand
		{
			get
			{
				if (_addFilterCommand == null)
				{
					_addFilterCommand = new CommandStub();
					_addFilterCommand.OnExecuting += addFilterCommand_OnExecuting;
				}

				return _addFilterCommand;
			}
		}

		private void addFilterCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.SelectedTrack == null)
				return;

			// Both range ends are checked before NumberFrom.Value and NumberTo.Value are read
			// below, because .Value on a null long? throws InvalidOperationException.
			if (ValidateProperty(nameof(this.NumberFrom)) != String.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("Add Filter", ValidateProperty(nameof(this.NumberFrom)));
				return;
			}

			if (ValidateProperty(nameof(this.NumberTo)) != String.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("Add Filter", ValidateProperty(nameof(this.NumberTo)));
				return;
			}

			// The filter returned by the data manager is the one put into the bound list, so the
			// grid and a later delete work with that same object.
			TrackDecoderPassingFilter trackDecoderPassingFilter = ScoringEngineGlobal.DataManager.CreateTrackDecoderPassingFilter(
				ScoringEngineGlobal.SelectedTrack.LID,
				TrackDecoderPassingFilterType,
				NumberFrom.Value,
				NumberTo.Value,
				Notes);

			TrackDecoderPassingFilters.Add(trackDecoderPassingFilter);

			// Runs after the list change so the shared copy holds the filter just added.
			SyncTrackDecoderManagerFilters();
		}

		private CommandStub _deleteFilterCommand;
		public ICommand DeleteFilterCommand
		{
			get
			{
				if (_deleteFilterCommand == null)
				{
					_deleteFilterCommand = new CommandStub();
					_deleteFilterCommand.OnExecuting += deleteFilterCommand_OnExecuting;
				}

				return _deleteFilterCommand;
			}
		}

		private void deleteFilterCommand_OnExecuting(object parameter)
		{
			if (ScoringEngineGlobal.SelectedTrack == null)
				return;

			if (SelectedTrackDecoderPassingFilter == null)
				return;

			// The stored filter is removed before the bound list entry, matching the add path's
			// order of store first, then list, then shared copy.
			ScoringEngineGlobal.DataManager.DeleteTrackDecoderPassingFilter(SelectedTrackDecoderPassingFilter);
			TrackDecoderPassingFilters.Remove(SelectedTrackDecoderPassingFilter);

			SyncTrackDecoderManagerFilters();
		}

		#endregion Commands

		private void Initialize()
		{
			Load();
		}

		/// <summary>
		/// Rebuilds the shared ScoringEngineGlobal.TrackDecoderPassingFilters list by clearing it
		/// and re-adding every item of this tab's collection, rather than applying the single add
		/// or remove; an empty collection leaves the shared list empty.
		/// </summary>
		private void SyncTrackDecoderManagerFilters()
		{
			ScoringEngineGlobal.TrackDecoderPassingFilters.Clear();
			foreach (TrackDecoderPassingFilter filter in this._trackDecoderPassingFilters)
				ScoringEngineGlobal.TrackDecoderPassingFilters.Add(filter);
		}

		#region IDataErrorInfo

		public string Error => String.Empty;

		/// <summary>
		/// Binding asks this indexer for each bound property; a non-empty string marks the field
		/// invalid and an empty one clears the error.
		/// </summary>
		public string this[string propertyName] => this.ValidateProperty(propertyName);

		/// <summary>
		/// Only NumberFrom and NumberTo are checked, each just for having a value; every other name
		/// yields an empty string. E.g. NumberFrom null gives the transponder-number message, while
		/// NumberFrom 5 gives an empty string.
		/// </summary>
		public string ValidateProperty(string propertyName)
		{
			string result = String.Empty;

			switch (propertyName)
			{
				case nameof(NumberFrom):
					{
						if (!NumberFrom.HasValue)
							result = "You must supply a valid transponder number.";
					}
					break;
				case nameof(NumberTo):
					{
						if (!NumberTo.HasValue)
							result = "You must supply a valid transponder number.";
					}
					break;
			}					

			return result;
		}

		#endregion IDataErrorInfo
	}
}
