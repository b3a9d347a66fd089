/*
 * Takes keywords and sites, one per line, and for each keyword fetches a search results page on a
 * background thread. It pulls the result links out in page order using regex rules read through
 * Tool.GetAdminSeoRuleXML, and records the 1-based position of every result whose top-level domain
 * matches a listed site. Set_KeyAndUrl copies all settings from the controls into fields, and
 * SP_Start reads those fields, so it must run first. Pages come either from WebClient on the
 * worker thread or from the WebBrowser control on the UI thread. Both paths hand the text over
 * through HtmlYM and clear Html_Wait, which the worker polls. Results collect in textBox_Result as
 * "keyword|rank|url" lines for copying or CSV export.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
namespace CPaiMing
{
	public class 排名 : System.Windows.Forms.Form
	{
		/// <summary>
		/// One keyword per entry. Set_KeyAndUrl rebuilds it on every edit of the keyword box and
		/// before a query starts, and the worker thread reads it.
		/// </summary>
		string [] KeyList;
		/// <summary>
		/// Sites reduced to the same top-level-domain form that Resolve_Html derives from each
		/// result, so the two can be compared directly.
		/// </summary>
		string [] WebList;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox textBox_Result;
		private System.Windows.Forms.ComboBox comboBox_Page;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button button_Start;
		private System.Windows.Forms.Button button_Stop;
		private System.Windows.Forms.TextBox URL1;
		private System.Windows.Forms.CheckBox checkBox_Https;
		private System.Windows.Forms.WebBrowser webBrowser1;
		private System.Windows.Forms.CheckBox checkBox_WebClient;
		private System.Windows.Forms.CheckBox checkBox_Mobile;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox textBox_Key;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label_Log;
		private System.Windows.Forms.TextBox textBox_Web;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label_progress;
		private System.Windows.Forms.Label label_Web_number;
		private System.Windows.Forms.Label label_Key_number;
		private System.Windows.Forms.Button button_Copy;
		private System.Windows.Forms.Button button_Save;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label10;
		/// <summary>
		/// Created on the first ShowOpaqueLayer call and reused after that.
		/// </summary>
		MyOpaqueLayer m_OpaqueLayer=null;
		/// <summary>
		/// Set_KeyAndUrl overwrites this with Int32.TryParse. Text that isn't a number leaves it 0.
		/// </summary>
		private int Page_number = 50;
		private bool WebClient = false;
		private bool Mobile = false;
		private bool Https = false;
		/// <summary>
		/// Rule-set name, either "GetSMRankCN" or "GetSMRankCN_Mobile". Every rule path that
		/// GetUrl, CheckSuccess and Html_Fenge look up is built from it.
		/// </summary>
		private string RuleXml = "";
		/// <summary>
		/// Page text passed from whichever fetch path ran to the worker. It is cleared before each
		/// fetch, so a timed-out wait leaves it empty.
		/// </summary>
		private string HtmlYM = "";
		/// <summary>
		/// Set true when a fetch starts. The fetch path clears it on completion, or the worker
		/// clears it after the timeout.
		/// </summary>
		private bool Html_Wait = true;
		/// <summary>
		/// Seconds spent in the current wait loop.
		/// </summary>
		private int Html_Wait_Time = 0;
		/// <summary>
		/// Written on the UI thread by button_Stop_Click and read by the worker thread.
		/// </summary>
		private bool Start_Pause = false;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		
		public 排名()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		public void Form_Load()
		{
		}
		/// <summary>
		/// 开始查询
		/// </summary>
		private void button_Start_Click(object sender, System.EventArgs e)
		{
			// Rereads the controls so the start check and the worker use current values, including
			// settings changed since the last text edit.
			Set_KeyAndUrl();
			// A query starts only when both lists have at least one entry.
			if (KeyList.Length != 0 & WebList.Length != 0)
			{
				if (MessageBox.Show("确认开始查询吗?", "开始查询", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// Covers the preview group so the browser can't be clicked while a query runs.
					ShowOpaqueLayer(groupBox2, 125, true);
					// The worker thread reaches the form's controls through UI_Invoke.
					Thread t = new Thread(SP_Start);
					// A background thread doesn't keep the process alive once the form closes.
					t.IsBackground = true;
					t.Start();
				}
				
			}
			else
			{
				MessageBox.Show("请检查设置!");
			}
		}
		/// <summary>
		/// 复制结果
		/// </summary>
		private void button_Copy_Click(object sender, System.EventArgs e)
		{

			// The emptiness test uses the raw text, but the copy is trimmed.
			if (textBox_Result.Text != "")
			{
				Clipboard.SetDataObject(textBox_Result.Text.Trim());//将字符串复制到剪切板
				System.Windows.Forms.MessageBox.Show("复制成功");
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("文本框中没有内容，无法复制");
			}
		
		}

		/// <summary>
		/// Keeps the keyword and site counts up to date while typing.
		/// </summary>
		private void textBox_Key_TextChanged(object sender, System.EventArgs e)
		{
			Set_KeyAndUrl();
		}

		private void textBox_Web_TextChanged(object sender, System.EventArgs e)
		{
			Set_KeyAndUrl();
		}
		/// <summary>
		/// 移动版复选框选中事件
		/// </summary>
		private void checkBox_Mobile_CheckedChanged(object sender, System.EventArgs e)
		{
			// Mobile mode always queries 10 results and never uses WebClient.
			if (checkBox_Mobile.Checked)
			{
				checkBox_WebClient.Enabled = false;
				checkBox_WebClient.Checked = false;
				comboBox_Page.Enabled = false;
				comboBox_Page.Text = "10";
			}
			else
			{
				checkBox_WebClient.Enabled = true;
				comboBox_Page.Enabled = true;
			}
		}

		private void button_Stop_Click(object sender, System.EventArgs e)
		{
			// Toggles pause. The worker reads Start_Pause between attempts.
			if (Start_Pause)
			{
				Start_Pause = false;
				button_Stop.Text = "点击暂停";
			}
			else
			{
				Start_Pause = true;
				button_Stop.Text = "点击继续";
			}
		}

		private void button_Save_Click(object sender, System.EventArgs e)
		{
			string savenr = "关键词,排名位置,URL(神马 查询时间："+ DateTime.Now.ToString() + ") \r\n" + textBox_Result.Text.Replace("|",",");
			FolderBrowserDialog fbd=new FolderBrowserDialog();
			if (fbd.ShowDialog() == DialogResult.OK)
			{
				string SavePath = fbd.SelectedPath;//获取文件夹路径
				// One file per day. FileMode.Create overwrites an earlier export made on the same
				// day.
				FileStream fs = new FileStream(SavePath+System.IO.Path.DirectorySeparatorChar+"神马排名导出-"+DateTime.Now.ToString("yyyy-MM-dd")+".csv",FileMode.Create);
				// Encoding.Default is the system ANSI code page.
				StreamWriter sw = new StreamWriter(fs,Encoding.Default);
				sw.Write(savenr);
				sw.Close();
				fs.Close();
				MessageBox.Show("保存成功，文件已保存至"+SavePath+"文件夹下","信息提示");
			}
		}
		/// <summary>
		/// 开始查询 多线程执行的线程
		/// </summary>
		private void SP_Start()
		{
			// Clears earlier results and locks the inputs before any fetch. They are unlocked
			// again only after the last keyword.
			UI_Invoke(delegate { textBox_Result.Text = ""; Butt_Set(false); });
			try
			{
				// The first load goes to a fixed address with this machine's host name as a query
				// value. Its page text is discarded, because HtmlYM is cleared again before the
				// first keyword.
				string UrlTJ="http://stats.example/s/?mid=7&r="+Dns.GetHostName();
				HtmlYM = "";
				// GetHtml_TJ works on webBrowser1, so it has to run on the UI thread.
				UI_Invoke(delegate { GetHtml_TJ(UrlTJ); });
				Html_Wait_Time = 0;
				// Polls once a second until the page handler clears Html_Wait. After 21 polls
				// (about 21 seconds) it gives up and leaves HtmlYM empty.
				while (Html_Wait)
				{
					Thread.Sleep(1000);
					Html_Wait_Time++;
					if (Html_Wait_Time > 20)
					{
						HtmlYM = "";
						Html_Wait = false;
					}
				}
				if (WebClient == false)
				{
					// Each GetHtml call adds another DocumentCompleted handler. Removing one after
					// every fetch keeps a single subscription, so the handler runs once per load.
					UI_Invoke(Remove_WebBrowser);
				}
			}
			catch (Exception)
			{
			}
			
			//开始查询词组
			for(int n=0;n<KeyList.Length;n++)
			{
				// Shows how many keywords are finished, for example "0/5" while the first of five
				// runs.
				UI_Invoke(delegate { label_progress.Text=n+"/"+KeyList.Length; });
				bool attempts=false;//出现异常后重试状态
				while(attempts==false)
				{
					// Pause is checked only before each attempt, every 5 seconds, so a fetch
					// already under way still finishes.
					while(Start_Pause)
					{
						UI_Invoke(delegate { label_Log.Text="暂停中..."; });
						System.Threading.Thread.Sleep(5000);
					}
					string Key = KeyList[n];
					string Url = GetUrl(Page_number, Key, Https);
					HtmlYM = "";
					// The WebClient path runs synchronously on this thread. The browser path only
					// starts navigation on the UI thread and finishes later in DocumentCompleted.
					if (WebClient)
					{
						GetHtml_WebClient(Url);
					}
					else
					{
						UI_Invoke(delegate { GetHtml(Url); });
					}
					Html_Wait_Time = 0;
					while (Html_Wait)
					{
						Thread.Sleep(1000);
						Html_Wait_Time++;
						if (Html_Wait_Time > 20)
						{
							HtmlYM = "";
							Html_Wait = false;
						}
					}
					if (WebClient == false)
					{
						UI_Invoke(Remove_WebBrowser);
					}
					// Newlines are removed before the keyword check and the rule regexes run, so
					// patterns never have to span lines.
					HtmlYM = Tool.NoNewline(HtmlYM);
					// A failed check retries the same keyword after 30 seconds, with no limit, so
					// n only advances on success.
					if (CheckSuccess(HtmlYM, Key))
					{
						Resolve_Html(HtmlYM, Key);
						// Leaves half a second between consecutive keywords.
						System.Threading.Thread.Sleep(500);
						attempts=true;
					}
					else
					{
						attempts=false;
						UI_Invoke(delegate { label_Log.Text="查询出错,暂停30秒后重试..."; });
						System.Threading.Thread.Sleep(30000);
					}
				}
			}
			// Runs after the last keyword. It restores the inputs and removes the overlay.
			UI_Invoke(delegate { label_Log.Text = "查询完毕!"; Butt_Set(true); HideOpaqueLayer(); });
		}
		/// <summary>
		/// 在创建控件的界面线程上执行
		/// </summary>
		private void UI_Invoke(MethodInvoker action)
		{
			// Invoke blocks the caller until the delegate has run on the UI thread, so UI updates
			// from the worker happen in call order.
			if (InvokeRequired)
			{
				Invoke(action);
			}
			else
			{
				action();
			}
		}
		/// <summary>
		/// 检查关键词及网站设置
		/// </summary>
		private void Set_KeyAndUrl()
		{
			//关键词
			string key = textBox_Key.Text.Trim();
			// Windows line endings are normalised first, so splitting on "\n" leaves no trailing
			// "\r" on any entry.
			KeyList = Tool.SplitString(key.Replace("\r\n", "\n"), "\n");
			label_Key_number.Text = KeyList.Length.ToString();
			//网站
			string web = textBox_Web.Text.Trim();
			WebList = Tool.SplitString(web.Replace("\r\n", "\n"), "\n");
			//阉割掉末尾出现的下级域名
			for (int i = 0; i < WebList.Length; i++)
			{
				// Blank lines stay as empty entries and aren't reduced to a domain.
				if (WebList[i] != "")
				{
					WebList[i] = Tool.GetTopLevelDomain(WebList[i].Trim());
				}
			}
			label_Web_number.Text = WebList.Length.ToString();
			//其他设置
			Int32.TryParse(comboBox_Page.Text.Trim(), out Page_number);
			WebClient = checkBox_WebClient.Checked;
			Mobile = checkBox_Mobile.Checked;
			Https = checkBox_Https.Checked;
			//规则
			RuleXml =  "GetSMRankCN";
			if (Mobile)
			{
				RuleXml = RuleXml + "_Mobile";
				// Mobile mode sets a mobile user-agent string through UserAgentHelper. Otherwise
				// the default is restored, so unchecking the box undoes it.
				UserAgentHelper.ChangeUserAgent("Mozilla/5.0 (Linux; Android 4.4.4; Nexus 5 Build/KTU84P) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/38.0.2125.114 Mobile Safari/537.36");
			}
			else
			{
				UserAgentHelper.SetDefaultUserAgent();
			}
		}
		/// <summary>
		///         
		///设置按钮及文本框不可用         
		/// </summary>
		private void Butt_Set(bool Enabled_Value)
		{
			textBox_Key.Enabled = Enabled_Value;
			textBox_Web.Enabled = Enabled_Value;
			button_Start.Enabled = Enabled_Value;
			URL1.Enabled = Enabled_Value;
			button_Copy.Enabled = Enabled_Value;
			button_Save.Enabled = Enabled_Value;
		}
		/// <summary>
		/// 通过查询关键词，页码，构造某搜索引擎查询URL
		/// </summary>
		/// <param name="page">查询结果条数</param>
		/// <param name="Key">查询的关键词</param>
		/// <param name="Https_">是否使用Https</param>
		/// <returns>查询URL</returns>
		private string GetUrl(int page, string Key, bool Https_)
		{
			// The keyword is URL-encoded before substitution, for example a space becomes "+".
			Key = System.Web.HttpUtility.UrlEncode(Key);
			// The rule URL carries a "(1)" placeholder that receives the encoded keyword.
			string Url = Tool.GetAdminSeoRuleXML("AdminSeo/GetRules/"+RuleXml+"/GetUrl").Replace("(1)", Key);
			if (Https_)
			{
				// HTTPS only swaps the scheme of the rule URL.
				Url = Url.Replace("http://", "https://");
			}
			return Url;
		}
		/// <summary>
		/// 获取网页内容
		/// </summary>
		/// <param name="Url">URL地址</param>
		private void GetHtml_WebClient(string Url)
		{
			// Html_Wait is cleared synchronously here, so the wait loop in SP_Start ends at once.
			// An empty download leaves HtmlYM as "".
			Html_Wait = true;
			// URL1 belongs to the UI thread, but this method runs on the worker, hence UI_Invoke.
			UI_Invoke(delegate { URL1.Text = Url; });
            string html = GetUrl_WebClient(Url);
			if (html != "")
			{
				 HtmlYM = html;
			}
			Html_Wait = false;
		}
		/// <summary>
		/// 使用WebClient获取网页内容
		/// </summary>
		/// <param name="Url">URL地址</param>
		/// <returns>HTML内容</returns>
		private string GetUrl_WebClient(string Url)
		{       
			// Any exception during download yields "".
			string returnvalue = "";
			WebClient wc = new WebClient();
			Stream streamReceive = null;
			try
			{
				wc.Headers.Add("user-agent", "Mozilla/5.0 (compatible; Googlebot/2.1; +http://www.google.com/bot.html)");
				streamReceive = wc.OpenRead(Url);
				// ReadTimeout is set only when the stream supports timeouts. Otherwise the default
				// applies.
				if(streamReceive.CanTimeout)
				{
					// 200000 ms is a 200-second read timeout.
					streamReceive.ReadTimeout=200000;
				}

				// The whole body is buffered in 2 MB reads, then the buffer is replaced by the
				// full byte array.
				byte[] chunk=new byte[2 * 1024 * 1024];
				using (MemoryStream _MemoryStream = new MemoryStream())
				{
					if(streamReceive.CanRead)
					{
						while (true)
						{
							int bytesRead = streamReceive.Read(chunk, 0, chunk.Length);
							if (bytesRead <= 0) { break; }
							_MemoryStream.Write(chunk, 0, bytesRead);
						}
					}
					// chunk is reused to hold the complete body.
					chunk = _MemoryStream.ToArray();
				}
				returnvalue = GetDecoding(chunk);
			}
			catch (Exception)
			{
				
				 
			}
			finally
			{
				// Closing the stream frees the connection for the next request to the same host.
				if (streamReceive != null)
				{
					streamReceive.Close();
				}
				wc.Dispose();
			}
			return returnvalue;
			
		}
		public static string GetDecoding(byte[] myDataBuffer) 
		{ 

			// Decodes with the system code page first, only to find a meta charset.
			string strHTML = Encoding.Default.GetString(myDataBuffer); 

			// For example, <meta charset="utf-8"> gives "utf-8". The page is then decoded again
			// with that encoding if it differs from the default. An unknown charset name throws,
			// and the default decoding is kept.
			Match charSetMatch = Regex.Match(strHTML, "<meta([^<]*)charset=([^<]*)\"", RegexOptions.IgnoreCase | RegexOptions.Multiline); 

			// Group 2 runs from "charset=" to the last quote before the next "<". For
			// content="text/html; charset=gbk" it gives "gbk". The utf check is case-sensitive, so
			// "UTF-8" passes through unchanged, and GetEncoding still resolves it because encoding
			// names are case-insensitive.
			string strTextEncoding = charSetMatch.Groups[2].Value;
			if (strTextEncoding.IndexOf("utf-8") > -1 || strTextEncoding.IndexOf("utf8") > -1)
			{
				strTextEncoding = "utf-8";
			}
			try
			{
				strTextEncoding = strTextEncoding.Replace("\"", "");
				if (strTextEncoding != "" && Encoding.GetEncoding(strTextEncoding) != Encoding.Default)
				{
					
					strHTML = Encoding.GetEncoding(strTextEncoding).GetString(myDataBuffer);
				}
			}
			catch(Exception)
			{
				
			}
			return strHTML; 

		}
		/// <summary>
		/// 使用WebBrowser控件获取网页内容
		/// </summary>
		/// <param name="Url">网址</param>
		private void GetHtml(string Url) 
		{ 
			// Set before the handler is attached and navigation starts, so the worker's wait can't
			// see a false left over from the previous page.
			Html_Wait = true;
			// Writes URL1 directly, so this must be called on the UI thread.
			URL1.Text = Url;
			// Adds a handler on every call. SP_Start removes one after each wait.
			webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted); 
			webBrowser1.ScriptErrorsSuppressed = true; 
			// Navigate returns at once. The page text arrives later through
			// webBrowser_DocumentCompleted.
			webBrowser1.Navigate(Url,false);
		} 
		/// <summary>
		/// 异步获取网页内容
		/// </summary>
		/// <param name="Url">网址</param>
		private void GetHtml_TJ(string Url) 
		{ 
			// Same as GetHtml, except it doesn't show the address in URL1.
			Html_Wait = true;
			webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted); 
			webBrowser1.ScriptErrorsSuppressed = true; 
			webBrowser1.Navigate(Url,false); 
		} 
		/// <summary>
		/// WebBrowser控件内容加载完成后触发
		/// </summary>
		private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) 
		{ 

			WebBrowser webBrowser = (WebBrowser)sender; 

			// DocumentCompleted can fire for frames as well. Only the fully loaded document is
			// read, and only then is Html_Wait cleared.
			if (webBrowser.ReadyState == WebBrowserReadyState.Complete) 
			{ 
				// Reads the stream with the encoding the document reports, not the system default.
				Encoding encode = System.Text.Encoding.GetEncoding(webBrowser.Document.Encoding); 
				StreamReader sr = new StreamReader(webBrowser.DocumentStream, encode); 
				HtmlYM = sr.ReadToEnd(); 
				Html_Wait = false;
			} 

		}

		/// <summary>
		/// 释放WebBrowser控件事件
		/// </summary>
		private void Remove_WebBrowser() 
		{ 
			// Delegate equality compares target and method, so removing a new delegate instance
			// drops one existing subscription to this handler.
			webBrowser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted); 
		} 
		/// <summary>
		/// 检查专有失败标示
		/// </summary>
		public bool CheckSuccess(String content, string Keyword)
		{
			// The keyword appearing anywhere counts as success. Otherwise the page fails if it is
			// empty (a failed download or a timed-out wait) or the rule's Failure_Regex matches,
			// so a page matching neither still counts as success.
			if (content.IndexOf(Keyword) > -1)
			{
				return true;
			}
			else
			{
				// The failure rule is loaded only when the keyword is absent from the page.
				string Failure_Regex = Tool.GetAdminSeoRuleXML("AdminSeo/GetRules/"+RuleXml+"/Failure_Regex");
				return content != "" && !Tool.GetRegex(Failure_Regex, content);
			}


		}
		/// <summary>
		/// 解析super数组
		/// </summary>
		/// <param name="content">源码</param>
		/// <param name="Key">查询的关键词</param>
		private void Resolve_Html(String content, string Key)
		{
			// Result addresses in page order, each at the index that equals its rank.
			ArrayList SuperList = Html_Fenge(content);
			// Index 0 holds the empty placeholder added in Html_Fenge, so n is the 1-based rank.
			// For example, the third regex match is reported as rank 3.
			for (int n = 1; n < SuperList.Count; n++)
			{
				
				string url = SuperList[n].ToString();
				// Any address containing ".baidu.com" is reduced to the bare home page, so all
				// such results share one domain.
				if (url.Contains(".baidu.com"))
				{
					url = "http://www.baidu.com/";
				}
				// Gives "a.com?x" a path, making it "a.com/?x", so the domain is extracted
				// consistently.
				if(url.Contains("com?"))
				{
					url = url.Replace("com?","com/?");
				}
				if (url.Replace("http://", "").Replace("https://", "").IndexOf("/") == -1)
				{
					url = url + "/";
				}
				// Compared in the same top-level-domain form that Set_KeyAndUrl stores in WebList.
				string Domain = Tool.GetTopLevelDomain(url).Trim().ToLower();
				for (int i = 0; i < WebList.Length; i++)
				{
					// A site listed twice produces two identical result lines.
					if (WebList[i].Trim().ToLower() == Domain)
					{
						// One line per matching site, as "keyword|rank|url". button_Save_Click
						// turns the "|" into CSV commas.
						UI_Invoke(delegate { textBox_Result.Text = textBox_Result.Text + Key + "|" + n + "|" + url + "\r\n"; });
					}
				}

			}
		}
		/// <summary>
		/// 分割搜索引擎结果
		/// </summary>
		/// <param name="content">网页内容</param>
		private ArrayList Html_Fenge(String content)
		{
			// Regex_Rule picks out each result block. Href_Rule's group 1 extracts its link, and
			// Link_Rule decides whether the block is a real result link.
			string Regex_Rule = Tool.GetAdminSeoRuleXML("AdminSeo/GetRules/"+RuleXml+"/Regex");
			string Link_Rule = Tool.GetAdminSeoRuleXML("AdminSeo/GetRoutineRules/GetRulesLink");
			string Href_Rule = Tool.GetAdminSeoRuleXML("AdminSeo/GetRoutineRules/GetRulesA");
			ArrayList hrefArray = new ArrayList();
			// A placeholder at index 0, so the first real result sits at index 1.
			hrefArray.Add("");
			String Html_Value = "";
			String href = "";
			Regex reg;
			Match ma;
			if (Mobile == false)
			{
				reg = new Regex(Regex_Rule, RegexOptions.IgnoreCase | RegexOptions.Compiled);
				ma = reg.Match(content);
				while (ma.Success)
				{
					
					Html_Value = ma.Groups[0].ToString();
					// Group 1 of Href_Rule applied to the current block.
					href = Tool.GetRegex(Href_Rule, Html_Value, 1);
					// Links come HTML-escaped from the page source.
					href = href.Replace("&amp;", "&");
					bool IsLink = Tool.GetRegex(Link_Rule,Html_Value);
					if (IsLink == false)
					{
						// Matches that aren't result links still take a slot under a placeholder
						// host, so later ranks stay aligned with the match order.
						href = "http://error.com/";
					}
					// Unwraps "/url?q=target&sa=" redirect links to the target address.
					if (href.IndexOf("/url?q=") > -1)
					{
						href = System.Web.HttpUtility.UrlDecode(href);
						if (Tool.GetRegex("\\/url\\?q=(.*?)&sa=", href))
						{
							href = Tool.GetRegex("\\/url\\?q=(.*?)&sa=", href,1);
							href = System.Web.HttpUtility.UrlDecode(href);
						}
					}
					//如果是链接过滤地址就转换地址
					if (href.IndexOf("link?url=") > -1 & IsLink)
					{
						// Redirect links are resolved to their real address. The short sleep
						// spaces out these extra requests.
						href = Tool.GetUrl_TZ(href);
						System.Threading.Thread.Sleep(100);
					}
					// Keeps a slot even when resolving returned null.
					if (href == null)
					{
						href = "http://error2.com/";
					}
					hrefArray.Add(href);
					ma = ma.NextMatch();
				}
			}
			else
			{
				
				// In mobile mode, group 1 of the result regex holds the displayed address text
				// rather than a link.
				reg = new Regex(Regex_Rule, RegexOptions.IgnoreCase | RegexOptions.Compiled);
				ma = reg.Match(content);
				while (ma.Success)
				{
					Html_Value = ma.Groups[0].ToString();//当前节点完整的代码
					href = ma.Groups[1].ToString();//div节点里的url代码
					href = href.Replace("\"", "").Replace("<span>", "").Replace("</span>", "").Replace("<", "").Replace(">", "").Replace("https://", "").Trim();
					if (href.IndexOf(" ") > -1)
					{
						href = href.Substring(0, href.IndexOf(" ")).Trim();
					}
					if (href.IndexOf("/") == -1)
					{
						href = "http://" + href + "/";
					}

					hrefArray.Add(href);
					ma = ma.NextMatch();
				}
			}
            
			return hrefArray;
		}
        /// <summary>
        /// control, alpha and showLoadingImage are used only when the overlay is first created.
        /// Later calls ignore them and show the same instance again.
        /// </summary>
        protected void ShowOpaqueLayer(Control control, int alpha, bool showLoadingImage)
		{
			// The overlay is created once and reused. Later calls only show it again.
			if (m_OpaqueLayer == null)
			{
				m_OpaqueLayer = new MyOpaqueLayer(alpha, showLoadingImage);                
				control.Controls.Add(m_OpaqueLayer);

				// The control must be on top of the 
				  // page's controls
				  m_OpaqueLayer.Dock = DockStyle.Fill;
				  m_OpaqueLayer.BringToFront();
			}

			m_OpaqueLayer.Enabled = true;
				 
			m_OpaqueLayer.Visible = true;
		}
		/// <summary>
		/// Only hides the overlay, so the next ShowOpaqueLayer reuses it.
		/// </summary>
		protected void HideOpaqueLayer()
		{
			if (m_OpaqueLayer != null)
			{
				m_OpaqueLayer.Enabled = false;
				m_OpaqueLayer.Visible = false;
			}
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes designer components only on explicit disposal, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(排名));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label_Web_number = new System.Windows.Forms.Label();
			this.label_Key_number = new System.Windows.Forms.Label();
			this.label_progress = new System.Windows.Forms.Label();
			this.label_Log = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.textBox_Web = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox_Key = new System.Windows.Forms.TextBox();
			this.checkBox_Mobile = new System.Windows.Forms.CheckBox();
			this.checkBox_WebClient = new System.Windows.Forms.CheckBox();
			this.checkBox_Https = new System.Windows.Forms.CheckBox();
			this.button_Stop = new System.Windows.Forms.Button();
			this.button_Start = new System.Windows.Forms.Button();
			this.comboBox_Page = new System.Windows.Forms.ComboBox();
			this.textBox_Result = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.button_Save = new System.Windows.Forms.Button();
			this.button_Copy = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.URL1 = new System.Windows.Forms.TextBox();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label_Web_number);
			this.groupBox1.Controls.Add(this.label_Key_number);
			this.groupBox1.Controls.Add(this.label_progress);
			this.groupBox1.Controls.Add(this.label_Log);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.textBox_Web);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.textBox_Key);
			this.groupBox1.Controls.Add(this.checkBox_Mobile);
			this.groupBox1.Controls.Add(this.checkBox_WebClient);
			this.groupBox1.Controls.Add(this.checkBox_Https);
			this.groupBox1.Controls.Add(this.button_Stop);
			this.groupBox1.Controls.Add(this.button_Start);
			this.groupBox1.Controls.Add(this.comboBox_Page);
			this.groupBox1.Location = new System.Drawing.Point(12, 5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(649, 417);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "查询";
			// 
			// label_Web_number
			// 
			this.label_Web_number.AutoSize = true;
			this.label_Web_number.Location = new System.Drawing.Point(379, 318);
			this.label_Web_number.Name = "label_Web_number";
			this.label_Web_number.Size = new System.Drawing.Size(11, 12);
			this.label_Web_number.TabIndex = 62;
			this.label_Web_number.Text = "-";
			// 
			// label_Key_number
			// 
			this.label_Key_number.AutoSize = true;
			this.label_Key_number.Location = new System.Drawing.Point(85, 318);
			this.label_Key_number.Name = "label_Key_number";
			this.label_Key_number.Size = new System.Drawing.Size(11, 12);
			this.label_Key_number.TabIndex = 61;
			this.label_Key_number.Text = "-";
			// 
			// label_progress
			// 
			this.label_progress.AutoSize = true;
			this.label_progress.Location = new System.Drawing.Point(230, 317);
			this.label_progress.Name = "label_progress";
			this.label_progress.Size = new System.Drawing.Size(11, 12);
			this.label_progress.TabIndex = 60;
			this.label_progress.Text = "-";
			// 
			// label_Log
			// 
			this.label_Log.AutoSize = true;
			this.label_Log.ForeColor = System.Drawing.Color.Red;
			this.label_Log.Location = new System.Drawing.Point(183, 351);
			this.label_Log.Name = "label_Log";
			this.label_Log.Size = new System.Drawing.Size(0, 12);
			this.label_Log.TabIndex = 56;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(387, 391);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(17, 12);
			this.label9.TabIndex = 59;
			this.label9.Text = "名";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(283, 391);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(47, 12);
			this.label8.TabIndex = 58;
			this.label8.Text = "查询前:";
			// 
			// textBox_Web
			// 
			this.textBox_Web.Location = new System.Drawing.Point(316, 49);
			this.textBox_Web.Multiline = true;
			this.textBox_Web.Name = "textBox_Web";
			this.textBox_Web.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_Web.Size = new System.Drawing.Size(283, 262);
			this.textBox_Web.TabIndex = 57;
			this.textBox_Web.TextChanged += new System.EventHandler(this.textBox_Web_TextChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(188, 318);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(35, 12);
			this.label5.TabIndex = 56;
			this.label5.Text = "进度:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(314, 318);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(59, 12);
			this.label4.TabIndex = 55;
			this.label4.Text = "共计网站:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 318);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(71, 12);
			this.label3.TabIndex = 54;
			this.label3.Text = "共计关键词:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(317, 25);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(329, 12);
			this.label2.TabIndex = 53;
			this.label2.Text = "网站(一行一个,格式：http://www.baidu.com/或baidu.com):";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(107, 12);
			this.label1.TabIndex = 52;
			this.label1.Text = "关键词(一行一个):";
			// 
			// textBox_Key
			// 
			this.textBox_Key.Location = new System.Drawing.Point(6, 49);
			this.textBox_Key.Multiline = true;
			this.textBox_Key.Name = "textBox_Key";
			this.textBox_Key.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_Key.Size = new System.Drawing.Size(275, 262);
			this.textBox_Key.TabIndex = 50;
			this.textBox_Key.TextChanged += new System.EventHandler(this.textBox_Key_TextChanged);
			// 
			// checkBox_Mobile
			// 
			this.checkBox_Mobile.AutoSize = true;
			this.checkBox_Mobile.Checked = true;
			this.checkBox_Mobile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox_Mobile.Location = new System.Drawing.Point(142, 387);
			this.checkBox_Mobile.Name = "checkBox_Mobile";
			this.checkBox_Mobile.Size = new System.Drawing.Size(60, 16);
			this.checkBox_Mobile.TabIndex = 49;
			this.checkBox_Mobile.Text = "移动版";
			this.checkBox_Mobile.UseVisualStyleBackColor = true;
			this.checkBox_Mobile.CheckedChanged += new System.EventHandler(this.checkBox_Mobile_CheckedChanged);
			// 
			// checkBox_WebClient
			// 
			this.checkBox_WebClient.AutoSize = true;
			this.checkBox_WebClient.Enabled = false;
			this.checkBox_WebClient.Location = new System.Drawing.Point(17, 387);
			this.checkBox_WebClient.Name = "checkBox_WebClient";
			this.checkBox_WebClient.Size = new System.Drawing.Size(120, 16);
			this.checkBox_WebClient.TabIndex = 46;
			this.checkBox_WebClient.Text = "WebClien模式获取";
			this.checkBox_WebClient.UseVisualStyleBackColor = true;
			// 
			// checkBox_Https
			// 
			this.checkBox_Https.AutoSize = true;
			this.checkBox_Https.Enabled = false;
			this.checkBox_Https.Location = new System.Drawing.Point(208, 387);
			this.checkBox_Https.Name = "checkBox_Https";
			this.checkBox_Https.Size = new System.Drawing.Size(54, 16);
			this.checkBox_Https.TabIndex = 42;
			this.checkBox_Https.Text = "Https";
			this.checkBox_Https.UseVisualStyleBackColor = true;
			// 
			// button_Stop
			// 
			this.button_Stop.Location = new System.Drawing.Point(533, 383);
			this.button_Stop.Name = "button_Stop";
			this.button_Stop.Size = new System.Drawing.Size(75, 23);
			this.button_Stop.TabIndex = 29;
			this.button_Stop.Text = "暂停";
			this.button_Stop.UseVisualStyleBackColor = true;
			this.button_Stop.Click += new System.EventHandler(this.button_Stop_Click);
			// 
			// button_Start
			// 
			this.button_Start.Location = new System.Drawing.Point(452, 383);
			this.button_Start.Name = "button_Start";
			this.button_Start.Size = new System.Drawing.Size(75, 23);
			this.button_Start.TabIndex = 27;
			this.button_Start.Text = "自动查询";
			this.button_Start.UseVisualStyleBackColor = true;
			this.button_Start.Click += new System.EventHandler(this.button_Start_Click);
			// 
			// comboBox_Page
			// 
			this.comboBox_Page.Enabled = false;
			this.comboBox_Page.FormattingEnabled = true;
			this.comboBox_Page.Items.AddRange(new object[] {
            "10",
            "20",
            "30",
            "50",
            "100"});
			this.comboBox_Page.Location = new System.Drawing.Point(333, 383);
			this.comboBox_Page.Name = "comboBox_Page";
			this.comboBox_Page.Size = new System.Drawing.Size(48, 20);
			this.comboBox_Page.TabIndex = 12;
			this.comboBox_Page.Text = "10";
			// 
			// textBox_Result
			// 
			this.textBox_Result.Location = new System.Drawing.Point(6, 53);
			this.textBox_Result.Multiline = true;
			this.textBox_Result.Name = "textBox_Result";
			this.textBox_Result.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_Result.Size = new System.Drawing.Size(637, 302);
			this.textBox_Result.TabIndex = 0;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.button_Save);
			this.groupBox3.Controls.Add(this.button_Copy);
			this.groupBox3.Controls.Add(this.label6);
			this.groupBox3.Controls.Add(this.textBox_Result);
			this.groupBox3.Location = new System.Drawing.Point(12, 434);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(649, 364);
			this.groupBox3.TabIndex = 7;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "排名结果";
			// 
			// button_Save
			// 
			this.button_Save.Location = new System.Drawing.Point(533, 20);
			this.button_Save.Name = "button_Save";
			this.button_Save.Size = new System.Drawing.Size(75, 23);
			this.button_Save.TabIndex = 57;
			this.button_Save.Text = "导出结果";
			this.button_Save.UseVisualStyleBackColor = true;
			this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
			// 
			// button_Copy
			// 
			this.button_Copy.Location = new System.Drawing.Point(452, 20);
			this.button_Copy.Name = "button_Copy";
			this.button_Copy.Size = new System.Drawing.Size(75, 23);
			this.button_Copy.TabIndex = 56;
			this.button_Copy.Text = "复制结果";
			this.button_Copy.UseVisualStyleBackColor = true;
			this.button_Copy.Click += new System.EventHandler(this.button_Copy_Click);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(15, 29);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(59, 12);
			this.label6.TabIndex = 55;
			this.label6.Text = "结果统计:";
			// 
			// URL1
			// 
			this.URL1.Location = new System.Drawing.Point(6, 20);
			this.URL1.Name = "URL1";
			this.URL1.Size = new System.Drawing.Size(592, 21);
			this.URL1.TabIndex = 7;
			// 
			// webBrowser1
			// 
			this.webBrowser1.Location = new System.Drawing.Point(17, 63);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(581, 688);
			this.webBrowser1.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.URL1);
			this.groupBox2.Controls.Add(this.webBrowser1);
			this.groupBox2.Location = new System.Drawing.Point(667, 7);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(607, 757);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "查询预览";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(7, 48);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(191, 12);
			this.label7.TabIndex = 8;
			this.label7.Text = "*查询过程中浏览器预览内容不可点";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(836, 777);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(437, 12);
			this.label10.TabIndex = 8;
			this.label10.Text = "* 神马关键词查询工具(v1.0) 更新时间：2018-3-23 版权与技术支持QQ：10000001";
			// 
			// 排名
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1286, 805);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "排名";
			this.Text = "神马关键词排名查询V1.0 (技术支持QQ：10000001)  ";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
