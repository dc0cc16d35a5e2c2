/*
 * Renders a web control as a scrollable HTML grid whose multi-row header comes from the Head XML
 * fragment and whose body is a grid of text inputs built from the Body XML fragment. Render builds
 * the header before the body. getTableHead first lets getMaxLevel find the header depth, then
 * sizes strLevelList to that depth, and then lets getHead fill one row string per depth while
 * adding up the column count in _maxCount. getTableBody then reads _maxCount, so it must run after
 * the header is built. The result is written as one string, followed by an inline init script
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace UserWebControl.DataGrid
{
    [DefaultProperty("Text"),
        ToolboxData("<{0}:Input runat=server></{0}:Input>")]
    public class Input:System.Web.UI.WebControls.WebControl
	{
        #region 属性
        public string Head
        {
            set
            {
                // Head and Body live in ViewState, so they persist across postbacks, unlike
                // ThisHeight and ThisWidth, which are plain fields and must be set again on each
                // request.
                ViewState["_head"] = value;
            }
            get
            {
                object STemp = ViewState["_head"];
                if (STemp == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)STemp;
                }
            }
        }

        public string Body
        {
            set
            {
                ViewState["_body"] = value;
            }
            get
            {
                object STemp = ViewState["_body"];
                if (STemp == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)STemp;
                }
            }
        }

        private string _THeight = string.Empty;
        /// <summary>
        /// Raw CSS height text, written verbatim after "height:"; when it is non-empty it overrides
        /// the Height property in Render.
        /// </summary>
        public string ThisHeight
        {
            set
            {
                _THeight = value;
            }
            get
            {
                return _THeight;
            }
        }

        private string _TWidth = string.Empty;
        /// <summary>
        /// Raw CSS width text, used the same way as ThisHeight but for the width.
        /// </summary>
        public string ThisWidth
        {
            set
            {
                _TWidth = value;
            }
            get
            {
                return _TWidth;
            }
        }
       
        #endregion

        #region 内部属性
        /// <summary>
        /// 表头总长度
        /// </summary>
        [Category("Appearance"), Bindable(true), DefaultValue("")]   
        private int _maxCount = 1;

        /// <summary>
        /// Number of header rows; it starts at 1 and getMaxLevel only ever raises it.
        /// </summary>
        private int MaxLevel = 1;

        /// <summary>
        /// One accumulated HTML string of cells per header row, indexed by depth minus one;
        /// getTableHead allocates it with MaxLevel entries.
        /// </summary>
        private string[] strLevelList;
        #endregion
 
        #region 内部函数
        /// <summary>
        /// Appends header cells for each node in xmlList to the row for its depth and recurses into
        /// child nodes; it relies on MaxLevel and strLevelList being set first.
        /// </summary>
        private void getHead(XmlNodeList xmlList,int Level)
        {
            // Callers pass the parent's depth, and getTableHead starts at 0, so top-level nodes
            // land in row index 0.
            Level++;
            

            string sStyle = "border-left:1 #FFFFFF solid;border-top:1 #FFFFFF solid;border-bottom:1 #EFEFDE solid;border-right:1 #EFEFDE solid;";

            #region 加入缩进的定长表格
            if (Level == 1)
            {
                // The blank index column is added once, on the top row, and spans every header
                // row; this is why _maxCount starts at 1.
                strLevelList[Level - 1] = strLevelList[Level - 1] +
                    "<td rowspan=" + MaxLevel.ToString() +
                    " style=\"width:20px;" + sStyle + "\">&nbsp;</td>";
            }
            #endregion

            for (int i = 0; i < xmlList.Count; i++)
            {
                if (xmlList.Item(i).HasChildNodes)
                {
                    #region 求出子节点长度和
                    // The value returned here is used both as the group cell's colspan and, at the
                    // top level, as that group's contribution to the data column count.
                    int n = Xml.getSubNodeCount(xmlList.Item(i), 0);                    
                    #endregion  

                    if (Level == 1)
                    {
                        _maxCount += n;
                    }

                    // The group cell goes on this depth's row, and the recursion then appends its
                    // children to the next row, which produces the nested header.
                    strLevelList[Level - 1] = strLevelList[Level - 1] +
                        "<td nowrap colspan=" + n.ToString() +                        
                        " align=center style=\"height:24px;font-size:9pt;" + sStyle + "\">&nbsp;" +
                        xmlList.Item(i).Name + "&nbsp;</td>";
                    getHead(xmlList.Item(i).ChildNodes, Level);
                }
                else
                {
                    if (Level == 1)
                    {
                        _maxCount += 1;
                    }
                    // A node with no children stretches down to the last header row. For example,
                    // with MaxLevel 2, a leaf at Level 1 gets rowspan 2 and a leaf at Level 2 gets
                    // rowspan 1.
                    strLevelList[Level - 1] = strLevelList[Level - 1] +
                        "<td nowrap rowspan=" + (MaxLevel - Level + 1) +                         
                        " align=center style=\"height:24px;font-size:9pt;" + sStyle + "\">&nbsp;" +
                        xmlList.Item(i).Name + "&nbsp;</td>";
                }
            }
        }

        private void getMaxLevel(XmlNodeList xmlList, int _Level)
        {
            for (int i = 0; i < xmlList.Count; i++)
            {
                if (xmlList.Item(i).HasChildNodes)
                {
                    // MaxLevel ends up one more than the depth of the deepest node that has
                    // children. For Head "<A><B/><C/></A><D/>", A at depth 1 has children, so
                    // MaxLevel becomes 2, while B, C and D add nothing.
                    MaxLevel = _Level + 1 > MaxLevel ? _Level + 1 : MaxLevel;                    
                    getMaxLevel(xmlList.Item(i).ChildNodes, _Level+1);
                }
            }
        }

        /// <summary>
        /// 得到表格body文本
        /// </summary>
        private string getTableBody()
        {
            if (Body.Equals(string.Empty))
            {
                return string.Empty;
            }
            string sStyle = "border-left:1 #FFFFFF solid;border-top:1 #FFFFFF solid;border-bottom:1 #EFEFDE solid;border-right:1 #EFEFDE solid;";
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            // Body 为若干并列的行节点，加根节点后解析
            xmldoc.LoadXml("<root>" + Body + "</root>");
            // Each top-level node is one row; nodes without children emit no row, but the row
            // number still comes from the node's position j, so numbering can skip values.
            XmlNodeList xmlList = xmldoc.DocumentElement.ChildNodes;
            string retVal = string.Empty;
            for (int j = 0; j < xmlList.Count; j++)
            {
                if (xmlList.Item(j).HasChildNodes)
                {
                    retVal += "<tr style=\"height:24px;\">" +
                        "<td nowrap style=\"width:20px;" + sStyle + "\" align=center>" + (j + 1) + "</td>";
                    // _maxCount 含序号列，故数据列少一个；子节点不足的行以空单元格补齐
                    for (int i = 0; i < _maxCount - 1; i++)
                    {
                        // For example, with _maxCount 4 there are three data columns, so a row
                        // node with two children yields two inputs and one blank cell; children
                        // beyond the column count are ignored.
                        if (i >= xmlList.Item(j).ChildNodes.Count)
                        {
                            retVal += "<td style=\"" + sStyle + "\">&nbsp;</td>";
                        }
                        else
                        {
                            XmlNode xmlNode = xmlList.Item(j).ChildNodes.Item(i);
                            // The input name joins "_", the control's UniqueID and the element
                            // name, and the value is HTML-encoded so the text cannot break the
                            // attribute.
                            retVal += "<td nowrap style=\"font-size:9pt;" + sStyle + "\">" +
                                "<input type=\"text\" name=\"_" + this.UniqueID + xmlNode.Name + "\" value=\"" +
                                HttpUtility.HtmlEncode(xmlNode.InnerText) + "\"></td>";
                        }
                    }
                    retVal += "</tr>";
                }
            }
            return retVal;
        }

        /// <summary>
        /// 得到表格表头文本
        /// </summary>
        private string getTableHead()
        {
            if(!Head.Equals(string.Empty))
            {
                #region 取得表头根节点列表
                XmlDocument xmldoc = new XmlDocument();
                // A null resolver makes the parser fetch no external resources while loading the
                // fragment.
                xmldoc.XmlResolver = null;
                // Wrapping the fragment in a root element lets Head hold several sibling top-level
                // elements.
                xmldoc.LoadXml("<root>"+Head+"</root>");
                XmlNodeList xmlList= xmldoc.DocumentElement.ChildNodes;               
                #endregion
                getMaxLevel(xmlList, 1);
                // The array must be allocated after getMaxLevel has run and before getHead,
                // because getHead indexes it by depth.
                strLevelList = new string[MaxLevel];                
                getHead(xmlList, 0);
                string retVal = string.Empty;
                for (int i = 0; i < MaxLevel; i++)
                {
                    retVal += "<tr>" + strLevelList[i] + "</tr>";
                }
                return retVal;                            
            }
            else
            {              
                return string.Empty;
            }

        }
        #endregion

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The key check makes the script include register only once per page, even when
            // several of these controls are present.
            if (!this.Page.IsClientScriptBlockRegistered("_DataGrid_Input"))
            {
                // The rendered markup calls _doScrollPropertyChange, _ScrollDataGrid and
                // _DataGuidInit, which this class does not define; the only script this control
                // adds to the page is this include.
                this.Page.RegisterClientScriptBlock("_DataGrid_Input",
                    "<script language=\"javascript\" src=\"/Images/_DataGrid/TList/TList.js\"></script>");
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            string strHead = getTableHead();
            string strBody = getTableBody();

            string strResult = "<div>";
            // The Top, Left and TopLeft divs are absolutely positioned with rising z-index; the
            // client functions, called with UniqueID, find them by their id suffixes.
            strResult += "<div id=\"" + this.UniqueID +
                "_Top\" style=\"z-index:99;overflow:hidden;position: absolute;margin-left:0;margin-top:0px;\">TList控件</div>" +
                "<div id=\"" + this.UniqueID + "_Left\" style=\"z-index:100;position: absolute;margin-left:0;margin-top:0px;overflow:hidden;\"></div>" +
                "<div id=\"" + this.UniqueID + "_TopLeft\" style=\"z-index:101;position: absolute;margin-left:0;margin-top:0px;\"></div>";

            string _Height = string.Empty;
            string _Width = string.Empty;
            // ThisHeight takes priority over Height, which is written with its unit.
            if (!ThisHeight.Equals(string.Empty))
            {
                _Height = "height:"+ThisHeight+";";
            }
            else
            {
                if (!Height.IsEmpty)
                {
                    // Unit.ToString includes the unit, for example "200px".
                    _Height = "height:" + Height.ToString() + ";";
                }               
            }
            if (!ThisWidth.Equals(string.Empty))
            {
                _Width = "width:"+ThisWidth+";";
            }
            else
            {
                if (!Width.IsEmpty)
                {
                    _Width = "width:" + Width.ToString() + ";";
                }
            }
            // The markup is later used as a format string, so its {0} and {1} slots receive the
            // thead and tbody content.
            strResult += "<div id=\"" + this.UniqueID + "\" onpropertychange=\"_doScrollPropertyChange('" + 
                this.UniqueID + "');\"  style=\"overflow:scroll;" + _Height + " " + _Width + "\" " +
                "onscroll=\"_ScrollDataGrid('" + this.UniqueID + "');\">" +
                "<table cellpadding=\"0\" cellspacing=\"0\"  style=\"border-top:1 #BDBEBD solid;border-left:1 #BDBEBD solid;\" id=\"" + this.UniqueID + "_Table\" border=0>{0}{1}</table></div></div>";

            string HeadContext = "<thead id=\"" + this.UniqueID + "_THead\">" + strHead + "</thead>";
            string BodyContext = "<tbody id=\"" + this.UniqueID + "_TBody\">" + strBody + "</tbody>";
            strResult = string.Format(strResult, HeadContext, BodyContext);
            
            output.Write(strResult);
            // The deferred script hands the control's UniqueID to the client init function, so
            // that function runs after the markup above has been parsed.
            output.Write("<script defer>_DataGuidInit(\"" + this.UniqueID + "\");</script>");
        }

        #region 数据绑定部分
        /// <summary>
        /// 数据集合
        /// </summary>
        public class DataSource
        {
            /// <summary>
            /// Both arguments are accepted, but the constructor body does nothing with them.
            /// </summary>
            public DataSource(string FieldName, object DataSource)
            {                
            }

            private string _FieldName = string.Empty;
        }

        public class DataSourceCollection : CollectionBase
        {
            /// <summary>
            /// This gives a typed Add over the untyped inner List of CollectionBase.
            /// </summary>
            public void Add(DataSource obj)
            {
                List.Add(obj);
            }
        }

      

        public class FieldDataSource
        {
            private DataSourceCollection collection = new DataSourceCollection();
            /// <summary>
            /// Each call wraps the field name and the list in a new DataSource and appends it to
            /// the private collection; duplicate field names are not checked.
            /// </summary>
            public void Add(string FieldName, ArrayList DataSource)
            {
                collection.Add(new DataSource(FieldName, DataSource));
            }


        }      
        #endregion      
 
    }
}
