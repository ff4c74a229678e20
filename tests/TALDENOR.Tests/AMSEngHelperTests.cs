using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using AlvoLia;
using AMSEng;
using AMSEngStub;
using Xunit;

namespace TALDENOR.Tests
{
    /// <summary>
    /// AMSEngHelper's jobs on a phone held in a folder by the engine stand-in.
    /// </summary>
    public sealed class AMSEngHelperTests : IDisposable
    {
        private readonly PhoneFolder _folder = new PhoneFolder();
        private readonly string _phone;
        private readonly AMSEngHelper _helper;

        public AMSEngHelperTests()
        {
            _phone = _folder.AddPhone("Phone", 0x0012AB34CD56, @"\Photos", "");
            _helper = new AMSEngHelper(new PhoneDevice(_phone), Path.Combine(_folder.Root, "Thumbs"));
        }

        public void Dispose()
        {
            _helper.Close();
            _folder.Dispose();
        }

        private static void GivePasskey(ObexDevice device, out string key, out bool proceed)
        {
            key = PhoneFolder.Passkey;
            proceed = true;
        }

        private void Connect()
        {
            int hr;
            _helper.Connect(out hr, GivePasskey);
        }

        private static List<string> Names(ObexFileItemCollection items)
        {
            List<string> names = new List<string>();
            for (uint i = 0; i < items.Count; i++)
                names.Add(items.GetFileItem(i).Type + " " + items.GetFileItem(i).Name);
            names.Sort();
            return names;
        }

        [Fact]
        public void Connect_PairsWithTheKeyTheAuthenticateHandlerGives()
        {
            Connect();

            Assert.True(_helper.DeviceInfo.Authenticated);
            Assert.True(_helper.DeviceInfo.Connected);
        }

        [Fact]
        public void GetFileList_ListsThePhoneFolder()
        {
            PhoneFolder.Write(_phone, "Photos/a.jpg", "a");
            Directory.CreateDirectory(Path.Combine(_phone, "Photos", "Trip"));
            Connect();

            int hr;
            List<string> names = Names(_helper.GetFileList(@"\Photos", out hr));

            Assert.Equal(new[] { "OBEXFILE_FILE a.jpg", "OBEXFILE_FOLDER Trip" }, names);
        }

        [Fact]
        public void GetFile_CopiesAPhoneFileToThePc()
        {
            PhoneFolder.Write(_phone, "Photos/a.jpg", "picture");
            Connect();
            string target = Path.Combine(_folder.Pc, "a.jpg");

            int hr;
            _helper.GetFile(@"\Photos", "a.jpg", target, out hr);

            Assert.Equal("picture", File.ReadAllText(target));
        }

        [Fact]
        public void PutFile_SendsAPcFileAndFindsItOnThePhone()
        {
            Directory.CreateDirectory(Path.Combine(_phone, "Photos"));
            string source = PhoneFolder.Write(_folder.Pc, "b.jpg", "picture");
            Connect();

            int hr;
            bool exists;
            ObexFileItem item;
            _helper.PutFile(source, @"\Photos", "B.JPG", out hr, null, out exists, out item);

            Assert.True(exists);
            Assert.Equal("picture", File.ReadAllText(Path.Combine(_phone, "Photos", "B.JPG")));

            // A file of 200 KB or more that is no picture is sent unchanged, not resized.
            string song = PhoneFolder.Write(_folder.Pc, "song.mp3", new string('s', 200 * 1024));
            _helper.PutFile(song, @"\Photos", "song.mp3", out hr);
            Assert.Equal(File.ReadAllText(song), File.ReadAllText(Path.Combine(_phone, "Photos", "song.mp3")));
        }

        [Fact]
        public void Delete_RemovesAPhoneFile()
        {
            string file = PhoneFolder.Write(_phone, "Photos/a.jpg", "a");
            Connect();

            int hr;
            _helper.Delete(@"\Photos", "a.jpg", out hr);

            Assert.False(File.Exists(file));
        }

        [Fact]
        public void CreateFolder_MakesAPhoneFolder()
        {
            Directory.CreateDirectory(Path.Combine(_phone, "Photos"));
            Connect();

            int hr;
            _helper.CreateFolder(@"\Photos", "New", out hr);

            Assert.True(Directory.Exists(Path.Combine(_phone, "Photos", "New")));
        }

        [Fact]
        public void CopyFolderToPC_CopiesThePicturesOfAPhoneFolderAndItsSubfolders()
        {
            PhoneFolder.Write(_phone, "Photos/a.jpg", "a");
            PhoneFolder.Write(_phone, "Photos/notes.txt", "n");
            PhoneFolder.Write(_phone, "Photos/Trip/b.png", "b");
            Connect();

            int hr;
            _helper.CopyFolderToPC(@"\Photos", _folder.Pc, true, out hr);

            Assert.Equal("a", File.ReadAllText(Path.Combine(_folder.Pc, "a.jpg")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(_folder.Pc, "Trip", "b.png")));
            Assert.False(File.Exists(Path.Combine(_folder.Pc, "notes.txt")));
        }

        [Fact]
        public void CopyFolderToMobile_CopiesAPcFolderAndItsSubfoldersToThePhone()
        {
            Directory.CreateDirectory(Path.Combine(_phone, "Photos"));
            PhoneFolder.Write(_folder.Pc, "a.jpg", "a");
            PhoneFolder.Write(_folder.Pc, "Trip/b.jpg", "b");
            Connect();

            int hr;
            _helper.CopyFolderToMobile(@"\Photos", _folder.Pc, true, out hr);

            Assert.Equal("a", File.ReadAllText(Path.Combine(_phone, "Photos", "a.jpg")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(_phone, "Photos", "Trip", "b.jpg")));
        }

        [Fact]
        public void GetFile_CancelledTransferIsRethrownAfterTheHandlerIsDetached()
        {
            PhoneFolder.Write(_phone, "Photos/a.jpg", "picture");
            Connect();
            string target = Path.Combine(_folder.Pc, "a.jpg");
            _IObexDeviceEvents_OnNotifyEventHandler cancel =
                delegate(EVENTTYPE type, string source, string targetFile, ref byte data, uint current, uint total, ref bool proceed) { proceed = false; };

            int hr;
            Assert.Throws<COMException>(() => _helper.GetFile(@"\Photos", "a.jpg", target, out hr, cancel));
            Assert.False(File.Exists(target));

            // The handler no longer cancels: the next transfer goes through.
            _helper.GetFile(@"\Photos", "a.jpg", target, out hr);
            Assert.True(File.Exists(target));
        }

        [Fact]
        public void StartGetThumbnail_SkipsANameWithADirectoryPart()
        {
            PhoneFolder.Write(_phone, "Photos/a.jpg", "a");
            PhoneFolder.Write(_phone, "Photos/b.jpg", "b");
            Connect();
            int hr;
            _helper.GetFileList(@"\Photos", out hr);
            string sep = Path.DirectorySeparatorChar.ToString();
            string thumbs = Path.Combine(_folder.Root, "Thumbs") + sep + "Photos" + sep;

            _helper.StartGetThumbnail(sep + "Photos" + sep, new List<string> { Path.Combine(_folder.Pc, "b.jpg"), "a.jpg" });
            for (int i = 0; i < 100 && !File.Exists(thumbs + "a.jpg"); i++)
                Thread.Sleep(50);
            _helper.StopGetThumbnail();

            Assert.True(File.Exists(thumbs + "a.jpg"));
            Assert.False(File.Exists(thumbs + "b.jpg"));
            Assert.False(File.Exists(Path.Combine(_folder.Pc, "b.jpg")));
        }
    }
}
