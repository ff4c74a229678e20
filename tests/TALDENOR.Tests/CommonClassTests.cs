using System.Collections.Generic;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.CommonClasses;
using Xunit;

namespace TALDENOR.Tests
{
    /// <summary>
    /// The requests the screens send to the layout through CommonClass.
    /// </summary>
    public sealed class CommonClassTests
    {
        [Fact]
        public void LoadControlObjParam_SendsTheLayoutTheControlItLoadsForWhatIsAsked()
        {
            DeviceObject objDevice = new DeviceObject();
            List<string> lstLoaded = new List<string>();
            CommonClass.LoadControlEventHandler handler = (objDeviceObject, objLoadControl) =>
            {
                Assert.Same(objDevice, objDeviceObject);
                lstLoaded.Add(objLoadControl.ToString());
            };
            CommonClass.onLoadControlWithDeviceObjectParam += handler;
            try
            {
                foreach (FONEnumerators.LoadControl objAsked in new[] { FONEnumerators.LoadControl.Homepage,
                    FONEnumerators.LoadControl.LargeLayout, FONEnumerators.LoadControl.Dashboard, FONEnumerators.LoadControl.MobileSetting,
                    FONEnumerators.LoadControl.Cancel, FONEnumerators.LoadControl.Settings, FONEnumerators.LoadControl.AutoSynch })
                {
                    CommonClass.LoadControlObjParam(objDevice, objAsked);
                }
            }
            finally
            {
                CommonClass.onLoadControlWithDeviceObjectParam -= handler;
            }

            Assert.Equal(new[] { "UserProfileControl", "UserProfileControl", "DashboardControl", "SearchDevicesControl",
                "CancelPage", "SettingScreenn", "VisualCue" }, lstLoaded);
        }
    }
}
