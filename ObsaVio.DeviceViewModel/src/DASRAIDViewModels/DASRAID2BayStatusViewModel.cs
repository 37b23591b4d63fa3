/*
 * Backs the RAID status page. A thread-pool timer, first after 1 s and then every 5 s, posts
 * UpdateViewModel to the UI dispatcher, which refreshes the device model and raises change
 * notifications for Status, Drive1Status, Drive2Status, Capacity and Configuration. Status and the
 * two drive statuses are not declared properties: TryGetMember resolves them by name at read time.
 * It calls GetStatus or GetSlotStatus, which build a new sub view model for the current array or
 * slot status on every read. Dispose releases the timer.
 */
using System;
using System.Linq.Expressions;
using System.Dynamic;

using MVVM;
using LormeVia;
using System.Threading;

using ObsaVio.DevicePlugin;
using ObsaVio.DeviceViewModel.DASRAIDViewModels.SlotStatusViewModels;


namespace ObsaVio.DeviceViewModel.DASRAIDViewModels
{
    public class DASRAID2BayStatusViewModel :
        ObservableObject,
        IRAIDViewModel,
        IDisposable
    {
        #region Constructors
        /// <summary>
        /// Requires a model implementing IDASViewModel, since Model is the cast result and the
        /// timer callback dereferences it through UpdateViewModel.
        /// </summary>
        public DASRAID2BayStatusViewModel(IDeviceViewModel model, IDeviceCapability capability)
        {
            Model = model as IDASViewModel;
            Capability = capability;
            /* Peeking and Scheduling */
            Timer = new Timer((x) =>
            {
                try
                {
                    ObservableObject.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UpdateViewModel();
                    }));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
            });

