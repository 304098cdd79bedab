using System.Threading.Tasks;
using Xunit;

namespace TinyChat.Tests
{
    public class ChatClientViewModelTests
    {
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
    }
}
