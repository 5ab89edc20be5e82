/*
 * Plugs the self-contained emergency feature into the generic feature framework. It creates the
 * view-model for a given feature version, a data handler bound to that view-model, and the script
 * used for device communication. It also fills the view-model from device properties through
 * SelfContainedPropertiesBinder. The framework calls these factory methods, and the class keeps no
 * state of its own.
 */
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;
using FeatureGenerics.DataHandler;
using NetworkLayout;
using Utility;

namespace FeatureSelfContainedEmergency
{
	public class FeatureSelfContainedEmergency : IFeaturePlugin
    {
		public string FeatureId { get { return FeatureSet.SelfContainedEmergency.FeatureId; } }

		/// <summary>
		/// Initializes the data handler.
		/// </summary>
		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			// The as cast hands the handler null when the view-model is of another type.
			return new SelfContainedEmergencyDataHandler(viewModel as SelfContainedEmergencyViewModel);
		}

		/// <summary>
		/// Initializes the script.
		/// </summary>
		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
		{
			switch (scriptId)
			{
				// Only this script id is recognised; any other id gets null.
				case SelfContainedEmergencyScript.SelfContainedEmergencyScriptName: return new BatteryMemoryHandler(commManager);
				
				default: return null;
			}
		}

		public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
		{
			return new SelfContainedEmergencyViewModel(FeatureSet.SelfContainedEmergency.FeatureId, FeatureSet.SelfContainedEmergency.ShortName, featureVersion);
		}

		/// <summary>
		/// Initialize the view-model with properties, if needed.
		/// </summary>
		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode=null)
		{
			SelfContainedPropertiesBinder.ApplyModel(properties, viewModel);
		}
	}
}
