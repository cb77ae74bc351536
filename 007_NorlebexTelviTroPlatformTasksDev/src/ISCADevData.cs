namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// One device parameter. paramValue and defaultParamValue are untyped objects; paramType is the
    /// only member here that describes their type.
    /// </summary>
    public interface ISCADevData
    {
        ushort paramIndex { get; set; }

        bool paramIsReadOnly { get; set; }

        SCADevDataTypeEnum paramType { get; set; }

        SCADevDataPresentationEnum paramPresentation { get; set; }

        SCAModelTypeEnum ParamModelTypeEnum { get; set; }

        string[] paramValues { get; set; }

        string paramName { get; set; }

        uint paramVersion { get; set; }

        object paramValue { get; set; }

        object defaultParamValue { get; set; }

        string[] paramValuesToPresent { get; set; }

        uint paramOrder { get; set; }

        string paramDescription { get; set; }

        string[] paramBTDeviceName { get; set; }

        /// <summary>
        /// Stored as a byte, so a value length above 255 cannot be expressed.
        /// </summary>
        byte paramValueLength { get; set; }

        SCADevDataTypeEnum parseDataType(string dta_typ);
        SCADevDataPresentationEnum parsePresentationType(string pres_typ);
        SCADevDataAccessEnum parseAccessType(string access_typ);
        SCAModelTypeEnum parseModelType(string model);
    };

    /// <summary>
    /// Values are explicit, so reordering members does not renumber them.
    /// default(SCADeviceTypeEnum) is 0, which names no member.
    /// </summary>
    public enum SCADeviceTypeEnum
    {
        RogerEarpieceC = 1070,
        RogerCovert = 1072,
        RogerRemoteC = 1074,
        RogerRemote2C = 1075,
        RogerFocusC = 1085
    }
    /// <summary>
    /// This enum and the three after it have unknown_* as their 0 value, so a property that was
    /// never set reads as unknown.
    /// </summary>
    public enum SCADevDataTypeEnum
    {
        unknown_type,
        string_unique_type,
        bool_unique_type,
        uint_unique_type,
        ushort_unique_type,
        int_unique_type,
        short_unique_type,
        string_list_type,
        string_list_hexa_words_type,
        bool_list_type,
        uint_list_type,
        ushort_list_type,
        int_list_type,
        short_list_type
    };

    public enum SCADevDataPresentationEnum
    {
        unknown_presentation_type,
        single_data_field,
        multiple_radio_box,
        single_check_box,
        menu_triggered,
        combo_box,
        not_displayed
    };

    public enum SCAModelTypeEnum
    {
        unknown_model,
        common,
        single,
        dual,
        na
    };

    public enum SCADevDataAccessEnum
    {
        unknown_data_access,
        read_only,
        read_write
    };
}
