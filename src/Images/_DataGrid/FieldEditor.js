// FieldEditor.js: editing of a FieldEditor grid. The first _<id>RowCount body rows are the
// records of _<id>Data; the blank rows after them gather new records into _<id>Insert, and the
// Delete key removes the current data row, adding its FieldID to _<id>Delete.

// 当前行：{ id: 控件, row: 表格中的行 }
var _DataGridFieldEditorCurrent = null;

// 各列对应的字段
var _DataGridFieldEditorFields = ["", "FieldName", "FieldType", "FieldLen", "FieldDec"];

// 选中一行，选择图标移到该行的序号列
function _DataGridFieldEditorSelectRow(cell, id)
{
	cell = _DataGridCell(cell, id);
	var rows = document.getElementById(id + "_TBody").rows;
	for (var i = 0; i < rows.length; i++)
	{
		rows[i].cells[0].innerHTML = "&nbsp;";
	}
	cell.innerHTML = "<img src=\"/Images/_DataGrid/select.gif\">";
	_DataGridFieldEditorCurrent = { id: id, row: cell.parentNode };
	_doDataGridResize(id);
}

// 就地编辑：类型列在 _<id>Type 的列表中选择，其余列输入文本
function _doDataGridFieldEditorClick(el, id)
{
	var cell = _DataGridCell(el, id);
	if (cell == null || cell.parentNode.parentNode.tagName != "TBODY" || cell.cellIndex == 0) return;
	var editor;
	if (cell.cellIndex == 2)
	{
		editor = document.createElement("select");
		var types = _DataGridField("_" + id + "Type").split(",");
		for (var i = 0; i < types.length; i++)
		{
			editor.options.add(new Option(types[i], types[i]));
		}
		editor.value = _DataGridText(cell);
		editor.onchange = function() { editor.blur(); };
	}
	else
	{
		editor = document.createElement("input");
		editor.type = "text";
		editor.value = _DataGridText(cell);
	}
	_DataGridEditCell(cell, editor, function(text)
	{
		var index = cell.parentNode.sectionRowIndex;
		if (index < parseInt(_DataGridField("_" + id + "RowCount"), 10))
		{
			var doc = _DataGridLoadXml("_" + id + "Data");
			var record = doc.documentElement.children[index];
			record.getElementsByTagName(_DataGridFieldEditorFields[cell.cellIndex])[0].textContent = text;
			_DataGridSaveXml("_" + id + "Data", doc);
		}
		else
		{
			_DataGridFieldEditorInsert(id);
		}
		_doDataGridResize(id);
	});
}

// 由填了值的空白行重新生成 _<id>Insert
function _DataGridFieldEditorInsert(id)
{
	var rows = document.getElementById(id + "_TBody").rows;
	var doc = new DOMParser().parseFromString("<root/>", "text/xml");
	for (var i = parseInt(_DataGridField("_" + id + "RowCount"), 10); i < rows.length; i++)
	{
		var record = doc.createElement("record");
		var filled = false;
		for (var j = 1; j < _DataGridFieldEditorFields.length; j++)
		{
			var field = doc.createElement(_DataGridFieldEditorFields[j]);
			field.textContent = _DataGridText(rows[i].cells[j]);
			filled = filled || field.textContent != "";
			record.appendChild(field);
		}
		if (filled) doc.documentElement.appendChild(record);
	}
	_DataGridSaveXml("_" + id + "Insert", doc);
}

// Delete 键删除当前数据行
document.addEventListener("keydown", function(e)
{
	var current = _DataGridFieldEditorCurrent;
	if (e.keyCode != 46 || current == null || _DataGridEndEdit != null || current.row.parentNode == null) return;
	var id = current.id;
	var index = current.row.sectionRowIndex;
	var rowCount = parseInt(_DataGridField("_" + id + "RowCount"), 10);
	if (index >= rowCount) return;
	var doc = _DataGridLoadXml("_" + id + "Data");
	var record = doc.documentElement.children[index];
	var deleted = document.getElementsByName("_" + id + "Delete")[0];
	var fieldId = record.getElementsByTagName("FieldID")[0].textContent;
	deleted.value = deleted.value == "" ? fieldId : deleted.value + "," + fieldId;
	doc.documentElement.removeChild(record);
	_DataGridSaveXml("_" + id + "Data", doc);
	document.getElementsByName("_" + id + "RowCount")[0].value = rowCount - 1;
	current.row.parentNode.removeChild(current.row);
	_DataGridFieldEditorCurrent = null;
	_doDataGridResize(id);
});

// 工具栏按钮的鼠标效果
function _DataGridFieldEditorButtonOver(td)
{
	td.style.backgroundColor = "#B6BDD2";
}

function _DataGridFieldEditorButtonOut(td)
{
	td.style.backgroundColor = "";
}

// 工具栏按钮：结束正在进行的编辑，再由 DataGrid.js 回传
function _DataGridFieldEditorButtonClick(title, id)
{
	if (_DataGridEndEdit != null) _DataGridEndEdit();
	_DataGridButtonClick(title, id);
}
