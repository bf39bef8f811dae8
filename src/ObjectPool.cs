/*
 * Keeps objects for reuse. GetObject hands out a free one, or makes one with the factory, and
 * lists it in objects in the order taken; PutObject takes it off that list and frees it again.
 */
using System;
using System.Collections.Generic;

public class ObjectPool<T> {
	private Func<T> _factory;
	private List<T> _free = new List<T>();
	private List<T> _objects = new List<T>();

	public ObjectPool(Func<T> factory, int count) {
		_factory = factory;

		for (int i = 0; i < count; i++) {
			_free.Add(_factory());
		}
	}

	public T GetObject() {
		T obj;

		if (_free.Count > 0) {
			obj = _free[_free.Count - 1];
			_free.RemoveAt(_free.Count - 1);
		} else {
			obj = _factory();
		}

		_objects.Add(obj);
		return obj;
	}

	public void PutObject(T obj) {
		if (_objects.Remove(obj)) {
			_free.Add(obj);
		}
	}

	public void Reset() {
		_free.AddRange(_objects);
		_objects.Clear();
	}

	public List<T> objects { get { return _objects; } }
}
