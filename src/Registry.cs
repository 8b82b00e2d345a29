namespace UWPHelper
{
    /// <summary>
    /// One registry value of a check file: root key ("HKLM", "HKCU"), path below it, value name,
    /// type ("REG_DWORD", "REG_SZ") and data. Inside namespace UWPHelper this name hides
    /// Microsoft.Win32.Registry.
    /// </summary>
    public class Registry
    {
        private string _rootKey;
        public string RootKey
        {
            get
            {
                return this._rootKey;
            }
            set
            {
                this._rootKey = value;
            }
        }
        private string _path;
        public string Path
        {
            get
            {
                return this._path;
            }
            set
            {
                this._path = value;
            }
        }
        private string _valueName;
        public string ValueName
        {
            get
            {
                return this._valueName;
            }
            set
            {
                this._valueName = value;
            }
        }
        private string _type;
        public string Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }
        private string _data;
        public string Data
        {
            get
            {
                return this._data;
            }
            set
            {
                this._data = value;
            }
        }
    }
}
