/*
 * Meter kinds and the shapes that carry readings: last and new values per device, a per-device
 * flag for a reading already sent today, and history grouped by account and FinId.
 */
using System;
using System.Collections.Generic;

namespace SELTEVO.ApiClasses
{
    /// <summary>
    /// Numbers are set explicitly and jump from 8 to 11. By default these numbers are what goes
    /// over the wire, so keep them fixed. Zero, the value of an unset Id, has no member.
    /// </summary>
    public enum MeteringDeviceId
    {
        HWater = 1,
        CWater = 2,
        OPower_T1 = 3,
        OPower_T1T2 = 4,
        OPower_T1T2T3 = 5,
        Gas = 6,
        HeatCarrier = 7,
        Drainage = 8,
        WaterHotPointOne = 11,
        WaterHotPointTwo = 12,
        WaterCalForCoHotRecircOnePointOne = 13,
        WaterCalForCoHotRecircOnePointTwo = 14,
        WaterColdPointPointOne = 15,
        WaterColdPointPointTwo = 16,
        WaterColdRecircPointOne = 17,
        WaterColdRecircPointTwo = 18
    }
    public class MeteringDevice
    {
        public MeteringDeviceId Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string NewValue { get; set; }
        public string CounterSerial { get; set; }
    }
    public class WasMeterValueSendToday
    {
        public MeteringDeviceId Id { get; set; }
        public string CounterSerial { get; set; }
        public bool WasSendToday { get; set; }
    }
    public class MeteringDevicesValuesHistory
    {
        public int OccId { get; set; }
        public int FinId { get; set; }
        public string FinName { get; set; }
        public int ServiceTypeId { get; set; }
        public string OrganizationName { get; set; }
        public string[] Notes { get; set; }
        public IEnumerable<MeteringDevice> MeteringDevices { get; set; }
    }
}
