/*
 * Wraps an OBEX device object so a PC can browse, upload, download and mirror folders on a mobile
 * device, while a background routine caches thumbnail images locally. Most device operations
 * follow one pattern: call StopGetThumbnail, optionally attach a caller's notify or authenticate
 * handler for the duration of the call, capture any exception and trace it, detach the handler,
 * call StartGetThumbnail, then rethrow. Uploads of large pictures are first resized to 640x480
 * into a temporary file through AMSEngApp. Folder copies in either direction recurse through
 * subfolders and skip picture files whose timestamps show they are already up to date, and
 * non-picture files are never copied by them.
 */
using System;
using System.Diagnostics;
using System.Threading;
using AMSEng;
using System.IO;

namespace AlvoLia
{
    public partial class AMSEngHelper
    {
        private Thread _Thread;
        /// <summary>
        /// Appended to _Basepath by plain concatenation with no separator added, so it must carry
        /// its own separators.
        /// </summary>
        private String _imageFolder;
        /// <summary>
        /// Device file names that GetThumbnailThread fetches, in order, into the local thumbnail
        /// folder.
        /// </summary>
        private System.Collections.Generic.List<String> _imageName;
        /// <summary>
        /// A signal here is consumed by obxDev_OnNotify, which then sets bContinue to false; as an
        /// AutoResetEvent it affects only one notification per Set.
        /// </summary>
        private AutoResetEvent _event;
        /// <summary>
        /// Set by GetThumbnailThread when it finishes, whether it fetched everything, nothing, or
        /// stopped on an error.
        /// </summary>
        private AutoResetEvent _ThreadExitEvent;
        private ObexDevice _obxDevice;
        /// <summary>
        /// The temp-path initializer is replaced by the constructor shown, which takes the
        /// thumbnail folder from its caller.
        /// </summary>
        private string _Basepath = Path.GetTempPath();

        /// <summary>
        /// Returns null when no device object is held; the path properties below have no such check
        /// and dereference _obxDevice directly.
        /// </summary>
        public ObexDeviceInfo DeviceInfo
        {
            get
            {
                if (_obxDevice == null) return null;
                return _obxDevice.DeviceInfo;
            }

        }

        public string PhotoPath
        {
            get
            {
                return _obxDevice.PhotoPath;
            }
            set
            {
                _obxDevice.PhotoPath = value;
            }
        }

        public string MusicPath
        {
            get
            {
                return _obxDevice.MusicPath;
            }
            set
            {
                _obxDevice.MusicPath = value;
            }
        }
        public string VideoPath
        {
            get
            {
                return _obxDevice.VideoPath;
            }
            set
            {
                _obxDevice.VideoPath = value;
            }
        }

        /// <summary>
        /// Both events start unsignaled, so nothing cancels a transfer and no thread exit is
        /// reported until the code sets them.
        /// </summary>
        public AMSEngHelper(ObexDevice obxDevice, string strThumbnailFolder)
        {
            _obxDevice = obxDevice;
            _imageName = new System.Collections.Generic.List<String>();
            _event = new AutoResetEvent(false);
            _ThreadExitEvent = new AutoResetEvent(false);
            _Basepath = strThumbnailFolder;
        }

        /// <summary>
        /// A name is fetched only when it is a bare file name: "photo.jpg" passes, while
        /// "sub\photo.jpg" (Path.GetFileName gives "photo.jpg") and ".." are skipped. Each file is
        /// downloaded to name + ".tmp" and then renamed, so a file that already exists under its
        /// final name is complete and is skipped on later runs. The first exception ends the whole
        /// loop rather than only that file, and the exit event is set in every case.
        /// </summary>
        private void GetThumbnailThread()
        {
            if (_imageName.Count > 0)
            {

                if (!Directory.Exists(_Basepath + _imageFolder))
                    Directory.CreateDirectory(_Basepath + _imageFolder);
                foreach (string imageName in _imageName)
                {
                    if (imageName != Path.GetFileName(imageName) || imageName == "..") continue;
                    string name = _Basepath + _imageFolder + imageName;
                    if (File.Exists(name)) continue;
                    int hr = 0;
                    try
                    {
                        _obxDevice.GetFile("", imageName, name + ".tmp", out hr);
                        File.Move(name + ".tmp", name);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("error:" + ex.ToString());
                        break;
                    }
                }
            }
            _ThreadExitEvent.Set();
        }

