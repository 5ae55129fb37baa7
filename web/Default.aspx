<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head>
<title>Address Templates</title>
</head>
<body>
<h1>Address Templates</h1>
<ul>
<li><a href="Host.aspx?start=Welririx.Billing.AddressTemplateLookupApplet">Lookup Address Templates</a></li>
<li><a href="Host.aspx?start=Welririx.Billing.ManageAddressTemplateApplet">Create Address Template</a></li>
</ul>
</body>
</html>
