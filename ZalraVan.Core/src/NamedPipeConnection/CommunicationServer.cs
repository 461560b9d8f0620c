/*
 * Receives messages from a Windows named pipe and hands them to subscribers. RunClientAsync starts
 * an asynchronous wait for a client. The callback reads one message in chunks and raises
 * MessageReceivedHandler with them. It then tears the pipe down, creates a fresh one and waits
 * again, so the server accepts one client after another and replaces the stream field on each
 * cycle.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Text;
using ZalraVan.Core.Events;
using ZalraVan.Core.OperatingSystems;
using log4net;

namespace ZalraVan.Core.NamedPipeConnection
{
    public class CommunicationServer
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CommunicationServer));

        public CommunicationServer(string serverName)
        {
            if (!Platform.IsWindows)
            {
                throw new NotSupportedException();
            }

            ServerName       = serverName;
            PipeServerStream = Create(ServerName);
        }

        ~CommunicationServer()
        {
            // Null when the constructor refused the platform.
            PipeServerStream?.Close();
            PipeServerStream?.Dispose();
        }

        protected NamedPipeServerStream PipeServerStream
        {
            get => _pipeServerStream;
            set => _pipeServerStream = value;
        }

        private NamedPipeServerStream _pipeServerStream;
        public string                ServerName { get; }

        public EventHandler<CommunicationServerMessageReceivedEvent> MessageReceivedHandler;

        /// <summary>
        /// Inbound only, message mode, at most one server instance, and asynchronous so that
        /// BeginWaitForConnection can be used.
        /// </summary>
        private NamedPipeServerStream Create(string serverName)
        {
            return new NamedPipeServerStream(serverName,
                                             PipeDirection.In,
                                             1,
                                             PipeTransmissionMode.Message,
                                             PipeOptions.Asynchronous);
        }

        public void RunClientAsync()
        {
            Log.Debug("Run pipe server");
            PipeServerStream.BeginWaitForConnection(WaitForConnectionCallback, PipeServerStream);
        }

        private void WaitForConnectionCallback(IAsyncResult asyncResult)
        {
            Log.Info("Start reading from stream");
            PipeServerStream.EndWaitForConnection(asyncResult);

            List<string> messageList = new List<string>();
            // Reads 255-byte chunks until the message is complete; each chunk is decoded and
            // trimmed separately and becomes its own list entry. For example, a 600-byte message
            // gives entries of 255, 255 and 90 bytes.
            do
            {
                byte[] buffer       = new byte[255];
                int    bytesRead    = PipeServerStream.Read(buffer);
                var    message      = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                var    trimMessage  = message.Trim();
                messageList.Add(trimMessage);
            }
            while (!PipeServerStream.IsMessageComplete);

            // MessageReceivedHandler must be set before a client connects; it runs synchronously
            // on the callback's thread, before the pipe is recycled.
            MessageReceivedHandler.Invoke(this, new CommunicationServerMessageReceivedEvent(messageList));
            Log.Info("Reached end of message");
            
            // Only one instance is allowed, so the old pipe is closed before a new one with the
            // same name is created and awaited.
            PipeServerStream.Disconnect();
            PipeServerStream.Close();
            PipeServerStream.Dispose();
            PipeServerStream = null;

            PipeServerStream = Create(ServerName);
            PipeServerStream.BeginWaitForConnection(WaitForConnectionCallback, PipeServerStream);
        }
    }
}
