using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;
using SQLiteConnection = SQLite4Unity3d.SQLiteConnection;

namespace Melsatra.Data
{
	/// <summary>
	/// Opens the save database, fills a new one from the config data script and upgrades it from
	/// the application version that last opened it.
	/// </summary>
	public class SQLiteDatabaseService
	{
		public const string ConfigFileName = "config.sql";

		public SQLiteConnection Connection { get; private set; }

		public virtual void Upgrade(IList<int> previousVersion)
		{
		}

		public void Open(string fileName = "save.db")
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			var path = Path.Combine(Application.persistentDataPath, fileName);
			bool newSave = !File.Exists(path);

			Connection = new SQLiteConnection(path);
			IDataAccessObjectExtensionMethods.Connection = Connection;
			lock (IDataAccessObjectExtensionMethods.PendingRows)
			{
				IDataAccessObjectExtensionMethods.PendingRows.Clear();
			}

			if (newSave)
			{
				RunConfigScript();
			}

			Connection.CreateTable<DatabaseVersion>();
			var version = Connection.Find<DatabaseVersion>(1);
			Upgrade(version == null ? new List<int>() : version.Version.Split('.').Select(int.Parse).ToList());
			Connection.InsertOrReplace(new DatabaseVersion { Id = 1, Version = ApplicationDetails.CurrentDetails.ApplicationVersion });
		}

		/// <summary>
		/// Runs the config data script (CREATE TABLE and INSERT statements) in one transaction.
		/// </summary>
		private void RunConfigScript()
		{
			var configPath = Path.Combine(Application.streamingAssetsPath, ConfigFileName);
			if (!File.Exists(configPath))
			{
				Debug.LogError("Config data not found: " + configPath);
				return;
			}

			Connection.BeginTransaction();
			if (SQLitePCL.raw.sqlite3_exec(Connection.Handle, File.ReadAllText(configPath)) != SQLitePCL.raw.SQLITE_OK)
			{
				Debug.LogError("Config data error: " + SQLitePCL.raw.sqlite3_errmsg(Connection.Handle).utf8_to_string());
				Connection.Rollback();
				return;
			}
			Connection.Commit();
		}

		/// <summary>
		/// The application version that last opened the save.
		/// </summary>
		[Table("database_version")]
		private class DatabaseVersion
		{
			[PrimaryKey, Column("id")]
			public int Id { get; set; }

			[Column("version")]
			public string Version { get; set; }
		}
	}
}
