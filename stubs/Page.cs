// Stand-in for the application platform (Welririx.UI.Web.Controls pages and commands), which is not
// to be had: a page shows its applet; every action is a plain form post naming what to run.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web {
	/// <summary>A command that acts on the rendered page.</summary>
	public abstract class Command {
		internal abstract Result Run(ChildVisualApplet p_objApplet);
	}

	public class CmdSetControlAttribute : Command {
		private readonly string m_sID, m_sAttribute, m_sValue;

		public CmdSetControlAttribute(string p_sID, string p_sAttribute, string p_sValue) {
			m_sID = p_sID;
			m_sAttribute = p_sAttribute;
			m_sValue = p_sValue;
		}

		internal override Result Run(ChildVisualApplet p_objApplet) { return p_objApplet.SetAttribute(m_sID, m_sAttribute, m_sValue); }
	}

	public class CmdSetFocus : Command {
		private readonly string m_sID;

		public CmdSetFocus(string p_sID) { m_sID = p_sID; }

		internal override Result Run(ChildVisualApplet p_objApplet) {
			p_objApplet.FocusID = m_sID;
			return Result.Success;
		}
	}

	/// <summary>Shows a message beside the control with this ID or ClientID.</summary>
	public class CmdSetValidationMsg : Command {
		private readonly string m_sID, m_sMessage;

		public CmdSetValidationMsg(string p_sID, string p_sMessage) {
			m_sID = p_sID;
			m_sMessage = p_sMessage;
		}

		internal override Result Run(ChildVisualApplet p_objApplet) {
			p_objApplet.ValidationMessages.Add(new KeyValuePair<string, string>(m_sID, m_sMessage));
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Controls {
	/// <summary>
	/// The page of an applet (?aid=), and the host page that shows an applet whose view is an .ascx
	/// or starts one (?start=moniker). Each request rebuilds the view as the applet left it, takes the
	/// posted values into the controls and their bound components, runs the posted action, then renders.
	/// </summary>
	public class Page : System.Web.UI.Page {
		internal ChildVisualApplet Applet;
		/// <summary>True while applet code runs: a value set now wins over the binding.</summary>
		internal bool Running;

		public Result AddCommand(Command p_objCommand) { return p_objCommand.Run(Applet); }

		internal static System.Web.UI.Control Find(System.Web.UI.Control p_objRoot, Func<System.Web.UI.Control, bool> p_objMatch) {
			if(p_objRoot == null) return null;
			foreach(System.Web.UI.Control control in p_objRoot.Controls) {
				if(p_objMatch(control)) return control;
				System.Web.UI.Control found = Find(control, p_objMatch);
				if(found != null) return found;
			}
			return null;
		}

		internal static List<T> FindAll<T>(System.Web.UI.Control p_objRoot) where T : class {
			List<T> found = new List<T>();
			if(p_objRoot == null) return found;
			foreach(System.Web.UI.Control control in p_objRoot.Controls) {
				if(control is T) found.Add(control as T);
				found.AddRange(FindAll<T>(control));
			}
			return found;
		}

		private void Go(ChildVisualApplet p_objApplet) {
			AppletHost.Current.Navigated = false;
			string url = p_objApplet == null ? "~/Default.aspx"
				: (p_objApplet.ViewUrl.EndsWith(".aspx") ? "~/" + p_objApplet.ViewUrl : "~/Host.aspx") + "?aid=" + p_objApplet.AppletID;
			Response.Redirect(ResolveUrl(url), true);
		}

		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			AppletHost host = AppletHost.Current;
			if(Request.QueryString["start"] != null) {
				ChildVisualApplet applet = ChildVisualApplet.Create(Request.QueryString["start"]) as ChildVisualApplet;
				Result result = applet == null ? Result.Success + new Result(this, 0, ResultSeverity.Error, "No applet.") : host.Open(applet, new object[0]);
				if(result.HasFailed) throw new HttpException(string.Join(" ", result.ErrorMessages.ToArray()));
				Go(applet);
			}
			Applet = host.Get(Converter.CastToInt(Request.QueryString["aid"]));
			if(Applet == null) Go(null);
			string path = Applet.ViewUrl.EndsWith(".aspx") ? "~/" + Applet.ViewUrl : "~/Host.aspx";
			if(!path.Equals(Request.AppRelativeCurrentExecutionFilePath, StringComparison.OrdinalIgnoreCase)) Go(Applet);
			Applet.View = this;
			if(Applet.ViewUrl.EndsWith(".ascx")) {
				System.Web.UI.Control view = LoadControl("~/" + Applet.ViewUrl);
				view.ID = "view";
				Controls.Add(view);
			}
			Rebuild();
		}

		/// <summary>Swapped views, dynamic controls and the state each control had when last shown.</summary>
		private void Rebuild() {
			List<string> pending = new List<string>(Applet.Swaps.Keys);
			for(bool found = true; found; ) {
				found = false;
				foreach(string id in pending.ToArray()) {
					UserControlContainer container = Find(this, c => c.ID == id) as UserControlContainer;
					if(container != null) {
						container.Show(Applet.Swaps[id]);
						pending.Remove(id);
						found = true;
					}
				}
			}
			foreach(KeyValuePair<string, List<Action<DynamicGUI>>> entry in Applet.Dynamic) {
				GroupArea area = Find(this, c => c.UniqueID == entry.Key) as GroupArea;
				if(area == null) continue;
				area.Controls.Clear();
				DynamicGUI gui = new DynamicGUI(area, null);
				foreach(Action<DynamicGUI> operation in entry.Value) operation(gui);
			}
			foreach(WelririxControl control in FindAll<WelririxControl>(this)) {
				Dictionary<string, object> state;
				if(Applet.Props.TryGetValue(control.UniqueID, out state)) control.LoadState(state);
			}
			if(Request.HttpMethod != "POST") return;
			foreach(WelririxControl control in FindAll<WelririxControl>(this)) control.LoadPosted(Request.Form);
			WriteBindings();
		}

		/// <summary>Writes the posted controls' values into their bound components.</summary>
		internal void WriteBindings() {
			foreach(WelririxControl control in FindAll<WelririxControl>(this)) {
				if(control.Posted && Binding.Write(Applet, control.BindingPath, control.Value)) Applet.IsClean = false;
			}
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			Running = true;
			Result result = Result.Success;
			if(!Applet.Loaded) {
				Applet.Loaded = true;
				result += Applet.InitialLoad();
				if(result.IsSuccess) result += Applet.AfterInitialLoad();
			}
			if(Applet.PendingCallback != null) {
				Func<Result> callback = Applet.PendingCallback;
				Applet.PendingCallback = null;
				result += callback();
			}
			if(Request.HttpMethod == "POST") result += Dispatch(Request.Form["__action"] ?? "");
			Running = false;
			Applet.Messages.AddRange(result.ErrorMessages);
			if(AppletHost.Current.Navigated) {
				Snapshot();
				Go(AppletHost.Current.Show);
			}
		}

		/// <summary>Runs a posted action: "kind|control UniqueID|argument".</summary>
		private Result Dispatch(string p_sAction) {
			string[] parts = p_sAction.Split(new char[] { '|' }, 3);
			if(parts.Length < 3) return Result.Success;
			if(parts[0] == "info") return InfoAction(Applet as InfoViewerApplet, parts[1]);
			WelririxControl control = Find(this, c => c.UniqueID == parts[1]) as WelririxControl;
			if(control == null || !control.Usable) return Result.Success;
			Applet.VContext.SourceID = control.ID;
			return control.RunAction(Applet, parts[0], parts[2]);
		}

		private static Result InfoAction(InfoViewerApplet p_objViewer, string p_sVerb) {
			if(p_objViewer == null) return Result.Success;
			int index = p_objViewer.InfoKeys.FindIndex(k => Converter.CastToString(k) == Converter.CastToString(p_objViewer.InfoKey));
			switch(p_sVerb) {
				case "prev":
					return index > 0 ? p_objViewer.InfoPreviousButtonClicked(p_objViewer.InfoKeys[index - 1], false) : Result.Success;
				case "next":
					return index >= 0 && index < p_objViewer.InfoKeys.Count - 1 ? p_objViewer.InfoNextButtonClicked(p_objViewer.InfoKeys[index + 1], false) : Result.Success;
				case "edit":
					return p_objViewer.InfoEditButtonClicked(Converter.CastToString(p_objViewer.InfoKey));
				default:
					Result result = p_objViewer.DefaultUpdateRule();
					if(result.IsSuccess && p_objViewer.ValidationMessages.Count == 0) result += p_objViewer.Close();
					return result;
			}
		}

		/// <summary>Bound controls show their component's value, unless the applet set one in this request.</summary>
		internal void ShowBindings(bool p_bReset) {
			foreach(WelririxControl control in FindAll<WelririxControl>(this)) {
				if(p_bReset) control.ValueSet = false;
				object value;
				if(!control.ValueSet && Binding.Read(Applet, control.BindingPath, out value)) control.ShowValue(value);
			}
		}

		private void Snapshot() {
			Dictionary<string, Dictionary<string, object>> props = new Dictionary<string, Dictionary<string, object>>();
			foreach(WelririxControl control in FindAll<WelririxControl>(this)) {
				Dictionary<string, object> state = new Dictionary<string, object>();
				control.SaveState(state);
				props[control.UniqueID] = state;
			}
			Applet.Props = props;
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			ShowBindings(false);
			foreach(KeyValuePair<string, string> message in Applet.ValidationMessages) {
				EditBox editBox = Applet.FindContaining(message.Key) as EditBox;
				if(editBox != null) editBox.Message = message.Value;
				else Applet.Messages.Add(message.Value);
			}
			Applet.ValidationMessages.Clear();
			Snapshot();
		}

		protected virtual void RenderInfoBar(HtmlTextWriter p_objWriter) { }

		protected override void Render(HtmlTextWriter p_objWriter) {
			string title = HttpUtility.HtmlEncode(Applet.TabTitle ?? "");
			p_objWriter.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"/><title>" + title + "</title></head><body>\n");
			p_objWriter.Write("<p><a href=\"" + ResolveUrl("~/Default.aspx") + "\">Start page</a></p><h1>" + title + "</h1>\n");
			foreach(string message in Applet.Messages) {
				p_objWriter.Write("<p class=\"message\" style=\"color:red\">" + HttpUtility.HtmlEncode(message) + "</p>\n");
			}
			Applet.Messages.Clear();
			p_objWriter.Write("<form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(Request.RawUrl) + "\">\n");
			RenderInfoBar(p_objWriter);
			base.Render(p_objWriter);
			p_objWriter.Write("\n</form></body></html>");
			Applet.FocusID = null;
		}
	}

	/// <summary>The page of an info viewer: an info bar with Previous, Next, Edit and Close.</summary>
	public class InfoViewerPage : Page {
		protected override void RenderInfoBar(HtmlTextWriter p_objWriter) {
			InfoViewerApplet viewer = Applet as InfoViewerApplet;
			if(viewer == null || viewer.InfoCompID == null) return;
			int index = viewer.InfoKeys.FindIndex(k => Converter.CastToString(k) == Converter.CastToString(viewer.InfoKey));
			p_objWriter.Write("<div class=\"infobar\">" + WelririxControl.ActionButton("info|prev|", "Previous", index > 0)
				+ WelririxControl.ActionButton("info|next|", "Next", index >= 0 && index < viewer.InfoKeys.Count - 1)
				+ WelririxControl.ActionButton("info|edit|", "Edit", true) + WelririxControl.ActionButton("info|close|", "Close", true) + "</div>\n");
		}
	}

	/// <summary>Binding paths "CompID.Property.Sub": CompID names a component in the applet's CompList.</summary>
	internal static class Binding {
		internal static object Get(object p_objTarget, string p_sPath) {
			foreach(string name in p_sPath.Split('.')) {
				if(p_objTarget == null) return null;
				PropertyInfo property = p_objTarget.GetType().GetProperty(name);
				p_objTarget = property == null ? null : property.GetValue(p_objTarget, null);
			}
			return p_objTarget;
		}

		private static bool Resolve(ChildVisualApplet p_objApplet, string p_sPath, out object p_objTarget, out PropertyInfo p_objProperty) {
			p_objTarget = null;
			p_objProperty = null;
			int first = p_sPath.IndexOf('.'), last = p_sPath.LastIndexOf('.');
			if(first < 0) return false;
			p_objTarget = p_objApplet.CompList.GetByID(p_sPath.Substring(0, first));
			if(last > first) p_objTarget = Get(p_objTarget, p_sPath.Substring(first + 1, last - first - 1));
			if(p_objTarget != null) p_objProperty = p_objTarget.GetType().GetProperty(p_sPath.Substring(last + 1));
			return p_objProperty != null;
		}

		internal static bool Read(ChildVisualApplet p_objApplet, string p_sPath, out object p_objValue) {
			object target;
			PropertyInfo property;
			bool found = Resolve(p_objApplet, p_sPath, out target, out property);
			p_objValue = found ? property.GetValue(target, null) : null;
			return found;
		}

		/// <summary>Writes the value into the bound property; true when it changed.</summary>
		internal static bool Write(ChildVisualApplet p_objApplet, string p_sPath, object p_objValue) {
			object target;
			PropertyInfo property;
			if(!Resolve(p_objApplet, p_sPath, out target, out property) || !property.CanWrite) return false;
			Type type = property.PropertyType;
			object value = p_objValue;
			if(type == typeof(string)) value = Converter.CastToString(p_objValue);
			else if(type == typeof(int)) value = Converter.CastToInt(p_objValue);
			else if(type == typeof(double)) value = Converter.CastToDouble(p_objValue);
			else if(type.IsEnum) value = Enum.Parse(type, Converter.CastToString(p_objValue), true);
			if(Equals(property.GetValue(target, null), value)) return false;
			property.SetValue(target, value, null);
			return true;
		}
	}
}
