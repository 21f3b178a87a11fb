namespace TorteRex.ScoringEngine.ViewModel.TextToSpeech
{
    /// <summary>
    /// An immutable piece of announcer text, stamped with the time it was created.
    /// </summary>
    public class AnnouncerQueueItem
    {
        /// <summary>
        /// The text to speak
        /// </summary>
        private string _textToSpeak;
        public string TextToSpeak
        {
            get { return this._textToSpeak; }
        }

        /// <summary>
        /// The creation datetime for the item
        /// </summary>
        private DateTime _creationDateTime;
        public DateTime CreationDateTime
        {
            get { return this._creationDateTime; }
        }

        /// <summary>
        /// An optional automatic time out for the item
        /// </summary>
        private TimeSpan? _timeout;
        public TimeSpan? Timeout
        {
            get { return this._timeout; }
        }

        /// <summary>
        /// Custom constructor
        /// </summary>
        public AnnouncerQueueItem(string textToSpeak, TimeSpan? timeout)
        {
            this._textToSpeak = textToSpeak;
            // This is local time, not UTC.
            this._creationDateTime = DateTime.Now;
            this._timeout = timeout;
        }
    }
}
