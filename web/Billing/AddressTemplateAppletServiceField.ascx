<%@ Control Language="C#" %>
<w:GroupArea ID="gaServiceField" runat="server" Title="Service fields" />
