/*
 * Renders an XML document as an HTML table with a serial-number column, an optional checkbox or
 * radio column keyed by cell text, sortable column headers and a row of client buttons, and keeps
 * its settings in ViewState across postbacks. OnLoad reads the Sort and DataType attributes of the
 * first row's cells into SortFields. OnPreRender parses DataSource, builds the header and body
 * markup into strTableHeadHtml and strTableBodyHtml, and registers hidden fields and client
 * script. A header link posts back "OnSort,<column>", which RaisePostBackEvent turns into a new
 * sort column and direction, then either raises Sort or reorders DataSource itself through
 * SortXml. A postback argument starting with "ButtonClick," raises ButtonClick with the button
 * name.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Web.UI;

using System.Web.UI.WebControls;

namespace UserWebControl.DataGrid
{
    /// <summary>
    /// DataGrid 的摘要说明。
    /// </summary>
    [Browsable(false)]
    public class DataGrid : System.Web.UI.WebControls.WebControl, IPostBackEventHandler
    {

        /// <summary>
        /// 灰不可用时操作提示文本
        /// </summary>
        private string _GreyDescription = string.Empty;

        /// <summary>
        /// 设置或取灰不可用时操作提示文本
        /// </summary>
        public string GreyDescription
        {
            // Written as the title attribute of disabled identify inputs in GetBodyHtml, inserted
            // as is.
            get { return _GreyDescription; }
            set { _GreyDescription = value; }
        }

        /// <summary>
        /// 标识别字段
        /// </summary>
        private string _Value = string.Empty;

        /// <summary>
        /// 是否选择标识。
        /// </summary>
        [Browsable(false)]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// 显示列表的样式
        /// </summary>
        public enum EnumWidthStyle
        {
            /// <summary>
            /// 固定宽度
            /// </summary>
            Fix,
            /// <summary>
            /// 宽度自动
            /// </summary>
            Auto
        }

        /// <summary>
        /// 显示列表样式
        /// </summary>
        private EnumWidthStyle m_EnumWidthStyle = EnumWidthStyle.Auto;

        /// <summary>
        /// 显示列表样式
        /// </summary>
        public EnumWidthStyle WidthStyle
        {
            // Fix gives body cells script-computed widths from each cell's Width attribute and
            // drops nowrap; Auto keeps nowrap and leaves width to the browser.
            get { return m_EnumWidthStyle; }
            set { m_EnumWidthStyle = value; }
        }

        /// <summary>
        /// 表格数据区脚本
        /// </summary>
        protected string strTableBodyHtml = string.Empty;

        /// <summary>
        /// 表头标题区脚本
        /// </summary>
        protected string strTableHeadHtml = string.Empty;

        #region 属性

        /// <summary>
        /// 数据源，只接受 Xml 文本或 XmlDocument
        /// </summary>
        public virtual object DataSource
        {
            // Returns whatever was stored, either XML text or an XmlDocument; GetDataSource turns
            // both into an XmlDocument.
            get { return this.ViewState["_dataSource"]; }
            set
            {
                // Any other type, null included, is dropped without error and the previous value
                // stays.
                if (value is string || value is XmlDocument)
                {
                    this.ViewState["_dataSource"] = value;
                }
            }
        }

        /// <summary>
        /// 锁定列数
        /// </summary>
        public int LockNumber
        {
            get
            {
                // Unset reads as 0; OnPreRender publishes this value plus one in a hidden field.
                object LockNumber = this.ViewState["_LockNumber"];
                return (LockNumber != null) ? ((int)LockNumber) : 0;
            }
            set
            {
                // Negative values are ignored, leaving the old count in place.
                if (value >= 0)
                {
                    this.ViewState["_LockNumber"] = value;
                }
            }
        }

        /// <summary>
        /// 记录条数
        /// </summary>
        [Browsable(false)]
        public int RecordCount
        {
            get
            {
                // The default of 0 makes GetBodyHtml blank every cell, whatever rows the XML
                // holds.
                object RecordCount = this.ViewState["_RecordCount"];
                return (RecordCount != null) ? ((int)RecordCount) : 0;
            }
            set
            {
                // Negative values are ignored, leaving the old count in place.
                if (value >= 0)
                {
                    this.ViewState["_RecordCount"] = value;
                }
            }
        }

        /// <summary>
        /// 排序条件
        /// </summary>
        public string SortBy
        {
            get
            {
                object SortBy = this.ViewState["_SortBy"];
                return (SortBy != null) ? ((string)SortBy) : string.Empty;
            }
            set { this.ViewState["_SortBy"] = value; }
        }

        /// <summary>
        /// 表格高度脚本
        /// </summary>
        public string ThisHeight
        {
            get
            {
                // Holds a client script expression rather than a number; in Fix mode GetBodyHtml
                // fills an empty value with a document-height expression and stores it back.
                object ThisHeight = this.ViewState["_ThisHeight"];
                return (ThisHeight != null) ? ((string)ThisHeight) : string.Empty;
            }
            set { this.ViewState["_ThisHeight"] = value; }
        }

        /// <summary>
        /// 表格宽度脚本
        /// </summary>
        public string ThisWidth
        {
            get
            {
                // Script expression for the grid width that GetBodyHtml multiplies by each cell's
                // Width value; when empty in Fix mode a document-width expression is substituted
                // and stored.
                object ThisWidth = this.ViewState["_ThisWidth"];
                return (ThisWidth != null) ? ((string)ThisWidth) : string.Empty;
            }
            set { this.ViewState["_ThisWidth"] = value; }
        }

        #endregion

        #region LanguageStyle

        /// <summary>
        /// 定义語言種類屬性
        /// </summary>
        public enum LanguageStyle
        {
            /// <summary>
            /// ZH-CN
            /// </summary>
            GB2312 = 0,
            /// <summary>
            /// ZH-TW
            /// </summary>
            BIG5 = 1,
            /// <summary>
            /// EN-US
            /// </summary>
            English = 2
        }

        private LanguageStyle enumLanguageStyle;

        /// <summary>
        /// 語言種類。
        /// </summary>
        public LanguageStyle Language
        {
            get { return enumLanguageStyle; }
            set { enumLanguageStyle = value; }
        }

        #endregion

        #region Identify

        /// <summary>
        /// 定义標識別列欄位顯示風格
        /// </summary>
        public enum enumIdentifyStyle
        {
            /// <summary>
            /// CheckBox
            /// </summary>
            CheckBox = 0,
            /// <summary>
            /// Radio
            /// </summary>
            Radio = 1,
            /// <summary>
            /// CheckBoxOne
            /// </summary>
            CheckBoxOne = 2
        }

        /// <summary>
        /// 標識別欄位可設置為RadioBox或CheckBox顯示形式,默認CheckBox
        /// </summary>
        public enumIdentifyStyle IdentifyStyle
        {
            get
            {
                // Unset reads as CheckBox; the value also chooses which client script OnPreRender
                // registers and which input GetBodyHtml writes.
                object ItentifyStyle = this.ViewState["_IdentifyStyle"];
                return (ItentifyStyle != null) ? ((enumIdentifyStyle)ItentifyStyle) : enumIdentifyStyle.CheckBox;
            }
            set { this.ViewState["_IdentifyStyle"] = value; }
        }

        /// <summary>
        /// 標識別列欄位序號，從1開始具體相對應欄位序號。
        /// </summary>
        public int Identify
        {
            get
            {
                // 1-based position of the identify column; 0, the default, or any negative value
                // means none. With 2, the second cell of each row (j == 1) gets the input.
                object Identify = this.ViewState["_Identify"];
                return (Identify != null) ? ((int)Identify) : 0;
            }
            set { this.ViewState["_Identify"] = value; }
        }

        #endregion

        #region ClientBackColor

        /// <summary>
        /// 設置客戶端表格背景色
        /// </summary>
        public string ClientBackColor
        {
            get
            {
                object ClientBackColor = this.ViewState["_CleintBackColor"];
                return (ClientBackColor != null) ? ((string)ClientBackColor) : "#FFFFFF";
            }
            set { this.ViewState["_CleintBackColor"] = value; }
        }


        #endregion

        #region TitleBackColor

        /// <summary>
        /// 設置標題欄背景色
        /// </summary>
        public string TitleBackColor
        {
            get
            {
                object TitleBackColor = this.ViewState["_titleBackColor"];
                return (TitleBackColor != null) ? ((string)TitleBackColor) : "";
            }
            set { this.ViewState["_titleBackColor"] = value; }
        }

        #endregion

        #region TitleColor

        /// <summary>
        /// 設置標題欄文字顔色
        /// </summary>
        public string TitleColor
        {
            get
            {
                object titleColor = this.ViewState["_titleColor"];
                return (titleColor != null) ? ((string)titleColor) : "#000000";
            }
            set { this.ViewState["_titleColor"] = value; }
        }

        #endregion

        #region AllowSplitter

        /// <summary>
        /// 允许在会话过程中拖动表格大小
        /// </summary>
        public bool AllowSplitter
        {
            get
            {
                object AllowSpllitter = this.ViewState["_AllowSplitter"];
                return (AllowSpllitter != null) ? (bool)AllowSpllitter : true;
            }
            set { this.ViewState["_AllowSplitter"] = value; }
        }

        #endregion

        #region Buttons
        /// <summary>
        /// 保存按钮集
        /// </summary>
        [Serializable]
        public class ButtonsCollection
        {
            /// <summary>
            /// The items live in a CollectionBase subclass; the wrapper and the items are
            /// Serializable so the whole set can be held in ViewState by Buttons.
            /// </summary>
            private ItemCollection buttons = new ItemCollection();

            /// <summary>
            /// 添加按钮,保留用
            /// </summary>
            public void Add(string ImgSrc, string Title)
            {
                // This overload leaves Display true and the description empty.
                this.buttons.Add(new Item(ImgSrc, Title));
            }

            /// <summary>
            /// 添加按钮
            /// </summary>
            public void Add(string ImgSrc, string Title, bool Display)
            {
                this.buttons.Add(new Item(ImgSrc, Title, Display));
            }

            /// <summary>
            /// 添加按钮及按钮描述
            /// </summary>
            public void Add(string ImgSrc, string Title, string DiscriptTitle)
            {
                this.buttons.Add(new Item(ImgSrc, Title, DiscriptTitle));
            }

            /// <summary>
            /// 清空按钮
            /// </summary>
            public void Clear()
            {
                this.buttons.Clear();
            }

            /// <summary>
            /// 按钮个数
            /// </summary>
            public int Count
            {
                get
                {
                    return this.buttons.Count;
                }
            }

            /// <summary>
            /// 获取按钮集中指定位置的按钮
            /// </summary>
            public Item Item(int index)
            {
                // Positions are 0-based in insertion order; an index outside the list throws from
                // the underlying collection.
                return buttons.Item(index);
            }

            /// <summary>
            /// 移除按钮集中指定位置的按钮
            /// </summary>
            public void RemoveAt(int index)
            {
                buttons.RemoveAt(index);
            }
        }

        /// <summary>
        /// 按钮集
        /// </summary>
        public ButtonsCollection Buttons
        {
            get
            {
                // Created on first read and stored in ViewState, so later reads return the same
                // instance and it is saved with the rest of the state.
                if (ViewState["_button"] == null)
                {
                    ViewState["_button"] = new ButtonsCollection();
                }
                return (ButtonsCollection)ViewState["_button"];
            }
        }

        /// <summary>
        /// Raised by OnButtonClick with the button name taken from the postback argument.
        /// </summary>
        public delegate void ButtonEventHandler(object sender, string ButtonName);
        public event ButtonEventHandler ButtonClick;

        #endregion

        #region Sort

        /// <summary>
        /// Inside this class the name EventHandler means this three-argument delegate, not
        /// System.EventHandler; sortField carries the column's Sort attribute value and sortOrder
        /// is "Asc" or "Desc".
        /// </summary>
        public delegate void EventHandler(object sender, string sortField, string sortOrder);

        /// <summary>
        /// When a handler is attached it must reorder the data itself; with none, OnSort falls back
        /// to PageSort.
        /// </summary>
        public event EventHandler Sort;

        /// <summary>
        /// 排序規則枚舉
        /// </summary>
        public enum enumSortOrder
        {
            /// <summary>
            /// 升序
            /// </summary>
            Asc = 0,
            /// <summary>
            /// 降序
            /// </summary>
            Desc = 1
        }

        /// <summary>
        /// dataGrid 回来之后是升序还是降序，默认是升序
        /// </summary>
        public enumSortOrder OrderBy
        {
            get
            {
                // Unset reads as Asc; RaisePostBackEvent flips it when the same column is clicked
                // again.
                object o = this.ViewState["_OrderBy"];
                return (o != null) ? ((enumSortOrder)o) : enumSortOrder.Asc;
            }
            set { this.ViewState["_OrderBy"] = value; }
        }

        /// <summary>
        /// 保存排序集合
        /// </summary>
        [Serializable]
        public class SortAttributesCollection
        {
            /// <summary>
            /// Entries are keyed by column position (SortAttribute.Index), not by their place in
            /// this list.
            /// </summary>
            private SortAttributeCollection AttribCollection = new SortAttributeCollection();

            /// <summary>
            /// 添加排序项
            /// </summary>
            /// <param name="SortField">排序字段</param>
            /// <param name="SortType">类型</param>
            /// <param name="Index">位置</param>
            public void Add(string SortField, string SortType, int Index)
            {
                AttribCollection.Add(new SortAttribute(SortField, SortType, Index));
            }

            /// <summary>
            /// 清空排序集
            /// </summary>
            public void Clear()
            {
                AttribCollection.Clear();
            }

            /// <summary>
            /// 根据指定位置读取指定的排序项的排序字段
            /// </summary>
            public string GetSortField(int Index)
            {
                // Linear scan; the first entry whose column Index matches wins, and a column with
                // no entry yields an empty string, which GetHeadHtml treats as not sortable.
                for (int i = 0; i < Count; i++)
                {
                    if (AttribCollection.Item(i).Index == Index)
                    {
                        return AttribCollection.Item(i).SortField;
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// 根据指定位置读取指定的排序项的类型
            /// </summary>
            public string GetSortType(int Index)
            {
                // Same lookup as GetSortField; an empty result, which is also what
                // CurrentSortIndex -1 gives, makes SortXml sort as text.
                for (int i = 0; i < Count; i++)
                {
                    if (AttribCollection.Item(i).Index == Index)
                    {
                        return AttribCollection.Item(i).SortType;
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// 集合个数
            /// </summary>
            public int Count
            {
                get
                {
                    return AttribCollection.Count;
                }
            }
        }

        #endregion

        #region Xml操作

        /// <summary>
        /// 获取表格数据区脚本
        /// </summary>
        private string GetBodyHtml(XmlNodeList oRoot)
        {
            // Builds one tr per row element that has child elements; each row starts with a
            // serial-number cell followed by one td per child element, so column positions follow
            // the order of the child elements, not their names. Disabled and selected values come
            // from the ViewState lists written by SetDisabled and SetSelected.
            System.Text.StringBuilder strHtml = new System.Text.StringBuilder();

            //表格颜色
            string strStyle = "border-left:1 #FFFFFF solid;border-top:1 #FFFFFF solid;border-bottom:1 #d8d8d8 solid;border-right:1 #d8d8d8 solid;";

            // Null when SetDisabled was never called; Exists treats null as an empty list.
            string[] DisabledList = (string[])ViewState["_List"];

            // 已选中项
            string[] SelectedList = (string[])ViewState["_SelectedList"];

            for (int i = 0; i < oRoot.Count; i++)
            {
                //行颜色
                string RowBackColor = "#FFFFFF";
                //序列显示颜色
                string IdentifyColumn = string.Empty;

                // Rows without child elements are skipped, but the serial number still uses i + 1,
                // so a skipped row leaves a gap in the numbering.
                if (oRoot.Item(i).HasChildNodes)
                {
                    // Row 属性的解析。
                    if (oRoot.Item(i).Attributes["BackColor"] != null)
                    {
                        RowBackColor = oRoot.Item(i).Attributes["BackColor"].Value;
                    }
                    // 设置 行首标识列的样式。
                    if (oRoot.Item(i).Attributes["IdentifyColumnStyle"] != null)
                    {

                        // "None" hides the input for this row; "CDATA" writes the raw cell text in
                        // the CheckBoxOne and Radio styles; any other value falls through to the
                        // input.
                        IdentifyColumn = oRoot.Item(i).Attributes["IdentifyColumnStyle"].Value;
                    }
                    strHtml.Append("<tr style=\"height:25px;background:" + RowBackColor + ";\">");
                    // Serial number is the row's position among the root's children: the third
                    // element shows 3.
                    strHtml.Append("<td nowrap  style=\"width:20px;" + strStyle + "\" align=center>" + (i + 1) + "</td>");
                    for (int j = 0; j < oRoot.Item(i).ChildNodes.Count; j++)
                    {
                        string strWidth = string.Empty;
                        string strColorIdentify = string.Empty;
                        string strAlignIdentify = string.Empty;

                        // 非自适应表格宽度脚本
                        if (WidthStyle == EnumWidthStyle.Fix)
                        {
                            // Filling the defaults here writes them to ViewState, so they stay set
                            // on later requests and are returned by ThisWidth and ThisHeight.
                            if (ThisWidth == string.Empty)
                            {
                                ThisWidth = "(document.body.offsetWidth-16)";
                            }
                            if (ThisHeight == string.Empty)
                            {
                                ThisHeight = "(document.body.offsetHeight-16)";
                            }
                            if (oRoot.Item(i).ChildNodes.Item(j).Attributes["Width"] != null)
                            {
                                // Example: with ThisWidth unset and Width="0.25" this yields
                                // width:expression(((document.body.offsetWidth-16)-24)*0.25);
                                // cells without a Width attribute get no width rule.
                                strWidth = "width:expression((" + ThisWidth + "-24)*"
                                    + oRoot.Item(i).ChildNodes.Item(j).Attributes["Width"].Value + ");";
                            }
                        }

                        // 所有行颜色脚本
                        if (oRoot.Item(i).ChildNodes.Item(j).Attributes["BackColor"] != null)
                        {
                            // Cell-level BackColor and Align attributes become the td's bgcolor
                            // and align, applying to that cell only.
                            strColorIdentify = " bgcolor='" + oRoot.Item(i).ChildNodes.Item(j).Attributes["BackColor"].Value + "' ";
                        }
                        // 所有行对齐方式脚本
                        if (oRoot.Item(i).ChildNodes.Item(j).Attributes["Align"] != null)
                        {
                            strAlignIdentify = " align='" + oRoot.Item(i).ChildNodes.Item(j).Attributes["Align"].Value + "' ";
                        }

                        // 加入颜色与自动列宽表格脚本
                        strHtml.Append("<td " + strAlignIdentify + strColorIdentify + " " +
                            (WidthStyle == EnumWidthStyle.Fix ? "" : "nowrap") +
                            " style=\"word-break:break-all;font-size:9pt;" + strStyle + strWidth + "\">");

                        // With RecordCount 0 or unset every cell renders as a non-breaking space,
                        // the identify column included.
                        if (RecordCount <= 0)
                        {
                            strHtml.Append("&nbsp;");
                        }
                        else
                        {
                            // 标识别列显示脚本
                            if (Identify > 0 && j == Identify - 1)
                            {
                                //是否已经禁用显示灰色
                                bool IsDisableIdentify = Exists(DisabledList, oRoot.Item(i).ChildNodes.Item(j).InnerText);

                                //是否需要选中
                                bool IsCheck = Exists(SelectedList, oRoot.Item(i).ChildNodes.Item(j).InnerText);
                                // Both flags compare the cell text exactly, case included, with
                                // the stored lists; only the CheckBox style below uses IsCheck.
                                switch (IdentifyStyle)
                                {
                                    case enumIdentifyStyle.CheckBox:
                                        // In CheckBox style only "None" is special; "CDATA" still
                                        // renders a checkbox.
                                        switch (IdentifyColumn)
                                        {
                                            case "None":
                                                strHtml.Append("&nbsp;");
                                                break;
                                            default:
                                                // All identify inputs share the name
                                                // _<UniqueID>Identify, so a form post sends every
                                                // checked value under one field name and the client
                                                // scripts find them by it; the value is the
                                                // attribute-encoded cell text.
                                                strHtml.Append("<input type=\"checkbox\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(oRoot.Item(i).ChildNodes.Item(j).InnerText) + "\" name=\"_" + UniqueID + "Identify\" " +
                                                    (IsDisableIdentify ? "disabled title=\"" + _GreyDescription + "\" " : "") + " " + (IsCheck ? "checked" : "") + " ");
                                                //复选框点击事件，用于全选复选框，与复选框选中状态处理。
                                                strHtml.Append("onclick=\"_DataGridCheckboxClick('" + UniqueID + "')\"");
                                                strHtml.Append(" >");
                                                break;
                                        }
                                        break;
                                    case enumIdentifyStyle.CheckBoxOne:
                                        // Renders checkboxes whose click script clears the others,
                                        // so at most one is checked on the client; selected values
                                        // are not pre-checked here.
                                        switch (IdentifyColumn)
                                        {
                                            case "CDATA":
                                                strHtml.Append(oRoot.Item(i).ChildNodes.Item(j).InnerText);
                                                break;
                                            case "None":
                                                strHtml.Append("&nbsp;");
                                                break;
                                            default:
                                                strHtml.Append("<input type=\"checkbox\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(oRoot.Item(i).ChildNodes.Item(j).InnerText) + "\" name=\"_" + UniqueID + "Identify\" " +
                                                    (IsDisableIdentify ? "disabled title=\"" + _GreyDescription + "\" " : "") + " ");
                                                strHtml.Append("onclick=\"_DataGridCheckboxOneClick('" + UniqueID + "',this)\"");
                                                strHtml.Append(" >");
                                                break;

                                        }
                                        break;
                                    default:
                                        switch (IdentifyColumn)
                                        {
                                            case "CDATA":
                                                strHtml.Append(oRoot.Item(i).ChildNodes.Item(j).InnerText);
                                                break;
                                            case "None":
                                                strHtml.Append("&nbsp;");
                                                break;
                                            default:
                                                // The remaining style, Radio, yields type="radio"
                                                // from the enum name; radios sharing one name allow
                                                // a single choice in the browser, with no click
                                                // script and no pre-checked value.
                                                strHtml.Append("<input type=\"" + IdentifyStyle.ToString().ToLower() + "\" value=\"" +
                                                    System.Web.HttpUtility.HtmlAttributeEncode(oRoot.Item(i).ChildNodes.Item(j).InnerText) + "\" name=\"_" + UniqueID + "Identify\" " +
                                                    (IsDisableIdentify ? "disabled title=\"" + _GreyDescription + "\" " : "") + " ");
                                                strHtml.Append(" >");
                                                break;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Ordinary cells are HTML-encoded; an empty cell becomes &nbsp;.
                                strHtml.Append(oRoot.Item(i).ChildNodes.Item(j).InnerText.Equals(string.Empty) ? "&nbsp;" : System.Web.HttpUtility.HtmlEncode(oRoot.Item(i).ChildNodes.Item(j).InnerText));
                            }
                        }
                        strHtml.Append("</td>");
                    }
                    strHtml.Append("</tr>");
                }
            }
            return strHtml.ToString();
        }

        #region Get Button Region

        /// <summary>
        /// 获取按钮脚本与样式
        /// </summary>
        protected string GetButtonHtml()
        {
            // Returns a one-cell table holding a Button element per entry in Buttons, in insertion
            // order; each click calls the client function _DataGridButtonClick with the button
            // title and this control's UniqueID.
            System.Text.StringBuilder strHtml = new System.Text.StringBuilder();
            //显示按钮区域表格
            strHtml.Append("<table cellpadding=\"1\" cellspacing=\"1\"  border=0 >");
            strHtml.Append("<tr><td width='100%'>");
            for (int i = 0; i < Buttons.Count; i++)
            {
                //显示按钮
                strHtml.Append("<Button value=\"" + Buttons.Item(i).Title + "\" Title=\"" + Buttons.Item(i).DoscriptionTitle + "\" onclick=\"_DataGridButtonClick('" + Buttons.Item(i).Title + "','" + UniqueID + "')\">");
                //如果有ICO图标，则显示
                if (Buttons.Item(i).Img != null && Buttons.Item(i).Img != string.Empty)
                {
                    // The icon appears only when Img is non-empty; with Display false the button
                    // shows just the icon, or nothing when there is none.
                    strHtml.Append("<img width=16 height=16 src=\"" + Buttons.Item(i).Img + "\" align=absmiddle>");
                }
                if (Buttons.Item(i).Display)
                {
                    strHtml.Append(Buttons.Item(i).Title);
                }
                strHtml.Append("</Button>&nbsp;");
            }
            strHtml.Append("</td></tr></table>");
            return strHtml.ToString();
        }

        #endregion

        public void SetDisabled(string[] list)
        {
            // Replaces any earlier list; values are matched against identify-cell text by Exists.
            ViewState["_List"] = list;
        }

        public void SetDisabled(string name)
        {
            // Splits on commas without trimming: "A,B" gives {"A","B"}, but "A, B" gives " B",
            // which will not match a cell holding "B". An empty string leaves the previous list in
            // place.
            char[] c = new char[1] { ',' };
            if (name != string.Empty)
            {
                SetDisabled(name.Split(c));
            }
        }

        /// <summary>
        /// 设置选中
        /// </summary>
        public void SetSelected(string[] list)
        {
            // Replaces the previous selection; only the CheckBox identify style renders these
            // values as checked.
            ViewState["_SelectedList"] = list;
        }

        /// <summary>
        /// 设置选中
        /// </summary>
        public void SetSelected(string list)
        {
            // Same comma splitting as SetDisabled(string); an empty string keeps the earlier
            // selection.
            char[] c = new char[1] { ',' };
            if (list != string.Empty)
            {
                SetSelected(list.Split(c));
            }
        }

        /// <summary>
        /// 根据数组查找一个文本值是否存在
        /// </summary>
        private bool Exists(string[] list, string Value)
        {
            // A null list matches nothing; the comparison is ordinal and case-sensitive.
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].ToString() == Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 什么样的列需要排序以及排序的规则，例如:int datatime string。默认为string
        /// </summary>
        public SortAttributesCollection SortFields
        {
            get
            {
                // Created on first read and kept in ViewState; InitSortAttribute appends to it on
                // every load.
                if (ViewState["_SortAttributes"] == null)
                {
                    ViewState["_SortAttributes"] = new SortAttributesCollection();
                }
                return (SortAttributesCollection)ViewState["_SortAttributes"];
            }
            set { ViewState["_SortAttributes"] = value; }
        }
        /// <summary>
        /// 当前排序列；根据用户点击的不同，Index不同,
        /// </summary>
        [Browsable(false)]
        public int CurrentSortIndex
        {
            get
            {
                // -1 until a sort header has been clicked; only RaisePostBackEvent writes
                // _SortIndex, and the property has no setter.
                object o = ViewState["_SortIndex"];
                return (o != null) ? (int)o : -1;
            }
        }

        /// <summary>
        /// 按钮项
        /// </summary>
        [Serializable]
        public class Item
        {
            /// <summary>
            /// _Display starts true, so the two-argument and description constructors show the
            /// title text.
            /// </summary>
            private string _Img = string.Empty;
            private string _Title = string.Empty;
            private bool _Display = true;
            private string _DoscriptionTitle = string.Empty;

            /// <summary>
            /// 添加按钮项
            /// </summary>
            /// <param name="ImageSrc">按钮ICO图片地址</param>
            /// <param name="Title">按钮名称</param>
            public Item(string ImageSrc, string Title)
            {
                _Img = ImageSrc;
                _Title = Title;
            }

            /// <summary>
            /// 添加按钮项
            /// </summary>
            /// <param name="ImageSrc">按钮ICO图片地址</param>
            /// <param name="Title">按钮名称</param>
            /// <param name="Display">是否显示文本</param>
            public Item(string ImageSrc, string Title, bool Display)
            {
                _Img = ImageSrc;
                _Title = Title;
                _Display = Display;
            }

            /// <summary>
            /// 添加按钮项
            /// </summary>
            /// <param name="ImageSrc">按钮ICO图片地址</param>
            /// <param name="Title">按钮名称</param>
            /// <param name="DiscriptTitle">描述</param>
            public Item(string ImageSrc, string Title, string DiscriptTitle)
            {
                _Img = ImageSrc;
                _Title = Title;
                _DoscriptionTitle = DiscriptTitle;
            }

            /// <summary>
            /// 按钮ICO图片地址
            /// </summary>
            public string Img
            {
                get
                {
                    return this._Img;
                }
            }

            /// <summary>
            /// 按钮名称
            /// </summary>
            public string Title
            {
                get
                {
                    return this._Title;
                }
            }

            /// <summary>
            /// 是否显示文本
            /// </summary>
            public bool Display
            {
                get
                {
                    return this._Display;
                }
            }

            /// <summary>
            /// 按钮描述
            /// </summary>
            public string DoscriptionTitle
            {
                get
                {
                    return this._DoscriptionTitle;
                }
            }
        }

        /// <summary>
        /// 按钮集合
        /// </summary>
        [Serializable]
        public class ItemCollection : System.Collections.CollectionBase
        {
            /// <summary>
            /// 添加按钮到集合中
            /// </summary>
            public void Add(Item obj)
            {
                List.Add(obj);
            }

            /// <summary>
            /// 获取按钮集中指定位置的按钮
            /// </summary>
            public Item Item(int Index)
            {
                // Casts the stored object back to Item; an index outside 0..Count-1 throws.
                return ((Item)List[Index]);
            }
        }

        /// <summary>
        /// 排序集合
        /// </summary>
        [Serializable]
        public class SortAttributeCollection : System.Collections.CollectionBase
        {
            /// <summary>
            /// 添加对象到集合
            /// </summary>
            public void Add(SortAttribute obj)
            {
                List.Add(obj);
            }

            /// <summary>
            /// 获取排序集中指定位置的排序项
            /// </summary>
            public SortAttribute Item(int Index)
            {
                return ((SortAttribute)List[Index]);
            }
        }

        /// <summary>
        /// 排序项
        /// </summary>
        [Serializable]
        public class SortAttribute
        {
            /// <summary>
            /// _Index is the 0-based column position within a row, matched against the header and
            /// sort indexes.
            /// </summary>
            private string _SortField = string.Empty;
            private string _SortType = string.Empty;
            private int _Index;

            /// <summary>
            /// 添加排序项目
            /// </summary>
            /// <param name="SortField">排序字段名称</param>
            /// <param name="SortType">排序类型</param>
            /// <param name="Index">位置</param>
            public SortAttribute(string SortField, string SortType, int Index)
            {
                _SortField = SortField;
                _SortType = SortType;
                _Index = Index;
            }

            /// <summary>
            /// 位置
            /// </summary>
            public int Index
            {
                get
                {
                    return this._Index;
                }
            }

            /// <summary>
            /// 排序字段名称
            /// </summary>
            public string SortField
            {
                get
                {
                    return this._SortField;
                }
            }

            /// <summary>
            /// 排序类型
            /// </summary>
            public string SortType
            {
                get
                {
                    return this._SortType;
                }
            }
        }

        #endregion

        /// <summary>
        /// 获取数据源
        /// </summary>
        protected XmlDocument GetDataSource()
        {
            //先判断数据是否为 XmlDocument。
            if (DataSource is XmlDocument)
            {
                // An XmlDocument comes back as the same instance held in DataSource; a string is
                // parsed into a new document on each call, so edits to that result are not kept,
                // and malformed text makes LoadXml throw XmlException.
                return (XmlDocument)DataSource;
            }
            else
            {
                //否则加载Xml文本
                XmlDocument doc = new XmlDocument();
                doc.LoadXml((string)DataSource);
                return doc;
            }
        }

        /// <summary>
        /// 获取标题栏(排序动态生成，具体逻辑在 onserver 后面操作)
        /// </summary>
        private string GetHeadHtml(XmlNodeList XmlList)
        {
            // Receives the child elements of the first row, so headings and sortability come from
            // that row alone; with no rows it gets the empty root list and yields only the
            // serial-number header cell.
            System.Text.StringBuilder strHtml = new System.Text.StringBuilder();

            System.Text.StringBuilder strCssStyle=new System.Text.StringBuilder();
            //表格颜色
            strCssStyle.Append("border-top:1 #FFFFFF solid;");
            strCssStyle.Append("border-bottom:1 #d8d8d8 solid;");
            //序列列样式。
            strHtml.Append("<TD nowrap style=\"width:20;"+strCssStyle+"\">&nbsp;</TD>");
            // Header cell i sits above body cell j == i, so Identify and SortFields positions line
            // up with the body columns.
            for (int i = 0; i < XmlList.Count; i++)
            {
                strHtml.Append("<TD align=center nowrap style=\"font-size:9pt;" + strCssStyle.ToString() + "\">");
                //如果为标识列，则显示ICON
                if (Identify > 0 && (i == Identify - 1))
                {
                    // Only CheckBox style gets the clickable choose-all image; every identify
                    // header still gets the hidden ChooseAll checkbox that the client scripts use
                    // to hold the all-selected state.
                    strHtml.Append((IdentifyStyle == enumIdentifyStyle.CheckBox ? "<img src=\"/Images/_DataGrid/choose.gif\" align=absmiddle onclick=\"_DataGridCheckBoxChooseAll('" + UniqueID + "')\" style=\"cursor:hand\">" : "&nbsp;") + "<input type=\"checkbox\" style=\"display:none\" name=\"_" + UniqueID + "ChooseAll\" id=\"_" + UniqueID + "ChooseAll\">");
                }
                else
                {
                    string strField = SortFields.GetSortField(i);
                    string strFiledName = XmlList.Item(i).Name;
                    if (XmlList.Item(i).Attributes["ColumnName"] != null)
                    {
                        // ColumnName overrides the element name as the heading, so an element
                        // Amount with ColumnName="Total" shows Total.
                        strFiledName = XmlList.Item(i).Attributes["ColumnName"].Value;
                    }
                    strHtml.Append(" &nbsp;");
                    if (strField != string.Empty)
                    {
                        // The link posts back through ASP.NET with argument "OnSort,<i>", for
                        // example "OnSort,3", which RaisePostBackEvent handles; return false stops
                        // the href navigation.
                        strHtml.Append("<a href=\"#\" onclick=\"" + Page.GetPostBackEventReference(this, "OnSort," + i.ToString()) + ";return false;\">" + strFiledName + "</a>");
                        if (CurrentSortIndex > -1 && CurrentSortIndex == i)
                        {
                            // The arrow image is named after the enum value, Asc.gif or Desc.gif,
                            // and appears only on the current sort column.
                            strHtml.Append("<img src=\"/Images/_DataGrid/" + OrderBy.ToString() + ".gif\" align=absmiddle>");
                        }
                    }
                    else
                    {
                        strHtml.Append(strFiledName);
                    }
                    strHtml.Append("&nbsp;");
                }
                strHtml.Append("</TD>");
            }

            return "<TR height=24>" + strHtml.ToString() + "</TR>";

        }

        #region 排序逻辑

        /// <summary>
        /// 按当前排序列对记录排序
        /// </summary>
        /// <returns>排序后的Xml文本</returns>
        protected string SortXml(XmlNodeList XmlList)
        {
            // Reorders the row elements by the text of cell CurrentSortIndex and returns them as
            // new XML text under a root element named root; the original root's name and
            // attributes are not carried over. The column's SortType picks the DataTable column
            // type: "int", "datatime" and "numeric" are typed, anything else sorts as text.
            string StrDataType;
            switch (SortFields.GetSortType(CurrentSortIndex).ToLower())
            {
                case "int":
                    StrDataType = "System.Int32";
                    break;
                case "datatime":
                    StrDataType = "System.DateTime";
                    break;
                case "numeric":
                    StrDataType = "System.Double";
                    break;
                default:
                    StrDataType = "System.String";
                    break;
            }

            // A typed column makes the DataView compare values: with "int", cells 10, 9 and 100
            // sort as 9, 10, 100, whereas as strings they would sort 10, 100, 9.
            System.Data.DataTable objTable = new System.Data.DataTable();

            //实例化数据列
            System.Data.DataColumn objColumn = new System.Data.DataColumn();
            //设置新列数据类型
            objColumn.DataType = System.Type.GetType(StrDataType);
            //给新列命名		
            objColumn.ColumnName = "Data";
            //将新列添加到Table中
            objTable.Columns.Add(objColumn);

            // Index keeps each row's original position so the sorted view can be mapped back to
            // its XmlNode.
            objColumn = new System.Data.DataColumn();
            objColumn.DataType = System.Type.GetType("System.Int32");
            objColumn.ColumnName = "Index";
            objTable.Columns.Add(objColumn);

            for (int i = 0; i < XmlList.Count; i++)
            {
                // Assigning the cell text converts it to the column type; text that does not parse
                // as that type makes the assignment throw.
                System.Data.DataRow NewRow = objTable.NewRow();
                //赋值

                NewRow["Data"] = XmlList.Item(i).ChildNodes.Item(CurrentSortIndex).InnerText;
                NewRow["Index"] = i;

                //将NEWRow加入到objTable表中

                objTable.Rows.Add(NewRow);
            }


            System.Data.DataView myView = new System.Data.DataView(objTable);
            // Anything other than Asc sorts descending.
            if (OrderBy.ToString().ToLower() == "asc")
            {
                myView.Sort = "Data ASC";
            }
            else
            {
                myView.Sort = "Data DESC";
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<root>");
            for (int i = 0; i < myView.Count; i++)
            {
                // Each view row's Index selects the original element, whose complete OuterXml is
                // copied, attributes and all cells included.
                sb.Append(XmlList.Item(Convert.ToInt32(myView[i]["Index"].ToString())).OuterXml);
            }
            sb.Append("</root>");
            return sb.ToString();
        }
        #endregion

        #region 页面初始化

        /// <summary>
        /// OnLoad
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // Runs on every request, first load and postback alike; DataSource must already hold
            // XML here, since InitSortAttribute parses it.
            base.OnLoad(e);
            InitSortAttribute();
        }

        /// <summary>
        /// PreRender
        /// </summary>
        protected override void OnPreRender(System.EventArgs e)
        {
            // Row elements are the root's children; the first row's cells supply the header.
            base.OnPreRender(e);
            //实例化XML
            XmlNodeList XmlList = GetDataSource().DocumentElement.ChildNodes;

            //进入表头标题区,动态生成标题.
            strTableHeadHtml = GetHeadHtml(XmlList.Count > 0 ? XmlList.Item(0).ChildNodes : XmlList);

            //进入显示表格数据区
            strTableBodyHtml = GetBodyHtml(XmlList);

            // Field names are prefixed with UniqueID so several grids on one page use separate
            // fields; LockNumber 2 is published as "3".
            Page.RegisterHiddenField("_" + UniqueID + "LockNumber", Convert.ToString(LockNumber + 1));
            Page.RegisterHiddenField("_" + UniqueID + "RecordCount", RecordCount.ToString());

            // 多语言
            string culture = Convert.ToString(System.Web.HttpContext.Current.Session["culture"]);

            // The shared script file and the language variable from Session["culture"] are
            // registered once per page under the key "_DataGrid"; a missing session value writes
            // an empty string.
            if (!Page.IsClientScriptBlockRegistered("_DataGrid"))
            {
                Page.RegisterClientScriptBlock("_DataGrid", "<script language=\"javascript\" src=\"/Images/_DataGrid/DataGrid.js\"></script>" +
                    "<script language=\"javascript\">var language='" + culture + "'</script>");
            }

            // Identify scripts are keyed by style, for example "_DataGridIsCheckBoxCheckBox", so
            // grids sharing a style emit one copy; Radio matches no case below and registers an
            // empty script block.
            if (!Page.IsClientScriptBlockRegistered("_DataGridIsCheckBox" + IdentifyStyle) && Identify > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                switch (IdentifyStyle)
                {
                    case enumIdentifyStyle.CheckBox:
                        //复选框全选事件。
                        sb.Append("function _DataGridCheckBoxChooseAll(ControlID)");
                        // Choose-all toggles the hidden ChooseAll box and copies its new state to
                        // every enabled identify box; disabled boxes keep their state.
                        sb.Append(" \t{");
                        sb.Append("\tvar obj = document.getElementsByName(\"_\"+ControlID+\"ChooseAll\");");
                        sb.Append("  obj[0].checked=!obj[0].checked;");
                        sb.Append("  var ev = document.getElementsByName(\"_\"+ControlID+\"Identify\");");
                        sb.Append(" for(i=0;i<ev.length;i++)");
                        sb.Append("  {");
                        sb.Append(" \tif(!ev[i].disabled) ");
                        sb.Append(" ev[i].checked=obj[0].checked; ");
                        sb.Append(" } ");
                        sb.Append("}");
                        //复选框选中状态处理事件
                        sb.Append("function _DataGridCheckboxClick(ControlID)");
                        sb.Append("{");
                        // Recomputes the choose-all state: with 3 enabled boxes, 0 checked clears
                        // it, 3 checked sets it, and 1 or 2 leave it as it was; cancelBubble stops
                        // the click from reaching enclosing elements.
                        sb.Append(" window.event.cancelBubble = true;");
                        sb.Append("\tvar obj = document.getElementsByName(\"_\"+ControlID+\"ChooseAll\");");
                        sb.Append("  var ev = document.getElementsByName(\"_\"+ControlID+\"Identify\");");
                        sb.Append("  var objLength = 0;");
                        sb.Append("  var evLength = 0;");
                        sb.Append(" for(i=0;i<ev.length;i++)");
                        sb.Append("  {");
                        sb.Append(" \tif(!ev[i].disabled) ");
                        sb.Append("   { ");
                        sb.Append("   objLength ++; ");
                        sb.Append("     if(ev[i].checked) evLength++;");
                        sb.Append("  } ");
                        sb.Append(" } ");
                        sb.Append(" if(evLength==0) obj[0].checked = false;");
                        sb.Append(" if(objLength>0 && evLength==objLength) obj[0].checked = true;");
                        sb.Append("}");
                        break;
                    case enumIdentifyStyle.CheckBoxOne:
                        // Unchecks every identify box of this grid, disabled ones included, then
                        // checks the clicked one, so a second click on the checked box leaves it
                        // checked.
                        sb.Append("function _DataGridCheckboxOneClick(ControlID,obj)");
                        sb.Append(" {");
                        sb.Append("  var ev = document.getElementsByName(\"_\"+ControlID+\"Identify\");");
                        sb.Append(" for(i=0;i<ev.length;i++)");
                        sb.Append("  {");
                        sb.Append("     ev[i].checked = false;");
                        sb.Append(" } ");
                        sb.Append(" obj.checked = true;");
                        sb.Append("}");
                        break;
                }
                Page.RegisterClientScriptBlock("_DataGridIsCheckBox" + IdentifyStyle, "<script>" + sb + "</script>");
            }
        }
        #endregion

        #region 事件

        /// <summary>
        /// 排序事件，未注册时按默认方式排序
        /// </summary>
        protected virtual void OnSort(string sortField, string sortOrder)
        {
            // Attached Sort handlers replace the built-in reordering entirely.
            if (Sort != null)
            {
                Sort(this, sortField, sortOrder);
            }
            else
            {
                PageSort();
            }
        }

        /// <summary>
        /// 事件处理函数
        /// </summary>
        public virtual void RaisePostBackEvent(string eventArgument)
        {
            char[] c = new char[1] { ',' };
            // Arguments are comma-separated: "OnSort,2" selects column 2, and a first part equal
            // to "buttonclick" passes the second part to OnButtonClick; both names compare
            // case-insensitively.
            string[] args = eventArgument.Split(c);
            if (args[0].ToLower() == "onsort")
            {
                int index = Convert.ToInt16(args[1]);
                // Clicking the current sort column flips the direction; a different column always
                // starts ascending. Example: Asc on column 2, a click on 2 gives Desc, then a
                // click on 4 gives Asc.
                if (CurrentSortIndex == index)
                {
                    OrderBy = (OrderBy == enumSortOrder.Asc ? enumSortOrder.Desc : enumSortOrder.Asc);
                }
                else
                {
                    OrderBy = enumSortOrder.Asc;
                }
                //排序指定每一列
                ViewState["_SortIndex"] = index;
                // CurrentSortIndex already holds the clicked column here, which PageSort and
                // SortXml read; the Sort event gets that column's Sort attribute value and "Asc"
                // or "Desc".
                OnSort(SortFields.GetSortField(index), OrderBy.ToString());
            }

            if (args[0].ToLower() == "buttonclick")
            {
                // Only the text between the first and second comma arrives, so
                // "ButtonClick,Save,Now" passes "Save".
                OnButtonClick(args[1]);
            }
        }

        /// <summary>
        /// 提交按钮
        /// </summary>
        protected virtual void OnButtonClick(string ButtonName)
        {
            // With no handler attached the click has no effect.
            if (ButtonClick != null)
            {
                ButtonClick(this, ButtonName);
            }
        }

        #endregion

        #region 排序逻辑

        /// <summary>
        /// 默认排序：按当前排序列重排数据源
        /// </summary>
        protected void PageSort()
        {
            // Does nothing until a header has been clicked, while CurrentSortIndex is still -1.
            if (CurrentSortIndex > -1)
            {
                XmlNodeList XmlList = GetDataSource().DocumentElement.ChildNodes;
                // The sorted XML text replaces DataSource in ViewState, so OnPreRender renders
                // rows in the new order and that order persists across postbacks.
                DataSource = SortXml(XmlList);
                // Reads the Sort attributes again from the reordered first row.
                InitSortAttribute();
            }
        }

        /// <summary>
        /// 初始化默认排序字段集合
        /// </summary>
        protected void InitSortAttribute()
        {
            // Only the first row's cells are read: a cell with a Sort attribute registers its
            // value as the sort field for that column position, with DataType as the sort type
            // when present. Example: a third cell with Sort="price" and DataType="numeric" adds
            // ("price", "numeric", 2). Cells without Sort are not added, and entries are appended
            // without clearing earlier ones.
            XmlNodeList XmlList = GetDataSource().DocumentElement.ChildNodes;
            if (XmlList.Count > 0)
            {
                XmlList = XmlList.Item(0).ChildNodes;
                string SortField;
                string SortType;
                for (int i = 0; i < XmlList.Count; i++)
                {
                    SortField = string.Empty;
                    SortType = string.Empty;
                    if (XmlList.Item(i).Attributes.GetNamedItem("DataType") != null)
                    {
                        SortType = XmlList.Item(i).Attributes.GetNamedItem("DataType").Value;
                    }
                    if (XmlList.Item(i).Attributes.GetNamedItem("Sort") != null)
                    {
                        SortField = XmlList.Item(i).Attributes.GetNamedItem("Sort").Value;
                        //按用户自定义排序
                        SortFields.Add(SortField, SortType, i);
                    }
                }
            }
        }

        #endregion
    }
}
