using System;
using FeatureGenerics.ViewModel;

namespace FeatureSelfContainedEmergency
{
    /// <summary>
    /// View model class for the Self-Contained Emergency Feature holds all of the information for a single Emergency Light.
    /// </summary>
#pragma warning disable S3881 // "IDisposable" should be implemented correctly
    // False positive from Sonar. Contained within Base ViewModel class however reported here.
    public sealed class SelfContainedEmergencyViewModel : SelfContainedEmergencyViewModelData
#pragma warning restore S3881 // "IDisposable" should be implemented correctly
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelfContainedEmergencyViewModel"/> class.
        /// </summary>
        /// <param name="featureId">Identifier of the feature.</param>
        /// <param name="readableName">Name of the readable.</param>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureIdExtension">The feature identifier extension.</param>
        public SelfContainedEmergencyViewModel(string featureId, string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribed in the constructor so changes are tracked from the start; Copy must
            // unsubscribe and resubscribe around its writes.
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // The type is checked before events are detached, so a wrong model type throws and
            // leaves this instance subscribed.
            if (!(model is SelfContainedEmergencyViewModelData))
                throw new ArgumentException(Strings.SelfContainedEmergencyViewModel_Copy);
            UnsubscribeEvents();

            base.Copy(model);

            // Events are reattached only after every field is copied, so base.Copy does not raise
            // a change for each field.
            SubscribeEvents();

            // A single change notification is raised once the whole copy has finished.
            InvokeViewModelChanged(false);
        }
    }
}
