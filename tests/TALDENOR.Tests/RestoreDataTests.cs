using System;
using System.IO;
using System.Threading;
using System.Xml;
using TALDENOR.BusinessLayer;
using TALDENOR.CommonClasses;
using TALDENOR.DataLayer;
using Xunit;

namespace TALDENOR.Tests
{
    /// <summary>
    /// The start-up check of the data files and the loading of the device store into the cache.
    /// </summary>
    [Collection("DataStore")]
    public sealed class RestoreDataTests
    {
        private readonly DataStoreFixture _store;

        public RestoreDataTests(DataStoreFixture store)
        {
            _store = store;
        }

        [Fact]
        public void CheckAllDataFilesAndLoadCacheData_MakeTheMissingStoreAndLoadIt()
        {
            // A data folder of its own, which the cache's file watcher does not watch.
            string strMainFolder = CommonDataFunctions.MainFolder;
            CommonDataFunctions.MainFolder = Path.Combine(_store.Root, "Fresh");
            try
            {
                Directory.CreateDirectory(CommonDataFunctions.strXMLPath);
                Directory.CreateDirectory(CommonDataFunctions.strAppDataPath);

                // As WindowMain.CacheData calls them.
                RestoreData.Instance.CheckAllDataFiles();
                RestoreData.Instance.LoadCacheData();

                Assert.True(File.Exists(CommonDataFunctions.DeviceFile));
                XmlElement xmlRoot = CacheFactory.XmlDevicesListDocument.DocumentElement;
                Assert.Equal("DataRoot", xmlRoot.Name);
                Assert.Equal(CommonClass.AppVersion, xmlRoot.GetAttribute("Version"));
                Assert.Equal(0, xmlRoot.ChildNodes.Count);

                // A store gone by the time it is loaded is made again and loaded.
                File.Delete(CommonDataFunctions.DeviceFile);
                CacheFactory.XmlDevicesListDocument = null;
                RestoreData.Instance.LoadCacheData();
                Assert.True(File.Exists(CommonDataFunctions.DeviceFile));
                Assert.Equal("DataRoot", CacheFactory.XmlDevicesListDocument.DocumentElement.Name);
            }
            finally
            {
                CommonDataFunctions.MainFolder = strMainFolder;
                _store.LoadStore("");
            }
        }

        [Fact]
        public void GetProfilesList_CorruptedStore_ThrowsAndTheStoreIsMadeAgainEmpty()
        {
            _store.LoadStore("<Device Address=\"1\" Name=\"Phone\" />");

            Exception exception = Assert.Throws<Exception>(() => DeviceClass.Instance.GetProfilesList());

            Assert.Equal("Corrupted data source.", exception.Message);
            // The store file is deleted; the cache's file watcher makes it again and reloads it.
            DataStoreFixture.WaitFor(() => File.Exists(CommonDataFunctions.DeviceFile)
                && CacheFactory.XmlDevicesListDocument.DocumentElement != null
                && CacheFactory.XmlDevicesListDocument.DocumentElement.ChildNodes.Count == 0);
            // Lets the watcher's reload on the new file end before the next test uses the store.
            Thread.Sleep(1000);
        }
    }
}
