// Stand-in for Boo's runtime helpers (Boo.Lang.Runtime.RuntimeServices) that compiled UnityScript calls.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>String concatenation, as the script's + on strings.</summary>
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

		/// <summary>Script truthiness: null, false, zero, an empty string and a destroyed engine object are false.</summary>
		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length > 0;
			if (value is UnityEngine.Object o) return o;
			if (value is System.IConvertible c && !(value is char)) return c.ToDouble(System.Globalization.CultureInfo.InvariantCulture) != 0;
			return true;
		}
	}
}
