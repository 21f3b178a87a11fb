/*
 * Handles the race editor's command actions and its per-field validation. Each command property
 * creates a CommandStub the first time it is read, keeps it in a field, and routes its OnExecuting
 * event to a private handler. Most handlers change the selected entry's adjustments or
 * transponders, or the race timeline, and then call RecalculateRace so results reflect the change.
 * The five flyout toggles flip their own flag and clear the other four, so after any toggle at
 * most one of those flyouts is visible. ValidateProperty serves WPF binding through
 * IDataErrorInfo, and the import and transponder commands also use it as a guard before they act.
 */
using TorteRex.Decoder.Manager;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : IDataErrorInfo
    {
        /// <summary>
        /// Deletes the split setting with the highest SectorNumber, so sectors are removed from the
        /// top down: with sectors 1, 2 and 3, the one numbered 3 goes first. OrderByDescending is
        /// stable, so on a tie the earliest item in the collection wins. Unlike the adjustment and
        /// transponder commands, this one does not call RecalculateRace.
        /// </summary>
        private void removeHighestSectorCommand_OnExecuting(object parameter)
        {
            if (_editorRaceSplitSettingViewModels.Count == 0)
                return;
            
            EditorRaceSplitSettingViewModel? actualSplit = _editorRaceSplitSettingViewModels.OrderByDescending(x => x.SectorNumber).FirstOrDefault();
            
            if (actualSplit == null)
                return;

            actualSplit.Delete();
        }

        /// <summary>
        /// Created on first read and kept in the field, so every binding gets the same instance and
        /// the handler is subscribed only once. Every command property below follows this same
        /// pattern.
        /// </summary>
        public ICommand RecalculateRaceCommand
        {
            get
            {
                if (_recalculateRaceCommand == null)
                {
                    _recalculateRaceCommand = new CommandStub();
                    _recalculateRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(recalculateRaceCommand_OnExecuting);
                }

                return _recalculateRaceCommand;
            }
        }

        /// <summary>
        /// The command parameter is ignored here and in every handler below. The whole race is
        /// recalculated from the current entries, adjustments, transponders and timeline.
        /// </summary>
        private void recalculateRaceCommand_OnExecuting(object parameter)
        {
            RecalculateRace();
        }

        public ICommand SortResultsCommand
        {
            get
            {
                if (_sortResultsCommand == null)
                {
                    _sortResultsCommand = new CommandStub();
                    _sortResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(sortResultsCommand_OnExecuting);
                }

                return _sortResultsCommand;
            }
        }

        /// <summary>
        /// Re-sorts the result view models by whatever sorting type is currently selected.
        /// </summary>
        private void sortResultsCommand_OnExecuting(object parameter)
        {
            SortEditorRaceResultViewModelsBySortingType();
        }

        public ICommand RefreshFlyoutDriverListCommand
        {
            get
            {
                if (_refreshFlyoutDriverListCommand == null)
                {
                    _refreshFlyoutDriverListCommand = new CommandStub();
                    _refreshFlyoutDriverListCommand.OnExecuting += new CommandStub.ExecutingEventHandler(refreshFlyoutDriverListCommand_OnExecuting);
                }

                return _refreshFlyoutDriverListCommand;
            }
        }

        /// <summary>
        /// Reapplies the sort to the collection view source that backs the driver list in the
        /// flyout.
        /// </summary>
        private void refreshFlyoutDriverListCommand_OnExecuting(object parameter)
        {
            ChangeSortingForEditorRaceEntryViewModelsFlyoutCollectionViewSource();
        }

        public ICommand AddAdjustmentCommand
        {
            get
            {
                if (_addAdjustmentCommand == null)
                {
                    _addAdjustmentCommand = new CommandStub();
                    _addAdjustmentCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addAdjustmentCommand_OnExecuting);
                }

                return _addAdjustmentCommand;
            }
        }

        /// <summary>
        /// Adds an adjustment to the selected entry from the current form fields, then clears the
        /// numeric and note inputs. If no entry is selected, nothing happens. If both numbers are
        /// zero and the cleared flag is not set, nothing happens either, so an empty form adds no
        /// zero adjustment. Setting the cleared flag lets an all-zero adjustment through.
        /// </summary>
        private void addAdjustmentCommand_OnExecuting(object parameter)
        {
            if (_selectedEditorRaceEntryViewModel == null)
                return;

            if (_adjustmentLongNumber == 0 && _adjustmentDecimalNumber == 0 && !_isAdjustmentDecimalNumberCleared)
                return;

            // Both numbers are passed with the sign the user typed. The subtract command is the
            // only one that flips them.
            _selectedEditorRaceEntryViewModel.AddRaceAdjustment(_adjustmentType, _adjustmentFieldType, _adjustmentLongNumber, _adjustmentDecimalNumber, _isAdjustmentDecimalNumberCleared, _adjustmentNotes);

            // The reset goes through the properties rather than the fields, so change
            // notifications clear the bound inputs. AdjustmentType and AdjustmentFieldType are
            // kept, so another adjustment of the same kind only needs a new number.
            this.AdjustmentLongNumber = 0;
            this.AdjustmentDecimalNumber = 0;
            this.IsAdjustmentDecimalNumberCleared = false;
            this.AdjustmentNotes = string.Empty;
        }

        public ICommand SubtractAdjustmentCommand
        {
            get
            {
                if (_subtractAdjustmentCommand == null)
                {
                    _subtractAdjustmentCommand = new CommandStub();
                    _subtractAdjustmentCommand.OnExecuting += new CommandStub.ExecutingEventHandler(subtractAdjustmentCommand_OnExecuting);
                }

                return _subtractAdjustmentCommand;
            }
        }

        /// <summary>
        /// Works like the add command but negates both numbers. For example, a long value of 5 and
        /// a decimal value of 1.5 are passed as -5 and -1.5. The same zero guard applies, so a
        /// blank form adds nothing.
        /// </summary>
        private void subtractAdjustmentCommand_OnExecuting(object parameter)
        {
            if (_selectedEditorRaceEntryViewModel == null)
                return;

            if (_adjustmentLongNumber == 0 && _adjustmentDecimalNumber == 0 && !_isAdjustmentDecimalNumberCleared)
                return;

            _selectedEditorRaceEntryViewModel.AddRaceAdjustment(_adjustmentType, _adjustmentFieldType, _adjustmentLongNumber * -1, _adjustmentDecimalNumber * -1, _isAdjustmentDecimalNumberCleared, _adjustmentNotes);

            this.AdjustmentLongNumber = 0;
            this.AdjustmentDecimalNumber = 0;
            this.IsAdjustmentDecimalNumberCleared = false;
            this.AdjustmentNotes = string.Empty;
        }

        public ICommand OverrideAdjustmentCommand
        {
            get
            {
                if (_overrideAdjustmentCommand == null)
                {
                    _overrideAdjustmentCommand = new CommandStub();
                    _overrideAdjustmentCommand.OnExecuting += new CommandStub.ExecutingEventHandler(overrideAdjustmentCommand_OnExecuting);
                }

                return _overrideAdjustmentCommand;
            }
        }

        /// <summary>
        /// Makes the same AddRaceAdjustment call as the add command, with the same arguments and
        /// signs. The one difference is that there is no zero guard, so all-zero values are still
        /// submitted.
        /// </summary>
        private void overrideAdjustmentCommand_OnExecuting(object parameter)
        {
            if (_selectedEditorRaceEntryViewModel == null)
                return;

            _selectedEditorRaceEntryViewModel.AddRaceAdjustment(_adjustmentType, _adjustmentFieldType, _adjustmentLongNumber, _adjustmentDecimalNumber, _isAdjustmentDecimalNumberCleared, _adjustmentNotes);

            this.AdjustmentLongNumber = 0;
            this.AdjustmentDecimalNumber = 0;
            this.IsAdjustmentDecimalNumberCleared = false;
            this.AdjustmentNotes = string.Empty;
        }

        public ICommand DeleteDriverRaceAdjustmentsCommand
        {
            get
            {
                if (_deleteDriverRaceAdjustmentsCommand == null)
                {
                    _deleteDriverRaceAdjustmentsCommand = new CommandStub();
                    _deleteDriverRaceAdjustmentsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteDriverRaceAdjustmentsCommand_OnExecuting);
                }

                return _deleteDriverRaceAdjustmentsCommand;
            }
        }

        /// <summary>
        /// Clears only the selected entry's adjustments. Unlike the race-wide delete, it does not
        /// ask for confirmation and does not recalculate.
        /// </summary>
        private void deleteDriverRaceAdjustmentsCommand_OnExecuting(object parameter)
        {
            if (_selectedEditorRaceEntryViewModel == null)
                return;

            _selectedEditorRaceEntryViewModel.DeleteAllRaceAdjustments();
        }

        public ICommand OpenTemplatesFolderCommand
        {
            get
            {
                if (_openTemplatesFolderCommand == null)
                {
                    _openTemplatesFolderCommand = new CommandStub();
                    _openTemplatesFolderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(openTemplatesFolderCommand_OnExecuting);
                }

                return _openTemplatesFolderCommand;
            }
        }

        /// <summary>
        /// Opens Explorer on the "Imports" folder under the process working directory. The path is
        /// relative to Environment.CurrentDirectory, which is why the file dialog handler puts that
        /// directory back afterwards.
        /// </summary>
        private void openTemplatesFolderCommand_OnExecuting(object parameter)
        {
            Process.Start("explorer.exe", System.IO.Path.Combine(Environment.CurrentDirectory, "Imports"));
        }

        public ICommand ImportRaceAdjustmentsOpenDialog
        {
            get
            {
                if (_importRaceAdjustmentsOpenDialog == null)
                {
                    _importRaceAdjustmentsOpenDialog = new CommandStub();
                    _importRaceAdjustmentsOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(importRaceAdjustmentsOpenDialog_OnExecuting);
                }

                return _importRaceAdjustmentsOpenDialog;
            }
        }

        /// <summary>
        /// Shows a file picker that starts on the user's Desktop and lists only .csv and .txt
        /// files. If the user confirms, the chosen path goes into ImportRaceAdjustmentsFilePath,
        /// which both import commands read. If the user cancels, the previous path stays.
        /// </summary>
        private void importRaceAdjustmentsOpenDialog_OnExecuting(object parameter)
        {
            // The working directory is saved first because a Win32 OpenFileDialog can change it
            // while browsing. Without the restore, the Imports folder path built from
            // Environment.CurrentDirectory could point somewhere else.
            string currentDirectory = Environment.CurrentDirectory;

            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.FileName = string.Empty;
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            openFileDialog.Filter = "Import files|*.csv; *.txt";

            if (openFileDialog.ShowDialog() == true)
            {
                this.ImportRaceAdjustmentsFilePath = openFileDialog.FileName;
            }

            Environment.CurrentDirectory = currentDirectory;
        }

        public ICommand ImportStatusChangesCommand
        {
            get
            {
                if (_importStatusChangesCommand == null)
                {
                    _importStatusChangesCommand = new CommandStub();
                    _importStatusChangesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(importStatusChangesCommand_OnExecuting);
                }

                return _importStatusChangesCommand;
            }
        }

        /// <summary>
        /// Requires the import path to point at an existing file, then adds the file's status
        /// changes to the race entries. The recalculation and the success message happen only if
        /// the helper returns true. If validation fails, the user sees the validation message and
        /// nothing is imported.
        /// </summary>
        private void importStatusChangesCommand_OnExecuting(object parameter)
        {
            if (this.ValidateProperty("ImportRaceAdjustmentsFilePath") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze", this.ValidateProperty("ImportRaceAdjustmentsFilePath"));
                return;
            }

            // The helper receives ToList, which is a new list holding the same entry objects, so
            // changes to the entries themselves still reach this view model.
            if (!TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelper.AddStatusChangesFromImport(this.ImportRaceAdjustmentsFilePath, _editorRaceEntryViewModels.ToList()))
                return;

            RecalculateRace();

            ScoringEngineGlobal.ShowInformationMessage("Import Status Changes", "Status changes successfully imported.");
        }

        public ICommand ImportRaceAdjustmentsCommand
        {
            get
            {
                if (_importRaceAdjustmentsCommand == null)
                {
                    _importRaceAdjustmentsCommand = new CommandStub();
                    _importRaceAdjustmentsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(importRaceAdjustmentsCommand_OnExecuting);
                }

                return _importRaceAdjustmentsCommand;
            }
        }

        /// <summary>
        /// Works like the status-change import but adds adjustment view models from the file. It
        /// also recalculates the race only when the helper reports success.
        /// </summary>
        private void importRaceAdjustmentsCommand_OnExecuting(object parameter)
        {
            if (this.ValidateProperty("ImportRaceAdjustmentsFilePath") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze", this.ValidateProperty("ImportRaceAdjustmentsFilePath"));
                return;
            }

            if (!TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelper.AddEditorRaceAdjustmentViewModelsFromImport(this.ImportRaceAdjustmentsFilePath, _editorRaceEntryViewModels.ToList()))
                return;

            RecalculateRace();

            ScoringEngineGlobal.ShowInformationMessage("Import Race Adjustments", "Race adjustments successfully imported.");
        }

        public ICommand DeleteAllRaceAdjustmentsCommand
        {
            get
            {
                if (_deleteAllRaceAdjustmentsCommand == null)
                {
                    _deleteAllRaceAdjustmentsCommand = new CommandStub();
                    _deleteAllRaceAdjustmentsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteAllRaceAdjustmentsCommand_OnExecuting);
                }

                return _deleteAllRaceAdjustmentsCommand;
            }
        }

        /// <summary>
        /// Asks the user for a yes/no confirmation before removing anything. A "no" answer leaves
        /// all adjustments untouched.
        /// </summary>
        private void deleteAllRaceAdjustmentsCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Delete All Race Adjustments", "Are you sure you want to delete all race adjustments for this race?"))
                return;

            // ToArray takes a snapshot of the entry collection, so the loop goes over a fixed
            // copy. All entries are cleared first and the race is recalculated once at the end,
            // instead of once per entry.
            foreach (EditorRaceEntryViewModel editorRaceEntryViewModel in _editorRaceEntryViewModels.ToArray())
            {
                editorRaceEntryViewModel.RaceAdjustmentViewModels.Clear();
            }

            RecalculateRace();

            ScoringEngineGlobal.ShowInformationMessage("Delete All Race Adjustments", "All race adjustments have been deleted.");
        }

        public ICommand AddRaceTransponderCommand
        {
            get
            {
                if (_addRaceTransponderCommand == null)
                {
                    _addRaceTransponderCommand = new CommandStub();
                    _addRaceTransponderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addRaceTransponderCommand_OnExecuting);
                }

                return _addRaceTransponderCommand;
            }
        }

        /// <summary>
        /// Adds a transponder to the selected entry. The typed number must parse as a long, and the
        /// same type, number and car ID must not already exist on that entry. For example, number
        /// 1234 with car ID 2 is accepted even if number 1234 with car ID 1 is already there. After
        /// adding, the number and car ID inputs are reset and the race is recalculated.
        /// </summary>
        private void addRaceTransponderCommand_OnExecuting(object parameter)
        {
            if (this.ValidateProperty("TransponderNumber") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Transponder Add", this.ValidateProperty("TransponderNumber"));
                return;
            }

            if (_selectedEditorRaceEntryViewModel?.RaceTransponderViewModels == null)
                return;

            // long.Parse cannot fail here, because the ValidateProperty check above has already
            // confirmed that _transponderNumber passes long.TryParse.
            if (_selectedEditorRaceEntryViewModel.RaceTransponderViewModels.Where(x => x.Type == _transponderType && x.TransponderNumber == long.Parse(_transponderNumber) && x.CarID == _carID).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage("Transponder Add", "The transponder you are trying to add already exists.");
                return;
            }

            RaceTransponderViewModel raceTransponderViewModel = new RaceTransponderViewModel();

            raceTransponderViewModel.Type = _transponderType;
            raceTransponderViewModel.TransponderNumber = long.Parse(_transponderNumber);
            raceTransponderViewModel.CarID = _carID;

            _selectedEditorRaceEntryViewModel.RaceTransponderViewModels.Add(raceTransponderViewModel);

            // TransponderType is not reset, so several transponders of the same type can be
            // entered one after another.
            this.TransponderNumber = string.Empty;
            this.CarID = 0;

            RecalculateRace();
        }

        public ICommand CopyTransponderToClipboardCommand
        {
            get
            {
                if (_copyTransponderToClipboardCommand == null)
                {
                    _copyTransponderToClipboardCommand = new CommandStub();
                    _copyTransponderToClipboardCommand.OnExecuting += new CommandStub.ExecutingEventHandler(copyTransponderToClipboardCommand_OnExecuting);
                }

                return _copyTransponderToClipboardCommand;
            }
        }

        /// <summary>
        /// Copies the selected transponder's number as plain decimal digits of the long value.
        /// </summary>
        private void copyTransponderToClipboardCommand_OnExecuting(object parameter)
        {
            if (_selectedRaceTransponderViewModel == null)
                return;

            ClipboardHelper.CopyToClipboard(_selectedRaceTransponderViewModel.TransponderNumber.ToString());
        }

        public ICommand DeleteRaceTransponderCommand
        {
            get
            {
                if (_deleteRaceTransponderCommand == null)
                {
                    _deleteRaceTransponderCommand = new CommandStub();
                    _deleteRaceTransponderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteRaceTransponderCommand_OnExecuting);
                }

                return _deleteRaceTransponderCommand;
            }
        }

        /// <summary>
        /// Looks up the transponder to remove by matching number and car ID only, without comparing
        /// type. If two transponders share those two values but differ in type, the first one in
        /// collection order is removed. The race is recalculated only when a match is found.
        /// </summary>
        private void deleteRaceTransponderCommand_OnExecuting(object parameter)
        {
            if (_selectedEditorRaceEntryViewModel?.RaceTransponderViewModels == null)
                return;

            if (_selectedRaceTransponderViewModel == null)
                return;

            var transponderToDelete = _selectedEditorRaceEntryViewModel.RaceTransponderViewModels.Where(x => x.TransponderNumber == _selectedRaceTransponderViewModel.TransponderNumber && x.CarID == _selectedRaceTransponderViewModel.CarID).FirstOrDefault();

            if (transponderToDelete == null)
                return;

            _selectedEditorRaceEntryViewModel.RaceTransponderViewModels.Remove(transponderToDelete);

            RecalculateRace();
        }

        public ICommand AddStartRaceRaceTimelineFlagCommand
        {
            get
            {
                if (_addStartRaceRaceTimelineFlagCommand == null)
                {
                    _addStartRaceRaceTimelineFlagCommand = new CommandStub();
                    _addStartRaceRaceTimelineFlagCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addStartRaceRaceTimelineFlagCommand_OnExecuting);
                }

                return _addStartRaceRaceTimelineFlagCommand;
            }
        }

        /// <summary>
        /// Adds a RaceStart flag at the race's start time and keeps the timeline sorted by time.
        /// This only happens when a start time exists and no RaceStart flag already sits at that
        /// exact microsecond.
        /// </summary>
        private void addStartRaceRaceTimelineFlagCommand_OnExecuting(object parameter)
        {
            if (StartMicrosecondsUTC == null)
                return;

            if (_editorRaceTimelineRecordViewModels.Where(x => x.FlagType == FlagType.RaceStart && x.MicrosecondsUTC == StartMicrosecondsUTC).Any())
                return;

            EditorRaceTimelineRecordViewModel editorRaceTimelineRecordViewModel = new EditorRaceTimelineRecordViewModel(this, FlagType.RaceStart, StartMicrosecondsUTC.Value);

            this.EditorRaceTimelineRecordViewModels.Add(editorRaceTimelineRecordViewModel);

            // ObservableCollection has no in-place sort, so a new collection is built in time
            // order and assigned through the property. The record added above goes into the old
            // collection first and is then carried into the sorted copy. OrderBy is stable, so
            // flags with the same timestamp keep their insertion order.
            this.EditorRaceTimelineRecordViewModels = new ObservableCollection<EditorRaceTimelineRecordViewModel>(_editorRaceTimelineRecordViewModels.OrderBy(x => x.MicrosecondsUTC));

            RecalculateRace();
        }

        public ICommand AddRaceTimelineFlagCommand
        {
            get
            {
                if (_addRaceTimelineFlagCommand == null)
                {
                    _addRaceTimelineFlagCommand = new CommandStub();
                    _addRaceTimelineFlagCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addRaceTimelineFlagCommand_OnExecuting);
                }

                return _addRaceTimelineFlagCommand;
            }
        }

        /// <summary>
        /// Adds a flag of the chosen type at AddFlagPCDateTime, converted from local time to UTC
        /// microseconds. It is rejected if any timeline record of any type already has that
        /// timestamp, which is stricter than the RaceStart command's check. Nothing is added while
        /// StartMicrosecondsUTC is null, even though the flag's time comes from the picker and not
        /// from the race start.
        /// </summary>
        private void addRaceTimelineFlagCommand_OnExecuting(object parameter)
        {
            if (this.StartMicrosecondsUTC == null)
                return;

            if (_editorRaceTimelineRecordViewModels.Where(x => x.MicrosecondsUTC == TorteRex.TimingEngine.Helpers.TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(this.AddFlagPCDateTime)).Any())
                return;

            EditorRaceTimelineRecordViewModel editorRaceTimelineRecordViewModel = new EditorRaceTimelineRecordViewModel(this, this.AddFlagFlagType, TorteRex.TimingEngine.Helpers.TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(this.AddFlagPCDateTime));

            this.EditorRaceTimelineRecordViewModels.Add(editorRaceTimelineRecordViewModel);

            this.EditorRaceTimelineRecordViewModels = new ObservableCollection<EditorRaceTimelineRecordViewModel>(_editorRaceTimelineRecordViewModels.OrderBy(x => x.MicrosecondsUTC));

            RecalculateRace();
        }

        public ICommand DeleteRaceTimelineFlagCommand
        {
            get
            {
                if (_deleteRaceTimelineFlagCommand == null)
                {
                    _deleteRaceTimelineFlagCommand = new CommandStub();
                    _deleteRaceTimelineFlagCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteRaceTimelineFlagCommand_OnExecuting);
                }

                return _deleteRaceTimelineFlagCommand;
            }
        }

        /// <summary>
        /// Removes the selected timeline record and recalculates. With nothing selected, the
        /// handler does nothing.
        /// </summary>
        private void deleteRaceTimelineFlagCommand_OnExecuting(object parameter)
        {
            if (_selectedEditorRaceTimelineRecordViewModel == null)
                return;

            this.EditorRaceTimelineRecordViewModels.Remove(_selectedEditorRaceTimelineRecordViewModel);

            RecalculateRace();
        }

        public ICommand ReloadDateTimeRangeFromRaceCommand
        {
            get
            {
                if (_reloadDateTimeRangeFromRaceCommand == null)
                {
                    _reloadDateTimeRangeFromRaceCommand = new CommandStub();
                    _reloadDateTimeRangeFromRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(reloadDateTimeRangeFromRaceCommand_OnExecuting);
                }

                return _reloadDateTimeRangeFromRaceCommand;
            }
        }

        /// <summary>
        /// Resets the passing-record filter range to the selected race's start and end times, then
        /// reloads the passing records. The fields are written directly and a notification is
        /// raised for each property by name. If no race view model is selected, the ?. operator
        /// makes both bounds null.
        /// </summary>
        private void reloadDateTimeRangeFromRaceCommand_OnExecuting(object parameter)
        {
            _passingRecordViewModelsFromMicrosecondsUTC = _selectedEditorRaceViewModel?.Race.StartMicrosecondsUTC;
            NotifyPropertyChanged(nameof(this.PassingRecordViewModelsFromMicrosecondsUTC));

            _passingRecordViewModelsToMicrosecondsUTC = _selectedEditorRaceViewModel?.Race.EndMicrosecondsUTC;
            NotifyPropertyChanged(nameof(this.PassingRecordViewModelsToMicrosecondsUTC));

            LoadPassingRecords();
        }

        public ICommand DownloadRaceFromDecoderCommand
        {
            get
            {
                if (_downloadRaceFromDecoderCommand == null)
                {
                    _downloadRaceFromDecoderCommand = new CommandStub();
                    _downloadRaceFromDecoderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(downloadRaceFromDecoderCommand_OnExecuting);
                }

                return _downloadRaceFromDecoderCommand;
            }
        }

        /// <summary>
        /// Downloads decoder passing records for the race's microsecond time range. The work is
        /// done by RetrieveDecoderPassingRecordsForRaceMicrosecondsUTCRange.
        /// </summary>
        private void downloadRaceFromDecoderCommand_OnExecuting(object parameter)
        {
            RetrieveDecoderPassingRecordsForRaceMicrosecondsUTCRange();
        }

        public ICommand RaceLapsFlyoutToggleCommand
        {
            get
            {
                if (_raceLapsFlyoutToggleCommand == null)
                {
                    _raceLapsFlyoutToggleCommand = new CommandStub();
                    _raceLapsFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceLapsFlyoutToggleCommand_OnExecuting);
                }

                return _raceLapsFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// Flips the laps and splits flyout and closes the other four. For example, if the
        /// adjustments flyout is open, this opens laps and splits and closes adjustments. Pressing
        /// it again closes every flyout.
        /// </summary>
        private void raceLapsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            this.IsLapsSplitsFlyoutVisible = !IsLapsSplitsFlyoutVisible;
            this.IsRaceAdjustmentsFlyoutVisible = false;
            this.IsTrackingDevicesFlyoutVisible = false;
            this.IsTimelineFlyoutVisible = false;
            this.IsPassingsFlyoutVisible = false;
        }

        public ICommand RaceAdjustmentsFlyoutToggleCommand
        {
            get
            {
                if (_raceAdjustmentsFlyoutToggleCommand == null)
                {
                    _raceAdjustmentsFlyoutToggleCommand = new CommandStub();
                    _raceAdjustmentsFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceAdjustmentsFlyoutToggleCommand_OnExecuting);
                }

                return _raceAdjustmentsFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// Flips the adjustments flyout and closes the other four, so opening it replaces whichever
        /// flyout was showing.
        /// </summary>
        private void raceAdjustmentsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            this.IsLapsSplitsFlyoutVisible = false;
            this.IsRaceAdjustmentsFlyoutVisible = !IsRaceAdjustmentsFlyoutVisible;
            this.IsTrackingDevicesFlyoutVisible = false;
            this.IsTimelineFlyoutVisible = false;
            this.IsPassingsFlyoutVisible = false;
        }

        public ICommand TrackingDevicesFlyoutToggleCommand
        {
            get
            {
                if (_trackingDevicesFlyoutToggleCommand == null)
                {
                    _trackingDevicesFlyoutToggleCommand = new CommandStub();
                    _trackingDevicesFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(trackingDevicesFlyoutToggleCommand_OnExecuting);
                }

                return _trackingDevicesFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// Flips the tracking devices flyout and closes the other four.
        /// </summary>
        private void trackingDevicesFlyoutToggleCommand_OnExecuting(object parameter)
        {
            this.IsLapsSplitsFlyoutVisible = false;
            this.IsRaceAdjustmentsFlyoutVisible = false;
            this.IsTrackingDevicesFlyoutVisible = !IsTrackingDevicesFlyoutVisible;
            this.IsTimelineFlyoutVisible = false;
            this.IsPassingsFlyoutVisible = false;
        }

        public ICommand TimelineFlyoutToggleCommand
        {
            get
            {
                if (_timelineFlyoutToggleCommand == null)
                {
                    _timelineFlyoutToggleCommand = new CommandStub();
                    _timelineFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(timelineFlyoutToggleCommand_OnExecuting);
                }

                return _timelineFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// Flips the timeline flyout and closes the other four.
        /// </summary>
        private void timelineFlyoutToggleCommand_OnExecuting(object parameter)
        {
            this.IsLapsSplitsFlyoutVisible = false;
            this.IsRaceAdjustmentsFlyoutVisible = false;
            this.IsTrackingDevicesFlyoutVisible = false;
            this.IsTimelineFlyoutVisible = !IsTimelineFlyoutVisible;
            this.IsPassingsFlyoutVisible = false;
        }

        public ICommand PassingsFlyoutToggleCommand
        {
            get
            {
                if (_passingsFlyoutToggleCommand == null)
                {
                    _passingsFlyoutToggleCommand = new CommandStub();
                    _passingsFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(passingsFlyoutToggleCommand_OnExecuting);
                }

                return _passingsFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// Flips the passings flyout and closes the other four.
        /// </summary>
        private void passingsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            this.IsLapsSplitsFlyoutVisible = false;
            this.IsRaceAdjustmentsFlyoutVisible = false;
            this.IsTrackingDevicesFlyoutVisible = false;
            this.IsTimelineFlyoutVisible = false;
            this.IsPassingsFlyoutVisible = !IsPassingsFlyoutVisible;
        }

        /// <summary>
        /// Receives passings that the decoder manager sends again. The EventArgs must really be
        /// PassingRecordViewModelArguments, because any other type makes the direct cast throw
        /// InvalidCastException. Arguments that fail the TimingEngineHelper check are dropped. A
        /// valid record is queued and the local time of its arrival is stored.
        /// </summary>
        private void DecoderManager_ResendPassingReceived(object sender, EventArgs e)
        {
            PassingRecordViewModelArguments passingRecordViewModelArguments = (PassingRecordViewModelArguments)e;

            if (!TimingEngineHelper.IsPassingRecordViewModelArgumentsValid(passingRecordViewModelArguments))
                return;

            _resendPassingRecordViewModelsQueue.Enqueue(passingRecordViewModelArguments.PassingRecordViewModel);

            // DateTime.Now is local time and is updated only for accepted records, so rejected
            // resends do not move this timestamp.
            _lastResendPassingReceived = DateTime.Now;
        }

        #region IDataErrorInfo
        /// <summary>
        /// Always empty, because validation is reported per property through the indexer and never
        /// for the object as a whole.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// WPF binding calls this indexer for each bound property when data error validation is on.
        /// A non-empty string marks the field as invalid.
        /// </summary>
        public string this[string propertyName]
        {
            get { return this.ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Returns string.Empty when the property is valid and a message when it is not. The
        /// commands compare the result with string.Empty, so these messages act both as binding
        /// errors and as command guards. Property names not listed in the switch always return an
        /// empty string and are treated as valid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string validationMessage = string.Empty;

            switch (propertyName)
            {
                case "SelectedRound":
                    if (this.SelectedRound == null)
                        validationMessage = "A round must be selected.";

                    break;
                case "SelectedRace":
                    // The ?. operator means that having no selected race view model fails the same
                    // way as a view model without a Race.
                    if (_selectedEditorRaceViewModel?.Race == null)
                        validationMessage = "A completed race must be selected.";

                    break;
                case "ImportRaceAdjustmentsFilePath":
                    // File.Exists returns false for a null or empty path, so an import path that
                    // was never chosen fails this check.
                    if (!System.IO.File.Exists(this.ImportRaceAdjustmentsFilePath))
                        validationMessage = "Import file path must be valid";

                    break;

                case "TransponderNumber":
                    // TryParse uses integer number style, so surrounding spaces and a leading sign
                    // are accepted: " -42 " passes. The long.Parse calls in the add-transponder
                    // command accept the same input.
                    if (!long.TryParse(_transponderNumber, out long _))
                        validationMessage = "The transponder number must be a number";

                    break;
            }

            return validationMessage;
        }
        #endregion
    }
}
