/*
 * Edits a grid whose whole data set travels between server and browser as escaped XML in a hidden
 * field. OnInit reads _<UniqueID>Value, reverses the escaping and stores the XML in Value when the
 * field is non-empty. OnPreRender builds head and body HTML from GetDataSource, writes the escaped
 * XML back with IsChange and Identify fields, and registers Editor.js once per page. Header links
 * post back OnSort,<index>. OnSort then either raises Sort or reloads Value as the data source for
 * the base sort. Render wraps the prepared HTML in the scrolling layout.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace UserWebControl.DataGrid.Editor
{
	[DefaultProperty("Text"), ToolboxData("<{0}:Editor runat=server></{0}:Editor>")]
	public class Editor:UserWebControl.DataGrid.DataGrid
	{

		/// <summary>
		/// Unlike DataGridPage's handler, this one carries no page number.
		/// </summary>
		public delegate void EventHandler(object sender, string sortField, string sortOrder);  

		public event EventHandler Sort;

		private string GetActionScript()
		{
			//定义数据节点事件（XML模拟，暂时不用实础）
			return ""+
				"function "+UniqueID+"_OnEditorClick(ev){}"+
				"function "+UniqueID+"_OnTitleClick(ev){}";
		}

		/// <summary>
		/// 重写OnInit
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			//获取数据
			string strValue = this.Page.Request.Form.Get("_"+this.UniqueID+"Value");
		
			//是否改变
			if(strValue!=null&&strValue!=string.Empty)
			{
				// Reverses the OnPreRender escaping with &amp; handled last, so "&amp;lt;" comes
				// back as "&lt;" and not "<". An absent or empty field leaves Value unchanged.
				strValue=strValue.Replace("&lt;","<").Replace("&gt;",">").Replace("&quot;","\"").Replace("&amp;","&");
				Value = strValue;
			}
		}

		//主体行内容
		private string GetBodyHtml(XmlNodeList oRoot)
		{
			// Emits one <tr> per record element that has children. Childless records give no row
			// but still advance i, so records 1 and 3 are numbered 1 and 3 when record 2 is empty.
			string strValue = string.Empty;
			string strTdStyle=string.Empty+"border-left:1 #FFFFFF solid;"+
				"border-top:1 #FFFFFF solid;"+
				"border-bottom:1 #EFEFDE solid;"+
				"border-right:1 #EFEFDE solid;";
			for(int i=0;i<oRoot.Count;i++)
			{
				if(oRoot.Item(i).HasChildNodes)
				{
					string strID="";
					// A non-negative Identify picks the child whose text becomes the row ID, and
					// that child gets no cell. With a negative Identify, rows get an empty ID and
					// every child is shown.
					if(Identify>-1)
					{
						strID = HttpUtility.HtmlAttributeEncode(oRoot.Item(i).ChildNodes.Item(Identify).InnerText);
					}
					strValue+=@"<tr style=""height:24px;"" ID="""+strID +@""">";
					strValue = strValue+"<td nowrap  style=\"width:20px;"+strTdStyle+"\" align=center>"+(i+1)+"</td>";
					for(int j=0;j<oRoot.Item(i).ChildNodes.Count;j++)
					{
						string strAttr = string.Empty;
						// Each child element's XML attributes are copied onto its <td>, with the
						// values attribute-encoded.
						for(int k=0;k<oRoot.Item(i).ChildNodes.Item(j).Attributes.Count;k++)
						{
							strAttr = strAttr+oRoot.Item(i).ChildNodes.Item(j).Attributes.Item(k).Name+"=\""+HttpUtility.HtmlAttributeEncode(oRoot.Item(i).ChildNodes.Item(j).Attributes.Item(k).Value)+"\" ";
						}
						if(Identify!=j)
						{
							// Empty text becomes &nbsp; so the cell still renders its borders.
							strValue = strValue+@"<td nowrap style=""font-size:9pt;"+strTdStyle+@""" "+ strAttr+@">"+
							(oRoot.Item(i).ChildNodes.Item(j).InnerText.Equals(string.Empty)?"&nbsp;":HttpUtility.HtmlEncode(oRoot.Item(i).ChildNodes.Item(j).InnerText))+"</td>";
						}
					}
					strValue+="</tr>";
				}
			}

			return strValue;
		}

		/// <summary>
		/// 取得表头信息
		/// </summary>
		private string GetHeadHtml(XmlNodeList XmlList)
		{
			// Column titles are the element names passed in, with the Identify column skipped so
			// they line up with the body cells. A leading blank cell sits over the number column.
			string strValue = string.Empty;

			string strTdStyle=string.Empty+"border-left:1 #FFFFFF solid;"+
				"border-top:1 #FFFFFF solid;"+
				"border-bottom:1 #EFEFDE solid;"+
				"border-right:1 #EFEFDE solid;";
			
			//序号
			strValue = "<TD nowrap style=\"width:20;"+strTdStyle+"\">&nbsp;</TD>";
			
			//数据下标
			for(int i=0;i<XmlList.Count;i++)
			{				
				if(i!=Identify)
				{
					//排序方式
					string strSortOrder = SortFields.GetSortField(i);
					strValue = strValue+"<TD align=center nowrap style=\"font-size:9pt;"+strTdStyle+"\" > "+
						"&nbsp;&nbsp;&nbsp;&nbsp;";				
					// Columns with a sort field post back OnSort,<i>. The current sort column adds
					// an image named after OrderBy, for example Asc.gif.
					if(strSortOrder!=string.Empty)
					{
						
						strValue = strValue + "<a href=\"#\" onclick=\""+Page.GetPostBackEventReference(this, "OnSort,"+i.ToString())+";return false;\">"+XmlList.Item(i).Name+"</a>";
						if((CurrentSortIndex>-1)&&(CurrentSortIndex==i))
						{
							strValue = strValue+"<img src=\"/Images/_DataGrid/"+OrderBy+".gif\" align=absmiddle>";
						}
					}
					else
					{
						strValue+=XmlList.Item(i).Name;
					}					
					strValue+="&nbsp;&nbsp;&nbsp;&nbsp;</TD>";
				}
			}
			return	"<TR>"+strValue+"</TR>";

		}

		/// <summary>
		/// 重写OnPreRender
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			// Throws if the document has no root. A root with no records gives a head of the
			// number column only and an empty body.
			XmlDocument oRoot  = GetDataSource();
			
			XmlNodeList XmlList = oRoot.DocumentElement.ChildNodes;
			
			//表头
			strTableHeadHtml = GetHeadHtml(XmlList.Count > 0 ? XmlList.Item(0).ChildNodes : XmlList);

			strTableBodyHtml = GetBodyHtml(XmlList);

			//设置当前对象数据
			string newValue = oRoot.DocumentElement.OuterXml.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("\"","&quot;");
			this.Page.RegisterHiddenField("_"+this.UniqueID+"Value",newValue);
			this.Page.RegisterHiddenField("_"+this.UniqueID+"IsChange","false");
			this.Page.RegisterHiddenField("_"+this.UniqueID+"Identify",Identify.ToString());

			if(!this.Page.IsClientScriptBlockRegistered("_DataGrid_Editor"))
			{
				string  out_str = "" +
					"<script language=\"javascript\" src=\"/Images/_DataGrid/Editor.js\"></script>";
				this.Page.RegisterClientScriptBlock("_DataGrid_Editor",out_str);
			}
		}

		/// <summary>
		/// With no subscriber and a current sort index, the XML taken from the post is loaded as
		/// DataSource so the base sort works on it. Without a current sort index nothing happens.
		/// </summary>
		protected override void OnSort(string sortField, string sortOrder)
		{
			if(Sort!=null)
			{
				Sort(this,sortField,sortOrder);
			}
			else if(CurrentSortIndex>-1)
			{
				XmlDocument oRoot = new XmlDocument();
				oRoot.LoadXml(Value);
				DataSource = oRoot;
				base.OnSort(sortField,sortOrder);
			}
		}
		/// <summary>
		/// Unlike ListPage and List, this uses ThisHeight and ThisWidth as plain CSS values rather
		/// than expression(), and table clicks go to _doDataGridEditorClick.
		/// </summary>
		protected override void Render(HtmlTextWriter output)
		{
			string outer = "<div>";
			
			//本身的Style
			string Height="";
			if(ThisHeight.Equals(string.Empty))
			{
				if(!base.Height.IsEmpty)
				{
					Height="height:"+base.Height.ToString()+";";
				}
			}
			else
			{
				Height="height:"+ThisHeight+";";
			}
			string Width = "";
			if(ThisWidth.Equals(string.Empty))
			{
				if(!base.Width.IsEmpty)
				{
					Width="width:"+base.Width.ToString()+";";
				}
			}
			else
			{
				Width = "width:"+ThisWidth+";";
			}			
			outer = outer+
				@"<div id="""+UniqueID+@"_Top"" style=""z-index:99;overflow:hidden;position: absolute;margin-left:0;margin-top:0px;"">Editor控件</div>"+
				@"<div id="""+UniqueID+@"_Left"" style=""z-index:100;position: absolute;margin-left:0;margin-top:0px;overflow:hidden;"">"+
				"</div>"+
				@"<div id="""+UniqueID+@"_TopLeft"" style=""z-index:101;position: absolute;margin-left:0;margin-top:0px;"">"+
				"</div>"+
				@"<div id="""+UniqueID+@""" onpropertychange=""_doDataGridResize('"+UniqueID+@"');""  style=""overflow:scroll;"+Height+" "+Width+@""" onscroll=""_doDataGridScroll('"+UniqueID+@"');"">";
			// {0} and {1} are filled by String.Format, so outer must contain no other braces.
			outer = outer+
				"<table cellpadding=\"0\" cellspacing=\"0\"  style=\"border-top:1 #BDBEBD solid;"+	
				"border-left:1 #BDBEBD solid;cursor:default;\" id=\""+UniqueID+"_Table\" border=0 onclick=\"_doDataGridEditorClick(event.srcElement,'"+UniqueID+"')\">"+
				"{0}{1}"+
				"</table></div></div>";
			string outHtml = "<thead id=\""+this.UniqueID+"_THead\">"+strTableHeadHtml+"</thead>";
			string outBody = "<tbody id=\""+this.UniqueID+"_TBody\">"+strTableBodyHtml+"</tbody>";
			outer = String.Format(outer,outHtml,outBody);
			
			output.Write(outer);
			output.Write("<script defer>_DataGuidInit(\""+this.UniqueID+"\");</script>");
		}
	}
}
