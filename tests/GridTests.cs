/*
 * Exercises the grid controls by loading the example page and the test pages from the shared host
 * and posting events back, as a browser would. Each test first calls Get, because PostBack replays
 * the hidden fields of the last page and posts to its path. Assertions read the returned markup
 * with regular expressions. Rows and Column flatten a grid body into pipe-joined strings so that
 * cell order can be compared directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace UserWebControl.Tests
{
	/// <summary>
	/// The grids of the example page and of tests/pages, through real requests to the running host.
	/// </summary>
	[Collection("host")]
	public class GridTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets its own Browser with an
		/// empty cookie container and no last page.
		/// </summary>
		private readonly Browser _browser;

		public GridTests(HostFixture host)
		{
			_browser = new Browser(host);
		}

		/// <summary>The text of the data cells of a grid's body, row by row, with "|" between cells.</summary>
		private static string[] Rows(string html, string id)
		{
			// Without RegexOptions.Singleline, '.' stops at newlines, so the body must be on one
			// line. If nothing matches, the body is empty and the result is an empty array.
			string body = Regex.Match(html, "<tbody id=\"" + id + "_TBody\">(.*?)</tbody>").Groups[1].Value;
			MatchCollection rows = Regex.Matches(body, "<tr[^>]*>(.*?)</tr>");
			string[] result = new string[rows.Count];
			for (int i = 0; i < rows.Count; i++)
			{
				// Strips the outer td tags and splits on cell boundaries. For example "<td
				// x>1</td><td>&nbsp;</td><td>A</td>" becomes "1|&nbsp;|A". A "|" inside a cell
				// would shift the indexes Column reads.
				result[i] = string.Join("|", Regex.Split(Regex.Replace(rows[i].Groups[1].Value, "^<td[^>]*>|</td>$", ""), "</td><td[^>]*>"));
			}
			return result;
		}

		[Fact]
		public void List_DrawsHeaderRowsAttributesAndToolbar()
		{
			string html = _browser.Get("Default.aspx");
			string list = _browser.Control("list1");
			// ColumnName wins over the element name; a column without it shows the element name.
			Assert.Contains(">姓名</a>", list);
			Assert.Contains(">Age</a>", list);
			// The centred cells carry the row numbers, in body order.
			Assert.Equal(new[] { "1", "2", "3" }, Regex.Matches(list, "align=center>(\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
			Assert.Contains("<tr style=\"height:25px;background:#FFFFE0;\"><td nowrap  style=\"width:20px;", list);
			Assert.Matches("<td  align='right' [^>]*>45</td>", list);
			// The toolbar button is searched in the whole page rather than in the control's slice.
			Assert.Contains("<Button value=\"新增\" Title=\"新增一条记录\" onclick=\"_DataGridButtonClick('新增','list1')\">新增</Button>", html);

			// A row's colour and identify style stay on that row, markup in a cell shows as text, and a
			// percentage width keeps its unit.
			_browser.Get("Grid.aspx");
			string body = Regex.Match(_browser.Html, "<tbody id=\"list1_TBody\">(.*?)</tbody>").Groups[1].Value;
			// Each row keeps its own background, in order: the first row #FFFFE0, the second
			// #FFFFFF.
			Assert.Equal(new[] { "#FFFFE0", "#FFFFFF" }, Regex.Matches(body, "background:(#\\w+);").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
			string[] rows = Rows(_browser.Html, "list1");
			// An empty cell is drawn as &nbsp;, and cell 0 is the row number.
			Assert.Equal("1|&nbsp;|A", rows[0]);
			Assert.Matches("^2\\|<input type=\"checkbox\" value=\"2\" .*>\\|&lt;i&gt;B&lt;/i&gt;$", rows[1]);
			Assert.Matches("<div id=\"list1\" [^>]*width:100%;", _browser.Html);

			// With count=0, each row drawn has its number cell and two &nbsp; cells.
			_browser.Get("Grid.aspx?count=0");
			foreach (string row in Rows(_browser.Html, "list1"))
			{
				Assert.Matches("^\\d+\\|&nbsp;\\|&nbsp;$", row);
			}
		}
		/// <summary>One column of a grid's body rows.</summary>
		private static string[] Column(string html, string id, int index)
		{
			// Index 0 is the first cell. A row with fewer cells than index+1 throws
			// IndexOutOfRangeException.
			return Rows(html, id).Select(row => row.Split('|')[index]).ToArray();
		}

		[Fact]
		public void SelectionColumn_DrawsEachStyleAndPostsValues()
		{
			string list = _browser.Get("Default.aspx");
			// The three ids show three selection states: disabled, checked with a click handler,
			// and plain.
			Assert.Matches("<input type=\"checkbox\" value=\"2\" name=\"_list1Identify\" disabled title=\"\"", list);
			Assert.Matches("<input type=\"checkbox\" value=\"3\" name=\"_list1Identify\"  checked onclick=\"_DataGridCheckboxClick\\('list1'\\)\"", list);
			Assert.Matches("<input type=\"checkbox\" value=\"1\" name=\"_list1Identify\"   onclick", list);
			Assert.Contains("onclick=\"_DataGridCheckBoxChooseAll('list1')\"", list);

			// The same name is given twice, so both values are posted after the hidden field of
			// that name is removed. The page then reports them joined as "1,3".
			_browser.PostBack("", "", "_list1Identify", "1", "_list1Identify", "3");
			Assert.Contains("List Value: 1,3\n", _browser.Result);

			// Get also sets Html, so the next assertion checks this radio page.
			Assert.Contains("<input type=\"radio\" value=\"2\" name=\"_list1Identify\"", _browser.Get("Grid.aspx?style=Radio"));
			Assert.DoesNotContain("_DataGridCheckBoxChooseAll", _browser.Html);
			Assert.Contains("name=\"_list1Identify\"  onclick=\"_DataGridCheckboxOneClick('list1',this)\"", _browser.Get("Grid.aspx?style=CheckBoxOne"));
			Assert.Contains("function _DataGridCheckboxOneClick(", _browser.Html);
		}

		[Fact]
		public void Sort_OrdersByDataTypeAndReverses()
		{
			_browser.Get("Default.aspx");
			// For list1, the sort argument's column is one less than the Column index, because
			// cell 0 is the row number. OnSort,2 is read from Column 3.
			_browser.PostBack("list1", "OnSort,2");
			// Numeric order: 9, 32, 45. A text order would give "32", "45", "9".
			Assert.Equal(new[] { "9", "32", "45" }, Column(_browser.Html, "list1", 3));
			Assert.Contains("<img src=\"/Images/_DataGrid/Asc.gif\"", _browser.Control("list1"));
			// A second sort on the same column reverses it and swaps the Asc icon for Desc.
			_browser.PostBack("list1", "OnSort,2");
			Assert.Equal(new[] { "45", "32", "9" }, Column(_browser.Html, "list1", 3));
			Assert.Contains("<img src=\"/Images/_DataGrid/Desc.gif\"", _browser.Control("list1"));
			_browser.PostBack("list1", "OnSort,3");
			// 980 < 1200.50 < 15000 as numbers, while text order would put "1200.50" first.
			Assert.Equal(new[] { "980", "1200.50", "15000" }, Column(_browser.Html, "list1", 4));
			_browser.PostBack("list1", "OnSort,4");
			// As dates, 2003-9-1 comes before 2003-10-15, which text order would reverse.
			Assert.Equal(new[] { "2001-11-30", "2003-9-1", "2003-10-15" }, Column(_browser.Html, "list1", 5));
			_browser.PostBack("list1", "OnSort,1");
			string[] names = Column(_browser.Html, "list1", 2);
			// The name column is expected in ordinal string order.
			string[] ordered = names.OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
			Assert.Equal(ordered, names);

			// ListPage's page handles Sort itself, so its rows stay as they were.
			_browser.PostBack("page1", "OnSort,0");
			// After two sorts the page reports ID Desc, yet the first ID is still "1".
			_browser.PostBack("page1", "OnSort,0");
			Assert.Contains("Sort: ID Desc\n", _browser.Result);
			Assert.Equal("1", Column(_browser.Html, "page1", 1)[0]);
		}

		[Fact]
		public void ToolbarButton_ReachesThePageHandler()
		{
			_browser.Get("Default.aspx");
			// A toolbar button posts "ButtonClick," followed by its caption to the control.
			_browser.PostBack("list1", "ButtonClick,新增");
			Assert.Contains("List ButtonClick: 新增\n", _browser.Result);
			_browser.PostBack("page1", "ButtonClick,删除");
			Assert.Contains("ListPage ButtonClick: 删除\n", _browser.Result);
		}

		[Fact]
		public void ListPage_TitlesPageCountAndPageChange()
		{
			// A session with no culture keeps the default titles.
			Assert.Contains("title=\"首页\"", _browser.Get("Grid.aspx?noculture=1"));
			Assert.Contains("title=\"首页\"", _browser.Get("Default.aspx"));
			Assert.Contains("页数:5&nbsp;记录数:45", _browser.Html);
			// The culture query switches the pager titles and the page and record counts to that
			// language.
			Assert.Contains("頁數:5&nbsp;記錄數:45", _browser.Get("Default.aspx?culture=zh-tw"));
			Assert.Contains("title=\"下頁\"", _browser.Html);
			Assert.Contains("Pages:5&nbsp;RecordCount:45", _browser.Get("Default.aspx?culture=en-us"));
			Assert.Contains("title=\"Last Page\"", _browser.Html);

			_browser.PostBack("page1", "PageChange,3");
			Assert.Contains("PageChange: 3\n", _browser.Result);
			Assert.Contains("<input type=\"text\" value=\"3\"", _browser.Html);
			// After PageChange,3 the page box shows 3 and the first row's ID is 21. With 45
			// records over 5 pages, that fits ten rows a page.
			Assert.Equal("21", Column(_browser.Html, "page1", 1)[0]);
			// A postback with no target leaves the page box at 1.
			_browser.PostBack("", "");
			Assert.Contains("<input type=\"text\" value=\"1\"", _browser.Html);
		}

		[Fact]
		public void Editor_PostsEditedValueAndSortsIt()
		{
			_browser.Get("Default.aspx");
			// The field escapes '&' too, so a cell holding "A<01" comes back as it was.
			string edited = _browser.Hidden("_editor1Value").Replace("&gt;3&lt;", "&gt;40000&lt;").Replace("&gt;A01&lt;", "&gt;A&amp;lt;01&lt;");
			// _editor1IsChange is set to "true" together with the edited value.
			_browser.PostBack("", "", "_editor1Value", edited, "_editor1IsChange", "true");
			Assert.Contains("Editor Value: <root><record><ID>1</ID><Code Sort=\"Code\">A02</Code><Qty Sort=\"Qty\" DataType=\"int\">12</Qty></record><record><ID>2</ID><Code>A&lt;01</Code><Qty>40000</Qty></record></root>\n", _browser.Result);

			// The edited value is posted again with the sort, so the sort works on Qty 12 and
			// 40000 as numbers.
			_browser.PostBack("editor1", "OnSort,2", "_editor1Value", edited);
			Assert.Equal(new[] { "12", "40000" }, Column(_browser.Html, "editor1", 2));
			// Reversing puts 40000 first, so the Code column shows that record's "A&lt;01" before
			// "A02".
			_browser.PostBack("editor1", "OnSort,2");
			Assert.Equal(new[] { "A&lt;01", "A02" }, Column(_browser.Html, "editor1", 1));

			// A document with no records draws an empty body.
			Assert.Contains("<tbody id=\"editor1_TBody\"></tbody>", _browser.Get("Grid.aspx"));
		}

		[Fact]
		public void ListTree_SpansHeadAndColoursParentRows()
		{
			_browser.Get("Default.aspx");
			string tree = _browser.Control("tree1");
			// Columns with children span two header rows with colspan, and the leaf columns fill
			// the second row.
			Assert.Matches("<thead id=\"tree1_THead\"><tr><td rowspan=2 [^>]*>&nbsp;</td><td nowrap rowspan=2 [^>]*>&nbsp;编号&nbsp;</td><td nowrap rowspan=2 [^>]*>&nbsp;名称&nbsp;</td><td nowrap colspan=2 [^>]*>&nbsp;数量&nbsp;</td></tr><tr><td nowrap rowspan=1 [^>]*>&nbsp;计划&nbsp;</td><td nowrap rowspan=1 [^>]*>&nbsp;实际&nbsp;</td></tr></thead>", tree);
			// Pairs each row's Level with its colour. Only the first level-1 row, the one holding
			// the open toggle, gets #E6E3CE.
			string[] rows = Regex.Matches(tree, "<tr Level='(\\d)'[^>]*background:(#\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value + m.Groups[2].Value).ToArray();
			Assert.Equal(new[] { "1#E6E3CE", "2#FFFFFF", "2#FFFFFF", "1#FFFFFF" }, rows);
			Assert.Single(Regex.Matches(tree, "openBar.gif\"  align=absmiddle onclick=\"_ImagesToggle\\(this,'tree1'\\);\"").Cast<Match>());
			Assert.Equal(3, Regex.Matches(tree, "TList/bar.gif").Count);
			// The first data cell is indented four spaces a level.
			string[] first = Column(_browser.Html, "tree1", 1);
			// Four &nbsp; a level: level 1 gives 4 and level 2 gives 8, before the tree image.
			Assert.Matches("^(&nbsp;){4}<img src=\"/Images/_DataGrid/TList/openBar.gif\".*&nbsp;01$", first[0]);
			Assert.Matches("^(&nbsp;){8}<img src=\"/Images/_DataGrid/TList/bar.gif\".*&nbsp;0101$", first[1]);

			// A flat Head keeps one header row.
			_browser.Get("Grid.aspx");
			tree = _browser.Control("tree1");
			// Every header cell here has rowspan=1.
			Assert.Matches("<thead id=\"tree1_THead\"><tr><td rowspan=1 [^>]*>&nbsp;</td><td nowrap rowspan=1 [^>]*>&nbsp;Code&nbsp;</td><td nowrap rowspan=1 [^>]*>&nbsp;Name&nbsp;</td></tr></thead>", tree);
			Assert.Equal(new[] { "1", "2" }, Regex.Matches(tree, "<tr Level='(\\d)'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
			rows = Rows(_browser.Html, "tree1");
			Assert.Matches("^1\\|(&nbsp;){4}<img .*&nbsp;A\\|East$", rows[0]);
			Assert.Matches("^2\\|(&nbsp;){8}<img .*&nbsp;A1\\|Port$", rows[1]);
		}

		[Fact]
		public void FieldEditor_PostsItsDataBackAsOneRoot()
		{
			_browser.Get("Default.aspx");
			XmlDocument data = new XmlDocument();
			// The closure reads the field from the current Html, so it is called again after each
			// Get. Hidden has already decoded once, and these replacements decode a second layer.
			// &amp; is replaced last, so "&amp;lt;" becomes "&lt;" and not "<".
			System.Action load = () => data.LoadXml(_browser.Hidden("_fields1Data").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&amp;", "&"));
			load();
			Assert.Equal("root", data.DocumentElement.Name);
			Assert.Equal(2, data.DocumentElement.SelectNodes("record").Count);
			Assert.Equal("Price", data.DocumentElement.SelectSingleNode("record[2]/FieldName").InnerText);

			_browser.PostBack("", "");
			// Result decodes only once, so the posted data still shows its markup escaped.
			Assert.Contains("FieldEditor Data: &lt;root&gt;&lt;record&gt;&lt;FieldID&gt;Code&lt;/FieldID&gt;", _browser.Result);

			// Values are escaped inside the records, and '&' once more in the field.
			_browser.Get("Grid.aspx");
			load();
			// After both decodes the record text reads "R&D".
			Assert.Equal("R&D", data.DocumentElement.SelectSingleNode("record/FieldName").InnerText);
		}

		[Fact]
		public void FieldEditor_ToolbarPostsButtonClickAndScriptsStandBesideEditor()
		{
			string html = _browser.Get("Default.aspx");
			Assert.Contains("<img width=16 height=16 src=\"/Images/_DataGrid/save.gif\" align=absmiddle>", html);
			Assert.Contains("<img src=\"/Images/_DataGrid/select.gif\">", html);
			Assert.Contains("src=\"/Images/_DataGrid/Editor.js\"", html);
			Assert.Contains("src=\"/Images/_DataGrid/FieldEditor.js\"", html);

			_browser.PostBack("fields1", "ButtonClick,保存");
			Assert.Contains("FieldEditor ButtonClick: 保存\n", _browser.Result);
		}

		[Fact]
		public void FieldEditor_TypeListFollowsDisplayStyleAndLanguage()
		{
			_browser.Get("Default.aspx");
			// The type list in the hidden field differs between the two pages: two entries on one,
			// three on the other.
			Assert.Equal("varchar,numeric", _browser.Hidden("_fields1Type"));
			_browser.Get("Grid.aspx");
			Assert.Equal("字符型,数字型,日期型", _browser.Hidden("_fields1Type"));
		}

		[Fact]
		public void Input_DrawsHeadAndBodyRowsOfTextBoxes()
		{
			_browser.Get("Default.aspx");
			Assert.Contains("src=\"/Images/_DataGrid/TList/TList.js\"", _browser.Html);
			string input = _browser.Control("input1");
			Assert.Matches("<thead id=\"input1_THead\"><tr><td rowspan=2 [^>]*>&nbsp;</td><td nowrap rowspan=2 [^>]*>&nbsp;编号&nbsp;</td><td nowrap rowspan=2 [^>]*>&nbsp;名称&nbsp;</td><td nowrap colspan=2 [^>]*>&nbsp;数量&nbsp;</td></tr><tr><td nowrap rowspan=1 [^>]*>&nbsp;计划&nbsp;</td>", input);
			string[] rows = Rows(_browser.Html, "input1");
			Assert.Equal(2, rows.Length);
			// Each cell is a text box named after the control with a letter per column.
			Assert.Equal("1|<input type=\"text\" name=\"_input1a\" value=\"01\">|<input type=\"text\" name=\"_input1b\" value=\"螺丝\">|<input type=\"text\" name=\"_input1c\" value=\"100\">|<input type=\"text\" name=\"_input1d\" value=\"90\">", rows[0]);
			// Values the second record lacks are drawn as &nbsp; instead of a box.
			Assert.Equal("2|<input type=\"text\" name=\"_input1a\" value=\"02\">|<input type=\"text\" name=\"_input1b\" value=\"螺母\">|&nbsp;|&nbsp;", rows[1]);
			Assert.Matches("<div id=\"input1\" [^>]*width:100%;", _browser.Get("Grid.aspx"));
		}
	}
}
