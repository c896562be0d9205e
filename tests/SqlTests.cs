/*
 * Runs the DAL.SQL helpers against a server process launched for the test class and checks each
 * access form: non-query, scalar, reader, data table and data set. The fixture picks a port,
 * starts the server with a fresh database file, waits for its first output line and then sets the
 * static connection string that every helper call reads. The tests share that one database, so
 * each test creates its own differently named tables.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DAL;
using Xunit;

namespace Tests
{
    /// <summary>Starts the SQL Server stand-in on a free loopback port and points DAL.SQL at it.</summary>
    public sealed class SqlServerFixture : IDisposable
    {
        readonly Process server;

        public SqlServerFixture()
        {
            // Binding to port 0 makes the OS pick a free port; the listener is stopped again so
            // the server process can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Process.Start(new ProcessStartInfo("mono", "SqlServer.exe " + port + " " + Path.Combine(FormHost.NewDir(), "test.db"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = FormHost.StartupPath
            });
            // Blocks until the server writes its first line, so no test connects before the server
            // is listening.
            server.StandardOutput.ReadLine();
            SQL.ConnStr = "Data Source=127.0.0.1," + port + ";Initial Catalog=Test;User ID=sa;Password=x";
        }

        public void Dispose()
        {
            // Pooled connections are cleared before the process is killed.
            SqlConnection.ClearAllPools();
            server.Kill();
        }
    }

    /// <summary>
    /// One fixture, and so one server and database, serves every test in this class.
    /// </summary>
    public class SqlTests : IClassFixture<SqlServerFixture>
    {
        static SqlParameter[] P(params object[] nameValues)
        {
            return Enumerable.Range(0, nameValues.Length / 2).Select(i => new SqlParameter((string)nameValues[2 * i], nameValues[2 * i + 1])).ToArray();
        }

        [Fact]
        public void NonQueryWritesAndEveryReadFormReadsBack()
        {
            // The test expects -1 as the affected-row count for a CREATE TABLE statement.
            Assert.Equal(-1, SQL.ExecuteNonQuery("CREATE TABLE items (id INT, name TEXT)"));
            // The false flag runs the text as a plain statement; the procedure test passes true
            // with a procedure name.
            Assert.Equal(1, SQL.ExecuteNonQuery("INSERT INTO items (id, name) VALUES (@id, @name)", false, P("@id", 1, "@name", "one")));
            Assert.Equal(1, SQL.ExecuteNonQuery("INSERT INTO items (id, name) VALUES (@id, @name)", false, P("@id", 2, "@name", "two")));
            Assert.Equal(2, SQL.ExecuteNonQuery("UPDATE items SET name = upper(name)"));

            Assert.Equal(2, SQL.ExecuteScalar("SELECT count(*) FROM items"));
            Assert.Equal("TWO", SQL.ExecuteScalar("SELECT name FROM items WHERE id = @id", false, P("@id", 2)));
            using (SqlDataReader reader = SQL.ExecuteReader("SELECT id, name FROM items ORDER BY id"))
            {
                Assert.True(reader.Read());
                Assert.Equal(1, reader.GetInt32(0));
                Assert.Equal("ONE", reader.GetString(1));
            }
            using (SqlDataReader reader = SQL.ExecuteReader("SELECT name FROM items WHERE id > @id", false, P("@id", 1)))
            {
                Assert.True(reader.Read());
                Assert.Equal("TWO", reader.GetString(0));
                Assert.False(reader.Read());
            }
            Assert.Equal(2, SQL.GetDataTable("SELECT * FROM items", false).Rows.Count);
            Assert.Equal("ONE", SQL.GetDataTable("SELECT name FROM items WHERE id = @id", false, P("@id", 1)).Rows[0][0]);

            // Two result sets from one batch arrive as tables named DATA and DATA1 when no table
            // name is given.
            DataSet plain = SQL.GetDataSet("SELECT * FROM items; SELECT name FROM items WHERE id = 2");
            Assert.Equal(new[] { "DATA", "DATA1" }, plain.Tables.Cast<DataTable>().Select(t => t.TableName));
            Assert.Equal("TWO", plain.Tables["DATA1"].Rows[0]["name"]);
            // The last argument, "T", names the table that the result set is loaded into.
            DataSet named = SQL.GetDataSet("SELECT id FROM items WHERE name = @name", false, P("@name", "ONE"), "T");
            Assert.Equal(1, named.Tables["T"].Rows[0]["id"]);
        }

        [Fact]
        public void StoredProcedureRunsWithItsParameter()
        {
            SQL.ExecuteNonQuery("CREATE TABLE people (id INT, name TEXT, born DATETIME, score FLOAT, active BIT)");
            SQL.ExecuteNonQuery("INSERT INTO people VALUES (@id, @name, @born, @score, @active)", false,
                P("@id", 7L, "@name", "Ann", "@born", new DateTime(1990, 5, 6, 7, 8, 9), "@score", 2.5, "@active", true));
            SQL.ExecuteNonQuery("CREATE PROCEDURE person @id int AS SELECT name, born, score, active FROM people WHERE id = @id");
            DataRow row = SQL.GetDataTable("person", true, P("@id", 7)).Rows[0];
            Assert.Equal(new object[] { "Ann", new DateTime(1990, 5, 6, 7, 8, 9), 2.5, true }, row.ItemArray);
            Assert.Equal("Ann", SQL.ExecuteScalar("person", true, P("@id", 7)));
            // A DBNull id matches no row, so the scalar comes back null.
            Assert.Null(SQL.ExecuteScalar("person", true, P("@id", DBNull.Value)));
        }

        [Fact]
        public void TransactionCommitsAllOrRollsBackAll()
        {
            SQL.ExecuteNonQuery("CREATE TABLE moves (n INT)");
            // Both statements share one parameter array, so they insert 1 and 2.
            SQL.ExecuteSqlTran(new[] { "INSERT INTO moves VALUES (@n)", "INSERT INTO moves VALUES (@n + 1)" }, false, P("@n", 1));
            Assert.Equal(2, SQL.ExecuteScalar("SELECT count(*) FROM moves"));
            // The second statement hits a missing table; the count still being 2 afterwards shows
            // that the first insert was rolled back.
            Assert.Throws<SqlException>(() => SQL.ExecuteSqlTran(new[] { "INSERT INTO moves VALUES (@n)", "INSERT INTO missing VALUES (@n)" }, false, P("@n", 5)));
            Assert.Equal(2, SQL.ExecuteScalar("SELECT count(*) FROM moves"));
        }

        [Fact]
        public void EveryFormReportsTheServersError()
        {
            foreach (Func<object> call in new Func<object>[]
            {
                () => SQL.ExecuteNonQuery("DELETE FROM missing"),
                () => SQL.ExecuteNonQuery("DELETE FROM missing WHERE id = @id", false, P("@id", 1)),
                () => SQL.ExecuteScalar("SELECT * FROM missing"),
                () => SQL.GetDataSet("SELECT * FROM missing"),
                () => SQL.GetDataTable("SELECT * FROM missing", false),
                () => SQL.GetDataSet("SELECT * FROM missing WHERE id = @id", false, P("@id", 1)),
                () => SQL.ExecuteReader("SELECT * FROM missing")
            })
                Assert.Contains("no such table: missing", Assert.Throws<Exception>(call).Message);
        }
    }
}
