// Stand-in for the application platform (Welririx.Core.Data), which is not to be had: search
// operatives and the SQLite access that the Billing components and the search share.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data {

	public enum ComparisonOperator { GreaterThan, Greater, Like }

	public enum OrderByDirection { Ascending, Descending }

	/// <summary>One search condition on "Table.Column".</summary>
	public class IDOperativeByCommonID {
		public string CommonID { get; private set; }
		public ComparisonOperator Operator { get; private set; }
		public object Value { get; private set; }

		public IDOperativeByCommonID(string family, string commonID, ComparisonOperator op, object value) {
			CommonID = commonID;
			Operator = op;
			Value = value;
		}
	}

	public class DBOperativeCollection : List<IDOperativeByCommonID> { }

	/// <summary>The database named by appSettings "Database" (relative to the site's folder); values go in as @p0, @p1, ...</summary>
	public static class Database {
		public static string FilePath {
			get {
				string path = ConfigurationManager.AppSettings["Database"] ?? "App_Data/billing.db";
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
			}
		}

		private static SqliteCommand Command(SqliteConnection connection, string sql, object[] values) {
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			for(int i = 0; i < values.Length; i++) {
				object value = values[i];
				if(value != null && value.GetType().IsEnum) value = value.ToString();
				command.Parameters.AddWithValue("@p" + i, value ?? DBNull.Value);
			}
			return command;
		}

		private static SqliteConnection Open() {
			SqliteConnection connection = new SqliteConnection("Data Source=" + FilePath);
			connection.Open();
			return connection;
		}

		/// <summary>Rows as dictionaries keyed by column name, ignoring case; NULL becomes null.</summary>
		public static List<Dictionary<string, object>> Query(string sql, params object[] values) {
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			using(SqliteConnection connection = Open())
			using(SqliteCommand command = Command(connection, sql, values))
			using(SqliteDataReader reader = command.ExecuteReader()) {
				while(reader.Read()) {
					Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
					for(int i = 0; i < reader.FieldCount; i++) {
						row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
					}
					rows.Add(row);
				}
			}
			return rows;
		}

		/// <summary>Runs a statement; returns the rows changed.</summary>
		public static int Execute(string sql, params object[] values) {
			using(SqliteConnection connection = Open())
			using(SqliteCommand command = Command(connection, sql, values)) {
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>Runs an INSERT; returns the new row's key.</summary>
		public static int Insert(string sql, params object[] values) {
			using(SqliteConnection connection = Open())
			using(SqliteCommand command = Command(connection, sql + "; SELECT last_insert_rowid();", values)) {
				return Convert.ToInt32(command.ExecuteScalar());
			}
		}
	}
}
