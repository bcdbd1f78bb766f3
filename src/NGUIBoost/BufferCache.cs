using System.Collections.Generic;
using System.Runtime.InteropServices;
using NGUI;

namespace NGUIBoost
{
	/// <summary>
	/// The store of given-back arrays, kept by capacity and then by bucket.
	/// </summary>
	public class BufferCache<T> where T : struct
	{
		private Dictionary<int, SortedDictionary<int, Stack<KeyValuePair<T[], int>>>> _kept = new Dictionary<int, SortedDictionary<int, Stack<KeyValuePair<T[], int>>>>();

		/// <summary>
		/// A kept array of that capacity from the lowest bucket, its dirty part cleared; only when
		/// none is kept a new one, counted in Utils.TotalAllocated.
		/// </summary>
		public T[] Take(int capacity) {
			SortedDictionary<int, Stack<KeyValuePair<T[], int>>> buckets;
			if (_kept.TryGetValue(capacity, out buckets)) {
				foreach (Stack<KeyValuePair<T[], int>> bucket in buckets.Values) {
					if (bucket.Count > 0) {
						KeyValuePair<T[], int> kept = bucket.Pop();
						System.Array.Clear(kept.Key, 0, kept.Value);
						return kept.Key;
					}
				}
			}
			Utils.TotalAllocated += (long)capacity * Marshal.SizeOf(typeof(T));
			return new T[capacity];
		}

		public void Keep(T[] buffer, int dirty, int bucketId) {
			SortedDictionary<int, Stack<KeyValuePair<T[], int>>> buckets;
			if (!_kept.TryGetValue(buffer.Length, out buckets)) {
				buckets = new SortedDictionary<int, Stack<KeyValuePair<T[], int>>>();
				_kept.Add(buffer.Length, buckets);
			}
			Stack<KeyValuePair<T[], int>> bucket;
			if (!buckets.TryGetValue(bucketId, out bucket)) {
				bucket = new Stack<KeyValuePair<T[], int>>();
				buckets.Add(bucketId, bucket);
			}
			bucket.Push(new KeyValuePair<T[], int>(buffer, dirty));
		}
	}
}
