/*
 * Holds the data read from one device as change-notifying properties for binding. Update copies
 * the product name and firmware version from the device and the other values from the DeviceData
 * record. Every property goes through a setter that calls ChangeAndNotify. The four
 * device-identity setters are private and each also passes its own non-null test to UpdateIsValid.
 * The client name and first name have public setters so they can be edited, and these do not touch
 * validity. The three flags tell whether each client field exists and whether the client info may
 * be edited.
 */
using System.Diagnostics.CodeAnalysis;
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public class DeviceDataInfo : ValidatableBase, IDeviceDataInfo
	{
		#region Properties
		private string _productName;

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
			Justification = "The need for the setter is not given, but may change in the future.")]
		public string ProductName
		{
			get { return _productName; }
			private set
			{
				ChangeAndNotify(ref _productName, value);
				// Only the value just assigned is checked here, so a null product name passes
				// false to UpdateIsValid.
				UpdateIsValid(value != null);
			}
		}

		private string _serialNumber;

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
			Justification = "The need for the setter is not given, but may change in the future.")]
		public string SerialNumber
		{
			get { return _serialNumber; }
			private set
			{
				ChangeAndNotify(ref _serialNumber, value);
				UpdateIsValid(value != null);
			}
		}

		private string _firmwareVersion;

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
			Justification = "The need for the setter is not given, but may change in the future.")]
		public string FirmwareVersion
		{
			get { return _firmwareVersion; }
			private set
			{
				ChangeAndNotify(ref _firmwareVersion, value);
				UpdateIsValid(value != null);
			}
		}

		private string _hardwareVersion;

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
			Justification = "The need for the setter is not given, but may change in the future.")]
		public string HardwareVersion
		{
			get { return _hardwareVersion; }
			private set
			{
				ChangeAndNotify(ref _hardwareVersion, value);
				UpdateIsValid(value != null);
			}
		}

		private string _clientFirstname;

		public string ClientName
		{
			get { return _clientName; }
			// Public so an editor can change the name in place; neither client name setter reports
			// validity.
			set { ChangeAndNotify(ref _clientName, value); }
		}

		public string ClientFirstname
		{
			get { return _clientFirstname; }
			set { ChangeAndNotify(ref _clientFirstname, value); }
		}

		private string _clientName;

		private bool _hasClientName;

		public bool HasClientName
		{
			get { return _hasClientName; }
			private set { ChangeAndNotify(ref _hasClientName, value); }
		}

		private bool _hasClientFirstName;

		public bool HasClientFirstName
		{
			get { return _hasClientFirstName; }
			private set { ChangeAndNotify(ref _hasClientFirstName, value); }
		}

		private bool _hasClientInfoEditable;

		public bool HasClientInfoEditable
		{
			get { return _hasClientInfoEditable; }
			private set { ChangeAndNotify(ref _hasClientInfoEditable, value); }
		}

		#endregion

		/// <summary>
		/// Each value is assigned through its property rather than its field, so every property
		/// runs ChangeAndNotify, and the first four also run UpdateIsValid. Both versions are
		/// turned into text with ToString.
		/// </summary>
		public void Update(IDevice device, DeviceData deviceData)
		{
			ProductName = device.ProductName;
			SerialNumber = deviceData.SerialNumber;
			FirmwareVersion = device.FirmwareVersion.ToString();
			HardwareVersion = deviceData.HardwareVersion.ToString();
			ClientName = deviceData.ClientName;
			ClientFirstname = deviceData.ClientFirstname;
			HasClientName = deviceData.ClientNamesExist;
			HasClientFirstName = deviceData.ClientFirstNameExists;
			HasClientInfoEditable = deviceData.ClientInfoIsEditable;
		}
	}
}
