/*
 * Contract for reading and writing lists of ISCADevData parameters on USB or wireless devices,
 * writing a single parameter by index, fetching the indexes of specific parameters, and mapping
 * device types and firmware versions to parameter versions.
 */
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public interface ISCAParametersService
    {
        void SCA_WriteIndividualSpecialParameterToUSBDevice(IDevice device, ushort paramIndex, object value);

        void SCA_WriteParametersToUSBDevice(IDevice device, IList<ISCADevData> data);

        /// <summary>
        /// The wireless variants take an IDeviceAccessorService alongside the device.
        /// </summary>
        void SCA_WriteParametersToWirelessDevice(IDevice deviceToWrite, IDeviceAccessorService deviceAccessorService, IList<ISCADevData> data);

        IList<ISCADevData> SCA_ReadParametersFromUSBDevice(IDevice device);

        IList<ISCADevData> SCA_ReadParametersFromWirelessDevice(IDevice deviceToRead, IDeviceAccessorService deviceAccessorService);

        ushort SCA_getMicDemoModeIndex();

        ushort SCA_getBatteryChargesCycleResetIndex();

        ushort SCA_getDisplayNumberOfChargeCyclesIndex();

        Byte SCA_GetParamVersionAttachedToThisSCAVersion(SCADeviceTypeEnum deviceType);

        /// <summary>
        /// FWVersion is optional and defaults to null when omitted.
        /// </summary>
        Byte SCA_GetParamVersionAttachedToFWVersion(SCADeviceTypeEnum deviceType, FirmwareVersion FWVersion = null);
    }
}
