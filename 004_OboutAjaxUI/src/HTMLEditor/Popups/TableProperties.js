// The Table properties dialog works on a copy of the selection's table (or of a new one made as defaultTable
// says) shown in tableAppearancePlace, where a click picks the current cell (its fields then show): columns
// and rows are added or removed beside it (before / after: beforeAfter), its spans widened or narrowed; Apply
// gives the checked cell fields to the cells of the table, or of the current column or row (applyTo). OK gives
// the table fields to the copy and puts it in the table's place (or at the selection). The Cell properties
// dialog gives the cell fields to the selection's cell.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, cell = function (e) { return /^T[DH]$/.test(e.tagName); }, cells = {
        cellHorizontalAlign: 'align', cellVerticalAlign: 'valign', cellBorderWidth: ':borderWidth|px', cellBorderColor: ':borderColor',
        cellBorderStyle: ':borderStyle', cellWidth: ':width|cellWidthUnitToggle', cellHeight: ':height|cellHeightUnitToggle',
        cellBgColor: ':backgroundColor', cellBgImage: '*background', cellPaddingDetails: '*padding'
    }, style = function (e, s) { for (var n in s) if (s[n]) e.style[n] = s[n]; }, url = function (u) { return u && 'url("' + u + '")'; };
    var T = H.Popups.dialog('TableProperties', {
        is: function (e) { return e.tagName == 'TABLE'; },
        map: {
            alignment: 'align', tableCSS: 'class', ID: 'id', width: ':width|tableWidthUnitToggle', height: ':height|tableHeightUnitToggle',
            cellPadding: 'cellpadding', cellSpacing: 'cellspacing', borderCollapse: ':borderCollapse', tableBorderWidth: ':borderWidth|px',
            tableBorderColor: ':borderColor', tableBorderStyle: ':borderStyle', tableBgColor: ':backgroundColor', tableBgImage: '*background'
        },
        open: function (e) {
            var self = this, c = this._context, t = e ? e.cloneNode(true) : this._newTable(), place = this._fields.tableAppearancePlace,
                at = e && c.panel && H.up(H.node(c.panel, c.range), cell);
            place.innerHTML = '';
            place.appendChild(t);
            t.onclick = function (ev) { if (H.up(ev.target, cell)) self._pick(H.up(ev.target, cell)); };
            this._cell = null;
            this._pick(at && H.up(at, H.tag('table')) == e ? t.rows[at.parentNode.rowIndex].cells[at.cellIndex] : t.rows[0].cells[0]);
            return t;
        },
        put: function (t) {
            var c = this._context, e;
            this._pick(null);
            e = H.win(c.panel).document.importNode(t, true);
            if (this._edited) this._edited.parentNode.replaceChild(e, this._edited);
            else H.insert(c.panel, e, c.range);
        },
        incrCells: function () { this._change(function (c) { H.addColumn(c, this._v('beforeAfter') == 1); }); },
        decrCells: function () {
            this._change(function (c) {
                var row = c.parentNode, i = c.cellIndex;
                if (row.cells.length < 2) return c;
                H.removeColumn(c);
                return row.cells[Math.min(i, row.cells.length - 1)];
            });
        },
        incrRows: function () { this._change(function (c) { H.addRow(c.parentNode, this._v('beforeAfter') == 1); }); },
        decrRows: function () {
            this._change(function (c) {
                var rows = this._target.rows, r = c.parentNode, n = rows[r.rowIndex + 1] || rows[r.rowIndex - 1];
                if (!n) return c;
                H.remove(r);
                return n.cells[Math.min(c.cellIndex, n.cells.length - 1)];
            });
        },
        icolspan: function () {
            this._change(function (c) {
                var n = c.nextElementSibling;
                if (n) c.colSpan += n.colSpan, H.remove(n);
            });
        },
        dcolspan: function () {
            this._change(function (c) { if (c.colSpan > 1) c.colSpan--, H.newCell(c.parentNode, c.nextSibling, c); });
        },
        irowspan: function () {
            this._change(function (c) {
                var r = this._target.rows[c.parentNode.rowIndex + c.rowSpan], n = r && r.cells[c.cellIndex];
                if (n) c.rowSpan++, H.remove(n);
            });
        },
        drowspan: function () {
            this._change(function (c) {
                var r = this._target.rows[c.parentNode.rowIndex + c.rowSpan - 1];
                if (c.rowSpan > 1) c.rowSpan--, H.newCell(r, r.cells[c.cellIndex], c);
            });
        },
        apply: function () {
            var self = this, c = this._cell, to = this._v('applyTo');
            [].forEach.call(this._target.rows, function (r) {
                [].forEach.call(r.cells, function (x) {
                    if (to == 'table' || (to == 'row' ? r == c.parentNode : x.cellIndex == c.cellIndex))
                        self._write(cells, x, function (n) { return self._v(n + 'Check'); });
                });
            });
        }
    });
    // a change of the table at the current cell (unmarked meanwhile); the current cell after it: the one change
    // gives, or the same
    T.prototype._change = function (change) {
        var c = this._cell;
        this._pick(null);
        this._pick(change.call(this, c) || c);
    };
    // the current cell (marked) shows in the cell fields
    T.prototype._pick = function (x) {
        if (this._cell) {
            this._cell.style.outline = '';
            if (!this._cell.getAttribute('style')) this._cell.removeAttribute('style');
        }
        if (this._cell = x) this._read(cells, x), x.style.outline = '2px dotted #f00';
    };
    T.prototype._newTable = function () {
        var d = eval('(' + this._defaultTable + ')'), t = document.createElement('table'), r, c;
        t.setAttribute('cellpadding', d.cellPadding);
        t.setAttribute('cellspacing', d.cellSpacing);
        if (d.tableAlignment) t.setAttribute('align', d.tableAlignment);
        if (d.tableClass) t.className = d.tableClass;
        style(t, {
            borderCollapse: d.borderCollapse, width: d.tableWidth, height: d.tableHeight, borderWidth: d.tableBorderWidth, borderColor: d.tableBorderColor,
            borderStyle: d.tableBorderStyle, backgroundColor: d.tableBackgroundColor, backgroundImage: url(d.tableBackgroundImage)
        });
        for (r = 0; r < d.rows; r++) for (t.insertRow(-1), c = 0; c < d.columns; c++) style(H.newCell(t.rows[r]), {
            width: d.cellWidth, height: d.cellHeight, borderWidth: d.cellBorderWidth, borderColor: d.cellBorderColor, borderStyle: d.cellBorderStyle,
            backgroundColor: d.cellBackgroundColor, backgroundImage: url(d.cellBackgroundImage)
        });
        return t;
    };
    H.Popups.dialog('CellProperties', { is: cell, map: cells });
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
