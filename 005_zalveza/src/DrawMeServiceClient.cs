using System.ServiceModel;
using DrawMeInterfaces;
using DrawMeObjects;

namespace zalveza
{
    /// <summary>
    /// The client of the DrawMe ink-sharing service for one user; callbacks arrive at the
    /// InstanceContext's ClientCallBack.
    /// </summary>
    public class DrawMeServiceClient : DuplexClientBase<IDrawMeService>
    {
        /// <summary>The client of this process; null while not joined.</summary>
        public static DrawMeServiceClient Instance;

        private ChatUser chatUser;

        /// <summary>endpointConfigurationName names the client endpoint in App.config.</summary>
        public DrawMeServiceClient(ChatUser chatUser, InstanceContext callbackInstance, string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
            this.chatUser = chatUser;
        }

        /// <summary>Joins the drawing session as chatUser; false when the service refuses.</summary>
        public bool Join()
        {
            return Channel.Join(chatUser);
        }

        /// <summary>Leaves the drawing session.</summary>
        public void Leave()
        {
            Channel.Leave(chatUser);
        }

        /// <summary>Sends the drawing (a saved StrokeCollection) to the other joined users.</summary>
        public void SendInkStrokes(byte[] bytesStroke)
        {
            Channel.SendInkStrokes(bytesStroke);
        }
    }
}
