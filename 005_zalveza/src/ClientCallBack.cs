using System;
using System.Collections.Generic;
using System.Threading;
using DrawMeInterfaces;
using DrawMeObjects;

namespace zalveza
{
    /// <summary>
    /// Receives the DrawMe service's callbacks and hands them to the teaching window on the UI
    /// thread (OnInkStrokesUpdate, UpdateUsersList, LastUserDraw, ServerDisconnected).
    /// </summary>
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
            throw new NotImplementedException();
        }

        public void OnInkStrokesUpdate(ChatUser chatUser, byte[] bytesStroke)
        {
            throw new NotImplementedException();
        }

        public void ServerDisconnected()
        {
            throw new NotImplementedException();
        }
    }
}
