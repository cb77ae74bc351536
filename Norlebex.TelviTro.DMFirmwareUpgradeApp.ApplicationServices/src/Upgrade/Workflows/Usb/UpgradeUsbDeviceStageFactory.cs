/*
 * Maps each engine stage to the object resolved from the container for the USB upgrade. It differs
 * from the DM mapping only in using DetectUsbDeviceDeviceStage for detection.
 */
using System;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb
{
	public class UpgradeUsbDeviceStageFactory : IUpgradeUsbDeviceStageFactory
	{
		public UpgradeUsbDeviceStageFactory(IContainer container)
		{
			m_Container = container;
		}

		#region IStageFactory Members

		public IEngineStage CreateStage(EngineStage stage)
		{
			switch (stage)
			{
				case EngineStage.Prepare:
					return m_Container.Resolve<PrepareStage>();
				case EngineStage.DetectDevice:
					return m_Container.Resolve<DetectUsbDeviceDeviceStage>();
				case EngineStage.SelectFirmware:
					return m_Container.Resolve<SelectFirmwareStage>();
				case EngineStage.InstallFirmware:
					return m_Container.Resolve<InstallFirmwareStage>();
				case EngineStage.Finish:
					return m_Container.Resolve<FinishStage>();
				case EngineStage.DisplayFailure:
					return m_Container.Resolve<DisplayFailureStage>();
				default:
					// Every EngineStage value is requested when the engine is built, so a new enum
					// value needs a case here or workflow construction throws.
					throw new ArgumentOutOfRangeException("stage");
			}
		}

		#endregion

		private readonly IContainer m_Container;
	}
}
