/*
 * Tests the ranking form without a network by filling its boxes, feeding HTML straight into its
 * private Resolve_Html through reflection, and reading the "keyword|position|url" lines it leaves
 * in textBox_Result. Other tests cover page checks, text splitting, main-domain extraction and
 * charset-aware decoding.
 */
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace CPaiMing.Tests {
    public class RankQueryTests {
        /// <summary>The form as a user leaves it: the boxes typed in, which runs Set_KeyAndUrl.</summary>
        static 排名 FormWith(bool mobile, string keys, string webs) {
            排名 form = new 排名();
            FormAccess.Get<CheckBox>(form, "checkBox_Mobile").Checked = mobile;
            FormAccess.Get<TextBox>(form, "textBox_Key").Text = keys;
            FormAccess.Get<TextBox>(form, "textBox_Web").Text = webs;
            return form;
        }

        static string Rank(排名 form, string page) {
            // Newlines are stripped first, so test pages can be built from several lines.
            FormAccess.Call(form, "Resolve_Html", Tool.NoNewline(page), "kw");
            return FormAccess.Get<TextBox>(form, "textBox_Result").Text;
        }

        [Fact]
        public void MobilePageRanksTheShownAddressesOfTheListedSites() {
            排名 form = FormWith(true, "kw\nother", "http://www.a.com.cn/\nb.com");
            // "kw\nother" splits into two keywords.
            Assert.Equal("2", FormAccess.Get<Label>(form, "label_Key_number").Text);
            string page = "<div class=\"result\"><h3>x</h3><p class=\"showurl\"><span>www.other.com</span></p></div>\n"
                + "<div class=\"result\"><h3>a</h3><p class=\"showurl\"><span>m.a.com.cn</span>/p/1 2026-12-01</p></div>\n"
                + "<div class=\"result\"><h3>b</h3><p class=\"showurl\">https://www.b.com</p></div>";
            Assert.Equal("kw|2|m.a.com.cn/p/1\r\nkw|3|http://www.b.com/\r\n", Rank(form, page));
        }

        [Fact]
        public void PcPageKeepsTheSlotOfABlockThatIsNoResult() {
            排名 form = FormWith(false, "kw", "a.com.cn\r\nx.com");
            string page = "<div class=\"result\"><h3><a href=\"http://www.y.com/a\">y</a></h3></div>"
                + "<div class=\"result\"><p>相关搜索</p></div>"
                + "<div class=\"result\"><h3><a class=\"t\" href=\"http://www.a.com.cn/?p=1&amp;q=2\">a</a></h3></div>";
            // The block with no link still counts as slot 2, so a.com.cn is at 3 and "&amp;" comes
            // back as "&". x.com matches nothing and gives no line.
            Assert.Equal("kw|3|http://www.a.com.cn/?p=1&q=2\r\n", Rank(form, page));
        }

        [Fact]
        public void CheckSuccessFailsOnTheEnginesRefusalPageAndOnAnEmptyOne() {
            排名 form = FormWith(true, "kw", "a.com");
            // A normal results title passes, the captcha prompt and an empty page fail, and an
            // unrelated page still passes.
            Assert.True(form.CheckSuccess("<title>kw - 神马搜索</title>", "kw"));
            Assert.False(form.CheckSuccess("<p>请输入验证码</p>", "kw"));
            Assert.False(form.CheckSuccess("", "kw"));
            Assert.True(form.CheckSuccess("<p>nothing</p>", "kw"));
        }

        [Fact]
        public void SplitStringKeepsBlankPiecesAndGivesNoneForEmptyText() {
            Assert.Empty(Tool.SplitString("", "\n"));
            Assert.Equal(new[] { "a", "", "b" }, Tool.SplitString("a\n\nb", "\n"));
        }

        [Fact]
        public void TopLevelDomainDropsSchemePortPathAndSubdomains() {
            Assert.Equal("baidu.com", Tool.GetTopLevelDomain("http://www.baidu.com/"));
            Assert.Equal("baidu.com", Tool.GetTopLevelDomain("baidu.com"));
            Assert.Equal("a.com", Tool.GetTopLevelDomain("www.a.com/x"));
            // The port and query are dropped, and the com.cn suffix keeps three labels.
            Assert.Equal("a.com.cn", Tool.GetTopLevelDomain("http://m.a.com.cn:8080/?q"));
        }

        [Fact]
        public void GetDecodingUsesThePagesOwnCharset() {
            // The bytes are GBK, so the title reads back only if the meta charset is used for
            // decoding.
            byte[] page = Encoding.GetEncoding("gbk").GetBytes("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gbk\" /><title>茶叶</title>");
            Assert.Contains("<title>茶叶</title>", 排名.GetDecoding(page));
        }
    }
}
