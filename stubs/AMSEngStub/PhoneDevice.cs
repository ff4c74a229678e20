// Stands in for the native engine's OBEX device (ObexDevice, ObexDeviceInfo): a phone is a folder on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using AMSEng;

namespace AMSEngStub
{
    /// <summary>
    /// A phone held in a folder: its files are the folder's files and folders, and its name,
    /// address, passkey, photo path and services are read from the settings file (Key=Value lines)
    /// inside it, which is left out of listings.
    /// </summary>
    public class PhoneDevice : ObexDevice, AMSDevice
    {
        #region Fields

        /// <summary>
        /// Name of the settings file inside a phone folder.
        /// </summary>
        public const string SettingsFile = "phone.ini";

        // HRESULTs the engine reports.
        internal const uint HR_ACCESS_DENIED = 0x80070005;
        internal const uint HR_CANCELLED = 0x800704C7;
        internal const uint HR_CONNECTION_LOST = 0x80072745;
        internal const uint HR_TIMED_OUT = 0x8007274C;
        internal const uint HR_SERVICE_NOT_FOUND = 0x8007277C;
        internal const uint HR_OBEX_NOT_FOUND = 0x800400C4;

        private string _strFolder;
        private Dictionary<string, string> _dictSettings;
        private string _strCurrentFolder = @"\";
        private bool _boolConnected;
        private bool _boolAuthenticated;
        private AMSPluginInfo _objProtocol;
        private PhoneDeviceInfo _objInfo;

        #endregion

        #region Constructor

        /// <summary>
        /// The phone held in strFolder.
        /// </summary>
        public PhoneDevice(string strFolder)
        {
            _strFolder = Path.GetFullPath(strFolder);
            _objInfo = new PhoneDeviceInfo(this);
            UpdateDeviceInfo();
        }

        #endregion

        #region Device state read by PhoneDeviceInfo

        internal string Setting(string strKey)
        {
            string strValue;
            return _dictSettings.TryGetValue(strKey, out strValue) ? strValue : string.Empty;
        }

        internal bool IsConnected { get { return _boolConnected; } }

        internal bool IsAuthenticated { get { return _boolAuthenticated; } }

        internal DateTime LastSeen { get; private set; }

        internal DateTime LastUsed { get; private set; }

        #endregion

        #region Members the program calls

        public ObexDeviceInfo DeviceInfo
        {
            get { return _objInfo; }
        }

        public string PhotoPath
        {
            get { return Setting("PhotoPath"); }
            set { throw new NotImplementedException(); }
        }

        public event _IObexDeviceEvents_OnNotifyEventHandler OnNotify;

        public event _IObexDeviceEvents_OnAuthenticateEventHandler OnAuthenticate;

        /// <summary>
        /// Rereads the settings file.
        /// </summary>
        public void UpdateDeviceInfo()
        {
            Dictionary<string, string> dictSettings = new Dictionary<string, string>();
            string strFile = Path.Combine(_strFolder, SettingsFile);
            if (File.Exists(strFile))
            {
                foreach (string strLine in File.ReadAllLines(strFile))
                {
                    int intPos = strLine.IndexOf('=');
                    if (intPos > 0)
                        dictSettings[strLine.Substring(0, intPos).Trim()] = strLine.Substring(intPos + 1).Trim();
                }
            }
            _dictSettings = dictSettings;
            LastSeen = DateTime.Now;
        }

        /// <summary>
        /// An unpaired phone asks for its passkey through OnAuthenticate; refusing or a wrong key
        /// fails the connection.
        /// </summary>
        public void Connect(out int pResult)
        {
            pResult = 0;
            CheckPresent(HR_TIMED_OUT);
            if (!_boolAuthenticated)
            {
                string strKey = null;
                bool boolContinue = false;
                _IObexDeviceEvents_OnAuthenticateEventHandler handler = OnAuthenticate;
                if (handler != null)
                    handler(this, out strKey, out boolContinue);
                if (!boolContinue)
                    Fail(HR_ACCESS_DENIED);
                Authenticate(0, strKey, out pResult);
            }
            _boolConnected = true;
            _strCurrentFolder = @"\";
            LastUsed = DateTime.Now;
        }

