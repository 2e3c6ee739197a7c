/*
 * Delegate for events that carry LockContentedEventArgs from a sender.
 */
namespace ProtoBuf.Meta
{
    public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
}
