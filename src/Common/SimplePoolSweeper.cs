/*
 * Keeps a static list of registered callbacks and runs every one, in registration order, whenever
 * Sweep is called.
 */
using System;
using System.Collections.Generic;

namespace Common {
	public static class SimplePoolSweeper {
		public static void Sweep() {
			for (int i = 0; i < sweepActionList.Count; ++i) {
				sweepActionList[i].Invoke();
			}
		}

		private static List<Action > sweepActionList = new List<Action>();
		public static void Register(Action sweepAction) {
			sweepActionList.Add(sweepAction);
		}
	}
}
