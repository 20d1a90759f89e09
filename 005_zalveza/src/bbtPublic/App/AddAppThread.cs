using System;

namespace bbtPublic.App
{
    public static class AddAppThread
    {
        /// <summary>Registers the user's tool programs (thread body).</summary>
        public static void start_2()
        {
            throw new NotImplementedException();
        }
    }
}
