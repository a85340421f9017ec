// Client side of DrameTec.EasyMenu_Pro.EasyMenu: the "over" classes on hover; a click runs the item's
// OnClientClick, opens its url (in its target), and hides the menu when the item's AutoHideMenu is set.
// classes: {type: 'default' | {c:, c_o:, c_c:, c_c_o:, ...}}, as CSSClasses.Render writes it.
function EasyMenu(id, classes) {
    var menu = document.getElementById(id);
    var names = { c: '', c_c: 'ContentCell', c_lrc: 'LeftRoundCornerCell', c_rrc: 'RightRoundCornerCell', c_i: 'IconCell', c_m: 'SubMenuCell' };
    var tables = menu.getElementsByTagName('table');
    for (var i = 0; i < tables.length; i++) {
        var type = tables[i].getAttribute('type');
        if (!type || tables[i].getAttribute('disabled'))
            continue;
        var c = classes[type];
        if (!c || c == 'default') {
            c = {};
            for (var k in names) {
                c[k] = 'easy' + type + names[k];
                c[k + '_o'] = c[k] + 'Over';
            }
        }
        hook(tables[i], c);
    }

    function hook(item, c) {
        var parts = [], els = [item];
        for (var i = 0; i < item.rows[0].cells.length; i++)
            els.push(item.rows[0].cells[i]);
        for (var i = 0; i < els.length; i++)
            for (var k in names)
                if (els[i].className == c[k]) {
                    parts.push([els[i], c[k], c[k + '_o']]);
                    break;
                }
        function swap(over) {
            for (var i = 0; i < parts.length; i++)
                parts[i][0].className = parts[i][over ? 2 : 1];
        }
        item.onmouseover = function () { swap(true); };
        item.onmouseout = function () { swap(false); };
        item.onclick = function () {
            var code = item.getAttribute('onclientclick'), url = item.getAttribute('url'), target = item.getAttribute('target');
            if (code)
                new Function(code).call(item);
            if (url) {
                if (target)
                    window.open(url, target);
                else
                    window.top.location.href = url;
            }
            if (item.getAttribute('autohidemenu'))
                menu.style.display = 'none';
        };
    }
}
