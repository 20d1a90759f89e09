using System;

namespace bbtPublic
{
    public static class UpdateAppThread
    {
        /// <summary>Checks the installed tool programs for updates (thread body).</summary>
        public static void start()
        {
            throw new NotImplementedException();
        }
    }
}
