using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using AMSEng;
using AMSEngStub;
using TALDENOR.BusinessLayer;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.CommonClasses;
using TALDENOR.DataLayer;
using Xunit;
using S = TALDENOR.Common.FONEnumerators.TransferStatus;

namespace TALDENOR.Tests
{
    /// <summary>
    /// Phone jobs run from DeviceClass as the screens run them, with DeviceIntraction joined to the
    /// engine stand-in through the fields InitializeAPI fills.
    /// </summary>
    [Collection("DataStore")]
    public sealed class DeviceClassTests : IDisposable
    {
        private readonly PhoneFolder _folder = new PhoneFolder();
        private readonly DeviceClass _device = DeviceClass.Instance;
        private readonly List<string> _lstEvents = new List<string>();
        private readonly List<DeviceObject> _lstDevices = new List<DeviceObject>();
        private bool _boolCancel;
        private bool _boolCancelAsked;
        private DeviceObject _objPhoneToLose;

        public DeviceClassTests()
        {
            Directory.CreateDirectory(_folder.Phones);
            DeviceIntraction.Instance.synchronizedAMSDevice = new PhoneMonitor(_folder.Phones);
            DeviceIntraction.Instance.synchronizedAMSPlugin = new PluginInfo(AMSPLUGINTYPE.PLUGIN_PROTOCOL, AMSPLUGINSUBTYPE.PLUGIN_SUB_OBEX);
            _device.UpdateDashBoardProgressBar += OnDashboardProgress;
            _device.UpdateAutoSynchControlProgressBar += OnAutoSyncProgress;
            _device.NotifyDashboardHidePreloader += OnHidePreloader;
            CommonClass.OnNotifyFileTransferCanceled += OnTransferCanceled;
        }

        public void Dispose()
        {
            _device.UpdateDashBoardProgressBar -= OnDashboardProgress;
            _device.UpdateAutoSynchControlProgressBar -= OnAutoSyncProgress;
            _device.NotifyDashboardHidePreloader -= OnHidePreloader;
            CommonClass.OnNotifyFileTransferCanceled -= OnTransferCanceled;
            foreach (DeviceObject objDevice in _lstDevices)
            {
                objDevice.AMSEngHelper.Close();
                if (Directory.Exists(objDevice.ThumbnailPath))
                    Directory.Delete(objDevice.ThumbnailPath, true);
            }
            _folder.Dispose();
        }

        #region Helpers

        private void OnDashboardProgress(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, S transferStatus,
            FONEnumerators.ErrorState errorState, double currentProgress, uint fileSize, ref bool continueNotification, ref byte lpDataBuffer)
        {
            // As the dashboard: its cancel button raises NotifyFileTransferCanceled, whose handler
            // makes the next progress answer stop.
            if (_boolCancel && transferStatus == S.InProgress)
                CommonClass.NotifyFileTransferCanceled();
            if (_boolCancelAsked)
                continueNotification = false;
            Record(transferStatus + " " + transferredTo + " " + errorState);
        }

        private void OnAutoSyncProgress(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, S transferStatus,
            FONEnumerators.ErrorState errorState, double currentProgress, uint fileSize, ref bool continueNotification, ref byte lpDataBuffer, ref bool cancelSynchronization)
        {
            cancelSynchronization = _boolCancel;
            if (_objPhoneToLose != null)
                _objPhoneToLose.ObexDevice.Close();
            Record(transferStatus + " " + errorState);
        }

        private void OnHidePreloader(List<DeviceFileObject> lstFiles, bool disconnectMobile, COMException comExcep)
        {
            Record(lstFiles == null ? "Disconnected " + disconnectMobile : string.Join(",", lstFiles.Select(f => f.Type + " " + f.Name).OrderBy(s => s)));
        }

        private void OnTransferCanceled()
        {
            _boolCancelAsked = true;
        }

        private void Record(string strEvent)
        {
            lock (_lstEvents)
                _lstEvents.Add(strEvent);
        }

