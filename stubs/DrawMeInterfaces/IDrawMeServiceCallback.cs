// Stand-in for DrawMeInterfaces (the contracts of the DrawMe ink-sharing WCF service, not served):
// the callback contract the service calls on each joined client.
using System.Collections.Generic;
using System.ServiceModel;
using DrawMeObjects;

namespace DrawMeInterfaces
{
    public interface IDrawMeServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void UpdateUsersList(List<ChatUser> listChatUsers);

        /// <summary>bytesStroke is a serialized StrokeCollection, drawn by chatUser.</summary>
        [OperationContract(IsOneWay = true)]
        void OnInkStrokesUpdate(ChatUser chatUser, byte[] bytesStroke);

        [OperationContract(IsOneWay = true)]
        void ServerDisconnected();
    }
}
