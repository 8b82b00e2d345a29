namespace UWPHelper
{
    /// <summary>
    /// One process of a setting: the file to start and its arguments.
    /// </summary>
    public class ProcessInfo
    {
        private string _fileName;
        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                this._fileName = value;
            }
        }
        private string _command;
        public string Command
        {
            get
            {
                return this._command;
            }
            set
            {
                this._command = value;
            }
        }
    }
}
