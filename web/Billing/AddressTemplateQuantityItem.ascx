<%@ Control Language="C#" %>
<w:GroupArea ID="gaGarbageQuantityField" runat="server" Title="Fields" />
