/*
 * Gives the application services layer its IContainer by forwarding Resolve to the general
 * container. Bootstrapper binds it as a singleton, so the layer shares that one container.
 */
using Norlebex.General.IoC;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.ApplicationServices.Infrastructure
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
