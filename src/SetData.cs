/*
 * The lists start empty rather than null, so CommonSetting.Apply can test and loop over them when
 * the XML supplies no entries.
 */
using System.Collections.Generic;
namespace UWPHelper
{
    /// <summary>
    /// What applying an application's setting runs, needs and reports: the processes to start,
    /// the files that must exist first, the registry values and the result messages.
    /// </summary>
    public class SetData
    {
        private List<ProcessInfo> _processFileName = new List<ProcessInfo>();
        /// <summary>
        /// Apply starts these in list order, one ProcessStartInfo per entry.
        /// </summary>
        public List<ProcessInfo> ProcessFileName
        {
            get
            {
                return this._processFileName;
            }
            set
            {
                this._processFileName = value;
            }
        }
        private List<string> _filePathList = new List<string>();
        /// <summary>
        /// If any of these paths is missing, Apply returns preseterrmsg_content and starts nothing;
        /// an empty list passes the check.
        /// </summary>
        public List<string> FilePathList
        {
            get
            {
                return this._filePathList;
            }
            set
            {
                this._filePathList = value;
            }
        }
        private List<Registry> _registryList = new List<Registry>();
        public List<Registry> RegistryList
        {
            get
            {
                return this._registryList;
            }
            set
            {
                this._registryList = value;
            }
        }
        private string _message;
        /// <summary>
        /// Apply's result when the setting status read back after the run is true.
        /// </summary>
        public string Message
        {
            get
            {
                return this._message;
            }
            set
            {
                this._message = value;
            }
        }
        private string _failedmsg;
        /// <summary>
        /// Apply's result when starting a process throws or the status read back is false.
        /// </summary>
        public string failedmsg
        {
            get
            {
                return this._failedmsg;
            }
            set
            {
                this._failedmsg = value;
            }
        }
        private string _preseterrmsg_content;
        /// <summary>
        /// Apply's result when a path in FilePathList does not exist.
        /// </summary>
        public string preseterrmsg_content
        {
            get
            {
                return this._preseterrmsg_content;
            }
            set
            {
                this._preseterrmsg_content = value;
            }
        }
    }
}
