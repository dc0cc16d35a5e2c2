<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="dg" Namespace="UserWebControl.DataGrid" Assembly="UserWebControl" %>
<%@ Register TagPrefix="ed" Namespace="UserWebControl.DataGrid.Editor" Assembly="UserWebControl" %>
<script runat="server">
	// The host's part: the culture in Session, the data, and a label showing what each event brought.
	void Page_Load(object sender, EventArgs e)
	{
		Session["culture"] = Request.QueryString["culture"] ?? "zh-cn";
		list1.ButtonClick += delegate(object s, string name) { Show("List ButtonClick", name); };
		page1.ButtonClick += delegate(object s, string name) { Show("ListPage ButtonClick", name); };
		page1.PageChange += delegate(object s, int pageNo, string field, string order)
		{
			Show("PageChange", pageNo.ToString());
			page1.DataSource = PageRows(pageNo);
		};
		page1.Sort += delegate(object s, int pageNo, string field, string order) { Show("Sort", field + " " + order); };
		fields1.ButtonClick += delegate(object s, string name) { Show("FieldEditor ButtonClick", name); };
		if (IsPostBack)
		{
			Show("List Value", list1.Value);
			Show("Editor Value", editor1.Value);
			foreach (string field in new string[] { "Data", "Insert", "Delete" })
			{
				Show("FieldEditor " + field, Request.Form["_" + fields1.UniqueID + field]);
			}
			return;
		}

		list1.DataSource = "<root>"
			+ "<record><ID>1</ID><Name Sort=\"Name\" ColumnName=\"姓名\">张三</Name><Age Sort=\"Age\" DataType=\"int\" Align=\"right\">32</Age>"
			+ "<Salary Sort=\"Salary\" DataType=\"numeric\" Align=\"right\">1200.50</Salary><Joined Sort=\"Joined\" DataType=\"datatime\">2003-9-1</Joined></record>"
			+ "<record><ID>2</ID><Name>李四</Name><Age Align=\"right\">9</Age><Salary Align=\"right\">980</Salary><Joined>2003-10-15</Joined></record>"
			+ "<record BackColor=\"#FFFFE0\"><ID>3</ID><Name>王五</Name><Age Align=\"right\">45</Age><Salary Align=\"right\">15000</Salary><Joined>2001-11-30</Joined></record>"
			+ "</root>";
		list1.RecordCount = 3;
		list1.Identify = 1;
		list1.SetDisabled("2");
		list1.SetSelected("3");
		list1.Buttons.Add("", "新增", "新增一条记录");

		page1.DataSource = PageRows(1);
		page1.RecordCount = 45;
		page1.PageSize = 10;
		page1.Buttons.Add("", "删除", "删除选中的记录");

		editor1.DataSource = "<root>"
			+ "<record><ID>1</ID><Code Sort=\"Code\">A02</Code><Qty Sort=\"Qty\" DataType=\"int\">12</Qty></record>"
			+ "<record><ID>2</ID><Code>A01</Code><Qty>3</Qty></record>"
			+ "</root>";

		DataTable table = new DataTable();
		foreach (string column in new string[] { "name", "type", "len", "dec" })
		{
			table.Columns.Add(column);
		}
		table.Rows.Add("Code", "varchar", "10", "0");
		table.Rows.Add("Price", "numeric", "12", "2");
		fields1.FieldName = "name";
		fields1.FieldType = "type";
		fields1.FieldLen = "len";
		fields1.FieldDec = "dec";
		fields1.DataSource = table;

		string head = "<编号/><名称/><数量><计划/><实际/></数量>";
		tree1.Head = head;
		tree1.Body = "<row Level=\"1\"><a>01</a><b>总部</b><c>30</c><d>28</d></row>"
			+ "<row Level=\"2\"><a>0101</a><b>北京</b><c>10</c><d>9</d></row>"
			+ "<row Level=\"2\"><a>0102</a><b>上海</b><c>20</c><d>19</d></row>"
			+ "<row Level=\"1\"><a>02</a><b>分部</b><c>5</c><d>6</d></row>";
		input1.Head = head;
		input1.Body = "<row><a>01</a><b>螺丝</b><c>100</c><d>90</d></row><row><a>02</a><b>螺母</b></row>";
	}

	string PageRows(int pageNo)
	{
		string rows = "<root>";
		for (int i = (pageNo - 1) * 10 + 1; i <= Math.Min(pageNo * 10, 45); i++)
		{
			rows += "<record><ID Sort=\"ID\" DataType=\"int\">" + i + "</ID><Item Sort=\"Item\">第" + i + "项</Item></record>";
		}
		return rows + "</root>";
	}

	void Show(string name, string value)
	{
		result.Text += Server.HtmlEncode(name + ": " + value) + "<br>";
	}
</script>
<html>
<head><title>UserWebControl.DataGrid</title></head>
<body>
<form id="form1" runat="server">
	<asp:Label id="result" runat="server" EnableViewState="false" />
	<h3>List</h3>
	<dg:List id="list1" runat="server" Height="160" Width="600" />
	<h3>ListPage</h3>
	<dg:ListPage id="page1" runat="server" Height="200" Width="600" />
	<h3>Editor</h3>
	<ed:Editor id="editor1" runat="server" Height="120" Width="600" />
	<h3>FieldEditor</h3>
	<dg:FieldEditor id="fields1" runat="server" Height="200" Width="600" />
	<h3>ListTree</h3>
	<dg:ListTree id="tree1" runat="server" Height="200" Width="600" />
	<h3>Input</h3>
	<dg:Input id="input1" runat="server" Height="120" Width="400" />
</form>
</body>
</html>
