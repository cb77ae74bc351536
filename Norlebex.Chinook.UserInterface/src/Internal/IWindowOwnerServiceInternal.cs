/*
 * Internal contract for removing a given WindowOwnerContext from an owner service.
 */
namespace Norlebex.Chinook.UserInterface.Internal
{
	public interface IWindowOwnerServiceInternal
	{
		void RemoveContext(WindowOwnerContext windowOwnerContext);
	}
}