        /// <summary>
        /// Waits for an event starting with strStart and gives it.
        /// </summary>
        private string WaitFor(string strStart)
        {
            for (int i = 0; i < 200; i++)
            {
                lock (_lstEvents)
                {
                    string strFound = _lstEvents.FirstOrDefault(s => s.StartsWith(strStart));
                    if (strFound != null)
                        return strFound;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(strStart + " not seen in: " + string.Join("; ", _lstEvents));
        }

        /// <summary>
        /// A phone with OBEX FTP and a Photos folder, as the search finds it.
        /// </summary>
        private DeviceObject Phone(string strPhotoPath = @"\Photos", string strServices = null)
        {
            string strFolder = _folder.AddPhone("Phone", 0x0012AB34CD56, strPhotoPath, strServices ?? CommonClass.UUIDObexFTP);
            PhoneFolder.Write(strFolder, Path.Combine("Photos", "a.jpg"), "picture a");
            PhoneFolder.Write(strFolder, Path.Combine("Photos", "notes.txt"), "text");
            Directory.CreateDirectory(Path.Combine(strFolder, "Photos", "Album"));
            DeviceObject objDevice = Conversion.Instance.ConvertToDeviceObject(new PhoneDevice(strFolder));
            _lstDevices.Add(objDevice);
            return objDevice;
        }

        private DeviceObject ConnectedPhone()
        {
            DeviceObject objDevice = Phone();
            int intResult;
            _device.AuthenticateDevice(objDevice, PhoneFolder.Passkey);
            _device.ConnectDevice(objDevice, out intResult);
            Assert.Equal(0, intResult);
            return objDevice;
        }

        private string PhoneFile(string strName)
        {
            return Path.Combine(_folder.Phones, "Phone", "Photos", strName);
        }

        #endregion

        [Fact]
        public void Search_ReportsAPhoneArrivingAndLeaving()
        {
            List<string> lstSeen = new List<string>();
            DeviceClass.UpdateSearchedDevicesListEventHandler handler = (operation, objDevice) =>
            {
                lock (lstSeen) lstSeen.Add(operation + " " + objDevice.Name + " " + objDevice.Address.ToString("X"));
            };
            _device.UpdateSearchedDevices += handler;
            try
            {
                _device.SwitchOnBluetoothAdapter();
                _device.MonitorDevices();
                string strPhone = _folder.AddPhone("Phone", 0x0012AB34CD56, @"\Photos", CommonClass.UUIDObexFTP);
                SpinWait.SpinUntil(() => { lock (lstSeen) return lstSeen.Count > 0; }, 10000);
                Directory.Delete(strPhone, true);
                SpinWait.SpinUntil(() => { lock (lstSeen) return lstSeen.Any(s => s.StartsWith("DeviceRemoval")); }, 10000);
                _device.StopDeviceSearch();
            }
            finally
            {
                _device.UpdateSearchedDevices -= handler;
            }

            // Each is reported once, and the phone that left is no longer listed.
            Assert.Equal(new[] { "DeviceArrival Phone 12AB34CD56", "DeviceRemoval Phone 12AB34CD56" }, lstSeen);
            Assert.DoesNotContain(CommonClass.LstBluetoothDevices, objDevice => objDevice.Address == 0x0012AB34CD56);
        }

        [Fact]
        public void Search_WithoutBluetoothAdapter_Throws()
        {
            DeviceIntraction.Instance.synchronizedAMSDevice = new PhoneMonitor(Path.Combine(_folder.Root, "NoAdapter"));

            COMException exception = Assert.Throws<COMException>(() => _device.SwitchOnBluetoothAdapter());

            Assert.Contains("0x44444444CUSTOMBTUNAVAILABLE", exception.Message);
        }

        [Fact]
        public void Connect_PairedPhone_GivesZero()
        {
            DeviceObject objDevice = ConnectedPhone();

            Assert.True(objDevice.AMSEngHelper.DeviceInfo.Authenticated);
            Assert.True(_device.GetConnectedStatus());
        }

        [Fact]
        public void Pair_WrongPasskey_Throws()
        {
            DeviceObject objDevice = Phone();

            Assert.Throws<COMException>(() => _device.AuthenticateDevice(objDevice, "0000"));
            Assert.False(objDevice.AMSEngHelper.DeviceInfo.Authenticated);
        }

        [Fact]
        public void Pair_RequestFromThePhone_TakesTheKeyFromVerifyPairingKey()
        {
            DeviceObject objDevice = Phone();
            string strAsked = null;
            DeviceClass.VerifyPairingKeyEventHandler handler = (DeviceObject pairingDevice, out string pairingCode, out bool boolContinue) =>
            {
                strAsked = pairingDevice.Name;
                pairingCode = PhoneFolder.Passkey;
                boolContinue = true;
            };
            _device.VerifyPairingKey += handler;
            int intResult;
            try
            {
                _device.ConnectDevice(objDevice, out intResult);
            }
            finally
            {
                _device.VerifyPairingKey -= handler;
            }

            Assert.Equal("Phone", strAsked);
            Assert.Equal(0, intResult);
            Assert.True(objDevice.AMSEngHelper.DeviceInfo.Authenticated);
        }

        [Fact]
        public void Connect_PhoneWithoutObexFtp_ThrowsAndPushObexSupportSendsTheSetupFile()
        {
            DeviceObject objDevice = Phone(strServices: "{00001105-0000-1000-8000-00805F9B34FB}");
            int intResult;
            _device.AuthenticateDevice(objDevice, PhoneFolder.Passkey);

            COMException exception = Assert.Throws<COMException>(() => _device.ConnectDevice(objDevice, out intResult));
            Assert.Contains("0x88888888CUSTOMOBEXFTP", exception.Message);

            // As the Windows Mobile screen's Send does after the prompt.
            _device.PushObexSupport();

            Assert.True(File.Exists(Path.Combine(_folder.Phones, "Phone", "ObexFTPSetup.cab")));
        }

        [Fact]
        public void Connect_PhoneWithoutPhotoPath_Throws()
        {
            DeviceObject objDevice = Phone(strPhotoPath: "");
            int intResult;
            _device.AuthenticateDevice(objDevice, PhoneFolder.Passkey);

            COMException exception = Assert.Throws<COMException>(() => _device.ConnectDevice(objDevice, out intResult));

            Assert.Contains("0x99999999PHOTOPATH", exception.Message);
        }

        [Fact]
        public void Browse_ListsFoldersAndImagesAndFetchesThumbnails()
        {
            DeviceObject objDevice = ConnectedPhone();

            CommonClass.NavigationPathOfMobile = @"\";
            _device.GetDeviceFiles();
            Assert.Equal("Folder Photos", WaitFor("Folder"));
            _lstEvents.Clear();
            CommonClass.NavigationPathOfMobile = @"\Photos";
            _device.GetDeviceFiles();
            Assert.Equal("Folder Album,Image a.jpg", WaitFor("Folder"));

            _device.FetchThumbnails(Path.DirectorySeparatorChar.ToString(), new List<string> { "a.jpg" });
            string strThumbnail = Path.Combine(objDevice.ThumbnailPath, "a.jpg");
            Assert.True(SpinWait.SpinUntil(() => File.Exists(strThumbnail), 10000));
        }

        [Fact]
        public void Send_PcFileReachesThePhone()
        {
            ConnectedPhone();
            string strSource = PhoneFolder.Write(_folder.Pc, "b.jpg", "picture b");

            _device.SendFileToDevice(strSource, @"\Photos", "b.jpg");

            Assert.Equal("InProgress Machine None", WaitFor("InProgress"));
            Assert.Equal("Notify Mobile None", WaitFor("Notify"));
            Assert.Equal("picture b", File.ReadAllText(PhoneFile("b.jpg")));
        }

        [Fact]
        public void Get_PhoneFileReachesThePc()
        {
            ConnectedPhone();
            string strTarget = Path.Combine(_folder.Pc, "a.jpg");

            _device.SendFileFromDevice(@"\Photos", "a.jpg", strTarget);

            Assert.Equal("Notify Machine None", WaitFor("Notify"));
            Assert.Equal("picture a", File.ReadAllText(strTarget));
        }

        [Fact]
        public void Send_CancelledDuringTransfer_EndsCancelled()
        {
            ConnectedPhone();
            string strSource = PhoneFolder.Write(_folder.Pc, "b.jpg", "picture b");
            _boolCancel = true;

            _device.SendFileToDevice(strSource, @"\Photos", "b.jpg");

            Assert.Equal("Cancel Mobile None", WaitFor("Cancel"));
            Assert.False(File.Exists(PhoneFile("b.jpg")));
        }

        [Fact]
        public void Send_MissingSourceFile_EndsInError()
        {
            ConnectedPhone();

            _device.SendFileToDevice(Path.Combine(_folder.Pc, "none.jpg"), @"\Photos", "none.jpg");

            Assert.Equal("Error Mobile Unknown", WaitFor("Error"));
        }

        [Fact]
        public void Get_ConnectionLost_EndsInDeviceNotFound()
        {
            ConnectedPhone().ObexDevice.Close();

            _device.SendFileFromDevice(@"\Photos", "a.jpg", Path.Combine(_folder.Pc, "a.jpg"));

            Assert.Equal("Error Machine DeviceNotFound", WaitFor("Error"));
        }

        [Fact]
        public void AutoSync_CopiesTheSyncFolderToThePc()
        {
            DeviceObject objDevice = ConnectedPhone();
            objDevice.SyncPath = @"\Photos";
            CommonClass.AutoSynchPathOnMachine = Path.Combine(_folder.Pc, "Phone");

            _device.SynchronizeMobilePhoneWithIXDAVIA(objDevice);

            Assert.Equal("InProgress None", WaitFor("InProgress"));
            Assert.Equal("Successful None", WaitFor("Successful"));
            Assert.Equal("picture a", File.ReadAllText(Path.Combine(CommonClass.AutoSynchPathOnMachine, "a.jpg")));
        }

        [Fact]
        public void AutoSync_Cancelled_EndsCancelled()
        {
            DeviceObject objDevice = ConnectedPhone();
            objDevice.SyncPath = @"\Photos";
            CommonClass.AutoSynchPathOnMachine = Path.Combine(_folder.Pc, "Phone");
            _boolCancel = true;

            _device.SynchronizeMobilePhoneWithIXDAVIA(objDevice);

            Assert.Equal("Cancelled None", WaitFor("Cancelled"));
            Assert.False(File.Exists(Path.Combine(CommonClass.AutoSynchPathOnMachine, "a.jpg")));
        }

        [Fact]
        public void AutoSync_MissingSyncFolder_Fails()
        {
            DeviceObject objDevice = ConnectedPhone();
            objDevice.SyncPath = @"\Gone";
            CommonClass.AutoSynchPathOnMachine = Path.Combine(_folder.Pc, "Phone");

            _device.SynchronizeMobilePhoneWithIXDAVIA(objDevice);

            Assert.Equal("Failed Unknown", WaitFor("Failed"));
        }

        [Fact]
        public void AutoSync_PhoneLostDuringTheSync_FailsWithDeviceNotFound()
        {
            DeviceObject objDevice = ConnectedPhone();
            PhoneFolder.Write(Path.Combine(_folder.Phones, "Phone"), Path.Combine("Photos", "b.jpg"), "picture b");
            objDevice.SyncPath = @"\Photos";
            CommonClass.AutoSynchPathOnMachine = Path.Combine(_folder.Pc, "Phone");
            _objPhoneToLose = objDevice;

            _device.SynchronizeMobilePhoneWithIXDAVIA(objDevice);

            // AutoSyncControl offers the reconnect for this state.
            Assert.Equal("Failed DeviceNotFound", WaitFor("Failed"));
        }

        [Fact]
        public void AutoSync_NotEnoughSpaceOnThePc_FailsWithoutCopying()
        {
            DeviceObject objDevice = ConnectedPhone();
            PhoneFolder.Write(Path.Combine(_folder.Phones, "Phone"), Path.Combine("Photos", "big.jpg"), new string('x', 2 << 20));
            objDevice.SyncPath = @"\Photos";
            // A drive of 1 MB: a tmpfs mounted in the test folder (as root). Mono lists as drives
            // only the mounts whose source is a path, so the source is named like one.
            string strDrive = Path.Combine(_folder.Pc, "Drive");
            Directory.CreateDirectory(strDrive);
            Process objMount = Process.Start(new ProcessStartInfo("mount", "-t tmpfs -o size=1m /TALDENOR.Tests " + strDrive) { UseShellExecute = false });
            objMount.WaitForExit();
            Assert.Equal(0, objMount.ExitCode);
            try
            {
                CommonClass.AutoSynchPathOnMachine = Path.Combine(strDrive, "Phone");

                _device.SynchronizeMobilePhoneWithIXDAVIA(objDevice);

                Assert.Equal("Failed DestinationOutofMemory", WaitFor("Failed"));
                Assert.False(Directory.Exists(CommonClass.AutoSynchPathOnMachine));
            }
            finally
            {
                Process.Start(new ProcessStartInfo("umount", strDrive) { UseShellExecute = false }).WaitForExit();
            }
        }

        [Fact]
        public void Delete_RemovesTheFileFromThePhone()
        {
            ConnectedPhone();

            _device.DeleteFileFromMobileDevice(@"\Photos", "a.jpg");

            Assert.False(File.Exists(PhoneFile("a.jpg")));
        }

        [Fact]
        public void Disconnect_RemovesPairingUnlessAutoConnect()
        {
            DeviceObject objDevice = ConnectedPhone();

            _device.DisconnectDevice(true);
            WaitFor("Disconnected True");
            Assert.True(objDevice.AMSEngHelper.DeviceInfo.Authenticated);
            _lstEvents.Clear();
            _device.DisconnectDevice(false);
            WaitFor("Disconnected True");

            Assert.False(objDevice.AMSEngHelper.DeviceInfo.Authenticated);
            Assert.False(objDevice.AMSEngHelper.DeviceInfo.Connected);
        }

        [Fact]
        public void Reconnect_AfterTheConnectionIsLost_ConnectsAgain()
        {
            DeviceObject objDevice = ConnectedPhone();
            objDevice.ObexDevice.Close();
            Assert.False(_device.GetConnectedStatus());

            _device.ReconnectDevice();

            Assert.True(_device.GetConnectedStatus());
        }
    }
}
