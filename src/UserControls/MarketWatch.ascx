<%@ Control Language="C#" AutoEventWireup="true" CodeFile="MarketWatch.ascx.cs" Inherits="UserControls_MarketWatch" %>
<div class="MarketWatch <%= HttpUtility.HtmlAttributeEncode(strWindowMode) %>"><%= GetMarketWatchHtml() %></div>
