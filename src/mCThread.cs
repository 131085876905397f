/*
 * Records the managed thread id in Init so that IsUiThread can later compare the current thread's
 * id against it. Init must first run on the UI thread, or the comparison is made against zero or
 * the wrong thread.
 */
namespace TorsaTra
{
    using System;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
    class mCThread
    {
        public static int iUiThreadId;
        
        public static void Init()
        {
            iUiThreadId = GetThreadIdInt();
        }

        public static string GetThreadIdString()
        {
            return GetThreadIdInt().ToString();
        }

        public static int GetThreadIdInt()
        {
            return Environment.CurrentManagedThreadId;
        }

        public static bool IsUiThread()
        {
            // UWP導入当初、UI.XamlのdispatcherでCanAccess使ったら常にtrueしか返されなかった。それ以降こっち使ったからチェック。
            return GetThreadIdInt() == iUiThreadId;
        }
    }
}
