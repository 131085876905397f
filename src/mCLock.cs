/*
 * The event starts signaled, so the first Lock passes, and each Unlock admits one waiting Lock.
 */
using System.Threading;

namespace TorsaTra
{
	public class mCLock
	{
		public AutoResetEvent oLock = new AutoResetEvent(true);
		public void Lock()
		{
			oLock.WaitOne();
		}
		public void Unlock()
		{
			oLock.Set();
		}
	}
}
