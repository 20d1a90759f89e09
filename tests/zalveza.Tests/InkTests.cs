using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Transactions;
using DrawMeInterfaces;
using DrawMeObjects;
using DrawMeServer;
using Xunit;

namespace zalveza.Tests
{
    /// <summary>
    /// Ink sync as the teaching window runs it: the DrawMe service hosted as App.StartServer hosts it, two clients
    /// joined as Login.StartServer joins them (the second one standing for the pad), and the drawing one of them sends
    /// (SaveGesture's bytes) arriving at the other's callback.
    /// </summary>
    public class InkTests
    {
        private class Callback : IDrawMeServiceCallback
        {
            public byte[] Strokes;
            public readonly ManualResetEvent Received = new ManualResetEvent(false);

            public void UpdateUsersList(List<ChatUser> listChatUsers)
            {
            }

            public void OnInkStrokesUpdate(ChatUser chatUser, byte[] bytesStroke)
            {
                Strokes = bytesStroke;
                Received.Set();
            }

            public void ServerDisconnected()
            {
            }
        }

        [Fact]
        public void SendInkStrokes_ReachTheOtherJoinedClient()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string address = "net.tcp://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/DrawMeService/service";
            free.Stop();
            ServiceHost host = new ServiceHost(typeof(DrawMeService), new Uri(address));
            host.Open();
            try
            {
                Callback teacher = new Callback(), pad = new Callback();
                DrawMeServiceClient teacherClient = Join(teacher, address), padClient = Join(pad, address);
                // a whole drawing is larger than WCF's default message size
                byte[] strokes = new byte[200000];
                new Random(1).NextBytes(strokes);
                teacherClient.SendInkStrokes(strokes);
                Assert.True(pad.Received.WaitOne(10000));
                Assert.Equal(strokes, pad.Strokes);
                Assert.Null(teacher.Strokes);
                teacherClient.Leave();
                padClient.Leave();
            }
            finally
            {
                DrawMeService.DisconnectAll();
                host.Abort();
                // Mono's ServiceHost.Open leaves an ambient transaction on this thread, which the SQLite connections of
                // later tests on it would enlist in
                Transaction.Current = null;
            }
        }

        private static DrawMeServiceClient Join(Callback callback, string address)
        {
            DrawMeServiceClient client = new DrawMeServiceClient(new ChatUser(Guid.NewGuid().ToString("N"), "user", Environment.MachineName, 1, false),
                new InstanceContext(callback), "DrawMeClientTcpBinding", new EndpointAddress(address));
            client.Open();
            Assert.True(client.Join());
            return client;
        }
    }
}
