<%@ Control Language="C#" AutoEventWireup="true" CodeFile="PageMenu.ascx.cs" Inherits="UserControls_PageMenu" %>
<ul class="PageMenu">
    <li class="<%= MenuClass("MarketWatch") %>"><a href="<%= ResolveUrl("~/Tablet/MarketWatchTablet.aspx") %>">Market Watch</a></li>
    <li class="<%= MenuClass("Profiles") %>"><a href="<%= ResolveUrl("~/LBS/ProfileMainM.aspx") %>">Profiles</a></li>
</ul>
