/*
 * Turns global key presses and application-wide change notifications into actions on the race
 * screen. The key handler reads the live keyboard state to turn Ctrl chords into round, race, flag
 * and start commands. It maps digit keys pressed with Ctrl and Shift to a car number from 1 to 40,
 * then deletes a lap, adds a lap adjustment or records a manual lap for that car. The other
 * handlers reload settings, rounds or the selected race when no race is running, and while one
 * runs they limit themselves to display refreshes, deferred flags and rebroadcasts. Forced race
 * starts and finishes, and race changes not flagged as same-thread, are queued in
 * _forcedActionItems with the IDs or timestamp they need instead of being applied here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    /// <summary>
    /// Handles every global key press in three stages: Ctrl command chords, then resolving a car
    /// number from the pressed digit key, then acting on that car number or on F8, F10, F11 and
    /// Ctrl+Tab. Most checks call Keyboard.IsKeyDown, which reads the live keyboard state, so a
    /// command fires whenever its key is held during any key event, not only when it is the key
    /// that raised this event.
    /// </summary>
    private void ScoringEngineGlobal_KeyPressed(object sender, EventArgs e)
    {
        // While a replay is running, live keyboard input must not add laps or change flags, so the
        // whole handler is skipped.
        if (_isReplaying)
        {
            return;
        }

        // The sender always raises this with KeyEventArgs; any other EventArgs type would throw
        // InvalidCastException here.
        KeyEventArgs keyEventArgs = (KeyEventArgs)e;
        long? selectedCarNumber = null;
        // The time is taken before any command below runs, so a manual lap is stamped with the
        // moment of the key press rather than after the command work finishes.
        long keyPressMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
        // Either Ctrl key enables the command chords below; each chord is an independent if, so
        // holding several letter keys fires several commands in this order.
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
        {
            // Only the four round and race navigation chords mark the event as handled; the flag
            // and start chords below leave Handled unchanged.
            if (Keyboard.IsKeyDown(Key.PageUp))
            {
                roundUpArrowCommand_OnExecuting(null);
                keyEventArgs.Handled = true;
            }
            if (Keyboard.IsKeyDown(Key.PageDown))
            {
                roundDownArrowCommand_OnExecuting(null);
                keyEventArgs.Handled = true;
            }
            if (Keyboard.IsKeyDown(Key.Up))
            {
                raceUpArrowCommand_OnExecuting(null);
                keyEventArgs.Handled = true;
            }
            if (Keyboard.IsKeyDown(Key.Down))
            {
                raceDownArrowCommand_OnExecuting(null);
                keyEventArgs.Handled = true;
            }

            // Flag and finish chords apply only while a race runs, and each also needs a selected
            // race in the race browser.
            if (ScoringEngineGlobal.IsRaceRunning)
            {
                if (Keyboard.IsKeyDown(Key.H) &&
                    _currentRaceSelectionRaceViewModel != null)
                {
                    falseStartCommand_OnExecuting(null);
                }
                // Ctrl+F picks its command from the race state: finishing the race in the three
                // running or unofficial states, or finishing bump-ups during bump-up selection.
                // Any other state makes Ctrl+F do nothing.
                if (Keyboard.IsKeyDown(Key.F) &&
                    _currentRaceSelectionRaceViewModel != null)
                {
                    switch (_raceState)
                    {
                        case RaceState.RaceInProgress:
                        case RaceState.BumpUpsInProgress:
                        case RaceState.ClosedWithUnofficialResults:

                            {
                                finishRaceCommand_OnExecuting(null);
                                break;
                            }
                        case RaceState.BumpUpSelection:


                            {
                                finishBumpUpsCommand_OnExecuting(null);
                                break;
                            }
                    }
                }
                if (Keyboard.IsKeyDown(Key.G) &&
                     _currentRaceSelectionRaceViewModel != null)
                {
                    greenFlagCommand_OnExecuting(null);
                }
                if (Keyboard.IsKeyDown(Key.Y) &&
                    _currentRaceSelectionRaceViewModel != null)
                {
                    yellowFlagCommand_OnExecuting(null);
                }
                if (Keyboard.IsKeyDown(Key.R) &&
                    _currentRaceSelectionRaceViewModel != null)
                {
                    redFlagCommand_OnExecuting(null);
                }
                if (Keyboard.IsKeyDown(Key.W) &&
                    _currentRaceSelectionRaceViewModel != null)
                {
                    whiteFlagCommand_OnExecuting(null);
                }
                // The checkered flag accepts either OEM key, because Key.OemPipe and
                // Key.OemBackslash identify different physical keys depending on the keyboard
                // layout.
                if ((Keyboard.IsKeyDown(Key.OemPipe) ||
                     Keyboard.IsKeyDown(Key.OemBackslash)) &&
                     _currentRaceSelectionRaceViewModel != null)
                {
                    checkeredFlagCommand_OnExecuting(null);
                }
            }
            else
            {
                // With no race running, Ctrl+S starts a race only while drivers are checking in or
                // ready. RaceBrowserFocus is set even when no race is selected, and in that case
                // nothing starts.
                if (_raceState == RaceState.WaitingForDriversToCheckIn ||
                    _raceState == RaceState.DriversReady)
                {
                    if (Keyboard.IsKeyDown(Key.S))
                    {
                        RaceBrowserFocus = true;
                        if (_currentRaceSelectionRaceViewModel != null)
                        {
                            startRaceCommand_OnExecuting(null);
                        }
                    }
                }
            }

            // The next-race chords Ctrl+N and Ctrl+M are checked whether or not a race is running;
            // they need only a selected race.
            if (Keyboard.IsKeyDown(Key.N) && _currentRaceSelectionRaceViewModel != null)
            {
                startNextRaceCommand_OnExecuting(null);
            }
            if (Keyboard.IsKeyDown(Key.M) && _currentRaceSelectionRaceViewModel != null)
            {
                falseStartNextRaceCommand_OnExecuting(null);
            }
        }

        // The Ctrl state is read again into locals because the digit cases below may force
        // isLeftCtrlDown to true, and that changed value is also used by the F8 check further
        // down.
        bool isLeftCtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl);
        bool isRightCtrlDown = Keyboard.IsKeyDown(Key.RightCtrl);
        // Maps the key that raised the event to a car number. Top-row digits give Left Ctrl 1–10,
        // Left Ctrl+Left Shift 11–20, Right Ctrl 21–30 and Right Ctrl+Right Shift 31–40. Number
        // pad digits give Left Ctrl 1–10 and Right Ctrl 11–20. Any other key leaves
        // selectedCarNumber null.
        switch (keyEventArgs.Key)
        {
            // Example: Right Ctrl+Right Shift+1 gives 31. If Left Ctrl is also down, the left-side
            // branches win, and 1 or 11 is chosen depending on Left Shift.
            case Key.D1:
                {
                    // When one-key manual numbers are allowed and the view is visible, the digit
                    // counts as if Left Ctrl were held, so a bare 1 gives car 1 and Left Shift+1
                    // gives car 11. This override is kept in isLeftCtrlDown after the switch ends.
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 1;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 11;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 21;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 31;
                    }
                    break;
                }
            // The number pad ignores Shift. Left Ctrl, or the one-key number pad option while
            // visible, gives car 1. Right Ctrl alone gives 11.
            case Key.NumPad1:
                {
                    // The number pad uses its own setting, separate from the top-row digit
                    // setting, to allow one-key entry.
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 1;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 11;
                    }
                    break;
                }
            case Key.D2:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 2;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 12;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 22;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 32;
                    }
                    break;
                }
            case Key.NumPad2:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 2;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 12;
                    }
                    break;
                }
            case Key.D3:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 3;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 13;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 23;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 33;
                    }
                    break;
                }
            case Key.NumPad3:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 3;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 13;
                    }
                    break;
                }
            case Key.D4:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 4;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 14;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 24;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 34;
                    }
                    break;
                }
            case Key.NumPad4:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 4;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 14;
                    }
                    break;
                }
            case Key.D5:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 5;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 15;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 25;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 35;
                    }
                    break;
                }
            case Key.NumPad5:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 5;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 15;
                    }
                    break;
                }
            case Key.D6:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 6;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 16;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 26;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 36;
                    }
                    break;
                }
            case Key.NumPad6:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 6;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 16;
                    }
                    break;
                }
            case Key.D7:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 7;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 17;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 27;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 37;
                    }
                    break;
                }
            case Key.NumPad7:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 7;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 17;
                    }
                    break;
                }
            case Key.D8:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 8;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 18;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 28;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 38;
                    }
                    break;
                }
            case Key.NumPad8:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 8;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 18;
                    }
                    break;
                }
            case Key.D9:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 9;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 19;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 29;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 39;
                    }
                    break;
                }
            case Key.NumPad9:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 9;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 19;
                    }
                    break;
                }
            // Zero stands for car 10 rather than 0, so its tiers are 10, 20, 30 and 40, and no car
            // number 0 can be produced.
            case Key.D0:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown && !Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 10;
                    }
                    else if (isLeftCtrlDown && Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        selectedCarNumber = 20;
                    }
                    else if (isRightCtrlDown && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 30;
                    }
                    else if (isRightCtrlDown && Keyboard.IsKeyDown(Key.RightShift))
                    {
                        selectedCarNumber = 40;
                    }
                    break;
                }
            // As with the top row, number pad 0 stands for the tenth car of its tier: Left Ctrl
            // gives 10 and Right Ctrl gives 20.
            case Key.NumPad0:
                {
                    isLeftCtrlDown = isLeftCtrlDown || ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen && IsVisible;
                    if (isLeftCtrlDown)
                    {
                        selectedCarNumber = 10;
                    }
                    else if (isRightCtrlDown)
                    {
                        selectedCarNumber = 20;
                    }
                    break;
                }
        }
        // Only Left Ctrl+Tab runs this command; Right Ctrl+Tab is ignored.
        if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.Tab))
        {
            _getNextZippyQCommand.Execute(null);
        }

        // The three F8 checks are independent and run in order, so a single key event can issue
        // more than one SetStatus call. For example, Ctrl+Shift+F8 during a staggered start calls
        // SetStatus three times, with Off last.
        if (RaceState == RaceState.StaggeredStartAwaitingAllToPassLoop && Keyboard.IsKeyDown(Key.F8))
        {
            ScoringEngineGlobal.DeviceCenterManager?.RaceLightModule?.SetStatus((int)TorteRex.DeviceCenter.Objects.Enums.RaceLightStatus.Green);
        }
        // isLeftCtrlDown can be true here without Ctrl being pressed, when a digit key triggered
        // the one-key override above while F8 was held.
        if (Keyboard.IsKeyDown(Key.F8) && (isLeftCtrlDown || isRightCtrlDown))
        {
            ScoringEngineGlobal.DeviceCenterManager?.RaceLightModule?.SetStatus(2);
        }
        if (Keyboard.IsKeyDown(Key.F8))
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                ScoringEngineGlobal.DeviceCenterManager?.RaceLightModule?.SetStatus((int)TorteRex.DeviceCenter.Objects.Enums.RaceLightStatus.Off);
            }
        }

        // Acts on a resolved car number. Holding D deletes that car's last lap, holding A adds one
        // lap, and holding neither records a manual lap at the key-press time.
        if (selectedCarNumber != null)
        {
            if (Keyboard.IsKeyDown(Key.D))
            {
                // The first live entry with a matching car number is used. If no entry has that
                // number, the key press does nothing.
                RaceEntryLiveViewModel carRaceEntryLiveViewModel = (from x in _raceEntryLiveViewModels
                                                   where x.CarNumber == selectedCarNumber
                                                   select x).FirstOrDefault();
                if (carRaceEntryLiveViewModel != null)
                {
                    carRaceEntryLiveViewModel.DeleteLastLap();
                }
            }
            else if (Keyboard.IsKeyDown(Key.A))
            {
                RaceEntryLiveViewModel carRaceEntryLiveViewModel = (from x in _raceEntryLiveViewModels
                                                   where x.CarNumber == selectedCarNumber
                                                   select x).FirstOrDefault();
                if (carRaceEntryLiveViewModel != null)
                {
                    // Adds a lap adjustment that raises the lap count by 1, with a zero amount and
                    // an empty note.
                    carRaceEntryLiveViewModel.AddRaceAdjustment(AdjustmentType.LapAdjustment, AdjustmentFieldType.LapCount, 1, 0m, string.Empty);
                }
            }
            else
            {
                // The car number from the key mapping is passed with the timestamp captured at the
                // start of the handler.
                AddManualLap(selectedCarNumber.Value, keyPressMicrosecondsUTC, true, false, false);
            }
        }
        // F10 records a manual lap with no car number, using the key-press time, and plays the
        // lap-crossed sound only when that setting is on. Because the live state is read, any key
        // event while F10 is held records another lap.
        if (Keyboard.IsKeyDown(Key.F10))
        {
            AddManualLap(null, keyPressMicrosecondsUTC, true, false, false);
            keyEventArgs.Handled = true;
            if (ScoringEngineGlobal.RaceSoundsLapCrossed)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsLapCrossed);
            }
        }
        // F11 differs from F10 only in the last AddManualLap argument; the handled flag and sound
        // behave the same way.
        if (Keyboard.IsKeyDown(Key.F11))
        {
            AddManualLap(null, keyPressMicrosecondsUTC, true, false, true);
            keyEventArgs.Handled = true;
            if (ScoringEngineGlobal.RaceSoundsLapCrossed)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsLapCrossed);
            }
        }
    }

    /// <summary>
    /// Reacts to a change in a race class setting, and only when it is the setting loaded for this
    /// race.
    /// </summary>
    private void ScoringEngineGlobal_EventRaceClassSettingChange(object sender, EventArgs e)
    {
        // With no setting loaded there is nothing to compare, and the cast below is also skipped.
        if (_eventRaceClassSetting == null)
        {
            return;
        }
        EventRaceClassSettingChangeArguments arguments =
            (EventRaceClassSettingChangeArguments)e;

        if (_eventRaceClassSetting.LID == arguments.EventRaceClassSettingLID)
        {
            // When no race is running, all settings are reloaded and unknown transponders are
            // cleared. While a race runs, only OrderNumber is copied from the stored record, so
            // the running race keeps the rest of its loaded settings.
            if (IsRaceRunning == false)
            {
                LoadSettingsClearUnknownTransponders();
            }
            else
            {
                // The stored record must exist for this LID; a null result would throw when
                // OrderNumber is read.
                TorteRex.ScoringEngine.Model.EventRaceClassSetting eventRaceClassSettingPersistence = ScoringEngineGlobal.DataManager.GetEventRaceClassSetting(_eventRaceClassSetting.LID);
                _eventRaceClassSetting.OrderNumber = eventRaceClassSettingPersistence.OrderNumber;
            }
        }
    }


    /// <summary>
    /// Reloads settings after a main-event setting change, but only when no race is running and the
    /// current round is a main round.
    /// </summary>
    private void ScoringEngineGlobal_EventRaceClassMainSettingChange(object sender, EventArgs e)
    {
        if (IsRaceRunning)
        {
            return;
        }

        // A null current round makes the null-conditional give null, which is not Main, so the
        // handler returns.
        if (_currentRound?.Type != TorteRex.ScoringEngine.Model.Enums.RoundType.Main)
        {
            return;
        }

        LoadSettingsClearUnknownTransponders();
    }

    /// <summary>
    /// Reacts to an edit of a race. The race browser is always reloaded, and only an edit of the
    /// selected race goes further.
    /// </summary>
    private void ScoringEngineGlobal_RaceEditChange(object sender, EventArgs e)
    {
        LoadRaceBrowserRace();

        if (_currentRaceSelectionRaceViewModel != null)
        {
            RaceEditChangeArguments arguments = (RaceEditChangeArguments)e;

            if (_currentRaceSelectionRaceViewModel.RaceLID == arguments.RaceLID)
            {
                // While the race runs, only the edited and ordering display information is
                // refreshed, and the loaded race data stays untouched.
                if (IsRaceRunning == true)
                {
                    _currentRaceSelectionRaceViewModel.RefreshRaceDisplayEditedAndOrderingInformation();

                    return;
                }

                // Rebuilds the selected race's view model from storage: the race, its class, and
                // its split settings ordered by sector number, each wrapped in a live split
                // setting view model.
                Race dbRace = ScoringEngineGlobal.DataManager.GetRace(_currentRaceSelectionRaceViewModel.RaceLID);
                RaceClass dbRaceClass = ScoringEngineGlobal.DataManager.GetRaceClass(_currentRaceSelectionRaceViewModel.RaceClassLID);

                List<TorteRex.ScoringEngine.Model.RaceSplitSetting> currentRaceSplitSettings = ScoringEngineGlobal.DataManager.GetRaceSplitSettingsByRaceLIDOrderBySectorNumber(_currentRaceSelectionRaceViewModel.Race.LID);
                ObservableCollection<RaceSplitSettingLiveViewModel> currentRaceModels = [];
                foreach (TorteRex.ScoringEngine.Model.RaceSplitSetting persistence in currentRaceSplitSettings)
                {
                    RaceSplitSettingLiveViewModel _model = new RaceSplitSettingLiveViewModel(this, null, persistence);
                    currentRaceModels.Add(_model);
                }

                // The current race selection must be in the list. If IndexOf returned -1, RemoveAt
                // would throw ArgumentOutOfRangeException.
                int storedIndex = _raceSelectionRaceViewModels.IndexOf(_currentRaceSelectionRaceViewModel);
                RaceSelectionRaceViewModels.RemoveAt(storedIndex);

                // The new view model goes through the property setter before it is inserted at the
                // stored index, so it keeps the old entry's position in the list.
                this.CurrentRaceSelectionRaceViewModel = new RaceSelectionRaceViewModel(dbRace, dbRaceClass, currentRaceModels);

                RaceSelectionRaceViewModels.Insert(storedIndex, _currentRaceSelectionRaceViewModel);

                // Loads the rebuilt race so the screen reflects the edited data.
                LoadRace(_currentRaceSelectionRaceViewModel);
            }
        }
    }

    /// <summary>
    /// Reacts to rounds or races being added or removed. The race browser and report settings
    /// always reload, and the round list reloads only when no race is running.
    /// </summary>
    private void ScoringEngineGlobal_RoundRaceAddRemoveChange(object sender, EventArgs e)
    {
        LoadRaceBrowserRace();
        LoadReportSettings();

        // While a race runs, reloading rounds would replace the running selection, so it is
        // deferred through _refreshRoundsRacesOnceFinished. The current race data is rebroadcast
        // in the meantime.
        if (IsRaceRunning)
        {
            _currentRaceSelectionRaceViewModel?.RefreshRaceDisplayEditedAndOrderingInformation();
            _refreshRoundsRacesOnceFinished = true;
            BroadcastAllRaceData();
            DeviceCenterBroadcastAllRaceInformation();
        }
        else
        {
            LoadRounds();
        }
    }

    private void ScoringEngineGlobal_SettingsChange(object sender, EventArgs e)
    {
        LoadSettings();
    }

    /// <summary>
    /// Timing column layout, margins and unknown passing records are refreshed only while
    /// _isVisible is false; when visible, this handler does nothing.
    /// </summary>
    private void ScoringEngineGlobal_TimingColumnSettingsChange(object sender, EventArgs e)
    {
        if (_isVisible == false)
        {
            this.RefreshTimingColumnSettings();
            this.RefreshRaceEntryLiveLeftDetailMargins();
            this.RefreshUnknownDecoderPassingRecords();
        }
    }

    /// <summary>
    /// The same visibility rule applies to timing colors: they are refreshed only while _isVisible
    /// is false.
    /// </summary>
    private void ScoringEngineGlobal_TimingColorSettingsChange(object sender, EventArgs e)
    {
        if (_isVisible == false)
        {
            this.RefreshTimingColorSettings();
        }
    }

    /// <summary>
    /// A change in practice state restarts or stops race broadcasting and clears unknown
    /// transponders. It then raises IsPracticeRunning so bindings re-read it.
    /// </summary>
    private void ScoringEngineGlobal_PracticeRunningChange(object sender, EventArgs e)
    {
        StartStopRaceBroadcasting();
        ClearUnknownTransponders(true);
        NotifyPropertyChanged("IsPracticeRunning");
    }

    /// <summary>
    /// Switches to a given round and race. A request not flagged as same-thread is queued as a
    /// forced action carrying both IDs, and a same-thread request is applied immediately.
    /// </summary>
    private void ScoringEngineGlobal_ForceRaceChange(object sender, EventArgs e)
    {
        RaceChangeArguments arguments = (RaceChangeArguments)e;

        if (arguments.ChangeInSameThread == false)
        {
            ForcedActionItemForceRaceChangeByRoundLIDRaceLID item = new ForcedActionItemForceRaceChangeByRoundLIDRaceLID();
            item.ForcedActionType = ForcedActionType.ForceRaceChangeByRoundLIDRaceLID;
            item.RoundLID = arguments.RoundLID;
            item.RaceLID = arguments.RaceLID;
            _forcedActionItems.Enqueue(item);
        }
        else
        {
            // An immediate change is dropped silently while a race runs or a modal window is open;
            // the request is not queued for later.
            if (IsRaceRunning)
            {
                return;
            }
            if (ScoringEngineGlobal.IsShowingModalWindow)
            {
                return;
            }

            // IsRaceInformationAnnounced is held false while the round changes and set back to
            // true afterwards only if it was true before. If it was false, it stays false.
            bool saveRaceInformationAnnounced = ScoringEngineGlobal.IsRaceInformationAnnounced;
            ScoringEngineGlobal.IsRaceInformationAnnounced = false;

            // The round is matched by LID. If no round matches, the current round stays as it is,
            // and the race lookup below still runs.
            Round? storedRound = (from x in _rounds
                                  where x.LID == arguments.RoundLID
                                  select x).FirstOrDefault();
            if (storedRound != null)
            {
                this.CurrentRound = storedRound;
            }
            if (saveRaceInformationAnnounced)
            {
                ScoringEngineGlobal.IsRaceInformationAnnounced = true;
            }

            // The race is looked up after the round is set. If no race matches, the current race
            // selection is left unchanged.
            RaceSelectionRaceViewModel? storedRaceSelectionRaceViewModel = (from x in _raceSelectionRaceViewModels
                                                                            where x.RaceLID == arguments.RaceLID
                                                                            select x).FirstOrDefault();
            if (storedRaceSelectionRaceViewModel != null)
            {
                this.CurrentRaceSelectionRaceViewModel = storedRaceSelectionRaceViewModel;
            }
        }
    }

    /// <summary>
    /// A forced start is always queued and never applied here. The start time is taken when the
    /// request arrives, not when the queued item is processed.
    /// </summary>
    private void ScoringEngineGlobal_ForceRaceStart(object sender, EventArgs e)
    {
        ForcedActionItemForceRaceStart item = new ForcedActionItemForceRaceStart();
        item.ForcedActionType = ForcedActionType.ForceRaceStart;
        item.StartMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// A forced finish is always queued as well, and its end time is likewise fixed when the
    /// request arrives.
    /// </summary>
    private void ScoringEngineGlobal_ForceRaceFinish(object sender, EventArgs e)
    {
        ForcedActionItemForceRaceFinish item = new ForcedActionItemForceRaceFinish();
        item.ForcedActionType = ForcedActionType.ForceRaceFinish;
        item.EndMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// Raises FlagType and updates the race state before ChangeFlag runs, then passes the prior and
    /// new flag, the time and whether to add a timeline record.
    /// </summary>
    private void ScoringEngineGlobal_FlagTypeChange(object sender, EventArgs e)
    {
        FlagTypeChangeArguments arguments = (FlagTypeChangeArguments)e;

        NotifyPropertyChanged("FlagType");

        UpdateRaceState();

        ChangeFlag(arguments.PriorFlagType, arguments.FlagType, arguments.MicrosecondsUTC, arguments.IsAddingTimelineRecord);
    }

    /// <summary>
    /// Light changes are ignored unless a race is running; otherwise the lane number and the add
    /// flag are passed on to ChangeLight.
    /// </summary>
    private void ScoringEngineGlobal_LightTypeChange(object sender, EventArgs e)
    {
        LightTypeChangeArguments arguments = (LightTypeChangeArguments)e;

        if (!ScoringEngineGlobal.IsRaceRunning)
        {
            return;
        }

        ChangeLight(arguments.PriorLightType, arguments.LightType, arguments.LaneNumber, arguments.MicrosecondsUTC, arguments.IsAdd);
    }

    private void ScoringEngineGlobal_DisplayZoomChanged(object sender, EventArgs e)
    {
        this.UpdateDisplayZoom();
    }

    /// <summary>
    /// A decoder configuration change rebroadcasts all race data and race information.
    /// </summary>
    private void ScoringEngineGlobal_DecoderConfigurationChange(object sender, EventArgs e)
    {
        BroadcastAllRaceData();
        DeviceCenterBroadcastAllRaceInformation();
    }
}
