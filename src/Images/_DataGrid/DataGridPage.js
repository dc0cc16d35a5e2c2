// DataGridPage.js: the pager of ListPage.

// 跳到第 n 页：回传 PageChange,n
function _DataGridPageJumpClick(id, n)
{
	__doPostBack(id, "PageChange," + n);
}

// 在页码框旁打开 1..pageCount 的页码列表，选中即跳页；flag 不为空时是页面的函数名，
// 先以所选页码调用它，返回 false 则不跳页
function _doDataGridSelectPageMenu(box, pageCount, id, flag)
{
	var menu = document.getElementById(id + "_PageMenu");
	if (menu != null)
	{
		menu.parentNode.removeChild(menu);
		return;
	}
	menu = document.createElement("select");
	menu.id = id + "_PageMenu";
	menu.size = Math.min(pageCount, 10);
	menu.style.position = "absolute";
	menu.style.zIndex = 200;
	menu.style.fontSize = "9pt";
	for (var i = 1; i <= pageCount; i++)
	{
		menu.options.add(new Option(i, i));
	}
	menu.onchange = function()
	{
		var n = parseInt(menu.value, 10);
		menu.parentNode.removeChild(menu);
		if (flag != "" && window[flag](n) == false) return;
		box.value = n;
		_DataGridPageJumpClick(id, n);
	};
	box.parentNode.insertBefore(menu, box.nextSibling);
	menu.focus();
}
