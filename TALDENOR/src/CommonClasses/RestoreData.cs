using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using TALDENOR.ErrorHandling;
using TALDENOR.DataLayer;
using System.Windows;

namespace TALDENOR.CommonClasses
{
    public class RestoreData
    {
        private static RestoreData restoreData = new RestoreData();

        /// <summary>
        /// Instance of this class which is returned by calling RestoreData.Instance
        /// </summary>
        public static RestoreData Instance
        {
            get
            {
                return restoreData;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RestoreData()
        {
        }

        /// <summary>
        /// Function checks whether all the files are present required for this class are present.
        /// </summary>
        /// <returns>True if all files are present at the required path, false otherwise.</returns>
        public bool CheckAllDataFiles()
        {
            try
            {
                

                if (!Directory.Exists(CommonDataFunctions.MainFolder))
                {
                    Directory.CreateDirectory(CommonDataFunctions.MainFolder);
                    AddDirectorySecurity(CommonDataFunctions.MainFolder);
                }

                if (!Directory.Exists(CommonDataFunctions.strXMLPath))
                {
                    Directory.CreateDirectory(CommonDataFunctions.strXMLPath);
                    AddDirectorySecurity(CommonDataFunctions.strXMLPath);
                }

                if (!Directory.Exists(CommonDataFunctions.strAppDataPath))
                {
                    Directory.CreateDirectory(CommonDataFunctions.strAppDataPath);
                    AddDirectorySecurity(CommonDataFunctions.strAppDataPath);
                }
                
                RestoreDataFileIfNotExist();
            }
            catch (DirectoryNotFoundException dex)
            {
                ExceptionLogger.AppendToLog(dex);
                return false;
            }
            catch (IOException iex)
            {
                ExceptionLogger.AppendToLog(iex);
                return false;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Function is used if the restoreData File is not available and the function creates the restoreData File again.
        /// </summary>
        private void RestoreDataFileIfNotExist()
        {           
            string strDeviceListPath = CommonDataFunctions.DeviceFile;
            if (!File.Exists(strDeviceListPath))
            {
                CreateXMLFile(strDeviceListPath);
                AddDirectorySecurity(strDeviceListPath);
            }
        }

       

        /// <summary>
        /// Function Creates XML file.
        /// </summary>
        /// <param name="fileToCreate">FileName to be created name.</param>
        private void CreateXMLFile(string fileToCreate)
        {
            FileStream fs = new FileStream(fileToCreate, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            try
            {
                sw.Write(GetFileData(fileToCreate));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sw.Close();
                fs.Close();
                sw.Dispose();
                fs.Dispose();
            }
        }

        /// <summary>
        /// Function returns the data to be saved as file based on the FileName.
        /// </summary>
        /// <param name="filePath">Name of the file for which the contents has to be generated.</param>
        /// <returns>string with filedata to be saved as file.</returns>
        private string GetFileData(string filePath)
        {
            StringBuilder sbFileData = new StringBuilder();

            try
            {
               
                if (filePath.Contains(Path.GetFileName(CommonDataFunctions.DeviceFile)))
                {
                    string version = CommonClass.AppVersion;
                    sbFileData.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><DataRoot Version=\"" + version + "\">");
                    sbFileData.Append("</DataRoot>");
                }
            }

            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }

            return sbFileData.ToString();
        }

        /// <summary>
        /// Function lets all the users of the machine read and write the file or folder based on the filename.
        /// </summary>
        /// <param name="FileName">File to which File access must be given.</param>
        public void AddDirectorySecurity(string FileName)
        {
            // The built-in Users group by its well-known SID, whose name differs by language.
            SecurityIdentifier usersGroup = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            FileSystemRights rights = FileSystemRights.Modify;
            AccessControlType control = AccessControlType.Allow;
            // Create a new DirectoryInfo object.
            DirectoryInfo dirInfo = new DirectoryInfo(FileName);
            // Get a DirectorySecurity object that represents the current security settings.
            DirectorySecurity dirSecurity = dirInfo.GetAccessControl();
            // Add the FileSystemAccessRule to the security settings.  
            if (dirSecurity.AreAccessRulesCanonical)
            {
                dirSecurity.AddAccessRule(new FileSystemAccessRule(usersGroup, rights, control));
                // Set the new access settings.
                dirInfo.SetAccessControl(dirSecurity);
            }
        }

        public void LoadCacheData()
        {
            DataIntraction dataIntraction = DataIntraction.Instance;

            XmlDocument tempXmlDevicesCache = dataIntraction.LoadXMLFile(CommonDataFunctions.DeviceFile);
            if (tempXmlDevicesCache == null || tempXmlDevicesCache.DocumentElement == null)
            {
                try
                {
                    File.Delete(CommonDataFunctions.DeviceFile);
                    Exception ex = new Exception("LoadCacheData");
                    throw ex;
                }
                catch (Exception ex)
                {
                    ExceptionLogger.AppendToLog(ex);
                    return;
                }
            }

            CacheFactory.XmlDevicesListDocument = tempXmlDevicesCache;
        }

    }
}
