/*
 * Holds the signed-in resident's profile in static fields, loading them from cookie storage
 * through mCCookie and keeping the password in the Windows PasswordVault instead. Init must run
 * before IsResident or GetShortName read the fields. AddResident fills the fields from a server
 * JSON result and stores them. DeleteResident clears the fields, the cookies and the vault entry.
 * During Init, a password found in a cookie but not in the vault is moved into the vault and its
 * cookie is deleted.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Windows.Security.Credentials;
using Windows.UI.Xaml.Controls;

namespace TorsaTra
{
    class Resident
    {
        #region Properties
        /// <summary>
        /// Each field is an empty string when nothing was stored, and null until Init or
        /// AddResident runs.
        /// </summary>
        public static string sEmail;
        public static string sPassword;
        public static string sNickname;
        public static string sStatus;
        public static string sTraceId;
        #endregion

        #region Initialization
        public static async Task Init()
        {
            sEmail = await mCCookie.IsCookie("Resident", "sEmail") == true ? await mCCookie.GetCookieString("Resident", "sEmail") : "";
            // The vault is checked first; null means it holds no matching credential.
            string sVaultPassword = GetVaultPassword();
            if (sVaultPassword != null)
            {
                sPassword = sVaultPassword;
            }
            else
            {
                // This is the fallback when the vault has no password: a cookie value is copied
                // into the vault and its cookie removed, so later runs read it from the vault.
                sPassword = await mCCookie.IsCookie("Resident", "sPassword") == true ? await mCCookie.GetCookieString("Resident", "sPassword") : "";
                if (!string.IsNullOrEmpty(sPassword))
                {
                    SetVaultPassword(sPassword);
                    await mCCookie.DeleteCookie("Resident", "sPassword");
                }
            }
            sNickname = await mCCookie.IsCookie("Resident", "sNickname") == true ? await mCCookie.GetCookieString("Resident", "sNickname") : "";
            sStatus = await mCCookie.IsCookie("Resident", "sStatus") == true ? await mCCookie.GetCookieString("Resident", "sStatus") : "";
            sTraceId = await mCCookie.IsCookie("Resident", "sTraceId") == true ? await mCCookie.GetCookieString("Resident", "sTraceId") : "";
        }

        public static bool IsResident()
        {
            // Residency depends only on sTraceId being non-empty; the other fields are not
            // checked.
            return sTraceId == "" ? false : true;
        }

        public static async Task AddResident(JObject jResult)
        {
            // jResult must hold a jResident object with all five keys; a missing key yields null,
            // and calling ToString on it throws before anything is stored.
            sEmail = jResult["jResident"]["sEmail"].ToString();
            sPassword = jResult["jResident"]["sPassword"].ToString();
            sNickname = jResult["jResident"]["sNickname"].ToString();
            sStatus = jResult["jResident"]["sStatus"].ToString();
            sTraceId = jResult["jResident"]["sTraceId"].ToString();

            await mCCookie.AddCookieString("Resident", "sEmail", sEmail);
            // The password is written only to the vault, never to a cookie.
            SetVaultPassword(sPassword);
            await mCCookie.AddCookieString("Resident", "sNickname", sNickname);
            await mCCookie.AddCookieString("Resident", "sStatus", sStatus);
            await mCCookie.AddCookieString("Resident", "sTraceId", sTraceId);
        }

        public static async Task DeleteResident()
        {
            sEmail = "";
            sPassword = "";
            sNickname = "";
            sStatus = "";
            sTraceId = "";

            await mCCookie.DeleteCookie("Resident", "sEmail");
            DeleteVaultPassword();
            // Also removes any password cookie still held in cookie storage.
            await mCCookie.DeleteCookie("Resident", "sPassword");
            await mCCookie.DeleteCookie("Resident", "sNickname");
            await mCCookie.DeleteCookie("Resident", "sStatus");
            await mCCookie.DeleteCookie("Resident", "sTraceId");
        }

        #endregion

        #region Methods

        public static string GetShortName()
        {
            // Returns the nickname's last character, so "Alex" gives "x"; an empty nickname gives
            // the translated placeholder.
            return sNickname == "" ? Languages.Translate("ResidentShortName") : sNickname.Substring(sNickname.Length - 1);
        }

        private static string GetVaultPassword()
        {
            PasswordVault vault = new PasswordVault();
            foreach (PasswordCredential credential in vault.RetrieveAll())
            {
                if (credential.Resource == "Resident" && credential.UserName == "sPassword")
                {
                    // RetrieveAll returns credentials without their passwords filled in, so
                    // RetrievePassword must be called before Password is read. The first match
                    // wins.
                    credential.RetrievePassword();
                    return credential.Password;
                }
            }
            return null;
        }

        private static void SetVaultPassword(string password)
        {
            // Clearing first keeps at most one entry, and an empty password leaves the vault with
            // none.
            DeleteVaultPassword();
            if (!string.IsNullOrEmpty(password))
            {
                new PasswordVault().Add(new PasswordCredential("Resident", "sPassword", password));
            }
        }

        private static void DeleteVaultPassword()
        {
            PasswordVault vault = new PasswordVault();
            foreach (PasswordCredential credential in vault.RetrieveAll())
            {
                // Every matching credential is removed, not just the first.
                if (credential.Resource == "Resident" && credential.UserName == "sPassword")
                {
                    vault.Remove(credential);
                }
            }
        }
    

        #endregion

    }
}
