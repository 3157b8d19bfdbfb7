// Stand-in for UniLinq (an AOT-safe copy of System.Linq): the members the game calls, handed on to System.Linq.
using System;
using System.Collections.Generic;

namespace UniLinq
{
	public static class Enumerable
	{
		public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.Where(source, predicate); }

		public static T FirstOrDefault<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.FirstOrDefault(source); }
	}
}
