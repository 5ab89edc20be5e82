// Stand-in for the host framework's feature script: the tables a feature's device data lands in,
// and the memory-bank access the script runs through the communication manager.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace FeatureGenerics.Scripts
{
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager commManager;

        protected FeatureScript(ICommunicationManager commManager, CancellationToken cancellationToken)
        {
            this.commManager = commManager;
        }

        /// <summary>
        /// Raised with the feature name once a read has filled that feature's data.
        /// </summary>
        public event Action<string> FeatureDataReceived;

        protected Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public DataTable GetData(string featureName)
        {
            return FeatureData[featureName];
        }

        public abstract List<ushort> UsedMemoryBanks();

        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status == ReadWriteStatus.Read)
                FeatureDataReceived?.Invoke(featureName);
        }

        protected void ReadMemoryBank(ushort bank, int address, int size, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(new CommunicationMessage { Data = commManager.ReadMemoryBank(node, bank, address, size) });
        }

        protected void WriteMemoryBank(ushort bank, int address, byte[] values, NetworkNode node)
        {
            commManager.WriteMemoryBank(node, bank, address, values);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            commManager.UnlockMemoryBank(node, bank);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            commManager.LockMemoryBank(node, bank);
        }
    }
}
