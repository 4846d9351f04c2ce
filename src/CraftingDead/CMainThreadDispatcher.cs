using System;
using System.Collections.Concurrent;

namespace CraftingDead
{
	/// <summary>
	/// Work that other threads hand to the main thread, where Unity objects may be touched; the
	/// game controller runs it every frame.
	/// </summary>
	public class CMainThreadDispatcher
	{
		private readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();

		public void Enqueue(Action pAction)
		{
			this.actions.Enqueue(pAction);
		}

		public void RunActions()
		{
			Action action;
			while (this.actions.TryDequeue(out action))
			{
				action();
			}
		}
	}
}
