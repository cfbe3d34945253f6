/*
 * Wraps one value as a fixed, read-only list of exactly one element, implementing the generic and
 * non-generic collection interfaces explicitly so they are reached only through an interface
 * reference. Every count is 1, every indexer accepts only index 0, and every mutating member
 * throws NotSupportedException. Enumeration goes through the nested enumerator, which yields the
 * value once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class SingleItemReadOnlyList<T> : IEnumerable,ICollection,IList,IEnumerable<T>,IReadOnlyCollection<T>,IReadOnlyList<T>,ICollection<T>,IList<T> {
	private readonly T item;

	public SingleItemReadOnlyList(T item) {
		this.item = item;
	}

	/// <summary>
	/// Each call makes a new enumerator, so separate enumerations do not share position.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator() {
		return new SingleItemEnumerator(item);
	}

	int ICollection.Count {
		get {
			return 1;
		}
	}

	bool ICollection.IsSynchronized {
		get {
			return false;
		}
	}

	object ICollection.SyncRoot {
		get {
			return this;
		}
	}

	void ICollection.CopyTo(Array array, int index) {
		// Bounds and element-type checks are left to Array.SetValue, which throws if index is out
		// of range or the type does not fit.
		array.SetValue(item,index);
	}

	object IList.this[int index] {
		get {
			// Any index other than 0 throws IndexOutOfRangeException rather than returning a
			// default.
			return (index == 0)? item : throw new IndexOutOfRangeException();
		}
		set {
			throw new NotSupportedException();
		}
	}

	bool IList.IsFixedSize {
		get {
			return true;
		}
	}

	bool IList.IsReadOnly {
		get {
			return true;
		}
	}

	int IList.Add(object value) {
		throw new NotSupportedException();
	}

	void IList.Clear() {
		throw new NotSupportedException();
	}

	bool IList.Contains(object value) {
		// The cast throws when value is not a T instead of returning false.
		return EqualityComparer<T>.Default.Equals(item, (T)value);
	}

	int IList.IndexOf(object value) {
		return EqualityComparer<T>.Default.Equals(item, (T)value) ? 0 : -1;
	}

	void IList.Insert(int index, object value) {
		throw new NotSupportedException();
	}

	void IList.Remove(object value) {
		throw new NotSupportedException();
	}

	void IList.RemoveAt(int index) {
		throw new NotSupportedException();
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator() {
		return new SingleItemEnumerator(item);
	}

	int IReadOnlyCollection<T>.Count {
		get {
			return 1;
		}
	}

	T IReadOnlyList<T>.this[int index] {
		get { return (index == 0) ? item : throw new IndexOutOfRangeException();
		}
	}

	int ICollection<T>.Count {
		get {
			return 1;
		}
	}

	bool ICollection<T>.IsReadOnly {
		get { return true; }
	}

	void ICollection<T>.Add(T value) {
		throw new NotSupportedException();
	}

	void ICollection<T>.Clear() {
		throw new NotSupportedException();
	}

	bool ICollection<T>.Contains(T value) {
		return EqualityComparer<T>.Default.Equals(item, value);
	}

	void ICollection<T>.CopyTo(T[] array, int index) {
		// Writes only at index; an index outside the array throws from the array access itself.
		array[index] = item;
	}

	bool ICollection<T>.Remove(T value) {
		throw new NotSupportedException();
	}

	T IList<T>.this[int index] {
		get {
			return (index == 0) ? item : throw new IndexOutOfRangeException();
		}
		set {
			throw new NotSupportedException();
		}
	}

	int IList<T>.IndexOf(T value) {
		return EqualityComparer<T>.Default.Equals(item, value) ? 0 : -1;
	}

	void IList<T>.Insert(int index, T value) {
		throw new NotSupportedException();
	}

	void IList<T>.RemoveAt(int index) {
		throw new NotSupportedException();
	}

	private sealed class SingleItemEnumerator : IDisposable,IEnumerator,IEnumerator<T> {
		private readonly T item;
		/// <summary>
		/// False until the first MoveNext, which is the only call that returns true.
		/// </summary>
		private bool moved;

		public SingleItemEnumerator(T item) {
			this.item = item;
		}

		/// <summary>
		/// Returns the value whatever the position, including before the first MoveNext and after
		/// the end.
		/// </summary>
		object IEnumerator.Current {
			get {
				return item;
			}
		}

		T IEnumerator<T>.Current {
			get {
				return item;
			}
		}

		bool IEnumerator.MoveNext() {
			if(!moved) {
				// The assignment sets moved and yields true in one step.
				return moved = true;
			}
			return false;
		}

		void IEnumerator.Reset() {
			// Clearing moved lets the same enumerator yield the value once more.
			moved = false;
		}

		void IDisposable.Dispose() {
		}
	}
}