        /// <summary>
        /// When _event is not signaled, each notification waits up to 10 milliseconds before
        /// returning.
        /// </summary>
        private void obxDev_OnNotify(EVENTTYPE EVENTTYPE, string szSourceFile, string szTargetFile, ref byte lpDataBuffer, uint dwCurLength, uint dwTotalLength, ref bool bContinue)
        {
            if (_event.WaitOne(new TimeSpan(0, 0, 0, 0, 10), false))
            {
                bContinue = false;
            }
        }

        public void Connect(out int hr)
        {
            Connect(out hr, null);
        }
        /// <summary>
        /// StopGetThumbnail runs before connecting. The authenticate handler is attached only for
        /// the duration of the connect call; failures to attach or detach are traced and ignored,
        /// while a connect failure is held until the handler is detached and then rethrown.
        /// </summary>
        public void Connect(out int hr, _IObexDeviceEvents_OnAuthenticateEventHandler handler)
        {
            hr = 0;
            Exception ex = null;
            StopGetThumbnail();
            try
            {
                if (handler != null)
                    _obxDevice.OnAuthenticate += handler;
            }
            catch (Exception e1)
            {
                Trace.WriteLine("error:" + e1.ToString());
            }
            try
            {
                _obxDevice.Connect(out hr);
            }
            catch (Exception e)
            {
                ex = e;
            }
            try
            {
                if (handler != null)
                    _obxDevice.OnAuthenticate -= handler;
            }
            catch (Exception e1)
            {
                Trace.WriteLine("error:" + e1.ToString());
            }
            if (ex != null) throw ex;
        }

        public void SetProtocol(AMSPluginInfo pPlugin)
        {
            _obxDevice.SetProtocol(pPlugin);
        }

        public void AttachOnNotify(_IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            if (handler != null)
                _obxDevice.OnNotify += handler;
        }

        public void DetachOnNotify(_IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            if (handler != null)
                _obxDevice.OnNotify -= handler;
        }


        public void Authenticate(Int32 hWnd, string szKey, out int hr)
        {
            _obxDevice.Authenticate(hWnd, szKey, out hr);
        }

        public void Unauthenticate(out int hr)
        {
            _obxDevice.Unauthenticate(out hr);
        }
       

        public void GetFile(string szPath, string szFileName, string szTargetName, out int hr)
        {
            GetFile(szPath, szFileName, szTargetName, out hr, null);
        }

        /// <summary>
        /// The notify handler stays attached only while this download runs, and it is detached
        /// before any exception is rethrown so a failed transfer does not leave it subscribed.
        /// </summary>
        public void GetFile(string szPath, string szFileName, string szTargetName, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            hr = 0;
            StopGetThumbnail();
            Exception ex = null;

            try
            {
                if (handler != null)
                    _obxDevice.OnNotify += handler;
                _obxDevice.GetFile(szPath, szFileName, szTargetName, out hr);
            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.ToString());
                ex = e;
            }
            if (handler != null)
                _obxDevice.OnNotify -= handler;
            StartGetThumbnail();
            if (ex != null)
                throw ex;

        }

        public void PutFile(string szSourceFile, string szPath, string szFileName, out int hr)
        {
            PutFile(szSourceFile, szPath, szFileName, out hr, null);
        }

