using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ZALRIRO.UI.Sources.UI.Core
{
    /// <summary>
    /// Shows a message written in HTML as plain text: line breaks for &lt;br&gt; and &lt;/p&gt;, links for &lt;a href&gt;;
    /// a link "javascript:window.external.Method('arg')" calls that method of the ScriptingObject. Style (CSS) is kept
    /// but not applied.
    /// </summary>
    public class ObleniaHtmlControl : UserControl
    {
        internal const string ScriptCall = "javascript:window.external.";

        private static readonly Regex rxTag = new Regex(@"<(/?)(\w+)([^>]*)>");
        private static readonly Regex rxHref = new Regex(@"href\s*=\s*(?:""(?<v>[^""]*)""|'(?<v>[^']*)'|(?<v>[^\s>]+))", RegexOptions.IgnoreCase);
        private static readonly Regex rxCall = new Regex(@"^(?<m>\w+)\((?:'(?<a>[^']*)',?\s*)*\)");

        private readonly LinkLabel _text = new LinkLabel();
        private string _message;

        public ObleniaHtmlControl()
        {
            _text.Dock = DockStyle.Fill;
            Padding = new Padding(10); // around the label: Mono's LinkLabel clips a text it pads itself
            _text.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e) { Follow(e.Link.LinkData as string, ScriptingObject); };
            Controls.Add(_text);
        }

        public string Style { get; set; }

        public object ScriptingObject { get; set; }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                Render(_text, value);
            }
        }

        /// <summary>Puts the text and the links of html into the label.</summary>
        internal static void Render(LinkLabel label, string html)
        {
            StringBuilder text = new StringBuilder();
            List<LinkLabel.Link> links = new List<LinkLabel.Link>();
            string href = null;
            int start = 0, pos = 0;
            html = html ?? string.Empty;
            foreach (Match m in rxTag.Matches(html))
            {
                text.Append(WebUtility.HtmlDecode(html.Substring(pos, m.Index - pos)));
                pos = m.Index + m.Length;
                string name = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Value == "/";
                if (name == "br" || (name == "p" && closing))
                    text.Append('\n');
                else if (name == "a" && !closing)
                {
                    Match h = rxHref.Match(m.Groups[3].Value);
                    href = h.Success ? h.Groups["v"].Value : null;
                    start = text.Length;
                }
                else if (name == "a" && href != null)
                {
                    links.Add(new LinkLabel.Link(start, text.Length - start, href));
                    href = null;
                }
            }
            text.Append(WebUtility.HtmlDecode(html.Substring(pos)));
            label.Text = text.ToString();
            label.Links.Clear();
            foreach (LinkLabel.Link l in links)
                label.Links.Add(l);
        }

        /// <summary>Calls the method a script link names on the scripting object.</summary>
        internal static void Follow(string href, object scriptingObject)
        {
            if (href == null || scriptingObject == null || !href.StartsWith(ScriptCall))
                return;
            Match m = rxCall.Match(href.Substring(ScriptCall.Length));
            List<object> args = new List<object>();
            foreach (Capture c in m.Groups["a"].Captures)
                args.Add(c.Value);
            scriptingObject.GetType().GetMethod(m.Groups["m"].Value).Invoke(scriptingObject, args.ToArray());
        }
    }
}
