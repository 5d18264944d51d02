using System.Collections.Generic;

namespace Core.Memory
{
	/// <summary>
	/// Keeps released objects for reuse, so searches run without allocating. Acquire gives a kept
	/// one, or a new one when none is left.
	/// </summary>
	public class ObjectPool<T> where T : class, new()
	{
		private Stack<T> pool;

		public ObjectPool(int capacity)
		{
			pool = new Stack<T>(capacity);
			for (int i = 0; i < capacity; ++i)
			{
				pool.Push(new T());
			}
		}

		public int Count { get { return pool.Count; } }

		public T Acquire()
		{
			return pool.Count > 0 ? pool.Pop() : new T();
		}

		public void Release(T obj)
		{
			if (obj != null)
			{
				pool.Push(obj);
			}
		}
	}
}
