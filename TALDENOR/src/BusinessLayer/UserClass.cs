using System;
using System.Collections.Specialized;
using TALDENOR.BusinessObjects;
using TALDENOR.DataLayer;
using System.IO;
using TALDENOR.CommonClasses;
using TALDENOR.ErrorHandling;

namespace TALDENOR.BusinessLayer
{
    /// <summary>
    /// Provides all the functions related to users to global classes
    /// </summary>
    public class UserClass
    {
        /// <summary>
        /// Instance dataLoader is used so that the access to the Common Instance doesnot happen for multiple time
        /// </summary>
        private InstanceManager DataLoaderInstance = InstanceManager.Instance;

        /// <summary>
        /// Static constructor. Makes sure the user interaction singleton is initialised.
        /// </summary>
        static UserClass()
        {
            TALDENOR.DataLayer.UserIntraction userInstance = TALDENOR.DataLayer.UserIntraction.Instance;
        }

        /// <summary>
        /// Constructor
        /// </summary> 
        public UserClass()
        {
        }

        /// <summary>
        /// Determines whether the given profile already exists in the machine.
        /// </summary>
        /// <param name="profileName">Name of the profile to be created.</param>
        /// <returns>True if the profile exists else false.</returns>
        public bool DoesProfileNameExists(string profileName)
        {
            return DataLoaderInstance.deviceIntraction.DoesProfileNameExists(profileName);
        }

        /// <summary>
        /// Removes the partnership of one mobile based on the passed address of the mobile.
        /// </summary>
        /// <param name="address">System type address of the mobile.</param>
        /// <returns>True if delete is successful else false.</returns>
        public bool DeleteMobileProfile(string address)
        {
            return DataLoaderInstance.dataIntraction.DeleteMobileProfile(address);
        }

        

        /// <summary>
        /// Makes sure the folder of the mobile exists on the machine, creating it with access for all users if needed.
        /// </summary>
        /// <param name="strMobileFolderOnMchine">Path of the folder of the mobile</param>
        /// <returns>True if the folder exists or was created, false otherwise</returns>
        public bool RestoreMobileFolderOnMchine(string strMobileFolderOnMchine)
        {
            bool result = false;
            RestoreData objBackupData = RestoreData.Instance;

            try
            {              
                if (!Directory.Exists(strMobileFolderOnMchine))
                {
                    Directory.CreateDirectory(strMobileFolderOnMchine);
                    objBackupData.AddDirectorySecurity(strMobileFolderOnMchine);
                    result = true;
                }
                else
                {
                    result = true;
                }
            }

            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
                result = false;
            }
            
            return result;
        }

        #region "Profile MANAGEMENT Related Functions"

        #endregion

        #region "APPLYING SETTINGS"
        #region "HELP MANUAL TAB"


        #endregion

        #region "SETUP TAB"
        #region "CUSTOM PARTNERSHIP"
        #region "Partnership Settings Page"

        /// <summary>
        /// Function Saves the Device related additional details
        /// </summary>
        /// <param name="objectDeviceSettings">Custom settings to be applied at the device</param>
        /// <returns>True if succesful</returns>
        public bool SaveDeviceAttributes(DeviceSettings objectDeviceSettings)
        {
            NameValueCollection deviceAttributes = new NameValueCollection();
            deviceAttributes.Add("Address", objectDeviceSettings.DeviceAddress.ToString());
            deviceAttributes.Add("Name", objectDeviceSettings.DeviceName);
            deviceAttributes.Add("CustomName", objectDeviceSettings.CustomDeviceName);
            deviceAttributes.Add("IsAutoSync", objectDeviceSettings.IsAutoSync.ToString());
            deviceAttributes.Add("IsAutoConnect", objectDeviceSettings.IsAutoConnect.ToString());
            deviceAttributes.Add("SyncPath", objectDeviceSettings.SyncPath);
            deviceAttributes.Add("DashboardVisualCue", objectDeviceSettings.ShowDashboardVisualCue.ToString());

            return DataLoaderInstance.cacheFactory.SaveDeviceAttributes(objectDeviceSettings.DeviceAddress, objectDeviceSettings.CustomDeviceName, deviceAttributes);
        }

        /// <summary>
        /// Function is used to update the device name
        /// </summary>
        /// <param name="objectDeviceSettings"> Custom Settings to be applied at device</param>
        /// <returns>True if successful</returns>
        public bool UpdateDeviceName(DeviceSettings objectDeviceSettings)
        {
            NameValueCollection deviceAttributes = new NameValueCollection();
            deviceAttributes.Add("Address", objectDeviceSettings.DeviceAddress.ToString());
            deviceAttributes.Add("Name", objectDeviceSettings.DeviceName);
            return DataLoaderInstance.cacheFactory.UpdateDeviceName(objectDeviceSettings.DeviceAddress, deviceAttributes);
        }
        #endregion
        #endregion

        #endregion
        #endregion
        public bool IsNewInstallation()
        {
            bool result = false;
            try
            {
                result = DataLoaderInstance.deviceIntraction.IsNewInstallation();
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
            return result;
        }

        #region "DEVICES RELATED FUNCTION"
        /// <summary>
        /// Function is used to rename the folder of a device
        /// </summary>
        /// <param name="_strOldFileName">Current name</param>
        /// <param name="_strNewFileName">New name</param>
        /// <returns>True if successful</returns>
        public bool IsFileRenamed(string _strOldFileName, string _strNewFileName)
        {
            return DataLoaderInstance.deviceIntraction.File_rename(_strOldFileName, _strNewFileName);
        }

        #endregion
    }
}
