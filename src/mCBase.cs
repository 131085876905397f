/*
 * Static utilities: the app's local data folder, zero padding, time-prefixed unique ids, random
 * integers, device details as JSON and readable byte sizes.
 */
using System;

using Windows.Storage;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Newtonsoft.Json.Linq;

namespace TorsaTra {
    class mCBase : mCBaseForPlatform {
        //---------------

        public static string s1LineFeed = "\n";
        public static string s2LineFeed = "\n\n";

        //---------------

        public static StorageFolder GetAppFolder() {
            return ApplicationData.Current.LocalFolder;
        }
        //---------------

        public static string FillZero(int iNumber, int iWidth) {
            string sAppend = "";
            string sNumber = iNumber.ToString();

            // Pads only up to iWidth; FillZero(7, 3) adds two zeros for "007", while
            // FillZero(1234, 2) returns "1234" unchanged.
            for (int a = 0; a < iWidth - sNumber.Length; a++) {
                sAppend = sAppend + "0";
            }

            return sAppend + sNumber;
        }

        public static string GenerateGuid() {
            DateTime oDateTime;
            oDateTime = DateTime.Now;
            TimeSpan oTicks = oDateTime.Subtract(DateTime.Parse("1970-1-1"));
            double dMilliseconds = Math.Round(oTicks.TotalMilliseconds);

            // Rounded milliseconds since 1970-01-01 by the local clock, followed by a new GUID as
            // 32 upper-case hex digits without dashes.
            return dMilliseconds.ToString() + Guid.NewGuid().ToString().Replace("-", "").ToUpper();
        }

        public static int GenerateRandomInt(int iUpperLimit) {
            Random oRandom = new Random();
            // Returns 0 up to iUpperLimit - 1; a limit of 0 returns 0 and a negative limit throws
            // ArgumentOutOfRangeException.
            return oRandom.Next(iUpperLimit);
        }

        public static JObject GetClientInformation() {
            JObject joResult = new JObject();

            // Reads the device's name, operating system, firmware, hardware, maker, product and
            // SKU strings into seven keys.
            EasClientDeviceInformation oInfo = new EasClientDeviceInformation();

            joResult["FriendlyName"] = oInfo.FriendlyName;
            joResult["OperatingSystem"] = oInfo.OperatingSystem;
            joResult["SystemFirmwareVersion"] = oInfo.SystemFirmwareVersion;
            joResult["SystemHardwareVersion"] = oInfo.SystemHardwareVersion;
            joResult["SystemManufacturer"] = oInfo.SystemManufacturer;
            joResult["SystemProductName"] = oInfo.SystemProductName;
            joResult["SystemSku"] = oInfo.SystemSku;

            return joResult;
        }

        public static string SizeToString(long iSize) {
            string sSize = "0B";

            // Thresholds are powers of 1024, always with two decimals: 1536 gives "1.50K", 1048576
            // gives "1.00M", 512 gives "512.00B"; the decimal separator follows the current
            // culture.
            if (iSize >= 1024 * 1024 * 1024) {
                sSize = String.Format("{0:F2}G", 1.0 * iSize / 1024 / 1024 / 1024);
            }
            else if (iSize >= 1024 * 1024) {
                sSize = String.Format("{0:F2}M", 1.0 * iSize / 1024 / 1024);
            }
            else if (iSize >= 1024) {
                sSize = String.Format("{0:F2}K", 1.0 * iSize / 1024);
            }
            else {
                sSize = String.Format("{0:F2}B", 1.0 * iSize);
            }

            return sSize;
        }
        //===============
    }
}
