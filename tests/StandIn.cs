/*
 * Runs one server process for the whole test class and removes it afterwards. The constructor
 * starts the built SqlServer.dll under dotnet with the port from the CARIHESAP connection string
 * and a new temp folder, then waits until that port accepts connections.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace CariImport.Tests
{
    // Starts the SQL Server stand-in from stubs/ on the port of the test connection strings, with a fresh data folder.
    public class StandIn : IDisposable
    {
        private readonly Process _process;
        private readonly string _data = Path.Combine(Path.GetTempPath(), "cariimport-tests-" + Guid.NewGuid().ToString("N"));

        public StandIn()
        {
            // The Data Source must be written as host,port: index 0 is the host to poll and index
            // 1 the port handed to the server, and without a comma index 1 throws.
            var server = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["CARIHESAP"].ConnectionString).DataSource.Split(',');
            var program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "SqlServer", "bin", "SqlServer.dll");
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{program}\" {server[1]} \"{_data}\"") { UseShellExecute = false });
            // Up to 200 connection attempts 100 ms apart, about 20 seconds, before giving up.
            for (int i = 0; i < 200; i++)
            {
                try
                {
                    using (new TcpClient(server[0], int.Parse(server[1]))) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("the SQL Server stand-in did not start");
        }

        // Puts in rows that the systems owning the databases would write.
        public static void Insert(string database, string sql, params object[] values)
        {
            // Each call opens its own connection to the database named by the key, binding the
            // values in order as @p0, @p1 and so on.
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings[database].ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _process.Kill();
            // Waiting for exit first means the killed server no longer holds its database files
            // when the folder is deleted.
            _process.WaitForExit();
            Directory.Delete(_data, true);
        }
    }
}
