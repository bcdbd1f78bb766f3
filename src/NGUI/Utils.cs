namespace NGUI {
	public static class Utils {
		/// <summary>
		/// Public shared counter kept as a long so large totals do not wrap.
		/// </summary>
		public static long TotalAllocated = 0;

		/// <summary>
		/// Rounds a triangle count up to the least 2^k - 1 not below it, so that a buffer of
		/// (count + 1) * 2 vertices has a power-of-two capacity.
		/// </summary>
		public static int RoundTrangleCount(int count) {
			int rounded = 0;
			while (rounded < count) {
				rounded = (rounded << 1) | 1;
			}
			return rounded;
		}
	}
}
