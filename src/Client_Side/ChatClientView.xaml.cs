/*
 * Window code-behind that passes the port text boxes and the typed text to one ChatClientViewModel
 * and turns the strings it returns into user feedback. An empty string from the view model means
 * success; any other text is shown in a warning box.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TinyChat
{
    /// <summary>
    /// Logique d'interaction pour ChatClientView.xaml
    /// </summary>
    public partial class ChatClientView : Window
    {
        private ChatClientViewModel myViewModel;

        public ChatClientView()
        {
            InitializeComponent();
            myViewModel = new ChatClientViewModel();
            this.DataContext = myViewModel;
            // The list box is bound straight to the view model's observable collection, so each
            // message the receive loop adds appears without further code here.
            ListBoxIncomingMessages.ItemsSource = myViewModel.MessageHistory;
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            string connectionMessageResult = myViewModel.Connect(TextBoxPort.Text);
            if(connectionMessageResult != string.Empty)
                WarnUser(connectionMessageResult);
            else
                MessageBox.Show("Connection successful");
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            string warningText = myViewModel.SendMessage(SendText.Text);
            if(warningText != string.Empty)
                WarnUser(warningText);
            else
                SendText.Clear();
        }

        private async void Listen_Click(object sender, RoutedEventArgs e)
        {
            if (myViewModel.ListeningStatus == Connection.eListeningStatus.eNotListening)
            {
                Task<string> taskResult = myViewModel.Listen(TextBoxListenerPort.Text);
                // Listen only finishes at once when port parsing or socket setup fails before its
                // first await, and then its message is read here; otherwise the receive loop keeps
                // running after this handler returns.
                if (taskResult.GetAwaiter().IsCompleted)
                {
                    string userMessage = taskResult.GetAwaiter().GetResult();
                    if(userMessage != string.Empty)
                        WarnUser(userMessage);
                }
            }
            else
            {
                // The same button toggles, so a click while listening closes the listener socket.
                myViewModel.StopListening();
            }
        }
        private void WarnUser(string warningMessage)
        {
            MessageBox.Show(warningMessage, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void TextBoxPort_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
