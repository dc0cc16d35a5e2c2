<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="dg" Namespace="UserWebControl.DataGrid" Assembly="UserWebControl" %>
<script runat="server">
	// Test page: a List whose IdentifyStyle and RecordCount come from the query string, a
	// FieldEditor whose type list is VND in Chinese, and a ListTree with a flat Head.
	void Page_Load(object sender, EventArgs e)
	{
		Session["culture"] = "en-us";
		if (IsPostBack) return;
		list1.DataSource = "<root><record><ID>1</ID><Name>A</Name></record><record><ID>2</ID><Name>B</Name></record></root>";
		list1.RecordCount = int.Parse(Request.QueryString["count"] ?? "2");
		list1.Identify = 1;
		list1.IdentifyStyle = (UserWebControl.DataGrid.DataGrid.enumIdentifyStyle)Enum.Parse(
			typeof(UserWebControl.DataGrid.DataGrid.enumIdentifyStyle), Request.QueryString["style"] ?? "CheckBox");
		fields1.Fields.FieldType.DisplayStyle = UserWebControl.DataGrid.FieldEditor.FieldCollection.Type.enumType.VND;
		fields1.Fields.FieldType.IsChinese = true;
		tree1.Head = "<Code/><Name/>";
		tree1.Body = "<r Level=\"1\"><a>A</a><b>East</b></r><r Level=\"2\"><a>A1</a><b>Port</b></r>";
	}
</script>
<html><body><form id="form1" runat="server">
	<dg:List id="list1" runat="server" />
	<dg:FieldEditor id="fields1" runat="server" />
	<dg:ListTree id="tree1" runat="server" />
</form></body></html>
