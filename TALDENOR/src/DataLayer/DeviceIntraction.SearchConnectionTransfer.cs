using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using AMSEng;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.CommonClasses;

namespace TALDENOR.DataLayer
{
    /// <summary>
    /// Device Interaction class: device search, connection and the transfer workers.
    /// </summary>
    public partial class DeviceIntraction
    {
        #region "Device search"

        /// <summary>
        /// Starts monitoring: each phone arriving or leaving reaches OnDeviceArrivalRemovalEvent.
        /// </summary>
        public override void MonitorDevices()
        {
            // Detached first, so a repeated search does not handle each event twice.
            synchronizedAMSDevice.OnDeviceEvent -= new _IAMSDeviceEnumEvents_OnDeviceEventEventHandler(OnDeviceArrivalRemovalEvent);
            synchronizedAMSDevice.OnDeviceEvent += new _IAMSDeviceEnumEvents_OnDeviceEventEventHandler(OnDeviceArrivalRemovalEvent);
            synchronizedAMSDevice.StartMonitor();
        }

        /// <summary>
        /// Stops the running search and starts a new one.
        /// </summary>
        public override void SearchDevicesAgain()
        {
            StopDeviceSearch();
            MonitorDevices();
        }

        /// <summary>
        /// Stops monitoring, waiting up to _timeToWait for the engine, and detaches the handler.
        /// </summary>
        public override void StopDeviceSearch()
        {
            synchronizedAMSDevice.StopMonitor(_timeToWait);
            synchronizedAMSDevice.OnDeviceEvent -= new _IAMSDeviceEnumEvents_OnDeviceEventEventHandler(OnDeviceArrivalRemovalEvent);
        }

        #endregion

        #region "Connection"

        /// <summary>
        /// Connects the device over OBEX; it becomes the current device. A pairing request from the
        /// phone during the connection reaches ObexDevice_OnAuthenticate.
        /// </summary>
        /// <param name="objObexDevice">Device to connect to.</param>
        /// <param name="intResultConnect">Result of the engine; 0 when connected.</param>
        public override void ConnectDevice(DeviceObject objObexDevice, out int intResultConnect)
        {
            _AMSEngHelpInstance = objObexDevice.AMSEngHelper;
            _AMSEngHelpInstance.SetProtocol(synchronizedAMSPlugin);
            _AMSEngHelpInstance.Connect(out intResultConnect, new _IObexDeviceEvents_OnAuthenticateEventHandler(ObexDevice_OnAuthenticate));

            // The UI matches these codes to offer the OBEX FTP setup for the phone.
            if (!DoesDeviceSupportObexFTP(_AMSEngHelpInstance))
            {
                throw new COMException("Obex FTP Service Missing ! {HRESULT:0x88888888CUSTOMOBEXFTP}");
            }

            if (!DoesDeviceHasValidPhotoPath(_AMSEngHelpInstance.PhotoPath))
            {
                throw new COMException("Photo Path Missing ! {HRESULT:0x99999999PHOTOPATH}");
            }
        }

        /// <summary>
        /// Connects the current device again after its connection was lost. Running transfers are
        /// stopped first, and a pairing request from the phone meanwhile is refused.
        /// </summary>
        internal void ReconnectDevice()
        {
            ForceClosure();
            _boolIsDeviceBeingReconnected = true;
            try
            {
                Int32 outParam;
                _AMSEngHelpInstance.Close();
                _AMSEngHelpInstance.Connect(out outParam, new _IObexDeviceEvents_OnAuthenticateEventHandler(ObexDevice_OnAuthenticate));
            }
            finally
            {
                _boolIsDeviceBeingReconnected = false;
            }
        }

        #endregion

        #region "Transfer workers"

        /// <summary>
        /// Sends a machine file to the device: arguments {machine file, device folder, name}.
        /// </summary>
        void _workerFileTransferToDevice_DoWork(object sender, DoWorkEventArgs e)
        {
            List<object> lstArguments = (List<object>)e.Argument;
            _lstDoWorkEventArgsForTansferToMobile.Add(lstArguments);
            RunDashboardTransfer(_workerFileTransferToDevice, delegate(_IObexDeviceEvents_OnNotifyEventHandler handler)
            {
                Int32 outParam;
                _AMSEngHelpInstance.PutFile((string)lstArguments[0], (string)lstArguments[1], (string)lstArguments[2], out outParam, handler);
            });
        }