        public void PutFile(string szSourceFile, string szPath, string szFileName, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler)
        {
          
                // FileInfo.Length throws FileNotFoundException when the source file does not
                // exist, so a missing source fails here before any device call.
                FileInfo fi = new FileInfo(szSourceFile);
                // Files under 200 KB (204800 bytes) and files that are not pictures are sent
                // unchanged; larger pictures go through resizing.
                if (fi.Length < 200 * 1024 || !IsImageFile(szSourceFile))
                {
                    PutFileWithoutResize(szSourceFile, szPath,szFileName,out hr, handler);
                    return;
                }
                // A new AMSEngApp is created for each resized upload; the default overload then
                // scales to 640x480.
                AMSEngApp eng = new AMSEng.AMSEngApp();
                ResizeAndPutFile(eng,szSourceFile, szPath, szFileName, out hr, handler);
          
        }
        /// <summary>
        /// After uploading, this lists the device path "" rather than szPath, so the check finds
        /// the file only if it is in the listed folder. Names compare case-insensitively and the
        /// first match wins; hr ends up holding the listing's result, not the upload's.
        /// </summary>
        public void PutFile(string szSourceFile, string szPath, string szFileName, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler,out bool fExist,out ObexFileItem fileItem)
        {
            fExist = false;
            fileItem = null;
            PutFile(szSourceFile, szPath, szFileName, out hr, handler);
            ObexFileItemCollection obxFis = this.GetFileList("", out hr);

            for (uint i = 0; i < obxFis.Count; i++)
            {
                ObexFileItem obxFi = obxFis.GetFileItem(i);
                if (obxFi.Name.ToLowerInvariant() == szFileName.ToLowerInvariant())
                {
                    fExist = true;
                    fileItem = obxFi;
                    break;
                }
            }

        }
        public void PutFileWithoutResize(string szSourceFile, string szPath, string szFileName, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            PutFileInternal(szSourceFile, szPath, szFileName, out hr, handler);
        }

        /// <summary>
        /// The common upload path for both plain and resized files; the handler is attached before
        /// the transfer and detached before any captured exception is rethrown.
        /// </summary>
        private void PutFileInternal(string szSourceFile, string szPath, string szFileName, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            hr = 0;
            Exception exception = null;
            StopGetThumbnail();
            
            try
            {
                if (handler != null)
                    _obxDevice.OnNotify += handler;
                _obxDevice.PutFile(szSourceFile, szPath, szFileName, out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());
                exception = ex;
            }
            if (handler != null)
                _obxDevice.OnNotify -= handler;
           
            StartGetThumbnail();
            if (exception != null) throw exception;

        }

        public ObexFileItemCollection GetFileList(string szPath, out int hr)
        {
            // These presets are needed because the C# compiler cannot prove the out parameter is
            // assigned when the try block may exit early.
            hr = 0;
            ObexFileItemCollection obxFileItems = null;
            Exception exception = null;
            StopGetThumbnail();

            try
            {
                obxFileItems = _obxDevice.GetFileList(szPath, out hr);
            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.ToString());
                exception = e;
            }
            StartGetThumbnail();

