/*
 * Plain data holder exposing five mutable lists, four of strings and one of Registry, through
 * get/set properties with no checks.
 */
using System.Collections.Generic;
namespace UWPHelper
{
    public class StateData
    {
        /// <summary>
        /// Each list starts empty rather than null, so callers can Add without a null check, but a
        /// setter can still store null because values are not validated.
        /// </summary>
        private List<string> _notExistFileList = new List<string>();
        public List<string> NotExistFileList
        {
            get
            {
                return this._notExistFileList;
            }
            set
            {
                this._notExistFileList = value;
            }
        }
        private List<string> _existFileList = new List<string>();
        public List<string> ExistFileList
        {
            get
            {
                return this._existFileList;
            }
            set
            {
                this._existFileList = value;
            }
        }
        private List<string> _filePathList = new List<string>();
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
        /// <summary>
        /// Setters store the caller's list reference itself, so later changes made through either
        /// reference are seen by both.
        /// </summary>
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
        private List<string> _processNameList = new List<string>();
        public List<string> ProcessNameList
        {
            get
            {
                return this._processNameList;
            }
            set
            {
                this._processNameList = value;
            }
        }
    }
}
