// The upload progress panel's client half: on submit it clears files of refused extensions, posts the form
// with the upload key, polls the progress handler, fills the panel and answers the module's waits with "go".
var DrameTec = window.DrameTec || {};
DrameTec.FileUploadProgress = function (id, key, gif, handlerUrl, refresh, formId, onRefreshed, onSubmitting, onStarted,
        onStopped, showUploaded, preservePlace, timeFormat, onRejected, onServerException, formats, onCleared, ignoreStatusPanel) {
    var self = this, panel = document.getElementById(id), form = formId ? document.getElementById(formId) : panel;
    var poll = (handlerUrl || location.pathname) + "?DrameTecFileUploadSessionId=" + key + (handlerUrl ? "" : "&DrameTecFileUploadPolling=1");
    var files = 0, start, extra = "";
    while (form && form.tagName != "FORM") form = form.parentNode;
    function el(s) { return document.getElementById(id + s) || {}; }
    function show(s, on) { if (el(s).style) el(s).style.display = on ? "" : "none"; }
    function two(n) { return (n < 10 ? "0" : "") + n; }
    function time(s) {
        return (timeFormat || "%HOURS%:%MINUTES%:%SECONDS%s").replace("%HOURS%", two(Math.floor(s / 3600)))
            .replace("%MINUTES%", two(Math.floor(s / 60) % 60)).replace("%SECONDS%", two(Math.floor(s) % 60));
    }
    function size(b) { return b < 1024 ? Math.round(b) + "b" : b < 1048576 ? Math.round(b / 1024) + "Kb" : Math.round(b / 1048576) + "Mb"; }
    function allowed(name) {
        var ext = name.lastIndexOf(".") >= 0 ? name.substr(name.lastIndexOf(".") + 1).toLowerCase() : "*";
        for (var i = 0; i < formats.length; i++) if (formats[i][0] == ext || formats[i][0] == "*") return true;
        return !formats.length;
    }
    this.cancel = function () { extra = "&cancel=1"; };
    function next() {
        var x = new XMLHttpRequest();
        x.open("GET", poll + extra + "&t=" + new Date().getTime(), true);
        extra = "";
        x.onreadystatechange = function () {
            if (x.readyState != 4) return;
            var r = x.status == 200 ? JSON.parse(x.responseText) : { Lost: true };
            show("_SessionLost", r.Lost);
            if (r.Lost) { if (onStopped) onStopped(self); return; }
            var pct = r.TotalSize ? Math.floor(r.CurrentSize * 100 / r.TotalSize) : 0, secs = (new Date() - start) / 1000;
            var list = r.UploadedList ? r.UploadedList.split("\n") : [];
            el("_PrimaryProgress").style.width = pct + "%";
            el("_PrimaryPercent").innerHTML = pct;
            el("_PrimaryValue").innerHTML = size(r.CurrentSize);
            el("_PrimaryTotal").innerHTML = size(r.TotalSize);
            el("_SecondaryValue").innerHTML = list.length;
            el("_SecondaryTotal").innerHTML = files;
            show("_FilesWord", files != 1); show("_FileWord", files == 1);
            show("_Uploading", r.CurrentFileName); show("_Uploaded", !r.CurrentFileName);
            el("_CurrentOperationText").innerHTML = r.CurrentFileName || (list.length ? list[list.length - 1].split("/")[0] : "");
            el("_ServerWork").innerHTML = r.CurrentServerWork;
            el("_TimeElapsed").innerHTML = time(secs);
            el("_TimeEstimated").innerHTML = time(pct ? secs * (100 - pct) / pct : 0);
            el("_Speed").innerHTML = size(secs ? r.CurrentSize / secs : 0) + "/s";
            if (showUploaded) {
                var table = el("_UploadedListTable");
                while (table.rows.length) table.deleteRow(0);
                for (var i = 0; i < list.length; i++) {
                    var f = list[i].split("/"), row = table.insertRow(-1);
                    row.insertCell(-1).innerHTML = f[0];
                    row.insertCell(-1).innerHTML = el(f.length > 2 ? "_UploadedListFileCanceled" : "_UploadedListFileText").innerHTML;
                }
            }
            if (onRefreshed) onRefreshed(self, r);
            if (r.CurrentException) {
                var e = r.CurrentException.split("/");
                if (onRejected) onRejected(self, e[0], e[1], e[2]);
                extra = "&go=1";
            } else if (r.CurrentFileHeader) {
                if (onServerException) onServerException(self, r.CurrentFileHeader);
                extra = "&go=1";
            } else if (r.TotalSize && r.CurrentSize >= r.TotalSize) {
                extra = "&go=1";
            }
            setTimeout(next, refresh);
        };
        x.send();
    }
    if (!form) return;
    el("_ProgressImage").src = el("_RemainderImage").src = gif;
    el("_PrimaryProgress").style.backgroundImage = "url(" + gif + ")";
    form.addEventListener("submit", function () {
        if (onSubmitting && onSubmitting(self) === false) return;
        var inputs = form.getElementsByTagName("input");
        for (var i = 0; i < inputs.length; i++) {
            if (inputs[i].type != "file" || !inputs[i].value) continue;
            if (allowed(inputs[i].value)) { files++; continue; }
            var name = inputs[i].value;
            inputs[i].value = "";
            if (onCleared) onCleared(self, name);
        }
        if (!files) return;
        form.action += (form.action.indexOf("?") >= 0 ? "&" : "?") + "DrameTecFileUploadSessionId=" + key;
        if (preservePlace) panel.style.visibility = "visible"; else panel.style.display = "";
        if (onStarted) onStarted(self);
        start = new Date();
        setTimeout(next, refresh);
    });
};
