/*
 * One query object that talks either to a Jet OLE DB file or to SQL Server, chosen by DB_Set. The
 * flag and connection string set there are read by every later call: each method branches on the
 * flag and runs the same steps through OleDb or SqlClient classes, opening a fresh connection per
 * call and closing it afterwards. The _CS variants always take SqlParameter values, and on the
 * Access branch they are copied into new OleDbParameter objects. GetTableName returns a table with
 * a TABLE_NAME column from either backend, and its SQL Server branch reuses GetDataSet.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace CPaiMing {
    public class DB_Set_All {
        /// <summary>
        /// Holds either a Jet connection string built from a file path or a SQL Server connection
        /// string exactly as passed to DB_Set; empty until DB_Set runs.
        /// </summary>
        private string conn = "";
        /// <summary>
        /// Chooses the branch in every method: true uses the OleDb classes, false the SqlClient
        /// classes.
        /// </summary>
        bool IsAccess = false;
        /// <summary>
        /// 设置数据库连接字符串
        /// </summary>
        ///true是acc
        ///<param name="conn_">连接字符 , 当Access时，conn.mdb要携带路径</param>
        public void DB_Set(bool Access, string conn_) {
            if (Access == true) {
                IsAccess = true;
                // Only the Access file path is wrapped in a Jet connection string, e.g.
                // D:\db\x.mdb becomes Provider=...;Data Source=D:\db\x.mdb;...; the path must not
                // contain a semicolon.
                conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + conn_ + ";Persist Security Info=False;";
            }
            else {
                // For SQL Server the caller supplies a complete connection string, which is stored
                // unchanged.
                conn = conn_;
            }
        }


        public int GetOneInt(string safeSql) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                int myreturn_acc = 0;
                try {
                    conn_acc.Open();
                    // Null from no rows converts to 0; a DBNull cell throws InvalidCastException.
                    // The SQL Server branch below behaves the same.
                    myreturn_acc = Convert.ToInt32(cmd_acc.ExecuteScalar());
                }
                finally {
                    // Closes even when Open or the query throws.
                    conn_acc.Close();
                }
                return myreturn_acc;
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                int myreturn_sql = 0;
                try {
                    conn_sql.Open();
                    myreturn_sql = Convert.ToInt32(cmd_sql.ExecuteScalar());
                }
                finally {
                    conn_sql.Close();
                }
                return myreturn_sql;
            }
        }
        public object GetOneObjct(string safeSql) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                object myreturn_acc = null;
                try {
                    conn_acc.Open();
                    // Returns the cell unconverted so callers can tell no rows (null) from a NULL
                    // cell (DBNull.Value).
                    myreturn_acc = cmd_acc.ExecuteScalar();
                }
                finally {
                    conn_acc.Close();
                }
                return myreturn_acc;
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                object myreturn_sql = null;
                try {
                    conn_sql.Open();
                    myreturn_sql = cmd_sql.ExecuteScalar();
                }
                finally {
                    conn_sql.Close();
                }
                return myreturn_sql;
            }
        }
        public int GetCommand(string safeSql) {

            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                int myreturn_acc = 0;
                try {
                    conn_acc.Open();
                    // Affected row count for INSERT, UPDATE and DELETE; the SQL Server branch
                    // returns the same count.
                    myreturn_acc = cmd_acc.ExecuteNonQuery();
                }
                finally {
                    conn_acc.Close();
                }
                return myreturn_acc;
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                int myreturn_sql = 0;
                try {
                    conn_sql.Open();
                    myreturn_sql = cmd_sql.ExecuteNonQuery();
                }
                finally {
                    conn_sql.Close();
                }
                return myreturn_sql;
            }
        }
        public DataTable GetDataSet(string safeSql) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                DataSet ds_acc = new DataSet();
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                OleDbDataAdapter adp_acc = new OleDbDataAdapter(cmd_acc);
                // The adapter opens and closes the connection itself; only the first result set is
                // returned, and a statement with no result set leaves nothing at index 0.
                adp_acc.Fill(ds_acc);
                return ds_acc.Tables[0];
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                DataSet ds_sql = new DataSet();
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                SqlDataAdapter adp_sql = new SqlDataAdapter(cmd_sql);
                // Same steps as the Access branch through SqlDataAdapter; the SQL text is passed
                // unchanged, so it must suit whichever backend the flag selects.
                adp_sql.Fill(ds_sql);
                return ds_sql.Tables[0];
            }
        }

        public int GetOneInt_CS(string safeSql, params SqlParameter[] values) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                OleDbParameter[] values_acc = new OleDbParameter[values.Length];//根据存储过程的参数数量建立参数数组
                for (int i = 0; i < values.Length; i++) {//执行循环赋值，从sql的参数转换为acces的参数
                    // Only name and value are copied; the type, size and direction of the
                    // SqlParameter are not carried over, so the OleDb parameter infers its type
                    // from the value, e.g. @0 with value 5 becomes an integer parameter.
                    values_acc[i] = new OleDbParameter(values[i].ParameterName, values[i].Value);
                }
                // Jet binds these by position, so the order of the SqlParameter array must match
                // placeholder order even though the names are kept.
                cmd_acc.Parameters.AddRange(values_acc);
                int myreturn_acc = 0;
                try {
                    conn_acc.Open();
                    myreturn_acc = Convert.ToInt32(cmd_acc.ExecuteScalar());
                }
                finally {
                    conn_acc.Close();
                }
                return myreturn_acc;
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                // SQL Server binds by name, so order does not matter here, but a SqlParameter
                // object already in another command's collection makes AddRange throw.
                cmd_sql.Parameters.AddRange(values);
                int myreturn_sql = 0;
                try {
                    conn_sql.Open();
                    myreturn_sql = Convert.ToInt32(cmd_sql.ExecuteScalar());
                }
                finally {
                    conn_sql.Close();
                }
                return myreturn_sql;
            }
        }
        public object GetOneObjct_Cs(string safeSql, params SqlParameter[] values) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                OleDbParameter[] values_acc = new OleDbParameter[values.Length];//根据存储过程的参数数量建立参数数组
                for (int i = 0; i < values.Length; i++) {//执行循环赋值，从sql的参数转换为acces的参数
                    // Same name-and-value copy as in GetOneInt_CS; the caller's SqlParameter
                    // objects are never attached to an OleDb command.
                    values_acc[i] = new OleDbParameter(values[i].ParameterName, values[i].Value);
                }
                cmd_acc.Parameters.AddRange(values_acc);
                object myreturn_acc = null;
                try {
                    conn_acc.Open();
                    myreturn_acc = cmd_acc.ExecuteScalar();
                }
                finally {
                    conn_acc.Close();
                }
                return myreturn_acc;
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                // Parameters bind by name; the raw first cell is returned, null when there are no
                // rows.
                cmd_sql.Parameters.AddRange(values);
                object myreturn_sql = null;

                try {
                    conn_sql.Open();
                    myreturn_sql = cmd_sql.ExecuteScalar();
                }
                finally {
                    conn_sql.Close();
                }
                return myreturn_sql;
            }
        }
        public DataTable GetDataSet_CS(string safeSql, params SqlParameter[] values) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                DataSet ds_acc = new DataSet();
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                OleDbParameter[] values_acc = new OleDbParameter[values.Length];//根据存储过程的参数数量建立参数数组
                for (int i = 0; i < values.Length; i++) {//执行循环赋值，从sql的参数转换为acces的参数
                    // Same name-and-value copy; the adapter then opens and closes the connection
                    // around Fill.
                    values_acc[i] = new OleDbParameter(values[i].ParameterName, values[i].Value);
                }
                cmd_acc.Parameters.AddRange(values_acc);
                OleDbDataAdapter adp_acc = new OleDbDataAdapter(cmd_acc);
                adp_acc.Fill(ds_acc);
                return ds_acc.Tables[0];
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                DataSet ds_sql = new DataSet();
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                cmd_sql.Parameters.AddRange(values);
                SqlDataAdapter adp_sql = new SqlDataAdapter(cmd_sql);
                // Fill manages the connection; only the first result set is returned.
                adp_sql.Fill(ds_sql);
                return ds_sql.Tables[0];
            }
        }
        public int GetCommand_CS(string safeSql, params SqlParameter[] values) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                OleDbCommand cmd_acc = new OleDbCommand(safeSql, conn_acc);
                OleDbParameter[] values_acc = new OleDbParameter[values.Length];//根据存储过程的参数数量建立参数数组
                for (int i = 0; i < values.Length; i++) {//执行循环赋值，从sql的参数转换为acces的参数
                    // Same conversion as above, then the statement's affected row count is
                    // returned.
                    values_acc[i] = new OleDbParameter(values[i].ParameterName, values[i].Value);
                }
                cmd_acc.Parameters.AddRange(values_acc);
                int myreturn_acc = 0;
                try {
                    conn_acc.Open();
                    myreturn_acc = cmd_acc.ExecuteNonQuery();
                }
                finally {
                    conn_acc.Close();
                }
                return myreturn_acc;
            }
            else {
                SqlConnection conn_sql = new SqlConnection(conn);
                SqlCommand cmd_sql = new SqlCommand(safeSql, conn_sql);
                cmd_sql.Parameters.AddRange(values);
                int myreturn_sql = 0;
                try {
                    conn_sql.Open();
                    // Affected row count on SQL Server, with parameters bound by name.
                    myreturn_sql = cmd_sql.ExecuteNonQuery();
                }
                finally {
                    conn_sql.Close();
                }
                return myreturn_sql;
            }
        }
        /// <summary>
        /// 获取所有的表名
        /// </summary>
        /// <param name="DBName">数据库名字</param>
        /// <returns></returns>
        public DataTable GetTableName(string DBName) {
            if (IsAccess) {
                OleDbConnection conn_acc = new OleDbConnection(conn);
                DataTable dt = null;
                try {
                    conn_acc.Open();
                    // The DBName argument is not used on this branch; only the table type is
                    // restricted, so every table in the open file is listed under TABLE_NAME.
                    dt = conn_acc.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "table" });
                }
                finally {
                    conn_acc.Close();
                }
                return dt;
            }
            else {
                // Brackets quote the name and any ] inside is doubled, so my]db becomes [my]]db]
                // and stays one identifier; null or empty leaves the prefix out.
                String dbPart = string.IsNullOrEmpty(DBName) ? "" : "[" + DBName.Replace("]", "]]") + "]";
                // XType 'U' selects user tables in SysObjects, and the alias gives the column the
                // same TABLE_NAME header as the Access schema table, so callers read both results
                // alike.
                String safeSql = "Select Name as TABLE_NAME FROM " + dbPart + "..SysObjects Where XType='U' orDER BY Name  ";
                // Runs through GetDataSet on the stored SQL Server connection; the prefix only
                // names the database whose SysObjects is read.
                DataTable dt = GetDataSet(safeSql);
                return dt;
            }
        }
    }
}
