// Stand-in for UnityScript.Lang (the UnityScript runtime library): the Array and parseInt that the scripts call.
using System;
using System.Collections.Generic;

namespace UnityScript.Lang {
	public class Array {
		List<object> items;

		public Array(params object[] values) {
			items = new List<object>(values);
		}

		// a set past the end grows the array
		public object this[int index] {
			get { return items[index]; }
			set {
				while (items.Count <= index) items.Add(null);
				items[index] = value;
			}
		}

		public int length { get { return items.Count; } }

		// insertion sort: ends whatever the comparison answers
		public void sort(Comparison<object> comparison) {
			for (int i = 1; i < items.Count; i++)
				for (int j = i; j > 0 && comparison(items[j - 1], items[j]) > 0; j--)
					(items[j - 1], items[j]) = (items[j], items[j - 1]);
		}
	}

	public static class UnityBuiltins {
		public static int parseInt(string value) {
			return int.Parse(value);
		}
	}
}
