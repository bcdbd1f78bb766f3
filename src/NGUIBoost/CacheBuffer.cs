using System;

namespace NGUIBoost
{
	/// <summary>
	/// Hands out arrays from a BufferCache and gives them back to it. _FixRequireSize turns a
	/// requested size into the array's length; _HashBucketId files a given-back array by how much
	/// of it was written.
	/// </summary>
	public class CacheBuffer<T> where T : struct
	{
		protected BufferCache<T> _Cache;
		protected Func<int, int> _FixRequireSize;
		protected Func<int, int, int> _HashBucketId;

		public CacheBuffer(BufferCache<T> cache, Func<int, int> fixRequireSize, Func<int, int, int> hashBucketId) {
			_Cache = cache;
			_FixRequireSize = fixRequireSize;
			_HashBucketId = hashBucketId;
		}

		/// <summary>
		/// An array of at least size elements, cleared.
		/// </summary>
		public T[] Request(int size) {
			return _Cache.Take(_FixRequireSize(size));
		}

		/// <summary>
		/// Gives the array back; dirty is the number of elements written to it.
		/// </summary>
		public void Release(T[] buffer, int dirty) {
			_Cache.Keep(buffer, dirty, _HashBucketId(dirty, buffer.Length));
		}
	}
}
