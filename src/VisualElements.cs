/*
 * Plain data class of seven string properties describing how an item is shown, each a direct
 * get/set over a private field with no validation.
 */
namespace UWPHelper
{
    public class VisualElements
    {
        /// <summary>
        /// Every field starts as null and nothing here fills it in, so readers must allow for null
        /// values.
        /// </summary>
        private string _smallicon;
        private string _largeicon;
        private string _summary;
        private string _detail;
        private string _thumbnail;
        /// <summary>
        /// The link target and its display text are stored separately, so setting one leaves the
        /// other unchanged.
        /// </summary>
        private string _hyperlink;
        private string _hyperlinktext;


        // smallicon
        public string smallicon
        {
            // Each getter returns the stored reference as is, with no default substituted for null
            // or empty strings.
            get
            {
                return _smallicon;
            }
            set
            {
                // Each setter accepts any value, including null and empty strings, and overwrites
                // the previous value.
                _smallicon = value;
            }
        }

        // largeicon
        public string largeicon
        {
            get
            {
                return _largeicon;
            }
            set
            {
                _largeicon = value;
            }
        }

        // summary
        public string summary
        {
            get
            {
                return _summary;
            }
            set
            {
                _summary = value;
            }
        }

        // detail
        public string detail
        {
            get
            {
                return _detail;
            }
            set
            {
                _detail = value;
            }
        }

        // thumbnail
        public string thumbnail
        {
            get
            {
                return _thumbnail;
            }
            set
            {
                _thumbnail = value;
            }
        }

        // hyperlink
        public string hyperlink
        {
            get
            {
                return _hyperlink;
            }
            set
            {
                _hyperlink = value;
            }
        }

        // hyperlinktext
        public string hyperlinktext
        {
            get
            {
                return _hyperlinktext;
            }
            set
            {
                _hyperlinktext = value;
            }
        }

    }
}
