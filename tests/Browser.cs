using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;

// Drives the site as a browser does: GET a page, fill its form, post it with the clicked button's __action value.
public sealed class Browser : IDisposable
{
	public static readonly Uri Base = new Uri(Environment.GetEnvironmentVariable("TEST_BASE_URL") ?? "http://127.0.0.1:8081/");
	static int counter;
	readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
	List<Input> inputs = new List<Input>();

	public Uri Url { get; private set; }
	public string Html { get; private set; }
	public string Title => Decode(Regex.Match(Html, "<title>(.*?)</title>").Groups[1].Value);

	// A Template ID no other test uses.
	public static string NewId(string prefix) => prefix + DateTime.Now.ToString("HHmmss") + Interlocked.Increment(ref counter);

	public Browser Get(string url) => Load(client.GetAsync(new Uri(Url ?? Base, url)));

	// Follows the start page's link with this text.
	public Browser Start(string linkText)
	{
		Get("/");
		var link = Regex.Match(Html, "<a href=\"([^\"]*)\">" + Regex.Escape(linkText) + "</a>");
		if (!link.Success) throw new InvalidOperationException("No link " + linkText + " in\n" + Html);
		return Get(Decode(link.Groups[1].Value));
	}

	public Browser Set(string name, string value)
	{
		Find(name, i => i.Type == "text" && !i.Disabled).Value = value;
		return this;
	}

	public Browser Check(string name, bool on)
	{
		Find(name, i => i.Type == "checkbox" && !i.Disabled).Checked = on;
		return this;
	}

	// Picks the grid row (radio) with this key.
	public Browser Pick(string grid, string key)
	{
		foreach (var i in inputs.Where(i => i.Type == "radio" && i.Name.Contains(grid)))
			i.Checked = i.Value == key;
		if (!inputs.Any(i => i.Type == "radio" && i.Name.Contains(grid) && i.Checked))
			throw new InvalidOperationException("No row " + key + " in " + grid + "\n" + Html);
		return this;
	}

	// Clicks the enabled button whose text is what or whose __action value holds what (and ends with |key).
	public Browser Click(string what, string key = null)
	{
		var b = Buttons().FirstOrDefault(x => x.Text == what && (key == null || x.Value.EndsWith("|" + key)))
			?? Buttons().FirstOrDefault(x => x.Value.Contains(what) && (key == null || x.Value.EndsWith("|" + key)));
		if (b == null || b.Disabled) throw new InvalidOperationException("No enabled button " + what + " " + key + " in\n" + Html);
		return Send(b.Value);
	}

	// Posts the form with this __action value, as a button holding it would.
	public Browser Send(string action)
	{
		var form = Regex.Match(Html, "<form method=\"post\" action=\"([^\"]*)\"").Groups[1].Value;
		var fields = inputs.Where(i => !i.Disabled && (i.Type == "text" || i.Type == "hidden" || i.Checked))
			.Select(i => new KeyValuePair<string, string>(i.Name, i.Value)).ToList();
		fields.Add(new KeyValuePair<string, string>("__action", action));
		return Load(client.PostAsync(new Uri(Url, Decode(form)), new FormUrlEncodedContent(fields)));
	}

	// Creates a template on the Create Address Template page.
	public Browser CreateTemplate(string id) => Start("Create Address Template").Set("ebTemplateID", id).Set("ebDesc", "d " + id).Click("Save");

	// Opens the template with this ID from the lookup's results (the info viewer).
	public Browser OpenTemplate(string id)
	{
		Start("Lookup Address Templates").Set("ebTemplateID", id).Click("Search");
		return Click("Open", Rows("gdLookupAddrTmplt").Single(r => r[0] == id.ToUpper()).Last());
	}

	// Adds a service on the template page: Add, type the definition, Load, set the name/value pairs, Save.
	public Browser AddService(string service, string district, string cls, params string[] nameValues)
	{
		Click("Add").Set("ebService", service).Set("ebDistrict", district).Set("ebAccountClass", cls).Click("Load");
		for (int i = 0; i < nameValues.Length; i += 2) Set(nameValues[i], nameValues[i + 1]);
		Click("Save");
		if (!Url.AbsolutePath.EndsWith("ManageAddressTemplate.aspx")) throw new InvalidOperationException("Service not saved: " + Messages + "\n" + Html);
		return this;
	}

