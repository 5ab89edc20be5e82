// Stand-in for the host framework's data handler base: it holds a feature's model, the copy that
// device reads fill, the script the host hands it and the nodes it reads from and writes to.
using System;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.DataHandler
{
    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript script;

        protected FeatureDataHandlerBase(FeatureViewModel viewModel, IFeatures features)
        {
            Model = viewModel;
            TempModel = (FeatureViewModel)viewModel?.Clone();
            FeatureId = features.FeatureId;
        }

        /// <summary>
        /// Raised with the message of an error the host is to show.
        /// </summary>
        public event Action<string> ErrorMessage;

        public string FeatureId { get; }
        public FeatureViewModel Model { get; }
        public FeatureViewModel TempModel { get; }
        public NetworkNode ReadNode { get; set; }
        public NetworkNode WriteNode { get; set; }

        public FeatureScript Script
        {
            get { return script; }
            set
            {
                script = value;
                script.FeatureDataReceived += HandleFeatureDataReceived;
            }
        }

        public virtual void ReadConfiguration()
        {
        }

        public virtual void WriteConfiguration()
        {
        }

        public virtual void HandleFeatureDataReceived(string featureName)
        {
        }

        protected void ExecuteReadWriteFunction(Action function, string featureName)
        {
            function();
        }

        protected void InvokeErrorMessage(string message)
        {
            ErrorMessage?.Invoke(message);
        }
    }
}
