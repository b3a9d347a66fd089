/*
 * SQL Server query helpers bound to a connection string supplied at run time through DB_Set, which
 * must be called before any query. Each method creates its own SqlConnection from that string,
 * runs one statement and closes the connection, so calls share nothing but the string. The reader
 * methods instead leave the connection open until the caller closes the returned reader. The _CS
 * variants add SqlParameter values bound by name, and GetCommand_CS_Conn runs on a connection the
 * caller owns.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace CPaiMing {
    public class DB_Set_SQl {
        /// <summary>
        /// Connection string read by every method except GetCommand_CS_Conn; it stays empty until
        /// DB_Set is called, and opening a connection with it before then fails.
        /// </summary>
        private string conn = "";
        /// <summary>
        /// 设置数据库连接字符串
        /// </summary>
        /// <param name="conn_">连接字符</param>
        public void DB_Set(string conn_) {
            // Stored as given with no checks; a bad string only shows up when a method opens a
            // connection.
            conn = conn_;
        }
        //SQl
        /// <summary>
        /// 获取第一行第一行列查询返回int
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>返回查询数如果用范围查询，用if(object==null){return 0}</returns>
        public int GetOneInt(string safeSql) {
            // The local named conn hides the field, so the field is reached through this.conn.
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            int myreturn = 0;
            try {
                conn.Open();
                // No rows gives null and thus 0; a NULL cell gives DBNull, which throws
                // InvalidCastException.
                myreturn = Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public object GetOneObjct(string safeSql) {
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            object myreturn = null;
            try {
                conn.Open();
                // Raw first cell; null and DBNull.Value stay distinguishable for the caller.
                myreturn = cmd.ExecuteScalar();
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public int GetCommand(string safeSql) {
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            int myreturn = 0;
            try {
                conn.Open();
                // Affected row count for INSERT, UPDATE and DELETE.
                myreturn = cmd.ExecuteNonQuery();
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public DataTable GetDataSet(string safeSql) {
            SqlConnection conn = new SqlConnection(this.conn);
            DataSet ds = new DataSet();
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            SqlDataAdapter adp = new SqlDataAdapter(cmd);
            // SqlDataAdapter opens and closes the connection itself; only the first result set is
            // kept.
            adp.Fill(ds);
            return ds.Tables[0];
        }
        public SqlDataReader GetDR(string safeSql) {
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            SqlDataReader dr = null;
            try {
                conn.Open();
                // The caller must close the returned reader; closing it also closes the
                // connection.
                dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch {
                // Reached only when Open or ExecuteReader fails, so no reader exists that could
                // close the connection.
                conn.Close();
                throw;
            }
            return dr;
        }
        /// <summary>
        /// 获取第一行第一行列值,例GetOneInt_CS("select top 1 Counts from ggxx where uid=@0 and ty=@1",new SqlParameter("@0",uid),new SqlParameter("@1",1))
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="values">参数</param>
        /// <returns>第一行第一行列值转为Int</returns>
        public int GetOneInt_CS(string safeSql, params SqlParameter[] values) {
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            // SqlClient binds by name, so names such as @0 and @1 in the SQL must match the
            // parameter names; a parameter object already in another command's collection makes
            // AddRange throw.
            cmd.Parameters.AddRange(values);
            int myreturn = 0;
            try {
                conn.Open();
                myreturn = Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public object GetOneObjct_Cs(string safeSql, params SqlParameter[] values) {
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            // Bound by name as above; the first cell is returned without conversion.
            cmd.Parameters.AddRange(values);
            object myreturn = null;

            try {
                conn.Open();
                myreturn = cmd.ExecuteScalar();
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public DataTable GetDataSet_CS(string safeSql, params SqlParameter[] values) {
            SqlConnection conn = new SqlConnection(this.conn);
            DataSet ds = new DataSet();
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            // Bound by name; Fill opens and closes the connection.
            cmd.Parameters.AddRange(values);
            SqlDataAdapter adp = new SqlDataAdapter(cmd);
            adp.Fill(ds);
            return ds.Tables[0];
        }
        public int GetCommand_CS(string safeSql, params SqlParameter[] values) {
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            cmd.Parameters.AddRange(values);
            int myreturn = 0;

            try {
                conn.Open();
                myreturn = cmd.ExecuteNonQuery();
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        /// <summary>
        /// The caller's connection is opened, then closed again but not disposed, so it must be
        /// closed on entry, since Open on an open connection throws InvalidOperationException, and
        /// it can be reused afterwards.
        /// </summary>
        public int GetCommand_CS_Conn(string safeSql, System.Data.SqlClient.SqlConnection Conn, params SqlParameter[] values) {
            // The stored connection string is not used; the SQL runs wherever Conn points.
            SqlCommand cmd = new SqlCommand(safeSql, Conn);
            cmd.Parameters.AddRange(values);
            int myreturn = 0;

            try {
                Conn.Open();
                myreturn = cmd.ExecuteNonQuery();
            }
            finally {
                Conn.Close();
            }
            return myreturn;
        }
        public SqlDataReader GetDR_CS(string safeSql, params SqlParameter[] values) {
            SqlConnection conn = new SqlConnection(this.conn);
            SqlCommand cmd = new SqlCommand(safeSql, conn);
            cmd.Parameters.AddRange(values);
            SqlDataReader dr = null;
            try {
                conn.Open();
                // On success the connection stays open for the reader and closes along with it.
                dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch {
                conn.Close();
                throw;
            }
            return dr;
        }
    }
}
