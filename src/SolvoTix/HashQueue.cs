using System.Collections.Generic;

namespace SolvoTix
{
	/// <summary>
	/// A queue that ignores an item already waiting in it.
	/// </summary>
	public class HashQueue<T>
	{
		private readonly Queue<T> queue = new Queue<T>();
		private readonly HashSet<T> queued = new HashSet<T>();

		public int Count
		{
			get { return queue.Count; }
		}

		public void Enqueue(T pItem)
		{
			if (queued.Add(pItem))
			{
				queue.Enqueue(pItem);
			}
		}

		public T Dequeue()
		{
			T item = queue.Dequeue();
			queued.Remove(item);
			return item;
		}
	}
}
