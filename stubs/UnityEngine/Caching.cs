// Stand-in for UnityEngine.Caching: there is no asset-bundle cache, so cleaning it has nothing to do.
namespace UnityEngine {
	public static class Caching {
		public static bool CleanCache() { return true; }
	}
}
