using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TALDENOR.BusinessLayer;
using TALDENOR.BusinessObjects;
using TALDENOR.CommonClasses;
using TALDENOR.DataLayer;
using Xunit;

namespace TALDENOR.Tests
{
    /// <summary>
    /// UserClass's jobs on the device store and on the PC's folders, as the screens call them.
    /// </summary>
    [Collection("DataStore")]
    public sealed class UserClassTests
    {
        private const ulong Address = 0x0012AB34CD56;
        private const string ProfileName = "Anna's phone";

        private readonly DataStoreFixture _store;
        private readonly UserClass _user = new UserClass();

        public UserClassTests(DataStoreFixture store)
        {
            _store = store;
            _store.LoadStore("");
        }

        /// <summary>
        /// Saves the phone's settings as the settings screen does and, unless told not to, waits
        /// until they are on disk.
        /// </summary>
        private void SavePhone(bool boolWait = true)
        {
            DeviceSettings objSettings = new DeviceSettings();
            objSettings.DeviceAddress = Address;
            objSettings.DeviceName = "Phone";
            objSettings.CustomDeviceName = ProfileName;
            objSettings.IsAutoSync = true;
            objSettings.IsAutoConnect = true;
            objSettings.SyncPath = @"\Photos";
            objSettings.ShowDashboardVisualCue = true;
            Assert.True(_user.SaveDeviceAttributes(objSettings));
            if (boolWait)
                _store.WaitForStore(xmlStore => xmlStore.DocumentElement.ChildNodes.Count == 1);
        }

        [Fact]
        public void SaveDeviceAttributes_SettingsAreReadBackAsTheProfileAtTheNextStart()
        {
            // Saved while no store is loaded, as after a failed load.
            CacheFactory.XmlDevicesListDocument = null;
            SavePhone();
            RestoreData.Instance.LoadCacheData();

            List<DeviceSettings> lstProfiles = DeviceClass.Instance.GetProfilesList();

            DeviceSettings objProfile = Assert.Single(lstProfiles);
            Assert.Equal(Address, objProfile.DeviceAddress);
            Assert.Equal("Phone", objProfile.DeviceName);
            Assert.Equal(ProfileName, objProfile.CustomDeviceName);
            Assert.True(objProfile.IsAutoSync);
            Assert.True(objProfile.IsAutoConnect);
            Assert.Equal(@"\Photos", objProfile.SyncPath);
            Assert.True(objProfile.ShowDashboardVisualCue);
        }

        [Fact]
        public void DoesProfileNameExists_FindsASavedNameHoldingAQuote()
        {
            SavePhone();

            Assert.True(_user.DoesProfileNameExists(ProfileName));
            Assert.False(_user.DoesProfileNameExists("Ben's phone"));
        }

        [Fact]
        public void DeleteMobileProfile_RemovesTheProfileFromCacheAndDisk()
        {
            // Deleted while the save may still be writing.
            SavePhone(false);

            Assert.True(_user.DeleteMobileProfile(Address.ToString()));

            Assert.Empty(DeviceClass.Instance.GetProfilesList());
            _store.WaitForStore(xmlStore => xmlStore.DocumentElement.ChildNodes.Count == 0);
        }

        [Fact]
        public void DeleteMobileProfile_UnknownAddress_ReturnsFalseAndKeepsTheProfiles()
        {
            SavePhone();

            Assert.False(_user.DeleteMobileProfile("1"));

            Assert.Single(DeviceClass.Instance.GetProfilesList());
        }

        [Fact]
        public void IsNewInstallation_TrueUntilAPhoneIsSaved()
        {
            Assert.True(_user.IsNewInstallation());

            SavePhone();

            Assert.False(_user.IsNewInstallation());
        }

        [Fact]
        public void IsFileRenamed_RenamesAPcFile()
        {
            string strFolder = Path.Combine(_store.Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            File.WriteAllText(Path.Combine(strFolder, "beach.jpg"), "image");

            Assert.True(_user.IsFileRenamed(Path.Combine(strFolder, "beach.jpg"), Path.Combine(strFolder, "sea.jpg")));

            Assert.Equal(new[] { Path.Combine(strFolder, "sea.jpg") }, Directory.GetFiles(strFolder));
        }

        [Fact]
        public void RestoreMobileFolderOnMchine_MakesTheMissingFolderOfThePhone()
        {
            string strFolder = Path.Combine(_store.Root, Guid.NewGuid().ToString("N"), ProfileName);

            // Granting rights on the new folder is Windows-only, so only the folder is checked here.
            _user.RestoreMobileFolderOnMchine(strFolder);

            Assert.True(Directory.Exists(strFolder));
            Assert.True(_user.RestoreMobileFolderOnMchine(strFolder));
        }
    }
}
