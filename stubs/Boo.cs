// Stand-in for the Boo language runtime and the UnityScript namespaces that the scripts import; the runtime is not rebuilt.
namespace Boo.Lang { class namespace_placeholder {} }
namespace UnityScript.Lang { class namespace_placeholder {} }

namespace Boo.Lang.Runtime {
public static class RuntimeServices {
	// Boo's truth: null false, a bool itself, a number when nonzero, a string when not empty, an engine object
	// when it is alive, anything else true
	public static bool ToBool(object value) {
		switch (value) {
			case null: return false;
			case bool b: return b;
			case string s: return s.Length != 0;
			case UnityEngine.Object o: return o;
			case System.IConvertible n: return System.Convert.ToDouble(n) != 0;
			default: return true;
		}
	}
	public static string op_Addition(string lhs, string rhs) => lhs + rhs;
}
}
