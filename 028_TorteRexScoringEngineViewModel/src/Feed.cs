/*
 * Holds one entry read from a syndication feed: image address, title, publish date, author,
 * summary text and link. Each setter assigns only when the new value differs. No change
 * notification is raised, so a view bound to a Feed does not see later edits. HomeViewModel fills
 * every field before it adds the object to a bound collection.
 */
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class Feed
    {
        #region Members

        private Uri _imageUri;
        private string _title;
        private DateTime _publishDate;
        private string _author;
        private string _description;
        private string _url;

        #endregion

        #region Properties

        /// <summary>
        /// Entries built by HomeViewModel always leave this null.
        /// </summary>
        public Uri ImageURI
        {
            get { return _imageUri; }
            set
            {
                if (_imageUri != value)
                {
                    _imageUri = value;
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (value != _title)
                {
                    _title = value;
                }
            }
        }

        public DateTime PublishDate
        {
            get { return _publishDate; }
            set
            {
                if (_publishDate != value)
                {
                    _publishDate = value;
                }
            }
        }

        public string Author
        {
            get { return _author; }
            set
            {
                if (_author != value)
                {
                    _author = value;
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (value != _description)
                {
                    _description = value;
                }
            }
        }

        public string URL
        {
            get { return _url; }
            set
            {
                if (value != _url)
                {
                    _url = value;
                }
            }
        }

        #endregion
    }
}