            // First tick after 1 second, then one every 5 seconds.
            Timer.Change(new TimeSpan(0, 0, 1), new TimeSpan(0, 0, 5));
        }
        #endregion Constructors

        #region Finializers
        private bool IsDisposed { get; set; }

        ~DASRAID2BayStatusViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the first call does work; the finalizer path passes false and leaves the timer
        /// alone.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!IsDisposed)
            {
                if(isDisposing && Timer!=null)
                {
                    using (Timer) { }
                    Timer = null;
                }
                IsDisposed = true;
            }
        }
        #endregion
        #region IViewModel Interface
        public IDeviceCapability Capability { get; private set; }
        #endregion IViewModel Interface

        #region IRAIDViewModel Interface
        public string RAIDName
        {
            get { return LocaleMgr.Instance.LookupString("RAIDManagementStatus_tab"); }
        }

        /// <summary>
        /// Plain auto-property with no change notification; nothing in this class sets it.
        /// </summary>
        public bool CanConfigureDrive { get; set; }

        public bool WillReconfigureDrive
        {
            get { return false; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Always UNKNOWN, because this page selects no mode.
        /// </summary>
        public ArrayModeCodes ArrayMode
        {
            get { return ArrayModeCodes.ARRAY_MODE_UNKNOWN; }
        }
        #endregion IRAIDViewModel Interface

        #region Bound Properties Seen By XAML
        /// <summary>
        /// Unlike the configuration page, MIXED gets its own label; NONE and any unlisted mode show
        /// the not-configured label.
        /// </summary>
        public string Configuration
        {
            get
            {
                switch (Model.InterlakenDeviceModel.ArrayMode)
                {
                    case ArrayModeCodes.ARRAY_MODE_RAID0:
                        return LocaleMgr.Instance.LookupString("RAID0_lbl");
                    case ArrayModeCodes.ARRAY_MODE_RAID1:
                        return LocaleMgr.Instance.LookupString("RAID1_lbl");
                    case ArrayModeCodes.ARRAY_MODE_JBOD:
                        return LocaleMgr.Instance.LookupString("JBOD_lbl");
                    case ArrayModeCodes.ARRAY_MODE_MIXED:
                        return LocaleMgr.Instance.LookupString("MIXED_lbl");
                    case ArrayModeCodes.ARRAY_MODE_NONE:
                    default:
                        return LocaleMgr.Instance.LookupString("RAID_STATUS_NOT_CONFIGURED_lbl");
                }
            }
        }
        #endregion Bound Properties Seen By XAML

        #region Methods
        /// <summary>
        /// Maps a slot status to a new slot view model, with HEALTHY and GOOD_DISK both giving the
        /// good view model. Any unlisted code returns false and leaves the result null.
        /// </summary>
        public bool GetSlotStatus(SlotStatusCodes status, out Object result)
        {
            bool HandledSSPStatus = false;
            result = null;

            switch (status)
            {
                case SlotStatusCodes.SLOT_HEALTHY:
                    result = new SlotStatusGoodViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_GOOD_DISK:
                    result = new SlotStatusGoodViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_REBUILDING:
                    result = new SlotStatusRebuildingViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_EMPTY:
                    result = new SlotStatusEmptyViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_MISSING:
                    result = new SlotStatusMissingViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_BLANK:
                    result = new SlotStatusBlankViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_FAILED:
                    result = new SlotStatusFailedViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_SPARE:
                    result = new SlotStatusSpareViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_NOT_PARTICIPATING:
                    result = new SlotStatusNotParticipatingViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_ID_MISMATCH:
                    result = new SlotStatusIDMismatchViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_HARD_REJECTED:
                    result = new SlotStatusHardRejectedViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;
                case SlotStatusCodes.SLOT_SOFT_REJECTED:
                    result = new SlotStatusSoftRejectedViewModel(Model, this);
                    HandledSSPStatus = true;
                    break;

            }

            return HandledSSPStatus;
        }

        /// <summary>
        /// Always returns true, because unlisted array statuses fall to the default and get the
        /// invalid-status view model.
        /// </summary>
        public bool GetStatus(out Object result)
        {
            bool eventHandled = false;
            result = null;

            switch (Model.InterlakenDeviceModel.ArrayStatus)
            {
                case ArrayStatusCodes.ARRAY_STATUS_HEALTHY:
                    eventHandled = true;
                    result = new DASRAIDStatusHealthyViewModel(Model, this);
                    break;
                case ArrayStatusCodes.ARRAY_STATUS_DEGRADED:
                    eventHandled = true;
                    result = new DASRAIDStatusDegradedViewModel(Model, this);
                    break;
                case ArrayStatusCodes.ARRAY_STATUS_REBUILDING:
                    eventHandled = true;
                    result = new DASRAIDStatusRebuildingViewModel(Model, this);
                    break;
                case ArrayStatusCodes.ARRAY_STATUS_REBUILD_FAILED:
                    eventHandled = true;
                    result = new DASRAIDStatusRebuildFailedViewModel(Model, this);
                    break;
                case ArrayStatusCodes.ARRAY_STATUS_DATA_LOSS_DETECTED:
                    eventHandled = true;
                    result = new DASRAIDStatusDataLossDetectedViewModel(Model, this);
                    break;
                case ArrayStatusCodes.ARRAY_STATUS_NOT_CONFIGURED:
                    eventHandled = true;
                    result = new DASRAIDStatusNotConfiguredViewModel(Model, this);
                    break;
                case ArrayStatusCodes.ARRAY_STATUS_DATA_NOT_ACCESSIBLE:
                    eventHandled = true;
                    result = new DASRAIDStatusDataNotAccessibleViewModel(Model, this);
                    break;
                case ArrayStatusCodes.ARRAY_STATUS_MIXED:
                    eventHandled = true;
                    result = new DASRAIDStatusMixedViewModel(Model, this);
                    break;
                default:
                    eventHandled = true;
                    result = new DASRAIDStatusInvalidViewModel(Model, this);
                    break;

            }

            return eventHandled;
        }

        /// <summary>
        /// Lets bindings read Status, Drive1Status and Drive2Status by name. Any other name returns
        /// false with a null result, so the dynamic lookup fails for it. Each read builds a fresh
        /// view model from the current device state.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            bool eventHandled = false;
            result = null;

            switch (binder.Name)
            {
                case StatusPropertyName:      // Status Check
                    eventHandled = GetStatus(out result);
                    break;

                case Drive1StatusPropertyName:     // Drive1 Status Check
                    eventHandled = GetSlotStatus(Model.InterlakenDeviceModel.Slot1Status, out result);
                    break;

                case Drive2StatusPropertyName:      // Drive2 Status Check
                    eventHandled = GetSlotStatus(Model.InterlakenDeviceModel.Slot2Status, out result);
                    break;

            }
            return eventHandled;
        }

        /// <summary>
        /// Passed through from the device model as reported, with no unit conversion here.
        /// </summary>
        public ulong Capacity
        {
            get { return Model.InterlakenDeviceModel.Capacity; }
        }

        /// <summary>
        /// TryGetMember and UpdateViewModel share these names, so the raised notifications match
        /// the names that bindings resolve.
        /// </summary>
        private const string StatusPropertyName = "Status";
        private const string Drive1StatusPropertyName = "Drive1Status";
        private const string Drive2StatusPropertyName = "Drive2Status";


        /// <summary>
        /// Refreshes the device model first, so that the notifications below make bindings re-read
        /// fresh values through TryGetMember. When called by the timer, it runs on the UI
        /// dispatcher.
        /// </summary>
        public void UpdateViewModel()
        {
            Model.InterlakenDeviceModel.UpdateModel();
            NotifyPropertyChanged(StatusPropertyName);
            NotifyPropertyChanged(Drive1StatusPropertyName);
            NotifyPropertyChanged(Drive2StatusPropertyName);
            NotifyPropertyChanged(() => Capacity);
            NotifyPropertyChanged(() => Configuration);
        }
        #endregion Methods

        #region Private Properties
        /// <summary>
        /// Disposed and set to null by Dispose(true).
        /// </summary>
        protected Timer Timer;
        protected readonly IDASViewModel Model;
        #endregion

    }

}
