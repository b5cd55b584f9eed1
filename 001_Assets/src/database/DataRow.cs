/// <summary>
/// Reads typed column values by name from the current row of a wrapped SQLiteQuery. It stores no
/// data itself, so the values it returns change as the query steps.
/// </summary>
public class DataRow {
    private readonly SQLiteQuery query;

    public DataRow(SQLiteQuery query) {
        this.query = query;
    }

    public int Int(string column) {
        return query.GetInteger(column);
    }

    public string String(string column) {
        return query.GetString(column);
    }

    public double Double(string column) {
        return query.GetDouble(column);
    }

    public byte[] Blob(string column) {
        return query.GetBlob(column);
    }
}
