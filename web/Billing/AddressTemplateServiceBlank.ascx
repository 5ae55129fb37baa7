<%@ Control Language="C#" Inherits="Welririx.Billing.AddressTemplateServiceBlank" %>
