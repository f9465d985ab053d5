<%@ WebService Language="C#" CodeBehind="WebService1.asmx.cs" Class="SampleWebService.WebService1" %>
