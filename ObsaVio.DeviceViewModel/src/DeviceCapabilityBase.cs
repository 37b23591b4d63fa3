using System;
using MVVM;
using ObsaVio.DevicePlugin;

namespace ObsaVio.DeviceViewModel
{
    /// <summary>
    /// Base of the capability view models (the pages) of a device view model.
    /// </summary>
    public abstract class DeviceCapabilityBase : ObservableObject, IDeviceCapability
    {
        /// <summary>
        /// Model comes from an "as" cast, so it is null when the given model is not an
        /// IDASViewModel.
        /// </summary>
        public DeviceCapabilityBase(IDeviceViewModel model)
        {
            Model = model as IDASViewModel;
            DeviceViewModel = Model;
        }

        /// <summary>
        /// The device view model that owns this capability.
        /// </summary>
        protected IDASViewModel Model { get; private set; }

        /// <summary>
        /// Same object as Model, set from it in the constructor.
        /// </summary>
        protected IDASViewModel DeviceViewModel { get; private set; }

        #region IDeviceCapability Interface
        public abstract string CapabilityName { get; }

        public abstract Uri CapabilityImage { get; }

        /// <summary>
        /// Defaults to the unselected image, so a page without a separate selected image needs no
        /// override.
        /// </summary>
        public virtual Uri CapabilityImageSelected
        {
            get { return CapabilityImage; }
        }

        public abstract DeviceCapabilityKind Kind { get; }

        public abstract bool IsEnabled { get; }

        public abstract bool IsVisible { get; set; }

        /// <summary>
        /// Raises change notices so bindings re-read IsEnabled and IsVisible; overrides should call
        /// this base method.
        /// </summary>
        public virtual void UpdateViewModel()
        {
            NotifyPropertyChanged(() => IsEnabled);
            NotifyPropertyChanged(() => IsVisible);
        }
        #endregion
    }
}
