/*
 * Cycles through a list of value items, wrapping from the last back to the first; Clear and Remove
 * reset the position to zero.
 */
using System.Collections.Generic;

namespace ZALNERO.ABControlPanel.Utilities
{
	class Iterator<T> where T : struct
	{
		private readonly List<T> items = new List<T>();
		private int index;

		public void AddRange(IEnumerable<T> range)
		{
			items.AddRange(range);
		}

		public void Clear()
		{
			items.Clear();
			index = 0;
		}
	
		public void Remove(T item)
		{
			try
			{
				items.RemoveAll(obj => obj.Equals(item));
			}
			catch (System.ArgumentNullException)
			{
				// ignore
			}
			finally
			{
				index = 0;
			}
		}

		public T GetCurrent()
		{
			return items[index];
		}

		public T GetNext()
		{
			++index;

			if (index >= items.Count)
				index = 0;

			return GetCurrent();
		}

		public T GetNext(T current)
		{
			// If current is absent, IndexOf gives -1, so GetNext returns the first item; an empty
			// list returns current unchanged.
			index = items.IndexOf(current);

			if (items.Count == 0)
				return current;

			return GetNext();
		}
	}
}
