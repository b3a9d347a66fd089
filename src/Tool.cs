/*
 * Holds stateless helpers for splitting and cleaning text, reducing a URL to its main domain,
 * case-insensitive regex tests and group extraction, reading one node of AdminSeo.xml beside the
 * executable, and reading the target of a redirect without following it.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace CPaiMing {
    public static class Tool {
        /// <summary>
        /// 两段式后缀,取主域名时要多保留一级
        /// </summary>
        private static readonly string[] TwoPartSuffix = { "com.cn", "net.cn", "org.cn", "gov.cn", "edu.cn" };
        /// <summary>
        /// 按分隔符分割字符串,空内容返回空数组
        /// </summary>
        public static string[] SplitString(string content, string separator) {
            // "".Split would give one empty piece, so this check is what makes empty text yield no
            // pieces at all.
            if (content == "") {
                return new string[0];
            }
            // StringSplitOptions.None keeps blank pieces, e.g. "a\n\nb" gives "a", "", "b".
            return content.Split(new string[] { separator }, StringSplitOptions.None);
        }
        /// <summary>
        /// 去掉换行
        /// </summary>
        public static string NoNewline(string content) {
            // Removing each character on its own clears "\r\n" as well as a lone "\r" or "\n".
            return content.Replace("\r", "").Replace("\n", "");
        }
        /// <summary>
        /// 获取主域名,例 http://www.baidu.com/ 返回 baidu.com
        /// </summary>
        public static string GetTopLevelDomain(string url) {
            string host = url.Trim();
            int scheme = host.IndexOf("://");
            if (scheme > -1) {
                host = host.Substring(scheme + 3);
            }
            int end = host.IndexOfAny(new char[] { '/', '?', '#', ':' });
            if (end > -1) {
                host = host.Substring(0, end);
            }
            string[] labels = host.Split('.');
            int keep = 2;
            // The suffix compare is case-sensitive, so only lower-case endings such as "com.cn"
            // keep three labels; "m.a.com.cn" splits into four labels, so it keeps three and gives
            // "a.com.cn".
            if (labels.Length > 2 && Array.IndexOf(TwoPartSuffix, labels[labels.Length - 2] + "." + labels[labels.Length - 1]) > -1) {
                keep = 3;
            }
            if (labels.Length <= keep) {
                // A host with no more labels than kept, such as "baidu.com", comes back unchanged.
                return host;
            }
            return string.Join(".", labels, labels.Length - keep, keep);
        }
        /// <summary>
        /// 是否匹配正则
        /// </summary>
        public static bool GetRegex(string pattern, string content) {
            // The pattern comes first here, the reverse of Regex.IsMatch's argument order.
            return Regex.IsMatch(content, pattern, RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// 返回第一个匹配的指定分组,没有匹配返回""
        /// </summary>
        public static string GetRegex(string pattern, string content, int group) {
            // With no match, the group's Value is "", which is the empty result callers get.
            return Regex.Match(content, pattern, RegexOptions.IgnoreCase).Groups[group].Value;
        }
        /// <summary>
        /// 读取程序目录下规则文件AdminSeo.xml中指定节点的内容
        /// </summary>
        /// <param name="path">节点路径,例 AdminSeo/GetRules/GetSMRankCN/Regex</param>
        public static string GetAdminSeoRuleXML(string path) {
            XmlDocument doc = new XmlDocument();
            // The file is loaded again on every call and is resolved against the program's base
            // directory, not the current directory.
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AdminSeo.xml"));
            // A path that matches no node makes SelectSingleNode return null, so InnerText throws.
            return doc.SelectSingleNode(path).InnerText;
        }
        /// <summary>
        /// 获取跳转链接的真实地址,失败返回null
        /// </summary>
        public static string GetUrl_TZ(string url) {
            try {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                // With redirects off, the 3xx response itself is returned and its Location header
                // is read; a plain 2xx response has no Location and gives null.
                req.AllowAutoRedirect = false;
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse()) {
                    return res.Headers["Location"];
                }
            }
            catch (Exception) {
                // Error statuses make GetResponse throw, so they also end here as null.
                return null;
            }
        }
    }
}
