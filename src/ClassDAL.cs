/*
 * Runs stored procedures over one SqlConnection that stays open from first use until Dispose.
 * ExecSProcRets and GetDataSet both build their command through CreateCommand, which opens the
 * connection when needed. ExecSProcRets hands back the command's parameters so output values can
 * be read after the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace CariImport
{
    public class ClassDAL : IDisposable
    {
        private readonly SqlConnection _connection;

        public ClassDAL(string connectionString)
        {
            _connection = new SqlConnection(connectionString);
        }

        public SqlParameter SetParameter(string name, SqlDbType type, int size, ParameterDirection direction, object value)
        {
            // A null value becomes DBNull because SqlClient treats a null Value as a parameter
            // that was not supplied, not as SQL NULL.
            return new SqlParameter(name, type, size) { Direction = direction, Value = value ?? DBNull.Value };
        }

        public SqlParameterCollection ExecSProcRets(string procName, SqlParameter[] parameters)
        {
            var cmd = CreateCommand(procName, parameters);
            cmd.ExecuteNonQuery();
            return cmd.Parameters;
        }

        public DataSet GetDataSet(string procName, SqlParameter[] parameters)
        {
            var result = new DataSet();
            new SqlDataAdapter(CreateCommand(procName, parameters)).Fill(result);
            return result;
        }

        private SqlCommand CreateCommand(string procName, SqlParameter[] parameters)
        {
            var cmd = new SqlCommand(procName, _connection) { CommandType = CommandType.StoredProcedure };
            // A SqlParameter can belong to only one collection, so the same parameter objects
            // cannot be reused for another call.
            cmd.Parameters.AddRange(parameters);
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            return cmd;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
