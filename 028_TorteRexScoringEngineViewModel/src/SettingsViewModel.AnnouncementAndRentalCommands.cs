/*
 * Exposes the settings screen's announcement preview commands and transponder-rental commands as
 * lazily built ICommand properties. Each property is a CommandStub whose OnExecuting event is
 * wired once to a private handler in this class. The preview handlers build a sample phrase and
 * pass it to ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue; some phrases depend on the
 * current announcement settings or the software edition, so the operator hears what that kind of
 * announcement will sound like. The rental handlers pick an import file, write its rows to the
 * database through ScoringEngineGlobal.DataManager and refresh the rental lists, open the Imports
 * folder, open the used-rentals report for a day range, and flip IsImportingTransponderRentals. No
 * handler here reads its command parameter; all state comes from global services and from members
 * of the partial class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using Microsoft.Win32;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        #region Announcements
        #region general active settings

        #region RaceInformationRaceOrderAnnouncedPreviewSound

        /// <summary>
        /// Speaks a two-entry sample race order whose layout follows the current
        /// RaceInformationRaceOrderAnnouncedType. The names and numbers are fixed samples, not race
        /// data. The switch has no default, so a value that matches no case queues nothing.
        /// </summary>
        private void raceInformationRaceOrderAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            switch (RaceInformationRaceOrderAnnouncedType)
            {
                // Each entry is the vehicle label from DisplayHelper.VehicleTypeDisplay(false,
                // false), a running number (1, then 2) and a sample driver name.
                case RaceInformationRaceOrderAnnouncedType.VehicleTypeLapNumberDriver:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                        $"Race order is:\n{DisplayHelper.VehicleTypeDisplay(false, false)} 1 John Doe.\n{DisplayHelper.VehicleTypeDisplay(false, false)} 2 Jane Doe.");
                    break;
                // The transponder layout has two sample phrasings, and the software edition
                // decides which one is spoken.
                case RaceInformationRaceOrderAnnouncedType.TransponderLapNumberDriver:
                    // The Subscriber edition gets one sample and any other edition gets the other.
                    // Both list two entries in the same order as the other cases.
                    if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Subscriber)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                            $"Race order is:\nR1 John Doe.\nFrequency 12345 Jane Doe.");
                    }
                    else
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                            $"Race order is:\nTransponder 1234567 John Doe.\nRed 1 Jane Doe.");
                    }

                    break;
                // The same label and running number as the first case, without driver names.
                case RaceInformationRaceOrderAnnouncedType.VehicleTypeLapNumber:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                        $"Race order is:\n{DisplayHelper.VehicleTypeDisplay(false, false)} 1\n{DisplayHelper.VehicleTypeDisplay(false, false)} 2");
                    break;
                // Names only, with no label or number.
                case RaceInformationRaceOrderAnnouncedType.Driver:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                        $"Race order is:\nJohn Doe.\n Jane Doe.");
                    break;
            }
        }

        #endregion

        #region RaceDriverCheckInAnnouncedPreviewSound

        /// <summary>
        /// Lazy getter: the CommandStub is created on the first read, and the handler is subscribed
        /// inside the null check. Later reads by bindings therefore return the same instance with a
        /// single subscription, so handlers never pile up and a click never speaks twice.
        /// </summary>
        public ICommand RaceDriverCheckInAnnouncedPreviewSound
        {
            get
            {
                if (_raceDriverCheckInAnnouncedPreviewSound == null)
                {
                    _raceDriverCheckInAnnouncedPreviewSound = new CommandStub();
                    _raceDriverCheckInAnnouncedPreviewSound.OnExecuting += raceDriverCheckInAnnouncedPreviewSound_OnExecuting;
                }

                return _raceDriverCheckInAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// The Driver check-in type speaks a sample name. Any other check-in type speaks the
        /// vehicle label followed by the number 1.
        /// </summary>
        private void raceDriverCheckInAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            if (RaceDriverCheckInType == RaceDriverCheckInType.Driver)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                $"John Doe");
            }
            else
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                $"{DisplayHelper.VehicleTypeDisplay(false, false)} 1");
            }
        }

        #endregion

        #region RaceStartInitialCountdownTimeAnnouncedPreviewSound

        /// <summary>
        /// Built on first read, following the same pattern as the check-in preview command.
        /// </summary>
        public ICommand RaceStartInitialCountdownTimeAnnouncedPreviewSound
        {
            get
            {
                if (_raceStartInitialCountdownTimeAnnouncedPreviewSound == null)
                {
                    _raceStartInitialCountdownTimeAnnouncedPreviewSound = new CommandStub();
                    _raceStartInitialCountdownTimeAnnouncedPreviewSound.OnExecuting += raceStartInitialCountdownTimeAnnouncedPreviewSound_OnExecuting;
                }

                return _raceStartInitialCountdownTimeAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// Speaks the same fixed one-minute sentence as the minutes-countdown preview. Neither
        /// handler reads a configured countdown length, so changing that setting does not change
        /// what is heard.
        /// </summary>
        private void raceStartInitialCountdownTimeAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"One minute to the start of the race");
        }

        #endregion

        #region RaceStartCountdownMinutesAnnouncedPreviewSound

        public ICommand RaceStartCountdownMinutesAnnouncedPreviewSound
        {
            get
            {
                if (_raceStartCountdownMinutesAnnouncedPreviewSound == null)
                {
                    _raceStartCountdownMinutesAnnouncedPreviewSound = new CommandStub();
                    _raceStartCountdownMinutesAnnouncedPreviewSound.OnExecuting += raceStartCountdownMinutesAnnouncedPreviewSound_OnExecuting;
                }

                return _raceStartCountdownMinutesAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// Fixed sentence; it does not depend on any countdown setting.
        /// </summary>
        private void raceStartCountdownMinutesAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"One minute to the start of the race");
        }

        #endregion

        #region RaceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound

        public ICommand RaceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound
        {
            get
            {
                if (_raceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound == null)
                {
                    _raceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound = new CommandStub();
                    _raceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound.OnExecuting += raceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound_OnExecuting;
                }

                return _raceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound;
            }
        }

        /// <summary>
        /// Fixed fifteen-second sample for the pre-start countdown interval option.
        /// </summary>
        private void raceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Fifteen seconds to the start of the race");
        }

        #endregion

        #region RaceStartCountdownAnnounceLessThanFiveSecondsPreviewSound

        public ICommand RaceStartCountdownAnnounceLessThanFiveSecondsPreviewSound
        {
            get
            {
                if (_raceStartCountdownAnnounceLessThanFiveSecondsPreviewSound == null)
                {
                    _raceStartCountdownAnnounceLessThanFiveSecondsPreviewSound = new CommandStub();
                    _raceStartCountdownAnnounceLessThanFiveSecondsPreviewSound.OnExecuting +=
                        raceStartCountdownAnnounceLessThanFiveSecondsPreviewSound_OnExecuting;
                }

                return _raceStartCountdownAnnounceLessThanFiveSecondsPreviewSound;
            }
        }

        /// <summary>
        /// Fixed short phrase for the final seconds before the start.
        /// </summary>
        private void raceStartCountdownAnnounceLessThanFiveSecondsPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Less than 5");
        }

        #endregion

        #region RaceUnknownTransponderAnnouncedEachLapPreviewSound

        public ICommand RaceUnknownTransponderAnnouncedEachLapPreviewSound
        {
            get
            {
                if (_raceUnknownTransponderAnnouncedEachLapPreviewSound == null)
                {
                    _raceUnknownTransponderAnnouncedEachLapPreviewSound = new CommandStub();
                    _raceUnknownTransponderAnnouncedEachLapPreviewSound.OnExecuting +=
                        raceUnknownTransponderAnnouncedEachLapPreviewSound_OnExecuting;
                }

                return _raceUnknownTransponderAnnouncedEachLapPreviewSound;
            }
        }

        /// <summary>
        /// The sample transponder number goes through TransponderHelper.BreakNumberIntoDigits
        /// before it is queued. The preview therefore speaks the number in whatever form that
        /// helper produces, not as the raw string.
        /// </summary>
        private void raceUnknownTransponderAnnouncedEachLapPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                $"Transponder {TransponderHelper.BreakNumberIntoDigits("1234567")}");
        }

        #endregion

        #region RaceDriverAnnouncedEachLapPreviewSound

        public ICommand RaceDriverAnnouncedEachLapPreviewSound
        {
            get
            {
                if (_raceDriverAnnouncedEachLapPreviewSound == null)
                {
                    _raceDriverAnnouncedEachLapPreviewSound = new CommandStub();
                    _raceDriverAnnouncedEachLapPreviewSound.OnExecuting += raceDriverAnnouncedEachLapPreviewSound_OnExecuting;
                }

                return _raceDriverAnnouncedEachLapPreviewSound;
            }
        }

        /// <summary>
        /// Compares the stored type ID, a long, with the Name enum member cast to long. Name speaks
        /// a sample driver name, and every other ID speaks the number 1.
        /// </summary>
        private void raceDriverAnnouncedEachLapPreviewSound_OnExecuting(object parameter)
        {
            if (RaceDriverAnnouncedEachLapTypeID == (long)RaceDriverAnnouncedEachLapType.Name)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"John Doe");
            }
            else
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"1");
            }
        }

        #endregion

        #region RaceDriverAnnouncedEachLapWhenLapInvalidPreviewSound

        public ICommand RaceDriverAnnouncedEachLapWhenLapInvalidPreviewSound
        {
            get
            {
                if (_raceDriverAnnouncedEachLapWhenLapInvalidPreviewSound == null)
                {
                    _raceDriverAnnouncedEachLapWhenLapInvalidPreviewSound = new CommandStub();
                    _raceDriverAnnouncedEachLapWhenLapInvalidPreviewSound.OnExecuting +=
                        raceDriverAnnouncedEachLapWhenLapInvalidPreviewSound_OnExecuting;
                }

                return _raceDriverAnnouncedEachLapWhenLapInvalidPreviewSound;
            }
        }

        /// <summary>
        /// Uses the same type check and the same samples as the per-lap driver preview. The
        /// invalid-lap option has no wording of its own here.
        /// </summary>
        private void raceDriverAnnouncedEachLapWhenLapInvalidPreviewSound_OnExecuting(object parameter)
        {
            if (RaceDriverAnnouncedEachLapTypeID == (long)RaceDriverAnnouncedEachLapType.Name)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"John Doe");
            }
            else
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"1");
            }
        }

        #endregion

        #region RaceLapTimeAnnouncedEachLapPreviewSound

        public ICommand RaceLapTimeAnnouncedEachLapPreviewSound
        {
            get
            {
                if (_raceLapTimeAnnouncedEachLapPreviewSound == null)
                {
                    _raceLapTimeAnnouncedEachLapPreviewSound = new CommandStub();
                    _raceLapTimeAnnouncedEachLapPreviewSound.OnExecuting += raceLapTimeAnnouncedEachLapPreviewSound_OnExecuting;
                }

                return _raceLapTimeAnnouncedEachLapPreviewSound;
            }
        }

        /// <summary>
        /// FullTime speaks a whole sample lap time. Any other type speaks only the fractional part
        /// of that same sample, so the two options can be compared by ear.
        /// </summary>
        private void raceLapTimeAnnouncedEachLapPreviewSound_OnExecuting(object parameter)
        {
            if (RaceLapTimeAnnouncedEachLapTypeID == (long)RaceLapTimeAnnouncedEachLapType.FullTime)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("24 point 4");
            }
            else
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("point 4");
            }
        }

        #endregion

        #region RaceDriverFinalLapAnnouncedPreviewSound

        public ICommand RaceDriverFinalLapAnnouncedPreviewSound
        {
            get
            {
                if (_raceDriverFinalLapAnnouncedPreviewSound == null)
                {
                    _raceDriverFinalLapAnnouncedPreviewSound = new CommandStub();
                    _raceDriverFinalLapAnnouncedPreviewSound.OnExecuting += raceDriverFinalLapAnnouncedPreviewSound_OnExecuting;
                }

                return _raceDriverFinalLapAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// Fixed final-lap phrase for a single driver; the overall final-lap preview below speaks
        /// the same text.
        /// </summary>
        private void raceDriverFinalLapAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Final lap!");
        }

        #endregion

        #region RaceLapPositionAnnouncedEachLapPreviewSound

        public ICommand RaceLapPositionAnnouncedEachLapPreviewSound
        {
            get
            {
                if (_raceLapPositionAnnouncedEachLapPreviewSound == null)
                {
                    _raceLapPositionAnnouncedEachLapPreviewSound = new CommandStub();
                    _raceLapPositionAnnouncedEachLapPreviewSound.OnExecuting +=
                        raceLapPositionAnnouncedEachLapPreviewSound_OnExecuting;
                }

                return _raceLapPositionAnnouncedEachLapPreviewSound;
            }
        }

        /// <summary>
        /// Fixed ordinal sample for first place.
        /// </summary>
        private void raceLapPositionAnnouncedEachLapPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("1st");
        }

        #endregion

        #region RaceAnnounceSpeedTrapPreviewSound

        public ICommand RaceAnnounceSpeedTrapPreviewSound
        {
            get
            {
                if (_raceAnnounceSpeedTrapPreviewSound == null)
                {
                    _raceAnnounceSpeedTrapPreviewSound = new CommandStub();
                    _raceAnnounceSpeedTrapPreviewSound.OnExecuting += raceAnnounceSpeedTrapPreviewSound_OnExecuting;
                }

                return _raceAnnounceSpeedTrapPreviewSound;
            }
        }

        /// <summary>
        /// A sample speed of 20 is passed to TextToSpeechHelper.GenerateSpeedTrapSpeechText. The
        /// spoken wording comes from that helper, not from this class.
        /// </summary>
        private void raceAnnounceSpeedTrapPreviewSound_OnExecuting(object parameter)
        {
            var speed = 20;
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                TextToSpeechHelper.GenerateSpeedTrapSpeechText(speed));
        }

        #endregion

        #region RaceJokerLaneAnnouncementTypePreviewSound

        public ICommand RaceJokerLaneAnnouncementTypePreviewSound
        {
            get
            {
                if (_raceJokerLaneAnnouncementTypePreviewSound == null)
                {
                    _raceJokerLaneAnnouncementTypePreviewSound = new CommandStub();
                    _raceJokerLaneAnnouncementTypePreviewSound.OnExecuting += raceJokerLaneAnnouncementTypePreviewSound_OnExecuting;
                }

                return _raceJokerLaneAnnouncementTypePreviewSound;
            }
        }

        /// <summary>
        /// Reads the joker lane type from ScoringEngineGlobal, not from a property of this view
        /// model. Each of the four handled enum values speaks its own word, and any other value
        /// queues nothing.
        /// </summary>
        private void raceJokerLaneAnnouncementTypePreviewSound_OnExecuting(object parameter)
        {
            switch (ScoringEngineGlobal.RaceJokerLaneAnnouncementType)
            {
                case JokerLaneAnnouncementType.Joker:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"Joker");
                    break;
                case JokerLaneAnnouncementType.Bonus:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"Bonus");
                    break;
                case JokerLaneAnnouncementType.Ninja:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"Ninja");
                    break;
                case JokerLaneAnnouncementType.Shortcut:
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"Shortcut");
                    break;
            }
        }

        #endregion

        #region RaceTopDriversAnnouncedPreviewSound

        public ICommand RaceTopDriversAnnouncedPreviewSound
        {
            get
            {
                if (_raceTopDriversAnnouncedPreviewSound == null)
                {
                    _raceTopDriversAnnouncedPreviewSound = new CommandStub();
                    _raceTopDriversAnnouncedPreviewSound.OnExecuting += raceTopDriversAnnouncedPreviewSound_OnExecuting;
                }

                return _raceTopDriversAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// Builds the top-drivers announcement from the current interval, count and type settings,
        /// so the preview grows or shrinks with RaceTopDriversAnnouncedCount.
        /// </summary>
        private void raceTopDriversAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            // Collects the heading plus one entry per place, and the result is queued as a single
            // announcement.
            StringBuilder sb = new ();

            // The heading uses the current interval seconds and the driver label from
            // DisplayHelper.DriverDisplay(false, true, false); the same call is used by the
            // all-finished preview.
            sb.Append($"After {RaceTopDriversAnnouncedIntervalSeconds} seconds, the top {DisplayHelper.DriverDisplay(false, true, false)} are");

            // One entry per place, counting from 1 up to RaceTopDriversAnnouncedCount inclusive. A
            // count of zero or less skips the loop, so only the heading is spoken.
            for (int i = 1; i <= RaceTopDriversAnnouncedCount; i++)
            {
                // " and " is appended just before the entry whose index equals the count. With a
                // count of 3 it follows entries 1 and 2 and comes before entry 3; with a count of
                // 1 it comes before the only entry.
                if (i == RaceTopDriversAnnouncedCount)
                {
                    sb.Append(" and ");
                }
                // The Driver type appends the same sample name for every place. Other types append
                // the vehicle label from VehicleTypeDisplay(true, false), the place index and a
                // comma separator.
                if (RaceTopDriversAnnouncedTypeID == (long)RaceTopDriversAnnouncedType.Driver)
                {
                    sb.Append($"John Doe");
                }
                else
                {
                    sb.Append($"{DisplayHelper.VehicleTypeDisplay(true, false)} {i}, ");
                }
            }

            // The whole phrase is queued in one call, not one call per place.
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(sb.ToString());
        }

        #endregion

        #region RaceTopDriversAnnouncedWithPacePreviewSound

        public ICommand RaceTopDriversAnnouncedWithPacePreviewSound
        {
            get
            {
                if (_raceTopDriversAnnouncedWithPacePreviewSound == null)
                {
                    _raceTopDriversAnnouncedWithPacePreviewSound = new CommandStub();
                    _raceTopDriversAnnouncedWithPacePreviewSound.OnExecuting +=
                        raceTopDriversAnnouncedWithPacePreviewSound_OnExecuting;
                }

                return _raceTopDriversAnnouncedWithPacePreviewSound;
            }
        }

        /// <summary>
        /// Fixed sample of the pace suffix that can follow a top-driver entry.
        /// </summary>
        private void raceTopDriversAnnouncedWithPacePreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("15 lap 5 oh 3 pace");
        }

        #endregion

        #region RaceTopDriversAnnouncedWithLapCountPreviewSound

        public ICommand RaceTopDriversAnnouncedWithLapCountPreviewSound
        {
            get
            {
                if (_raceTopDriversAnnouncedWithLapCountPreviewSound == null)
                {
                    _raceTopDriversAnnouncedWithLapCountPreviewSound = new CommandStub();
                    _raceTopDriversAnnouncedWithLapCountPreviewSound.OnExecuting +=
                        raceTopDriversAnnouncedWithLapCountPreviewSound_OnExecuting;
                }

                return _raceTopDriversAnnouncedWithLapCountPreviewSound;
            }
        }

        /// <summary>
        /// Fixed sample of the lap-count suffix.
        /// </summary>
        private void raceTopDriversAnnouncedWithLapCountPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("with 3 laps");
        }

        #endregion

        #region RaceTopDriversAnnouncedWithLapsLeftPreviewSound

        public ICommand RaceTopDriversAnnouncedWithLapsLeftPreviewSound
        {
            get
            {
                if (_raceTopDriversAnnouncedWithLapsLeftPreviewSound == null)
                {
                    _raceTopDriversAnnouncedWithLapsLeftPreviewSound = new CommandStub();
                    _raceTopDriversAnnouncedWithLapsLeftPreviewSound.OnExecuting +=
                        raceTopDriversAnnouncedWithLapsLeftPreviewSound_OnExecuting;
                }

                return _raceTopDriversAnnouncedWithLapsLeftPreviewSound;
            }
        }

        /// <summary>
        /// Fixed sample of the laps-left suffix.
        /// </summary>
        private void raceTopDriversAnnouncedWithLapsLeftPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("3 laps left");
        }

        #endregion

        #region RaceLapTrafficAnnouncedTypePreviewSound

        public ICommand RaceLapTrafficAnnouncedTypePreviewSound
        {
            get
            {
                if (_raceLapTrafficAnnouncedTypePreviewSound == null)
                {
                    _raceLapTrafficAnnouncedTypePreviewSound = new CommandStub();
                    _raceLapTrafficAnnouncedTypePreviewSound.OnExecuting +=
                        raceLapTrafficAnnouncedTypePreviewSound_OnExecuting;
                }

                return _raceLapTrafficAnnouncedTypePreviewSound;
            }
        }

        private void raceLapTrafficAnnouncedTypePreviewSound_OnExecuting(object parameter)
        {
        }

        #endregion

        #region RaceOverallFinalLapAnnouncedPreviewSound

        public ICommand RaceOverallFinalLapAnnouncedPreviewSound
        {
            get
            {
                if (_raceOverallFinalLapAnnouncedPreviewSound == null)
                {
                    _raceOverallFinalLapAnnouncedPreviewSound = new CommandStub();
                    _raceOverallFinalLapAnnouncedPreviewSound.OnExecuting += raceOverallFinalLapAnnouncedPreviewSound_OnExecuting;
                }

                return _raceOverallFinalLapAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// Same text as the single-driver final-lap preview.
        /// </summary>
        private void raceOverallFinalLapAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Final lap!");
        }

        #endregion

        #region RaceDriverAnnouncedOnFinishPreviewSound

        public ICommand RaceDriverAnnouncedOnFinishPreviewSound
        {
            get
            {
                if (_raceDriverAnnouncedOnFinishPreviewSound == null)
                {
                    _raceDriverAnnouncedOnFinishPreviewSound = new CommandStub();
                    _raceDriverAnnouncedOnFinishPreviewSound.OnExecuting += raceDriverAnnouncedOnFinishPreviewSound_OnExecuting;
                }

                return _raceDriverAnnouncedOnFinishPreviewSound;
            }
        }

        /// <summary>
        /// Name type speaks a sample name plus "done". Any other type speaks the vehicle label from
        /// VehicleTypeDisplay(true, false), the number 1 and "done".
        /// </summary>
        private void raceDriverAnnouncedOnFinishPreviewSound_OnExecuting(object parameter)
        {
            if (RaceDriverAnnouncedOnFinishTypeID == (long)RaceDriverAnnouncedOnFinishType.Name)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"John Doe done");
            }
            else
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"{DisplayHelper.VehicleTypeDisplay(true, false)} 1 done");
            }
        }

        #endregion

        #region RaceFinishingTimesAnnouncedPreviewSound

        public ICommand RaceFinishingTimesAnnouncedPreviewSound
        {
            get
            {
                if (_raceFinishingTimesAnnouncedPreviewSound == null)
                {
                    _raceFinishingTimesAnnouncedPreviewSound = new CommandStub();
                    _raceFinishingTimesAnnouncedPreviewSound.OnExecuting += raceFinishingTimesAnnouncedPreviewSound_OnExecuting;
                }

                return _raceFinishingTimesAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// Fixed sample finishing time, spoken the same way regardless of any setting.
        /// </summary>
        private void raceFinishingTimesAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"5 oh 3 point 8");
        }

        #endregion

        #region RaceClockMinutesRemainingPreviewSound

        public ICommand RaceClockMinutesRemainingPreviewSound
        {
            get
            {
                if (_raceClockMinutesRemainingPreviewSound == null)
                {
                    _raceClockMinutesRemainingPreviewSound = new CommandStub();
                    _raceClockMinutesRemainingPreviewSound.OnExecuting += raceClockMinutesRemainingPreviewSound_OnExecuting;
                }

                return _raceClockMinutesRemainingPreviewSound;
            }
        }

        /// <summary>
        /// Fixed one-minute sample for the race clock's minutes-remaining option.
        /// </summary>
        private void raceClockMinutesRemainingPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"One minute left");
        }

        #endregion

        #region RaceClockAnnounceFifteenSecondIntervalsPreviewSound

        public ICommand RaceClockAnnounceFifteenSecondIntervalsPreviewSound
        {
            get
            {
                if (_raceClockAnnounceFifteenSecondIntervalsPreviewSound == null)
                {
                    _raceClockAnnounceFifteenSecondIntervalsPreviewSound = new CommandStub();
                    _raceClockAnnounceFifteenSecondIntervalsPreviewSound.OnExecuting +=
                        raceClockAnnounceFifteenSecondIntervalsPreviewSound_OnExecuting;
                }

                return _raceClockAnnounceFifteenSecondIntervalsPreviewSound;
            }
        }

        /// <summary>
        /// Fixed fifteen-second sample for the race clock's interval option.
        /// </summary>
        private void raceClockAnnounceFifteenSecondIntervalsPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Fifteen seconds left");
        }

        #endregion

        #region RaceDriversFinishedAnnouncedPreviewSound

        public ICommand RaceDriversFinishedAnnouncedPreviewSound
        {
            get
            {
                if (_raceDriversFinishedAnnouncedPreviewSound == null)
                {
                    _raceDriversFinishedAnnouncedPreviewSound = new CommandStub();
                    _raceDriversFinishedAnnouncedPreviewSound.OnExecuting += raceDriversFinishedAnnouncedPreviewSound_OnExecuting;
                }

                return _raceDriversFinishedAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// The sentence is built from the driver label returned by DisplayHelper.DriverDisplay, so
        /// a different label setting changes the wording.
        /// </summary>
        private void raceDriversFinishedAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"All {DisplayHelper.DriverDisplay(false, true, false)} are finished.");
        }

        #endregion

        #region RaceCompleteAnnouncedPreviewSound

        public ICommand RaceCompleteAnnouncedPreviewSound
        {
            get
            {
                if (_raceCompleteAnnouncedPreviewSound == null)
                {
                    _raceCompleteAnnouncedPreviewSound = new CommandStub();
                    _raceCompleteAnnouncedPreviewSound.OnExecuting += raceCompleteAnnouncedPreviewSound_OnExecuting;
                }

                return _raceCompleteAnnouncedPreviewSound;
            }
        }

        /// <summary>
        /// Fixed race-complete sentence.
        /// </summary>
        private void raceCompleteAnnouncedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"The race is completed");
        }

        #endregion

        #region CustomAnnouncement1PreviewSound

        public ICommand CustomAnnouncement1PreviewSound
        {
            get
            {
                if (_customAnnouncement1PreviewSound == null)
                {
                    _customAnnouncement1PreviewSound = new CommandStub();
                    _customAnnouncement1PreviewSound.OnExecuting += customAnnouncement1PreviewSound_OnExecuting;
                }

                return _customAnnouncement1PreviewSound;
            }
        }

        /// <summary>
        /// Speaks the text currently held in CustomAnnouncement1, so edits are heard before they
        /// are saved. Whatever the property holds, including empty text, is passed on unchanged.
        /// </summary>
        private void customAnnouncement1PreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(CustomAnnouncement1);
        }

        #endregion

        #region CustomAnnouncement2PreviewSound

        public ICommand CustomAnnouncement2PreviewSound
        {
            get
            {
                if (_customAnnouncement2PreviewSound == null)
                {
                    _customAnnouncement2PreviewSound = new CommandStub();
                    _customAnnouncement2PreviewSound.OnExecuting += customAnnouncement2PreviewSound_OnExecuting;
                }

                return _customAnnouncement2PreviewSound;
            }
        }

        /// <summary>
        /// Same as the first custom preview, but reads CustomAnnouncement2.
        /// </summary>
        private void customAnnouncement2PreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(CustomAnnouncement2);
        }

        #endregion

        #region CustomAnnouncement3PreviewSound

        public ICommand CustomAnnouncement3PreviewSound
        {
            get
            {
                if (_customAnnouncement3PreviewSound == null)
                {
                    _customAnnouncement3PreviewSound = new CommandStub();
                    _customAnnouncement3PreviewSound.OnExecuting += customAnnouncement3PreviewSound_OnExecuting;
                }

                return _customAnnouncement3PreviewSound;
            }
        }

        /// <summary>
        /// Same as the first custom preview, but reads CustomAnnouncement3.
        /// </summary>
        private void customAnnouncement3PreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(CustomAnnouncement3);
        }

        #endregion
        #endregion
        #endregion

        #region TransponderRentals

        #region ViewTransponderRentalsUsedCommand

        /// <summary>
        /// Built lazily like the preview commands; it opens the used-rentals report for the chosen
        /// range.
        /// </summary>
        public ICommand ViewTransponderRentalsUsedCommand
        {
            get
            {
                if (_viewTransponderRentalsUsedCommand == null)
                {
                    _viewTransponderRentalsUsedCommand = new CommandStub();
                    _viewTransponderRentalsUsedCommand.OnExecuting += viewTransponderRentalsUsedCommand_OnExecuting;
                }

                return _viewTransponderRentalsUsedCommand;
            }
        }

        /// <summary>
        /// Both ends are widened to whole days. The start is the from value's midnight through
        /// .Date. For the end, the to value's midnight gets one day added and one second
        /// subtracted, so a to value at any time of a day becomes 23:59:59 of that same day.
        /// </summary>
        private void viewTransponderRentalsUsedCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.ReportViewModel.DisplayTransponderRentalsUsedReport(_transponderRentalsUsedReportFromPCDateTime.Date, _transponderRentalsUsedReportToPCDateTime.Date.AddDays(1).AddSeconds(-1));
        }

        #endregion

        #region TransponderRentalImportFileOpenDialogCommand

        /// <summary>
        /// Built lazily; it lets the user pick the file that the import command reads.
        /// </summary>
        public ICommand TransponderRentalImportFileOpenDialogCommand
        {
            get
            {
                if (_transponderRentalImportFileOpenDialogCommand == null)
                {
                    _transponderRentalImportFileOpenDialogCommand = new CommandStub();
                    _transponderRentalImportFileOpenDialogCommand.OnExecuting += transponderRentalImportFileOpenDialogCommand_OnExecuting;
                }

                return _transponderRentalImportFileOpenDialogCommand;
            }
        }

        private void transponderRentalImportFileOpenDialogCommand_OnExecuting(object parameter)
        {
            // The current directory is saved first and restored after the dialog, whether or not
            // the user confirmed, because the Win32 file dialog can change the process's current
            // directory. The templates-folder command builds its path from
            // Environment.CurrentDirectory, so a leftover change would point it somewhere else.
            string previousCurrentDirectory = Environment.CurrentDirectory;

            OpenFileDialog openFileDialog = new();
            // The dialog starts on the user's desktop with no preset name, and one filter entry
            // covers both .csv and .txt files.
            openFileDialog.FileName = string.Empty;
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            openFileDialog.Filter = "Import files|*.csv; *.txt";

            // ShowDialog returns a nullable bool, and only true stores the chosen path. Cancelling
            // or closing leaves TransponderRentalImportFilePath as it was.
            if (openFileDialog.ShowDialog() == true)
            {
                TransponderRentalImportFilePath = openFileDialog.FileName;
            }

            Environment.CurrentDirectory = previousCurrentDirectory;
        }

        #endregion

        #region TransponderRentalImportFileCommand

        /// <summary>
        /// Built lazily; it imports rows from the file chosen through the dialog command.
        /// </summary>
        public ICommand TransponderRentalImportFileCommand
        {
            get
            {
                if (_transponderRentalImportFileCommand == null)
                {
                    _transponderRentalImportFileCommand = new CommandStub();
                    _transponderRentalImportFileCommand.OnExecuting += transponderRentalImportFileCommand_OnExecuting;
                }

                return _transponderRentalImportFileCommand;
            }
        }

        /// <summary>
        /// Import flow: signal waiting, parse the chosen file, write any parsed rentals in one
        /// database context, reload the rental list, sync, then signal available again.
        /// </summary>
        private void transponderRentalImportFileCommand_OnExecuting(object parameter)
        {
            // OnWaitingRequest here and OnAvailableRequest at the end surround all the parsing and
            // database work.
            ScoringEngineGlobal.OnWaitingRequest();

            // ImportHelper parses the file at TransponderRentalImportFilePath into
            // TransponderRental objects, which carry the field values for new records.
            List<TransponderRental> transponderRentalImports = ImportHelper.AnalyzeTransponderRentalImport(TransponderRentalImportFilePath);

            // An empty result skips the database work and the reload, but the sync below still
            // runs.
            if (transponderRentalImports.Count > 0)
            {
                // A single context, disposed by the using block, serves the whole batch.
                using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    foreach (TransponderRental transponderRental in transponderRentalImports)
                    {
                        // Each parsed row's type, color, number, transponder number and in-use
                        // flag are passed to DataManager together with the shared context.
                        ScoringEngineGlobal.DataManager.CreateTransponderRental(transponderRental.Type,
                                   transponderRental.Color,
                                   transponderRental.Number,
                                   transponderRental.TransponderNumber,
                                   transponderRental.InUse,
                                   scoringEngineDbContext);
                    }
                    // SaveChanges is called once after the loop instead of once per row, so every
                    // row added through this context is saved together.
                    scoringEngineDbContext.SaveChanges();
                }

                // The list is reloaded only after the save, so it shows the imported rows.
                LoadTransponderRentals();
            }

            // The sync runs even when the file produced no rows.
            SyncTransponderRentals();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        #endregion

        #region TransponderRentalOpenTemplatesFolderCommand

        public ICommand TransponderRentalOpenTemplatesFolderCommand
        {
            get
            {
                if (_transponderRentalOpenTemplatesFolderCommand == null)
                {
                    _transponderRentalOpenTemplatesFolderCommand = new CommandStub();
                    _transponderRentalOpenTemplatesFolderCommand.OnExecuting += transponderRentalOpenTemplatesFolderCommand_OnExecuting;
                }

                return _transponderRentalOpenTemplatesFolderCommand;
            }
        }

        /// <summary>
        /// Opens Explorer on the Imports folder under Environment.CurrentDirectory as it stands at
        /// the time of the click. This is why the file dialog handler restores the current
        /// directory.
        /// </summary>
        private void transponderRentalOpenTemplatesFolderCommand_OnExecuting(object parameter)
        {
            Process.Start("explorer.exe", Path.Combine(Environment.CurrentDirectory, "Imports"));
        }

        #endregion

        #region TransponderRentalImportCommand

        public ICommand TransponderRentalImportCommand
        {
            get
            {
                if (_transponderRentalImportCommand == null)
                {
                    _transponderRentalImportCommand = new CommandStub();
                    _transponderRentalImportCommand.OnExecuting += transponderRentalImportCommand_OnExecuting;
                }

                return _transponderRentalImportCommand;
            }
        }

        /// <summary>
        /// Each execution flips IsImportingTransponderRentals, so two clicks in a row leave the
        /// flag as it was.
        /// </summary>
        private void transponderRentalImportCommand_OnExecuting(object parameter)
        {
            IsImportingTransponderRentals = !IsImportingTransponderRentals;
        }

        #endregion

        #endregion
    }
}
