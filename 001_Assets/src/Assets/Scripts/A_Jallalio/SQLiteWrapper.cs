/*
 * Wraps a SQLiteDB connection that is opened as soon as the wrapper is built and can optionally be
 * keyed. Query hands out Query objects bound to that connection. QueryWithoutResult runs a
 * statement and throws its rows away. Dispose closes the connection once and clears it.
 */
using System.Data;

namespace Jallalio {

    public class SQLiteWrapper : System.IDisposable {

        protected string key;
        #region SQLite constant
        protected const int SQLITE_INTEGER = 1;
        protected const int SQLITE_DOUBLE = 2;
        protected const int SQLITE_TEXT = 3;
        protected const int SQLITE_BLOB = 4;
        protected const int SQLITE_NULL = 5;
        #endregion

        protected SQLiteDB db = null;

        /* コンストラクタ */
        public SQLiteWrapper(string dbPath) {
            this.db = new SQLiteDB();
            this.db.Open(dbPath);
        }
        public SQLiteWrapper(string dbPath, string key) : this(dbPath) {
            this.key = key;
            // The key is applied after this(dbPath) has already opened the database, because the
            // chained constructor runs first.
            this.db.Key(key);
        }


        public void Dispose() {
            if (this.db != null) {
                this.db.Close();
                // Clearing db makes a second Dispose call skip Close instead of closing the same
                // connection twice.
                this.db = null;
            }
        }

        /// <summary>
        /// SQLクエリを作成します
        /// </summary>
        /// <param name="sql">Sql.</param>
        public Query Query(string sql) {
            Query query = new Query(this.db, sql);
            return query;
        }

        /// <summary>
        /// SQL結果を返さない場合、このメソッドでクエリします
        /// </summary>
        /// <param name="sql">SQL.</param>
        public void QueryWithoutResult(string sql) {
            using (Query query = new Query(this.db, sql)) {
                // Steps through every row and discards it, so only the statement's effect remains;
                // the using block then disposes the query.
                foreach (DataRow row in query) { }
            }
        }
    }
}
