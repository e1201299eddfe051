/*
 * Reads one named column of the reader's current row. SQL NULL gives 0, null or DateTime.MinValue,
 * and any other value goes through Convert; for example, a decimal 12.5 read by ToInt gives 12,
 * because Convert rounds halves to even.
 */
using System;
using System.Data.SqlClient;

namespace CariImport
{
    public static class SqlUtils
    {
        public static int ToInt(SqlDataReader reader, string column)
        {
            return reader[column] == DBNull.Value ? 0 : Convert.ToInt32(reader[column]);
        }

        public static string ToString(SqlDataReader reader, string column)
        {
            return reader[column] == DBNull.Value ? null : Convert.ToString(reader[column]);
        }

        public static DateTime ToDateTime(SqlDataReader reader, string column)
        {
            return reader[column] == DBNull.Value ? default(DateTime) : Convert.ToDateTime(reader[column]);
        }

        public static double ToDouble(SqlDataReader reader, string column)
        {
            return reader[column] == DBNull.Value ? 0 : Convert.ToDouble(reader[column]);
        }
    }
}
