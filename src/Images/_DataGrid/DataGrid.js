// DataGrid.js: the browser half of List, ListPage, Editor and FieldEditor (TList.js loads it too).
// Every grid is drawn as three empty panes (<id>_Top, <id>_Left, <id>_TopLeft) before the
// scrolling div <id> that holds the table <id>_Table; the panes keep the header rows and the
// locked columns in view while the div scrolls.

// 取隐藏字段的值
function _DataGridField(name)
{
	var fields = document.getElementsByName(name);
	return fields.length > 0 ? fields[0].value : null;
}

// 初始化表格：无数据时显示提示文本，并生成固定的表头与锁定列
function _DataGuidInit(id, noInfoText)
{
	if (noInfoText != null && _DataGridField("_" + id + "RecordCount") == "0")
	{
		var box = document.getElementById(id + "_Message");
		if (box != null)
		{
			box.getElementsByTagName("td")[1].innerText = noInfoText;
			box.style.display = "";
		}
		else
		{
			var cell = document.getElementById(id + "_TBody").insertRow(0).insertCell(0);
			cell.colSpan = document.getElementById(id + "_THead").rows[0].cells.length;
			cell.style.fontSize = "9pt";
			cell.align = "center";
			cell.innerText = noInfoText;
		}
	}
	_doDataGridResize(id);
}

// 表格的副本：去掉 id 与 name，使其不与原表格重名，也不随表单提交
function _DataGridCopy(table)
{
	var copy = table.cloneNode(true);
	var all = copy.getElementsByTagName("*");
	copy.removeAttribute("id");
	for (var i = 0; i < all.length; i++)
	{
		all[i].removeAttribute("id");
		all[i].removeAttribute("name");
	}
	return copy;
}

// 按滚动区的大小重新生成三个固定窗格
function _doDataGridResize(id)
{
	var div = document.getElementById(id);
	var table = document.getElementById(id + "_Table");
	if (div == null || table == null) return;
	var lock = parseInt(_DataGridField("_" + id + "LockNumber") || "1", 10);

	// 锁定列的宽度取第一个可见且列数足够的行
	var leftWidth = table.offsetWidth;
	for (var r = table.rows.length - 1; r >= 0; r--)
	{
		var row = table.rows[r];
		if (row.offsetHeight > 0 && row.cells.length > lock && row.cells[0].colSpan == 1)
		{
			leftWidth = row.cells[lock].offsetLeft;
		}
	}
	var headHeight = document.getElementById(id + "_THead").offsetHeight;
	var panes = [[id + "_Top", div.clientWidth, headHeight],
		[id + "_Left", leftWidth, div.clientHeight],
		[id + "_TopLeft", leftWidth, headHeight]];
	for (var i = 0; i < panes.length; i++)
	{
		var pane = document.getElementById(panes[i][0]);
		pane.innerHTML = "";
		pane.appendChild(_DataGridCopy(table));
		pane.style.overflow = "hidden";
		pane.style.width = panes[i][1] + "px";
		pane.style.height = panes[i][2] + "px";
		pane.style.background = div.style.backgroundColor || "#FFFFFF";
	}
	_doDataGridScroll(id);
}

// 固定窗格随滚动区移动
function _doDataGridScroll(id)
{
	var div = document.getElementById(id);
	document.getElementById(id + "_Top").scrollLeft = div.scrollLeft;
	document.getElementById(id + "_Left").scrollTop = div.scrollTop;
}

// 工具栏按钮：回传 ButtonClick,按钮名称
function _DataGridButtonClick(name, id)
{
	var e = window.event;
	if (e != null)
	{
		// <Button> 在浏览器中是提交按钮，由脚本回传，不再由按钮本身提交
		e.returnValue = false;
		if (e.preventDefault) e.preventDefault();
	}
	__doPostBack(id, "ButtonClick," + name);
}

// 固定窗格中的单元格对应回表格中的同一单元格；点在编辑框上时为 null
function _DataGridCell(el, id)
{
	if (el.tagName == "INPUT" || el.tagName == "SELECT" || el.tagName == "OPTION") return null;
	while (el != null && el.tagName != "TD") el = el.parentNode;
	if (el == null) return null;
	var row = el.parentNode;
	var table = document.getElementById(id + "_Table");
	return table.rows[row.rowIndex].cells[el.cellIndex];
}

// 单元格的文本，&nbsp; 算作空
function _DataGridText(cell)
{
	return cell.innerText.replace(/^\s+|\s+$/g, "");
}

// 设置单元格的文本，空文本显示 &nbsp;
function _DataGridSetText(cell, text)
{
	if (text == "") cell.innerHTML = "&nbsp;";
	else cell.innerText = text;
}

// 读取隐藏字段中转义过的 Xml (&lt; &gt; &quot; &amp;)
function _DataGridLoadXml(name)
{
	var text = _DataGridField(name).replace(/&lt;/g, "<").replace(/&gt;/g, ">").replace(/&quot;/g, "\"").replace(/&amp;/g, "&");
	return new DOMParser().parseFromString(text, "text/xml");
}

// 把 Xml 以同样的转义写回隐藏字段
function _DataGridSaveXml(name, doc)
{
	var text = new XMLSerializer().serializeToString(doc);
	document.getElementsByName(name)[0].value = text.replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;");
}

// 正在编辑的单元格的结束函数
var _DataGridEndEdit = null;

// 在单元格中就地编辑：editor 为文本框或下拉框，结束时以新文本调用 done
function _DataGridEditCell(cell, editor, done)
{
	if (_DataGridEndEdit != null) _DataGridEndEdit();
	var ended = false;
	var end = function()
	{
		if (ended) return;
		ended = true;
		if (_DataGridEndEdit == end) _DataGridEndEdit = null;
		var text = editor.value.replace(/^\s+|\s+$/g, "");
		_DataGridSetText(cell, text);
		done(text);
	};
	_DataGridEndEdit = end;
	editor.style.width = Math.max(cell.clientWidth - 4, 40) + "px";
	editor.style.fontSize = "9pt";
	editor.onblur = end;
	editor.onkeydown = function(e)
	{
		e = e || window.event;
		if (e.keyCode == 13)
		{
			if (e.preventDefault) e.preventDefault();
			editor.blur();
		}
	};
	cell.innerHTML = "";
	cell.appendChild(editor);
	editor.focus();
}
