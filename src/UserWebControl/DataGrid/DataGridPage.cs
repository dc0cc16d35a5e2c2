/*
 * Adds paging and sorting to the base grid. GetTitleHtml builds a title bar with first, previous,
 * next and last image buttons, a read-only page box and page and record counts. The client
 * handlers in that bar call functions from DataGridPage.js, which OnPreRender registers once per
 * page. Postback arguments of the form command,value are split in RaisePostBackEvent and lead to
 * sort, page-change or button-click handling. Page number and page size live in ViewState, and
 * _iseventcall records whether this request handled one of those commands. ListPage renders the
 * whole grid around the title bar and returns to page 1 on any request where no command was
 * handled.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

namespace UserWebControl.DataGrid
{
	public class DataGridPage:DataGrid,IPostBackEventHandler
	{
		/// <summary>
		/// Shared by PageChange and Sort: the page to show plus the sort field and order as
		/// strings. Both strings are empty on a page change when no Sort handler is attached.
		/// </summary>
		public delegate void EventHandler(object sender, int PageNo, string sortField, string sortOrder);  

		public event EventHandler PageChange; 
		
		public event EventHandler Sort;

		/// <summary>
		/// Set only inside RaisePostBackEvent and not kept in ViewState, so it is false on first
		/// load and on postbacks aimed at other controls.
		/// </summary>
		private bool _iseventcall = false;

		/// <summary>
		/// GB2312 defaults; GetTitleHtml overwrites these labels from Language on every call.
		/// </summary>
		private string HomePage = "首页";
		private string LastPage = "末页";
		private string NextPage = "下页";
		private string ForwardPage = "上页";
		private string RecordNumeric = "记录数";
		private string Pages = "页数";
		/// <summary>
		/// Passed as the fourth argument of _doDataGridSelectPageMenu in the page box onclick; set
		/// through PageChangeJsFlag.
		/// </summary>
		private string PageChgJsFlag = "";

		protected string GetTitleHtml()
		{

			// A missing Session["culture"] reads as an empty string; a missing or unknown culture
			// keeps the current Language.
			string culture = Convert.ToString(HttpContext.Current.Session["culture"]).ToLower();
			if(culture!=null)
			{
				if(culture=="zh-cn")
				{
					this.Language = LanguageStyle.GB2312;
				}
				else if(culture == "zh-tw")
				{
					this.Language = LanguageStyle.BIG5;
				}
				else if(culture == "en-us")
				{
					this.Language = LanguageStyle.English;
				}
			}
			// With a Language outside the three cases, the labels keep the text they already hold.
			switch(Language)
			{
				case LanguageStyle.GB2312:
					HomePage = "首页";
					LastPage = "末页";
					NextPage = "下页";
					ForwardPage = "上页";
					RecordNumeric = "记录数";
					Pages = "页数";
					break;
				case LanguageStyle.BIG5:
					HomePage = "首頁";
					LastPage = "末頁";
					NextPage = "下頁";
					ForwardPage = "上頁";
					RecordNumeric = "記錄數";
					Pages = "頁數";
					break;
				case LanguageStyle.English:
					HomePage = "First Page";
					LastPage = "Last Page";
					ForwardPage = "Forward Page";
					NextPage = "Next Page";
					RecordNumeric = "RecordCount";
					Pages = "Pages";
					break;
				default:
					break;
			}
			//输出信息
			this.Page.GetPostBackClientEvent(this, "");
            StringBuilder myHtml =new StringBuilder();

			// A set ThisWidth replaces Width with a client-side CSS expression: ThisWidth "x"
			// gives style width:expression(x).
			string strWidth = Width.ToString();
			if(ThisWidth!=string.Empty)
			{
				strWidth="expression("+ThisWidth+")";
			}
			string strTitleBackColor = string.Empty;
			if(TitleBackColor != string.Empty)
			{
				strTitleBackColor = "bgcolor=\""+TitleBackColor+"\"";
			}
			myHtml.Append(@"<table cellpadding=""0"" cellspacing=""0""  border=0 style=""width:"+strWidth+@""" height=28 "+strTitleBackColor+@"><tr class='title-3'>");
			
			//增加按纽
			myHtml.Append("<td width=100% nowrap>");
            // The first cell holds the GetButtonHtml output only when Buttons has entries;
            // otherwise it stays empty.
            if (Buttons.Count > 0)
                myHtml.Append(GetButtonHtml());
			myHtml.Append("</td>");

			myHtml.Append("<td width=100% nowrap>&nbsp;</td>");
			//首页
			myHtml.Append(@"<td nowrap style=""font-size:9pt"" >");
			// First and previous get onclick jumps only past page 1. For example, PageNo 3 jumps
			// to 1 and 2, while on page 1 both are plain images.
			if(PageNo>1)
			{
				myHtml.Append("<img src=\"/Images/_DataGrid/begin.gif\" onclick=\"_DataGridPageJumpClick('"+this.UniqueID+"',1);return false;\" title=\""+HomePage+"\" style='cursor:hand' align=absmiddle>");
				myHtml.Append("<img src=\"/Images/_DataGrid/last.gif\" onclick=\"_DataGridPageJumpClick('"+this.UniqueID+"',"+(PageNo-1)+");return false;\" title=\""+ForwardPage+"\" style='cursor:hand' align=absmiddle>");
			}
			else
			{
				myHtml.Append("<img src=\"/Images/_DataGrid/begin.gif\" title=\""+HomePage+"\" align=absmiddle>");
				myHtml.Append("<img src=\"/Images/_DataGrid/last.gif\" title=\""+ForwardPage+"\" align=absmiddle>");
			}

			// The read-only box shows PageNo, and its click passes PageCount, the control id and
			// PageChgJsFlag to the client menu.
			myHtml.Append("<input type=\"text\" value=\""+PageNo.ToString()+"\" style=\"width:40px;height:18px;font-size:9pt;border:1 #000000 solid;\" onclick=\"_doDataGridSelectPageMenu(this,"+PageCount.ToString()+",'"+this.UniqueID+"','"+PageChgJsFlag+@"');"" readonly align=absmiddle>");
			
			// Next and last are active only while PageNo < PageCount; on the last page they are
			// drawn at 60 percent opacity with no handler.
			if(PageNo<PageCount)
			{
				myHtml.Append("<img src=\"/Images/_DataGrid/next.gif\" onclick=\"_DataGridPageJumpClick('"+this.UniqueID+"',"+Convert.ToString(PageNo+1)+");return false;\" title=\""+NextPage+"\" style=\"cursor:hand\" align=absmiddle>");
				myHtml.Append("<img src=\"/Images/_DataGrid/end.gif\" onclick=\"_DataGridPageJumpClick('"+this.UniqueID+"',"+Convert.ToString(PageCount)+");return false;\" title=\""+LastPage+"\" style=\"cursor:hand\" align=absmiddle>");			
			}
			else
			{
				myHtml.Append("<img src=\"/Images/_DataGrid/next.gif\" title=\""+NextPage+"\" align=absmiddle style=\"filter:alpha(opacity=60)\">");
				myHtml.Append("<img src=\"/Images/_DataGrid/end.gif\" title=\""+LastPage+"\"  align=absmiddle style=\"filter:alpha(opacity=60)\">");
			}
			myHtml.Append("&nbsp;</td>");
			myHtml.Append("<td nowrap style=\"font-size:9pt;color:"+TitleColor+"\">&nbsp;"+Pages+":"+PageCount.ToString()+"&nbsp;"+RecordNumeric+":"+RecordCount.ToString()+"&nbsp;&nbsp;&nbsp;&nbsp;</td>");
			myHtml.Append("</tr></table>");
			return myHtml.ToString();

		}

	
		/// <summary>
		/// With no subscriber the new PageNo is already stored in ViewState, but nothing else
		/// happens here.
		/// </summary>
		protected virtual void OnPageChange(int PageNo, string sortField, string sortOrder)
		{
			if(PageChange!=null)
			{
				PageChange(this,PageNo, sortField,sortOrder);
			}
		}

		/// <summary>
		/// The _DataGridPage key makes several grids on one page share a single include, plus a
		/// global language variable set to the Session culture text.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			string culture = Convert.ToString(HttpContext.Current.Session["culture"]);
			if(!this.Page.IsClientScriptBlockRegistered("_DataGridPage"))
			{
				string  html_out_str = "" +
					"<script language=\"javascript\" src=\"/Images/_DataGrid/DataGridPage.js\"></script>"+
					"<script language=\"javascript\">var language='"+culture+"'</script>";
				this.Page.RegisterClientScriptBlock("_DataGridPage",html_out_str);
			}
		}
		/// <summary>
		/// Without a Sort subscriber, the base PageSort runs instead.
		/// </summary>
		protected virtual void OnSort(int PageNo,string sortField, string sortOrder)
		{
			if(Sort!=null)
			{
				Sort(this,PageNo, sortField,sortOrder);
			}
			else
			{
				PageSort();
			}
		}

		/// <summary>
		/// Commands are matched case-insensitively: onsort,&lt;column index&gt;,
		/// pagechange,&lt;page&gt; or buttonclick,&lt;name&gt;. A command with no value makes
		/// strval[1] throw IndexOutOfRangeException.
		/// </summary>
		public override void RaisePostBackEvent(string eventArgument)
		{
			//明细事件
			char[] ch = new char[]{','};
			string[] strval = eventArgument.Split(ch);

			if(strval[0].ToLower()=="onsort")
			{
				int sortIndex = Convert.ToInt16(strval[1]);

				// Clicking the already sorted column toggles Asc and Desc, and a different column
				// starts at Asc. For example, column 2 Asc clicked again becomes Desc, then
				// clicking column 4 gives Asc.
				if(CurrentSortIndex == sortIndex)
				{
					OrderBy = (OrderBy==enumSortOrder.Asc)?enumSortOrder.Desc:enumSortOrder.Asc;
				}
				else
				{
					OrderBy = enumSortOrder.Asc;
				}
				ViewState["_SortIndex"] = sortIndex;
				_iseventcall= true;
				// The sort field name is looked up by column index; PageNo is passed on unchanged.
				SortBy = SortFields.GetSortField(sortIndex);
				OnSort(PageNo,SortBy,OrderBy.ToString());
			}

			if(strval[0].ToLower()=="pagechange")
			{
				_iseventcall= true;
				// Int16.Parse throws on non-numeric text or values beyond Int16. The page is
				// stored before the handler runs, so IsEventCall and PageNo already reflect it.
				PageNo = Int16.Parse(strval[1]);
				// The current sort field and order are passed only when a Sort handler exists;
				// otherwise both are empty.
				if(Sort!=null)
				{
					OnPageChange(PageNo,SortBy,OrderBy.ToString());
				}
				else
				{
					OnPageChange(PageNo,string.Empty,string.Empty);
				}
			}

			if(strval[0].ToLower()=="buttonclick")
			{
				_iseventcall= true;
				OnButtonClick(strval[1]);
			}
		}

		public string PageChangeJsFlag
		{
			get{return PageChgJsFlag;}
			set{ PageChgJsFlag = value;}
		}

		public string  GreyDescription
		{
			get{return  base.GreyDescription;}
			set{base.GreyDescription = value;}
			
		}
		/// <summary>
		/// The ceiling of RecordCount/PageSize, never below 1. For example, 45 records at 20 per
		/// page give 45%20=5, so 2+1=3; 40 give 2; 0 give 1.
		/// </summary>
		[Browsable(false)]
		public int PageCount
		{
			get
			{
				if(RecordCount%PageSize!=0)
					return RecordCount/PageSize+1;
				else
					if(RecordCount!=0)
					return RecordCount/PageSize;
				else
					return 1;
			}
		}
		

		public bool IsEventCall
		{
			get
			{
				return _iseventcall;
			}
		}

		/// <summary>
		/// Defaults to 1 when ViewState has no value; the setter does not check the value against
		/// PageCount.
		/// </summary>
		[Browsable(false)]
		public int PageNo
		{
			
			get
			{
				object o = ViewState["_PageNo"];
				if(o!=null)
					return (int)o;
				else
					return 1;
			}
			set
			{
				ViewState["_PageNo"] =value;
			}
		}

		/// <summary>
		/// Defaults to 20. Zero or negative values are ignored, so PageSize stays positive and the
		/// divisions in PageCount never divide by zero.
		/// </summary>
		[Browsable(false)]
		public int PageSize
		{
			
			get
			{
				object o = ViewState["_PageSize"];
				if(o!=null)
					return (int)o;
				else
					return 20;
			}
			set
			{
				if(value>0)
				{
					ViewState["_PageSize"] =value;
				}
			}
		}
	}
	/// <summary>
	/// Writes the GetTitleHtml bar above a scrolling div that holds the head and body HTML, then a
	/// deferred _DataGuidInit call.
	/// </summary>
	[DefaultProperty("Text"),ToolboxData("<{0}:ListPage runat=server></{0}:ListPage>")]
	public class ListPage:DataGridPage
	{
		/// <summary>
		/// Used when FirstNoInfoDescription is null; an empty FirstNoInfoDescription is passed as
		/// is instead of falling back to this text.
		/// </summary>
		private string NoInfoDescription = "找不到你所需要的数据......";

		private string _FirstNoInfoDescription;

		[Bindable(true),DefaultValue(""),Category("Appearance")]
		public string FirstNoInfoDescription		
		{
			get{return _FirstNoInfoDescription;}
			set{_FirstNoInfoDescription =value;}
		}

		/// <summary>
		/// On first load the form field is absent, so Form.Get returns null and Value becomes null.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//获取数据
			string strValue = this.Page.Request.Form.Get("_"+this.UniqueID+"Identify");

			Value = strValue;
		}

		protected override void Render(HtmlTextWriter output)
		{
			// Runs before GetTitleHtml, so any render without a handled command on this control
			// shows page 1 in the title bar.
			if(!IsEventCall)
			{
				PageNo = 1;
			}
			StringBuilder outputParams =new StringBuilder();
			
			outputParams.Append("<div>");
			
			//本身的Style
			string Height="";
			string Width="";
			// A set ThisHeight or ThisWidth becomes a CSS expression(); otherwise Height or Width
			// is used, and nothing is written when it is empty.
			if(ThisHeight.Equals(string.Empty))
			{
				if(!base.Height.IsEmpty)
				{
					Height="height:"+base.Height.ToString()+";";
				}
			}
			else
			{
				Height="height:expression("+ThisHeight+");";
			}
			if(ThisWidth.Equals(string.Empty))
			{
				if(!base.Width.IsEmpty)
				{
					Width="width:"+base.Width.ToString()+";";
				}
			}
			else
			{
				Width = "width:expression("+ThisWidth+");";
			}
			outputParams.Append(GetTitleHtml());
			
			outputParams.Append(@"<div id="""+UniqueID+@"_Top"" style=""z-index:99;overflow:hidden;position: absolute;margin-left:0;margin-top:0px;""></div>");
			outputParams.Append(@"<div id="""+UniqueID+@"_Left"" style=""z-index:100;position: absolute;margin-left:0;margin-top:0px;overflow:hidden;"">"+
				"</div>"+
				@"<div id="""+UniqueID+@"_TopLeft"" style=""z-index:101;position: absolute;margin-left:0;margin-top:0px;"">"+
				"</div>");
			
			outputParams.Append(@"<div id="""+UniqueID+@"_Message"" style=""z-index:102;position: absolute;margin-left:100;margin-top:60px;display:none""><table width='100%'><tr><td align=right><IMG onclick=""document.all."+this.UniqueID+@"_Message.style.display='none';"" height=""18"" src=""/Images/_DataGrid/close.gif"" width=""19"" border=""0"" style='cursor:hand;'></td></tr><tr><td style='font-size:9pt;' align=center>找不到您所需要的信息。</td></tr></table></div>");
			
			outputParams.Append(@"<div id="""+UniqueID+@""" onpropertychange=""_doDataGridResize('"+UniqueID+@"');""  style=""overflow:scroll;"+Height+" "+Width+@";background:"+ClientBackColor+@""" onscroll=""_doDataGridScroll('"+UniqueID+@"');"">");
			// {0} and {1} are filled by string.Format below. Nothing else appended to
			// outputParams, the title bar included, may contain { or }, or Format throws
			// FormatException.
			outputParams.Append("<table cellpadding=\"0\" cellspacing=\"0\"  style=\"border-top:1 #BDBEBD solid;"+	
				"border-left:1 #BDBEBD solid;cursor:default;\" id=\""+UniqueID+"_Table\" border=0 ondragstart=\"return false;\">{0}{1}"+
				"</table></div></div>");
			//表头与表体
			string outHtml = "<thead id=\""+this.UniqueID+"_THead\">"+strTableHeadHtml+"</thead>";
			string outBody = "<tbody id=\""+this.UniqueID+"_TBody\">"+strTableBodyHtml+"</tbody>";

			string outNew = string.Format(outputParams.ToString(),outHtml,outBody);
			
			output.Write(outNew);
			if(_FirstNoInfoDescription!=null)
			{
				output.Write("<script defer>_DataGuidInit(\""+this.UniqueID+"\",\""+_FirstNoInfoDescription+"\");</script>");
			}
			else
			{
				output.Write("<script defer>_DataGuidInit(\""+this.UniqueID+"\",\""+this.NoInfoDescription+"\");</script>");
			}
		}

		public string  GreyDescription
		{
			get{return  base.GreyDescription;}
			set{base.GreyDescription = value;}
			
		}
	}
}
