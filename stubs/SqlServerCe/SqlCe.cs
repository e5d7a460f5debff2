// Stand-in for SQL Server Compact (System.Data.SqlServerCe), whose engine is native Windows
// code. It holds only the members that HSKCards calls and hands the work to SQLite through
// Mono.Data.Sqlite, doing on the way what SQL CE does and SQLite doesn't: TOP (n) and NEWID(),
// dates written as strings in the current culture and kept as datetime values, and readers
// that stay readable after their command is disposed or other commands run.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeConnection
	{
		internal SqliteConnection connection;

		public SqlCeConnection(string connectionString)
		{
			// For example, Data Source='file:/dir/bin\HSK.sdf', as Mono gives the program folder.
			string source = Regex.Match(connectionString, "Data Source='([^']*)'").Groups[1].Value.Replace('\\', '/');
			if (source.StartsWith("file:"))
				source = source.Substring(5);
			connection = new SqliteConnection("Data Source=" + source + ";FailIfMissing=True");
		}

		public void Open()
		{
			connection.Open();
		}

		public void Close()
		{
			connection.Close();
		}
	}

	public class SqlCeCommand : IDisposable
	{
		private SqliteCommand command = new SqliteCommand();
		public SqlCeConnection Connection { get; set; }
		public string CommandText { get; set; }
		public SqlCeParameterCollection Parameters { get; private set; }

		public SqlCeCommand()
		{
			Parameters = new SqlCeParameterCollection(command.Parameters);
		}

		public int ExecuteNonQuery()
		{
			return Prepare().ExecuteNonQuery();
		}

		public SqlCeDataReader ExecuteReader()
		{
			using (SqliteDataReader reader = Prepare().ExecuteReader())
				return new SqlCeDataReader(reader);
		}

		public void Dispose()
		{
			command.Dispose();
		}

		private SqliteCommand Prepare()
		{
			command.Connection = Connection.connection;
			// A quoted date in the current culture, such as '12/14/2026 00:09', is stored as
			// '2026-12-14 00:09:00', so that it sorts in time order and reads back as a date.
			DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
			string[] patterns = { format.ShortDatePattern + " " + format.ShortTimePattern, format.ShortDatePattern };
			string sql = Regex.Replace(CommandText, "'([^']*)'", delegate(Match m)
			{
				DateTime date;
				if (DateTime.TryParseExact(m.Groups[1].Value, patterns, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
					return "'" + date.ToString("yyyy-MM-dd HH:mm:ss") + "'";
				return m.Value;
			});
			sql = Regex.Replace(sql, @"NEWID\(\)", "RANDOM()", RegexOptions.IgnoreCase);
			Match top = Regex.Match(sql, @"TOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
			if (top.Success)
				sql = sql.Remove(top.Index, top.Length) + " LIMIT " + top.Groups[1].Value;
			command.CommandText = sql;
			return command;
		}
	}

	public class SqlCeParameterCollection
	{
		private SqliteParameterCollection parameters;

		internal SqlCeParameterCollection(SqliteParameterCollection parameters)
		{
			this.parameters = parameters;
		}

		public void AddWithValue(string parameterName, object value)
		{
			parameters.AddWithValue(parameterName, value);
		}
	}

	/// <summary>
	/// The rows are read at once, so the reader does not hold the connection.
	/// </summary>
	public class SqlCeDataReader
	{
		private List<object[]> rows = new List<object[]>();
		private int row = -1;

		internal SqlCeDataReader(SqliteDataReader reader)
		{
			while (reader.Read())
			{
				object[] values = new object[reader.FieldCount];
				reader.GetValues(values);
				rows.Add(values);
			}
		}

		public bool Read()
		{
			return ++row < rows.Count;
		}

		private object Value(int ordinal)
		{
			if (row < 0 || row >= rows.Count)
				throw new InvalidOperationException("No data exists for the row/column.");
			return rows[row][ordinal];
		}

		public short GetInt16(int ordinal) { return Convert.ToInt16(Value(ordinal)); }
		public int GetInt32(int ordinal) { return Convert.ToInt32(Value(ordinal)); }
		public bool GetBoolean(int ordinal) { return Convert.ToBoolean(Value(ordinal)); }
		public string GetString(int ordinal) { return (string) Value(ordinal); }
		public DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(Value(ordinal), CultureInfo.InvariantCulture); }

		public void Close()
		{
		}
	}
}
