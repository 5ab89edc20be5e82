// Stand-in for the host framework's view model base: a feature's parameters, their validation
// status, and the change notice the host listens to.
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.Validator;

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        Ok,
        HasErrors
    }

    public abstract class Parameter
    {
        protected Parameter(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public ParameterStatus Status { get; set; }
        public string StatusMessage { get; set; }

        internal event Action ValueChanged;

        internal abstract object BoxedValue { get; set; }

        protected void OnValueChanged()
        {
            ValueChanged?.Invoke();
        }
    }

    public class Parameter<T> : Parameter
    {
        private T value;

        public Parameter(string name) : base(name)
        {
        }

        public T Value
        {
            get { return value; }
            set
            {
                this.value = value;
                OnValueChanged();
            }
        }

        public T Min { get; set; }
        public T Max { get; set; }
        public string Unit { get; set; }

        internal override object BoxedValue
        {
            get { return Value; }
            set { Value = (T)value; }
        }
    }

    public abstract class FeatureViewModel
    {
        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised when the model changes; the argument tells whether the user made the change.
        /// </summary>
        public event Action<FeatureViewModel, bool> ViewModelChanged;

        public string FeatureId { get; }
        public string ReadableName { get; }
        public int FeatureVersion { get; }
        public int? FeatureIdExtension { get; }
        public bool HasEnabled { get; set; }
        public bool FeatureEnabled { get; set; }
        public Dictionary<string, Parameter> Parameters { get; protected set; }

        public ModelValidator ValidateModelDelegate { get; protected set; }
        public ModelValidator CorrectModelDelegate { get; protected set; }

        public bool IsValid => Parameters.Values.All(p => p.Status != ParameterStatus.HasErrors);

        public void Validate()
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.Status = ParameterStatus.Ok;
                parameter.StatusMessage = null;
            }

            ValidateModelDelegate?.Invoke(this);
        }

        public virtual void Copy(FeatureViewModel model)
        {
            HasEnabled = model.HasEnabled;
            FeatureEnabled = model.FeatureEnabled;

            foreach (var parameter in Parameters)
                parameter.Value.BoxedValue = model.Parameters[parameter.Key].BoxedValue;
        }

        public bool ParametersAreEqualExcept(List<string> exceptions, FeatureViewModel model)
        {
            return Parameters.All(parameter => exceptions.Contains(parameter.Key)
                || Equals(parameter.Value.BoxedValue, model.Parameters[parameter.Key].BoxedValue));
        }

        public abstract object Clone();
        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);
        public abstract void InitializeParameterDictionary();

        protected void SubscribeEvents()
        {
            foreach (var parameter in Parameters.Values)
                parameter.ValueChanged += OnParameterChanged;
        }

        protected void UnsubscribeEvents()
        {
            foreach (var parameter in Parameters.Values)
                parameter.ValueChanged -= OnParameterChanged;
        }

        protected void InvokeViewModelChanged(bool changedByUser = true)
        {
            ViewModelChanged?.Invoke(this, changedByUser);
        }

        private void OnParameterChanged()
        {
            InvokeViewModelChanged();
        }
    }
}
