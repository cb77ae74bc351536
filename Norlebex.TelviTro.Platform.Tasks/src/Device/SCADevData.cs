/*
 * Describes one configurable parameter as a serializable set of public properties and provides
 * four methods that turn fixed text tokens into matching enum values. Each parse method checks for
 * a non-empty string, compares it against its tokens in order, and falls back to that enum's End
 * member when the input is null, empty or unrecognised, or when an exception occurs. The parse
 * methods only return a value; none of them assigns a property.
 */
using System;
using System.Windows;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Runtime serialization covers the backing field of every property, so whatever object is
    /// stored in paramValue or defaultParamValue must itself be serializable or serialization
    /// fails.
    /// </summary>
    [Serializable]
    public class SCADevData : ISCADevData
    {
        #region public fields

        public UInt16 paramIndex { get; set; }
        public bool paramIsReadOnly { get; set; }
        public SCADevDataTypeEnum paramType { get; set; }
        public SCADevDataPresentationEnum paramPresentation { get; set; }
        public SCAModelTypeEnum ParamModelTypeEnum { get; set; }
        public string[] paramValues { get; set; }
        public string paramName { get; set; }
        public uint paramVersion { get; set; }
        /// <summary>
        /// Typed as object, so the stored value's runtime type is not tied to paramType; nothing in
        /// this class checks that the two agree.
        /// </summary>
        public object paramValue { get; set; }
        public object defaultParamValue { get; set; }
        public string[] paramValuesToPresent { get; set; }

        /// <summary>
        /// Represents the display order of the parameters.
        /// </summary>
        public uint paramOrder { get; set; }
        /// <summary>
        /// Parameter description that can be displayed, e.g. as a tooltip.
        /// </summary>
        public string paramDescription { get; set; }
        /// <summary>
        /// Defines the paramValue length. Maximum length is 255
        /// </summary>
        public byte paramValueLength { get; set; }

        public string[] paramBTDeviceName { get; set; }

        #endregion // public fields

        #region enum parsing methods...
        /// <summary>
        /// Matching uses string.CompareTo, a culture-sensitive and case-sensitive comparison, so
        /// only exact tokens match: "ushort_list" gives TypeListUInt16, while "UShort_List" falls
        /// through to TypeEnd. Because equality is required, "string_list" and
        /// "string_list_hexa_words" do not clash despite the shared prefix.
        /// </summary>
        public SCADevDataTypeEnum parseDataType(string dta_typ)
        {
            try
            {
                if ((dta_typ != null) && (dta_typ.Length > 0))
                {
                    if (dta_typ.CompareTo("string_unique") == 0) return SCADevDataTypeEnum.TypeString;
                    else if (dta_typ.CompareTo("bool_unique") == 0) return SCADevDataTypeEnum.TypeBool;
                    else if (dta_typ.CompareTo("uint_unique") == 0) return SCADevDataTypeEnum.TypeUInt32;
                    else if (dta_typ.CompareTo("ushort_unique") == 0) return SCADevDataTypeEnum.TypeUInt16;
                    else if (dta_typ.CompareTo("int_unique") == 0) return SCADevDataTypeEnum.TypeInt32;
                    else if (dta_typ.CompareTo("short_unique") == 0) return SCADevDataTypeEnum.TypeInt16;
                    else if (dta_typ.CompareTo("string_list") == 0) return SCADevDataTypeEnum.TypeListString;
                    else if (dta_typ.CompareTo("string_list_hexa_words") == 0) return SCADevDataTypeEnum.TypeListStringHexaWords;
                    else if (dta_typ.CompareTo("bool_list") == 0) return SCADevDataTypeEnum.TypeListBool;
                    else if (dta_typ.CompareTo("uint_list") == 0) return SCADevDataTypeEnum.TypeListUInt32;
                    else if (dta_typ.CompareTo("ushort_list") == 0) return SCADevDataTypeEnum.TypeListUInt16;
                    else if (dta_typ.CompareTo("int_list") == 0) return SCADevDataTypeEnum.TypeListInt32;
                    else if (dta_typ.CompareTo("short_list") == 0) return SCADevDataTypeEnum.TypeListInt16;
                }
                // TypeEnd doubles as the unknown result for null, empty and unmatched input, so
                // callers cannot tell these cases apart.
                return SCADevDataTypeEnum.TypeEnd;
            }
            catch (Exception)
            {
                // An exception during comparison yields the same TypeEnd fallback instead of
                // propagating.
                return SCADevDataTypeEnum.TypeEnd;
            }
        }

        /// <summary>
        /// Follows the same scheme as parseDataType with six presentation tokens; for example
        /// "combo_box" gives ComboBox and any other text gives PresentationEnd.
        /// </summary>
        public SCADevDataPresentationEnum parsePresentationType(string pres_typ)
        {
            try
            {
                if ((pres_typ != null) && (pres_typ.Length > 0))
                {
                    if (pres_typ.CompareTo("single_field") == 0) return SCADevDataPresentationEnum.SingleField;
                    else if (pres_typ.CompareTo("multiple_radio") == 0) return SCADevDataPresentationEnum.MultipleRadioButtons;
                    else if (pres_typ.CompareTo("single_check") == 0) return SCADevDataPresentationEnum.SingleCheckBox;
                    else if (pres_typ.CompareTo("menu_triggered") == 0) return SCADevDataPresentationEnum.MenuTriggered;
                    else if (pres_typ.CompareTo("combo_box") == 0) return SCADevDataPresentationEnum.ComboBox;
                    else if (pres_typ.CompareTo("not_displayed") == 0) return SCADevDataPresentationEnum.NotDisplayed;
                }
                return SCADevDataPresentationEnum.PresentationEnd;
            }
            catch (Exception)
            {
                return SCADevDataPresentationEnum.PresentationEnd;
            }
        }

        /// <summary>
        /// Only the lowercase tokens "ro" and "rw" are recognised; "RW" or "read-only" return
        /// AccessEnd. The result is a SCADevDataAccessEnum, a different type from the bool
        /// paramIsReadOnly, so it cannot be assigned there without a conversion.
        /// </summary>
        public SCADevDataAccessEnum parseAccessType(string access_typ)
        {
            try
            {
                if ((access_typ != null) && (access_typ.Length > 0))
                {
                    if (access_typ.CompareTo("ro") == 0) return SCADevDataAccessEnum.ReadOnly;
                    else if (access_typ.CompareTo("rw") == 0) return SCADevDataAccessEnum.ReadWrite;
                }
                return SCADevDataAccessEnum.AccessEnd;
            }
            catch (Exception)
            {
                return SCADevDataAccessEnum.AccessEnd;
            }
        }

        /// <summary>
        /// Maps "common", "single", "dual" and "na" to their model types, so "na" gives N_A; null,
        /// empty or other text gives ModelTypeEnd.
        /// </summary>
        public SCAModelTypeEnum parseModelType(string model)
        {
            try
            {
                if ((model != null) && (model.Length > 0))
                {
                    if (model.CompareTo("common") == 0) return SCAModelTypeEnum.Common;
                    else if (model.CompareTo("single") == 0) return SCAModelTypeEnum.Single;
                    else if (model.CompareTo("dual") == 0) return SCAModelTypeEnum.Dual;
                    else if (model.CompareTo("na") == 0) return SCAModelTypeEnum.N_A;
                }
                return SCAModelTypeEnum.ModelTypeEnd;
            }
            catch (Exception)
            {
                return SCAModelTypeEnum.ModelTypeEnd;
            }
        }
        #endregion
    }
}
