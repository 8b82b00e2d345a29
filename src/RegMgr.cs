/*
 * Both exception types carry the failing root key, path or value name as their message. Every read
 * goes through GetValue and then OpenKey, so each lookup opens and closes its key, and the typed
 * getters only convert what GetValue returns.
 */
using System;
using Microsoft.Win32;

namespace UWPHelper
{
    public class ExceptionKeyNotFound : Exception
    {
        public ExceptionKeyNotFound(string message) : base(message)
        {
        }
    }

    public class ExceptionValueNotFound : Exception
    {
        public ExceptionValueNotFound(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Reads registry values by root key name ("HKLM"/"HKEY_LOCAL_MACHINE", "HKCU"/"HKEY_CURRENT_USER")
    /// and path. A missing key, or an unknown root key, throws ExceptionKeyNotFound; a missing value
    /// throws ExceptionValueNotFound.
    /// </summary>
    public static class RegMgr
    {
        public static string GetStringValue(string rootKey, string path, string valueName)
        {
            return Convert.ToString(GetValue(rootKey, path, valueName));
        }

        /// <summary>
        /// A type other than int goes through Convert.ToUInt32, so a REG_SZ "5" gives 5 and text
        /// that is not a number throws; for example, 0xFFFFFFFF read as int -1 becomes 4294967295.
        /// </summary>
        public static uint GetDWORDValue(string rootKey, string path, string valueName)
        {
            object value = GetValue(rootKey, path, valueName);
            // A REG_DWORD comes back as a signed int; its bits are the unsigned value.
            return value is int dword ? unchecked((uint)dword) : Convert.ToUInt32(value);
        }

        public static bool IsKeyExist(string rootKey, string path)
        {
            try
            {
                // The opened key belongs to the caller, so it is disposed at once; an unknown root
                // key also lands in the catch and gives false, while other exceptions pass
                // through.
                OpenKey(rootKey, path).Dispose();
                return true;
            }
            catch (ExceptionKeyNotFound)
            {
                return false;
            }
        }

        private static object GetValue(string rootKey, string path, string valueName)
        {
            using (RegistryKey key = OpenKey(rootKey, path))
            {
                object value = key.GetValue(valueName);
                if (value == null)
                {
                    throw new ExceptionValueNotFound(rootKey + "\\" + path + "\\" + valueName);
                }
                return value;
            }
        }

        private static RegistryKey OpenKey(string rootKey, string path)
        {
            RegistryHive hive;
            // ToUpper makes the match case-insensitive, so "hkcu" works; a null rootKey throws
            // NullReferenceException here.
            switch (rootKey.ToUpper())
            {
                case "HKLM":
                case "HKEY_LOCAL_MACHINE":
                    hive = RegistryHive.LocalMachine;
                    break;
                case "HKCU":
                case "HKEY_CURRENT_USER":
                    hive = RegistryHive.CurrentUser;
                    break;
                default:
                    throw new ExceptionKeyNotFound(rootKey);
            }
            // RegistryView.Default follows the process's bitness; the base key is disposed on
            // return, while the returned subkey stays open for the caller to dispose.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            {
                RegistryKey key = baseKey.OpenSubKey(path);
                if (key == null)
                {
                    throw new ExceptionKeyNotFound(rootKey + "\\" + path);
                }
                return key;
            }
        }
    }
}
