/*
 * Shared harness for the text-protocol decoder tests. TextDecoderRun sets one decoder up as
 * primary lap counter on Ethernet at 127.0.0.1. It attaches queues to the decoder's DecoderStatus
 * changes and to the manager's PassingReceived and ErrorOccurred events, then passes the decoder
 * to DecoderManager.LoadDecoders. Tests poll these queues with WaitUntil, and Dispose shuts the
 * decoder down.
 */
using Xunit;
using System.Collections.Concurrent;
using System.ComponentModel;
using TorteRex.Decoder.Manager;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Tests.Decoders
{
    /// <summary>
    /// DisableParallelization makes the test classes in this collection run by themselves, not
    /// alongside other collections.
    /// </summary>
    [CollectionDefinition("TextDecoderDevices", DisableParallelization = true)]
    public class TextDecoderDevicesCollection
    {
    }

    /// <summary>
    /// One decoder set up as the program loads a track decoder (Ethernet, the stand-in's address)
    /// and started by DecoderManager.LoadDecoders; it records the passings, errors and status
    /// changes the manager and decoder report.
    /// </summary>
    internal sealed class TextDecoderRun : IDisposable
    {
        /// <summary>
        /// Shared limit for every wait in the text-decoder tests.
        /// </summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        public DecoderManager Manager { get; } = new DecoderManager();
        public IDecoder Decoder { get; }
        public ConcurrentQueue<PassingRecordViewModel> Passings { get; } = new ConcurrentQueue<PassingRecordViewModel>();
        public ConcurrentQueue<string> Errors { get; } = new ConcurrentQueue<string>();
        public ConcurrentQueue<DecoderStatus> Statuses { get; } = new ConcurrentQueue<DecoderStatus>();

        public TextDecoderRun(IDecoder decoder)
        {
            this.Decoder = decoder;
            // These settings are applied before the handlers are attached and before LoadDecoders,
            // so the decoder starts with them.
            decoder.OrderNumber = 1;
            decoder.IsPrimary = true;
            decoder.IsLapCounter = true;
            decoder.ConnectionType = DecoderConnectionType.Ethernet;
            decoder.IPAddress = "127.0.0.1";
            ((INotifyPropertyChanged)decoder).PropertyChanged += (sender, e) =>
            {
                // The event carries only the property name, so the current status is read back
                // from the decoder when the handler runs.
                if (e.PropertyName == nameof(IDecoder.DecoderStatus))
                {
                    this.Statuses.Enqueue(decoder.DecoderStatus);
                }
            };

            // Handlers are attached before LoadDecoders, so passings and errors raised as soon as
            // the decoder starts are not lost.
            this.Manager.PassingReceived += (sender, e) => this.Passings.Enqueue(((PassingRecordViewModelArguments)e).PassingRecordViewModel);
            this.Manager.ErrorOccurred += (sender, e) => this.Errors.Enqueue(((ErrorOccurredArguments)e).Title);
            this.Manager.LoadDecoders(new List<IDecoder>() { decoder });
        }

        /// <summary>
        /// Checks the condition at least once, then every 20 ms until it holds or the deadline
        /// passes. On timeout it returns false rather than throwing, so callers must assert on the
        /// result.
        /// </summary>
        public static bool WaitUntil(Func<bool> condition, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (condition() == false)
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }

                Thread.Sleep(20);
            }

            return true;
        }

        /// <summary>
        /// The wait's result is ignored. On timeout it returns whatever has arrived, so the
        /// caller's count or value assertion fails instead. Sorting by DecoderMicroseconds makes
        /// the result independent of arrival order.
        /// </summary>
        public List<PassingRecordViewModel> WaitForPassings(int count)
        {
            WaitUntil(() => this.Passings.Count >= count, Timeout);
            return this.Passings.OrderBy(x => x.DecoderMicroseconds).ToList();
        }

        public void Dispose()
        {
            // Only the decoder is shut down; the manager is left as it is.
            this.Decoder.Shutdown();
        }
    }
}
