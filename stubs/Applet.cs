// Stand-in for the application platform (Welririx.UI.Web applets, Welririx.Search), which is not to
// be had: applets live in the session between requests, show their views, call and close children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events {
	public delegate Result EventDelegate(params object[] p_objArgs);

	/// <summary>VContext: SourceID is the ID of the control whose action raised the event.</summary>
	public class ViewContext {
		public string SourceID { get; set; }
	}
}

namespace Welririx.Core.Business {
	public class ComponentList {
		private readonly Dictionary<string, object> m_objComponents = new Dictionary<string, object>();

		public void Add(object p_objComponent, string p_sID) { m_objComponents[p_sID] = p_objComponent; }

		public object GetByID(string p_sID) {
			object component;
			return m_objComponents.TryGetValue(p_sID, out component) ? component : null;
		}
	}
}

namespace Welririx.UI.Web {

	public enum PageValidationMode { Synchronous, Asynchronous }

	/// <summary>The applets of one browser session, by id.</summary>
	internal class AppletHost {
		private readonly Dictionary<int, ChildVisualApplet> m_objApplets = new Dictionary<int, ChildVisualApplet>();
		private int m_iNextID = 1;
		/// <summary>The applet to show after this request (set when one opens or closes); null with Navigated for the start page.</summary>
		internal ChildVisualApplet Show;
		internal bool Navigated;

		internal static AppletHost Current {
			get {
				AppletHost host = HttpContext.Current.Session["Welririx.AppletHost"] as AppletHost;
				if(host == null) HttpContext.Current.Session["Welririx.AppletHost"] = host = new AppletHost();
				return host;
			}
		}

		internal ChildVisualApplet Get(int p_iID) {
			ChildVisualApplet applet;
			return m_objApplets.TryGetValue(p_iID, out applet) ? applet : null;
		}

		internal Result Open(ChildVisualApplet p_objApplet, object[] p_objArgs) {
			p_objApplet.AppletID = m_iNextID++;
			m_objApplets[p_objApplet.AppletID] = p_objApplet;
			Result result = p_objApplet.SetDefaultValues();
			if(result.IsSuccess) result += p_objApplet.InvokeInitView(p_objArgs);
			if(result.IsSuccess) {
				Show = p_objApplet;
				Navigated = true;
			}
			else {
				m_objApplets.Remove(p_objApplet.AppletID);
			}
			return result;
		}

		internal void Close(ChildVisualApplet p_objApplet) {
			m_objApplets.Remove(p_objApplet.AppletID);
			Show = p_objApplet.Parent;
			Navigated = true;
		}
	}

	/// <summary>Base of every visual applet: components, state values, view and children.</summary>
	public class ChildVisualApplet {
		internal int AppletID;
		internal ChildVisualApplet Parent;
		internal EventDelegate Callback;
		internal string ViewUrl;
		internal string TabTitle;
		internal bool Loaded;
		internal Func<Result> PendingCallback;
		internal Welririx.UI.Web.Controls.Page View;
		internal readonly List<string> Messages = new List<string>();
		internal readonly List<KeyValuePair<string, string>> ValidationMessages = new List<KeyValuePair<string, string>>();
		internal string FocusID;
		// What the view keeps between requests.
		internal readonly Dictionary<string, string> Swaps = new Dictionary<string, string>();
		internal readonly Dictionary<string, List<Action<DynamicGUI>>> Dynamic = new Dictionary<string, List<Action<DynamicGUI>>>();
		internal Dictionary<string, Dictionary<string, object>> Props = new Dictionary<string, Dictionary<string, object>>();
		internal readonly Dictionary<string, GridState> Grids = new Dictionary<string, GridState>();
		private readonly Dictionary<string, object> m_objState = new Dictionary<string, object>();

		public ComponentList CompList { get; private set; }
		public User CurrentUser { get; private set; }
		public ViewContext VContext { get; private set; }
		public PageValidationMode PageValidationMode { get; set; }
		public bool IsClean { get; set; }
		public bool PerformToWindow { get; set; }

		public ChildVisualApplet() {
			CompList = new ComponentList();
			CurrentUser = new User();
			VContext = new ViewContext();
			IsClean = true;
		}

