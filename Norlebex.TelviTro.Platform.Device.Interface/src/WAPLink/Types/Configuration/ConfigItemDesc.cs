/*
 * Plain descriptor holding one configuration item's index, type, length, access flags, default
 * value and SCA text attributes, which ConfigItem exposes read-only.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    public class ConfigItemDesc
    {
        public ConfigItemDesc()
        {
        }

        /// <summary>
        /// The getters and setters are internal, so code outside this assembly can create a
        /// descriptor but cannot fill or read it.
        /// </summary>
        internal UInt16 Index { get; set; }
        internal Byte Length { get; set; }
        internal ConfigItemType Type { get; set; }
        internal String Name { get; set; }
        internal String Description { get; set; }
        internal bool ReadOnly { get; set; }
        internal bool WriteOnly { get; set; }
        internal bool DoNotProcess { get; set; }
        internal bool HasDefaultValue { get; set; }
        internal String DefaultValue { get; set; }

        internal String SCA_ui_name { get; set; }
        internal String SCA_version { get; set; }
        internal String SCA_access { get; set; }
        internal String SCA_model { get; set; }
        internal String SCA_ui_pres { get; set; }
        internal String SCA_ui_pres_values { get; set; }
        internal String SCA_ui_default_value { get; set; }
        internal String SCA_values { get; set; }
        internal String SCA_dta_typ { get; set; }
        internal String SCA_ui_order { get; set; }
        internal String SCA_dta_info { get; set; }
        internal String SCA_bt_devicename { get; set; }

        /// <summary>
        /// Returns Name alone, so two descriptors with equal names print the same.
        /// </summary>
        public override String ToString()
        {
            return Name;
        }
    }
}
