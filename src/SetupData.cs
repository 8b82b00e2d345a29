using System.Collections.Generic;
namespace UWPHelper
{
    /// <summary>
    /// File paths of an application's Setupdata element.
    /// </summary>
    public class SetupData
    {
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
    }
}
