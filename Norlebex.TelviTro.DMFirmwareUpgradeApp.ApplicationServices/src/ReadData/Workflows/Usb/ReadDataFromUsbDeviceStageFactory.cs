/*
 * Maps each stage of the USB read-data workflow to a stage object resolved from the container.
 * Detection, reading and the two user-name stages use USB-specific classes, while Prepare,
 * DisplayData and DisplayFailure use shared ones. Any other stage value throws
 * ArgumentOutOfRangeException.
 */
using System;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
    public class ReadDataFromUsbDeviceStageFactory : IReadDataFromUsbDeviceStageFactory
    {
        private readonly IContainer _container;

        public ReadDataFromUsbDeviceStageFactory(IContainer container) => _container = container;

        /// <summary>
        /// Each call resolves through the container, so whether a fresh instance comes back depends
        /// on how that type is registered.
        /// </summary>
        public IEngineStage CreateStage(EngineStage stage)
        {
            switch (stage)
            {
                case EngineStage.Prepare: return _container.Resolve<PrepareStage>();
                case EngineStage.Detect: return _container.Resolve<DetectUsbDeviceStage>();
                case EngineStage.ReadData: return _container.Resolve<ReadDataFromUsbDeviceStage>();
                case EngineStage.DisplayData: return _container.Resolve<DisplayDataStage>();
                case EngineStage.DisplayFailure: return _container.Resolve<DisplayFailureStage>();
                case EngineStage.EditUserName: return _container.Resolve<EditUserNameUsbDeviceStage>();
                case EngineStage.EditUserNameProgress: return _container.Resolve<EditUserNameUsbProgressStage>();
                default: throw new ArgumentOutOfRangeException("stage");
            }
        }
    }
}
