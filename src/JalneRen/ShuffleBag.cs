using System.Collections.Generic;

namespace JalneRen
{
	// Draws its items in random order; every item comes out once before any comes out again.
	public class ShuffleBag<T>
	{
		private readonly List<T> _items = new List<T>();
		private int _left;

		public void Add(T item, int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				_items.Add(item);
			}
			_left = _items.Count;
		}

		public T Next()
		{
			if (_items.Count == 0)
			{
				return default(T);
			}
			if (_left <= 0)
			{
				_left = _items.Count;
			}
			int pick = NMRandom.Int(_left);
			_left--;
			T item = _items[pick];
			_items[pick] = _items[_left];
			_items[_left] = item;
			return item;
		}

		public void Clear()
		{
			_items.Clear();
			_left = 0;
		}

		public int Size()
		{
			return _items.Count;
		}
	}
}
