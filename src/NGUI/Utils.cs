namespace NGUI {
	public static class Utils {
		/// <summary>
		/// Public shared counter kept as a long so large totals do not wrap.
		/// </summary>
		public static long TotalAllocated = 0;
	}
}
