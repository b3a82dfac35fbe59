// Stand-in for the Mipl image engine, a native engine that is not rebuilt here. It keeps whether it
// is initialized and with which context; it starts only in an existing folder and only once.
using System.IO;

namespace MiplWrapper
{
    public enum MiplContext
    {
        CameraMate,
        Photostery
    }

    public enum MiplInitErrorCode
    {
        FW_ERR_NONE,
        FW_ERR_INVALID_PATH,
        FW_ERR_ALREADY_INITIALIZED
    }

    public static class MiplInit
    {
        private static readonly object _sync = new object();

        public static bool IsInitialized { get; private set; }

        public static MiplContext Context { get; private set; }

        public static MiplInitErrorCode Initialize(MiplContext context, string folder)
        {
            lock (_sync)
            {
                if (IsInitialized)
                    return MiplInitErrorCode.FW_ERR_ALREADY_INITIALIZED;
                if (!Directory.Exists(folder))
                    return MiplInitErrorCode.FW_ERR_INVALID_PATH;

                Context = context;
                IsInitialized = true;
                return MiplInitErrorCode.FW_ERR_NONE;
            }
        }

        public static void TearDown()
        {
            lock (_sync)
            {
                IsInitialized = false;
            }
        }
    }
}
