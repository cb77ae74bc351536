/*
 * Loads the embedded compatibility list once, at construction, and keeps it as a list of device
 * entries. Setting SelectedVersion clears both bound collections and refills them. Each device
 * whose primary versions contain the chosen version is marked compatible and goes into the first
 * collection, and every other device goes into the second. The collections stay the same objects
 * for the view model's whole lifetime, so bound views see each change as clear and add
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview
{
	/// <summary>
	/// Compatibility overview tab: splits the devices of the compatibility file into compatible and
	/// not compatible ones for the selected primary version.
	/// </summary>
	public class OverviewViewModel : IOverviewViewModel
	{
		/// <summary>
		/// Embedded compatibility file, one line per device: Device;CompatibleVersions;PrimaryVersions
		/// (the primary versions separated by commas, '#' starts a comment line).
		/// </summary>
		private const string CompatibilityFileName = "DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal.DeviceCompatibility.csv";

		private readonly ITranslationManager _translationManager;
		/// <summary>
		/// Filled once in the constructor and never reordered, so both collections keep the file's
		/// line order.
		/// </summary>
		private readonly List<DeviceCompatibilityInfo> _devices;
		private readonly ObservableCollection<IDeviceCompatibilityInfo> _compatibleDevices = new ObservableCollection<IDeviceCompatibilityInfo>();
		private readonly ObservableCollection<IDeviceCompatibilityInfo> _notCompatibleDevices = new ObservableCollection<IDeviceCompatibilityInfo>();
		private PrimaryInspiroVersionEnum? _selectedVersion;

		public OverviewViewModel(ITranslationManager translationManager)
		{
			_translationManager = translationManager;
			_devices = ReadCompatibilityFile();
		}

		public PrimaryInspiroVersionEnum? SelectedVersion
		{
			get { return _selectedVersion; }
			set
			{
				_selectedVersion = value;
				// With no version selected both lists stay empty.
				_compatibleDevices.Clear();
				_notCompatibleDevices.Clear();
				if (value == null)
				{
					return;
				}

				foreach (var device in _devices)
				{
					// IsCompatible is stored on the shared entry and rewritten on each selection.
					// For a device listing versions A,B, selecting B marks it compatible, while
					// selecting C moves it to the other collection.
					device.IsCompatible = device.PrimaryVersions.Contains(value.Value);
					(device.IsCompatible ? _compatibleDevices : _notCompatibleDevices).Add(device);
				}
			}
		}

		public ICollection<IDeviceCompatibilityInfo> CompatibleDevices => _compatibleDevices;

		public ICollection<IDeviceCompatibilityInfo> NotCompatibleDevices => _notCompatibleDevices;

		/// <summary>
		/// Offers every enum value in declaration order, whether or not any device lists it.
		/// </summary>
		public List<PrimaryInspiroVersionEnum> PrimaryVersionOptions { get; } =
			Enum.GetValues(typeof(PrimaryInspiroVersionEnum)).Cast<PrimaryInspiroVersionEnum>().ToList();

		public string Title => _translationManager.Translate("DMFirmwareUpgradeApp.UserInterface.Views.Overview.OverviewView.Header").ToString();

		public MainTabIcon TabIcon => MainTabIcon.Overview;

		private static List<DeviceCompatibilityInfo> ReadCompatibilityFile()
		{
			using (var stream = typeof(OverviewViewModel).Assembly.GetManifestResourceStream(CompatibilityFileName))
			using (var reader = new StreamReader(stream))
			{
				// Splitting on both CR and LF and removing empty entries handles either line
				// ending and drops blank lines. A line such as "X; 1.2 ; A, B" gives device X,
				// compatible versions "1.2" and primary versions A and B, each trimmed. A name
				// that is not a member of its enum makes Enum.Parse throw.
				return reader.ReadToEnd()
					.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
					.Where(line => !line.StartsWith("#"))
					.Select(line => line.Split(';'))
					.Select(fields => new DeviceCompatibilityInfo(
						(DeviceEnum)Enum.Parse(typeof(DeviceEnum), fields[0].Trim()),
						fields[1].Trim(),
						fields[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
							.Select(v => (PrimaryInspiroVersionEnum)Enum.Parse(typeof(PrimaryInspiroVersionEnum), v.Trim()))
							.ToList()))
					.ToList();
			}
		}

		/// <summary>
		/// One line of the compatibility file.
		/// </summary>
		private class DeviceCompatibilityInfo : IDeviceCompatibilityInfo
		{
			public DeviceCompatibilityInfo(DeviceEnum device, string compatibleVersions, List<PrimaryInspiroVersionEnum> primaryVersions)
			{
				Device = device;
				CompatibleVersions = compatibleVersions;
				PrimaryVersions = primaryVersions;
			}

			public DeviceEnum Device { get; }

			public string CompatibleVersions { get; }

			public bool IsCompatible { get; set; }

			public List<PrimaryInspiroVersionEnum> PrimaryVersions { get; }
		}
	}
}
