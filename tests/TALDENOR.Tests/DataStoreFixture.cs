using System;
using System.IO;
using System.Threading;
using System.Xml;
using TALDENOR.CommonClasses;
using TALDENOR.DataLayer;
using Xunit;

namespace TALDENOR.Tests
{
    /// <summary>
    /// Points the application's data folder at a temporary folder holding the folders an
    /// installation makes (granting rights on them is Windows-only), makes the device store and
    /// starts the cache on it; Dispose deletes the folder. The cache and its file watcher are
    /// process-wide, so every test that reaches the device store belongs to the "DataStore"
    /// collection, which runs its tests one at a time.
    /// </summary>
    public sealed class DataStoreFixture : IDisposable
    {
        public string Root { get; private set; }

        public DataStoreFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "TALDENOR.Tests." + Guid.NewGuid().ToString("N"));
            CommonDataFunctions.MainFolder = Path.Combine(Root, "Data");
            Directory.CreateDirectory(CommonDataFunctions.strXMLPath);
            Directory.CreateDirectory(CommonDataFunctions.strAppDataPath);
            RestoreData.Instance.CheckAllDataFiles();
            // The cache loads the store on a thread of its own when it starts; waiting for it keeps
            // that load from meeting the tests' own use of the store.
            CacheFactory cacheFactory = CacheFactory.Instance;
            WaitFor(() => CacheFactory.XmlDevicesListDocument.DocumentElement != null);
        }

        public void Dispose()
        {
            // The cache's file watcher makes the store again when it is deleted; a data folder
            // under a file cannot be made, so it makes nothing once the folder points there.
            CommonDataFunctions.MainFolder = Path.Combine(typeof(DataStoreFixture).Assembly.Location, "Data");
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// Writes the device store with the given Device elements and loads it as the program does.
        /// </summary>
        public void LoadStore(string strDevices)
        {
            File.WriteAllText(CommonDataFunctions.DeviceFile, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><DataRoot Version=\""
                + CommonClass.AppVersion + "\">" + strDevices + "</DataRoot>");
            RestoreData.Instance.LoadCacheData();
        }

        /// <summary>
        /// Waits until the store on disk, read as the program reads it (which also waits for the
        /// saving thread to let go of it), satisfies the condition; returns that document.
        /// </summary>
        public XmlDocument WaitForStore(Func<XmlDocument, bool> condition)
        {
            XmlDocument xmlStore = null;
            WaitFor(() => (xmlStore = DataIntraction.Instance.LoadXMLFile(CommonDataFunctions.DeviceFile)) != null && condition(xmlStore));
            return xmlStore;
        }

        public static void WaitFor(Func<bool> condition)
        {
            DateTime dtEnd = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < dtEnd, "Timed out waiting.");
                Thread.Sleep(50);
            }
        }
    }

    [CollectionDefinition("DataStore")]
    public class DataStoreCollection : ICollectionFixture<DataStoreFixture>
    {
    }
}
