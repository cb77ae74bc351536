using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
  /// <summary>
  /// <para>This class represents the data of a retrieved error log.</para>
  /// </summary>
  public class ErrorLog
  {
    private ReadOnlyCollection<uint> errorData;
    private bool validCrc;

    /// <summary>
    /// <para>Gets the error log data.</para>
    /// </summary>
    public IList<uint> ErrorData
    {
      // The returned list is read-only; Add or Remove throw NotSupportedException.
      get { return this.errorData; }
    }

    /// <summary>
    /// <para>Indicates if the CRC code is valid or not.</para>
    /// </summary>
    public bool ValidCrc
    {
      get
      {
        return this.validCrc;
      }
    }

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="ErrorLog"/> class.</para>
    /// </summary>
    /// <param name="errorData">Errors related to ECG application.</param>
    /// <param name="validCrc">Indicates if the CRC code is valid or not.</param>
    public ErrorLog(uint[] errorData, bool validCrc)
    {
      // The collection wraps the caller's array without copying it, so changes to that array show
      // through ErrorData. A null array throws here.
      this.errorData = new ReadOnlyCollection<uint>(errorData);
      this.validCrc = validCrc;
    }
  }
}
