/*
 * Wraps SQLite access. Open returns an opened connection the caller must close. MakeCommand,
 * behind Query, Execute and Scalar, binds its values in order as @p0, @p1 and so on. The safeRec
 * readers turn a missing column or NULL into 0 or an empty string.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace EPControl
{
	/// <summary>
	/// Opens SQLite files and reads and writes them with parameters (@p0, @p1, ...).
	/// </summary>
	public static class clsADODB
	{
		public static SqliteConnection Open(string file)
		{
			SqliteConnection cn = new SqliteConnection("Data Source=" + file + ";Version=3;");
			cn.Open();
			return cn;
		}
		public static IDbCommand MakeCommand(IDbConnection cn, string sql, params object[] values)
		{
			IDbCommand cmd = cn.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; i < values.Length; i++)
			{
				IDbDataParameter p = cmd.CreateParameter();
				p.ParameterName = "@p" + i.ToString();
				// A null value is bound as DBNull, so it is stored as SQL NULL.
				p.Value = values[i] == null ? DBNull.Value : values[i];
				cmd.Parameters.Add(p);
			}
			return cmd;
		}
		public static clsRec Query(IDbConnection cn, string sql, params object[] values)
		{
			return new clsRec(MakeCommand(cn, sql, values));
		}
		public static int Execute(IDbConnection cn, string sql, params object[] values)
		{
			using (IDbCommand cmd = MakeCommand(cn, sql, values))
				return cmd.ExecuteNonQuery();
		}
		/// <summary>
		/// The first column of the first row, or null.
		/// </summary>
		public static object Scalar(IDbConnection cn, string sql, params object[] values)
		{
			using (IDbCommand cmd = MakeCommand(cn, sql, values))
			{
				object v = cmd.ExecuteScalar();
				// ExecuteScalar gives null for no row and DBNull for a NULL value; both come back
				// as null.
				return v == DBNull.Value ? null : v;
			}
		}
		public static int safeRecInt32(IDataReader dr, int column)
		{
			if (column >= dr.FieldCount || dr.IsDBNull(column))
				return 0;
			// Other values go through Convert, which throws for text that is not a number.
			return Convert.ToInt32(dr.GetValue(column));
		}
		public static string safeRecString(IDataReader dr, int column)
		{
			if (column >= dr.FieldCount || dr.IsDBNull(column))
				return "";
			return Convert.ToString(dr.GetValue(column));
		}
		public static byte safeRecByte(IDataReader dr, int column)
		{
			if (column >= dr.FieldCount || dr.IsDBNull(column))
				return 0;
			// A value above 255 throws OverflowException.
			return Convert.ToByte(dr.GetValue(column));
		}
	}
}
