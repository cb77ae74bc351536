namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types
{
  using System;
  using System.Globalization;

  /// <summary> Structure containing accessory information regarding FlashAlone devices</summary>
  public class AccessoryInfo
  {
    private byte accessoryType;
    private byte versionMajor;
    private byte versionIntermediate;
    private byte versionMinor;
    private byte versionDev;
    private byte versionCommonLayout;
    private UInt16 deviceType;
    private UInt32 internalId;
    private string deviceSerialNumber;
    
    #region < CTors >
    /// <summary>Initializes a new instance of the AccessoryInfo class.</summary>
    public AccessoryInfo(byte accessoryType, byte versionMajor, byte versionIntermediate, byte versionMinor, byte versionDev, UInt16 deviceType, UInt32 internalId, string deviceSerialNumber, byte versionCommonLayout)
    {
      this.accessoryType = accessoryType;
      this.versionMajor = versionMajor;
      this.versionIntermediate = versionIntermediate;
      this.versionMinor = versionMinor;
      this.versionDev = versionDev;
      this.deviceType = deviceType;
      this.internalId = internalId;
      this.deviceSerialNumber = deviceSerialNumber;
      this.versionCommonLayout = versionCommonLayout;
    }
    #endregion

    #region < Properties >

    /// <summary>
    /// Accessory Type
    /// </summary>
    public byte AccessoryType
    {
      get { return accessoryType; }
    }

    /// <summary>
    /// Major version
    /// </summary>
    public byte VersionMajor
    {
      get { return versionMajor; }
    }

    /// <summary>
    /// Intermediate version
    /// </summary>
    public byte VersionIntermediate
    {
      get { return versionIntermediate; }
    }

    /// <summary>
    /// Minor version
    /// </summary>
    public byte VersionMinor
    {
      get { return versionMinor; }
    }

    /// <summary>
    /// FlashAlone may send DevVersion along with Major, Intermediate and Minor version
    /// </summary>
    public byte VersionDev
    {
      get { return versionDev; }
      set { versionDev = value; }
    }

    /// <summary>
    /// Version of the common layout
    /// </summary>
    public byte VersionCommonLayout
    {
      get { return versionCommonLayout; }
    }

    /// <summary>
    /// Device type
    /// </summary>
    public UInt16 DeviceType
    {
      get { return deviceType; }
    }

    /// <summary>
    /// Internal identifier
    /// </summary>
    public uint InternalId
    {
      get { return internalId; }
    }

    /// <summary>
    /// Device serial number.
    /// </summary>
    public string DeviceSerialNumber
    {
      get { return deviceSerialNumber; }
    }
    #endregion

    /// <summary>
    /// Accessory info as string
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // The third version part joins minor and dev as minor * 256 + dev. For example, minor 2 and
      // dev 5 print as 517.
      return string.Format(CultureInfo.InvariantCulture,
        "Accessory info : InternalID ({0}) | Serial number ({1}) | Device type ({2}) | FW Version ({3}.{4}.{5}) | Common layout ({6}) | Accessory Type ({7}) | "
        , this.InternalId
        , this.DeviceSerialNumber
        , this.DeviceType
        , this.VersionMajor
        , this.VersionIntermediate
        , (this.VersionMinor << 8) + this.VersionDev
        , this.VersionCommonLayout
        , this.AccessoryType);
    }

    /// <summary>
    /// Return 1 if the parameters version is more recent than this one
    /// Return 0 if this version is equal to parameters one
    /// Return -1 if the parameters version is older than this one
    /// </summary>
    public int CompareVersionWith(byte major, byte intermediate, byte minor)
    {
      // Parts are compared from most to least significant. The first difference decides, and dev
      // is ignored here.
      if(major > this.versionMajor)
      {
        return 1;
      }
      else if(major < this.versionMajor)
      {
        return -1;
      }
      else // equality
      {
        if(intermediate > this.versionIntermediate)
        {
          return 1;
        }
        else if(intermediate < this.versionIntermediate)
        {
          return -1;
        }
        else // equality
        {
          if(minor > this.versionMinor)
          {
            return 1;
          }
          else if(minor < this.versionMinor)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }
    }

    /// <summary>
    /// Return 1 if the parameters version is more recent than this one
    /// Return 0 if this version is equal to parameters one
    /// Return -1 if the parameters version is older than this one
    /// </summary>
    public int CompareVersionWith(byte major, byte intermediate, byte minor, byte dev)
    {
      // Same as the three-part overload, but when the first three parts are equal the dev byte
      // decides.
      if (major > this.versionMajor)
      {
        return 1;
      }
      else if (major < this.versionMajor)
      {
        return -1;
      }
      else // equality
      {
        if (intermediate > this.versionIntermediate)
        {
          return 1;
        }
        else if (intermediate < this.versionIntermediate)
        {
          return -1;
        }
        else // equality
        {
          if (minor > this.versionMinor)
          {
            return 1;
          }
          else if (minor < this.versionMinor)
          {
            return -1;
          }
          else
          {
            if(dev > this.versionDev)
            {
              return 1;
            }
            else if(dev < this.versionDev)
            {
              return -1;
            }
            else
            {
              return 0;
            }
          }
        }
      }
    }
  }
}
