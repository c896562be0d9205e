/*
 * Runs SQL text or stored procedures against the database named by the shared ConnStr. Each call
 * opens its own connection and closes it before returning, except the reader methods, whose
 * connection stays open until the returned reader is closed. Every operation has a plain form and
 * a form that attaches a caller-supplied SqlParameter array, which is cleared from the command
 * afterwards so the same parameter objects can be passed again. Every method rethrows a
 * SqlException as a plain Exception carrying only the message; the transaction rolls back and
 * rethrows.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DAL
{
    public static class SQL
    {
        /// <summary>
        /// Every method reads this at call time, so assigning it before a call redirects all later
        /// calls.
        /// </summary>
        public static string ConnStr = @"Data Source=.;Initial Catalog=PatientDB;User ID=sa;Password=YOUR_PASSWORD";

        #region 增删改 
        /// <summary>
        /// Returns the affected-row count reported by the server, which is -1 for statements other
        /// than INSERT, UPDATE or DELETE. A SqlException is rethrown as Exception with its message.
        /// </summary>
        public static int ExecuteNonQuery(string SQLString, bool isProc = false)
        {
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                using (SqlCommand cmd = new SqlCommand(SQLString, connection))
                {
                    try
                    {
                        if (isProc) cmd.CommandType = CommandType.StoredProcedure;
                        if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                        return cmd.ExecuteNonQuery();
                    }
                    catch (SqlException e)
                    {
                        throw new Exception(e.Message);
                    }
                    finally
                    {
                        cmd.Dispose();
                        connection.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Works like the plain overload, but a null prams throws NullReferenceException, and each
        /// parameter must not already belong to another command.
        /// </summary>
        public static int ExecuteNonQuery(string SQLString,bool isProc,SqlParameter[] prams)
        {
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                using (SqlCommand cmd = new SqlCommand(SQLString, connection))
                {
                    try
                    {
                        if (isProc) cmd.CommandType = CommandType.StoredProcedure;
                        foreach (SqlParameter pram in prams)
                            cmd.Parameters.Add(pram);
                        if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                        return cmd.ExecuteNonQuery();
                    }
                    catch (SqlException e)
                    {
                        throw new Exception(e.Message);
                    }
                    finally
                    {
                        // Detaching the parameters lets the caller reuse the same SqlParameter
                        // objects, since a parameter can belong to only one command's collection
                        // at a time.
                        cmd.Parameters.Clear();
                        cmd.Dispose();
                        connection.Close();
                    }
                }
            }
        }
        #endregion

        #region 查询返回SqlDataReader
        /// <summary>
        /// The caller owns the returned reader and must close it. CommandBehavior.CloseConnection
        /// makes that close also close the connection, so the connection is not wrapped in a using
        /// block.
        /// </summary>
        public static SqlDataReader ExecuteReader(string SQLString,bool isProc = false)
        {
            SqlConnection connection = new SqlConnection(ConnStr);
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                try
                {
                    if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                    if (isProc) cmd.CommandType = CommandType.StoredProcedure;
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                catch (SqlException e)
                {
                    // On failure no reader exists to close the connection, so it is closed here.
                    // The rethrown Exception keeps only the message and loses the SqlException
                    // number and stack.
                    connection.Close();
                    connection.Dispose();
                    throw new Exception(e.Message);
                }
                finally
                {
                    // Disposing the command does not close the connection the reader still depends
                    // on.
                    cmd.Dispose();
                }
            }
        }

        public static SqlDataReader ExecuteReader(string SQLString,bool isProc, SqlParameter[] prams)
        {
            SqlConnection connection = new SqlConnection(ConnStr);
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                try
                {
                    if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                    if (isProc) cmd.CommandType = CommandType.StoredProcedure;
                    foreach (SqlParameter pram in prams)
                        cmd.Parameters.Add(pram);
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                catch (SqlException e)
                {
                    connection.Close();
                    connection.Dispose();
                    throw new Exception(e.Message);
                }
                finally
                {
                    // Clearing happens in finally after the reader is created, which frees the
                    // parameter objects for reuse.
                    cmd.Parameters.Clear();
                    cmd.Dispose();
                }
            }
        }
        #endregion

        #region 查询
        /// <summary>
        /// Returns the first column of the first row. The result is null when there are no rows
        /// and DBNull.Value when that cell is NULL; a SqlException is rethrown as Exception.
        /// </summary>
        public static object ExecuteScalar(string SQLString,bool isProc = false)
        {
            SqlConnection connection = new SqlConnection(ConnStr);
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                try
                {
                    if (connection.State.Equals(ConnectionState.Closed)) connection.Open();                    
                    if (isProc) cmd.CommandType = CommandType.StoredProcedure;
                    return cmd.ExecuteScalar();
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);
                }
                finally
                {
                    cmd.Dispose();
                    connection.Close();
                    // The connection is closed and disposed here because it was not created in a
                    // using block.
                    connection.Dispose();
                }
            }
        }
        /// <summary>
        /// A SqlException is rethrown as Exception, and a null prams throws, as in the other
        /// overloads.
        /// </summary>
        public static object ExecuteScalar(string SQLString, bool isProc, SqlParameter[] prams)
        {
            SqlConnection connection = new SqlConnection(ConnStr);
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                try
                {
                    if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                    if (isProc) cmd.CommandType = CommandType.StoredProcedure;                    
                    foreach (SqlParameter pram in prams)
                        cmd.Parameters.Add(pram);
                    return cmd.ExecuteScalar();
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);
                }
                finally
                {
                    cmd.Parameters.Clear();
                    cmd.Dispose();
                    connection.Close();
                    connection.Dispose();
                }
            }
        }
        #endregion

        #region 查询DataTable
        /// <summary>
        /// The open happens outside the try, so a connection failure throws SqlException directly
        /// rather than the wrapped Exception raised when Fill fails.
        /// </summary>
        public static DataTable GetDataTable(string SQLString,bool isProc)
        {
            DataTable dt = new DataTable();
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                SqlDataAdapter da = null;
                try
                {
                    da = new SqlDataAdapter(SQLString, connection);
                    if (isProc) da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    // Fill loads only the first result set into dt; with several SELECTs the later
                    // ones are ignored.
                    da.Fill(dt);                    
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);                    
                }
                finally
                {
                    da.Dispose();
                    connection.Close();
                }
            }
            return dt;
        }

        public static DataTable GetDataTable(string SQLString, bool isProc, SqlParameter[] prams)
        {
            DataTable dt = new DataTable();
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                SqlDataAdapter da = null;
                try
                {
                    da = new SqlDataAdapter(SQLString, connection);
                    if (isProc) da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    foreach (SqlParameter pram in prams)
                        da.SelectCommand.Parameters.Add(pram);
                    da.Fill(dt);
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);
                }
                finally
                {
                    da.SelectCommand.Parameters.Clear();
                    da.Dispose();
                    connection.Close();
                }
            }
            return dt;
        }
        #endregion

        #region 查询DataSet
        /// <summary>
        /// Fill names the first result table after table and numbers the later ones, so two SELECTs
        /// under the default give tables "DATA" and "DATA1". Any SqlException, including a failed
        /// open, is rethrown as Exception with its message.
        /// </summary>
        public static DataSet GetDataSet(string SQLString,bool isProc = false,string table = "DATA")
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {                
                SqlDataAdapter da = null;
                try
                {
                    if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                    da = new SqlDataAdapter(SQLString, connection);
                    if (isProc) da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    da.Fill(ds, table);
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);
                }
                finally
                {
                    if (da != null) da.Dispose();
                    connection.Close();
                }
            }
            return ds;
        }
        public static DataSet GetDataSet(string SQLString, bool isProc,SqlParameter[] prams,string table = "DATA")
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                SqlDataAdapter da = null;
                try
                {
                    if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                    da = new SqlDataAdapter(SQLString, connection);
                    if (isProc) da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    foreach (SqlParameter pram in prams)
                        da.SelectCommand.Parameters.Add(pram);
                    da.Fill(ds, table);
                }
                catch (SqlException e)
                {
                    throw new Exception(e.Message);
                }
                finally
                {
                    // The null check covers a failed open, which happens before the adapter
                    // exists.
                    if (da != null)
                    {
                        da.SelectCommand.Parameters.Clear();
                        da.Dispose();
                    }
                    connection.Close();
                }
            }
            return ds;
        }
        #endregion

        #region 执行事务
        /// <summary>
        /// Runs every statement in SQLStringList on one connection and transaction, committing only
        /// after all succeed; on any failure it rolls back and rethrows. The same prams are attached
        /// to each statement, so every statement must accept that parameter set.
        /// </summary>
        public static void ExecuteSqlTran(string[] SQLStringList,bool isProc,SqlParameter[] prams)
        {
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                if (connection.State.Equals(ConnectionState.Closed)) connection.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                // The command must carry the transaction, because SqlClient refuses to execute a
                // command on a connection with a pending local transaction unless the command is
                // enlisted in it.
                SqlTransaction tx = connection.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                    // An empty list commits an empty transaction and changes nothing.
                    for (int n = 0; n < SQLStringList.Length; n++)
                    {
                        cmd.CommandText = SQLStringList[n];
                        if (isProc) cmd.CommandType = CommandType.StoredProcedure;
                        foreach (SqlParameter pram in prams)
                            cmd.Parameters.Add(pram);
                        cmd.ExecuteNonQuery();
                        // Clearing after each statement lets the same parameter objects be added
                        // again for the next one; without it they would be added twice and the
                        // second statement would fail.
                        cmd.Parameters.Clear();
                    }
                    tx.Commit();
                }
                catch
                {
                    // Any exception, SQL or otherwise, rolls back every statement already run and
                    // is rethrown, so the caller knows the batch was not committed.
                    tx.Rollback();
                    throw;
                }
                finally
                {
                    cmd.Parameters.Clear();
                    cmd.Dispose();
                    connection.Close();
                }
            }
        }
        #endregion
    }
}
