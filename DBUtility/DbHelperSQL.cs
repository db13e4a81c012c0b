/*
 * Static helpers that send one SQL Server command per call, each opening its own connection and
 * disposing it before returning. Every public method builds its command through CreateCommand, so
 * text statements and stored procedures get the same parameter handling. Methods returning a
 * DataSet go through Fill, which leaves opening and closing the connection to SqlDataAdapter. The
 * public static connectionString is read on every call, so assigning it redirects all later calls;
 * the tests do this before their first query.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
namespace DBUtility
{
    /// <summary>
    /// 数据访问基础类(SQL Server),每次调用打开一个连接
    /// </summary>
    public abstract class DbHelperSQL
    {
        /// <summary>
        /// 数据库连接字符串,取自配置文件 appSettings 的 ConnectionString,调用方也可另设
        /// </summary>
        public static string connectionString = ConfigurationManager.AppSettings["ConnectionString"];
        #region  执行SQL语句
        /// <summary>
        /// 执行带参数的SQL语句,返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = CreateCommand(connection, SQLString, CommandType.Text, cmdParms))
            {
                connection.Open();
                // Returns the number of rows affected; for statements that report none, such as
                // DDL, ExecuteNonQuery gives -1.
                return cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// 执行查询语句,返回第一行第一列(无记录或为DBNull时返回null)
        /// </summary>
        public static object GetSingle(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = CreateCommand(connection, SQLString, CommandType.Text, null))
            {
                connection.Open();
                object obj = cmd.ExecuteScalar();
                // ExecuteScalar gives null when no row comes back and DBNull.Value when the first
                // cell is NULL; both become null here, so callers need to test only for null.
                return Object.Equals(obj, System.DBNull.Value) ? null : obj;
            }
        }
        /// <summary>
        /// 执行查询语句,返回DataSet
        /// </summary>
        public static DataSet Query(string SQLString)
        {
            // The result table is named "ds", but callers that read Tables[0] get it either way.
            return Fill(SQLString, CommandType.Text, null, "ds");
        }
        #endregion
        #region  存储过程操作
        /// <summary>
        /// 执行存储过程,结果放入DataSet中名为tableName的表
        /// </summary>
        public static DataSet RunProcedure(string storedProcName, SqlParameter[] parameters, string tableName)
        {
            // Unlike Query, the result table takes the caller's tableName.
            return Fill(storedProcName, CommandType.StoredProcedure, parameters, tableName);
        }
        /// <summary>
        /// 执行存储过程,rowsAffected为影响的记录数
        /// </summary>
        public static void RunProcedure(string storedProcName, SqlParameter[] parameters, out int rowsAffected)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = CreateCommand(connection, storedProcName, CommandType.StoredProcedure, parameters))
            {
                connection.Open();
                // If the procedure suppresses row counts, ExecuteNonQuery reports -1 here rather
                // than 0.
                rowsAffected = cmd.ExecuteNonQuery();
            }
        }
        #endregion
        /// <summary>
        /// There is no explicit Open here: SqlDataAdapter.Fill opens a closed connection and closes
        /// it again after filling. The using block still disposes the connection if Fill throws.
        /// </summary>
        private static DataSet Fill(string commandText, CommandType commandType, SqlParameter[] parameters, string tableName)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(CreateCommand(connection, commandText, commandType, parameters)))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds, tableName);
                return ds;
            }
        }
        private static SqlCommand CreateCommand(SqlConnection connection, string commandText, CommandType commandType, SqlParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(commandText, connection);
            cmd.CommandType = commandType;
            // A null array means no parameters, which is what GetSingle and Query pass. Otherwise
            // the caller's own SqlParameter objects are attached to this command.
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            return cmd;
        }
    }
}
