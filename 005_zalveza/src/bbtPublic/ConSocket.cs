using System;
using System.Net.Sockets;

namespace bbtPublic
{
    /// <summary>
    /// TCP connection to the teacher's pad: the listeners the client opens at login, and the
    /// connection over which commands ("10,", "5,&lt;resId&gt;" ...) are sent to the pad.
    /// </summary>
    public class ConSocket
    {
        /// <summary>The connection in use (null until the listeners are opened).</summary>
        public static ConSocket conSocket;
        /// <summary>Listener for pad commands and listener for pad pictures.</summary>
        public static Socket serverSocket;
        public static Socket serverSocketImg;
        /// <summary>Socket connected to the pad.</summary>
        public static Socket clientSocket;
        /// <summary>Code shown on the pad-login QR code ("" or null when none is registered).</summary>
        public static string LoginCode;

        /// <summary>Removes the pad-login code from the platform.</summary>
        public static void Del_LoginCode(string loginCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>Connects clientSocket to the pad (BBTPublic.SocketPadIP).</summary>
        public void openSocket()
        {
            throw new NotImplementedException();
        }

        /// <summary>Sends a command to the pad.</summary>
        public void sendSocket(string message)
        {
            throw new NotImplementedException();
        }
    }
}
