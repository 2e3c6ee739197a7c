/*
 * Contract that takes raw bytes through InputBytes, hands out StreamPacket objects through Pop,
 * and resets with Clear.
 */
namespace ME.Net
{
    public interface IPacketizer
    {
        void Clear();
        int InputBytes(byte[] inData, int inDataOffset, int inDataLenAll);
        StreamPacket Pop();
    }
}
