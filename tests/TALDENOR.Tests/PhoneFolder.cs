using System;
using System.IO;
using AMSEngStub;

namespace TALDENOR.Tests
{
    /// <summary>
    /// A temporary folder holding phones (Phones, the root a PhoneMonitor watches) and a PC side
    /// (Pc); Dispose deletes it all.
    /// </summary>
    public sealed class PhoneFolder : IDisposable
    {
        public const string Passkey = "1234";

        public string Root { get; private set; }
        public string Phones { get { return Path.Combine(Root, "Phones"); } }
        public string Pc { get { return Path.Combine(Root, "Pc"); } }

        public PhoneFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), "TALDENOR.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Pc);
        }

        /// <summary>
        /// Makes a phone folder with its settings file and returns the folder.
        /// </summary>
        public string AddPhone(string name, ulong address, string photoPath, string services)
        {
            string folder = Path.Combine(Phones, name);
            Directory.CreateDirectory(folder);
            string temp = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            File.WriteAllText(temp, "Name=" + name + "\nAddress=" + address.ToString("X") + "\nPasskey=" + Passkey
                + "\nPhotoPath=" + photoPath + "\nServices=" + services + "\n");
            // Moved in whole, so a monitor never reads half a settings file.
            File.Move(temp, Path.Combine(folder, PhoneDevice.SettingsFile));
            return folder;
        }

        /// <summary>
        /// Writes a file at a path relative to folder, making its folders.
        /// </summary>
        public static string Write(string folder, string relativePath, string content)
        {
            string path = Path.Combine(folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public void Dispose()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }
    }
}
