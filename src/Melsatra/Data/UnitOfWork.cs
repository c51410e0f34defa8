/*
 * Updates each queued row through the shared connection, then empties the queue, all under its
 * lock so no Save slips in between.
 */
namespace Melsatra.Data
{
	/// <summary>
	/// Writes the rows queued by IDataAccessObjectExtensionMethods.Save.
	/// </summary>
	public class UnitOfWork : IUnitOfWork
	{
		public void Commit()
		{
			lock (IDataAccessObjectExtensionMethods.PendingRows)
			{
				foreach (var row in IDataAccessObjectExtensionMethods.PendingRows.Values)
				{
					IDataAccessObjectExtensionMethods.Connection.Update(row);
				}
				IDataAccessObjectExtensionMethods.PendingRows.Clear();
			}
		}
	}
}
