/*
 * Tests TspServer over loopback TCP. A client sends frames made of a 4-byte length from
 * BitConverter followed by a protobuf-serialized TspPacket. Exchange subscribes to DataReceived,
 * starts the server on a free port, connects, sends one packet and waits for the event before
 * taking the packet with GetPacket. The first test checks that a dial command's number is kept and
 * returned in the response and the line-busy notification. The second checks that without a number
 * the notification throws and a second GetPacket throws.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Melvinor.ComputerTelephonyIntegration;
using Xunit;

namespace QuickSync.Tests
{
    public class TspServerTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once so that
            // TspServer can bind the port it reported.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        internal static void Send(NetworkStream stream, TspPacket packet)
        {
            var body = new MemoryStream();
            ProtoBuf.Serializer.Serialize(body, packet);
            // The length prefix is written in BitConverter's machine byte order; Receive reads it
            // back with BinaryReader.ReadInt32.
            stream.Write(BitConverter.GetBytes((int)body.Length), 0, 4);
            stream.Write(body.ToArray(), 0, (int)body.Length);
        }

        internal static TspPacket Receive(NetworkStream stream)
        {
            var reader = new BinaryReader(stream);
            int len = reader.ReadInt32();
            // ReadBytes returns fewer than len bytes if the stream ends first, and the shortened
            // body then goes to the deserializer.
            return ProtoBuf.Serializer.Deserialize<TspPacket>(new MemoryStream(reader.ReadBytes(len)));
        }

        private static TspPacket Command(uint id, params CommandParamType[] parameters)
        {
            // Every packet built here is a CmdDial command. Only the id and parameters differ, and
            // the id comes back in the server's response.
            var cmd = new TspCommand { Id = id, Name = CommandName.CmdDial };
            cmd.Parameters.AddRange(parameters);
            return new TspPacket { Command = cmd, Content = ContentType.Command };
        }

        /// <summary>Starts a server on a free loopback port, connects a client, sends it the packet and waits for it.</summary>
        private static TspPacket Exchange(TspServer server, TcpClient client, TspPacket sent)
        {
            var received = new AutoResetEvent(false);
            // Subscribed before the server listens, so the event cannot fire before the handler
            // exists.
            server.DataReceived += (s, e) => received.Set();
            int port = FreePort();
            Assert.True(server.ListenLocalhost(port));
            client.Connect("127.0.0.1", port);
            Send(client.GetStream(), sent);
            Assert.True(received.WaitOne(5000), "no packet reached the server");
            return server.GetPacket();
        }

        [Fact]
        public void DialCommandIsReceivedAndAnsweredWithTheResponseFrame()
        {
            using (var server = new TspServer())
            using (var client = new TcpClient())
            {
                // Command id 7 carries the number "+4989123", which the server keeps as
                // CurrentNumber.
                var packet = Exchange(server, client, Command(7, new CommandParamType { Name = CommandParamName.CmdNumber, Value = "+4989123" }));
                var stream = client.GetStream();
                Assert.Equal(CommandName.CmdDial, packet.Command.Name);
                Assert.Equal("+4989123", server.CurrentNumber);

                // The response echoes the command's id (7) and name, and the client reads it from
                // the same stream it sent on.
                server.SendSuccessResponse(packet.Command.Id, packet.Command.Name);
                var response = Receive(stream);
                Assert.Equal(ContentType.Response, response.Content);
                Assert.Equal(7u, response.Response.Id);
                Assert.Equal(CommandName.CmdDial, response.Response.Command);
                Assert.Equal(ResponseValue.OK, response.Response.Response);

                // The busy notification carries the number of the last dial as its first
                // parameter.
                server.SendLineBusyNotification();
                var notification = Receive(stream);
                Assert.Equal(NotifName.NotifLineBusy, notification.Notification.Name);
                Assert.Equal("+4989123", notification.Notification.Parameteres[0].Value);
            }
        }

        [Fact]
        public void CommandWithoutNumberSetsNoNumberAndNotificationsRefuseIt()
        {
            using (var server = new TspServer())
            using (var client = new TcpClient())
            {
                // Only the dial method is sent, so the server receives no number.
                Exchange(server, client, Command(8, new CommandParamType { Name = CommandParamName.CmdDialMethod, Value = "tone" }));
                var stream = client.GetStream();
                Assert.Null(server.CurrentNumber);
                // With no current number, the notification refuses to go out.
                Assert.Throws<ArgumentException>(() => server.SendLineBusyNotification());

                server.SendErrorResponse(8, CommandName.CmdDial);
                Assert.Equal(ResponseValue.Error, Receive(stream).Response.Response);
                // Exchange already took the only received packet, so nothing is left to get.
                Assert.Throws<InvalidOperationException>(() => server.GetPacket());
            }
        }
    }
}