		/// <summary>The page showing this applet in the current request.</summary>
		public Welririx.UI.Web.Controls.Page Page { get { return View; } }

		/// <summary>The folder of the applet's views under the site: the last part of its namespace.</summary>
		protected string PagePath {
			get { return GetType().Namespace.Substring(GetType().Namespace.LastIndexOf('.') + 1); }
		}

		protected internal virtual string PageUrl { get { return ""; } }

		protected internal virtual Result SetDefaultValues() { return Result.Success; }

		protected internal virtual void CleanUpStateSettings() { }

		public virtual Result InitView() { return SetViewPage(PageUrl); }

		protected internal virtual Result InitialLoad() { return Result.Success; }

		/// <summary>Runs after InitialLoad on the first load of the page.</summary>
		internal virtual Result AfterInitialLoad() { return Result.Success; }

		/// <summary>Runs the InitView overload taking as many arguments as given, converting them.</summary>
		internal Result InvokeInitView(object[] p_objArgs) { return Invoke("InitView", p_objArgs); }

		internal static object[] ConvertArguments(MethodInfo p_objMethod, object[] p_objArgs) {
			ParameterInfo[] parameters = p_objMethod.GetParameters();
			object[] converted = new object[parameters.Length];
			for(int i = 0; i < parameters.Length; i++) {
				Type type = parameters[i].ParameterType;
				converted[i] = type == typeof(object) || p_objArgs[i] == null || type.IsInstanceOfType(p_objArgs[i])
					? p_objArgs[i] : Convert.ChangeType(p_objArgs[i], type, System.Globalization.CultureInfo.InvariantCulture);
			}
			return converted;
		}

		/// <summary>Creates the class whose full name equals the moniker, ignoring case; null where there is none.</summary>
		protected object NewComponent(string p_sMoniker, User p_objUser) { return Create(p_sMoniker); }

		internal static object Create(string p_sMoniker) {
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type type;
				try {
					type = assembly.GetType(p_sMoniker, false, true);
				}
				catch(Exception) {
					continue;
				}
				if(type != null && !type.IsAbstract) return Activator.CreateInstance(type);
			}
			return null;
		}

		protected void SaveStateValue(string p_sName, object p_objValue) { m_objState[p_sName] = p_objValue; }

		protected object GetStateValue(string p_sName) {
			object value;
			return m_objState.TryGetValue(p_sName, out value) ? value : null;
		}

		protected void ClearStateValue(string p_sName) { m_objState.Remove(p_sName); }

		protected Result SetViewPage(string p_sUrl) {
			ViewUrl = p_sUrl;
			return Result.Success;
		}

		protected Result SetViewTabTitle(string p_sTitle) {
			TabTitle = p_sTitle;
			return Result.Success;
		}

		protected Result OpenWindow(string p_sUrl, int p_iWidth, int p_iHeight) { return SetViewPage(p_sUrl); }

