using System;
using System.IO;

namespace TALDENOR.CommonClasses
{
    /// <summary>
    /// Paths of the application's data: one folder per machine, shared by all its users.
    /// </summary>
    public class CommonDataFunctions
    {
        /// <summary>
        /// Folder holding all the data of the application. The paths below are taken from it.
        /// </summary>
        public static string MainFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TALDENOR");

        /// <summary>
        /// Folder of the XML data files.
        /// </summary>
        public static string strXMLPath
        {
            get { return Path.Combine(MainFolder, "XML"); }
        }

        /// <summary>
        /// Folder of the other data of the application (the error log).
        /// </summary>
        public static string strAppDataPath
        {
            get { return Path.Combine(MainFolder, "AppData"); }
        }

        /// <summary>
        /// File storing the profiles of the devices.
        /// </summary>
        public static string DeviceFile
        {
            get { return Path.Combine(strXMLPath, "Devices.xml"); }
        }

        /// <summary>
        /// Text file telling of a device update.
        /// </summary>
        public static string DeviceStatusFile
        {
            get { return Path.Combine(strXMLPath, "DeviceStatus.txt"); }
        }
    }
}
