/*
 * Wraps two UdpClient sockets: one created up front for sending to a configured address and port,
 * and one bound later to a local port for receiving. Connect must run before SendMessage, and
 * SetListener before Listen or CloseConnection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TinyChat
{
    public class Connection
    {
        private UdpClient sender;
        private UdpClient listener;

        public enum eConnectionStatus { eNotConnected, eConnected, eConnectionFailed }
        public enum eListeningStatus { eNotListening, eLIstening }

        public Connection()
        {
            sender = new UdpClient();
            // When the environment variable is unset, messages go to the broadcast address
            // 255.255.255.255.
            ServerAdress = Environment.GetEnvironmentVariable("TINYCHAT_SERVER_ADRESS") ?? IPAddress.Broadcast.ToString();
        }

        public void Connect(UdpClient sender)
        {
            sender.Connect(IPAddress.Broadcast, ServerPort);
        }

        public void SetListener(int port)
        {
            listener = new UdpClient(port);
            listener.Client.ReceiveTimeout = 1000;
        }

        public async Task<UdpReceiveResult> Listen(int port)
        {
            try
            {
                return await listener.ReceiveAsync();
            }
            catch (SocketException)
            {
                listener.Close();
                throw;
            }
        }

        // Connection via un client
        public void Connect()
        {
            sender.Connect(ServerAdress, ServerPort);
        }

        // Envoi d'un message
        public void SendMessage(string messageText)
        {
            // Text becomes bytes with Encoding.Default, the same encoding Message uses to decode
            // received frames.
            byte[] data = Encoding.Default.GetBytes(messageText);
            sender.Send(data, data.Length);
        }

        public void CloseConnection()
        {
            // Closing the listener makes a pending ReceiveAsync throw, which is how the view
            // model's receive loop stops.
            listener.Close();
        }

        // Adresse ip sur laquelle se connecter
        public string ServerAdress { get; set; }

        // Port UDP sur lequel se connecter
        public int ServerPort { get; set; }
    }
}
