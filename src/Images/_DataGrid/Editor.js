// Editor.js: in-place editing of an Editor grid. The table's XML is kept, escaped, in the hidden
// field _<id>Value, which Editor reads back on postback; _<id>IsChange tells that it was edited.

// 点击表体数据单元格时就地编辑
function _doDataGridEditorClick(el, id)
{
	var cell = _DataGridCell(el, id);
	// 表头与序号列不编辑
	if (cell == null || cell.parentNode.parentNode.tagName != "TBODY" || cell.cellIndex == 0) return;
	var editor = document.createElement("input");
	editor.type = "text";
	editor.value = _DataGridText(cell);
	_DataGridEditCell(cell, editor, function(text)
	{
		var doc = _DataGridLoadXml("_" + id + "Value");
		// 序号列的数字即记录在根节点下的位置
		var record = doc.documentElement.children[parseInt(cell.parentNode.cells[0].innerText, 10) - 1];
		// 标识列不显示，其后的字段向后错一位
		var index = cell.cellIndex - 1;
		var identify = parseInt(_DataGridField("_" + id + "Identify"), 10);
		if (identify > -1 && index >= identify) index++;
		record.children[index].textContent = text;
		_DataGridSaveXml("_" + id + "Value", doc);
		document.getElementsByName("_" + id + "IsChange")[0].value = "true";
		_doDataGridResize(id);
	});
}
