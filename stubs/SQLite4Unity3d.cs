// Stand-in for SQLite4Unity3d, the Unity port of sqlite-net: its connection is sqlite-net-pcl's.
using SQLite;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = true) : base(databasePath, storeDateTimeAsTicks) { }
        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true) : base(databasePath, openFlags, storeDateTimeAsTicks) { }
    }
}
