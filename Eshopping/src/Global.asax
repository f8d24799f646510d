<%@ Application Inherits="Eshopping.MvcApplication" Language="C#" %>
