// Stand-ins for Unity 4's NotRenamedAttribute and NotConvertedAttribute, markers for the
// UnityScript converter; they carry no behaviour.
using System;

namespace UnityEngine {
	public class NotRenamedAttribute : Attribute {
	}

	public class NotConvertedAttribute : Attribute {
	}
}
