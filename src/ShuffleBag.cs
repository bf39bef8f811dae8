/*
 * Draws items at random without putting them back; once every item has been drawn the bag is
 * filled again with all that were added.
 */
using System.Collections.Generic;

public class ShuffleBag<T> {
	private List<T> _items = new List<T>();
	private List<T> _bag = new List<T>();

	public void Add(T item, int count) {
		for (int i = 0; i < count; i++) {
			_items.Add(item);
			_bag.Add(item);
		}
	}

	public T Next() {
		if (_bag.Count == 0) {
			_bag.AddRange(_items);
		}

		int index = NMRandom.Int(_bag.Count);
		T item = _bag[index];
		_bag.RemoveAt(index);
		return item;
	}
}
