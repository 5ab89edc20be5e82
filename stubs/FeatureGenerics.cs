// Stand-in for the host framework's FeatureGenerics: the messages it shares with every feature,
// the data a feature saves to file, and the interfaces the host loads a feature plug-in through.
using System.Collections.Generic;
using System.Data;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public const string Validator_ViewModelIsNull = "The view model is null.";
        public const string Validator_ViewModelTypeIncorrect = "The view model of feature {0} is of an incorrect type.";
        public const string Validator_IncorrectModelProvided = "An incorrect model was provided, expected {0}.";
        public const string DataHandler_Error_FeatureDataIsInvalid = "The data of feature {0} is invalid.";
        public const string DataHandler_Error_WhileLoadingFeatureValues = "An error occurred while loading the values of feature {0}.";
        public const string ViewModel_Percentage = "%";
        public const string ViewModel_Minutes = "min";
    }

    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }
        public int? FeatureIdExtension { get; }
        public int FeatureVersion { get; }
        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }
        public DataTable FeatureData { get; set; }
    }

    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();
        FeatureData GetFeatureData(bool allowSaving);
        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }
}

namespace FeatureGenerics.Interfaces
{
    public interface IFeatures
    {
        string FeatureId { get; }
    }

    public interface IFeaturePlugin
    {
        string FeatureId { get; }
        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);
        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);
        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
    }
}

namespace FeatureGenerics.Validator
{
    public delegate void ModelValidator(FeatureViewModel viewModel);
}