		protected Result OpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle) {
			TabTitle = p_sTitle;
			return SetViewPage(p_sUrl);
		}

		protected Result CallChildApplet(string p_sMoniker, EventDelegate p_objCallback, params object[] p_objArgs) {
			ChildVisualApplet child = NewComponent(p_sMoniker, CurrentUser) as ChildVisualApplet;
			if(child == null) return new Result(this, 0, ResultSeverity.Error, "No applet " + p_sMoniker + ".");
			child.Parent = this;
			child.Callback = p_objCallback;
			return AppletHost.Current.Open(child, p_objArgs);
		}

		/// <summary>Closes this applet; its parent runs the callback with the values when it is shown again.</summary>
		protected Result CloseModalView(params object[] p_objValues) {
			CleanUpStateSettings();
			EventDelegate callback = Callback;
			if(Parent != null && callback != null) Parent.PendingCallback = () => callback(p_objValues);
			AppletHost.Current.Close(this);
			return Result.Success;
		}

		protected Result LoadLocalString(ref string p_sText, string p_sID) {
			return ServerApplication.Strings.LoadLocalString(ref p_sText, this, p_sID);
		}

		protected Result OpenMessageBox(string p_sText) {
			Messages.Add(p_sText);
			return Result.Success;
		}

		/// <summary>The control with this ID anywhere in the current view.</summary>
		protected System.Web.UI.Control FindControl(string p_sID) {
			return View == null ? null : Welririx.UI.Web.Controls.Page.Find(View, c => c.ID == p_sID);
		}

		protected string GetDecoratedName(string p_sID) {
			System.Web.UI.Control control = FindControl(p_sID);
			return control == null ? p_sID : control.ClientID;
		}

		/// <summary>The control whose ID or ClientID equals the name, else whose ClientID contains it.</summary>
		internal System.Web.UI.Control FindContaining(string p_sName) {
			if(View == null || string.IsNullOrEmpty(p_sName)) return null;
			return Welririx.UI.Web.Controls.Page.Find(View, c => c.ID == p_sName || c.ClientID == p_sName)
				?? Welririx.UI.Web.Controls.Page.Find(View, c => c.ID != null && c.ClientID.Contains(p_sName));
		}

		protected object GetControlValueContaining(string p_sName) {
			System.Web.UI.Control control = FindContaining(p_sName);
			if(control is EditBox) return ((EditBox)control).Text;
			if(control is Label) return Regex.Replace(((Label)control).Text, "<[^>]*>", "");
			if(control is CheckBox) return ((CheckBox)control).Checked;
			if(control is Grid) return ((Grid)control).State;
			return null;
		}

		protected Result SetControlValue(string p_sID, object p_objValue) {
			return SetValue(FindControl(p_sID), p_sID, p_objValue);
		}

		protected Result SetControlValueContaining(string p_sName, object p_objValue) {
			return SetValue(FindContaining(p_sName), p_sName, p_objValue);
		}

		private Result SetValue(System.Web.UI.Control p_objControl, string p_sName, object p_objValue) {
			if(p_objControl is EditBox) ((EditBox)p_objControl).Text = Converter.CastToString(p_objValue);
			else if(p_objControl is Label) ((Label)p_objControl).Text = Converter.CastToString(p_objValue);
			else if(p_objControl is CheckBox) ((CheckBox)p_objControl).Checked = Converter.CastToDouble(p_objValue) != 0 || "true".Equals(Converter.CastToString(p_objValue), StringComparison.OrdinalIgnoreCase);
			else return new Result(this, 0, ResultSeverity.Error, "No control " + p_sName + ".");
			return Result.Success;
		}

		/// <summary>Sets "enabled" or "visible" of the control with this ID or ClientID.</summary>
		protected Result SetControlAttribute(string p_sID, string p_sAttribute, object p_objValue) {
			return SetAttribute(p_sID, p_sAttribute, p_objValue);
		}

		internal Result SetAttribute(string p_sID, string p_sAttribute, object p_objValue) {
			System.Web.UI.Control control = FindContaining(p_sID);
			if(control == null) return new Result(this, 0, ResultSeverity.Error, "No control " + p_sID + ".");
			bool value = Convert.ToBoolean(p_objValue, System.Globalization.CultureInfo.InvariantCulture);
			if(p_sAttribute.Equals("visible", StringComparison.OrdinalIgnoreCase)) control.Visible = value;
			else if(p_sAttribute.Equals("enabled", StringComparison.OrdinalIgnoreCase) && control is System.Web.UI.WebControls.WebControl) ((System.Web.UI.WebControls.WebControl)control).Enabled = value;
			return Result.Success;
		}

		/// <summary>Loads the user control at the url into the UserControlContainer; the container keeps it.</summary>
		protected Result SwapView(string p_sContainerID, string p_sUrl) {
			UserControlContainer container = FindControl(p_sContainerID) as UserControlContainer;
			if(container == null) return new Result(this, 0, ResultSeverity.Error, "No container " + p_sContainerID + ".");
			string prefix = container.UniqueID + "$";
			foreach(string key in new List<string>(Dynamic.Keys)) {
				if(key.StartsWith(prefix)) Dynamic.Remove(key);
			}
			Swaps[p_sContainerID] = p_sUrl;
			container.Show(p_sUrl);
			return Result.Success;
		}

		/// <summary>Checks the view's edit boxes; shows a message beside each failing one.</summary>
		protected internal bool ValidatePageControls() {
			bool valid = true;
			foreach(EditBox editBox in Welririx.UI.Web.Controls.Page.FindAll<EditBox>(View)) {
				string message = editBox.Validate();
				if(message != null) {
					ValidationMessages.Add(new KeyValuePair<string, string>(editBox.ClientID, message));
					valid = false;
				}
			}
			return valid;
		}

		/// <summary>Runs the applet's public method with this name taking as many arguments as given.</summary>
		internal Result Invoke(string p_sName, params object[] p_objArgs) {
			foreach(MethodInfo method in GetType().GetMethods()) {
				if(method.Name == p_sName && method.GetParameters().Length == p_objArgs.Length) {
					return (Result)method.Invoke(this, ConvertArguments(method, p_objArgs));
				}
			}
			return new Result(this, 0, ResultSeverity.Error, "No method " + p_sName + ".");
		}

		/// <summary>The Save button's rule.</summary>
		public virtual Result DefaultUpdateRule() { return Result.Success; }

		/// <summary>The Refresh button.</summary>
		internal virtual Result Refresh() { return Result.Success; }

		/// <summary>The Cancel button.</summary>
		internal Result Close() { return CloseModalView(); }

		/// <summary>A grid's Open row action: the applet, as info viewer, walks the grid's keys.</summary>
		internal Result OpenInfoViewer(string p_sMoniker, object p_objKey, List<object> p_objKeys) {
			ChildVisualApplet viewer = NewComponent(p_sMoniker, CurrentUser) as ChildVisualApplet;
			if(viewer == null) return new Result(this, 0, ResultSeverity.Error, "No applet " + p_sMoniker + ".");
			viewer.Parent = this;
			if(viewer is InfoViewerApplet) ((InfoViewerApplet)viewer).InfoKeys = p_objKeys;
			return AppletHost.Current.Open(viewer, new object[] { p_objKey });
		}
	}

	/// <summary>An applet that shows one record, with Previous, Next, Edit and Close on its page.</summary>
	public class InfoViewerApplet : ChildVisualApplet {
		internal object InfoKey;
		internal string InfoCompID;
		internal List<object> InfoKeys = new List<object>();

		protected Result InitInfoViewer(object p_objKey, string p_sCompID) {
			InfoKey = p_objKey;
			InfoCompID = p_sCompID;
			return Result.Success;
		}

		/// <summary>Loads the info viewer's component by the key and shows it.</summary>
		private Result LoadInfoComponent(object p_objKey) {
			object component = CompList.GetByID(InfoCompID);
			if(component == null) return new Result(this, 0, ResultSeverity.Error, "No component " + InfoCompID + ".");
			InfoKey = p_objKey;
			component.GetType().GetProperty(InfoCompID + "Key").SetValue(component, Converter.CastToInt(p_objKey), null);
			Result result = (Result)component.GetType().GetMethod("LoadByKey", Type.EmptyTypes).Invoke(component, null);
			if(View != null) View.ShowBindings(true);
			IsClean = true;
			return result;
		}

		/// <summary>Next and Previous: the update rule for the record shown, then the record with the new key.</summary>
		private Result Walk(object p_objKey) {
			Result result = DefaultUpdateRule();
			if(result.IsSuccess) result += LoadInfoComponent(p_objKey);
			return result;
		}

		public virtual Result InfoNextButtonClicked(object p_objKey, bool p_bIsWinClosed) { return Walk(p_objKey); }

		public virtual Result InfoPreviousButtonClicked(object p_objKey, bool p_bIsWinClosed) { return Walk(p_objKey); }

		/// <summary>Reloads the component and enables the view's edit boxes.</summary>
		public virtual Result InfoEditButtonClicked(string p_sEditID) {
			Result result = LoadInfoComponent(InfoKey);
			foreach(EditBox editBox in Welririx.UI.Web.Controls.Page.FindAll<EditBox>(View)) {
				editBox.Enabled = true;
			}
			return result;
		}

		internal override Result Refresh() { return LoadInfoComponent(InfoKey); }

		/// <summary>Updates the component, with the values its controls hold now, when the page is not clean.</summary>
		public override Result DefaultUpdateRule() {
			Result result = Result.Success;
			if(View != null) View.WriteBindings();
			object component = CompList.GetByID(InfoCompID ?? "");
			if(!IsClean && component != null) {
				result += (Result)component.GetType().GetMethod("Update", Type.EmptyTypes).Invoke(component, null);
				if(result.IsSuccess) IsClean = true;
			}
			return result;
		}
	}
}

