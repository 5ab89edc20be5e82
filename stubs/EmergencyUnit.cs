// Plain stand-in for an emergency unit on the network: its memory banks, each locked until it is
// unlocked. Reads answer what was written; a write to a locked bank is refused.
using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    public class EmergencyUnit : ICommunicationManager
    {
        private const int BankSize = 256;

        private readonly Dictionary<ushort, byte[]> banks = new Dictionary<ushort, byte[]>();
        private readonly HashSet<ushort> unlockedBanks = new HashSet<ushort>();

        public byte[] ReadMemoryBank(NetworkNode node, ushort bank, int address, int size)
        {
            var values = new byte[size];
            Array.Copy(Bank(bank), address, values, 0, size);
            return values;
        }

        public void WriteMemoryBank(NetworkNode node, ushort bank, int address, byte[] values)
        {
            if (!unlockedBanks.Contains(bank))
                throw new InvalidOperationException($"Memory bank {bank} is locked.");

            values.CopyTo(Bank(bank), address);
        }

        public void UnlockMemoryBank(NetworkNode node, ushort bank)
        {
            unlockedBanks.Add(bank);
        }

        public void LockMemoryBank(NetworkNode node, ushort bank)
        {
            unlockedBanks.Remove(bank);
        }

        private byte[] Bank(ushort bank)
        {
            if (!banks.TryGetValue(bank, out var memory))
                banks[bank] = memory = new byte[BankSize];
            return memory;
        }
    }
}
