using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Speech.Synthesis;
using System.Threading;
using TorteRex.Logging;

namespace TorteRex.ScoringEngine.ViewModel.TextToSpeech
{
    /// <summary>
    /// Speaks queued text in order on one synthesizer, on the thread that runs Start. Text spoken
    /// immediately goes round-robin through a separate pool of synthesizers.
    /// </summary>
    public class AnnouncerWorker
    {
        #region Public Properties

        /// <summary>
        /// Flag for if the service is active
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Flag for if the service is enabled
        /// </summary>
        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set 
            { 
                // Disabling drops all queued text, so nothing stale is spoken when announcing is
                // enabled again.
                if (this._isEnabled != value)
                {
                    this._isEnabled = value;

                    if (!this._isEnabled)
                        this.ClearQueue();
                }
            }
        }

        /// <summary>
        /// All installed voices to choose from
        /// </summary>
        private List<InstalledVoice>? _installedVoices;

        /// <summary>
        /// The desired voice name
        /// </summary>
        private string? _voice;
        public string? Voice
        {
            get { return this._voice; }
            set 
            { 
                if (this._voice != value)
                {
                    this._voice = value;
                }
            }
        }

        /// <summary>
        /// The desired volume setting
        /// </summary>
        private int _volume;
        public int Volume
        {
            get { return this._volume; }
            set 
            { 
                if (this._volume != value)
                {
                    this._volume = value;
                }
            }
        }

        /// <summary>
        /// The desired rate setting
        /// </summary>
        private int _rate;
        public int Rate
        {
            get { return this._rate; }
            set 
            { 
                if (this._rate != value)
                {
                    this._rate = value;
                }
            }
        }

        #endregion

        #region Private Constructors

        /// <summary>
        /// Queue that handles pausing the processing until assigned work is available
        /// </summary>
        private AutoResetEvent _autoResetEvent;

        #endregion

        #region Constructors

