/*
 * Renders a field-definition grid: a toolbar of buttons, a header row of four column titles, one
 * row per DataTable record, then twenty blank rows, all inside a scrolling div that external
 * client scripts drive. OnPreRender builds the head and body HTML into fields, collects every
 * record into an XML string, escapes it and registers hidden fields and script blocks. Render then
 * appends the blank rows, wraps everything and writes it, so OnPreRender must run before Render in
 * each request. Settings live in ViewState: Fields maps the four shown columns to DataTable column
 * names, and Button holds the toolbar entries. A toolbar postback of "ButtonClick,name" becomes
 * the ButtonClick event.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace UserWebControl.DataGrid
{
	[
	DefaultProperty("Text"), 
	ToolboxData("<{0}:FieldEditor runat=server></{0}:FieldEditor>")
	]
	public class FieldEditor : System.Web.UI.WebControls.WebControl , IPostBackDataHandler, IPostBackEventHandler
	{
		/// <summary>
		/// The string argument is the button title that the postback argument carries.
		/// </summary>
		public delegate void ButtonEventHandler(object sender, String ButtonName);
		public event ButtonEventHandler ButtonClick;

		#region Private Vars
		/// <summary>
		/// The head and body HTML are not kept in ViewState; OnPreRender fills them in each request
		/// and Render reads them.
		/// </summary>
		[
		Bindable(true), 
		Category("Appearance"), 
		DefaultValue("")
		]
		private string strTableHeadHtml	= string.Empty;
		private string strTableBodyHtml	= string.Empty;
		/// <summary>
		/// GetBodyHtml appends one record element per row to this; OnPreRender then wraps it in a
		/// root element and escapes it for a hidden field.
		/// </summary>
		private string _DataSourceXML	= string.Empty;
		#endregion

		#region Props
		/// <summary>
		/// Returns an empty string when unset, and Render treats empty as "use Width instead".
		/// </summary>
		public string ThisWidth
		{
			get
			{
				object ret = ViewState["_ThisWidth"];
				if (ret != null) return ((string)ret);
				return string.Empty;
			}
			set{this.ViewState["_ThisWidth"] = value;}
		}

		public string ThisHeight
		{
			get
			{
				object ret = ViewState["_ThisHeight"];
				if (ret != null) return ((string)ret);
				return string.Empty;
			}
			set{this.ViewState["_ThisHeight"] = value;}
		}

		/// <summary>
		/// These write-only setters forward to Fields, setting the DataTable column that each grid
		/// column reads.
		/// </summary>
		public string FieldName	{set{this.Fields.FieldName.ColumnName = value;}}
		public string FieldType	{set{this.Fields.FieldType.ColumnName = value;}}
		public string FieldLen	{set{this.Fields.FieldLen.ColumnName = value;}}
		public string FieldDec	{set{this.Fields.FieldDec.ColumnName = value;}}

		/// <summary>
		/// Created on first read and stored in ViewState. The stored instance itself is returned,
		/// so settings made on it are kept with ViewState, and the nested classes must stay
		/// serializable.
		/// </summary>
		public FieldCollection Fields
		{
			get
			{
				if (ViewState["_Fields"] ==null)
				{
					ViewState["_Fields"] = new FieldCollection();
				}
				return (FieldCollection)ViewState["_Fields"];
			}
		}

		/// <summary>
		/// The first read creates the collection with one default save entry; later Add calls
		/// append after it.
		/// </summary>
		public Buttons Button
		{
			get
			{
				if (ViewState["_button"] == null)
				{
					Buttons b = new FieldEditor.Buttons();
					b.Add("/Images/_DataGrid/save.gif","保存");
					ViewState["_button"] = b;
				}
				return (Buttons)ViewState["_button"];
			}
		}

		/// <summary>
		/// Used as the text colour of the toolbar buttons.
		/// </summary>
		public string TitleColor
		{
			get
			{
				object ret = ViewState["_titleColor"];
				if (ret != null) return ((string)ret);
				return "#000000";
			}
			set{this.ViewState["_titleColor"] = value;}
		}

		/// <summary>
		/// Used as the toolbar table's background colour.
		/// </summary>
		public string TitleBackColor
		{
			get
			{
				object ret = ViewState["_titleBackColor"];
				if (ret != null) return ((string)ret);
				return "#FFFFFF";
			}
			set{this.ViewState["_titleBackColor"] = value;}
		}
		
		/// <summary>
		/// The setter ignores anything that is not a DataTable and keeps the earlier value. The
		/// table is held in ViewState, so its rows render again on postback without rebinding.
		/// </summary>
		public virtual object DataSource
		{
			get
			{
				return ViewState["_dataSource"];
			}
			set
			{
				if (value is System.Data.DataTable)
				{
					ViewState["_dataSource"] = value;
				}
			}
		}
		
		#endregion
		
		#region Metodes

		/// <summary>
		/// Builds a single header row: an empty 20-wide cell above the row-selector column, then
		/// the titles for name, type, length and decimals. Render and GetBodyHtml emit cells in the
		/// same order.
		/// </summary>
		private string GetHeadHtml()
		{
			
			string sTemp	= string.Empty;
			//边框定义
			string sBorder	= string.Empty	+ "border-left:1 #FFFFFF solid;"
											+ "border-top:1 #FFFFFF solid;"
											+ "border-bottom:1 #EFEFDE solid;"
											+ "border-right:1 #EFEFDE solid;";
			//数字列标题
			sTemp = sTemp 
				  + "<TD nowrap style=\"width:20;" + sBorder + "\">&nbsp;</TD>";
			
			//字段名称标题
			sTemp =  sTemp + "<TD align=center nowrap style=\"font-size:9pt;" + sBorder + "\">&nbsp;&nbsp;&nbsp;&nbsp;"
				+ Fields.FieldName.ColumnTitle + "&nbsp;&nbsp;&nbsp;&nbsp;</td>";
			
			sTemp =  sTemp + "<TD align=center nowrap style=\"font-size:9pt;" 
			+ sBorder + "\">&nbsp;&nbsp;&nbsp;&nbsp;" + Fields.FieldType.ColumnTitle 
			+  "&nbsp;&nbsp;&nbsp;&nbsp;" + "</td>";

			sTemp =  sTemp + "<TD align=center nowrap style=\"font-size:9pt;" 
				+ sBorder + "\">&nbsp;&nbsp;&nbsp;&nbsp;" + Fields.FieldLen.ColumnTitle 
				+  "&nbsp;&nbsp;&nbsp;&nbsp;" + "</td>";

			sTemp =  sTemp + "<TD align=center nowrap style=\"font-size:9pt;" 
				+ sBorder + "\">&nbsp;&nbsp;&nbsp;&nbsp;" + Fields.FieldDec.ColumnTitle 
				+  "&nbsp;&nbsp;&nbsp;&nbsp;" + "</td>";
			
			return "<tr>" + sTemp + "</tr>";
		}


		/// <summary>
		/// Cell text is HTML-encoded and the values written into the XML are XML-escaped, so a
		/// '&lt;' or '&amp;' in the data still yields XML that parses. Columns that do not exist
		/// in the table throw ArgumentException.
		/// </summary>
		private string GetBodyHtml(DataTable xTable)
		{
			string sTemp = string.Empty;
			//边框定义
			string sBorder	= string.Empty	+ "border-left:1 #FFFFFF solid;"
											+ "border-top:1 #FFFFFF solid;"
											+ "border-bottom:1 #EFEFDE solid;"
											+ "border-right:1 #EFEFDE solid;";
			// Each row gets a selector cell that passes UniqueID to the client select function,
			// then the four data cells.
			for(int i=0;i<xTable.Rows.Count;i++)
			{
				sTemp = sTemp + "<tr style=\"height:24px;\" ID=\"\">";

				//数字列
				sTemp = sTemp	+ "<td nowrap  style=\"width:20px;" + sBorder + ";cursor:hand;\" align=center"
					+ " onclick=\"_DataGridFieldEditorSelectRow(this,'" + UniqueID + "');\" >&nbsp;"
					+ "</td>";

				//字段名称
				sTemp = sTemp +  "<td nowrap style=\"font-size:9pt;" + sBorder + "\">" + HttpUtility.HtmlEncode(xTable.Rows[i][Fields.FieldName.ColumnName].ToString()) + "</td>";

				//字段类型
				sTemp = sTemp +   "<td nowrap style=\"font-size:9pt;" + sBorder + "\">" + HttpUtility.HtmlEncode(xTable.Rows[i][Fields.FieldType.ColumnName].ToString()) + "</td>" ;
				
				//字段长度
				sTemp = sTemp +   "<td nowrap style=\"font-size:9pt;" + sBorder + "\">" + HttpUtility.HtmlEncode(xTable.Rows[i][Fields.FieldLen.ColumnName].ToString()) + "</td>" ;

				//小数位数
				sTemp = sTemp +   "<td nowrap style=\"font-size:9pt;" + sBorder + "\">" + HttpUtility.HtmlEncode(xTable.Rows[i][Fields.FieldDec.ColumnName].ToString()) + "</td>" ;
				
				sTemp = sTemp + "</tr>";

				// The XML record also carries the Identify column as FieldID, which is not
				// displayed. If Identify is unset it names the FieldName column, so FieldID and
				// FieldName hold the same value.
				_DataSourceXML = _DataSourceXML + "<record>";
				_DataSourceXML = _DataSourceXML + "<FieldID>" + System.Security.SecurityElement.Escape(xTable.Rows[i][Fields.Identify].ToString()) + "</FieldID>";
				_DataSourceXML = _DataSourceXML + "<FieldName>" + System.Security.SecurityElement.Escape(xTable.Rows[i][Fields.FieldName.ColumnName].ToString()) + "</FieldName>";
				_DataSourceXML = _DataSourceXML + "<FieldType>" + System.Security.SecurityElement.Escape(xTable.Rows[i][Fields.FieldType.ColumnName].ToString()) + "</FieldType>";
				_DataSourceXML = _DataSourceXML + "<FieldLen>" + System.Security.SecurityElement.Escape(xTable.Rows[i][Fields.FieldLen.ColumnName].ToString()) + "</FieldLen>";
				_DataSourceXML = _DataSourceXML + "<FieldDec>" + System.Security.SecurityElement.Escape(xTable.Rows[i][Fields.FieldDec.ColumnName].ToString()) + "</FieldDec>";
				_DataSourceXML = _DataSourceXML + "</record>";

			}
			// Only the HTML is returned; the XML is a side effect, so a second call in the same
			// request would append every record again.
			return sTemp;
		}
		
		/// <summary>
		/// Builds a separator cell, then one cell per button. Each click hands the button Title and
		/// UniqueID to the client function, and that Title is what returns as ButtonName.
		/// </summary>
		protected string GetButtonHtml()
		{
			string html = "<table cellpadding=\"1\" cellspacing=\"1\"  border=0 >";
			html = html + "<tr><td width=6><span style=\"background:#d4def6;border-right:1px solid buttonshadow;border-left:1px solid buttonhighlight;border-bottom:1px solid buttonshadow;border-top:1px solid buttonhighlight;width:3px;height:21px\"></span></td><td width=4 nowrap ></td>";
			for (int i=0;i<Button.Count;i++)
			{
				html = html	+ "<td nowrap style=\"font-size:9pt;cursor:hand;color:" + TitleColor + "\" "
					+ "onmouseover=\"_DataGridFieldEditorButtonOver(this);\" "
					+ "onmouseout=\"_DataGridFieldEditorButtonOut(this);\" "
					+ "onclick=\"_DataGridFieldEditorButtonClick('"
					+ Button.Item(i).Title
					+ "','"+ this.UniqueID + "')\">&nbsp;&nbsp;";
				// An icon is written only when Img is neither null nor empty.
				if (Button.Item(i).Img != null && Button.Item(i).Img != string.Empty)
				{
					html = html + "<img width=16 height=16 src=\"" + Button.Item(i).Img + "\" align=absmiddle>&nbsp;&nbsp;";
				}
				html = html + Button.Item(i).Title + "&nbsp;&nbsp;</td>";
			}
			return html + "</table>";
		}
		
		/// <summary>
		/// Raises ButtonClick only when a handler is attached. Subclasses can override it to act
		/// before or instead of the event.
		/// </summary>
		protected virtual void OnButtonClick(string ButtonName) 
		{
			if (ButtonClick != null) ButtonClick(this, ButtonName);
		}

		/// <summary>
		/// Escapes text for a single-quoted JavaScript literal. Backslashes go first so the added
		/// ones are not doubled, and "&lt;" and "&gt;" become \x3c and \x3e so a "&lt;/script&gt;"
		/// in the value cannot end the block; for example it's becomes it\'s.
		/// </summary>
		private static string EncodeScriptString(string value)
		{
			return value.Replace("\\","\\\\").Replace("'","\\'").Replace("\"","\\\"")
				.Replace("<","\\x3c").Replace(">","\\x3e").Replace("\r","\\r").Replace("\n","\\n");
		}
		
		#endregion

		#region Events

		/// <summary>
		/// Never called by the framework, because LoadPostData always returns false.
		/// </summary>
		public void RaisePostDataChangedEvent()
		{
		}

		/// <summary>
		/// 工具栏按钮回传，参数为 "ButtonClick,按钮名称"
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			// "ButtonClick,Save" splits into ["ButtonClick","Save"] and raises the event with
			// "Save". A title that contains a comma arrives cut at that comma. An argument without
			// a comma throws IndexOutOfRangeException when args[1] is read.
			char[] c = new char[1] { ',' };
			string[] args = eventArgument.Split(c);
			if (args[0].ToLower() == "buttonclick")
			{
				OnButtonClick(args[1]);
			}
		}
		
		/// <summary>
		/// Reads no posted values, so the hidden fields this control registers are not read back
		/// here.
		/// </summary>
		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			return false;
		}

		/// <summary>
		/// OnInit
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}

		
		/// <summary>
		/// OnPreRender
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			
			string strFieldType = string.Empty;

			// The style sets the comma-separated type list posted as the Type hidden field. VN
			// gives two types and VND adds a date type; IsChinese picks the Chinese labels. With
			// nothing set, the style is VN and the list is "varchar,numeric".
			switch (Fields.FieldType.DisplayStyle.ToString())
			{
				case "VN":
					strFieldType = Fields.FieldType.IsChinese?"字符型,数字型":"varchar,numeric";
					break;
				case "VND":
					strFieldType = Fields.FieldType.IsChinese?"字符型,数字型,日期型":"varchar,numeric,datetime";
					break;
					
			}

			// The head is built before the body, and the body must be built before the hidden
			// fields are registered: GetBodyHtml appends each record to _DataSourceXML, which is
			// wrapped and escaped only after that.
			strTableHeadHtml	= GetHeadHtml();
			// Stays 0 when there is no DataSource, and then the body HTML stays empty.
			int iRowCount = 0;
			if (DataSource != null)
			{
				DataTable xTable = (DataTable)DataSource;
				strTableBodyHtml	= GetBodyHtml(xTable);
				iRowCount = xTable.Rows.Count;
			}

			// With no rows this yields "<root></root>".
			_DataSourceXML =  "<root>" + _DataSourceXML + "</root>";

			// The markup is escaped before it becomes a hidden field value. '&' goes first, so the
			// entities inside the values stay apart from the rest; then '<', '>' and '"' become
			// entities, so "<record>" is posted as "&lt;record&gt;" and the quotes of the field's
			// value attribute are not closed early.
			_DataSourceXML = _DataSourceXML.Replace("&","&amp;");
			_DataSourceXML = _DataSourceXML.Replace("<","&lt;");
			_DataSourceXML = _DataSourceXML.Replace(">","&gt;");
			_DataSourceXML = _DataSourceXML.Replace("\"","&quot;");
			//注册DataGrid所需要的隐藏字段
			Page.RegisterHiddenField("_" + UniqueID + "LockNumber","1");
			Page.RegisterHiddenField("_" + UniqueID + "Delete","");
			Page.RegisterHiddenField("_" + UniqueID + "Data",_DataSourceXML);
			Page.RegisterHiddenField("_" + UniqueID + "Insert","");
			Page.RegisterHiddenField("_" + UniqueID + "RowCount",iRowCount.ToString());
			Page.RegisterHiddenField("_" + UniqueID + "Type",strFieldType);


			//引用文件的clientscript段代码
			// A missing Session["culture"] reads as an empty string.
			string culture = Convert.ToString(System.Web.HttpContext.Current.Session["culture"]);

			// The key "_DataGrid" registers this block once per page, however many controls ask
			// for it. The culture goes into a JavaScript variable through EncodeScriptString.
			if (!Page.IsClientScriptBlockRegistered("_DataGrid"))
			{
				Page.RegisterClientScriptBlock("_DataGrid"
					,"<script language=\"javascript\" src=\"/Images/_DataGrid/DataGrid.js\"></script>"
					+ "<script language=\"javascript\">var language='" + EncodeScriptString(culture) + "'</script>");
			}
			
			// FieldEditor.js is also registered only once, even with several editors on the page.
			if (!Page.IsClientScriptBlockRegistered("_DataGrid_FieldEditor"))
			{
				string sEdit = string.Empty 
					+ "<script language=\"javascript\" src=\"/Images/_DataGrid/FieldEditor.js\"></script>";
				Page.RegisterClientScriptBlock("_DataGrid_FieldEditor",sEdit);
			}
		}

		/// <summary>
		/// 最终呈送Html代码为此版本！！！！！
		/// </summary>
		/// <param name="output"></param>
		protected override void Render(HtmlTextWriter output) 
		{
			//边框定义
			string sBorder	= string.Empty	+ "border-left:1 #FFFFFF solid;"
				+ "border-top:1 #FFFFFF solid;"
				+ "border-bottom:1 #EFEFDE solid;"
				+ "border-right:1 #EFEFDE solid;";

			// Appends twenty empty rows after the data rows, laid out like them with a selector
			// cell and four cells. Only the first blank row's selector shows the select image.
			for (int i=0;i<20;i++)
			{
				strTableBodyHtml = strTableBodyHtml + "<tr style=\"height:24px;\" ID=\"\">";

				//数字列
				strTableBodyHtml = strTableBodyHtml	+ "<td nowrap  style=\"width:20px;" + sBorder + ";cursor:hand\" align=center"
																							+ " onclick=\"_DataGridFieldEditorSelectRow(this,'" + UniqueID + "');\">"
																						+  ((i==0)?"<img src=\"/Images/_DataGrid/select.gif\">":"&nbsp;") 
																						+  "</td>";

				//字段名称
				strTableBodyHtml = strTableBodyHtml +  "<td nowrap style=\"font-size:9pt;" + sBorder + "\">";
				strTableBodyHtml = strTableBodyHtml + "&nbsp;";
				strTableBodyHtml = strTableBodyHtml + "</td>";

				//字段类型
				strTableBodyHtml = strTableBodyHtml +   "<td nowrap style=\"font-size:9pt;" + sBorder + "\">" ;
				strTableBodyHtml = strTableBodyHtml + "&nbsp;";
				strTableBodyHtml = strTableBodyHtml + "</td>";

				//字段长度
				strTableBodyHtml = strTableBodyHtml +   "<td nowrap style=\"font-size:9pt;" + sBorder + "\">" ;
				strTableBodyHtml = strTableBodyHtml + "&nbsp;";
				strTableBodyHtml = strTableBodyHtml + "</td>";

				//小数位数
				strTableBodyHtml = strTableBodyHtml +   "<td nowrap style=\"font-size:9pt;" + sBorder + "\">" ;
				strTableBodyHtml = strTableBodyHtml + "&nbsp;";
				strTableBodyHtml = strTableBodyHtml + "</td>";

				strTableBodyHtml = strTableBodyHtml + "</tr>";
				
			}

			//控件主体定义
			string html = "<div>";

			//高度定义
			string sTableHeight = string.Empty;
			// ThisHeight takes precedence over the control's Height, which is written with its
			// unit, so a Height of 300px becomes "height:300px;".
			if (!ThisHeight.Equals(string.Empty))
			{
				sTableHeight = "height:" + ThisHeight + ";";
			}
			else
			{
				if (!Height.IsEmpty)
				{
					sTableHeight = "height:" + Height.ToString() + ";";
				}
			}
			
			//宽度定义
			string sTableWidth = string.Empty;
			// ThisWidth overrides Width in the same way, and Width keeps its unit too.
			if (!ThisWidth.Equals(string.Empty))
			{
				sTableWidth = "width:" + ThisWidth + ";";
			}
			else
			{
				if (!Width.IsEmpty)
				{
					sTableWidth = "width:" + Width.ToString() + ";";
				}
			}
			
			// The toolbar table is written only when there is at least one button.
			if (Button.Count>0)
			{
				html = html + "<table cellpadding=\"0\" cellspacing=\"0\" width=100% bgcolor=\"" + TitleBackColor + "\">"
					+ GetButtonHtml()
					+ "</table>";
			}

			html = html 
				+ "<div id=\"" + UniqueID + "_Top\" "
				+ "style=\"z-index:99;overflow:hidden;"
				+ "position: absolute;margin-left:0;margin-top:0px;\">"
				+ "</div>"
				+ "<div id=\"" + UniqueID + "_Left\" "
				+ "style=\"z-index:100;position: absolute;margin-left:0;margin-top:0px;overflow:hidden;\">"
				+ "</div>"
				+ "<div id=\"" + UniqueID + "_TopLeft\" "
				+ "style=\"z-index:101;position: absolute;margin-left:0;margin-top:0px;\">"
				+ "</div>"
				+ "<div id=\"" + UniqueID + "\" onpropertychange=\"_doDataGridResize('" + UniqueID + "');\"  "
				+ "style=\"overflow:scroll;" + sTableHeight + " " + sTableWidth + "\""
                + " onscroll=\"_doDataGridScroll('" + UniqueID + "');\">"
				+ "<table cellpadding=\"0\" cellspacing=\"0\"  "
				+ "style=\"border-top:1 #BDBEBD solid;border-left:1 #BDBEBD solid;"
				+ "cursor:default;\" id=\"" + UniqueID + "_Table\" border=0 "
				+ "onclick=\"_doDataGridFieldEditorClick(event.srcElement,'" + this.UniqueID + "')\">{0}{1}</table></div></div>";

			string strHead = "<thead id=\"" + UniqueID + "_THead\">" + strTableHeadHtml + "</thead>";

			string strBody = "<tbody id=\"" + UniqueID + "_TBody\">" + strTableBodyHtml + "</tbody>";

			// Head and body are passed as arguments, so their braces are harmless. A "{" or "}"
			// already concatenated into the format string, for example in TitleBackColor, a button
			// title or a size value, makes Format throw FormatException.
			html = string.Format(html, strHead, strBody);
			output.Write(html);

			// The deferred script calls the client init function with UniqueID after the markup
			// has been written.
			output.Write("<script defer>_DataGuidInit(\"" + UniqueID + "\");</script>");

			//关键是下面这一行。
			output.Write("<span style=\"display:none\">" + Page.GetPostBackClientEvent(this,string.Empty) + "</span>");

		}
		#endregion

		#region 内部类
		/// <summary>
		/// 扩展功能及字段集合
		/// </summary>
		[Serializable]
		public class Buttons
		{
			/// <summary>
			/// 按钮集合
			/// </summary>
			private ItemCollection buttons = new ItemCollection();

			/// <summary>
			/// Entries are appended with no duplicate check. Two buttons with the same title both
			/// render, and a click cannot tell them apart.
			/// </summary>
			public void Add(string ImgSrc,string Title)
			{
				buttons.Add(new Item(ImgSrc,Title));
			}

			public Item Item(int index)
			{
				// Passes the index to ItemCollection, which throws for an index outside 0 to
				// Count-1.
				return buttons.Item(index);
			}

			public int Count 
			{
				get{return buttons.Count;}
			}
			
		}

		#endregion
		
		#region 内部类
		/// <summary>
		/// 扩展功能及字段集合
		/// </summary>
		[Serializable]
		public class FieldCollection
		{
			/// <summary>
			/// Empty means Identify falls back to the FieldName column.
			/// </summary>
			private string _Identify = string.Empty;
			/// <summary>
			/// 主键字段名称，以此来确定要更新的记录
			/// </summary>
			public string Identify
			{
				get{	
					if (_Identify != string.Empty)
						return _Identify;
					else
						return name.ColumnName;
				}
				set{
					_Identify	= value;
				}
			}
			/// <summary>
			/// 小数位数
			/// </summary>
			private Dec dec = new Dec();
			/// <summary>
			/// 字段长度
			/// </summary>

			private Len len = new Len();
			/// <summary>
			/// 字段名称
			/// </summary>
			private Name name = new Name();

			/// <summary>
			/// 字段类型
			/// </summary>
			private Type type = new Type();

			/// <summary>
			/// dec对象
			/// </summary>
			public Dec FieldDec  
			{
				get{return dec;}
			}

			/// <summary>
			/// len对象
			/// </summary>
			public Len FieldLen
			{
				get{return len;}
			}

			/// <summary>
			/// name对象
			/// </summary>
			public Name FieldName
			{
				get{return name;}
			}

			/// <summary>
			/// type对象
			/// </summary>
			public Type FieldType
			{
				get{return type;}
			}

			#region 内部类
			/// <summary>
			/// 字段小数位数集合
			/// </summary>
			[Serializable]
			public class Dec
			{
				/// <summary>
				/// 字段小数位数在结果集中的位置
				/// </summary>
				private int _index		= 1;
								
				/// <summary>
				/// 字段小数位数在结果集中的字段名称
				/// </summary>
				private string _name	= string.Empty;
				
				/// <summary>
				/// 字段小数位数在表头上的显示
				/// </summary>
				private string _title	= "小数位数";
				
				/// <summary>
				/// Index
				/// </summary>
				public int ColumnIndex
				{
					get{return _index;}
					set{_index = value;}
				}

				/// <summary>
				/// Name
				/// </summary>
				public string ColumnName
				{
					// Empty by default. It must name an existing DataTable column before rows are
					// bound, because GetBodyHtml indexes each row by it.
					get{return _name;}
					set{_name = value;}
				}

				/// <summary>
				/// Title
				/// </summary>
				public string ColumnTitle
				{
					get{return _title;}
					set{_title = value;}
				}
			}

			/// <summary>
			/// 字段长度集合
			/// </summary>
			[Serializable]
			public class Len
			{
				/// <summary>
				/// 字段长度在结果集中的位置
				/// </summary>
				private int _index		= 1;
								
				/// <summary>
				/// 字段长度在结果集中的字段名称
				/// </summary>
				private string _name	= string.Empty;
				
				/// <summary>
				/// 字段长度在表头上的显示
				/// </summary>
				private string _title	= "字段长度";
				
				/// <summary>
				/// Index
				/// </summary>
				public int ColumnIndex
				{
					get{return _index;}
					set{_index = value;}
				}

				/// <summary>
				/// Name
				/// </summary>
				public string ColumnName
				{
					get{return _name;}
					set{_name = value;}
				}

				/// <summary>
				/// Title
				/// </summary>
				public string ColumnTitle
				{
					get{return _title;}
					set{_title = value;}
				}
			}

			/// <summary>
			/// 字段名称
			/// </summary>
			[Serializable]
			public class Name
			{
				private int _index		= 1;
								
				private string _name	= string.Empty;
				
				private string _title	= "字段名称";
				
				private int _width		= 20;
				
				/// <summary>
				/// Index
				/// </summary>
				public int ColumnIndex
				{
					get{return _index;}
					set{_index = value;}
				}

				/// <summary>
				/// Name
				/// </summary>
				public string ColumnName
				{
					// This column name also serves as the key column when Identify is unset.
					get{return _name;}
					set{_name = value;}
				}

				/// <summary>
				/// Title
				/// </summary>
				public string ColumnTitle
				{
					get{return _title;}
					set{_title = value;}
				}

				/// <summary>
				/// Width
				/// </summary>
				public int ColumnWidth
				{
					get{return _width;}
					set{_width = value;}
				}
			}

			/// <summary>
			/// 字段类型集合
			/// </summary>
			[Serializable]
			public class Type
			{
				/// <summary>
				/// 字段类型在结果集中的位置
				/// </summary>
				private int _index		= 1;
								
				/// <summary>
				/// 字段类型在结果集中的字段名称
				/// </summary>
				private string _name	= string.Empty;
				
				/// <summary>
				/// 字段类型在表头上的显示
				/// </summary>
				private string _title	= "数据类型";
				

				/// <summary>
				/// Index
				/// </summary>
				public int ColumnIndex
				{
					get{return _index;}
					set{_index = value;}
				}

				/// <summary>
				/// Name
				/// </summary>
				public string ColumnName
				{
					get{return _name;}
					set{_name = value;}
				}

				/// <summary>
				/// Title
				/// </summary>
				public string ColumnTitle
				{
					get{return _title;}
					set{_title = value;}
				}

				private bool _IsChinese;

				/// <summary>
				/// The member names must match the case labels in OnPreRender, which compares
				/// DisplayStyle.ToString().
				/// </summary>
				public enum enumType
				{
					VN,
					VND 
				}
				/// <summary>
				/// Held as object so that null can mean "never set"; DisplayStyle then reads as VN.
				/// </summary>
				private object enumdisplay;
				public enumType DisplayStyle
				{
					get
					{
						if (enumdisplay != null) return (enumType)enumdisplay;
						return enumType.VN;
					}
					set
					{
						enumdisplay = value;
					}
				}
				public bool IsChinese
				{
					get{return _IsChinese;}
					set{_IsChinese = value;}
				}
			}

			#endregion
		}
		#endregion
		
		#region 内部类
		/// <summary>
		/// 按钮
		/// </summary>
		[Serializable]
		public class Item
		{
			private string _Img		= string.Empty;
			private string _Title	= string.Empty;
			
			/// <summary>
			/// Img and Title are set only here and are read-only after that.
			/// </summary>
			public Item(string ImageSrc,string Title)
			{
				this._Img = ImageSrc;
				_Title = Title;
			}

			//成员
			public string Img
			{
				get{return _Img;}
			}
			
			public string Title
			{
				get{return _Title;}
			}
		}
		

		/// <summary>
		/// 按钮集合
		/// </summary>
		[Serializable]
		public class ItemCollection :System.Collections.CollectionBase
		{
			//成员
			public void Add(Item obj)
			{
				List.Add(obj);
			}
			
			public Item Item(int Index)
			{
			
				// CollectionBase throws ArgumentOutOfRangeException for a bad index.
				return (Item)List[Index];
			}
		}
		#endregion
	}
}
