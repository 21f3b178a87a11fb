/*
 * Tests race-screen logic without running its constructor. Objects come from
 * GetUninitializedObject, and only the private fields a call reads are set by reflection.
 * ScoringEngineGlobal's static fields are set for the call and cleared in finally. One test wires
 * the screen's refresh handler to a DeviceCenterHost and reads the $H record an RMonitor
 * scoreboard receives. The others call DeleteLastLap on an entry with two valid laps, and invoke
 * the private pace-position method on a tie.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using TorteRex.Broadcasting;
using TorteRex.DeviceCenter.RMonitor.Module;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using Xunit;

namespace TorteRex.Tests.DeviceCenterModules
{
    /// <summary>
    /// The race screen (028 RaceViewModel) answers a scoreboard's refresh as RaceViewModel.Initialization
    /// subscribes it: its entries' fastest laps, kept in decimal seconds, reach RMonitor's $H.
    /// The screen is made without its constructor (which builds a WPF CollectionViewSource), and
    /// so is its entry; only the fields the refresh reads are set.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public class RaceScoreboardTests
    {
        /// <summary>
        /// Private instance members, as looked up by reflection below.
        /// </summary>
        private const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void FastestLapReachesRMonitorToTheMillisecond()
        {
            RaceEntryLiveViewModel raceEntryLiveViewModel = (RaceEntryLiveViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceEntryLiveViewModel));
            // The car number is read from the entry's private race entry; 12 becomes the quoted
            // number in the record.
            typeof(RaceEntryLiveViewModel).GetField("_raceEntry", PRIVATE)!.SetValue(raceEntryLiveViewModel, new RaceEntry { CarNumber = 12 });
            raceEntryLiveViewModel.StackingPosition = 1;
            raceEntryLiveViewModel.CompletedLaps = 10;
            raceEntryLiveViewModel.IsRacingStarted = true;
            ((RaceEntryViewModel)raceEntryLiveViewModel).FastestLap = 20.455m;

            RaceViewModel raceViewModel = (RaceViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceViewModel));
            // The refresh reads the screen's entries from this private collection, which holds
            // just the one entry.
            typeof(RaceViewModel).GetField("_raceEntryLiveViewModels", PRIVATE)!.SetValue(raceViewModel, new ObservableCollection<RaceEntryLiveViewModel> { raceEntryLiveViewModel });

            int port = DeviceCenterHost.FreePort();
            using DeviceCenterHost host = new DeviceCenterHost();
            FieldInfo deviceCenterManagerField = typeof(ScoringEngineGlobal).GetField("_deviceCenterManager", BindingFlags.NonPublic | BindingFlags.Static)!;
            // Pointed at the host's manager for the test and reset to null in finally, so later
            // tests do not see it.
            deviceCenterManagerField.SetValue(null, host.Manager);
            try
            {
                // CreateDelegate binds the private handler, by name, to the uninitialized screen
                // object.
                host.Manager.RefreshRequested += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), raceViewModel, "DeviceCenterManager_RefreshRequested");
                RMonitorModuleWorker module = new RMonitorModuleWorker(host.Manager) { PortNumber = port };
                host.Start(module);

                using ScoreboardClient scoreboard = new ScoreboardClient(port);
                // Position 1, car 12 and 10 completed laps fill the record's first three fields.
                Assert.NotNull(scoreboard.WaitForRecord(r => r == "$H,1,\"12\",10,\"00:00:20.455\""));
            }
            finally
            {
                deviceCenterManagerField.SetValue(null, null);
            }
        }

        /// <summary>
        /// The race screen's delete-last-lap (RaceEntryLiveViewModel.PassingRecords) marks the entry's last
        /// valid lap invalid, an ordinary lap as well as any other.
        /// </summary>
        [Fact]
        public void DeleteLastLapInvalidatesTheLastOrdinaryLap()
        {
            RaceSelectionRaceViewModel raceSelectionRaceViewModel = (RaceSelectionRaceViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceSelectionRaceViewModel));
            // The race starts at 1,000,000 µs; the laps below end at 21 and 41 million, 20 seconds
            // after the start and 20 seconds after that.
            typeof(RaceSelectionRaceViewModel).GetField("_race", PRIVATE)!.SetValue(raceSelectionRaceViewModel, new Race { StartMicrosecondsUTC = 1_000_000 });
            RaceViewModel raceViewModel = (RaceViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceViewModel));
            typeof(RaceViewModel).GetField("_currentRaceSelectionRaceViewModel", PRIVATE)!.SetValue(raceViewModel, raceSelectionRaceViewModel);
            // The screen is put in the Racing state for the deletion.
            typeof(RaceViewModel).GetField("_raceState", PRIVATE)!.SetValue(raceViewModel, RaceState.Racing);

            RaceEntryLiveViewModel raceEntryLiveViewModel = (RaceEntryLiveViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceEntryLiveViewModel));
            typeof(RaceEntryLiveViewModel).GetField("_raceViewModel", PRIVATE)!.SetValue(raceEntryLiveViewModel, raceViewModel);
            RaceLapViewModel firstLap = new RaceLapViewModel { IsValid = true, LapNumber = 1, MicrosecondsUTC = 21_000_000 };
            RaceLapViewModel secondLap = new RaceLapViewModel { IsValid = true, LapNumber = 2, MicrosecondsUTC = 41_000_000 };
            raceEntryLiveViewModel.RaceLapViewModels = new ObservableCollection<RaceLapViewModel> { firstLap, secondLap };

            FieldInfo broadcastWorkerField = typeof(ScoringEngineGlobal).GetField("_broadcastWorker", BindingFlags.NonPublic | BindingFlags.Static)!;
            // A broadcast worker built with null is set in the static for the call and cleared
            // afterwards.
            broadcastWorkerField.SetValue(null, new BroadcastWorker(null));
            try
            {
                raceEntryLiveViewModel.DeleteLastLap();
            }
            finally
            {
                broadcastWorkerField.SetValue(null, null);
            }

            // Only the later lap is invalidated; the first stays valid.
            Assert.True(firstLap.IsValid);
            Assert.False(secondLap.IsValid);
        }

        [Fact]
        public void PaceTieLeavesTheNextPlaceFree()
        {
            // Order numbers 1, 1, 2: the first two entries tie on pace.
            List<RaceEntryLiveViewModel> raceEntryLiveViewModels = new long[] { 1, 1, 2 }.Select(orderNumber =>
            {
                RaceEntryLiveViewModel raceEntryLiveViewModel = (RaceEntryLiveViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceEntryLiveViewModel));
                raceEntryLiveViewModel.OrderNumber = orderNumber;
                return raceEntryLiveViewModel;
            }).ToList();

            RaceViewModel raceViewModel = (RaceViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceViewModel));
            // Invoked by reflection because the method is private.
            typeof(RaceViewModel).GetMethod("AssignRaceEntryLiveViewModelPositionsByPace", PRIVATE)!.Invoke(raceViewModel, new object[] { raceEntryLiveViewModels, RaceClassSortingType.All });

            // The tied pair share place 1, and the third entry gets 3 rather than 2, so a tie uses
            // up the place after it.
            Assert.Equal(new long?[] { 1, 1, 3 }, raceEntryLiveViewModels.Select(x => x.FinalPositionOverall));
        }
    }
}
