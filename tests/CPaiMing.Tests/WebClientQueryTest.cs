/*
 * Runs a whole query from end to end: the default proxy sends every web request to a server
 * started from search_engine.py. The form is set for the PC page with WebClient, and SP_Start runs
 * on a worker thread while the test thread pumps the form's messages. The test then checks the
 * result lines and the final log text.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CPaiMing.Tests {
    public class WebClientQueryTest {
        [Fact]
        public void SP_StartRanksEachKeywordThroughTheSearchStandIn() {
            using (Stub engine = new Stub("search_engine.py")) {
                // This proxy is process-wide, so requests to the real host names reach the local
                // port.
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", engine.Port);
                排名 form = new 排名();
                FormAccess.Get<CheckBox>(form, "checkBox_Mobile").Checked = false;
                FormAccess.Get<CheckBox>(form, "checkBox_WebClient").Checked = true;
                FormAccess.Get<TextBox>(form, "textBox_Key").Text = "茶叶\r\n咖啡机\r\n绿茶 红茶";
                FormAccess.Get<TextBox>(form, "textBox_Web").Text = "http://www.tea-guide.net/\r\nkafeiji.org";
                // As 自动查询 runs it: on a worker thread beside the shown form, with cross-thread control calls checked.
                form.Show();
                Control.CheckForIllegalCrossThreadCalls = true;
                Exception error = null;
                Thread worker = new Thread(delegate () {
                    try { FormAccess.Call(form, "SP_Start"); }
                    catch (Exception e) { error = e; }
                });
                worker.Start();
                while (worker.IsAlive) {
                    // Pumping messages lets work posted to the form's thread run while the worker
                    // is alive.
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // The flag is static, so it is reset before other tests run.
                Control.CheckForIllegalCrossThreadCalls = false;
                form.Close();
                Assert.Null(error);
                // 茶叶 matches both sites. The listed kafeiji.org matches a shop. address on the
                // same main domain.
                Assert.Equal("茶叶|2|http://www.tea-guide.net/\r\n茶叶|4|http://shop.kafeiji.org/item/3\r\n咖啡机|1|http://shop.kafeiji.org/item/3\r\n绿茶 红茶|2|http://www.tea-guide.net/\r\n",
                    FormAccess.Get<TextBox>(form, "textBox_Result").Text);
                Assert.Equal("查询完毕!", FormAccess.Get<Label>(form, "label_Log").Text);
            }
        }
    }
}
