/*
 * Read-only view of a HIDP_CAPS structure filled by HidP_GetCaps, or left zeroed when that query
 * fails. HidDevice sizes every read and write from InputReportByteLength and
 * OutputReportByteLength, and Packet sizes its report array from OutputReportByteLength. A zero
 * length there therefore stops transfers and gives packets an empty array.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID
{
    public class HidDeviceCapabilities
    {
        /// <summary>
        /// Holds the structure passed to the constructor; each property returns one of its fields
        /// unchanged.
        /// </summary>
        private NativeMethods.HIDP_CAPS capabilities;

        public HidDeviceCapabilities(ref NativeMethods.HIDP_CAPS capabilities)
        {
            this.capabilities = capabilities;
        }

        public ushort Usage
        {
            get { return capabilities.Usage; }
        }

        public ushort UsagePage
        {
            get { return capabilities.UsagePage; }
        }

        public ushort InputReportByteLength
        {
            get { return capabilities.InputReportByteLength; }
        }

        public ushort OutputReportByteLength
        {
            get { return capabilities.OutputReportByteLength; }
        }

        public ushort FeatureReportByteLength
        {
            get { return capabilities.FeatureReportByteLength; }
        }

        public ushort NumberLinkCollectionNodes
        {
            get { return capabilities.NumberLinkCollectionNodes; }
        }

        public ushort NumberInputButtonCaps
        {
            get { return capabilities.NumberInputButtonCaps; }
        }

        public ushort NumberInputValueCaps
        {
            get { return capabilities.NumberInputValueCaps; }
        }

        public ushort NumberInputDataIndices
        {
            get { return capabilities.NumberInputDataIndices; }
        }

        public ushort NumberOutputButtonCaps
        {
            get { return capabilities.NumberOutputButtonCaps; }
        }

        public ushort NumberOutputValueCaps
        {
            get { return capabilities.NumberOutputValueCaps; }
        }

        public ushort NumberOutputDataIndices
        {
            get { return capabilities.NumberOutputDataIndices; }
        }

        public ushort NumberFeatureButtonCaps
        {
            get { return capabilities.NumberFeatureButtonCaps; }
        }

        public ushort NumberFeatureValueCaps
        {
            get { return capabilities.NumberFeatureValueCaps; }
        }

        public ushort NumberFeatureDataIndices
        {
            get { return capabilities.NumberFeatureDataIndices; }
        }

        /// <summary>
        /// Equals, GetHashCode and ToString defer to object. Two instances with identical
        /// capabilities are therefore not equal, and ToString returns only the type name.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
