// Stand-in for Boo's runtime (Boo.Lang.Runtime.RuntimeServices), which the ad scripts call:
// only the two members they use, written from those callers.
using System;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// <summary>Joins the text of both.</summary>
		public static string op_Addition(string left, object right) { return left + right; }

		/// <summary>Numbers are equal by value whatever their types, so (byte)2 equals 2.</summary>
		public static bool EqualityOperator(object left, object right) {
			if(left is IConvertible && right is IConvertible && !(left is string) && !(right is string))
				return Convert.ToDecimal(left) == Convert.ToDecimal(right);
			return Equals(left, right);
		}
	}
}
