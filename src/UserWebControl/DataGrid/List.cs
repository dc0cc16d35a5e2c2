/*
 * Renders an unpaged grid. It writes an optional button bar, the _Top, _Left and _TopLeft layers,
 * and a scrolling div whose table holds the head and body HTML prepared by the base class. A
 * deferred _DataGuidInit call follows, passing the empty-data message. OnInit copies the posted
 * _<UniqueID>Identify field into Value, or null when it is absent.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

namespace UserWebControl.DataGrid
{
	[DefaultProperty("Text"),ToolboxData("<{0}:List runat=server></{0}:List>")]
	public class List:DataGrid
	{
		/// <summary>
		/// Fallback message, used only while FirstNoInfoDescription is null; an empty string set
		/// there is passed unchanged.
		/// </summary>
		private string NoInfoDescription = "找不到你所需要的数据......";

		private string _FirstNoInfoDescription;

		[Bindable(true),DefaultValue(""),Category("Appearance")]
		public string FirstNoInfoDescription		
		{
			get{return _FirstNoInfoDescription;}
			set{_FirstNoInfoDescription =value;}
		}


		public string  GreyDescription
		{
			get{return  base.GreyDescription;}
			set{base.GreyDescription = value;}
		}


		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//获取数据
			string strValue = this.Page.Request.Form.Get("_"+this.UniqueID+"Identify");

			Value = strValue;
		}

		protected override void Render(HtmlTextWriter output)
		{
			this.Page.GetPostBackClientEvent(this, string.Empty);
			StringBuilder outputParams = new StringBuilder();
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

			// The button bar is drawn only when Buttons has entries, using TitleBackColor as its
			// background.
			if (Buttons.Count > 0)
			{
				outputParams.Append(
				"<table cellpadding=\"0\" cellspacing=\"0\"  border=0 width=100% height=28 bgcolor=\"" + TitleBackColor + "\"><tr>");
				outputParams.Append("<td>");
				outputParams.Append(GetButtonHtml());
				outputParams.Append("</td></tr></table>");
			}

			outputParams.Append(@"<div id="""+UniqueID+@"_Top"" style=""z-index:99;overflow:hidden;position: absolute;margin-left:0;margin-top:0px;""></div>");
			outputParams.Append(@"<div id="""+UniqueID+@"_Left"" style=""z-index:100;position: absolute;margin-left:0;margin-top:0px;overflow:hidden;"">"+
				"</div>"+
				@"<div id="""+UniqueID+@"_TopLeft"" style=""z-index:101;position: absolute;margin-left:0;margin-top:0px;"">"+
				"</div>");
		
			outputParams.Append(@"<div id="""+UniqueID+@"""  onpropertychange=""_doDataGridResize('"+UniqueID+@"');""  style=""overflow:scroll;"+Height+" "+Width+@";background:"+ClientBackColor+@""" onscroll=""_doDataGridScroll('"+UniqueID+@"');"">");
			// {0} and {1} are filled by string.Format with the thead and tbody. Any other brace in
			// the appended HTML makes Format throw FormatException.
			outputParams.Append("<table cellpadding=\"0\" cellspacing=\"0\"  style=\"border-top:1 #BDBEBD solid;"+	
				"border-left:1 #BDBEBD solid;cursor:default;\" id=\""+UniqueID+"_Table\" border=0 >{0}{1}"+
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

	}
}
