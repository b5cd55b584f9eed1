// Stands in for the SQLite plug-in's SQLiteQuery (a prepared statement stepped row by row, columns read by name),
// handing on to Microsoft.Data.Sqlite. The statement is compiled at construction and runs on the first Step.
using Microsoft.Data.Sqlite;

public class SQLiteQuery
{
	readonly SqliteCommand command;
	SqliteDataReader reader;

	public SQLiteQuery(SQLiteDB db, string sql)
	{
		command = db.Connection.CreateCommand();
		command.CommandText = sql;
		command.Prepare();
	}

	public bool Step()
	{
		if (reader == null)
			reader = command.ExecuteReader();
		return reader.Read();
	}

	public void Reset()
	{
		reader?.Dispose();
		reader = null;
	}

	public void Release()
	{
		Reset();
		command.Dispose();
	}

	public int GetInteger(string column) => reader.GetInt32(reader.GetOrdinal(column));
	public string GetString(string column) => reader.GetString(reader.GetOrdinal(column));
	public double GetDouble(string column) => reader.GetDouble(reader.GetOrdinal(column));
	public byte[] GetBlob(string column) => reader.GetFieldValue<byte[]>(reader.GetOrdinal(column));
}
