/*
 * Drives ScoringEngine view models against a test database, either by setting
 * ScoringEngineGlobal's private static fields through reflection or by building objects without
 * their constructors and setting their private fields. One test opens the decoder screen on a
 * track with no decoders and checks the decoder it adds; the others check loading stored decoders,
 * replay aging of a GPS vehicle, the title-bar worker icons and a passing-history search. The
 * class is in the ScoringEngineGlobal collection, so xUnit does not run it in parallel with other
 * classes in that collection that change the same globals.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.Tests.ScoringEngineRules;
using Xunit;
using DecoderType = TorteRex.Decoder.Objects.Enums.DecoderType;
using TrackDecoderType = TorteRex.ScoringEngine.Model.Enums.DecoderType;
using DecoderConnectionType = TorteRex.ScoringEngine.Model.Enums.DecoderConnectionType;

namespace TorteRex.Tests.ScoringEngine
{
    /// <summary>
    /// The decoder screen on a track with no decoder adds the start/finish line itself
    /// (DecoderConfigurationViewModel's add path), of the plan's default decoder type.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class DecoderConfigurationTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// Sets a private static field by name; if no such field exists, the null-forgiving call
        /// throws NullReferenceException here instead of doing nothing.
        /// </summary>
        private static void SetGlobal(string fieldName, object value)
        {
            typeof(ScoringEngineGlobal).GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, value);
        }

        [Theory]
        [InlineData(PlanType.RCStandard, DecoderType.MYLAPSX2)]
        [InlineData(PlanType.FPVBasic, DecoderType.ChorusRFLaptimer)]
        public void DecoderScreenAddsTheStartFinishLineOfThePlansDefaultType(PlanType planType, DecoderType expectedDecoderType)
        {
            Track track = this.DataManager.CreateTrack(true, "Home Raceway", "America/Chicago", null, new DateTime(2026, 1, 1), 400m);
            Decoder.Manager.DecoderManager decoderManager = new Decoder.Manager.DecoderManager();
            // The plan type decides the expected default decoder type, as paired in the InlineData
            // rows.
            SetGlobal("_planType", planType);
            SetGlobal("_selectedTrack", track);
            SetGlobal("_decoderManager", decoderManager);
            try
            {
                // Only the constructor's side effects matter: it adds the decoder to the manager
                // and the track decoder row to the database.
                new DecoderConfigurationViewModel();

                IDecoder decoder = Assert.Single(decoderManager.Decoders);
                Assert.Equal(expectedDecoderType, decoder.Type);
                // The added type must also pass the allowed-type check for the plan just set.
                Assert.True(PlanTypeHelper.IsDecoderTypeAllowed(decoder.Type));
                TrackDecoder trackDecoder = Assert.Single(this.DataManager.GetTrackDecodersByTrackLID(track.LID));
                Assert.Equal(("Start/Finish Line", 1L, true), (trackDecoder.Name, trackDecoder.OrderNumber, trackDecoder.IsPrimary));
            }
            finally
            {
                // Shuts the manager down and restores the globals to their defaults, so the next
                // test in the collection starts with no plan, track or decoder manager.
                decoderManager.Shutdown();
                SetGlobal("_decoderManager", null);
                SetGlobal("_selectedTrack", null);
                SetGlobal("_planType", PlanType.NotDefined);
            }
        }

        [Fact]
        public void TrackDecodersLoadPastAStoredTypeThatHasNoDecoderObject()
        {
            Track track = this.DataManager.CreateTrack(true, "Home Raceway", "America/Chicago", null, new DateTime(2026, 1, 1), 400m);
            foreach ((long orderNumber, TrackDecoderType type) in new[] { (1L, TrackDecoderType.TorteRexClassicBluetooth), (2L, TrackDecoderType.MYLAPSX2) })
            {
                this.DataManager.CreateTrackDecoder(track.LID, orderNumber, "Line " + orderNumber, null, type, orderNumber == 1, false, true, false, false, false, false, false, true, true, 1, 1, 1, 1, null, null, false, null, null, null, null, null, null,
                    DecoderConnectionType.Ethernet, null, null, null, null, null, null, string.Empty, string.Empty, string.Empty, null, null, null, null, null);
            }

            // Of the two stored rows only the MYLAPSX2 one comes back as a decoder object, and the
            // load goes on past the other one instead of failing.
            Assert.Equal(DecoderType.MYLAPSX2, Assert.Single(DecoderHelper.GetIDecodersByTrackLID(track.LID)).Type);
            Assert.Equal(DecoderConnectionType.Ethernet, DecoderHelper.GetDefaultDecoderConnectionType(DecoderType.TorteRexClassicBluetooth));
        }

        [Fact]
        public void ReplayedGPSVehicleAgesByTheReplayClock()
        {
            // Unix milliseconds times 1000 give the record's time in microseconds UTC.
            long recordMicrosecondsUTC = new DateTimeOffset(2025, 6, 1, 14, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds() * 1000;
            // Both are made without their constructors, which draw on the WPF map.
            GPSViewModel gpsViewModel = (GPSViewModel)RuntimeHelpers.GetUninitializedObject(typeof(GPSViewModel));
            // The replay clock is set 1,000,000 microseconds, one second, after the record while
            // the wall clock is far later, so the result shows which clock Tick ages the vehicle
            // by.
            typeof(GPSViewModel).GetField("_replayMicrosecondsUTC", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(gpsViewModel, recordMicrosecondsUTC + 1000000);
            ReplayGPSVehicleViewModel vehicle = (ReplayGPSVehicleViewModel)RuntimeHelpers.GetUninitializedObject(typeof(ReplayGPSVehicleViewModel));
            typeof(ReplayGPSVehicleViewModel).GetField("_gpsViewModel", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(vehicle, gpsViewModel);
            typeof(ReplayGPSVehicleViewModel).GetField("_gpsRecordViewModels", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(vehicle,
                new System.Collections.ObjectModel.ObservableCollection<GPSRecordViewModel> { new GPSRecordViewModel { TransponderNumber = 7, MicrosecondsUTC = recordMicrosecondsUTC } });

            vehicle.Tick();

            Assert.False(vehicle.IsRfIdle);
        }

        [Fact]
        public void TitleBarWorkerIconsAreOffWhileNoWorkerRuns()
        {
            MainWindowViewModel viewModel = (MainWindowViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainWindowViewModel));
            // On an uninitialized object every field is at its default, so neither handler finds a
            // worker set; both private handlers take no arguments.
            foreach (string methodName in new[] { "CloudBroadcastCalneVoWorkerStatusChanged", "AlvedorBroadcastStatusChanged" })
            {
                typeof(MainWindowViewModel).GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(viewModel, null);
            }

            Assert.Equal((TitleBarIconStatus.Off, TitleBarIconStatus.Off), (viewModel.FenteToTitleBarIconStatus, viewModel.AlvedorTitleBarIconStatus));
        }

        [Fact]
        public void PassingHistorySearchesByATypedVideoFrequencyThatMatchesNoListItem()
        {
            // Two passings: 1234 is the typed frequency and 5800 the other, with passing numbers 1
            // and 2.
            foreach ((long videoFrequency, long passingNumber) in new[] { (1234L, 1L), (5800L, 2L) })
            {
                this.DataManager.CreatePassingRecord(TorteRex.TimingEngine.Enums.PassingRecordType.Passing, 1, false, false, false, false, false, true, true, 0, 0, 0, 0, null, null, false, null, null, null, null, null, null, null, null, 0, DateTime.UtcNow, null, false, null, null, null, videoFrequency, null, passingNumber, null, null, null, null, string.Empty);
            }
            DecoderPassingHistoryViewModel viewModel = new DecoderPassingHistoryViewModel();
            // The frequency list is read from the database; 1234 matches none of its items, so it
            // can only be a typed value.
            viewModel.FPVFrequencies = new System.Collections.ObjectModel.ObservableCollection<FPVFrequency>(this.DataManager.GetFPVFrequenciesOrderByFrequency());
            viewModel.VideoFrequency = 1234;
            viewModel.IsFilteringByVideoFrequency = true;
            viewModel.DecoderPassingRecordRangeSelectionType = DecoderPassingRecordRangeSelectionType.PassingNumber;
            // An end passing number of 2 takes in both records, so only the video-frequency filter
            // can drop the 5800 passing.
            viewModel.EndPassingNumber = 2;

            viewModel.SearchCommand.Execute(null);

            // The search must not pick a list item for a typed frequency that matches none.
            Assert.Null(viewModel.SelectedFPVFrequency);
            Assert.Equal(1234L, Assert.Single(viewModel.PassingRecords).VideoFrequency);
        }
    }
}
