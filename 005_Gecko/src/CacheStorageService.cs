/*
 * Gets the Mozilla cache storage service once, in the static constructor, and exposes its Clear
 * through a static wrapper.
 */
namespace Gecko {
	public static class CacheStorageService {
		static readonly Interop.ComPtr<nsICacheStorageService> _cacheStorageService;

		static CacheStorageService() {
			_cacheStorageService = Xpcom.GetService2<nsICacheStorageService>("@mozilla.org/netwerk/cache-storage-service;1");
		}

		public static void Clear() {
			_cacheStorageService.Instance.Clear();
		}
	}

}
