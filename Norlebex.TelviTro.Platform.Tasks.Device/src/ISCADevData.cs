/*
 * Describes one device parameter: its index, type, presentation, model, allowed and presented
 * values, current and default value, along with parsers that turn text codes into the enums below.
 * Each of those enums starts with an unknown member at 0, so default values read as unknown. Each
 * then pairs its original names with aliases that share the same numbers and ends with an End
 * member one past the last real code.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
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

        byte paramValueLength { get; set; }

        SCADevDataTypeEnum parseDataType(string dta_typ);
        SCADevDataPresentationEnum parsePresentationType(string pres_typ);
        SCADevDataAccessEnum parseAccessType(string access_typ);
        SCAModelTypeEnum parseModelType(string model);
    };

    /// <summary>
    /// Members have explicit numbers and none of them is 0, so default(SCADeviceTypeEnum) is not
    /// one of the named members.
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
    /// Aliases share values with the original names, so ToString on such a value may print either
    /// name, and a switch cannot list both. TypeEnd works out to 14, since unknown_type is 0 and
    /// short_list_type is 13.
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
        short_list_type,

        TypeString = string_unique_type,
        TypeBool = bool_unique_type,
        TypeUInt32 = uint_unique_type,
        TypeUInt16 = ushort_unique_type,
        TypeInt32 = int_unique_type,
        TypeInt16 = short_unique_type,
        TypeListString = string_list_type,
        TypeListStringHexaWords = string_list_hexa_words_type,
        TypeListBool = bool_list_type,
        TypeListUInt32 = uint_list_type,
        TypeListUInt16 = ushort_list_type,
        TypeListInt32 = int_list_type,
        TypeListInt16 = short_list_type,
        // Not a type: the code was not recognised
        TypeEnd = short_list_type + 1
    };

    /// <summary>
    /// PresentationEnd is 7: counting from unknown at 0, not_displayed is 6.
    /// </summary>
    public enum SCADevDataPresentationEnum
    {
        unknown_presentation_type,
        single_data_field,
        multiple_radio_box,
        single_check_box,
        menu_triggered,
        combo_box,
        not_displayed,

        SingleField = single_data_field,
        MultipleRadioButtons = multiple_radio_box,
        SingleCheckBox = single_check_box,
        MenuTriggered = menu_triggered,
        ComboBox = combo_box,
        NotDisplayed = not_displayed,
        // Not a presentation: the code was not recognised
        PresentationEnd = not_displayed + 1
    };

    /// <summary>
    /// ModelTypeEnd is 5, since na is 4.
    /// </summary>
    public enum SCAModelTypeEnum
    {
        unknown_model,
        common,
        single,
        dual,
        na,

        Common = common,
        Single = single,
        Dual = dual,
        N_A = na,
        // Not a model: the code was not recognised
        ModelTypeEnd = na + 1
    };

    /// <summary>
    /// ReadOnly and READONLY both equal read_only (1), so parsing either name yields the same
    /// value; AccessEnd is 3.
    /// </summary>
    public enum SCADevDataAccessEnum
    {
        unknown_data_access,
        read_only,
        read_write,

        ReadOnly = read_only,
        READONLY = read_only,
        ReadWrite = read_write,
        // Not an access: the code was not recognised
        AccessEnd = read_write + 1
    };
}
