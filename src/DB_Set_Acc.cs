/*
 * Instance form of the Jet OLE DB helpers, with the database file chosen at run time. DB_Oledb
 * must be called first to build the connection string held in the private field; until then that
 * string is empty and every query fails when its connection opens. After that each method opens a
 * fresh connection for one statement and closes it, except the reader methods, which leave closing
 * to the caller. GetTableName also lists the database's tables through the OLE DB schema
 * interface.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.OleDb;

namespace CPaiMing {
    public class DB_Set_Acc {
        /// <summary>
        /// Read by every method of the instance and replaced whole on each DB_Oledb call, so later
        /// queries use the file set most recently.
        /// </summary>
        private string OleDbconn = "";
        ///<param name="conn">conn.mdb要携带路径</param>
        public void DB_Oledb(string conn) {
            // The path is inserted unquoted, e.g. C:\data\a.mdb gives Data Source=C:\data\a.mdb;
            // the path must not contain a semicolon, since that would end the Data Source value.
            OleDbconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + conn + ";Persist Security Info=False;";
        }
        public int OleDbGetOneInt(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            int myreturn = 0;
            try {
                conn.Open();
                // Null from an empty result becomes 0; a DBNull cell throws InvalidCastException.
                myreturn = Convert.ToInt32(cmd.ExecuteScalar());
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public object OleDbGetOneObjct(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            object myreturn = null;
            try {
                conn.Open();
                // Raw first cell: null for no rows, DBNull.Value for a NULL cell.
                myreturn = cmd.ExecuteScalar();
            }
            finally {
                conn.Close();
            }
            return myreturn;
        }
        public int OleDbGetCommand(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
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
        public DataTable OleDbGetDataSet(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            DataSet ds = new DataSet();
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            OleDbDataAdapter adp = new OleDbDataAdapter(cmd);
            // Fill opens and closes the connection itself around the query, and only Tables[0],
            // the first result set, is kept.
            adp.Fill(ds);
            return ds.Tables[0];
        }
        public OleDbDataReader OleDbGetDR(string safeSql) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            OleDbDataReader dr = null;
            try {
                conn.Open();
                // The caller owns the returned reader; closing it also closes this connection
                // because of CloseConnection.
                dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch {
                // Only reached when Open or ExecuteReader fails, so no reader exists that could
                // close the connection.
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
        public int OleDbGetOneInt_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Parameters bind by position under OLE DB, so the order of values must match the
            // order of placeholders in the SQL, whatever names they carry.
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

        public object OleDbGetOneObjct_Cs(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Same positional binding; null and DBNull.Value from the first cell are returned
            // unchanged.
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

        public DataTable OleDbGetDataSet_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            DataSet ds = new DataSet();
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Positional binding as above; Fill opens and closes the connection itself.
            cmd.Parameters.AddRange(values);
            OleDbDataAdapter adp = new OleDbDataAdapter(cmd);
            adp.Fill(ds);
            return ds.Tables[0];
        }

        public int OleDbGetCommand_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Binds by position, then returns the affected row count.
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

        public OleDbDataReader OleDbGetDR_CS(string safeSql, params OleDbParameter[] values) {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            OleDbCommand cmd = new OleDbCommand(safeSql, conn);
            // Positional binding; on success the connection stays open until the returned reader
            // is closed.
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
        /// <summary>
        /// 获取Acccss所有的表明
        /// </summary>
        /// <returns></returns>
        public DataTable GetTableName() {
            OleDbConnection conn = new OleDbConnection(OleDbconn);
            DataTable dt = null;
            try {
                conn.Open();
                // The restriction array follows the OLE DB Tables order catalog, schema, table
                // name, table type; only the fourth entry, the table type, is restricted, and the
                // null entries let any catalog, schema and name match. Each resulting row
                // describes one table, named in its TABLE_NAME column.
                dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "table" });
            }
            finally {
                // The schema table is fully loaded before this runs, so it stays usable after the
                // connection closes.
                conn.Close();
            }
            return dt;
        }
    }
}
