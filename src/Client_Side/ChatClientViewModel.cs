/*
 * Holds the chat window's state: one Connection used for sending and receiving, the received
 * messages, and status values raised through PropertyChanged. Each public action catches the
 * parsing and socket errors it expects and returns their text, with an empty string for success,
 * so the view only decides how to show it. StopListening closes the listener that Listen creates,
 * so Listen has to have run first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TinyChat
{
    public class ChatClientViewModel : INotifyPropertyChanged
    {
        private Connection connection;
        private string messageTyped;

        private Connection.eConnectionStatus connectionStatus = Connection.eConnectionStatus.eNotConnected;
        private Connection.eListeningStatus listeningStatus = Connection.eListeningStatus.eNotListening;

        public ChatClientViewModel()
        {
            connection = new Connection();
            MessageHistory = new ObservableCollection<Message>();
        }

        /// <summary>
        /// Parses the port, then points the send socket at Connection.ServerAdress; the status
        /// becomes eConnected only when both steps succeed. Example: "abc" makes int.Parse throw
        /// FormatException, while 70000 parses but is rejected by the socket with
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string Connect(string serverPort) 
        {
            try
            {
                connection.ServerPort = int.Parse(serverPort);
                connection.Connect();
            }
            catch (System.Net.Sockets.SocketException)
            {
                return "Error with the server adress. Enter an IP or a valid hostname";
            }
            catch (FormatException)
            {
                return "Port must be a integer number";
            }
            catch (ArgumentOutOfRangeException)
            {
                return "Port is out of range. Please enter a value between 0 and 65535";
            }
            ConnectionStatus = Connection.eConnectionStatus.eConnected;
            return string.Empty;
        }

        /// <summary>
        /// Setup errors are returned before any await; after that it loops, turning each received
        /// datagram into a Message, until the status changes or a receive throws.
        /// </summary>
        public async Task<string> Listen(string listenerPort)
        {
            int port;
            try
            {
                port = int.Parse(listenerPort);
                connection.SetListener(port);
            }
            catch (FormatException)
            {
                return "Port must be a integer number";
            }
            catch (ArgumentOutOfRangeException)
            {
                return "Port is out of range. Please enter a value between 0 and 65535";
            }
            catch (System.Net.Sockets.SocketException e)
            {
                return e.Message;
            }
            try
            {
                // Setting the status before the loop makes the view's next click call
                // StopListening instead of starting a second listener.
                ListeningStatus = Connection.eListeningStatus.eLIstening;
                while(ListeningStatus == Connection.eListeningStatus.eLIstening)
                {
                    System.Net.Sockets.UdpReceiveResult incomingUdpFrame = await connection.Listen(port);
                    Message incomingMessage = new Message(incomingUdpFrame);
                    MessageHistory.Add(incomingMessage);
                }
            }
            catch (Exception e)
            {
                // Closing the listener from StopListening ends a pending receive with an
                // exception, so this path also ends the loop; socket and disposal errors come back
                // as text, other exceptions are rethrown.
                ListeningStatus = Connection.eListeningStatus.eNotListening;
                if(e is System.Net.Sockets.SocketException || e is ObjectDisposedException)
                {
                    return e.Message;
                }
                else { throw; }
            }
            return string.Empty;
        }

        public void StopListening()
        {
            ListeningStatus = Connection.eListeningStatus.eNotListening;
            connection.CloseConnection();
        }

        /// <summary>
        /// Before a successful Connect the socket has no default destination, so the resulting
        /// InvalidOperationException is returned as text along with socket errors.
        /// </summary>
        public string SendMessage(string messageText)
        {
            try
            {
                connection.SendMessage(messageText);
            }
            catch (Exception e)
            {
                if(e is System.Net.Sockets.SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return e.Message;
                }
                else { throw; }
            }
            return string.Empty;
        }

        public string MessageTyped
        {
            get => messageTyped;
            set
            {
                // PropertyChanged is raised only on an actual change; both status properties
                // follow the same pattern.
                if(messageTyped != value)
                {
                    messageTyped = value;
                    FirePropertyChanged();
                }
            }
        }

        public Connection.eConnectionStatus ConnectionStatus
        {
            get => connectionStatus;
            set
            {
                if (connectionStatus != value)
                {
                    connectionStatus = value;
                    FirePropertyChanged();
                }
            }
        }

        public Connection.eListeningStatus ListeningStatus
        {
            get => listeningStatus;
            set
            {
                if (listeningStatus != value)
                {
                    listeningStatus = value;
                    FirePropertyChanged();
                }
            }
        }

        public ObservableCollection<Message> MessageHistory { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters raise the event
        /// without passing a string.
        /// </summary>
        private void FirePropertyChanged([CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
