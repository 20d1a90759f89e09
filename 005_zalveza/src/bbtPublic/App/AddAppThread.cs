using System;
using bbtPublic.App.DAL;

namespace bbtPublic.App
{
    public static class AddAppThread
    {
        /// <summary>Registers the user's tool programs (thread body): records the platform's programs not yet in the local table.</summary>
        public static void start_2()
        {
            try
            {
                MyAppDAL.InitTable();
                foreach (MyApp app in MyAppDAL.ServerList())
                {
                    MyAppDAL.Save(app, false);
                }
            }
            catch (Exception ex)
            {
                new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex, "AddAppThread");
            }
        }
    }
}
