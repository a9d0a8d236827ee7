// Stand-in for UnityScript's Array (UnityScript.Lang.Array), which the ball scripts keep their
// kick sounds in: only the members they call.
using System.Collections.Generic;

namespace UnityScript.Lang {
	public class Array {
		readonly List<object> items = new List<object>();
		public void Push(object item) { items.Add(item); }
		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } }
		public void RemoveAt(int index) { items.RemoveAt(index); }
	}
}