        public void Close()
        {
            _boolConnected = false;
        }

        /// <summary>
        /// Pairs the phone when szKey is its passkey.
        /// </summary>
        public void Authenticate(int hWnd, string szKey, out int pResult)
        {
            pResult = 0;
            CheckPresent(HR_TIMED_OUT);
            if (szKey != Setting("Passkey"))
                Fail(HR_ACCESS_DENIED);
            _boolAuthenticated = true;
        }

        public void Unauthenticate(out int pResult)
        {
            pResult = 0;
            _boolAuthenticated = false;
        }

        public void SetProtocol(AMSPluginInfo pPlugin)
        {
            _objProtocol = pPlugin;
        }

        /// <summary>
        /// The services listed in the settings file (Services=uuid,uuid...).
        /// </summary>
        public ObexServiceCollection EnumServices()
        {
            CheckPresent(HR_SERVICE_NOT_FOUND);
            PhoneServiceCollection objServices = new PhoneServiceCollection();
            foreach (string strUuid in Setting("Services").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                objServices.AddService(new PhoneService(strUuid.Trim()));
            return objServices;
        }

        /// <summary>
        /// Lists szPath (empty: the current folder) and makes it the current folder.
        /// </summary>
        public ObexFileItemCollection GetFileList(string szPath, out int pResult)
        {
            pResult = 0;
            DirectoryInfo objDir = new DirectoryInfo(EnterFolder(szPath));
            PhoneFileItemCollection objItems = new PhoneFileItemCollection();
            foreach (FileSystemInfo objEntry in objDir.GetFileSystemInfos())
            {
                if (_strCurrentFolder == @"\" && objEntry.Name == SettingsFile) continue;
                objItems.AddFileItem(new PhoneFileItem(objEntry));
            }
            return objItems;
        }

        public void GetFile(string szPath, string szFileName, string szTargetName, out int pResult)
        {
            pResult = 0;
            EnterFolder(szPath);
            string strSource = LocalPath(szFileName);
            if (!File.Exists(strSource))
                Fail(HR_OBEX_NOT_FOUND);
            Transfer(strSource, szTargetName);
        }

        /// <summary>
        /// The copy keeps the source's write time, as the program compares it on the next sync.
        /// </summary>
        public void PutFile(string szSourceFile, string szPath, string szFileName, out int pResult)
        {
            pResult = 0;
            EnterFolder(szPath);
            string strTarget = LocalPath(szFileName);
            Transfer(szSourceFile, strTarget);
            File.SetLastWriteTimeUtc(strTarget, File.GetLastWriteTimeUtc(szSourceFile));
        }

        public void Delete(string szPath, string szFileName, out int pResult)
        {
            pResult = 0;
            EnterFolder(szPath);
            string strLocal = LocalPath(szFileName);
            if (Directory.Exists(strLocal))
                Directory.Delete(strLocal);
            else if (File.Exists(strLocal))
                File.Delete(strLocal);
            else
                Fail(HR_OBEX_NOT_FOUND);
        }

        public void CreateFolder(string szPath, string szFolderName, out int pResult)
        {
            pResult = 0;
            EnterFolder(szPath);
            Directory.CreateDirectory(LocalPath(szFolderName));
        }

        public void GoParentFolder(out int pResult)
        {
            pResult = 0;
            CheckConnected();
            if (_strCurrentFolder == @"\")
                Fail(HR_OBEX_NOT_FOUND);
            _strCurrentFolder = _strCurrentFolder.Substring(0, _strCurrentFolder.LastIndexOf('\\'));
            if (_strCurrentFolder.Length == 0)
                _strCurrentFolder = @"\";
        }

        /// <summary>
        /// Free space of the disk holding the phone folder, capped at UInt32.MaxValue.
        /// </summary>
        public void GetAvaildSpace(string szPath, out uint pSpaceLen, out int pResult)
        {
            pResult = 0;
            string strDir = EnterFolder(szPath);
            long lngFree = new DriveInfo(Path.GetPathRoot(strDir)).AvailableFreeSpace;
            pSpaceLen = (uint)Math.Min(lngFree, UInt32.MaxValue);
        }

        /// <summary>
        /// Object push: the file lands in the phone's root folder; no connection is needed.
        /// </summary>
        public void PushFile(string szFileName, out int pResult)
        {
            pResult = 0;
            CheckPresent(HR_TIMED_OUT);
            Transfer(szFileName, Path.Combine(_strFolder, Path.GetFileName(szFileName)));
        }

        #endregion

        #region Private methods

        internal static void Fail(uint hr)
        {
            throw new COMException("Exception from HRESULT: 0x" + hr.ToString("X8"), unchecked((int)hr));
        }

        private void CheckPresent(uint hr)
        {
            if (!Directory.Exists(_strFolder))
                Fail(hr);
        }

        private void CheckConnected()
        {
            if (!_boolConnected || !Directory.Exists(_strFolder))
                Fail(HR_CONNECTION_LOST);
        }

        /// <summary>
        /// Phone path of szPath: "\" starts from the phone root, anything else from the current
        /// folder; "." and ".." are not phone names.
        /// </summary>
        private string PhonePath(string szPath)
        {
            string strPath = szPath.StartsWith(@"\") ? szPath : _strCurrentFolder + @"\" + szPath;
            string[] arrParts = strPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strPart in arrParts)
            {
                if (strPart == "." || strPart == "..")
                    Fail(HR_OBEX_NOT_FOUND);
            }
            return @"\" + string.Join(@"\", arrParts);
        }

        private string LocalPath(string szPath)
        {
            return _strFolder + PhonePath(szPath).Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Makes szPath (empty: no change) the current folder and returns it on disk.
        /// </summary>
        private string EnterFolder(string szPath)
        {
            CheckConnected();
            string strPath = string.IsNullOrEmpty(szPath) ? _strCurrentFolder : PhonePath(szPath);
            string strLocal = _strFolder + strPath.Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(strLocal))
                Fail(HR_OBEX_NOT_FOUND);
            _strCurrentFolder = strPath;
            return strLocal;
        }

        /// <summary>
        /// Copies in blocks, raising OnNotify at the start, after each block and at the end; a
        /// handler clearing bContinue abandons the transfer and removes the partial copy.
        /// </summary>
        private void Transfer(string strSource, string strTarget)
        {
            byte[] arrBuffer = new byte[32768];
            bool boolContinue = true;
            using (FileStream objInput = File.OpenRead(strSource))
            {
                uint dwTotal = (uint)Math.Min(objInput.Length, UInt32.MaxValue);
                uint dwCurrent = 0;
                using (FileStream objOutput = File.Create(strTarget))
                {
                    boolContinue = Notify(EVENTTYPE.FILE_BEGIN_PROCESS, strSource, strTarget, arrBuffer, 0, dwTotal);
                    int intRead;
                    while (boolContinue && (intRead = objInput.Read(arrBuffer, 0, arrBuffer.Length)) > 0)
                    {
                        objOutput.Write(arrBuffer, 0, intRead);
                        dwCurrent += (uint)intRead;
                        boolContinue = Notify(EVENTTYPE.FILE_PROCESS, strSource, strTarget, arrBuffer, dwCurrent, dwTotal);
                    }
                }
                if (boolContinue)
                    Notify(EVENTTYPE.FILE_END_PROCESS, strSource, strTarget, arrBuffer, dwCurrent, dwTotal);
            }
            if (!boolContinue)
            {
                File.Delete(strTarget);
                Fail(HR_CANCELLED);
            }
        }

        /// <summary>
        /// Each handler is asked on its own, as each sink is by the engine; one refusal stops.
        /// </summary>
        private bool Notify(EVENTTYPE type, string strSource, string strTarget, byte[] arrBuffer, uint dwCurrent, uint dwTotal)
        {
            bool boolResult = true;
            _IObexDeviceEvents_OnNotifyEventHandler handlers = OnNotify;
            if (handlers == null) return true;
            foreach (_IObexDeviceEvents_OnNotifyEventHandler handler in handlers.GetInvocationList())
            {
                bool boolContinue = true;
                handler(type, strSource, strTarget, ref arrBuffer[0], dwCurrent, dwTotal, ref boolContinue);
                boolResult &= boolContinue;
            }
            return boolResult;
        }

        #endregion

        #region Members the program does not call

        public string MusicPath { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string VideoPath { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public void SetDevice(object pUnk) { throw new NotImplementedException(); }
        public void SyncFromMobile(out int pResult) { throw new NotImplementedException(); }
        public void SyncFromPc(out int pResult) { throw new NotImplementedException(); }
        public void SetPcSyncPath(string szPath) { throw new NotImplementedException(); }
        public void AddSyncPath(string szPath) { throw new NotImplementedException(); }
        public void RemoveSyncPath(string szPath) { throw new NotImplementedException(); }
        public int GetFirstSyncPath() { throw new NotImplementedException(); }
        public string GetNextSyncPath(int hHandle) { throw new NotImplementedException(); }
        public void RemoveAllSyncPath() { throw new NotImplementedException(); }
        public void SetOption(OBEXDEVICEOPTION optLevel, object optValue) { throw new NotImplementedException(); }
        public object GetOption(OBEXDEVICEOPTION opeLevel) { throw new NotImplementedException(); }
        public string GetPcSyncPath() { throw new NotImplementedException(); }

        #endregion
    }

    /// <summary>
    /// Live view of a PhoneDevice's state.
    /// </summary>
    public class PhoneDeviceInfo : ObexDeviceInfo
    {
        private PhoneDevice _objDevice;

        internal PhoneDeviceInfo(PhoneDevice objDevice)
        {
            _objDevice = objDevice;
        }

        /// <summary>
        /// The Address setting, written in hexadecimal as Bluetooth addresses are.
        /// </summary>
        public ulong Address
        {
            get
            {
                string strAddress = _objDevice.Setting("Address");
                return strAddress.Length == 0 ? 0 : Convert.ToUInt64(strAddress, 16);
            }
        }

        public bool Authenticated { get { return _objDevice.IsAuthenticated; } }

        public bool Connected { get { return _objDevice.IsConnected; } }

        public string Name { get { return _objDevice.Setting("Name"); } }

        /// <summary>
        /// Bluetooth class of device of a smart phone: major class in bits 8-12, minor in bits 2-7.
        /// </summary>
        public uint ClassOfDevice
        {
            get { return ((uint)DEVICEMAJORTYPE.PHONE << 8) | ((uint)PHONE_MINOR.PHONE_MINOR_SMART << 2); }
        }

        public DateTime LastSeen { get { return _objDevice.LastSeen; } }

        public DateTime LastUsed { get { return _objDevice.LastUsed; } }

        /// <summary>
        /// A paired phone is remembered.
        /// </summary>
        public bool Remembered { get { return _objDevice.IsAuthenticated; } }

        public string PhoneNumber { get { return _objDevice.Setting("PhoneNumber"); } }

        public void GetDeviceType(out DEVICEMAJORTYPE majorType, out DEVICEMINORTYPE minorType)
        {
            majorType = DEVICEMAJORTYPE.PHONE;
            minorType = new DEVICEMINORTYPE();
            minorType.PhoneMinor = PHONE_MINOR.PHONE_MINOR_SMART;
        }

        public void SetDeviceInfo(object pUnk) { throw new NotImplementedException(); }
    }
}
