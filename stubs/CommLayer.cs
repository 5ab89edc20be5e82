// Stand-in for the host framework's communication layer: a message as it arrives from a node,
// and the manager that reads and writes a node's memory banks.
using NetworkLayout;

namespace CommLayer
{
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }
}

namespace CommLayerInterface
{
    public interface ICommunicationManager
    {
        byte[] ReadMemoryBank(NetworkNode node, ushort bank, int address, int size);
        void WriteMemoryBank(NetworkNode node, ushort bank, int address, byte[] values);
        void UnlockMemoryBank(NetworkNode node, ushort bank);
        void LockMemoryBank(NetworkNode node, ushort bank);
    }
}

namespace NetworkLayout
{
    public class NetworkNode
    {
    }
}
