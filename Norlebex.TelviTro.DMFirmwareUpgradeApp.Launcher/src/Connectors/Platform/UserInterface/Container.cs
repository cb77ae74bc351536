/*
 * Gives the platform user interface layer its IContainer by forwarding Resolve to the general
 * container. Bootstrapper binds it as a singleton for that layer.
 */
using Norlebex.General.IoC;
using IContainer = Norlebex.TelviTro.Platform.UserInterface.Infrastructure.IContainer;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Connectors.Platform.UserInterface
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
