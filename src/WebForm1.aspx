<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="SampleWebService.WebForm1" %>
<html>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label1" runat="server" Text="Id" />
        <asp:TextBox ID="txtId" runat="server" />
        <asp:Label ID="Label2" runat="server" Text="Name" />
        <asp:TextBox ID="txtName" runat="server" />
        <asp:Label ID="Label3" runat="server" Text="Salary" />
        <asp:TextBox ID="txtSalary" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:DataGrid ID="dgv_show" runat="server" />
    </form>
</body>
</html>
