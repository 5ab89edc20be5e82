/*
 * Sets up data tables for emergency-light settings and queues read and write operations against a
 * network node, leaving the actual requests to a subclass. The constructor registers three tables
 * in FeatureData: one six-column table of general settings, and one single-column table each for
 * battery capacity and battery type. Each read or write operation first clears the table or tables
 * it affects. It then queues a lambda that calls the matching abstract method, tagged with a table
 * key, a read or write status and the node.
 */
using System.Data;
using System.Threading;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;
using CommLayer;
using CommLayerInterface;

namespace FeatureSelfContainedEmergency
{
    abstract class SelfContainedEmergencyScript : FeatureScript
    {
        internal const string SelfContainedEmergencyScriptName = "SelfContainedEmergencyScript";

        /// <summary>
        /// Passes a default CancellationToken, which can never be canceled, so no cancellation
        /// signal reaches the base class from here.
        /// </summary>
        protected SelfContainedEmergencyScript(ICommunicationManager commManager) :
            base(commManager, default(CancellationToken))
        {
            // The table name and its FeatureData key are the same constant. Every column is typed
            // byte, so values placed in rows are stored as bytes.
            var valuesTable = new DataTable(FeatureSet.SelfContainedEmergency.Values);

            valuesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmOutputPowerPct, typeof(byte));
            valuesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmRegion, typeof(byte));
            valuesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime, typeof(byte));
            valuesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmSelfTestMode, typeof(byte));
            valuesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmFunctionTestInterval, typeof(byte));
            valuesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmDurationTestInterval, typeof(byte));
            FeatureData.Add(FeatureSet.SelfContainedEmergency.Values, valuesTable);

            var emBatteryCapacityTable = new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
            emBatteryCapacityTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmBatteryCapacity, typeof(byte));
            FeatureData.Add(FeatureSet.SelfContainedEmergency.EmBatteryCapacity, emBatteryCapacityTable);

            var emBatteryTypeTable = new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryType);
            emBatteryTypeTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmBatteryType, typeof(byte));
            FeatureData.Add(FeatureSet.SelfContainedEmergency.EmBatteryType, emBatteryTypeTable);

        }

        internal void ReadValues(NetworkNode node)
        {
            // A read refreshes all three tables, so all of them are emptied first. The single
            // queued action is keyed to Values even though it also covers the two battery tables.
            FeatureData[FeatureSet.SelfContainedEmergency.Values].Clear();
            FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity].Clear();
            FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryType].Clear();

            QueueAction(() => RequestStatusUpdate(node),
                FeatureSet.SelfContainedEmergency.Values, ReadWriteStatus.Read, node);
        }

        internal void WriteValues(byte[] values, NetworkNode node)
        {
            // Each write clears only its own table and leaves the other two as they were.
            FeatureData[FeatureSet.SelfContainedEmergency.Values].Clear();

            QueueAction(() => SendValues(values, node), 
                FeatureSet.SelfContainedEmergency.Values, ReadWriteStatus.Write, node);
        }
        
        internal void WriteBatteryCapacity(byte value, NetworkNode node)
        {
            FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity].Clear();

            QueueAction(() => SendBatteryCapacity(value, node), 
                FeatureSet.SelfContainedEmergency.EmBatteryCapacity, ReadWriteStatus.Write, node);
        }

        internal void WriteBatteryType(byte value, NetworkNode node)
        {
            FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryType].Clear();

            QueueAction(() => SendBatteryType(value, node),
                FeatureSet.SelfContainedEmergency.EmBatteryType, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// Subclasses supply the concrete requests. HandleMessage is not called from this class, so
        /// how replies fill the tables is left to the subclass.
        /// </summary>
        protected abstract void RequestStatusUpdate(NetworkNode node);
        protected abstract void SendValues(byte[] values, NetworkNode node);
        protected abstract void SendBatteryType(byte value, NetworkNode node);
        protected abstract void SendBatteryCapacity(byte value, NetworkNode node);
        protected abstract void HandleMessage(CommunicationMessage message);
    }
}
