// Drag helper of the Tree: once the mouse has moved a few pixels with the button down, a copy of
// the dragged element follows it; onMove(element under the mouse) while moving, onDrop(element under
// the mouse) on release. onStart() returning false cancels the drag.
Type.registerNamespace('Obout.Ajax.UI.TreeView');

if (!Obout.Ajax.UI.TreeView.DragDrop) {
    Obout.Ajax.UI.TreeView.DragDrop = {
        start: function (e, source, onStart, onMove, onDrop) {
            var x = e.clientX, y = e.clientY, copy = null;
            function under(ev) { return document.elementFromPoint(ev.clientX, ev.clientY); }
            function stop() {
                document.removeEventListener('mousemove', move);
                document.removeEventListener('mouseup', up);
                if (copy) document.body.removeChild(copy);
            }
            function move(ev) {
                if (!copy) {
                    if (Math.abs(ev.clientX - x) + Math.abs(ev.clientY - y) < 5) return;
                    if (onStart() === false) { stop(); return; }
                    copy = source.cloneNode(true);
                    copy.className += ' obDrag';
                    document.body.appendChild(copy);
                }
                ev.preventDefault();
                copy.style.left = ev.pageX + 8 + 'px';
                copy.style.top = ev.pageY + 8 + 'px';
                onMove(under(ev));
            }
            function up(ev) {
                var dragged = !!copy;
                stop();
                if (dragged) onDrop(under(ev));
            }
            document.addEventListener('mousemove', move);
            document.addEventListener('mouseup', up);
        }
    };
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
