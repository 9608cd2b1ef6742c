/*
 * Exposes one metering device to the view. The name is shown with every occurrence of the fixed
 * suffix removed; the value and id pass through unchanged.
 */
using SELTEVO.ApiClasses;
using System;

namespace SELTEVO.MobileApps.ViewModels
{
    public class MeteringDeviceViewModel : BaseViewModel
    {
        protected MeteringDevice model { get; private set; }
        public MeteringDeviceViewModel(MeteringDevice model)
        {
            this.model = model;
        }

        public string Name => model.Name.Replace(" переданное", "");
        public string Value => model.Value;
        public MeteringDeviceId Id => model.Id;
    }
}