        /// <summary>
        /// Notifies the dashboard of the file sent to the device.
        /// </summary>
        void _workerFileTransferToDevice_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            List<object> lstArguments = _lstDoWorkEventArgsForTansferToMobile[0];
            _lstDoWorkEventArgsForTansferToMobile.Clear();
            NotifyDashboardTransferEnd((string)lstArguments[0], (string)lstArguments[2], FONEnumerators.TransferredTo.Mobile);
        }

        /// <summary>
        /// Gets a device file to the machine: arguments {device folder, machine file, device name}.
        /// </summary>
        void _workerFileTransferToMachine_DoWork(object sender, DoWorkEventArgs e)
        {
            List<object> lstArguments = (List<object>)e.Argument;
            _lstDoWorkEventArgsForTansferToMachine.Add(lstArguments);
            RunDashboardTransfer(_workerFileTransferToMachine, delegate(_IObexDeviceEvents_OnNotifyEventHandler handler)
            {
                Int32 outParam;
                _AMSEngHelpInstance.GetFile((string)lstArguments[0], (string)lstArguments[2], (string)lstArguments[1], out outParam, handler);
            });
        }

        /// <summary>
        /// Notifies the dashboard of the file got on the machine.
        /// </summary>
        void _workerFileTransferToMachine_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            List<object> lstArguments = _lstDoWorkEventArgsForTansferToMachine[0];
            _lstDoWorkEventArgsForTansferToMachine.Clear();
            string strMachineFile = (string)lstArguments[1];
            NotifyDashboardTransferEnd(strMachineFile, Path.GetFileName(strMachineFile), FONEnumerators.TransferredTo.Machine);
        }

        /// <summary>
        /// Copies the device's sync folder to CommonClass.AutoSynchPathOnMachine, unless the drive
        /// holding that folder has less free space than the sync folder takes: the run then fails
        /// with DestinationOutofMemory. The outcome is left for
        /// _workerAutoSynchMobile_RunWorkerCompleted: a cancel is sent as its error notification
        /// with the status Cancelled.
        /// </summary>
        void _workerAutoSynchMobile_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceObject objDeviceToSync = (DeviceObject)e.Argument;
            _boolIsTransferAllCancelled = false;
            boolCancelSynchronization = false;
            _strTransferredFilePath = CommonClass.AutoSynchPathOnMachine;
            _strTransferredFileName = objDeviceToSync.SyncPath;
            try
            {
                if (GetFolderSize(objDeviceToSync.SyncPath) > GetMachineFreeSpace(CommonClass.AutoSynchPathOnMachine))
                {
                    _boolIsTransferAllInErrorState = true;
                    _enumTransferStatus = FONEnumerators.TransferStatus.Failed;
                    _enumErrorState = FONEnumerators.ErrorState.DestinationOutofMemory;
                }
                else
                {
                    Int32 outParam;
                    objDeviceToSync.AMSEngHelper.CopyFolderToPC(objDeviceToSync.SyncPath, CommonClass.AutoSynchPathOnMachine, true, out outParam, GetTransferNotifyHandler(_workerAutoSynchMobile, FONEnumerators.ProgressNotifier.AutoSync));
                }
            }
            catch (Exception Ex)
            {
                _boolIsTransferAllInErrorState = true;
                _enumTransferStatus = FONEnumerators.TransferStatus.Failed;
                _enumErrorState = GetTransferErrorState(Ex);
            }

            if (_boolIsTransferAllCancelled)
            {
                _boolIsTransferAllInErrorState = true;
                _enumTransferStatus = FONEnumerators.TransferStatus.Cancelled;
                _enumErrorState = FONEnumerators.ErrorState.None;
            }
        }

        /// <summary>
        /// Free bytes on the machine drive holding the path: the drive whose root is the longest
        /// start of the path.
        /// </summary>
        long GetMachineFreeSpace(string strPath)
        {
            string strFullPath = Path.GetFullPath(strPath) + Path.DirectorySeparatorChar;
            DriveInfo objDriveHolding = null;
            int intRootLength = 0;
            foreach (DriveInfo objDrive in DriveInfo.GetDrives())
            {
                string strRoot = objDrive.RootDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (strRoot.Length > intRootLength && strFullPath.StartsWith(strRoot, StringComparison.OrdinalIgnoreCase))
                {
                    objDriveHolding = objDrive;
                    intRootLength = strRoot.Length;
                }
            }
            return objDriveHolding.AvailableFreeSpace;
        }

        /// <summary>
        /// Runs one dashboard transfer and records whether it failed or was cancelled.
        /// </summary>
        /// <param name="worker">The worker running the transfer.</param>
        /// <param name="transfer">The engine call, given the progress handler.</param>
        void RunDashboardTransfer(BackgroundWorker worker, Action<_IObexDeviceEvents_OnNotifyEventHandler> transfer)
        {
            _boolIsFileTransferCancelled = false;
            _boolIsFileTransferInErrorState = false;
            try
            {
                transfer(GetTransferNotifyHandler(worker, FONEnumerators.ProgressNotifier.Dashboard));
            }
            catch (Exception Ex)
            {
                // A transfer stopped on request may end with an engine error: it stays a cancel.
                _boolIsFileTransferInErrorState = !_boolIsFileTransferCancelled;
                _enumErrorState = GetTransferErrorState(Ex);
            }
        }

        /// <summary>
        /// Sends the end of a dashboard transfer: Cancel, Error, or Notify for a finished file.
        /// </summary>
        void NotifyDashboardTransferEnd(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo)
        {
            bool cancelSynchronization = false;
            if (_boolIsFileTransferCancelled)
            {
                if (NotifyTransferCanceled != null)
                {
                    NotifyTransferCanceled(filePath, fileName, transferredTo, FONEnumerators.TransferStatus.Cancel, FONEnumerators.ErrorState.None, FONEnumerators.ProgressNotifier.Dashboard, ref cancelSynchronization);
                }
            }
            else if (_boolIsFileTransferInErrorState)
            {
                if (NotifyTransferError != null)
                {
                    NotifyTransferError(filePath, fileName, transferredTo, FONEnumerators.TransferStatus.Error, _enumErrorState, FONEnumerators.ProgressNotifier.Dashboard, ref cancelSynchronization);
                }
            }
            else if (NotifyTransferComplete != null)
            {
                NotifyTransferComplete(filePath, fileName, transferredTo, FONEnumerators.TransferStatus.Notify, FONEnumerators.ErrorState.None, FONEnumerators.ProgressNotifier.Dashboard, ref cancelSynchronization);
            }

            _enumErrorState = FONEnumerators.ErrorState.None;
        }

        /// <summary>
        /// Gives the engine progress handler of a transfer: each notification goes to the
        /// subscribers of NotifyTransferProgress for the given screen, and the transfer stops when
        /// they ask to or ForceClosure cancels the worker.
        /// </summary>
        _IObexDeviceEvents_OnNotifyEventHandler GetTransferNotifyHandler(BackgroundWorker worker, FONEnumerators.ProgressNotifier notifier)
        {
            return delegate(EVENTTYPE eventType, string szSourceFile, string szTargetFile, ref byte lpDataBuffer, uint dwCurLength, uint dwTotalLength, ref bool bContinue)
            {
                OnTransferNotify(eventType, szSourceFile, szTargetFile, ref lpDataBuffer, dwCurLength, dwTotalLength, ref bContinue);
                if (NotifyTransferProgress != null)
                {
                    NotifyTransferProgress(eventType, szSourceFile, szTargetFile, dwCurLength, dwTotalLength, ref bContinue, ref lpDataBuffer, FONEnumerators.TransferStatus.InProgress, FONEnumerators.ErrorState.None, notifier, ref boolCancelSynchronization);
                }

                if (!bContinue || boolCancelSynchronization || worker.CancellationPending)
                {
                    bContinue = false;
                    if (notifier == FONEnumerators.ProgressNotifier.Dashboard)
                    {
                        _boolIsFileTransferCancelled = true;
                    }
                    else
                    {
                        _boolIsTransferAllCancelled = true;
                    }
                }
            };
        }

        /// <summary>
        /// Error state of a failed transfer: DeviceNotFound when the connection is lost, otherwise
        /// Unknown with the exception kept in excepUnhandledDuringTransfer.
        /// </summary>
        FONEnumerators.ErrorState GetTransferErrorState(Exception exception)
        {
            string strMessage = exception.Message.ToLowerInvariant();
            if (exception is COMException && (strMessage.Contains("0x80072745") || strMessage.Contains("0x80072746") || strMessage.Contains("0x80070490")))
            {
                return FONEnumerators.ErrorState.DeviceNotFound;
            }

            excepUnhandledDuringTransfer = exception;
            return FONEnumerators.ErrorState.Unknown;
        }

        #endregion
    }
}
