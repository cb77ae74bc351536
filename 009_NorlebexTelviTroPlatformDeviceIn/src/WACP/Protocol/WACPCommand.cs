namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
	/// <summary>
	/// WACP command identifiers. Most operations use a request code and the confirm code one above
	/// it, for example SYNC_REQ 0x01 and SYNC_CFM 0x02. IND codes stand alone and are sent without
	/// a request.
	/// </summary>
	public enum WACPCommand : byte
	{
	  /// <summary>
	  /// Error confirm uses code zero, so a zeroed command byte reads as an error.
	  /// </summary>
	  E_WACP_ERROR_CFM                          = 0x00,
	  E_WACP_SYNC_REQ                           = 0x01,
	  E_WACP_SYNC_CFM                           = 0x02,
	  /// <summary>
	  /// Indications do not follow the REQ/CFM pairing and break the odd/even pattern of the codes
	  /// after them.
	  /// </summary>
	  E_WACP_SYNC_IND                           = 0x03,
	  E_WACP_GETNET_REQ                         = 0x04,
	  E_WACP_GETNET_CFM                         = 0x05,
	  E_WACP_REGISTRATION_IND                   = 0x06,
	  E_WACP_ASKFORREGISTRATION_IND             = 0x07,
	  E_WACP_REGISTRATION_REQ                   = 0x08,
	  E_WACP_REGISTRATION_CFM                   = 0x09,
	  E_WACP_BACKLINKRANGECTRL_REQ              = 0x0A,
	  E_WACP_BACKLINKRANGECTRL_CFM              = 0x0B,
	  E_WACP_DSP_TXPARAMS_REQ                   = 0x0C,
	  E_WACP_DSP_TXPARAMS_CFM                   = 0x0D,
	  /// <summary>
	  /// The IND comes before its REQ/CFM pair here, so the request is 0x0F and not the value after
	  /// DSPARAMS_CFM.
	  /// </summary>
	  E_WACP_DSP_TXEXTAUDIO_IND                 = 0x0E,
	  E_WACP_DSP_TXEXTAUDIO_REQ                 = 0x0F,
	  E_WACP_DSP_TXEXTAUDIO_CFM                 = 0x10,
	  E_WACP_DSP_DSFCONFIG_REQ                  = 0x11,
	  E_WACP_DSP_DSFCONFIG_CFM                  = 0x12,
	  E_WACP_DSP_DSFSTATUS_IND                  = 0x13,
	  E_WACP_DSP_DSFSTATUS_REQ                  = 0x14,
	  E_WACP_DSP_DSFSTATUS_CFM                  = 0x15,
	  E_WACP_DSP_VOLUMESUPDATE_IND              = 0x16,
	  E_WACP_READDBDATA_REQ                     = 0x17,
	  E_WACP_READDBDATA_CFM                     = 0x18,
	  E_WACP_WRITEDBDATA_REQ                    = 0x19,
	  E_WACP_WRITEDBDATA_CFM                    = 0x1A,
	  E_WACP_SETFMCHANNEL_REQ                   = 0x1B,
	  E_WACP_SETFMCHANNEL_CFM                   = 0x1C,
	  E_WACP_REBOOT_REQ                         = 0x1D,
	  E_WACP_REBOOT_CFM                         = 0x1E,
	  E_WACP_SETSERIAL_REQ                      = 0x1F,
	  E_WACP_SETSERIAL_CFM                      = 0x20,
	  E_WACP_SETSERVICEMODE_REQ                 = 0x21,
	  E_WACP_SETSERVICEMODE_CFM                 = 0x22,
	  E_WACP_CAPTURE_REQ                        = 0x23,
	  E_WACP_CAPTURE_CFM                        = 0x24,
	  E_WACP_RESTORE_REQ                        = 0x25,
	  E_WACP_RESTORE_CFM                        = 0x26,
	  E_WACP_FACTORYRESET_REQ                   = 0x27,
	  E_WACP_FACTORYRESET_CFM                   = 0x28,
	  E_WACP_MONITORING_REQ                     = 0x29,
	  E_WACP_MONITORING_CFM                     = 0x2A,
	  E_WACP_EXTMONITORING_REQ                  = 0x2B,
	  E_WACP_EXTMONITORING_CFM                  = 0x2C,
	  E_WACP_DRXSETNAME_REQ                     = 0x2D,
	  E_WACP_DRXSETNAME_CFM                     = 0x2E,
	  E_WACP_DRXSETCONFIG_REQ                   = 0x2F,
	  E_WACP_DRXSETCONFIG_CFM                   = 0x30,
	  E_WACP_DRXSETEASYGAIN_REQ                 = 0x31,
	  E_WACP_DRXSETEASYGAIN_CFM                 = 0x32,
	  E_WACP_DRXGETEASYGAIN_REQ                 = 0x33,
	  E_WACP_DRXGETEASYGAIN_CFM                 = 0x34,
	  E_WACP_DRXSETRLOAD_REQ                    = 0x35,
	  E_WACP_DRXSETRLOAD_CFM                    = 0x36,
	  E_WACP_DRXGETRLOAD_REQ                    = 0x37,
	  E_WACP_DRXGETRLOAD_CFM                    = 0x38,
	  E_WACP_DRXSPEECHGATE_IND                  = 0x39,
	  E_WACP_SET_ENCRYPTION_REQ                 = 0x3A,
	  E_WACP_SET_ENCRYPTION_CFM                 = 0x3B,
	  E_WACP_STACKHASRESTARTED_IND              = 0x3C,
	  E_WACP_PING_REQ                           = 0x3D,
	  E_WACP_PING_CFM                           = 0x3E,
	  E_WACP_GETFACTORYSERIAL_REQ               = 0x3F,
	  E_WACP_GETFACTORYSERIAL_CFM               = 0x40,
	  E_WACP_GETFEATURESSET_REQ                 = 0x41,
	  E_WACP_GETFEATURESSET_CFM                 = 0x42,
	  /// <summary>
	  /// A lone indication between pairs moves the parity of the pairs that follow.
	  /// </summary>
	  E_WACP_SET_ENCRYPTION_KEY_IND             = 0x43,
	  E_WACP_DRX_PLAY_BEEP_REQ                  = 0x44,
	  E_WACP_DRX_PLAY_BEEP_CFM                  = 0x45,
	  E_WACP_DRX_MUTE_REQ                       = 0x46,
	  E_WACP_DRX_MUTE_CFM                       = 0x47,
	  E_WACP_DRX_MUTE_IND                       = 0x48,
	  E_WACP_ASKFORBECOMEPRIMARY_IND            = 0x49,
	  E_WACP_BECOMEPRIMARY_REQ                  = 0x4A,
	  E_WACP_BECOMEPRIMARY_CFM                  = 0x4B,
	  E_WACP_ASKSWITCHMIXER_IND                 = 0x4C,
	  E_WACP_SWITCHMIXER_REQ                    = 0x4D,
	  E_WACP_SWITCHMIXER_CFM                    = 0x4E,
	  E_WACP_PRIMARYSTOPPING_IND                = 0x4F,
	  E_WACP_CHECKCOMPATIBILITY_REQ             = 0x50,
	  E_WACP_CHECKCOMPATIBILITY_CFM             = 0x51,
	  E_WACP_SETLOCKVOLUME_REQ                  = 0x52,
	  E_WACP_SETLOCKVOLUME_CFM                  = 0x53,
	  E_WACP_GETLOCKVOLUME_REQ                  = 0x54,
	  E_WACP_GETLOCKVOLUME_CFM                  = 0x55,
	  E_WACP_SETAUTOMUTE_REQ                    = 0x56,
	  E_WACP_SETAUTOMUTE_CFM                    = 0x57,
	  E_WACP_GETAUTOMUTE_REQ                    = 0x58,
	  E_WACP_GETAUTOMUTE_CFM                    = 0x59,
	  E_WACP_SETOPTIONALFEATURES_REQ            = 0x5A,
	  E_WACP_SETOPTIONALFEATURES_CFM            = 0x5B,
	  E_WACP_SETMUTEBUTTON_REQ                  = 0x5C,
	  E_WACP_SETMUTEBUTTON_CFM                  = 0x5D,
	  E_WACP_GETMUTEBUTTON_REQ                  = 0x5E,
	  E_WACP_GETMUTEBUTTON_CFM                  = 0x5F,
	  E_WACP_MEDIASTREAMER_SYNC_IND             = 0x60,
	  E_WACP_ROGERLICENSESTATUS_REQ             = 0x61,
	  E_WACP_ROGERLICENSESTATUS_CFM             = 0x62,
	  E_WACP_ROGERLICENSEGIVE_REQ               = 0x63,
	  E_WACP_ROGERLICENSEGIVE_CFM               = 0x64,
	  E_WACP_ROGERLICENSEGET_REQ                = 0x65,
	  E_WACP_ROGERLICENSEGET_CFM                = 0x66,
	  E_WACP_ROGERLICENSERECEIVED_REQ           = 0x67,
	  E_WACP_ROGERLICENSERECEIVED_CFM           = 0x68,
	  E_WACP_REMOTECONTROL_COMMAND_REQ          = 0x69,
	  E_WACP_REMOTECONTROL_COMMAND_CFM          = 0x6A,
	  E_WACP_SWITCHNETWORK_REQ                  = 0x6B,
	  E_WACP_SWITCHNETWORK_CFM                  = 0x6C,
	  E_WACP_REMOTECONTROL_PAIRING_REQ          = 0x6D,
	  E_WACP_REMOTECONTROL_PAIRING_CFM          = 0x6E,
	  E_WACP_MONITOR4LICENSE_REQ                = 0x6F,
	  E_WACP_MONITOR4LICENSE_CFM                = 0x70,
	  E_WACP_GETLICENSEINFO_REQ                 = 0x71,
	  E_WACP_GETLICENSEINFO_CFM                 = 0x72,
	  /// <summary>
	  /// The last value, 0x74, is the highest command byte defined; any new command must use a free
	  /// code.
	  /// </summary>
	  E_WACP_BASIC_SYNC_REQ                     = 0x73,
	  E_WACP_BASIC_SYNC_CFM                     = 0x74
	}

}
