using System;
using System.Collections.Generic;
using SQLite4Unity3d;

namespace Melsatra.Data
{
	public static class IDataAccessObjectExtensionMethods
	{
		/// <summary>
		/// The connection of the data access objects: the database service's own connection.
		/// </summary>
		public static SQLiteConnection Connection { get; set; }

		/// <summary>
		/// Rows waiting for the unit of work, by row type and primary key.
		/// </summary>
		internal static readonly Dictionary<Tuple<Type, object>, object> PendingRows = new Dictionary<Tuple<Type, object>, object>();

		/// <summary>
		/// Queues the row for the next UnitOfWork.Commit; a later save of the same row replaces it.
		/// </summary>
		public static void Save(object row)
		{
			var key = Tuple.Create(row.GetType(), Connection.GetMapping(row.GetType()).PK.GetValue(row));
			lock (PendingRows)
			{
				PendingRows[key] = row;
			}
		}
	}
}
