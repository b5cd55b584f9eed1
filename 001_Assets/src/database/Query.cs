/*
 * Runs one SQL statement against an SQLiteDB while holding a Monitor lock on the db object. The
 * lock is taken in the constructor and released only in Dispose, so every Query must be disposed,
 * typically with using. Enumeration steps the query and yields the same DataRow each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class Query : IEnumerable<DataRow>, IDisposable {
    private readonly SQLiteDB db;
    private readonly SQLiteQuery query;
    private readonly DataRow row;

    public Query(SQLiteDB db, string sql) {
        this.db = db;
        Monitor.Enter(db);
        try {
            query = new SQLiteQuery(db, sql);
        }
        catch (Exception e) {
            // The lock is released here because a constructor failure means Dispose will never
            // run. The error is rethrown with the SQL text as its message.
            Monitor.Exit(db);
            throw new FailureQueryException(sql, e);
        }

        row = new DataRow(query);
    }

    public IEnumerator<DataRow> GetEnumerator() {
        // The query is reset before stepping, so the results can be enumerated more than once.
        query.Reset();
        while (query.Step()) {
            // The same row object is yielded on each step, so values must be read before the next
            // step overwrites them.
            yield return row;
        }

        yield break;
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    public void Dispose() {
        try {
            query.Release();
        }
        finally {
            // The lock is released even if Release throws, so other threads are not left blocked
            // on db.
            Monitor.Exit(db);
        }
    }
}

public class FailureQueryException : Exception {
    public FailureQueryException(string msg, Exception innerException) : base(msg, innerException) {
    }
}
