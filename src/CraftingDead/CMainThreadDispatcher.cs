using System;
using System.Collections.Generic;

namespace CraftingDead
{
	/// <summary>
	/// Work that other threads hand to the main thread, where Unity objects may be touched; the
	/// game controller runs it every frame.
	/// </summary>
	public class CMainThreadDispatcher
	{
		private readonly Queue<Action> actions = new Queue<Action>();

		public void Enqueue(Action pAction)
		{
			lock (this.actions)
			{
				this.actions.Enqueue(pAction);
			}
		}

		public void RunActions()
		{
			while (true)
			{
				Action action;
				// The lock is not held while an action runs, so it may queue more work.
				lock (this.actions)
				{
					if (this.actions.Count == 0)
					{
						return;
					}
					action = this.actions.Dequeue();
				}
				action();
			}
		}
	}
}
