// Stands in for Windows: the package, launch and suspend types, the display, the media keys,
// the password vault, the device information and the memory manager that src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Windows.Foundation;
using Windows.Storage;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        /// <summary>The app's output folder, which holds its Assets.</summary>
        public StorageFolder InstalledLocation { get; } = new StorageFolder(AppContext.BaseDirectory.TrimEnd('/'));
    }

    public sealed class SuspendingDeferral
    {
        /// <summary>
        /// Does nothing here; in Windows, Complete tells the system that the app has finished its
        /// suspending work.
        /// </summary>
        public void Complete()
        {
        }
    }

    public sealed class SuspendingOperation
    {
        public SuspendingDeferral GetDeferral() => new SuspendingDeferral();
    }

    public sealed class SuspendingEventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        /// <summary>
        /// Always empty here, whereas Windows passes the launch arguments given to the app.
        /// </summary>
        public string Arguments { get; } = "";
    }
}

namespace Windows.Globalization
{
    public static class ApplicationLanguages
    {
        /// <summary>
        /// Holds one language only: the current UI culture, or en-US when that culture has no name.
        /// Windows gives the app's ranked list of languages.
        /// </summary>
        public static IReadOnlyList<string> Languages =>
            new[] { string.IsNullOrEmpty(global::System.Globalization.CultureInfo.CurrentUICulture.Name) ? "en-US" : global::System.Globalization.CultureInfo.CurrentUICulture.Name };
    }
}

namespace Windows.Graphics.Display
{
    public enum DisplayOrientations { Portrait = 2 }

    public sealed class DisplayInformation
    {
        private static readonly DisplayInformation m_oCurrent = new DisplayInformation();

        /// <summary>
        /// Only stored here; Windows takes it as the orientations the screen may rotate to.
        /// </summary>
        public static DisplayOrientations AutoRotationPreferences { get; set; }
        /// <summary>
        /// Always 1.0 here, whereas Windows reports the display's scale factor.
        /// </summary>
        public double RawPixelsPerViewPixel => 1.0;

        public static DisplayInformation GetForCurrentView() => m_oCurrent;
    }
}

namespace Windows.Media
{
    public enum SystemMediaTransportControlsButton { Play = 0, Pause = 1, Next = 6, Previous = 7 }

    public sealed class SystemMediaTransportControlsButtonPressedEventArgs
    {
        public SystemMediaTransportControlsButton Button { get; internal set; }
    }

    /// <summary>The headphone and media keys; the host raises ButtonPressed off the UI thread.</summary>
    public sealed class SystemMediaTransportControls
    {
        private static readonly SystemMediaTransportControls m_oCurrent = new SystemMediaTransportControls();

        public bool IsEnabled { get; set; }
        public bool IsPlayEnabled { get; set; }
        public bool IsPauseEnabled { get; set; }
        public bool IsPreviousEnabled { get; set; }
        public bool IsNextEnabled { get; set; }
        public event TypedEventHandler<SystemMediaTransportControls, SystemMediaTransportControlsButtonPressedEventArgs> ButtonPressed;

        public static SystemMediaTransportControls GetForCurrentView() => m_oCurrent;

        /// <summary>A press of a media key, as the host's hardware reports it.</summary>
        public void Press(SystemMediaTransportControlsButton oButton)
        {
            bool bEnabled = oButton switch
            {
                SystemMediaTransportControlsButton.Play => IsPlayEnabled,
                SystemMediaTransportControlsButton.Pause => IsPauseEnabled,
                SystemMediaTransportControlsButton.Next => IsNextEnabled,
                _ => IsPreviousEnabled,
            };
            if (IsEnabled && bEnabled)
                ButtonPressed?.Invoke(this, new SystemMediaTransportControlsButtonPressedEventArgs { Button = oButton });
        }
    }
}

namespace Windows.Security.Credentials
{
    public sealed class PasswordCredential
    {
        internal string sSecret;

        public string Resource { get; }
        public string UserName { get; }
        public string Password { get; private set; } = "";

        public PasswordCredential(string resource, string userName, string password)
        {
            Resource = resource;
            UserName = userName;
            Password = password;
            sSecret = password;
        }

        public void RetrievePassword()
        {
            Password = sSecret;
        }
    }

    /// <summary>Keeps the credentials in PasswordVault.json in the local folder.</summary>
    public sealed class PasswordVault
    {
        private static readonly object m_oLock = new object();

        private static string FilePath => ApplicationData.Current.LocalFolder.Path + "/PasswordVault.json";

        private static List<string[]> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<List<string[]>>(File.ReadAllText(FilePath)) : new List<string[]>();
        }

        /// <summary>The credentials come back with their passwords hidden until RetrievePassword.</summary>
        public IReadOnlyList<PasswordCredential> RetrieveAll()
        {
            lock (m_oLock)
            {
                return Load().Select(a => new PasswordCredential(a[0], a[1], "") { sSecret = a[2] }).ToList();
            }
        }

        public void Add(PasswordCredential credential)
        {
            lock (m_oLock)
            {
                var aAll = Load();
                aAll.RemoveAll(a => a[0] == credential.Resource && a[1] == credential.UserName);
                aAll.Add(new[] { credential.Resource, credential.UserName, credential.sSecret });
                File.WriteAllText(FilePath, JsonSerializer.Serialize(aAll));
            }
        }

        public void Remove(PasswordCredential credential)
        {
            lock (m_oLock)
            {
                var aAll = Load();
                aAll.RemoveAll(a => a[0] == credential.Resource && a[1] == credential.UserName);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(aAll));
            }
        }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string FriendlyName => Environment.MachineName;
        public string OperatingSystem => global::System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        /// <summary>
        /// This value and the next four are always empty here; Windows reports the device's own
        /// values.
        /// </summary>
        public string SystemFirmwareVersion => "";
        public string SystemHardwareVersion => "";
        public string SystemManufacturer => "";
        public string SystemProductName => "";
        public string SystemSku => "";
    }
}

namespace Windows.System
{
    public static class MemoryManager
    {
        public static ulong AppMemoryUsage => (ulong)Environment.WorkingSet;

        /// <summary>The memory this process may use: the machine's, or the GC's hard limit when one is set.</summary>
        public static ulong AppMemoryUsageLimit => (ulong)GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
    }
}
