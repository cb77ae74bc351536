/*
 * Maps each engine stage value to its stage implementation, resolved from the dependency
 * container. The workflow engine calls CreateStage once per enum value while it builds its stage
 * table. Every EngineStage member therefore needs a case here; an unmatched value throws
 * ArgumentOutOfRangeException and aborts engine construction.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure;
using Norlebex.General.Core;
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public class CompatibilityStageFactory
    {
        private readonly IContainer _container;

        public CompatibilityStageFactory(IContainer container)
        {
            _container = Guard.ArgumentNotNull(container, nameof(container));
        }

        /// <summary>
        /// Six cases are handled: introduction, connection, product selection, programming, finish
        /// and failure. Whether each call returns a new or a shared object depends on how the
        /// container registers these types.
        /// </summary>
        public IEngineStage CreateStage(EngineStage stage)
        {
            switch (stage)
            {
                case EngineStage.RogerUpgraderIntroduction:
                    return _container.Resolve<RogerStage>();
                case EngineStage.Connection:
                    return _container.Resolve<ConnectionStage>();
                case EngineStage.SelectProducts:
                    return _container.Resolve<SelectionStage>();
                case EngineStage.Programming:
                    return _container.Resolve<ProgrammingStage>();
                case EngineStage.Finish:
                    return _container.Resolve<FinishStage>();
                case EngineStage.Failure:
                    return _container.Resolve<FailureStage>();
                default:
                    throw new ArgumentOutOfRangeException("stage");
            }
        }
    }
}
