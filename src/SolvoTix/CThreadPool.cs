using System.Threading;

namespace SolvoTix
{
	/// <summary>
	/// Runs file work off the main thread.
	/// </summary>
	public class CThreadPool
	{
		public void QueueTask(WaitCallback pCallback, object pState)
		{
			ThreadPool.QueueUserWorkItem(pCallback, pState);
		}
	}
}
