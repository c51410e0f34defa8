namespace IXNETEC.Services
{
	/// <summary>
	/// Base of the game's services. Declared in the namespace of its one subclass, UserService,
	/// whose file imports no Melsatra namespace.
	/// </summary>
	public abstract class ServiceBase
	{
	}
}
