<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="dg" Namespace="UserWebControl.DataGrid" Assembly="UserWebControl" %>
<%@ Register TagPrefix="ed" Namespace="UserWebControl.DataGrid.Editor" Assembly="UserWebControl" %>
<script runat="server">
	// Test page: a List whose IdentifyStyle and RecordCount come from the query string, a
	// FieldEditor whose type list is VND in Chinese, a ListTree with a flat Head, a ListPage, an
	// Editor with no records and an Input. ?noculture=1 leaves Session["culture"] unset.
	void Page_Load(object sender, EventArgs e)
	{
		if (Request.QueryString["noculture"] == null) Session["culture"] = "en-us";
		if (IsPostBack) return;
		list1.DataSource = "<root><record BackColor=\"#FFFFE0\" IdentifyColumnStyle=\"None\"><ID>1</ID><Name>A</Name></record>"
			+ "<record><ID>2</ID><Name>&lt;i&gt;B&lt;/i&gt;</Name></record></root>";
		list1.RecordCount = int.Parse(Request.QueryString["count"] ?? "2");
		list1.Identify = 1;
		list1.IdentifyStyle = (UserWebControl.DataGrid.DataGrid.enumIdentifyStyle)Enum.Parse(
			typeof(UserWebControl.DataGrid.DataGrid.enumIdentifyStyle), Request.QueryString["style"] ?? "CheckBox");
		page1.DataSource = list1.DataSource;
		editor1.DataSource = "<root></root>";
		DataTable table = new DataTable();
		foreach (string column in new string[] { "name", "type", "len", "dec" })
		{
			table.Columns.Add(column);
		}
		table.Rows.Add("R&D", "varchar", "10", "0");
		fields1.FieldName = "name";
		fields1.FieldType = "type";
		fields1.FieldLen = "len";
		fields1.FieldDec = "dec";
		fields1.DataSource = table;
		fields1.Fields.FieldType.DisplayStyle = UserWebControl.DataGrid.FieldEditor.FieldCollection.Type.enumType.VND;
		fields1.Fields.FieldType.IsChinese = true;
		tree1.Head = "<Code/><Name/>";
		tree1.Body = "<r Level=\"1\"><a>A</a><b>East</b></r><r Level=\"2\"><a>A1</a><b>Port</b></r>";
	}
</script>
<html><body><form id="form1" runat="server">
	<dg:List id="list1" runat="server" Width="100%" />
	<dg:FieldEditor id="fields1" runat="server" />
	<dg:ListTree id="tree1" runat="server" />
	<dg:ListPage id="page1" runat="server" />
	<ed:Editor id="editor1" runat="server" />
	<dg:Input id="input1" runat="server" Width="100%" />
</form></body></html>
