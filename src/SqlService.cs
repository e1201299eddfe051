/*
 * Runs raw SQL text over one SqlConnection, which it opens on demand for each reader and closes
 * only in Disconnect; Reset sets ConvertEmptyValuesToDbNull back to true.
 */
using System.Data;
using System.Data.SqlClient;

namespace CariImport
{
    public class SqlService
    {
        private readonly SqlConnection _connection;

        public SqlService(string connectionString)
        {
            _connection = new SqlConnection(connectionString);
        }

        public bool ConvertEmptyValuesToDbNull { get; set; } = true;

        public void Reset()
        {
            ConvertEmptyValuesToDbNull = true;
        }

        public SqlDataReader ExecuteSqlReader(string sql)
        {
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            // The open reader keeps the connection busy, so close it before the next call unless
            // the connection string enables MARS.
            return new SqlCommand(sql, _connection).ExecuteReader();
        }

        public void Disconnect()
        {
            _connection.Close();
        }
    }
}
