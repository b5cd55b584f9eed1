/*
 * Writes and reads a temporary database file through SQLiteWrapper. The tests check typed column
 * access by name after the file is closed and reopened, that a Query can be enumerated more than
 * once, and how a SQL error is reported. Dispose deletes the file after each test.
 */
using System;
using System.IO;
using System.Linq;
using Jallalio;
using Xunit;

namespace Tests.Outside
{
	// The game's SQLiteWrapper, Query and DataRow on a database file (through the SQLite plug-in's stand-in).
	public class SQLiteWrapperTests : IDisposable
	{
		/// <summary>
		/// Each test gets a fresh GUID-named file, since xUnit creates a new class instance for
		/// every test.
		/// </summary>
		readonly string path = Path.Combine(Path.GetTempPath(), "jallalio-" + Guid.NewGuid().ToString("N") + ".db");

		public void Dispose() => File.Delete(path);

		[Fact]
		public void RowsWrittenWithoutResultAreReadBackByColumnNameAfterReopening()
		{
			using (var db = new SQLiteWrapper(path))
			{
				db.QueryWithoutResult("CREATE TABLE unit (id INTEGER, name TEXT, rate REAL, icon BLOB)");
				db.QueryWithoutResult("INSERT INTO unit VALUES (1, 'ジャラリオ', 1.5, x'0102'), (2, 'Spy', 0.25, x'FF')");
			}

			using (var db = new SQLiteWrapper(path))
			using (var query = db.Query("SELECT * FROM unit ORDER BY id DESC"))
			{
				var rows = query.Select(row => (row.Int("id"), row.String("name"), row.Double("rate"), row.Blob("icon"))).ToList();
				Assert.Equal((2, "Spy", 0.25), (rows[0].Item1, rows[0].Item2, rows[0].Item3));
				Assert.Equal(new byte[] { 0xFF }, rows[0].Item4);
				Assert.Equal((1, "ジャラリオ", 1.5), (rows[1].Item1, rows[1].Item2, rows[1].Item3));
				Assert.Equal(new byte[] { 1, 2 }, rows[1].Item4);

				// Enumerating again runs the statement again from its first row.
				Assert.Equal(new[] { 2, 1 }, query.Select(row => row.Int("id")).ToArray());
			}
		}

		[Fact]
		public void ASqlErrorIsReportedWhenTheQueryIsMadeWithTheSqlAsItsMessage()
		{
			using (var db = new SQLiteWrapper(path, "key"))
			{
				// The exception comes from the Query call itself, not from enumerating its rows,
				// and its message is the failing SQL text.
				var e = Assert.Throws<FailureQueryException>(() => db.Query("SELECT * FROM missing_table"));
				Assert.Equal("SELECT * FROM missing_table", e.Message);
			}
		}
	}
}
