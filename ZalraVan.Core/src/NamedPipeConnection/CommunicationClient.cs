/*
 * Sends text to a named pipe on the local machine, in the outbound direction only; Connect must be
 * called before SendString.
 */
using System.IO;
using System.IO.Pipes;
using log4net;

namespace ZalraVan.Core.NamedPipeConnection;

public class CommunicationClient
{
    private NamedPipeClientStream _namedPipeClientStream;

    protected NamedPipeClientStream PipeClientStream
    {
        get => _namedPipeClientStream;
        set => _namedPipeClientStream = value;
    }

    public CommunicationClient(string pipeName)
    {
        PipeClientStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out);
    }

    public void Connect()
    {
        // Waits up to 20000 ms for a server and throws TimeoutException if none appears.
        PipeClientStream.Connect(20000);
    }

    public void Disconnect()
    {
        PipeClientStream.Dispose();
    }

    public bool IsConnected()
    {
        return PipeClientStream.IsConnected;
    }

    public async void SendString(string data)
    {
        // Disposing the StreamWriter also disposes the pipe stream, so one instance sends only
        // once. Because the method is async void, callers cannot await the send.
        await using (var sw = new StreamWriter(PipeClientStream))
        {
            await sw.WriteLineAsync(data);
        }
    }
}
