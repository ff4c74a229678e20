// Stands in for the native engine's file and service lists (ObexFileItem, ObexFileItemCollection, ObexServiceInfo, ObexServiceCollection).
using System;
using System.Collections.Generic;
using System.IO;
using AMSEng;

namespace AMSEngStub
{
    /// <summary>
    /// One file or folder of a phone folder.
    /// </summary>
    public class PhoneFileItem : ObexFileItem
    {
        private FileSystemInfo _objEntry;

        internal PhoneFileItem(FileSystemInfo objEntry)
        {
            _objEntry = objEntry;
        }

        public string Name { get { return _objEntry.Name; } }

        public OBEXFILEITEMTYPE Type
        {
            get { return _objEntry is DirectoryInfo ? OBEXFILEITEMTYPE.OBEXFILE_FOLDER : OBEXFILEITEMTYPE.OBEXFILE_FILE; }
        }

        /// <summary>
        /// Length of a file, capped at UInt32.MaxValue; 0 for a folder.
        /// </summary>
        public uint Size
        {
            get
            {
                FileInfo objFile = _objEntry as FileInfo;
                return objFile == null ? 0 : (uint)Math.Min(objFile.Length, UInt32.MaxValue);
            }
        }

        public DateTime Modified { get { return _objEntry.LastWriteTimeUtc; } }

        /// <summary>
        /// A folder on disk has no label or memory type.
        /// </summary>
        public string Label { get { return string.Empty; } }

        public string MemType { get { return string.Empty; } }

        public string UserPerm
        {
            get { return (_objEntry.Attributes & FileAttributes.ReadOnly) != 0 ? "r" : "rwd"; }
        }

        public void SetFileItem(object pUnk) { throw new NotImplementedException(); }
    }

    public class PhoneFileItemCollection : List<ObexFileItem>, ObexFileItemCollection
    {
        public new uint Count { get { return (uint)base.Count; } }

        public void AddFileItem(ObexFileItem pItem) { Add(pItem); }

        public ObexFileItem GetFileItem(uint dwIndex) { return this[(int)dwIndex]; }
    }

    /// <summary>
    /// One service a phone offers, by its UUID.
    /// </summary>
    public class PhoneService : ObexServiceInfo
    {
        private string _strUuid;

        internal PhoneService(string strUuid)
        {
            _strUuid = strUuid;
        }

        public string Uuid { get { return _strUuid; } }

        public void SetServiceInfo(object pUnk) { throw new NotImplementedException(); }
    }

    public class PhoneServiceCollection : List<ObexServiceInfo>, ObexServiceCollection
    {
        public new uint Count { get { return (uint)base.Count; } }

        public void AddService(ObexServiceInfo pSvrInfo) { Add(pSvrInfo); }

        public ObexServiceInfo GetService(uint index) { return this[(int)index]; }
    }
}
