// Stand-in for DrawMeServer (the DrawMe ink-sharing WCF service, not served), hosted by zalveza's
// App.StartServer: keeps the joined users and relays each user's strokes to the others. It is opened
// on the UI thread, whose client calls Join there: its calls must not wait for that thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using DrawMeInterfaces;
using DrawMeObjects;

namespace DrawMeServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class DrawMeService : IDrawMeService
    {
        /// <summary>The joined users and their callback channels, by session id.</summary>
        private static readonly Dictionary<string, ChatUser> users = new Dictionary<string, ChatUser>();
        private static readonly Dictionary<string, IDrawMeServiceCallback> callbacks = new Dictionary<string, IDrawMeServiceCallback>();

        private static string Session
        {
            get { return OperationContext.Current.SessionId; }
        }

        /// <summary>Refuses a user id already joined through another connection.</summary>
        public bool Join(ChatUser chatUser)
        {
            lock (users)
            {
                string session = Session;
                if (users.Any(u => u.Value.UserId == chatUser.UserId && u.Key != session))
                    return false;
                users[session] = chatUser;
                callbacks[session] = OperationContext.Current.GetCallbackChannel<IDrawMeServiceCallback>();
                Send(null, c => c.UpdateUsersList(users.Values.ToList()));
            }
            return true;
        }

        public void Leave(ChatUser chatUser)
        {
            lock (users)
            {
                if (users.Remove(Session) && callbacks.Remove(Session))
                    Send(null, c => c.UpdateUsersList(users.Values.ToList()));
            }
        }

        public void SendInkStrokes(byte[] bytesStroke)
        {
            lock (users)
            {
                ChatUser sender;
                if (users.TryGetValue(Session, out sender))
                    Send(Session, c => c.OnInkStrokesUpdate(sender, bytesStroke));
            }
        }

        /// <summary>Tells every joined user that the service stops, and forgets them.</summary>
        public static void DisconnectAll()
        {
            lock (users)
            {
                Send(null, c => c.ServerDisconnected());
                users.Clear();
                callbacks.Clear();
            }
        }

        /// <summary>Calls every joined user but the one of session except; a user whose channel fails is dropped.</summary>
        private static void Send(string except, Action<IDrawMeServiceCallback> call)
        {
            foreach (string session in callbacks.Keys.ToList())
            {
                if (session == except)
                    continue;
                try
                {
                    call(callbacks[session]);
                }
                catch (Exception)
                {
                    users.Remove(session);
                    callbacks.Remove(session);
                }
            }
        }
    }
}
