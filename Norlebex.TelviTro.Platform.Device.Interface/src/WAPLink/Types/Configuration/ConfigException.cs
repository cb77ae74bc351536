/*
 * Signals failures in dynamic configuration handling; it adds no members and only forwards each
 * constructor to System.Exception, so callers can catch configuration errors on their own.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// Dynamic configuration (DYC) Exceptions
  /// </summary>
  [Serializable]
  public class ConfigException : System.Exception
  {
    public ConfigException()
      : base()
    {
    }

    public ConfigException(string message)
      : base(message)
    {
    }

    public ConfigException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Deserialization constructor that runtime serialization calls to rebuild the exception from
    /// stored data, as the [Serializable] attribute expects.
    /// </summary>
    protected ConfigException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
