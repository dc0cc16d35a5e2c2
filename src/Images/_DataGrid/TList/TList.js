// TList.js: the browser half of ListTree and Input. The fixed panes are DataGrid.js's, which this
// file loads when the page has not.
if (typeof _DataGuidInit == "undefined")
{
	document.write("<script language=\"javascript\" src=\"/Images/_DataGrid/DataGrid.js\"></scr" + "ipt>");
}

function _ScrollDataGrid(id)
{
	_doDataGridScroll(id);
}

function _doScrollPropertyChange(id)
{
	_doDataGridResize(id);
}

// 折叠/展开图标所在行之后、层级更深的各行，直到同级或更浅的一行
function _ImagesToggle(img, id)
{
	var row = _DataGridCell(img.parentNode, id).parentNode;
	var level = parseInt(row.getAttribute("Level"), 10);
	var folded = row.getAttribute("Folded") != "true";
	row.setAttribute("Folded", folded ? "true" : "false");
	for (var next = row.nextSibling; next != null; next = next.nextSibling)
	{
		if (next.nodeType != 1) continue;
		if (parseInt(next.getAttribute("Level"), 10) <= level) break;
		next.style.display = folded ? "none" : "";
		next.setAttribute("Folded", "false");
	}
	_doDataGridResize(id);
}

// 鼠标经过时高亮行 (0)，离开时恢复行本来的颜色 (1)
function _ChangeDataGridColor(row, flag)
{
	if (flag == 0)
	{
		row.setAttribute("OldColor", row.style.backgroundColor);
		row.style.backgroundColor = "#FFFFCC";
	}
	else
	{
		row.style.backgroundColor = row.getAttribute("OldColor");
	}
}
