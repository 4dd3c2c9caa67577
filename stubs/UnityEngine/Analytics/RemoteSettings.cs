// Stands in for Unity's remote settings (UnityEngine.RemoteSettings): nothing is fetched, so every
// flag reads false.

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static bool GetBool(string key)
        {
            return false;
        }
    }
}
