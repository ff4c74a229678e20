// Stands in for the native engine's application object and its plugins (AMSEngApp, AMSPluginInfo, AMSPluginCollection).
using System;
using System.Collections.Generic;
using System.Drawing;
using AMSEng;

namespace AMSEngStub
{
    /// <summary>
    /// The engine with its two plugins: the OBEX protocol and the Bluetooth device plugin.
    /// </summary>
    public class EngineApp : AMSEngApp
    {
        private static readonly AMSPluginInfo[] _arrPlugins =
        {
            new PluginInfo(AMSPLUGINTYPE.PLUGIN_PROTOCOL, AMSPLUGINSUBTYPE.PLUGIN_SUB_OBEX),
            new PluginInfo(AMSPLUGINTYPE.PLUGIN_DEVICE, AMSPLUGINSUBTYPE.PLUGIN_SUB_BLUETOOTH)
        };

        public AMSPluginCollection EnumPlugins(AMSPLUGINTYPE Type)
        {
            PluginCollection objPlugins = new PluginCollection();
            foreach (AMSPluginInfo objPlugin in _arrPlugins)
            {
                if (Type == AMSPLUGINTYPE.PLUGIN_ALLTYPE || objPlugin.Type == Type)
                    objPlugins.AddPlugin(objPlugin);
            }
            return objPlugins;
        }

        /// <summary>
        /// Scales the picture to fit w x h, keeping its proportions and its format.
        /// </summary>
        public void ResizeImage(string strSourceImage, string strDstImage, uint w, uint h)
        {
            using (Image objSource = Image.FromFile(strSourceImage))
            {
                double dblScale = Math.Min((double)w / objSource.Width, (double)h / objSource.Height);
                int intWidth = Math.Max(1, (int)(objSource.Width * dblScale));
                int intHeight = Math.Max(1, (int)(objSource.Height * dblScale));
                using (Bitmap objTarget = new Bitmap(objSource, intWidth, intHeight))
                {
                    objTarget.Save(strDstImage, objSource.RawFormat);
                }
            }
        }

        public ObexProfile CreateProfile(string profileid) { throw new NotImplementedException(); }
        public ObexProfile LoadProfile(string profileid) { throw new NotImplementedException(); }
        public void DeleteProfile(string profileid) { throw new NotImplementedException(); }
        public void GetProfilePath(out string profileid) { throw new NotImplementedException(); }
    }

    public class PluginInfo : AMSPluginInfo
    {
        public PluginInfo(AMSPLUGINTYPE type, AMSPLUGINSUBTYPE subType)
        {
            Type = type;
            SubType = subType;
        }

        public AMSPLUGINTYPE Type { get; private set; }

        public AMSPLUGINSUBTYPE SubType { get; private set; }

        public void CreatePlugin(string lpszName) { throw new NotImplementedException(); }
    }

    public class PluginCollection : List<AMSPluginInfo>, AMSPluginCollection
    {
        public new uint Count { get { return (uint)base.Count; } }

        public void AddPlugin(AMSPluginInfo pPluginInfo) { Add(pPluginInfo); }

        public AMSPluginInfo GetPlugin(uint index) { return this[(int)index]; }
    }
}
