// Stand-in for the maker's shared Norlebex.General library: creates the container.
namespace Norlebex.General.IoC
{
    public static class DependencyInjectionContainerFactory
    {
        public static IDependencyInjectionContainer CreateDependencyInjectionContainer()
        {
            return new AutofacDependencyInjectionContainer();
        }
    }
}
