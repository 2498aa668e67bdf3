// Stand-in for Easy Mobile's RuntimeManager (EasyMobile): initialization flag only, no SDKs behind it.
namespace EasyMobile
{
    public static class RuntimeManager
    {
        private static bool initialized;

        public static void Init() => initialized = true;

        public static bool IsInitialized() => initialized;
    }
}
