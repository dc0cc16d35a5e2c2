/*
 * Renders a scrollable HTML table that looks like a tree: the header rows come from the nested XML
 * in Head, and the data rows come from the flat XML in Body, where each row's Level attribute sets
 * its indent. Render calls getTableHead first. That method runs getMaxLevel to find the header
 * depth, sizes strLevelList, and lets getHead fill one string per header row while totalling
 * columns in _maxCount. getTableBody then uses that count to pad each row. OnPreRender fills the
 * per-level Color list and registers the client script whose functions the emitted markup calls.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace UserWebControl.DataGrid
{
    /// <summary> 
    ///        L022基础数据维护时使用的树
    /// 
    ///        树的表头和表身的xml内容，这两个属性必须以字符串的格式赋值
    /// 
    ///        2006-04-25 加入设置树的高宽属性ThisHeight和ThisWidth，使用格式参照 "height:expression(XXXXX);"
    /// 
    /// </summary>
    [DefaultProperty("Text"), 
     ToolboxData("<{0}:ListTree runat=server></{0}:ListTree>")]
	public class ListTree : WebControl
	{
        /// <summary>
        /// Starts at 1 to cover the row-number column; getHead adds each top-level header's width,
        /// so the body emits _maxCount - 1 data cells per row.
        /// </summary>
        [Bindable(true), 
         Category("Appearance"), 
         DefaultValue("")]
        private int _maxCount = 1;

        /// <summary>
        /// Number of header rows. getMaxLevel only ever raises it, and getHead uses it for the
        /// corner cell's rowspan and to stretch leaf headers down to the bottom row.
        /// </summary>
        private int MaxLevel = 1;
        private string _THeight = string.Empty;
        private string _TWidth = string.Empty;
        /// <summary>
        /// Row background per tree level, read at index Level - 1 in getTableBody.
        /// </summary>
        private ArrayList Color = new ArrayList();
	
        /// <summary>
        /// One accumulated string of cells per header row, index 0 being the top row; allocated in
        /// getTableHead once MaxLevel is known.
        /// </summary>
        private string[] strLevelList;

        /// <summary>
        /// Called with the parent's depth and incremented on entry, so Level is 1-based for
        /// xmlList. A node with children becomes a cell spanning the columns reported by
        /// Xml.getSubNodeCount, and its children are placed on the next row; a node without
        /// children spans all remaining rows.
        /// </summary>
        private void getHead(XmlNodeList xmlList,int Level)
        {
            Level++;
            string sStyle = string.Empty + "border-left:1 #FFFFFF solid;border-top:1 #FFFFFF solid;border-bottom:1 #EFEFDE solid;border-right:1 #EFEFDE solid;";
            if (Level == 1)
            {
                // The blank corner cell above the row-number column spans every header row.
                strLevelList[Level - 1] = strLevelList[Level - 1] + "<td rowspan=" + MaxLevel.ToString() + " style=\"width:20px;" + sStyle + "\">&nbsp;</td>";
            }
            for (int i = 0; i < xmlList.Count; i++)
            {
                if (xmlList.Item(i).HasChildNodes)
                {
                    int count = Xml.getSubNodeCount(xmlList.Item(i),0);
                    if (Level == 1)
                    {
                        // Only top-level headers add to _maxCount, since each one's colspan
                        // already covers its descendants.
                        _maxCount = _maxCount + count;
                    }
                    strLevelList[Level - 1] = strLevelList[Level - 1] + "<td nowrap colspan=" + count.ToString() + " align=center style=\"height:24px;font-size:9pt;" + sStyle + "\">&nbsp;" + xmlList.Item(i).Name + "&nbsp;</td>";
                    getHead(xmlList.Item(i).ChildNodes, Level);
                }
                else
                {
                    if (Level == 1)
                    {
                        _maxCount++;
                    }
                    // Example: with MaxLevel 2, a leaf at Level 1 gets rowspan 2 - 1 + 1 = 2 and a
                    // leaf at Level 2 gets rowspan 1.
                    strLevelList[Level - 1] = strLevelList[Level - 1] + "<td nowrap rowspan=" + (this.MaxLevel - Level + 1) + " align=center style=\"height:24px;font-size:9pt;" + sStyle + "\">&nbsp;" + xmlList.Item(i).Name + "&nbsp;</td>";
                }
            }

        }

        /// <summary>
        /// 获取表格的层级深度
        /// </summary>
        private void getMaxLevel(XmlNodeList xmlList, int _Level)
        {
            for (int i = 0; i < xmlList.Count; i++)
            {
                if (xmlList.Item(i).HasChildNodes)
                {
                    // Any node with child nodes, text nodes included, raises the depth to one more
                    // than its own level; for <A/><B><C/></B>, B at level 1 makes MaxLevel 2 and C
                    // adds nothing.
                    this.MaxLevel = _Level + 1 > MaxLevel ? _Level + 1 : MaxLevel;

                    getMaxLevel(xmlList.Item(i).ChildNodes, _Level + 1);
                }
            }
        }

        /// <summary>
        /// Builds one tr per top-level Body element that has child nodes, each child node's text
        /// filling one cell in order. The first cell shows j + 1, which also counts skipped
        /// elements. It must run after getTableHead, because the cell count comes from _maxCount.
        /// </summary>
        private string getTableBody()
        {
            if (this.Body.Equals(string.Empty))
            {
                return string.Empty;
            }
            else
            {
                string retVal = string.Empty;
                string sStyle = string.Empty + "border-left:1 #FFFFFF solid;border-top:1 #FFFFFF solid;border-bottom:1 #EFEFDE solid;border-right:1 #EFEFDE solid;";
                XmlDocument Bodyxml = new XmlDocument();
                // The root wrapper lets Body hold several sibling elements, which a document
                // without a single root element would reject.
                Bodyxml.LoadXml("<root>" + this.Body + "</root>");
                XmlNodeList xmlList = Bodyxml.DocumentElement.ChildNodes;
                for (int j = 0; j < xmlList.Count; j++)
                {
                    if (xmlList.Item(j).HasChildNodes)
                    {
                        string sLevel = xmlList.Item(j).Attributes["Level"].Value;
                        string sNextLevel = string.Empty;
                        // The last row has no successor, so iNextLevel stays 1 and the row is
                        // drawn as a leaf.
                        if (j + 1 < xmlList.Count)
                        {
                            sNextLevel = xmlList.Item(j + 1).Attributes["Level"].Value;
                        }
                        // An empty Level attribute is treated as level 1.
                        if (sLevel.Equals(null) || sLevel.Equals(string.Empty))
                        {
                            sLevel = "1";
                        }

                        short iLevel = Convert.ToInt16(sLevel);
                        short iNextLevel = 1;
                        if (!sNextLevel.Equals(string.Empty) && !sNextLevel.Equals(null))
                        {
                            iNextLevel = Convert.ToInt16(sNextLevel);
                        }
                        string tsColor = "#FFFFFF";
                        // A row counts as a parent only when the next row is deeper: for levels 1,
                        // 2, 2 the first row is a parent tinted with Color[0], and the other two
                        // are white leaves.
                        if (iLevel < iNextLevel)
                        {
                            tsColor = (string)Color[iLevel - 1];
                        }
                        retVal = retVal + "<tr Level='" + HttpUtility.HtmlAttributeEncode(sLevel) + "' onmouseover=\"_ChangeDataGridColor(this,0);\" onmouseout=\"_ChangeDataGridColor(this,1);\" style=\"height:24px;background:" + tsColor + "\">";
                        retVal = retVal + "<td nowrap  style=\"width:20px;" + sStyle + "\" align=center>" + (j + 1) + "</td>";

                        for (int i = 0; i < _maxCount - 1; i++)
                        {
                            // Elements with fewer children than header columns are padded with
                            // empty cells; children beyond _maxCount - 1 are not output.
                            if (i >= xmlList.Item(j).ChildNodes.Count)
                            {
                                retVal = retVal + "<td style=\"" + sStyle + "\">&nbsp;</td>";
                            }
                            else
                            {
                                retVal = retVal + "<td nowrap style=\"font-size:9pt;" + sStyle + "\">";
                                if (i == 0)
                                {
                                    // Indent is four non-breaking spaces per level; parent rows
                                    // get a clickable image that passes this control's UniqueID to
                                    // _ImagesToggle.
                                    for (int n = 0; n < iLevel; n++)
                                    {
                                        retVal = retVal + "&nbsp;&nbsp;&nbsp;&nbsp;";
                                    }
                                    if (iLevel < iNextLevel)
                                    {
                                        retVal = retVal + "<img src=\"/Images/_DataGrid/TList/openBar.gif\"  align=absmiddle onclick=\"_ImagesToggle(this,'" + this.UniqueID + "');\">&nbsp;";
                                    }
                                    else
                                    {
                                        retVal = retVal + "<img src=\"/Images/_DataGrid/TList/bar.gif\" align=absmiddle>&nbsp;";
                                    }
                                }

                                retVal = retVal + HttpUtility.HtmlEncode(xmlList.Item(j).ChildNodes.Item(i).InnerText) + "</td>";
                            }
                        }
                        retVal = retVal + "</tr>";
                    }
                }
                return retVal;
            }
        }
        private string getTableHead()
        {
            if (this.Head.Equals(string.Empty))
            {
                return string.Empty;
            }
            else
            {
                XmlDocument Headxml = new XmlDocument();
                Headxml.LoadXml("<root>" + this.Head + "</root>");
                XmlNodeList xmlList = Headxml.DocumentElement.ChildNodes;

                // Order matters here: MaxLevel must be final before strLevelList is allocated and
                // before getHead computes rowspans from it.
                getMaxLevel(xmlList, 1);

                strLevelList = new string[MaxLevel];

                // Depth 0 is passed because getHead increments it before use.
                getHead(xmlList, 0);
                string retVal = string.Empty;
                for (int i = 0; i < MaxLevel; i++)
                {
                    retVal = retVal + "<tr>" + strLevelList[i] + "</tr>";
                }
                return retVal;
            }
        }

        /// <summary>
        /// Kept in ViewState under _tbody so it survives postbacks; when unset it reads as empty
        /// and getTableBody returns an empty string.
        /// </summary>
        public string Body
        {
            get
            {
                object Body = this.ViewState["_tbody"];
                if (Body != null)
                {
                    return (string)Body;
                }
                else
                    return string.Empty;
            }
            set
            {
                this.ViewState["_tbody"] = value;
            }
        }
        /// <summary>
        /// Kept under _thead; when empty, no header rows are built and _maxCount stays 1, so body
        /// rows get only the row-number cell.
        /// </summary>
        public string Head
        {
            get
            {
                object Head = this.ViewState["_thead"];
                if (Head != null)
                {
                    return (string)Head;
                }
                else
                    return string.Empty;
            }
            set
            {
                this.ViewState["_thead"] = value;
            }
        }

        /// <summary>
        /// 设置树的高
        /// </summary>
        public string ThisHeight
        {
            // Holds a script expression rather than a length; Render wraps it in CSS expression()
            // and it takes precedence over the Height property.
            get { return _THeight; }
            set { _THeight = value; }
        }
        /// <summary>
        /// 设置树的宽
        /// </summary>
        public string ThisWidth
        {
            // Same as ThisHeight, applied to the width.
            get { return _TWidth; }
            set { _TWidth = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            //使其颜色有变化
            Color.Add("#E6E3CE");
            Color.Add("#BDC6DE");
            Color.Add("#DEDFDE");
            // Levels 1 to 3 get the three tints above; levels 4 to 10 get white.
            Color.Add("#FFFFFF");
            Color.Add("#FFFFFF");
            Color.Add("#FFFFFF");
            Color.Add("#FFFFFF");
            Color.Add("#FFFFFF");
            Color.Add("#FFFFFF");
            Color.Add("#FFFFFF");


            // Registered once per page under the key _DataGrid_TList, so several ListTree controls
            // share one script include.
            if (!Page.IsClientScriptBlockRegistered("_DataGrid_TList"))
            {
                Page.RegisterClientScriptBlock("_DataGrid_TList", "<script language=\"javascript\" src=\"/Images/_DataGrid/TList/TList.js\"></script>");
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            // The head is built first because it sets _maxCount, which getTableBody reads.
            string thead = getTableHead();
            string tbody = getTableBody();

            string returnStr = "<div>";
            string Height = string.Empty;
            string Width = string.Empty;

            // ThisHeight wins over the inherited Height; when both are empty, no height style is
            // written.
            if (ThisHeight.Equals(string.Empty))
            {
                if (!this.Height.IsEmpty)
                {
                    Height = "height:" + this.Height + ";";
                }
            }
            else
            {
                Height = "height:expression(" + ThisHeight + ");";
            }

            if (ThisWidth.Equals(string.Empty))
            {
                if (!this.Width.IsEmpty)
                {
                    Width = "width:" + this.Width + ";";
                }
            }
            else
            {
                Width = "width:expression(" + ThisWidth + ");";
            }
            
            // Each element id is derived from UniqueID, so several instances on a page keep
            // distinct ids; {0} and {1} are filled with the header and body by string.Format
            // below.
            returnStr = returnStr + "<div id=\"" + this.UniqueID + "_Top\" style=\"z-index:99;overflow:hidden;position: absolute;margin-left:0;margin-top:0px;\">TList控件</div>"
            + "<div id=\"" + this.UniqueID + "_Left\" style=\"z-index:100;position: absolute;margin-left:0;margin-top:0px;overflow:hidden;\"></div>"
            + "<div id=\"" + this.UniqueID + "_TopLeft\" style=\"z-index:101;position: absolute;margin-left:0;margin-top:0px;\"></div>"
            + "<div id=\"" + this.UniqueID + "\" onpropertychange=\"_doScrollPropertyChange('" + this.UniqueID + "');\"  style=\"overflow:scroll;" + Height + " " + Width + "\" onscroll=\"_ScrollDataGrid('" + this.UniqueID + "');\"><table cellpadding=\"0\" cellspacing=\"0\"  style=\"border-top:1 #BDBEBD solid;border-left:1 #BDBEBD solid;\" id=\"" + this.UniqueID + "_Table\" border=0>{0}{1}</table></div></div>";

            thead = "<thead id=\"" + this.UniqueID + "_THead\">" + thead + "</thead>";
            tbody = "<tbody id=\"" + this.UniqueID + "_TBody\">" + tbody + "</tbody>";

            returnStr = string.Format(returnStr, thead, tbody);

            output.Write(returnStr);
            // The deferred init call receives the same UniqueID that prefixes the element ids
            // above.
            output.Write("<script defer>_DataGuidInit(\"" + this.UniqueID + "\");</script>");

        }


    }
}
