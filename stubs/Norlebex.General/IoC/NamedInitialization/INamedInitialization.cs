// Stand-in for the maker's shared Norlebex.General library: a service the container initialises with its injection name.
namespace Norlebex.General.IoC.NamedInitialization
{
    public interface INamedInitialization
    {
        void Initialize(string name);
    }
}
