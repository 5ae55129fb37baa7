/*
 * User control code-behind with an empty Page_Load; the class holds no state and subscribes no
 * handlers itself.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for AddressTemplateServiceBlank.
	/// </summary>
	public class AddressTemplateServiceBlank : System.Web.UI.UserControl
	{
	
		#region HandlerMethod
	    protected void Page_Load(object sender, EventArgs e)
		{
		}
		#endregion HandlerMethod
	}
}
