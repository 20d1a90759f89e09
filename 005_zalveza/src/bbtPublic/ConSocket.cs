using System.Net.Sockets;
using System.Text;

namespace bbtPublic
{
    /// <summary>
    /// TCP connection to the teacher's pad: the listeners the client opens at login, and the
    /// connection over which commands ("10,", "5,&lt;resId&gt;" ...) are sent to the pad.
    /// </summary>
    public class ConSocket
    {
        /// <summary>Port the pad listens on for the client's connection back (the number of the client's own command port).</summary>
        public const int PadPort = 64448;

        /// <summary>The connection in use (null until the listeners are opened).</summary>
        public static ConSocket conSocket;
        /// <summary>Listener for pad commands and listener for pad pictures.</summary>
        public static Socket serverSocket;
        public static Socket serverSocketImg;
        /// <summary>Socket connected to the pad.</summary>
        public static Socket clientSocket;
        /// <summary>Code shown on the pad-login QR code ("" or null when none is registered).</summary>
        public static string LoginCode;

        /// <summary>Removes the pad-login code from the platform (ServerAddress + "/Del_LoginCode", form loginCode).</summary>
        public static void Del_LoginCode(string loginCode)
        {
            new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/Del_LoginCode", ServerHelper.Form("loginCode", loginCode));
            LoginCode = "";
        }

        /// <summary>Connects clientSocket to the pad (BBTPublic.SocketPadIP), closing an earlier connection.</summary>
        public void openSocket()
        {
            if (clientSocket != null && clientSocket.Connected)
            {
                clientSocket.Close();
                clientSocket = null;
            }
            if (clientSocket == null)
            {
                clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
            clientSocket.Connect(BBTPublic.SocketPadIP, PadPort);
        }

        /// <summary>Sends a command to the pad (ASCII, as the pad's commands arrive).</summary>
        public void sendSocket(string message)
        {
            clientSocket.Send(Encoding.ASCII.GetBytes(message));
        }
    }
}
