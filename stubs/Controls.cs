// Stand-in for the application platform (Welririx.UI.Web.Controls), which is not to be had: the
// controls that the views use, rendered as plain HTML whose buttons post the action to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls {

	/// <summary>Base of the platform's controls: the state kept between requests and the posted value.</summary>
	public class WelririxControl : WebControl {
		private string m_sBindingPath = "";
		/// <summary>The applet set the value in this request, so it wins over the binding.</summary>
		internal bool ValueSet;
		internal bool Posted;

		public string BindingPath {
			get { return m_sBindingPath; }
			set { m_sBindingPath = value ?? ""; }
		}

		internal bool Running {
			get {
				Page page = Page as Page;
				return page != null && page.Running;
			}
		}

		internal bool Usable { get { return IsEnabled && Visible; } }

		internal virtual object Value { get { return null; } }

		internal virtual void ShowValue(object p_objValue) { }

		/// <summary>The properties that the control keeps between requests.</summary>
		internal virtual string[] Kept { get { return new string[] { "Visible", "Enabled" }; } }

		internal virtual void SaveState(Dictionary<string, object> p_objState) {
			foreach(string name in Kept) p_objState[name] = GetType().GetProperty(name).GetValue(this, null);
		}

		internal virtual void LoadState(Dictionary<string, object> p_objState) {
			foreach(string name in Kept) GetType().GetProperty(name).SetValue(this, p_objState[name], null);
		}

		internal virtual void LoadPosted(NameValueCollection p_objForm) { }

		internal virtual Result RunAction(ChildVisualApplet p_objApplet, string p_sKind, string p_sArgument) { return Result.Success; }

		internal static string ActionButton(string p_sAction, string p_sText, bool p_bEnabled) {
			return "<button type=\"submit\" name=\"__action\" value=\"" + HttpUtility.HtmlAttributeEncode(p_sAction) + "\""
				+ (p_bEnabled ? "" : " disabled=\"disabled\"") + ">" + p_sText + "</button>";
		}

		protected string ActionButton(string p_sKind, string p_sArgument, string p_sText) {
			return ActionButton(p_sKind + "|" + UniqueID + "|" + p_sArgument, p_sText, Usable);
		}

		/// <summary>Turns {img:path} into an image of the site.</summary>
		protected string Images(string p_sText) {
			return Regex.Replace(p_sText, @"\{img:([^}]*)\}", m => "<img src=\"" + ResolveUrl("~/" + m.Groups[1].Value.Replace('\\', '/')) + "\" alt=\"\"/>");
		}
	}

	public class EditBox : WelririxControl {
		public enum TextFormats { Text, Numeric, Integer }
		private string m_sText = "";
		internal string Message;

		public string Text {
			get { return m_sText; }
			set {
				m_sText = value ?? "";
				if(Running) ValueSet = true;
			}
		}

		public string Caption { get; set; }
		public bool Required { get; set; }
		public TextFormats TextFormat { get; set; }
		public string Minimum { get; set; }
		public string Maximum { get; set; }
		public string PopupEvent { get; set; }
		public string TextChangeEvent { get; set; }

		internal override object Value { get { return m_sText; } }

		internal override void ShowValue(object p_objValue) { m_sText = Converter.CastToString(p_objValue); }

		internal override string[] Kept { get { return new string[] { "Visible", "Enabled", "Text" }; } }

		internal override void LoadPosted(NameValueCollection p_objForm) {
			Posted = Usable && p_objForm[UniqueID] != null;
			if(Posted) m_sText = p_objForm[UniqueID];
		}

		internal override Result RunAction(ChildVisualApplet p_objApplet, string p_sKind, string p_sArgument) {
			return p_objApplet.Invoke(p_sKind == "pop" ? PopupEvent : TextChangeEvent);
		}

		/// <summary>Required, number format, minimum and maximum; null when the text passes.</summary>
		internal string Validate() {
			string text = m_sText.Trim();
			double number;
			if(!Usable) return null;
			if(text.Length == 0) return Required ? "A value is required." : null;
			if(TextFormat == TextFormats.Text) return null;
			if(!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return "Enter a number.";
			if(TextFormat == TextFormats.Integer && number != Math.Floor(number)) return "Enter a whole number.";
			if(!string.IsNullOrEmpty(Minimum) && number < Converter.CastToDouble(Minimum)) return "The least allowed is " + Minimum + ".";
			if(!string.IsNullOrEmpty(Maximum) && number > Converter.CastToDouble(Maximum)) return "The most allowed is " + Maximum + ".";
			return null;
		}

		protected override void Render(HtmlTextWriter p_objWriter) {
			ChildVisualApplet applet = ((Page)Page).Applet;
			bool focus = applet.FocusID == ID || applet.FocusID == ClientID;
			p_objWriter.Write(string.IsNullOrEmpty(Caption) ? "<span>" : "<div><label for=\"" + ClientID + "\">" + HttpUtility.HtmlEncode(Caption) + "</label> ");
			p_objWriter.Write("<input type=\"text\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(m_sText) + "\""
				+ (IsEnabled ? "" : " disabled=\"disabled\"") + (focus ? " autofocus=\"autofocus\"" : "") + (ToolTip.Length > 0 ? " title=\"" + HttpUtility.HtmlAttributeEncode(ToolTip) + "\"" : "") + "/>");
			if(!string.IsNullOrEmpty(PopupEvent)) p_objWriter.Write(ActionButton("pop", "", "..."));
			if(!string.IsNullOrEmpty(TextChangeEvent)) p_objWriter.Write(ActionButton("chg", "", "Check"));
			if(Message != null) p_objWriter.Write(" <span class=\"validation\" style=\"color:red\">" + HttpUtility.HtmlEncode(Message) + "</span> ");
			p_objWriter.Write(string.IsNullOrEmpty(Caption) ? "</span>" : "</div>");
		}
	}

	/// <summary>Text (HTML), optionally with a click event naming an applet method.</summary>
	public class Label : WelririxControl {
		private string m_sText = "";

		public string Text {
			get { return m_sText; }
			set { m_sText = value ?? ""; }
		}

		public string ClickEvent { get; set; }

		internal override string[] Kept { get { return new string[] { "Visible", "Enabled", "Text" }; } }

		internal override Result RunAction(ChildVisualApplet p_objApplet, string p_sKind, string p_sArgument) {
			return p_objApplet.Invoke(ClickEvent);
		}

		protected override void Render(HtmlTextWriter p_objWriter) {
			p_objWriter.Write(string.IsNullOrEmpty(ClickEvent) ? "<span id=\"" + ClientID + "\">" + m_sText + "</span> " : ActionButton("lbl", "", m_sText));
		}
	}

	public class CheckBox : WelririxControl {
		public bool Checked { get; set; }
		public string Caption { get; set; }

		internal override object Value { get { return Checked; } }

		internal override void ShowValue(object p_objValue) { Checked = p_objValue is bool && (bool)p_objValue; }

		internal override string[] Kept { get { return new string[] { "Visible", "Enabled", "Checked" }; } }

		/// <summary>A shown check box posts its name in "__checkboxes"; its own field only when checked.</summary>
		internal override void LoadPosted(NameValueCollection p_objForm) {
			Posted = Usable && Array.IndexOf(p_objForm.GetValues("__checkboxes") ?? new string[0], UniqueID) >= 0;
			if(Posted) Checked = p_objForm[UniqueID] != null;
		}

		protected override void Render(HtmlTextWriter p_objWriter) {
			p_objWriter.Write("<div><label><input type=\"checkbox\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"on\""
				+ (Checked ? " checked=\"checked\"" : "") + (IsEnabled ? "" : " disabled=\"disabled\"") + "/> " + HttpUtility.HtmlEncode(Caption ?? "") + "</label>"
				+ (Usable ? "<input type=\"hidden\" name=\"__checkboxes\" value=\"" + UniqueID + "\"/>" : "") + "</div>");
		}
	}

	/// <summary>A button running an applet method (EventName) or a predefined action.</summary>
	public class Button : WelririxControl {
		public enum PredefinedButtons { None, Refresh, Cancel, Save }

		public string Text { get; set; }
		public string EventName { get; set; }
		public PredefinedButtons PredefinedType { get; set; }
		public bool ValidatesPageControls { get; set; }

		internal override Result RunAction(ChildVisualApplet p_objApplet, string p_sKind, string p_sArgument) {
			if(ValidatesPageControls && !p_objApplet.ValidatePageControls()) return Result.Success;
			switch(PredefinedType) {
				case PredefinedButtons.Save:
					return p_objApplet.DefaultUpdateRule();
				case PredefinedButtons.Refresh:
					return p_objApplet.Refresh();
				case PredefinedButtons.Cancel:
					return p_objApplet.Close();
				default:
					return p_objApplet.Invoke(EventName);
			}
		}

		protected override void Render(HtmlTextWriter p_objWriter) {
			p_objWriter.Write(ActionButton("btn", "", HttpUtility.HtmlEncode(string.IsNullOrEmpty(Text) ? PredefinedType.ToString() : Text)) + " ");
		}
	}

	/// <summary>A bar of Buttons; it keeps the buttons the applet put into it.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class NavigationBar : WelririxControl {
		public class NavigationBarItems {
			private readonly NavigationBar m_objBar;

			internal NavigationBarItems(NavigationBar p_objBar) { m_objBar = p_objBar; }

			public void RemoveAt(int p_iIndex) { m_objBar.Controls.RemoveAt(p_iIndex); }

			public void AddButtonAt(int p_iIndex, Button p_objButton) {
				if(p_objButton.ID == null) p_objButton.ID = m_objBar.ID + p_objButton.PredefinedType + p_iIndex;
				m_objBar.Controls.AddAt(p_iIndex, p_objButton);
			}
		}

		public NavigationBarItems Items { get { return new NavigationBarItems(this); } }

		protected override void AddParsedSubObject(object p_objChild) {
			if(p_objChild is Button) base.AddParsedSubObject(p_objChild);
		}

		internal override void SaveState(Dictionary<string, object> p_objState) {
			base.SaveState(p_objState);
			List<Button> buttons = new List<Button>();
			foreach(Button button in Controls) buttons.Add(Copy(button));
			p_objState["Buttons"] = buttons;
		}

		internal override void LoadState(Dictionary<string, object> p_objState) {
			base.LoadState(p_objState);
			Controls.Clear();
			foreach(Button button in (List<Button>)p_objState["Buttons"]) Controls.Add(Copy(button));
		}

		private static Button Copy(Button p_objButton) {
			return new Button { ID = p_objButton.ID, Text = p_objButton.Text, EventName = p_objButton.EventName, PredefinedType = p_objButton.PredefinedType,
				ValidatesPageControls = p_objButton.ValidatesPageControls, Enabled = p_objButton.Enabled, Visible = p_objButton.Visible };
		}

		protected override void Render(HtmlTextWriter p_objWriter) {
			p_objWriter.Write("<div class=\"navbar\">");
			RenderChildren(p_objWriter);
			p_objWriter.Write("</div>\n");
		}
	}

	[ParseChildren(false), PersistChildren(true)]
	public class GroupArea : WelririxControl {
		public enum AutoLayoutStyle { NewRow, NewColumn }

		public string Title { get; set; }
		public string IconUrl { get; set; }
		public bool IndentAutoLayout { get; set; }
		public AutoLayoutStyle LayoutStyle { get; set; }
		public bool FollowsBottomEdge { get; set; }

		internal override string[] Kept { get { return new string[] { "Visible", "Enabled", "Title", "IconUrl" }; } }

		protected override void Render(HtmlTextWriter p_objWriter) {
			p_objWriter.Write("<fieldset id=\"" + ClientID + "\">");
			if(!string.IsNullOrEmpty(Title) || !string.IsNullOrEmpty(IconUrl)) {
				p_objWriter.Write("<legend>" + (string.IsNullOrEmpty(IconUrl) ? "" : Images("{img:" + IconUrl + "}")) + HttpUtility.HtmlEncode(Title ?? "") + "</legend>");
			}
			RenderChildren(p_objWriter);
			p_objWriter.Write("</fieldset>\n");
		}
	}

	/// <summary>Holds the user control that the applet swaps in.</summary>
	public class UserControlContainer : System.Web.UI.Control {
		internal void Show(string p_sUrl) {
			Controls.Clear();
			System.Web.UI.Control view = Page.LoadControl("~/" + p_sUrl);
			view.ID = ID + "View";
			Controls.Add(view);
		}
	}

	/// <summary>A text template: renders its format, {img:path} an image and {0} its children.</summary>
	public class TextTemplate : WelririxControl {
		internal string Format = "{0}";

		protected override void Render(HtmlTextWriter p_objWriter) {
			int children = Format.IndexOf("{0}");
			p_objWriter.Write("<br/>" + Images(children < 0 ? Format : Format.Substring(0, children)));
			RenderChildren(p_objWriter);
			if(children >= 0) p_objWriter.Write(Images(Format.Substring(children + 3)));
		}
	}

	/// <summary>Criteria, the results grid and the bar "SearchDefaultNavBar" with Search and Select.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class SearchGridLayout : System.Web.UI.Control {
		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			NavigationBar bar = new NavigationBar { ID = "SearchDefaultNavBar" };
			bar.Controls.Add(new Button { ID = "SearchSearchButton", Text = "Search", EventName = "PerformSearch" });
			bar.Controls.Add(new Button { ID = "SearchSelectButton", Text = "Select", EventName = "SearchSelectButtonClicked" });
			Controls.AddAt(0, bar);
		}
	}

	public class GridColumn : System.Web.UI.Control {
		public string DataField { get; set; }
		public string HeaderText { get; set; }
	}

	/// <summary>What a grid holds: its data source, selected rows and deleted keys.</summary>
	public class GridState {
		private readonly ArrayList m_objSelectedRows = new ArrayList();
		private readonly ArrayList m_objDeletedKeys = new ArrayList();

		public object DataSource { get; internal set; }
		public ArrayList SelectedRows { get { return m_objSelectedRows; } }
		public ArrayList DeletedKeys { get { return m_objDeletedKeys; } }

		/// <summary>The grid shows its data source afresh each time it renders.</summary>
		public Result Refresh(bool p_bRebind) { return Result.Success; }

		public class GridCell {
			public object Value { get; internal set; }
		}

		public class GridRow {
			public readonly Dictionary<string, GridCell> Cells = new Dictionary<string, GridCell>(StringComparer.OrdinalIgnoreCase);
			internal object Key;
			internal object Item;

			internal GridRow(Dictionary<string, object> p_objRow) {
				foreach(KeyValuePair<string, object> cell in p_objRow) Cells[cell.Key] = new GridCell { Value = cell.Value };
			}
		}
	}

	/// <summary>
	/// A grid of GridColumns over a component collection (BindingPath, property paths) or search rows
	/// ("Table.Column"), with row actions Add, Edit, Delete, Open, select, and up/down on OrderIndexColumn.
	/// </summary>
	[ParseChildren(false), PersistChildren(true)]
	public class Grid : WelririxControl {
		public string KeyField { get; set; }
		public string OrderIndexColumn { get; set; }
		public string SortColumn { get; set; }
		public string AddEvent { get; set; }
		public string EditEvent { get; set; }
		public string DeleteEvent { get; set; }
		public string OpenApplet { get; set; }
		public bool Selectable { get; set; }

		internal override string[] Kept { get { return new string[] { "Visible", "Enabled", "OrderIndexColumn", "SortColumn" }; } }

		internal GridState State {
			get {
				ChildVisualApplet applet = ((Page)Page).Applet;
				GridState state;
				if(!applet.Grids.TryGetValue(ID, out state)) applet.Grids[ID] = state = new GridState();
				if(BindingPath.Length > 0) state.DataSource = applet.CompList.GetByID(BindingPath);
				return state;
			}
		}

		private List<GridColumn> Columns {
			get { return Welririx.UI.Web.Controls.Page.FindAll<GridColumn>(this); }
		}

		/// <summary>The columns' fields and the key field.</summary>
		internal List<string> DataFields {
			get {
				List<string> fields = Columns.ConvertAll(c => c.DataField);
				if(!fields.Contains(KeyField)) fields.Add(KeyField);
				return fields;
			}
		}

		/// <summary>The rows in the order shown: by OrderIndexColumn, else by the SortColumn's field.</summary>
		private List<GridState.GridRow> Rows() {
			List<GridState.GridRow> rows = new List<GridState.GridRow>();
			object source = State.DataSource;
			if(source is List<GridState.GridRow>) {
				rows.AddRange((List<GridState.GridRow>)source);
				rows.ForEach(r => r.Key = r.Cells[KeyField].Value);
			}
			else if(source is IEnumerable) {
				foreach(object item in (IEnumerable)source) {
					Dictionary<string, object> cells = new Dictionary<string, object>();
					foreach(string field in DataFields) cells[field] = Binding.Get(item, field);
					rows.Add(new GridState.GridRow(cells) { Key = Binding.Get(item, KeyField), Item = item });
				}
			}
			GridColumn sort = Columns.Find(c => c.ID == SortColumn);
			string order = !string.IsNullOrEmpty(OrderIndexColumn) ? OrderIndexColumn : sort == null ? null : sort.DataField;
			if(order != null) {
				List<GridState.GridRow> sorted = new List<GridState.GridRow>(rows);
				rows.Sort((a, b) => {
					int compared = Converter.CastToDouble(a.Cells[order].Value).CompareTo(Converter.CastToDouble(b.Cells[order].Value));
					return compared != 0 ? compared : sorted.IndexOf(a).CompareTo(sorted.IndexOf(b));
				});
			}
			return rows;
		}

		internal override void LoadPosted(NameValueCollection p_objForm) {
			string selected = p_objForm[UniqueID + "$sel"];
			if(selected == null) return;
			State.SelectedRows.Clear();
			GridState.GridRow row = Rows().Find(r => Converter.CastToString(r.Key) == selected);
			if(row != null) State.SelectedRows.Add(row);
		}

		internal override Result RunAction(ChildVisualApplet p_objApplet, string p_sKind, string p_sArgument) {
			List<GridState.GridRow> rows = Rows();
			int index = rows.FindIndex(r => Converter.CastToString(r.Key) == p_sArgument);
			object key = index < 0 ? null : rows[index].Key;
			switch(p_sKind) {
				case "add":
					return p_objApplet.Invoke(AddEvent);
				case "edit":
					return p_objApplet.Invoke(EditEvent, key);
				case "del":
					State.DeletedKeys.Clear();
					State.DeletedKeys.Add(key);
					return p_objApplet.Invoke(DeleteEvent);
				case "open":
					if(index < 0) return Result.Success;
					return p_objApplet.OpenInfoViewer(OpenApplet, Converter.CastToInt(key), rows.ConvertAll(r => (object)Converter.CastToInt(r.Key)));
				default:
					int other = p_sKind == "up" ? index - 1 : index + 1;
					if(index < 0 || other < 0 || other >= rows.Count) return Result.Success;
					rows.Reverse(Math.Min(index, other), 2);
					for(int i = 0; i < rows.Count; i++) rows[i].Item.GetType().GetProperty(OrderIndexColumn).SetValue(rows[i].Item, i + 1, null);
					return Result.Success;
			}
		}

		protected override void Render(HtmlTextWriter p_objWriter) {
			List<GridColumn> columns = Columns.FindAll(c => c.Visible);
			bool actions = Usable && (!string.IsNullOrEmpty(EditEvent) || !string.IsNullOrEmpty(DeleteEvent) || !string.IsNullOrEmpty(OpenApplet) || !string.IsNullOrEmpty(OrderIndexColumn));
			GridState state = State;
			p_objWriter.Write("<table border=\"1\" id=\"" + ClientID + "\"><tr>" + (Selectable ? "<th></th>" : ""));
			foreach(GridColumn column in columns) p_objWriter.Write("<th>" + HttpUtility.HtmlEncode(column.HeaderText ?? column.DataField) + "</th>");
			p_objWriter.Write((actions ? "<th></th>" : "") + "</tr>\n");
			foreach(GridState.GridRow row in Rows()) {
				string key = Converter.CastToString(row.Key);
				p_objWriter.Write("<tr>");
				if(Selectable) {
					bool selected = state.SelectedRows.Count > 0 && Converter.CastToString(((GridState.GridRow)state.SelectedRows[0]).Key) == key;
					p_objWriter.Write("<td><input type=\"radio\" name=\"" + UniqueID + "$sel\" value=\"" + HttpUtility.HtmlAttributeEncode(key) + "\"" + (selected ? " checked=\"checked\"" : "") + "/></td>");
				}
				foreach(GridColumn column in columns) p_objWriter.Write("<td>" + HttpUtility.HtmlEncode(Converter.CastToString(row.Cells[column.DataField].Value)) + "</td>");
				if(actions) {
					p_objWriter.Write("<td>" + (string.IsNullOrEmpty(EditEvent) ? "" : ActionButton("edit", key, "Edit"))
						+ (string.IsNullOrEmpty(DeleteEvent) ? "" : ActionButton("del", key, "Delete"))
						+ (string.IsNullOrEmpty(OpenApplet) ? "" : ActionButton("open", key, "Open"))
						+ (string.IsNullOrEmpty(OrderIndexColumn) ? "" : ActionButton("up", key, "Up") + ActionButton("down", key, "Down")) + "</td>");
				}
				p_objWriter.Write("</tr>\n");
			}
			p_objWriter.Write("</table>\n");
			if(Usable && !string.IsNullOrEmpty(AddEvent)) p_objWriter.Write(ActionButton("add", "", "Add"));
		}
	}

	/// <summary>
	/// Builds controls into a GroupArea. The applet keeps each step, so the same controls are built
	/// again in later requests; row and position arguments give order only.
	/// </summary>
	public class DynamicGUI {
		public enum ControlAlignment { Left, Center, Right }

		private readonly GroupArea m_objRoot;
		private System.Web.UI.Control m_objParent;
		private readonly List<Action<DynamicGUI>> m_objSteps;

		public DynamicGUI(GroupArea p_objRoot) : this(p_objRoot, new List<Action<DynamicGUI>>()) {
			((Page)p_objRoot.Page).Applet.Dynamic[p_objRoot.UniqueID] = m_objSteps;
		}

		/// <summary>With no steps list, the steps run without being kept (the rebuild).</summary>
		internal DynamicGUI(GroupArea p_objRoot, List<Action<DynamicGUI>> p_objSteps) {
			m_objRoot = p_objRoot;
			m_objParent = p_objRoot;
			m_objSteps = p_objSteps;
		}

		private Result Step(Action<DynamicGUI> p_objStep) {
			if(m_objSteps != null) m_objSteps.Add(p_objStep);
			p_objStep(this);
			return Result.Success;
		}

		private void Add(System.Web.UI.Control p_objControl) { m_objParent.Controls.Add(p_objControl); }

		public void SetToDefaultParent() { Step(g => g.m_objParent = g.m_objRoot); }

		public void SetParent(string p_sID) { Step(g => g.m_objParent = Page.Find(g.m_objRoot, c => c.ID == p_sID) ?? g.m_objRoot); }

		public Result AddTextTemplate(string p_sID, string p_sFormat, int p_iWidth, bool p_bWrap) {
			return Step(g => g.Add(new TextTemplate { ID = p_sID, Format = p_sFormat }));
		}

		public Result AddTextTemplate(string p_sID, string p_sFormat, int p_iWidth, bool p_bWrap, int p_iRow, int p_iPosition) {
			return AddTextTemplate(p_sID, p_sFormat, p_iWidth, p_bWrap);
		}

		public Result AddLabel(string p_sID, string p_sText) {
			return Step(g => g.Add(new Label { ID = p_sID, Text = p_sText }));
		}

		public Result AddLabel(string p_sID, string p_sText, string p_sCssClass, bool p_bWrap, ControlAlignment p_eAlignment, bool p_bBold, int p_iWidth, string p_sToolTip, bool p_bAutoSize = false) {
			return Step(g => g.Add(new Label { ID = p_sID, Text = p_sText, ToolTip = p_sToolTip }));
		}

		public Result AddLabel(string p_sID, string p_sText, bool p_bHtml, string p_sCssClass, string p_sToolTip, bool p_bAutoSize, int p_iWidth, int p_iRow, int p_iPosition) {
			return AddLabel(p_sID, p_sText);
		}

		public Result AddEditBox(string p_sID, string p_sValue, bool p_bRequired, int p_iMaxLength, string p_sMoniker, string p_sBindingPath,
			EditBox.TextFormats p_eFormat, bool p_bVisible, bool p_bEnabled, int p_iWidth, string p_sMaximum, string p_sMinimum,
			string p_sTextChangeEvent, string p_sPopupEvent, string p_sCssClass, string p_sToolTip, int p_iTabIndex, bool p_bReadOnly,
			short p_sDecimals, int p_iRow, int p_iPosition) {
			return Step(g => {
				EditBox editBox = new EditBox { ID = p_sID, Required = p_bRequired, BindingPath = p_sBindingPath, TextFormat = p_eFormat, Maximum = p_sMaximum,
					Minimum = p_sMinimum, TextChangeEvent = p_sTextChangeEvent, PopupEvent = p_sPopupEvent, ToolTip = p_sToolTip };
				g.Add(editBox);
				editBox.Text = p_sValue;
				editBox.ValueSet = g.m_objSteps != null;
			});
		}

		/// <summary>Adds a new group area with the given one's ID and title.</summary>
		public Result AddGroupArea(GroupArea p_objGroupArea) {
			string id = p_objGroupArea.ID, title = p_objGroupArea.Title;
			return Step(g => g.Add(new GroupArea { ID = id, Title = title }));
		}
	}
}
