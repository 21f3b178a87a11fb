/*
 * Checks that a MockDecoder handed to DecoderManager.LoadDecoders delivers both its timer-driven
 * passings and a manually sent passing through the manager's PassingReceived event. The handler
 * puts each event's PassingRecordViewModel into a concurrent queue, so it can be called from a
 * thread other than the test's. The test polls that queue until transponders 1001, 1002 and 7777
 * have all appeared, then checks their times, fields and passing numbers. It shuts the decoder
 * down in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TorteRex.Decoder.Manager;
using TorteRex.Decoder.Mock;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Xunit;

namespace TorteRex.Tests.Core
{
    public class MockDecoderManagerTests
    {
        [Fact]
        public void MockDecoderLoadedIntoManager_DeliversAutomatedAndManualPassings()
        {
            var received = new ConcurrentQueue<PassingRecordViewModel>();
            var decoderManager = new DecoderManager();
            // The cast assumes the event argument is PassingRecordViewModelArguments; any other
            // type would throw InvalidCastException inside the handler.
            decoderManager.PassingReceived += (sender, e) => received.Enqueue(((PassingRecordViewModelArguments)e).PassingRecordViewModel);

            var mockDecoder = new MockDecoder(null);
            mockDecoder.AutomatedTransponderType1 = TransponderType.AMB_MYLAPS_RFID;
            mockDecoder.AutomatedTransponderNumber1 = 1001;
            // Both automated transponders get interval 0 and are enabled. Their passings must then
            // be stamped between startMicrosecondsUTC and the time read after the wait.
            mockDecoder.AutomatedTransponderNumber1IntervalSeconds = 0;
            mockDecoder.IsAutomatedTransponderNumber1Enabled = true;
            mockDecoder.AutomatedTransponderType2 = TransponderType.AMB_MYLAPS_RFID;
            mockDecoder.AutomatedTransponderNumber2 = 1002;
            mockDecoder.AutomatedTransponderNumber2IntervalSeconds = 0;
            mockDecoder.IsAutomatedTransponderNumber2Enabled = true;

            // Read before LoadDecoders, so it is a lower bound for every automated passing time
            // checked below.
            long startMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
            // As ScoringEngineGlobal.LaunchDecoderManager does: the manager attaches and starts the decoders.
            decoderManager.LoadDecoders(new List<IDecoder> { mockDecoder });
            try
            {
                // A manual entry, stamped with a given time, as the decoder screen's send button does.
                long manualMicrosecondsUTC = startMicrosecondsUTC - 5000000;
                // The stamp is 5,000,000 µs (5 s) before the start reading, outside the automated
                // passings' range. The equality check below therefore shows that the decoder keeps
                // the given time rather than stamping its own.
                mockDecoder.SendTransponderNumber(manualMicrosecondsUTC, TransponderType.AMB_MYLAPS_RFID, 7777, 0);

                // SpinUntil returns false after 10 s instead of throwing, and its result is
                // ignored. A missing passing therefore surfaces as First throwing
                // InvalidOperationException below.
                SpinWait.SpinUntil(() => new[] { 1001L, 1002L, 7777L }.All(n => received.Any(x => x.TransponderNumber == n)), TimeSpan.FromSeconds(10));
                // Read after the wait, so it is an upper bound for the automated passings' times.
                long endMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

                var manual = received.First(x => x.TransponderNumber == 7777);
                Assert.Equal(manualMicrosecondsUTC, manual.MicrosecondsUTC);
                Assert.Equal(PassingRecordType.Passing, manual.Type);
                Assert.Equal("Mock Decoder", manual.DecoderType);

                foreach (long transponderNumber in new[] { 1001L, 1002L })
                {
                    var automated = received.First(x => x.TransponderNumber == transponderNumber);
                    Assert.Equal(TransponderType.AMB_MYLAPS_RFID, automated.TransponderType);
                    Assert.InRange(automated.MicrosecondsUTC, startMicrosecondsUTC, endMicrosecondsUTC);
                }

                // Passing numbers count up across the decoder's transponder sends.
                var passingNumbers = received.Select(x => x.PassingNumber.Value).OrderBy(x => x).ToList();
                // Comparing the count with the distinct count fails if any two received passings
                // share a passing number. PassingNumber.Value throws if any passing has none.
                Assert.Equal(passingNumbers.Count, passingNumbers.Distinct().Count());
                // The manual passing must also be among the records the manager returns for
                // saving, not only in the event stream.
                Assert.Contains(decoderManager.GetPassingRecordViewModelsToSave(), x => x.TransponderNumber == 7777);
            }
            finally
            {
                // Runs even when an assertion fails, so the decoder does not keep sending after
                // the test.
                mockDecoder.Shutdown();
            }
        }
    }
}
