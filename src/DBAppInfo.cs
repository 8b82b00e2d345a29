/*
 * A plain data class: six public properties, each a get/set pair over its own private field, with
 * no checks or side effects. Every property is public and read-write, and the class has an
 * implicit parameterless constructor, so XmlSerializer can write and rebuild it, as the round-trip
 * test does inside a SerializableDictionary.
 */
namespace UWPHelper
{
    /// <summary>
    /// One entry of the installer list (InstallAP.xml): its name, setup package, install option,
    /// uninstall registry key, installed program and how installation is checked.
    /// </summary>
    public class DBAppInfo
    {
        private string _apname;
        public string apname
        {
            get
            {
                return this._apname;
            }
            set
            {
                this._apname = value;
            }
        }
        private string _installpath;
        public string installpath
        {
            get
            {
                return this._installpath;
            }
            set
            {
                this._installpath = value;
            }
        }
        private string _installoption;
        public string installoption
        {
            get
            {
                return this._installoption;
            }
            set
            {
                this._installoption = value;
            }
        }
        private string _unstregkey;
        public string unstregkey
        {
            get
            {
                return this._unstregkey;
            }
            set
            {
                this._unstregkey = value;
            }
        }
        private string _execpath;
        public string execpath
        {
            get
            {
                return this._execpath;
            }
            set
            {
                this._execpath = value;
            }
        }
        /// <summary>
        /// A plain int with no range check; an element left out of the XML leaves it at 0, while
        /// the string properties stay null.
        /// </summary>
        private int _unstcheckmode;
        public int unstcheckmode
        {
            get
            {
                return this._unstcheckmode;
            }
            set
            {
                this._unstcheckmode = value;
            }
        }
    }
}
