using System.Collections.Generic;
using System.Threading;

namespace SolvoTix
{
	/// <summary>
	/// Runs file work off the main thread, one task at a time in the order queued, so no read or
	/// write of a file meets another write of it half done.
	/// </summary>
	public class CThreadPool
	{
		private readonly Queue<KeyValuePair<WaitCallback, object>> tasks = new Queue<KeyValuePair<WaitCallback, object>>();

		/// <summary>
		/// True when no task is queued or running: a task leaves the queue only once it is done.
		/// </summary>
		public bool idle
		{
			get
			{
				lock (this.tasks)
				{
					return this.tasks.Count == 0;
				}
			}
		}

		public void QueueTask(WaitCallback pCallback, object pState)
		{
			lock (this.tasks)
			{
				this.tasks.Enqueue(new KeyValuePair<WaitCallback, object>(pCallback, pState));
				// A task that finishes starts the next one; only an idle queue needs a start.
				if (this.tasks.Count == 1)
				{
					ThreadPool.QueueUserWorkItem(RunFirst);
				}
			}
		}

		// An exception goes on to the pool thread uncaught; the next task still starts.
		private void RunFirst(object pUnused)
		{
			KeyValuePair<WaitCallback, object> task;
			lock (this.tasks)
			{
				task = this.tasks.Peek();
			}
			try
			{
				task.Key(task.Value);
			}
			finally
			{
				lock (this.tasks)
				{
					this.tasks.Dequeue();
					if (this.tasks.Count > 0)
					{
						ThreadPool.QueueUserWorkItem(RunFirst);
					}
				}
			}
		}
	}
}
