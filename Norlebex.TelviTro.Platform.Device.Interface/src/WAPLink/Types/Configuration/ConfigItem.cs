/*
 * Abstract configuration item whose metadata comes from a ConfigItemDesc held for the item's
 * lifetime. Subclasses store the value and convert it between an object, raw bytes and XML text.
 * Every metadata getter forwards to the descriptor on each call.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    public abstract class ConfigItem
    {
        private ConfigItemDesc desc;
        /// <summary>
        /// Changed only through IsDirty; this class never sets it on its own.
        /// </summary>
        private bool dirty;

        public UInt16 Index { get { return desc.Index; } }
        public String Name { get { return desc.Name; } }
        public String Description { get { return desc.Description; } }
        public abstract String StringValue { get; }
        public String TypeDesc
        {
            // A descriptor with Length 1 yields just the type name; one with Length 4 yields the
            // type name followed by "[4]".
            get
            {
                if (desc.Length == 1)
                {
                    return desc.Type.ToString();
                }
                return desc.Type.ToString() + "[" + desc.Length + "]";
            }
        }
        public ConfigItemType ItemType { get { return desc.Type; } }
        /// <summary>
        /// A Length of 0 or 1 counts as a scalar.
        /// </summary>
        public bool IsArray { get { return desc.Length > 1; } }

        public bool IsDirty { get { return dirty; } set { dirty = value; } }
        public bool IsReadOnly { get { return desc.ReadOnly; } }
        public bool IsWriteOnly { get { return desc.WriteOnly; } }
        public bool IsDoNotProcess { get { return desc.DoNotProcess; } }
        public bool HasADefaultValue { get { return desc.HasDefaultValue; } }
        public String DefaultValue { get { return desc.DefaultValue; } }

        public String SCA_ui_name { get { return desc.SCA_ui_name; } }
        public String SCA_version { get { return desc.SCA_version; } }
        public String SCA_access { get { return desc.SCA_access; } }
        public String SCA_model { get { return desc.SCA_model; } }
        public String SCA_ui_pres { get { return desc.SCA_ui_pres; } }
        public String SCA_ui_pres_values { get { return desc.SCA_ui_pres_values; } }
        public String SCA_ui_default_value { get { return desc.SCA_ui_default_value; } }
        public String SCA_values { get { return desc.SCA_values; } }
        public String SCA_dta_typ { get { return desc.SCA_dta_typ; } }
        public String SCA_ui_order { get { return desc.SCA_ui_order; } }
        public String SCA_dta_info { get { return desc.SCA_dta_info; } }
        public String SCA_bt_devicename { get { return desc.SCA_bt_devicename; } }

        public Byte Length { get { return desc.Length; } }


        /// <summary>
        /// The constructor is internal, so only types in this assembly can construct items. The
        /// descriptor is stored without a null check, so a null one fails on the first metadata
        /// access.
        /// </summary>
        internal ConfigItem(ConfigItemDesc desc)
        {
            this.desc = desc;
        }
        public abstract Object Value { get; set; }
        public abstract byte[] Data { get; set; }
        public abstract String XmlString { get; set; }



        public override string ToString()
        {
            // Yields the name, " = " and the subclass's StringValue, for example "Name = [1,2]".
            return Name + " = " + StringValue;
        }
    }
}
