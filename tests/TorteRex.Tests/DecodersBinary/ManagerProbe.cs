/*
 * Wraps one decoder in a DecoderManager for a test and records what the manager raises. The
 * constructor attaches every handler before calling LoadDecoders, so events raised while the
 * decoder starts are still caught. Handlers only enqueue into concurrent queues or bump counters
 * with Interlocked, because they may run on another thread. The test thread reads copies through
 * the list properties or polls with WaitFor. Dispose shuts the decoder down but leaves the manager
 * alone.
 */
using Xunit;
using System.Collections.Concurrent;
using TorteRex.Decoder.Manager;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Tests.DecodersBinary
{
    /// <summary>
    /// Starts one decoder the way ScoringEngineGlobal does (DecoderManager.LoadDecoders) and
    /// collects what reaches the manager's events.
    /// </summary>
    internal sealed class ManagerProbe : IDisposable
    {
        /// <summary>
        /// One deadline shared by every wait here; the Miberen tests also hand it to the device
        /// stub's WaitForStatusRequest.
        /// </summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        private readonly IDecoder _decoder;
        private readonly ConcurrentQueue<PassingRecordViewModel> _passings = new ConcurrentQueue<PassingRecordViewModel>();
        private readonly ConcurrentQueue<LightInfoReceivedArguments> _lights = new ConcurrentQueue<LightInfoReceivedArguments>();
        private readonly ConcurrentQueue<string> _errors = new ConcurrentQueue<string>();
        /// <summary>
        /// These are counters, not queues, because the drag-race event arguments are never
        /// inspected; Interlocked keeps increments from other threads from being lost.
        /// </summary>
        private int _dragRacesFinished;
        private int _dragRaceStartFailures;

        public ManagerProbe(IDecoder decoder)
        {
            this._decoder = decoder;
            this.Manager = new DecoderManager();
            // Each cast assumes the manager raises the event with that concrete argument type; any
            // other type throws InvalidCastException inside the handler.
            this.Manager.PassingReceived += (sender, e) => this._passings.Enqueue(((PassingRecordViewModelArguments)e).PassingRecordViewModel);
            this.Manager.LightInfoReceived += (sender, e) => this._lights.Enqueue((LightInfoReceivedArguments)e);
            this.Manager.ErrorOccurred += (sender, e) => this._errors.Enqueue(((ErrorOccurredArguments)e).Title);
            this.Manager.DragRaceFinished += (sender, e) => Interlocked.Increment(ref this._dragRacesFinished);
            this.Manager.DragRaceStartFailure += (sender, e) => Interlocked.Increment(ref this._dragRaceStartFailures);
            // This call comes last so the decoder starts only after all five handlers are in
            // place.
            this.Manager.LoadDecoders(new List<IDecoder> { decoder });
        }

        public DecoderManager Manager { get; private set; }

        /// <summary>
        /// Every read copies the queue into a new list, so a caller gets a stable snapshot while
        /// events keep arriving.
        /// </summary>
        public List<PassingRecordViewModel> Passings => this._passings.ToList();

        public List<LightInfoReceivedArguments> Lights => this._lights.ToList();

        public List<string> Errors => this._errors.ToList();

        public int DragRacesFinished => this._dragRacesFinished;

        public int DragRaceStartFailures => this._dragRaceStartFailures;

        /// <summary>
        /// Polls until the condition holds; fails the test when Timeout passes first.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            // The condition is tested before the deadline, so one that already holds returns at
            // once; otherwise it is rechecked every 20 ms and fails about 15 s plus one poll
            // later.
            DateTime deadline = DateTime.UtcNow + Timeout;
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    // Assert.Fail throws, which is what ends the loop on timeout.
                    Assert.Fail("Timed out waiting for " + what);
                }

                Thread.Sleep(20);
            }
        }

        public List<PassingRecordViewModel> WaitForPassings(int count)
        {
            // The wait is for at least count, so extra passings are returned too; sorting by
            // MicrosecondsUTC gives a fixed order even if events arrived out of order.
            WaitFor(() => this._passings.Count >= count, count + " passings");
            return this.Passings.OrderBy(x => x.MicrosecondsUTC).ToList();
        }

        public void Dispose()
        {
            // Only the decoder is shut down; nothing here tears the manager down.
            this._decoder.Shutdown();
        }
    }
}
