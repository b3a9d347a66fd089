/*
 * Static helpers that run SQL text against one Jet OLE DB database through a fixed connection
 * string. Each call builds its own connection and command, runs one statement and closes the
 * connection before returning, so calls share no connection state. The reader methods differ: they
 * hand the still-open connection to the caller through the returned reader. Methods without a
 * suffix run the SQL string as given, while the _CS variants attach OleDbParameter values first.
 * Encrypt hashes a password and does not touch the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;

namespace CPaiMing {
    public static class DB {
        /// <summary>
        /// Data Source is a bare file name, so Jet resolves DB.mdb against the process's current
        /// directory rather than a fixed folder.
        /// </summary>
        public readonly static string OleDbconn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=DB.mdb;Persist Security Info=False;";
        /// <summary>
        ///密码加密
        /// </summary>
        /// <param name="password">明文密码</param>
        /// <returns>MD5加密串</returns>
        public static string Encrypt(string password) {
            // UnicodeEncoding produces UTF-16 little-endian bytes, two per character, so "ab"
            // hashes the four bytes 61 00 62 00; a null password makes GetBytes throw
            // ArgumentNullException.
            byte[] Text = new UnicodeEncoding().GetBytes(password);
            // MD5 always yields 16 bytes, whatever the input length.
            byte[] Result = ((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(Text);
            // BitConverter.ToString writes each byte as two uppercase hex digits joined by
            // hyphens, giving a 47-character string such as 0A-1B-...; stored hashes must be
            // compared in this same format.
            return BitConverter.ToString(Result);
        }

        //OLEDB
        /// <summary>
        /// 获取第一行第一行列查询返回int
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>返回查询数如果用范围查询，用if(object==null){return 0}</returns>
        public static int OleDbGetOneInt(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            int myreturn = 0;
            try {
                conn.Open();
                // ExecuteScalar reads only the first column of the first row. No rows gives null,
                // which Convert.ToInt32 turns into 0, so an empty result and a stored 0 look the
                // same; a DBNull value in that cell throws InvalidCastException instead.
                myreturn = Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally {
                // Runs even when Open or the query throws, so the connection is closed before the
                // exception reaches the caller.
                conn.Close();
            }
            return myreturn;
        }
        public static object OleDbGetOneObjct(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            object myreturn = null;
            try {
                conn.Open();
                // Returned unconverted: null means no rows and DBNull.Value means the first cell
                // held NULL, so callers can tell the two apart.
                myreturn = cmd.ExecuteScalar();
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public static int OleDbGetCommand(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            int myreturn = 0;
            try {
                conn.Open();
                // ExecuteNonQuery returns the number of rows changed by INSERT, UPDATE or DELETE.
                myreturn = cmd.ExecuteNonQuery();
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public static DataTable OleDbGetDataSet(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            DataSet ds = new DataSet();
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            OleDbDataAdapter adp = new OleDbDataAdapter(cmd);
            // Fill opens the closed connection itself and closes it again when done, so no
            // explicit Open or Close is needed here.
            adp.Fill(ds);
            // Only the first result set is returned; a statement that produces no result set
            // leaves Tables empty and this index throws.
            return ds.Tables[0];
        }
        public static OleDbDataReader OleDbGetDR(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            OleDbDataReader dr = null;
            try {
                conn.Open();
                // CloseConnection ties the connection to the reader: on success the caller must
                // close or dispose the returned reader, and that is what closes the connection.
                dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch {
                // No reader was created, so the connection is closed here before the original
                // exception is rethrown with its stack intact.
                conn.Close();
                throw;
            }
            return dr;

        }
        /// <summary>
        /// 获取第一行第一行列值,例OleDbGetOneInt_CS("select top 1 Counts from ggxx where uid=@0 and ty=@1",new OleDbParameter("@0",Session["uid"].ToString()),new OleDbParameter("@1",1))
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="values">参数</param>
        /// <returns>第一行第一行列值转为Int</returns>
        public static int OleDbGetOneInt_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // The OLE DB provider binds parameters by position, not by name, so values must be
            // passed in the order their placeholders appear in the SQL; with no values the params
            // array is empty and nothing is added.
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

        public static object OleDbGetOneObjct_Cs(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Same positional binding; the raw first cell is returned, null when there are no
            // rows.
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

        public static DataTable OleDbGetDataSet_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            DataSet ds = new DataSet();
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Positional binding as above; the adapter opens and closes the connection around
            // Fill.
            cmd.Parameters.AddRange(values);
            OleDbDataAdapter adp = new OleDbDataAdapter(cmd);
            adp.Fill(ds);
            return ds.Tables[0];
        }

        public static int OleDbGetCommand_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Returns the affected row count after binding the parameters by position.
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

        public static OleDbDataReader OleDbGetDR_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Same binding rule as OleDbGetOneInt_CS; on success the connection stays open until
            // the returned reader is closed.
            cmd.Parameters.AddRange(values);
            OleDbDataReader dr = null;
            try {
                conn.Open();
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