namespace Welririx.Search {
	using Welririx.UI.Web;

	/// <summary>An applet whose view is a SearchGridLayout: criteria, results grid, Search and Select.</summary>
	public class SearchApplet : ChildVisualApplet {
		private DBOperativeCollection m_objFirstSearch;

		protected Result InitView(bool p_bIsModal, string p_sUrl) { return SetViewPage(p_sUrl); }

		/// <summary>Shows the page and, when p_bSearch, runs a first search with the operatives.</summary>
		protected Result InitView(bool p_bIsModal, bool p_bSearch, string p_sUrl, DBOperativeCollection p_objOperatives) {
			if(p_bSearch) m_objFirstSearch = p_objOperatives;
			return SetViewPage(p_sUrl);
		}

		internal override Result AfterInitialLoad() {
			return m_objFirstSearch == null ? Result.Success : PerformSearch(m_objFirstSearch, false);
		}

		/// <summary>The Search button.</summary>
		public virtual Result PerformSearch() { return PerformSearch(new DBOperativeCollection(), false); }

		private static string Quote(string p_sCommonID) {
			return "\"" + p_sCommonID.Replace(".", "\".\"") + "\"";
		}

		/// <summary>Selects the grid's columns where each filled criteria box is LIKE its text% and each operative holds.</summary>
		protected Result PerformSearch(DBOperativeCollection p_objOperatives, bool p_bAppend) {
			Grid grid = Welririx.UI.Web.Controls.Page.Find(View, c => c is Grid) as Grid;
			if(grid == null) return new Result(this, 0, ResultSeverity.Error, "No results grid.");
			List<string> columns = grid.DataFields;
			string table = grid.KeyField.Split('.')[0];
			List<string> tables = new List<string> { table };
			List<string> where = new List<string>();
			List<object> values = new List<object>();
			foreach(EditBox editBox in Welririx.UI.Web.Controls.Page.FindAll<EditBox>(View)) {
				if(editBox.BindingPath.Contains(".") && editBox.Text.Trim().Length > 0) {
					where.Add(Quote(editBox.BindingPath) + " LIKE @p" + values.Count);
					values.Add(editBox.Text.Trim() + "%");
				}
			}
			foreach(IDOperativeByCommonID operative in p_objOperatives) {
				bool like = operative.Operator == ComparisonOperator.Like;
				where.Add(Quote(operative.CommonID) + (like ? " LIKE @p" : " > @p") + values.Count);
				values.Add(like ? Converter.CastToString(operative.Value) + "%" : operative.Value);
			}
			string sql = "SELECT " + string.Join(", ", columns.ConvertAll(c => Quote(c) + " AS \"" + c + "\"").ToArray());
			foreach(string column in columns) {
				if(!tables.Contains(column.Split('.')[0])) tables.Add(column.Split('.')[0]);
			}
			sql += " FROM " + Quote(table);
			for(int i = 1; i < tables.Count; i++) sql += " JOIN " + Quote(tables[i]) + " USING (\"" + table + "Key\")";
			if(where.Count > 0) sql += " WHERE " + string.Join(" AND ", where.ToArray());
			sql += " ORDER BY " + Quote(grid.KeyField);
			GridState state = grid.State;
			state.DataSource = Database.Query(sql, values.ToArray()).ConvertAll(row => new GridState.GridRow(row));
			state.SelectedRows.Clear();
			return Result.Success;
		}

		/// <summary>The Select button: a search opened as a child closes with its GridState.</summary>
		public virtual Result SearchSelectButtonClicked() {
			Grid grid = Welririx.UI.Web.Controls.Page.Find(View, c => c is Grid) as Grid;
			if(grid == null || grid.State.SelectedRows.Count == 0) return OpenMessageBox("Choose a row first.");
			return CloseModalView(grid.State);
		}
	}
}
