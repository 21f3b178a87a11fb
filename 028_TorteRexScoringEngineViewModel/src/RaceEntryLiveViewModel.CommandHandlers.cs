/*
 * Handles the commands of one live race entry: removing its first primary or GPS transponder, and
 * thin wrappers for lap, staggered-start and lap-adjustment actions. Each command property creates
 * a CommandStub the first time it is read and wires its OnExecuting event to the matching handler.
 * Removing a transponder runs these steps in order: refresh the timeline if the race has not
 * started, update the stored data, remove the view model, refresh the rental display, raise change
 * notifications, then broadcast and flag a recalculation where needed. The IDataErrorInfo members
 * report no validation errors.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
{
	#region Command operations
	/// <summary>
	/// On executing
	/// </summary>
	/// <param name="parameter">The parameter</param>
	public void deleteTransponderCommand_OnExecuting(object parameter)
	{
		// Only the first transponder of Primary type is acted on, even when several are attached;
		// with none, the command does nothing.
		var raceTransponders = RaceTransponderLiveViewModels.Where(x => x.Type == TimingEngine.Enums.TransponderType.Primary).ToList();
		if (raceTransponders.Count == 0) return;
		// With no race start time yet, the timeline records for this transponder and car are
		// refreshed before anything is removed, passing "?" and the transponder number as text.
		if (_raceViewModel.StartMicrosecondsUTC == null)
		{
			_raceViewModel.RefreshRaceTimelineRecordViewModels(base.ManualNumber, raceTransponders[0].TransponderNumber, raceTransponders[0].CarID, null, null, "?", raceTransponders[0].TransponderNumber.ToString(), true);
		}

		// The driver's stored Primary transponders for this class are read now, so the else branch
		// can find and delete the matching record and re-pick a primary among the rest.
		var driverRaceTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(_driver.LID, _raceClass.LID, TimingEngine.Enums.TransponderType.Primary);
		var eventDriverRaceTransponderRental = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalByEventLIDDriverLIDRaceClassLIDTypeTransponderNumber(ScoringEngineGlobal.SelectedEvent.LID, _driver.LID, _raceClass.LID, TimingEngine.Enums.TransponderType.Primary, raceTransponders[0].TransponderNumber);
		// A transponder rented to this driver for the event is only marked not in use and saved.
		// Otherwise the driver's owned record with the same type, number and car ID is deleted, if
		// one exists.
		if (eventDriverRaceTransponderRental != null)
		{
			eventDriverRaceTransponderRental.InUse = false;
			ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceTransponderRental);
		}
		else
		{
			var driverRaceTransponder = driverRaceTransponders.Where(x => x.Type == TimingEngine.Enums.TransponderType.Primary && x.TransponderNumber == raceTransponders[0].TransponderNumber && x.CarID == raceTransponders[0].CarID).FirstOrDefault();
			if (driverRaceTransponder != null)
			{
				ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponder(driverRaceTransponder);
				driverRaceTransponders.Remove(driverRaceTransponder);
				// After a deletion, if none of the remaining records is flagged IsPrimary, the
				// first remaining one is promoted and saved. For example, with records A (primary)
				// and B, deleting A makes B primary; with no records left, nothing is promoted.
				if (driverRaceTransponders.Count > 0)
				{
					if (!driverRaceTransponders.Where(x => x.IsPrimary).Any())
					{
						driverRaceTransponders[0].IsPrimary = true;
						ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceTransponders[0]);
					}
				}
			}
		}

		// The view model leaves RaceTransponderViewModels, and the local list drops its first
		// item, so the count check below shows whether another Primary transponder was attached.
		RaceTransponderViewModels.Remove(raceTransponders[0]);
		raceTransponders.RemoveAt(0);
		// With no other Primary transponder, the rental colour, number and transponder number
		// shown for the entry are cleared.
		if (raceTransponders.Count == 0)
		{
			TransponderRentalColor = null;
			TransponderRentalNumber = null;
			TransponderRentalTransponderNumber = null;
			Update();
		}
		else
		{
			// The live list is queried again and the rental display is taken from its first
			// Primary transponder; if no rental record matches that number, the display is
			// cleared.
			raceTransponders = RaceTransponderLiveViewModels.Where(x => x.Type == TimingEngine.Enums.TransponderType.Primary).ToList();
			var transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(TimingEngine.Enums.TransponderType.Primary, raceTransponders[0].TransponderNumber);
			if (transponderRental == null)
			{
				TransponderRentalColor = null;
				TransponderRentalNumber = null;
				TransponderRentalTransponderNumber = null;
				Update();
			}
			else
			{
				TransponderRentalColor = transponderRental.Color;
				TransponderRentalNumber = transponderRental.Number;
				TransponderRentalTransponderNumber = transponderRental.TransponderNumber;
				Update();
			}
		}
		// These three properties depend on the transponder collection, so bindings are told to
		// re-read them after the removal.
		NotifyPropertyChanged(nameof(TransponderType));
		NotifyPropertyChanged(nameof(TransponderDisplay));
		NotifyPropertyChanged(nameof(TransponderCount));
		// Check-in is cleared only when the entry has no transponders of any type. Deleting the
		// last primary while a GPS transponder remains keeps the driver checked in. When it is
		// cleared, the background colour is recomputed and driver, position, series points and
		// device-center data are broadcast.
		if (RaceTransponderLiveViewModels.Count == 0 && _isDriverTransponderCheckedIn)
		{
			_isDriverTransponderCheckedIn = false;
			UpdateBackgroundColor();
			_raceViewModel.BroadcastDriverDataChanges();
			_raceViewModel.BroadcastEstimatedPositionDataDriverChanges(true);
			_raceViewModel.BroadcastSeriesPointsDataChanges();
			_raceViewModel.DeviceCenterBroadcastLiveRaceEntries(true, null, false);
			_raceViewModel.DeviceCenterBroadcastLiveEstimatedPosition(true);
		}
		// Once the race has a start time, removing a transponder changes which passings count, so
		// a recalculation is flagged on the race view model and logged.
		if (_raceViewModel.StartMicrosecondsUTC != null)
		{
			Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] Recalculate Race Triggered (in RaceEntry): deleteTransponderCommand_OnExecuting{Environment.NewLine}", "WorkerLog.txt");
			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		// The remove request carries the race entry LID and is sent whether or not the race has
		// started.
		ServiceHelper.SendChildRemoveTransponderFromLiveRaceEntryRequest(_raceEntry.LID);
	}
	/// <summary>
	/// The CommandStub is created and its handler attached only on the first read; later reads
	/// return the same instance.
	/// </summary>
	public ICommand DeleteGPSTransponderCommand
	{
		get
		{
			if (_deleteGPSTransponderCommand == null)
			{
				_deleteGPSTransponderCommand = new CommandStub();
				_deleteGPSTransponderCommand.OnExecuting += deleteGPSTransponderCommand_OnExecuting;
			}
			return _deleteGPSTransponderCommand;
		}
	}
	/// <summary>
	/// Mirrors the primary-transponder handler step for step, but filters on GPS type and updates
	/// the GPS rental fields.
	/// </summary>
	public void deleteGPSTransponderCommand_OnExecuting(object parameter)
	{
		var gpsRaceTransponders = RaceTransponderLiveViewModels.Where(x => x.Type == TimingEngine.Enums.TransponderType.GPS).ToList();
		if (gpsRaceTransponders.Count == 0) return;
		if (_raceViewModel.StartMicrosecondsUTC == null)
		{
			_raceViewModel.RefreshRaceTimelineRecordViewModels(base.ManualNumber, gpsRaceTransponders[0].TransponderNumber, gpsRaceTransponders[0].CarID, null, null, "?", gpsRaceTransponders[0].TransponderNumber.ToString(), true);
		}

		// Only the driver's GPS records for this class are read, so promoting a new primary below
		// affects GPS records alone.
		var driverRaceTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(_driver.LID, _raceClass.LID, TimingEngine.Enums.TransponderType.GPS);
		var eventDriverRaceTransponderRental = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalByEventLIDDriverLIDRaceClassLIDTypeTransponderNumber(ScoringEngineGlobal.SelectedEvent.LID, _driver.LID, _raceClass.LID, TimingEngine.Enums.TransponderType.GPS, gpsRaceTransponders[0].TransponderNumber);
		if (eventDriverRaceTransponderRental != null)
		{
			eventDriverRaceTransponderRental.InUse = false;
			ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceTransponderRental);
		}
		else
		{
			var driverRaceTransponder = driverRaceTransponders.Where(x => x.Type == TimingEngine.Enums.TransponderType.GPS && x.TransponderNumber == gpsRaceTransponders[0].TransponderNumber && x.CarID == gpsRaceTransponders[0].CarID).FirstOrDefault();
			if (driverRaceTransponder != null)
			{
				ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponder(driverRaceTransponder);
				driverRaceTransponders.Remove(driverRaceTransponder);
				if (driverRaceTransponders.Count > 0)
				{
					if (!driverRaceTransponders.Where(x => x.IsPrimary).Any())
					{
						driverRaceTransponders[0].IsPrimary = true;
						ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceTransponders[0]);
					}
				}
			}
		}

		// Same removal and count check as for primary transponders, limited to the GPS list.
		RaceTransponderViewModels.Remove(gpsRaceTransponders[0]);
		gpsRaceTransponders.RemoveAt(0);
		if (gpsRaceTransponders.Count == 0)
		{
			GPSTransponderRentalColor = null;
			GPSTransponderRentalNumber = null;
			GPSTransponderRentalTransponderNumber = null;
			Update();
		}
		else
		{
			// The GPS rental display follows the first GPS transponder still in the live list, or
			// is cleared when no rental matches.
			gpsRaceTransponders = RaceTransponderLiveViewModels.Where(x => x.Type == TimingEngine.Enums.TransponderType.GPS).ToList();
			var transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(TimingEngine.Enums.TransponderType.GPS, gpsRaceTransponders[0].TransponderNumber);
			if (transponderRental == null)
			{
				GPSTransponderRentalColor = null;
				GPSTransponderRentalNumber = null;
				GPSTransponderRentalTransponderNumber = null;
				Update();
			}
			else
			{
				GPSTransponderRentalColor = transponderRental.Color;
				GPSTransponderRentalNumber = transponderRental.Number;
				GPSTransponderRentalTransponderNumber = transponderRental.TransponderNumber;
				Update();
			}
		}
		NotifyPropertyChanged(nameof(TransponderType));
		NotifyPropertyChanged(nameof(TransponderDisplay));
		NotifyPropertyChanged(nameof(TransponderCount));
		// The same whole-entry rule applies: a remaining primary transponder keeps the driver
		// checked in.
		if (RaceTransponderLiveViewModels.Count == 0 && _isDriverTransponderCheckedIn)
		{
			_isDriverTransponderCheckedIn = false;
			UpdateBackgroundColor();
			_raceViewModel.BroadcastDriverDataChanges();
			_raceViewModel.BroadcastEstimatedPositionDataDriverChanges(true);
			_raceViewModel.BroadcastSeriesPointsDataChanges();
			_raceViewModel.DeviceCenterBroadcastLiveRaceEntries(true, null, false);
			_raceViewModel.DeviceCenterBroadcastLiveEstimatedPosition(true);
		}
		if (_raceViewModel.StartMicrosecondsUTC != null)
		{
			Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] Recalculate Race Triggered (in RaceEntry): deleteGPSTransponderCommand_OnExecuting{Environment.NewLine}", "WorkerLog.txt");
			_raceViewModel.IsRecalculateRaceTriggered = true;
		}
		ServiceHelper.SendChildRemoveTransponderFromLiveRaceEntryRequest(_raceEntry.LID);
	}
	public ICommand AddManualLapCommand
	{
		get
		{
			if (_addManualLapCommand == null)
			{
				_addManualLapCommand = new CommandStub();
				_addManualLapCommand.OnExecuting += addManualLapCommand_OnExecuting;
			}
			return _addManualLapCommand;
		}
	}
	private void addManualLapCommand_OnExecuting(object parameter)
	{
		// Unlike the lap-deletion and staggered-start handlers, this one has no IsRacingStarted
		// check here.
		AddManualLap();
	}
	public ICommand DeleteLastLapCommand
	{
		get
		{
			if (_deleteLastLapCommand == null)
			{
				_deleteLastLapCommand = new CommandStub();
				_deleteLastLapCommand.OnExecuting += deleteLastLapCommand_OnExecuting;
			}
			return _deleteLastLapCommand;
		}
	}
	private void deleteLastLapCommand_OnExecuting(object parameter)
	{
		// Deleting the last lap is ignored until racing has started.
		if (!IsRacingStarted)
		{
			return;
		}
		DeleteLastLap();
	}
	public ICommand DeleteStaggeredStartCommand
	{
		get
		{
			if (_deleteStaggeredStartCommand == null)
			{
				_deleteStaggeredStartCommand = new CommandStub();
				_deleteStaggeredStartCommand.OnExecuting += deleteStaggeredStartCommand_OnExecuting;
			}
			return _deleteStaggeredStartCommand;
		}
	}
	private void deleteStaggeredStartCommand_OnExecuting(object parameter)
	{
		// Invalidating the staggered start is ignored until racing has started.
		if (!IsRacingStarted)
		{
			return;
		}
		InvalidateStaggeredStart();
	}
	public ICommand SaveStaggeredStartChangeCommand
	{
		get
		{
			if (_saveStaggeredStartChangeCommand == null)
			{
				_saveStaggeredStartChangeCommand = new CommandStub();
				_saveStaggeredStartChangeCommand.OnExecuting += saveStaggeredStartChangeCommand_OnExecuting;
			}
			return _saveStaggeredStartChangeCommand;
		}
	}
	private void saveStaggeredStartChangeCommand_OnExecuting(object parameter)
	{
		// Saving a staggered start change is ignored until racing has started.
		if (!IsRacingStarted)
		{
			return;
		}
		ChangeStaggeredStart();
	}
	public ICommand AddAdjustmentOneLapCommand
	{
		get
		{
			if (_addAdjustmentOneLapCommand == null)
			{
				_addAdjustmentOneLapCommand = new CommandStub();
				_addAdjustmentOneLapCommand.OnExecuting += addAdjustmentOneLapCommand_OnExecuting;
			}
			return _addAdjustmentOneLapCommand;
		}
	}
	private void addAdjustmentOneLapCommand_OnExecuting(object parameter)
	{
		// Adds a Lap adjustment of +1 to the completed-lap count, with 0 and an empty string as
		// the last two arguments.
		AddRaceAdjustment(AdjustmentType.Lap, AdjustmentFieldType.CompletedLaps, 1, 0, string.Empty);
	}
	public ICommand SubtractAdjustmentOneLapCommand
	{
		get
		{
			if (_subtractAdjustmentOneLapCommand == null)
			{
				_subtractAdjustmentOneLapCommand = new CommandStub();
				_subtractAdjustmentOneLapCommand.OnExecuting += subtractAdjustmentOneLapCommand_OnExecuting;
			}
			return _subtractAdjustmentOneLapCommand;
		}
	}
	private void subtractAdjustmentOneLapCommand_OnExecuting(object parameter)
	{
		// Same as the add command but with -1, so one click removes one completed lap from the
		// result.
		AddRaceAdjustment(AdjustmentType.Lap, AdjustmentFieldType.CompletedLaps, -1, 0, string.Empty);
	}
	#endregion

	#region IDataErrorInfo members
	/// <summary>
	/// No object-level error is ever reported.
	/// </summary>
	public string Error => string.Empty;

	/// <summary>
	/// Every per-property lookup goes to ValidateProperty, which returns an empty string for any
	/// name, so WPF bindings never show a validation error for this entry.
	/// </summary>
	public string this[string propertyName] 
	{
		get 
		{
			return ValidateProperty(propertyName);
		}
	}

	public string ValidateProperty(string propertyName)
	{
		return string.Empty;
	}
	#endregion

	#region IEventFPVFrequencyChangable members
	/// <summary>
	/// The explicit implementation only has a setter and passes the value to the base class
	/// property, so callers typed as the interface can set the flag but not read it.
	/// </summary>
	bool IEventFPVFrequencyChangable.IsVideoFrequencyChanged
	{
		set
		{
			base.IsVideoFrequencyChanged = value;
		}
	}
	#endregion
}
