/*
 * Keeps the device list as a shared static XML document that a background thread loads from the
 * device file, and reloads it when files in the XML folder are created, deleted or renamed. The
 * constructor and the watcher handlers all load through FillCache, which starts a new loader only
 * when the previous one is not running, waiting or stopping. SaveDeviceAttributes and
 * UpdateDeviceName edit the cached list, store it back and pass it to DataIntraction to be written
 * out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Windows;
using System.Xml;
using TALDENOR.CommonClasses;
using TALDENOR.BusinessObjects;
using TALDENOR.ErrorHandling;
using System.Collections.Specialized;


namespace TALDENOR.DataLayer
{
    public class CacheFactory
    {
        /// <summary>
        /// Created when the type is first used, which runs the constructor once: the first load is
        /// started and the watcher set up before any caller gets the instance.
        /// </summary>
        public static CacheFactory cacheFactory = new CacheFactory();
        public static CacheFactory Instance
        {
            get
            {
                return cacheFactory;
            }
        }

        private DataIntraction DataIntractionInstance = DataIntraction.Instance;
        /// <summary>
        /// The latest loader thread; FillCache reads its state to decide whether another is needed,
        /// and the loader checks its own state through it.
        /// </summary>
        private Thread _threadGetDataForCache;
        /// <summary>
        /// Guards the check-and-start in FillCache, which is called from the constructor and from
        /// watcher events on pool threads, so two callers cannot both see no active loader and
        /// start two.
        /// </summary>
        private object objFillCacheLocker = new object();
        private static XmlDocument _xmlDevicesListDocument;
        private static XmlDocument _xmlConfigurationDocument;


        private CacheFactory()
        {
            this.FillCache();
            // Only Created, Deleted and Renamed are subscribed, so rewriting a file's contents in
            // place does not by itself trigger a reload.
            FileSystemWatcher xmlFileWatcher = new FileSystemWatcher();
            xmlFileWatcher.Path = CommonDataFunctions.strXMLPath;
            xmlFileWatcher.Created += new FileSystemEventHandler(fileWatcher_Created);
            xmlFileWatcher.Deleted += new FileSystemEventHandler(fileWatcher_Deleted);
            xmlFileWatcher.Renamed += new RenamedEventHandler(fileWatcher_Renamed);
            xmlFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// This methods is used to fill the cache with latest device list xml file data
        /// </summary>
        public void FillCache()
        {
            lock (objFillCacheLocker)
            {
                // The first call finds no thread and starts one; a call arriving while it is
                // Running or in WaitSleepJoin is dropped, not queued, so a burst of file events
                // during a load adds no reload; once it has Stopped, the next call starts a fresh
                // thread.
                if (_threadGetDataForCache == null || (
                    _threadGetDataForCache.ThreadState != ThreadState.Running &&
                    _threadGetDataForCache.ThreadState != ThreadState.StopRequested &&
                    _threadGetDataForCache.ThreadState != ThreadState.AbortRequested &&
                    _threadGetDataForCache.ThreadState != ThreadState.WaitSleepJoin)
                    )
                {
                    _threadGetDataForCache = new Thread(LoadCacheDataInThread);
                    // The COM components in the engine require that the 
                    // the engine runs in a STAThread -Across AppDomains
                    _threadGetDataForCache.SetApartmentState(ApartmentState.STA);
                    // Start returns at once, so the cached document may still be the old one, or
                    // null, when FillCache returns.
                    _threadGetDataForCache.Start();
                }
            }
        }

        /// <summary>
        /// This method is called in the thread method to do the work of retriving the list of OPXC devices
        /// to be added to the cache list
        /// </summary>
        public void LoadCacheDataInThread()
        {
            //check and restore
            bool isDeviceFileExists = File.Exists(CommonDataFunctions.DeviceFile);
            // When the device file is missing, RestoreData is asked to check the data files before
            // the load is tried.
            if (!isDeviceFileExists)
            {
                RestoreData FileRestoreDataInstance = RestoreData.Instance;
                FileRestoreDataInstance.CheckAllDataFiles();
            }
            _xmlDevicesListDocument = DataIntractionInstance.LoadXMLFile(CommonDataFunctions.DeviceFile);
            ExceptionLogger.AppendToLog("");

            if (_threadGetDataForCache.ThreadState != ThreadState.WaitSleepJoin)
            {
                // A null or rootless document is treated as unusable: the device file is deleted
                // so the next load finds it missing and goes through the restore step, and an
                // exception is thrown and caught only to put a record in the log; a failed delete
                // is logged instead.
                if (_xmlDevicesListDocument == null || _xmlDevicesListDocument.DocumentElement == null)
                {
                    try
                    {
                        File.Delete(CommonDataFunctions.DeviceFile);
                        Exception ex = new Exception("LoadCacheDataInThread");
                        throw ex;
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.AppendToLog(ex);
                    }
                }
            }
        }

        private void fileWatcher_Renamed(object sender, System.IO.RenamedEventArgs e)
        {
            try
            {
                this.FillCache();
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Any deletion in the folder, whatever the file, clears the cached configuration document,
        /// so XmlConfigurationDocument returns empty documents until a new one is assigned.
        /// </summary>
        private void fileWatcher_Deleted(object sender, System.IO.FileSystemEventArgs e)
        {

            this.FillCache();
            //if configuration file is deleted as well
            _xmlConfigurationDocument = null;
        }

        private void fileWatcher_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            this.FillCache();
        }

        private void fileWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            this.FillCache();
            ProcessNewDevice(e);
        }

        private void ProcessNewDevice(FileSystemEventArgs fileSystemArgs)
        {
            // Name is the file's path relative to the watched folder, compared with the status
            // file's name alone; other files are left in place and a failed delete is only logged.
            if (fileSystemArgs.Name == Path.GetFileName(CommonDataFunctions.DeviceStatusFile))
            {
                //delete the device update text file
                try
                {
                    File.Delete(CommonDataFunctions.DeviceStatusFile);
                }
                catch (Exception ex)
                {
                    ExceptionLogger.AppendToLog(ex);
                }
            }
        }

        /// <summary>
        /// With nothing loaded, each get returns a new empty XmlDocument, so edits to that instance
        /// are lost unless it is assigned back through the setter, as the save methods do.
        /// </summary>
        public static XmlDocument XmlDevicesListDocument
        {
            get
            {
                if (_xmlDevicesListDocument == null)
                {
                    return new XmlDocument();
                }
                else
                {
                    return _xmlDevicesListDocument;
                }
            }
            set
            {
                _xmlDevicesListDocument = value;
            }
        }

        public static XmlDocument XmlConfigurationDocument
        {
            get
            {
                if (_xmlConfigurationDocument == null)
                {
                    return new XmlDocument();
                }
                else
                {
                    return _xmlConfigurationDocument;
                }
            }
            set
            {
                _xmlConfigurationDocument = value;
            }
        }

        /// <summary>
        /// Saves the Devices.xml file. Executes at end of LogCollection or FirmwareUpdate
        /// </summary>
        public bool SaveDeviceAttributes(ulong address, string customName, NameValueCollection nameValueCollection)
        {
            // Looks the device up by address first and overwrites the given attributes; otherwise
            // it looks for a device with the same custom name and, finding none, appends a new
            // Device element; true means the document changed and a save was started.
            bool returnValue = false;

            XmlDocument xmlDevicesDocument = CacheFactory.XmlDevicesListDocument;
            // The getter never returns null, so this branch always runs; with no loaded file the
            // document is empty and gets the root element that the data file starts with.
            if (xmlDevicesDocument != null)
            {
                XmlElement deviceElement;
                XmlElement rootElement = xmlDevicesDocument.DocumentElement;
                if (rootElement == null)
                {
                    rootElement = xmlDevicesDocument.CreateElement("DataRoot");
                    rootElement.SetAttribute("Version", CommonClass.AppVersion);
                    xmlDevicesDocument.AppendChild(rootElement);
                }
                XmlAttribute deviceAttribute;
                //Find by Address
                XmlElement deviceNodeWithGivenAddress = (XmlElement)xmlDevicesDocument.SelectSingleNode("DataRoot/Device[@Address='" + address.ToString() + "']");
                if (deviceNodeWithGivenAddress != null)
                {
                    //Existing device with given address. Update the CustomName property.
                    foreach (string key in nameValueCollection.Keys)
                    {
                        // Only attributes already on the element are overwritten; each key is
                        // expected to name one, as no attribute is created on this path.
                        deviceAttribute = deviceNodeWithGivenAddress.Attributes[key];
                        deviceAttribute.Value = nameValueCollection.Get(key);
                    }
                    returnValue = true;
                }
                else
                {
                    //Find by Custom Name
                    XmlElement deviceNodeWithGivenCustomName = null;
                    foreach (XmlNode deviceNode in xmlDevicesDocument.SelectNodes("DataRoot/Device"))
                    {
                        XmlElement deviceNodeElement = deviceNode as XmlElement;
                        // A null customName is compared as an empty string, and only elements
                        // carrying a CustomName attribute can match; the first match wins.
                        if (deviceNodeElement != null && deviceNodeElement.HasAttribute("CustomName") &&
                            deviceNodeElement.GetAttribute("CustomName") == (customName ?? string.Empty))
                        {
                            deviceNodeWithGivenCustomName = deviceNodeElement;
                            break;
                        }
                    }
                    // With no device at address 42 and an existing device whose CustomName is
                    // "Lab", saving customName "Lab" lands in the else branch, returns false and
                    // writes nothing.
                    if (deviceNodeWithGivenCustomName == null)
                    {

                        //New device with custom name. Create new node with custom name and other properties
                        //But address is populated in the List page. 
                        deviceElement = xmlDevicesDocument.CreateElement("Device");
                        // The new element gets exactly the collection's keys as attributes, so it
                        // has an Address only if the caller put one in the collection.
                        foreach (string key in nameValueCollection.Keys)
                        {
                            deviceAttribute = xmlDevicesDocument.CreateAttribute(key);
                            deviceAttribute.Value = nameValueCollection.Get(key);
                            deviceElement.SetAttributeNode(deviceAttribute);
                        }
                        rootElement.AppendChild(deviceElement);
                        returnValue = true;
                    }
                    else
                    {
                        //Already a device with same custom name. return false;
                        returnValue = false;
                    }
                }
                if (returnValue == true)
                {
                    CacheFactory.XmlDevicesListDocument = xmlDevicesDocument;
                    DataIntractionInstance.StartSaveXMLFileThread(xmlDevicesDocument);
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Changes attributes only on a device found by address and never adds one; with no match,
        /// including when nothing is loaded, it returns false and nothing is saved.
        /// </summary>
        public bool UpdateDeviceName(ulong address, NameValueCollection nameValueCollection)
        {
            bool returnValue = false;

            XmlDocument xmlDevicesDocument = CacheFactory.XmlDevicesListDocument;
            if (xmlDevicesDocument != null)
            {
                XmlElement rootElement;
                rootElement = xmlDevicesDocument.DocumentElement;

                XmlAttribute deviceAttribute;
                XmlElement deviceNodeWithGivenAddress = (XmlElement)xmlDevicesDocument.SelectSingleNode("DataRoot/Device[@Address='" + address.ToString() + "']");

                if (deviceNodeWithGivenAddress != null)
                {
                    //Existing device with given address. Update the CustomName property.
                    foreach (string key in nameValueCollection.Keys)
                    {
                        deviceAttribute = deviceNodeWithGivenAddress.Attributes[key];
                        deviceAttribute.Value = nameValueCollection.Get(key);
                    }
                    returnValue = true;
                }

                if (returnValue == true)
                {
                    CacheFactory.XmlDevicesListDocument = xmlDevicesDocument;
                    DataIntractionInstance.StartSaveXMLFileThread(xmlDevicesDocument);
                }
            }
            return returnValue;

        }
    }
}