	public string Value(string name) => Find(name, i => true).Value;
	public bool Disabled(string name) => Find(name, i => true).Disabled;
	public bool Has(string name) => inputs.Any(i => Matches(i, name));
	public bool Checked(string name) => Find(name, i => i.Type == "checkbox").Checked;

	// The visible texts of the page's buttons; (disabled) ones end with " (disabled)".
	public IList<string> ButtonTexts => Buttons().Select(b => b.Text + (b.Disabled ? " (disabled)" : "")).ToList();

	// Every message on the page (validation messages beside boxes and the top message).
	public string Messages => string.Join("\n", Regex.Matches(Html, "<span class=\"validation\"[^>]*>(.*?)</span>|<p class=\"message\"[^>]*>(.*?)</p>")
		.Cast<Match>().Select(m => Decode(m.Groups[1].Value + m.Groups[2].Value)));

	// The validation message shown right after this box (before the next box), or "".
	public string MessageBeside(string name)
	{
		var at = Html.IndexOf("name=\"" + Find(name, i => true).Name + "\"", StringComparison.Ordinal);
		var next = Html.IndexOf("<input", at + 1, StringComparison.Ordinal);
		var m = Regex.Match(Html.Substring(at, (next < 0 ? Html.Length : next) - at), "<span class=\"validation\"[^>]*>(.*?)</span>");
		return Decode(m.Groups[1].Value);
	}

	// The text of the element with this id suffix (tags stripped).
	public string Text(string id) => Strip(Regex.Match(Html, "<(\\w+) id=\"[^\"]*" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>").Groups[2].Value);

	// The data rows of the table whose id holds table: cell texts, then the row's key (from its buttons or radio) if any.
	public IList<string[]> Rows(string table)
	{
		var t = Regex.Match(Html, "<table[^>]* id=\"[^\"]*" + Regex.Escape(table) + "\"[^>]*>(.*?)</table>", RegexOptions.Singleline);
		if (!t.Success) throw new InvalidOperationException("No table " + table + " in\n" + Html);
		return Regex.Matches(t.Groups[1].Value, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
			.Where(r => r.Value.Contains("<td"))
			.Select(r => Regex.Matches(r.Value, "<td[^>]*>(.*?)</td>").Cast<Match>().Select(c => Strip(c.Groups[1].Value))
				.Concat(Regex.Matches(r.Value, "value=\"[^\"]*?\\|?(\\d+)\"").Cast<Match>().Select(k => k.Groups[1].Value).Take(1))
				.ToArray())
			.ToList();
	}

	public void Dispose() => client.Dispose();

	Browser Load(System.Threading.Tasks.Task<HttpResponseMessage> request)
	{
		var response = request.GetAwaiter().GetResult();
		Url = response.RequestMessage.RequestUri;
		Html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
		if (!response.IsSuccessStatusCode) throw new InvalidOperationException((int)response.StatusCode + " from " + Url + "\n" + Html);
		inputs = Regex.Matches(Html, "<input ([^>]*)>").Cast<Match>().Select(m => new Input(Attributes(m.Groups[1].Value))).ToList();
		return this;
	}

	IEnumerable<Input> Buttons() => Regex.Matches(Html, "<button ([^>]*)>(.*?)</button>").Cast<Match>().Select(m =>
	{
		var a = Attributes(m.Groups[1].Value);
		return new Input(a) { Type = "button", Text = Strip(m.Groups[2].Value) };
	});

	Input Find(string name, Func<Input, bool> kind) => inputs.FirstOrDefault(i => Matches(i, name) && kind(i))
		?? throw new InvalidOperationException("No input " + name + " in\n" + Html);

	static bool Matches(Input i, string name) => i.Name == name || i.Name.EndsWith("$" + name);

	static Dictionary<string, string> Attributes(string tag) => Regex.Matches(tag, "([\\w-]+)=\"([^\"]*)\"").Cast<Match>()
		.GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => Decode(g.First().Groups[2].Value));

	static string Strip(string html) => Decode(Regex.Replace(html, "<[^>]*>", "")).Trim();
	static string Decode(string s) => WebUtility.HtmlDecode(s);

	sealed class Input
	{
		public Input(Dictionary<string, string> a)
		{
			a.TryGetValue("type", out var type);
			a.TryGetValue("name", out var name);
			a.TryGetValue("value", out var value);
			Type = type; Name = name ?? ""; Value = value ?? "";
			Disabled = a.ContainsKey("disabled");
			Checked = a.ContainsKey("checked");
		}
		public string Type, Name, Value, Text;
		public bool Disabled, Checked;
	}
}