            if (exception != null) throw exception;
            return obxFileItems;
        }

        /// <summary>
        /// Lists the whole folder, copies only entries of folder type into a new collection, then
        /// clears the full listing. A failure partway is rethrown after StartGetThumbnail, so a
        /// partial folder list is never returned.
        /// </summary>
        public ObexFileItemCollection GetFolderListOnly(string szPath, out int hr)
        {
            hr = 0;
            ObexFileItemCollection obxFileItems = null;
            ObexFileItemCollection obxFileItemFolders = new ObexFileItemCollectionClass();

            Exception exception = null;
            StopGetThumbnail();
            try
            {

                obxFileItems = _obxDevice.GetFileList(szPath, out hr);
                for (uint i = 0; i < obxFileItems.Count; i++)
                {

                    ObexFileItem item = obxFileItems.GetFileItem(i);
                    if (item.Type == OBEXFILEITEMTYPE.OBEXFILE_FOLDER)
                        obxFileItemFolders.AddFileItem(item);

                }
                obxFileItems.Clear();

            }
            catch (Exception e)
            {
                Trace.WriteLine("error:" + e.ToString());
                exception = e;
            }

            StartGetThumbnail();
            if (exception != null) throw exception;
            return obxFileItemFolders;
        }

        public void UpdateDeviceInfo()
        {
            Exception exception = null;
            StopGetThumbnail();

            try
            {
                _obxDevice.UpdateDeviceInfo();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());
                exception = ex;
            }
            StartGetThumbnail();

            if (exception != null) throw exception;

        }

        public void Delete(string szPath, string szFileName, out int hr)
        {
            hr = 0;
            Exception exception = null;
            StopGetThumbnail();
            try
            {
                _obxDevice.Delete(szPath, szFileName, out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());
                exception = ex;
            }
            StartGetThumbnail();

            if (exception != null) throw exception;
        }

        public void CreateFolder(string szPath, string szFolderName, out int hr)
        {
            hr = 0;
            Exception exception = null;
            StopGetThumbnail();
            try
            {
                _obxDevice.CreateFolder(szPath, szFolderName, out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());

                exception = ex;
            }
            StartGetThumbnail();

            if (exception != null) throw exception;
        }

        public void GoParentFolder(out int hr)
        {
            hr = 0;
            Exception exception = null;
            StopGetThumbnail();
            try
            {
                _obxDevice.GoParentFolder(out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());

                exception = ex;
            }
            StartGetThumbnail();

            if (exception != null) throw exception;
        }

        /// <summary>
        /// pSpaceLen is preset to UInt32.MaxValue so the out parameter is definitely assigned even
        /// when the device call throws.
        /// </summary>
        public void GetAvaildSpace(string szPath, out uint pSpaceLen, out int hr)
        {
            hr = 0;
            Exception exception = null;
            pSpaceLen = UInt32.MaxValue;
            StopGetThumbnail();
            try
            {
                _obxDevice.GetAvaildSpace(szPath, out pSpaceLen, out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());

                exception = ex;
            }
            StartGetThumbnail();

            if (exception != null) throw exception;
        }

        public void PushFile(string szFileName, out int hr)
        {
            hr = 0;
            Exception exception = null;
            StopGetThumbnail();
            try
            {
                _obxDevice.PushFile(szFileName, out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());

                exception = ex;
            }
            StartGetThumbnail();

            if (exception != null) throw exception;
        }
        /// <summary>
        /// Unlike the other operations, a failure here is only traced and never rethrown, and
        /// StartGetThumbnail is not called afterwards.
        /// </summary>
        public void Close()
        {
            Exception exception = null;
            StopGetThumbnail();
            try
            {
                _obxDevice.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());

                exception = ex;
            }
        }

        /// <summary>
        /// Both short overloads fix the target size at 640 by 480.
        /// </summary>
        public void ResizeAndPutFile(AMSEngApp AMSEngAppInstance, string imageSource, string imageDestination, string imageName, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            ResizeAndPutFile(AMSEngAppInstance,imageSource, imageDestination, imageName, 640, 480, out hr,handler);
        }
        public void ResizeAndPutFile(AMSEngApp AMSEngAppInstance, string imageSource, string imageDestination, string imageName, out int hr)
        {
            ResizeAndPutFile(AMSEngAppInstance, imageSource, imageDestination, imageName, 640, 480, out hr, null);
        }


        /// <summary>
        /// Path.GetTempFileName creates an empty temporary file; ResizeImage writes the scaled
        /// picture into it, and that file is uploaded under imageName, not under its temporary
        /// name.
        /// </summary>
        public void ResizeAndPutFile(AMSEngApp AMSEngAppInstance,string imageSource,string imageDestination,string imageName,uint width,uint height,out int hr,_IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            string fileName = Path.GetTempFileName();
            try
            {
                AMSEngAppInstance.ResizeImage(imageSource, fileName, width, height);

                PutFileInternal(fileName, imageDestination, imageName, out hr, handler);
            }
            finally
            {
                // The temporary copy is removed on a best-effort basis, also when the resize or
                // the transfer throws; a delete failure is ignored.
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Case-insensitive suffix test against five picture extensions: "PHOTO.JPG" and "a.png"
        /// pass, "a.tiff" and "jpg" without a dot do not.
        /// </summary>
        private bool IsImageFile(string fileName)
        {
            bool ret = false;
            if (fileName.EndsWith(".jpg", true, System.Globalization.CultureInfo.InvariantCulture))
                ret = true;
            else if (fileName.EndsWith(".jpeg", true, System.Globalization.CultureInfo.InvariantCulture))
                ret = true;
            else if (fileName.EndsWith(".bmp", true, System.Globalization.CultureInfo.InvariantCulture))
                ret = true;
            else if (fileName.EndsWith(".png", true, System.Globalization.CultureInfo.InvariantCulture))
                ret = true;
            else if (fileName.EndsWith(".gif", true, System.Globalization.CultureInfo.InvariantCulture))
                ret = true;
            return ret;
        }

        /// <summary>
        /// Non-picture device files are never fetched. A picture is skipped only when a local copy
        /// exists with the same UTC last-write time and the same length as the device entry; for
        /// example, a local 1024-byte file stamped like the device entry but the device reporting
        /// 2048 bytes is fetched again.
        /// </summary>
        private bool IsFileNeedToGet(ObexFileItem fileItem, string strPcFile)
        {
            string name = fileItem.Name;
            if (!IsImageFile(name)) return false;


            DateTime dt = File.GetLastWriteTimeUtc(strPcFile);
            if (File.Exists(strPcFile))
            {
                FileInfo fi = new FileInfo(strPcFile);
                if (fi.LastWriteTimeUtc == fileItem.Modified && fi.Length == fileItem.Size)
                    return false;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Device paths are always joined with a backslash, while local paths use the platform
        /// separator. Each entry's local target is built and checked to stay inside pcPath before
        /// any file is written or folder recursed.
        /// </summary>
        private void CopySubFolderToPC(string mobilePath, string pcPath, bool bCopySubFolder, out int hr)
        {
            ObexFileItemCollection fileList = _obxDevice.GetFileList(mobilePath, out hr);
            for (uint i = 0; i < fileList.Count; i++)
            {
                ObexFileItem obxItem = fileList.GetFileItem(i);
                string objFilePath;
                if (pcPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    objFilePath = pcPath + obxItem.Name;
                else
                    objFilePath = pcPath + Path.DirectorySeparatorChar + obxItem.Name;

                // Device-supplied names such as "..\x" or "." resolve outside pcPath, or to pcPath
                // itself, and are skipped.
                if (!IsPathInsideFolder(pcPath, objFilePath))
                {
                    Trace.WriteLine("skipped item outside target folder: " + obxItem.Name);
                    continue;
                }

                if (obxItem.Type == OBEXFILEITEMTYPE.OBEXFILE_FILE)
                {
                    if (IsFileNeedToGet(obxItem, objFilePath))
                    {
                        try
                        {
                            // pcPath is created lazily, only when a file actually needs
                            // downloading, so subfolders without pictures are not created.
                            if (!Directory.Exists(pcPath))
                                Directory.CreateDirectory(pcPath);
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceInformation(ex.ToString());
                        }
                        try
                        {
                            _obxDevice.GetFile(mobilePath, obxItem.Name, objFilePath, out hr);

                        }
                        catch (Exception ex)
                        {
                            // A failed download removes the partial local file before rethrowing,
                            // so IsFileNeedToGet does not later see a half-written copy.
                            File.Delete(objFilePath);
                            throw ex;
                        }
                        try
                        {
                            // Stamping the device's modification time onto the local file is what
                            // lets IsFileNeedToGet treat it as current on the next copy.
                            File.SetLastWriteTimeUtc(objFilePath, obxItem.Modified);
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine("error:" + e.ToString());
                        }
                    }
                }
                else if (obxItem.Type == OBEXFILEITEMTYPE.OBEXFILE_FOLDER)
                {
                    if (bCopySubFolder)
                    {
                        string prefix;
                        if (mobilePath.EndsWith(@"\"))
                            prefix = mobilePath + obxItem.Name;
                        else
                            prefix = mobilePath + @"\" + obxItem.Name;

                        CopySubFolderToPC(prefix, objFilePath, bCopySubFolder, out hr);

                    }
                }
            }
        }

        /// <summary>
        /// The base folder gets a trailing separator so a sibling with a shared prefix does not
        /// match: with folder "C:\dst", "C:\dst2\a" fails, "C:\dst\..\evil" resolves to "C:\evil"
        /// and fails, and "C:\dst\a.jpg" passes. The test ignores case, and a path equal to the
        /// folder itself fails because it lacks the trailing separator.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        public void CopyFolderToPC(string mobilePath, string pcPath, bool bCopySubFolder, out int hr)
        {
            CopyFolderToPC(mobilePath, pcPath, bCopySubFolder, out hr, null);
        }

        /// <summary>
        /// The notify handler is attached before the try block and stays attached for every
        /// download in the recursion.
        /// </summary>
        public void CopyFolderToPC(string mobilePath, string pcPath, bool bCopySubFolder, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            hr = 0;
            Exception exception = null;

            StopGetThumbnail();
            if (handler != null)
                _obxDevice.OnNotify += handler;
            try
            {
                CopySubFolderToPC(mobilePath, pcPath, bCopySubFolder, out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());
                exception = ex;
            }
            if (handler != null)
                _obxDevice.OnNotify -= handler;

            StartGetThumbnail();
            if (exception != null) throw exception;
        }

        /// <summary>
        /// Returns true unless the device folder holds a file, not a folder, whose name matches
        /// exactly, with case, and whose modification time equals the local UTC last-write time.
        /// Sizes are not compared; for example, a same-named device file with a different time is
        /// sent again, and any non-picture file is never sent.
        /// </summary>
        private bool IsFileNeedToPut(ObexFileItemCollection fileList, FileInfo pcFile)
        {
            if (!IsImageFile(pcFile.Name)) return false;
            bool bRet = false;
            DateTime dt = File.GetLastWriteTimeUtc(pcFile.FullName);

            for (uint j = 0; j < fileList.Count; j++)
            {
                IObexFileItem fileItem = fileList.GetFileItem(j);
                if (fileItem.Type == OBEXFILEITEMTYPE.OBEXFILE_FOLDER) continue;

                if (pcFile.Name == fileItem.Name)
                {
                    if (dt == fileItem.Modified)
                    {
                        bRet = true;
                        break;
                    }
                    else
                    {
                        bRet = false;
                        break;
                    }

                }
            }
            if (!bRet)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing local folder returns silently with hr 0. With subfolders enabled, each local
        /// subfolder is created on the device, tolerating failures such as an existing folder, and
        /// copied recursively before the current folder's own files are sent. The device listing is
        /// taken once per folder, after the subfolders are handled.
        /// </summary>
        private void CopySubFolderToMobile(string mobilePath, string pcPath, bool bCopySubFolder, out int hr)
        {
            hr = 0;
            DirectoryInfo pcDir = new DirectoryInfo(pcPath);

            if (!pcDir.Exists)
                return;

            if (bCopySubFolder)
            {
                DirectoryInfo[] SubDirs = pcDir.GetDirectories();
                for (uint i = 0; i < SubDirs.GetLength(0); i++)
                {
                    try
                    {
                        _obxDevice.CreateFolder(mobilePath, SubDirs[i].Name, out hr);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("error:" + ex.ToString());
                    }
                    CopySubFolderToMobile(mobilePath + "\\" + SubDirs[i].Name, pcPath + Path.DirectorySeparatorChar + SubDirs[i].Name, bCopySubFolder, out hr);
                }
            }

            FileInfo[] objFiles = pcDir.GetFiles();
            ObexFileItemCollection fileList = _obxDevice.GetFileList(mobilePath, out hr);

            for (uint i = 0; i < objFiles.GetLength(0); i++)
            {
                FileInfo pcFile = objFiles[i];

                // True when the file needs to be sent.
                bool bFileNeedToPut = IsFileNeedToPut(fileList, pcFile);
                if (bFileNeedToPut)
                    this.PutFile(pcPath + Path.DirectorySeparatorChar + pcFile.Name, mobilePath, pcFile.Name, out hr);
            }
        }


        public void CopyFolderToMobile(string mobilePath, string pcPath, bool bCopySubFolder, out int hr)
        {
            CopyFolderToMobile(mobilePath, pcPath, bCopySubFolder, out hr, null);
        }
        /// <summary>
        /// hr reflects only the last device call made during the recursion, not every file sent.
        /// </summary>
        public void CopyFolderToMobile(string mobilePath, string pcPath, bool bCopySubFolder, out int hr, _IObexDeviceEvents_OnNotifyEventHandler handler)
        {
            hr = 0;
            Exception exception = null;

            StopGetThumbnail();
            try
            {
                if (handler != null)
                    _obxDevice.OnNotify += handler;
                CopySubFolderToMobile(mobilePath, pcPath, bCopySubFolder, out hr);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());
                exception = ex;
            }
            if (handler != null)
                _obxDevice.OnNotify -= handler;
            StartGetThumbnail();
            if (exception != null) throw exception;
        }

        /// <summary>
        /// Passes straight through to the device with no StopGetThumbnail bracketing and no
        /// exception handling.
        /// </summary>
        public ObexServiceCollection EnumServices()
        {
            return _obxDevice.EnumServices();
        }


    }
}
