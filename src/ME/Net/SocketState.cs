/*
 * Connection states for a socket, numbered 0 (Closing) to 4 (Running).
 */
namespace ME.Net
{
    public enum SocketState
    {
        Closing,
        Closed,
        Connecting,
        Connected,
        Running
    }
}
