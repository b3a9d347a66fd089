/*
 * Runs the DB_Set_SQl and DB_Set_All wrappers over a SQL Server connection to a server process
 * started from sql_server.py. The server listens on a loopback port, and each test starts its own
 * server and ends it in a using block. A last test pins the output of DB.Encrypt.
 */
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace CPaiMing.Tests {
    public class DatabaseTests {
        static string ConnectionString(Stub server) {
            // The tcp: prefix forces TCP, with the port Stub picked after the comma.
            return "Data Source=tcp:127.0.0.1," + server.Port + ";Initial Catalog=test;User ID=sa;Password=stub";
        }

        [Fact]
        public void DB_Set_SQlWritesAndReadsBackWithParameters() {
            using (Stub server = new Stub("sql_server.py")) {
                DB_Set_SQl db = new DB_Set_SQl();
                db.DB_Set(ConnectionString(server));
                // The table is created first, so the later parameterised calls have rows to read;
                // the insert is expected to report one affected row.
                db.GetCommand("create table ggxx (uid int, ty int, Counts int, name nvarchar(50))");
                Assert.Equal(1, db.GetCommand_CS("insert into ggxx values (@0, @1, @2, @3)",
                    new SqlParameter("@0", 7), new SqlParameter("@1", 1), new SqlParameter("@2", 42), new SqlParameter("@3", "茶叶")));
                Assert.Equal(42, db.GetOneInt_CS("select Counts from ggxx where uid=@0 and ty=@1", new SqlParameter("@0", 7), new SqlParameter("@1", 1)));
                Assert.Equal("茶叶", db.GetDataSet("select uid, name from ggxx").Rows[0]["name"]);
                // This reader sits inside the server's using block, so it is disposed before the
                // server process is killed.
                using (SqlDataReader dr = db.GetDR_CS("select name from ggxx where uid=@0", new SqlParameter("@0", 7))) {
                    Assert.True(dr.Read());
                    Assert.Equal("茶叶", dr.GetString(0));
                }
            }
        }

        [Fact]
        public void DB_Set_AllOnSqlServerRunsTheSameQueriesAndListsTables() {
            using (Stub server = new Stub("sql_server.py")) {
                DB_Set_All db = new DB_Set_All();
                // The false flag goes with a SQL Server connection string here.
                db.DB_Set(false, ConnectionString(server));
                db.GetCommand("create table keywords (id int, word nvarchar(50), price float)");
                db.GetCommand_CS("insert into keywords values (@id, @word, @price)", new SqlParameter("@id", 1), new SqlParameter("@word", "咖啡机"), new SqlParameter("@price", 2.5));
                Assert.Equal("咖啡机", db.GetOneObjct_Cs("select word from keywords where id=@id", new SqlParameter("@id", 1)));
                DataTable dt = db.GetDataSet_CS("select price from keywords where word=@word", new SqlParameter("@word", "咖啡机"));
                // A SQL float column comes back as a boxed double, so it equals 2.5.
                Assert.Equal(2.5, dt.Rows[0]["price"]);
                // GetTableName receives the catalog name used in the connection string.
                Assert.Equal("keywords", db.GetTableName("test").Rows[0]["TABLE_NAME"]);
            }
        }

        [Fact]
        public void EncryptGivesTheMd5OfTheUtf16Password() {
            // Expects this exact upper-case, dash-separated hex for "abc".
            Assert.Equal("CE-14-73-CF-80-C6-B3-FD-A8-E3-DF-C0-06-AD-C3-15", DB.Encrypt("abc"));
        }
    }
}
