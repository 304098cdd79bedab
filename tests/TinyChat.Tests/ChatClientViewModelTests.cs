/*
 * Tests ChatClientViewModel's port checks and a full loopback exchange. Bad ports must yield the
 * exact error text and leave the status unchanged. The loopback test runs a listener and a sender
 * in one process, checks the order and sender address of the received messages, then checks that
 * stopping the listener ends its pending Listen task.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace TinyChat.Tests
{
    public class ChatClientViewModelTests
    {
        /// <summary>
        /// Covers both failure kinds: text that is not a number, and a number above 65535.
        /// </summary>
        [Theory]
        [InlineData("", "Port must be a integer number")]
        [InlineData("70000", "Port is out of range. Please enter a value between 0 and 65535")]
        public void Connect_RejectsBadPort(string port, string expected)
        {
            var viewModel = new ChatClientViewModel();
            Assert.Equal(expected, viewModel.Connect(port));
            Assert.Equal(Connection.eConnectionStatus.eNotConnected, viewModel.ConnectionStatus);
        }

        [Theory]
        [InlineData("abc", "Port must be a integer number")]
        [InlineData("70000", "Port is out of range. Please enter a value between 0 and 65535")]
        public async Task Listen_RejectsBadPort(string port, string expected)
        {
            var viewModel = new ChatClientViewModel();
            Assert.Equal(expected, await viewModel.Listen(port));
            Assert.Equal(Connection.eListeningStatus.eNotListening, viewModel.ListeningStatus);
        }

        [Fact]
        public async Task TwoCopiesChatOverLoopback()
        {
            Environment.SetEnvironmentVariable("TINYCHAT_SERVER_ADRESS", "127.0.0.1");
            // Binding to port 0 lets the OS pick a free port, and closing the probe releases it
            // for the listener.
            var probe = new UdpClient(0);
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();

            var receiver = new ChatClientViewModel();
            Task<string> listening = receiver.Listen(port.ToString());
            // A second listener on the same port must report an error.
            Assert.NotEqual("", await new ChatClientViewModel().Listen(port.ToString()));
            var sender = new ChatClientViewModel();
            // Sending before Connect must fail with an error message.
            Assert.NotEqual("", sender.SendMessage("Trop tôt"));
            Assert.Equal("", sender.Connect(port.ToString()));
            Assert.Equal(Connection.eConnectionStatus.eConnected, sender.ConnectionStatus);
            Assert.Equal("", sender.SendMessage("Bonjour"));
            Assert.Equal("", sender.SendMessage("Salut"));

            // Polls up to 50 times at 100 ms, about five seconds, for both messages.
            for (int i = 0; i < 50 && receiver.MessageHistory.Count < 2; i++)
                await Task.Delay(100);
            Assert.Equal(new[] { "Bonjour", "Salut" }, receiver.MessageHistory.Select(m => m.Content));
            Assert.All(receiver.MessageHistory, m => Assert.Equal("127.0.0.1", m.Sender));

            receiver.StopListening();
            // WhenAny returns the listening task only if it finishes within five seconds.
            Assert.Same(listening, await Task.WhenAny(listening, Task.Delay(5000)));
            Assert.Equal(Connection.eListeningStatus.eNotListening, receiver.ListeningStatus);
        }
    }
}
