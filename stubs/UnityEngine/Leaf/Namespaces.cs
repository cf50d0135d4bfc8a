// Stand-in for Unity's UnityEngine.Assertions and AOT namespaces: the game imports them and uses nothing from them.
namespace UnityEngine.Assertions
{
	internal static class AssertionsNamespace
	{
	}
}

namespace AOT
{
	internal static class AOTNamespace
	{
	}
}