        /// <summary>
        /// announcersCountMax includes the queue synthesizer. A value of 3 gives one queue
        /// synthesizer and a pool of 2. A value of 1 or less gives no pool, so
        /// SayTextToSpeakImmediately stays silent.
        /// </summary>
        public AnnouncerWorker(int announcersCountMax)
        {
            this._autoResetEvent = new(false);

            this.Initialize(announcersCountMax);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Begin to process work
        /// </summary>
        public void Start()
        {
            // Blocks until Shutdown is called, so it must run on its own thread.
            this._isActive = true;

            while (this._isActive)
            {
                // One wake-up drains the whole queue, so several Set calls that arrive before the
                // wake-up lose no items.
                this._autoResetEvent.WaitOne();
                this.ProcessQueue();
            }
        }

        /// <summary>
        /// Method to return the installed voice names
        /// </summary>
        public List<string> GetInstalledVoiceNames(CultureInfo? cultureInfo = null)
        {
            // Returns an empty list when not on Windows or when the synthesizer throws.
            List<string> installedVoiceNames = [];

            if (!OperatingSystem.IsWindows())
                return installedVoiceNames;

            //Setup the speech synthesizer
            SpeechSynthesizer speechSynthesizer = new();

            try
            {
                List<InstalledVoice> installedVoices = [];

                if (cultureInfo == null)
                    installedVoices = [.. speechSynthesizer.GetInstalledVoices()];
                else
                    installedVoices = [.. speechSynthesizer.GetInstalledVoices(cultureInfo)];

                foreach (InstalledVoice installedVoice in installedVoices)
                {
                    installedVoiceNames.Add(installedVoice.VoiceInfo.Name);
                }
            }
            catch
            {
            }

            return installedVoiceNames;
        }

        /// <summary>
        /// Say text to speak in the text to speak queue
        /// </summary>
        public void SayTextToSpeakInQueue(string textToSpeak)
        {
            // A call made while disabled also flushes any text that was queued earlier.
            if (!_isEnabled)
            {
                this.ClearQueue();
                return;
            }

            //Ensure the text is not empty or null
            if (!string.IsNullOrWhiteSpace(textToSpeak))
            {
                //Add the queue item
                this._announcerQueue!.Enqueue(new AnnouncerQueueItem(textToSpeak, null));
                this._autoResetEvent.Set(); //Signal the work queue that there is something to do
            }
        }

        /// <summary>
        /// Say text to speak now
        /// </summary>
        public void SayTextToSpeakImmediately(string textToSpeak)
        {
            if (!OperatingSystem.IsWindows())
                return;

            if (!_isEnabled || this._speechSynthesizers is null || this._speechSynthesizers.Count == 0)
            {
                if (!_isEnabled)
                    this.ClearQueue();
                return;
            }

            // Round-robin over the pool. With a pool of 2 and the index starting at 0, successive
            // calls use index 1, then 0, then 1.
            if (this._lastSpeechSynthesizerUsed >= this._speechSynthesizers.Count - 1)
            {
                this._lastSpeechSynthesizerUsed = 0;
            }
            else
            {
                this._lastSpeechSynthesizerUsed++;
            }

            // The async path cancels whatever that synthesizer was saying, so each pooled
            // synthesizer speaks only its latest text.
            this.SayText(this._speechSynthesizers[this._lastSpeechSynthesizerUsed], textToSpeak, true);
        }

        /// <summary>
        /// Puts the system in a state to shutdown
        /// </summary>
        public void Shutdown()
        {
            // Set wakes the worker so the Start loop sees the flag is false and exits.
            if (this._isActive)
            {
                //Set the flag to false
                _isActive = false;

                //Signal the workqueue that there is something to do
                //Allow the processing of the workqueue to begin immediately
                this._autoResetEvent.Set();
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// For processing announcer text in the queue (typically announcer messages)
        /// </summary>
        private SpeechSynthesizer? _speechSynthesizer;

        /// <summary>
        /// Queue for processing announcer text in the queue
        /// </summary>
        private ConcurrentQueue<AnnouncerQueueItem>? _announcerQueue;

        /// <summary>
        /// Speech Synthesizers that are cached and ready to speak (does not include active speech synthesizer)
        /// </summary>
        private SynchronizedCollection<SpeechSynthesizer>? _speechSynthesizers;

        /// <summary>
        /// The last SpeechSynthesizer used above
        /// </summary>
        private int _lastSpeechSynthesizerUsed;
        
        #endregion 

        #region Private Methods

        /// <summary>
        /// Initialize the object
        /// </summary>
        private void Initialize(int announcersCountMax)
        {
            if (!OperatingSystem.IsWindows())
                return;

            //Setup the speech synthesizer
            this._speechSynthesizer = new SpeechSynthesizer();
            // The voice list is read once here. Voices installed later are never picked as the
            // default.
            this._installedVoices = [.. this._speechSynthesizer.GetInstalledVoices()];

            //Setup the announcer queue
            this._announcerQueue = new ConcurrentQueue<AnnouncerQueueItem>();

            // Without a pool, _speechSynthesizers stays null.
            if (announcersCountMax <= 1)
                return;

            //Setup the speech synthesizers
            this._speechSynthesizers = [];
            // The loop starts at 1 because the queue synthesizer already counts as one announcer.
            for (int i = 1; i < announcersCountMax; i++)
            {
                SpeechSynthesizer speechSynthesizer = new SpeechSynthesizer();
                this._speechSynthesizers.Add(speechSynthesizer);
            }
            this._lastSpeechSynthesizerUsed = 0;
        }

        /// <summary>
        /// Process the queue
        /// </summary>
        private void ProcessQueue()
        {
            try
            {
                while (true)
                {
                    // The flag is checked before each item, so Shutdown takes effect after the
                    // current utterance. Any remaining items stay in the queue.
                    if (!this._announcerQueue!.TryDequeue(out var workItem) || !this._isActive)
                        break; //Break out if there is nothing in the queue or via a shutdown

                    // Speaking synchronously keeps queued items strictly one at a time and in
                    // order.
                    this.SayText(this._speechSynthesizer, workItem.TextToSpeak, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("TextToSpeechWorker :: ProcessQueue", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Clears the queue
        /// </summary>
        private void ClearQueue()
        {
            while (this._announcerQueue?.TryDequeue(out _) == true);
        }

        /// <summary>
        /// Say Text
        /// </summary>
        private void SayText(SpeechSynthesizer? speechSynthesizer, string textToSpeak, bool isAsync)
        {
            if (speechSynthesizer is null)
                return;

            //Ensure the text is not empty or null
            if (string.IsNullOrWhiteSpace(textToSpeak))
                return;

            if (!_isEnabled)
            {
                this.ClearQueue();
                return;
            }

            if (!OperatingSystem.IsWindows())
                return;

            //Set the voice to the first one available if not already set
            if (string.IsNullOrWhiteSpace(this._voice))
            {
                // The first installed voice becomes the stored Voice, and the Voice property
                // returns it from then on.
                if (this._installedVoices?.Count > 0)
                {
                    this._voice = this._installedVoices[0].VoiceInfo.Name;
                }
            }

            // With no installed voices, nothing is spoken.
            if (string.IsNullOrWhiteSpace(this._voice))
                return;

            //Speak the text
            try
            {
                // Volume, voice and rate are applied on every call, so a change takes effect on
                // the next utterance. An unknown voice name throws, and the empty catch below
                // swallows it silently.
                speechSynthesizer.Volume = this._volume;
                speechSynthesizer.SelectVoice(this._voice);
                speechSynthesizer.Rate = this._rate;

                if (isAsync)
                {
                    speechSynthesizer.SpeakAsyncCancelAll();
                    speechSynthesizer.SpeakAsync(textToSpeak);
                }
                else
                {
                    speechSynthesizer.Speak(textToSpeak);
                }
            }
            catch 
            { 
            }
        }
        #endregion
    }
}
