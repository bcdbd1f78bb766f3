/*
 * Plugs two sizing rules into CacheBuffer, backed by one lazily created BufferCache per element
 * type.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using Debug = UnityEngine.Debug;
using SystemException = System.Exception;
using Type = System.Type;
using StackTrace = System.Diagnostics.StackTrace;
using Ionic.Zlib;
using NGUI;

namespace NGUIBoost
{
	public class VertexBufferCache<T> : CacheBuffer<T> where T : struct
	{
		public VertexBufferCache() : base (sharedInstance, null, null) {
			_FixRequireSize = __FixRequireSize;
			_HashBucketId = __HashBucketId;
		}

		private static BufferCache<T> _sharedInstance = null;
		public static BufferCache<T> sharedInstance {
			get {
				if (_sharedInstance == null) {
					_sharedInstance = new BufferCache<T>();
				}
				return _sharedInstance;
			}
		}

		private int __FixRequireSize(int size) {
			// Example: size 10 gives 5 triangles, rounded up to 7, so (7 + 1) << 1 = 16.
			int totalTangle = Utils.RoundTrangleCount(size >> 1);
			return (totalTangle + 1) << 1;
		}

		private int __HashBucketId(int dirty, int capacity) {
			// Example: dirty 64 in capacity 128 gives 64 * 3 / 128 = 1.
			return dirty * (capacity / 64 + 1) / capacity;
		}
	}
}
