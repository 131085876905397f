/*
 * Reports the app's current memory usage and its memory usage limit from
 * Windows.System.MemoryManager, cast to long; no disk space is queried.
 */
namespace TorsaTra
{
    using Windows.Storage;
    using Windows.Storage.Search;
	using Windows.UI.Xaml.Media.Imaging;
	using Windows.UI.Xaml;
	using Windows.Foundation;
	using Windows.Storage.Streams;

	class mCStorage
	{
		public static long GetTotalSpace()
	    {
	        return (long)Windows.System.MemoryManager.AppMemoryUsage;
	    }
		public static long GetAvailableSpace()
	    {
	        return (long)Windows.System.MemoryManager.AppMemoryUsageLimit;        
	    }
	}
}
