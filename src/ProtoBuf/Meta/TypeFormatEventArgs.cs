/*
 * Delegate for events that carry TypeFormatEventArgs from a sender.
 */
namespace ProtoBuf.Meta
{
    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);
}
