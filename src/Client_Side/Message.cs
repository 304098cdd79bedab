/*
 * Holds one chat message as sender, time and text, either given directly or built from a received
 * UDP datagram.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace TinyChat
{
    public class Message
    {
        public Message(string sender, DateTime timeStamp, string content)
        {
            Sender = sender;
            TimeStamp = timeStamp;
            Content = content;
        }

        public Message(UdpReceiveResult udpFrame)
        {
            this.Content = Encoding.Default.GetString(udpFrame.Buffer);
            // The sender is the remote IP address, and the time is the local receive time rather
            // than anything carried in the datagram.
            this.Sender = udpFrame.RemoteEndPoint.Address.ToString();
            this.TimeStamp = DateTime.Now;
        }
        public string Sender { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Content { get; set; }
        public static int MaxCharContent = 160;
    }
}
