using System;
using System.Collections.Generic;

namespace Core.Memory
{
	/// <summary>
	/// A binary min-heap: Dequeue gives the smallest item by its CompareTo. Items that compare
	/// equal come out in an order fixed by the order of the calls, the same on every machine.
	/// </summary>
	public class PriorityQueue<T> where T : IComparable<T>
	{
		private List<T> heap;

		public PriorityQueue(int capacity)
		{
			heap = new List<T>(capacity);
		}

		public int Count { get { return heap.Count; } }

		public void Clear()
		{
			heap.Clear();
		}

		/// <summary>Hands every queued item to action, then empties the queue.</summary>
		public void ClearAction(Action<T> action)
		{
			for (int i = 0; i < heap.Count; ++i)
			{
				action(heap[i]);
			}
			heap.Clear();
		}

		public void Enqueue(T item)
		{
			heap.Add(item);
			int i = heap.Count - 1;
			while (i > 0)
			{
				int parent = (i - 1) / 2;
				if (heap[i].CompareTo(heap[parent]) >= 0)
				{
					break;
				}
				T tmp = heap[i]; heap[i] = heap[parent]; heap[parent] = tmp;
				i = parent;
			}
		}

		public T Peek()
		{
			return heap[0];
		}

		public T Dequeue()
		{
			T top = heap[0];
			int last = heap.Count - 1;
			heap[0] = heap[last];
			heap.RemoveAt(last);
			int i = 0;
			int count = heap.Count;
			while (true)
			{
				int l = i * 2 + 1;
				if (l >= count)
				{
					break;
				}
				int r = l + 1;
				int min = (r < count && heap[r].CompareTo(heap[l]) < 0) ? r : l;
				if (heap[min].CompareTo(heap[i]) >= 0)
				{
					break;
				}
				T tmp = heap[i]; heap[i] = heap[min]; heap[min] = tmp;
				i = min;
			}
			return top;
		}
	}
}
