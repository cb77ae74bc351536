/*
 * Gives the platform tasks layer its IContainer by forwarding Resolve to the general container.
 * Bootstrapper binds it as a singleton for that layer.
 */
using Norlebex.General.IoC;
using Norlebex.TelviTro.Platform.Tasks.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.Platform.Tasks
{
    public class Container : IContainer
    {
        private readonly IDependencyInjectionContainer _container;
        
        public Container(IDependencyInjectionContainer container)
        {
            _container = container;
        }
        
        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }
    }
}
