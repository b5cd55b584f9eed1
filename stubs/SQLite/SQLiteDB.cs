// Stands in for the SQLite plug-in's SQLiteDB (a database file opened by path), handing on to Microsoft.Data.Sqlite.
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
	internal SqliteConnection Connection { get; private set; }

	public void Open(string path)
	{
		Connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
		Connection.Open();
	}

	// The plug-in hands the key to SQLite's own encryption; the bundled SQLite has none, so it ignores the pragma.
	public void Key(string key)
	{
		using (var command = Connection.CreateCommand())
		{
			command.CommandText = "PRAGMA key = '" + key.Replace("'", "''") + "'";
			command.ExecuteNonQuery();
		}
	}

	public void Close()
	{
		Connection.Dispose();
		Connection = null;
	}
}
