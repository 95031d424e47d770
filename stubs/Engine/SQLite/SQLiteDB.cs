// Stand-in for the SQLite plug-in the catalogue uses (SQLiteDB, SQLiteQuery), over Microsoft.Data.Sqlite.
using System;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
    internal SqliteConnection connection;

    public void Open(string filename)
    {
        connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = filename, Pooling = false }.ToString());
        connection.Open();
    }

    public void Close()
    {
        if (connection == null) return;
        connection.Dispose();
        connection = null;
    }
}

public class SQLiteQuery
{
    readonly SqliteCommand _command;
    SqliteDataReader _reader;

    public SQLiteQuery(SQLiteDB db, string query)
    {
        if (db == null || db.connection == null) throw new InvalidOperationException("The database is not open.");
        _command = db.connection.CreateCommand();
        _command.CommandText = query;
    }

    /// <summary>Moves to the next row; a statement that returns no rows runs and answers false.</summary>
    public bool Step()
    {
        if (_reader == null) _reader = _command.ExecuteReader();
        return _reader.Read();
    }

    public void Release()
    {
        _reader?.Dispose();
        _command.Dispose();
    }

    int Ordinal(string field) { return _reader.GetOrdinal(field); }

    public bool IsNULL(string field) { return _reader.IsDBNull(Ordinal(field)); }
    public string GetString(string field) { return IsNULL(field) ? null : Convert.ToString(_reader.GetValue(Ordinal(field)), System.Globalization.CultureInfo.InvariantCulture); }
    public int GetInteger(string field) { return IsNULL(field) ? 0 : Convert.ToInt32(_reader.GetValue(Ordinal(field))); }
    public long GetLong(string field) { return IsNULL(field) ? 0 : Convert.ToInt64(_reader.GetValue(Ordinal(field))); }
    public float GetFloat(string field) { return IsNULL(field) ? 0f : Convert.ToSingle(_reader.GetValue(Ordinal(field))); }
}
