namespace Melsatra.Data
{
	public interface IUnitOfWork
	{
		/// <summary>
		/// Writes the pending changes through the shared connection, inside the caller's
		/// transaction.
		/// </summary>
		void Commit();
	}
}
