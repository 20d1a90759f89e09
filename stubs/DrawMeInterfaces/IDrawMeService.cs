// Stand-in for DrawMeInterfaces (the contracts of the DrawMe ink-sharing WCF service, not served):
// the service contract the client calls.
using System.ServiceModel;
using DrawMeObjects;

namespace DrawMeInterfaces
{
    [ServiceContract(CallbackContract = typeof(IDrawMeServiceCallback), SessionMode = SessionMode.Required)]
    public interface IDrawMeService
    {
        /// <summary>Joins the drawing session; false when the service refuses the user.</summary>
        [OperationContract(IsInitiating = true)]
        bool Join(ChatUser chatUser);

        [OperationContract(IsOneWay = true, IsTerminating = true)]
        void Leave(ChatUser chatUser);

        /// <summary>Sends the sender's strokes (a serialized StrokeCollection) to the other joined users.</summary>
        [OperationContract(IsOneWay = true, IsInitiating = false)]
        void SendInkStrokes(byte[] bytesStroke);
    }
}
