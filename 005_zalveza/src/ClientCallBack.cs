using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using DrawMeInterfaces;
using DrawMeObjects;

namespace zalveza
{
    /// <summary>
    /// Receives the DrawMe service's callbacks and hands them to the teaching window on the UI
    /// thread (OnInkStrokesUpdate, UpdateUsersList, LastUserDraw, ServerDisconnected). WCF calls it on
    /// its own threads, so a callback never waits for a UI thread that waits for the service.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class ClientCallBack : IDrawMeServiceCallback
    {
        public static ClientCallBack Instance;

        private SynchronizationContext uiSyncContext;
        private TeachMain teachMain;

        public ClientCallBack(SynchronizationContext uiSyncContext, TeachMain teachMain)
        {
            this.uiSyncContext = uiSyncContext;
            this.teachMain = teachMain;
        }

        public void UpdateUsersList(List<ChatUser> listChatUsers)
        {
            uiSyncContext.Post(state => teachMain.UpdateUsersList(listChatUsers), null);
        }

        public void OnInkStrokesUpdate(ChatUser chatUser, byte[] bytesStroke)
        {
            uiSyncContext.Post(state =>
            {
                teachMain.OnInkStrokesUpdate(bytesStroke);
                teachMain.LastUserDraw(chatUser);
            }, null);
        }

        public void ServerDisconnected()
        {
            uiSyncContext.Post(state => teachMain.ServerDisconnected(), null);
        }
    }
}
