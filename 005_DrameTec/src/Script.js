// Client half of DrameTec.alriLia: posts calls of page methods as <ob_post> XML and applies the
// server's <pbres> answer (return value, panel updates, and the scripts of each section).
function ob_post_Constructor(serverFileName, showErrors, throwExceptions, timeout, csrfCheck) {
    this.serverFileName = serverFileName;
    this.showErrors = showErrors;
    this.throwExceptions = throwExceptions;
    this.timeout = timeout;
    this.csrfCheck = csrfCheck;
    this.token = Math.random().toString(36).substring(2) + new Date().getTime();
    this.params = [];
    this.panels = [];
    this.registered = {};
    this.requests = 0;
    this.error = null;
}

ob_post_Constructor.prototype.AddParam = function (name, value) {
    this.params.push([name, value]);
};

ob_post_Constructor.prototype.RegisterPanel = function (id) {
    if (this.panels.indexOf(id) < 0) this.panels.push(id);
};

// Calls the page method eventName with the parameters added so far; without a callback when sync,
// it waits and returns the method's value.
ob_post_Constructor.prototype.post = function (url, eventName, callback, sync) {
    var params = this.params, panels = [], suffix = "", i, xml;
    var vs = document.getElementById("__VIEWSTATE_ID");
    this.params = [];
    if (vs) params.push(["__VIEWSTATE_ID", vs.value]);
    if (eventName == "UpdatePanel") {
        for (i = 0; i < params.length; i++) if (params[i][0] == "panelId") suffix = params[i][1];
        for (i = 0; i < params.length && params[i][0] != "containerId"; i++);
        if (i == params.length) params.push(["containerId", suffix]);
        panels.push(suffix);
    } else if (eventName == "UpdateAllPanels") {
        for (i = 0; i < this.panels.length; i++) {
            var p = document.getElementById(this.panels[i]);
            if (p && p.getAttribute("RenderWithAll") != "false") panels.push(this.panels[i]);
        }
    }
    xml = '<ob_post eventname="' + ob_post_escape(eventName) + '">';
    for (i = 0; i < params.length; i++)
        xml += '<param name="' + ob_post_escape(params[i][0]) + '"' + (params[i][1] == null ? ' isnull="true" />' : ">" + ob_post_toXml(params[i][1]) + "</param>");
    xml += "</ob_post>";
    return this.send(url || this.serverFileName, xml, false, suffix, panels, callback, sync);
};

// Posts the form of submitter (a button, or the page's form) as a postback whose answer updates panelId.
ob_post_Constructor.prototype.postForm = function (panelId, submitter, callback) {
    var form = (submitter && submitter.form) || document.forms[0], data = new FormData(form);
    if (submitter && submitter.name) data.append(submitter.name, submitter.value);
    data.append("ob_post_callbackPanelId", panelId);
    return this.send(form.action, new URLSearchParams(data), true, "", [panelId], callback, false);
};

ob_post_Constructor.prototype.send = function (url, body, form, suffix, panels, callback, sync) {
    var xhr = new XMLHttpRequest(), self = this, req_id = ++this.requests, result = null, i;
    xhr.open("POST", url, !sync);
    xhr.setRequestHeader("OBPostReq", "true");
    if (form) xhr.setRequestHeader("OBPostFormReq", "true");
    else xhr.setRequestHeader("Content-Type", "text/xml; charset=utf-8");
    if (sync) xhr.setRequestHeader("OBPostSync", "true");
    if (this.csrfCheck) {
        document.cookie = "OBPostCookie" + suffix + "=" + this.token + "; path=/";
        xhr.setRequestHeader("OBPostCookie" + suffix, this.token);
    }
    for (i = 0; i < panels.length; i++) ob_post_loading(panels[i], true);
    var done = function () {
        for (i = 0; i < panels.length; i++) ob_post_loading(panels[i], false);
        result = self.apply(xhr, callback, req_id);
    };
    if (sync) {
        xhr.send(body);
        done();
        return result;
    }
    xhr.timeout = this.timeout;
    xhr.onload = xhr.onerror = xhr.ontimeout = done;
    xhr.send(body);
};

// Runs each <pbext> section's script with response and req_id in scope: the before-load section
// first (its data is the method's value), then panel updates, then the on-load section (e="1").
ob_post_Constructor.prototype.apply = function (xhr, callback, req_id) {
    var root = xhr.responseXML && xhr.responseXML.documentElement, result = null, allow = true, i;
    this.error = null;
    if (!root || root.nodeName != "pbres") {
        ob_post_ThrowException("RequestFailed", xhr.status + " " + xhr.statusText);
        return null;
    }
    var sections = ob_post_children(root), onLoad = [];
    for (i = 0; i < sections.length; i++)
        if (sections[i].getAttribute("e") == "1") onLoad.push(sections.splice(i--, 1)[0]);
    sections = sections.concat(onLoad);
    for (i = 0; i < sections.length; i++) {
        var script = sections[i].getElementsByTagName("script")[0];
        var response = { content: ob_post_data(sections[i].getElementsByTagName("data")[0]), allowReturn: true, funcToExec: callback };
        if (i == 0) result = response.content;
        if (script && script.textContent) new Function("response", "req_id", script.textContent)(response, req_id);
        if (!response.allowReturn) allow = false;
    }
    if (window.ob_ScriptToRegister) window.ob_ScriptToRegister();
    if (this.error || !allow) return null;
    if (callback) callback(result);
    return result;
};

ob_post_Constructor.prototype.register_script = function (key, src) {
    if (this.registered[key]) return;
    this.registered[key] = true;
    ob_post_addElements([["t", ["", src, ""]]], null, document.getElementsByTagName("head")[0]);
};

ob_post_Constructor.prototype.register_style = function (key, href) {
    if (this.registered[key]) return;
    this.registered[key] = true;
    ob_post_addElements([["l", ["text/css", "stylesheet", "", href]]], null, document.getElementsByTagName("head")[0]);
};

// The body of each generated [JSVisible] stub: arguments by position, a trailing function is the callback.
function ob_post_sp(method, names, args) {
    var n = args.length, callback = n && typeof args[n - 1] == "function" ? args[--n] : null;
    for (var i = 0; i < names.length && i < n; i++) ob_post.AddParam(names[i], args[i]);
    return ob_post.post(null, method, callback, !callback);
}

function ob_post_escape(s) {
    return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/"/g, "&quot;");
}

// A value as the server's CallbackData reads it: a CDATA, or a collection element of items (named for objects).
function ob_post_toXml(v) {
    if (typeof v != "object") return "<![CDATA[" + v + "]]>";
    var xml = "<c>", k;
    for (k in v) {
        if (!v.hasOwnProperty(k)) continue;
        xml += "<i" + (v instanceof Array ? "" : ' name="' + ob_post_escape(k) + '"') + ">" + (v[k] == null ? "" : ob_post_toXml(v[k])) + "</i>";
    }
    return xml + "</c>";
}

function ob_post_children(node) {
    var list = [];
    for (var n = node.firstChild; n; n = n.nextSibling) if (n.nodeType == 1) list.push(n);
    return list;
}

// <data type="s|n|b|c"> (or isNull) into a JS value; collections with named items become objects.
function ob_post_data(d) {
    if (!d || d.getAttribute("isNull") == "true") return null;
    var type = d.getAttribute("type");
    return type == "c" ? ob_post_value(ob_post_children(d)[0]) : ob_post_value(d, type);
}

function ob_post_value(n, type) {
    type = type || n.nodeName;
    if (n.getAttribute("isNull") == "true") return null;
    if (type == "n") return parseFloat(n.textContent);
    if (type == "b") return n.textContent.toLowerCase() == "true";
    if (type != "c") return n.textContent;
    var items = ob_post_children(n), named = items.length && items[0].getAttribute("name") != null, r = named ? {} : [];
    for (var i = 0; i < items.length; i++) {
        if (named) r[items[i].getAttribute("name")] = ob_post_value(items[i]);
        else r.push(ob_post_value(items[i]));
    }
    return r;
}

function ob_post_ThrowException(type, message) {
    message = String(message).replace(/\\(.)/g, function (m, c) { return c == "r" ? "\r" : c == "n" ? "\n" : c; });
    ob_post.error = [type, message];
    if (ob_post.showErrors) alert(type + ": " + message);
    if (ob_post.throwExceptions) throw new Error(type + ": " + message);
}

// Shows a panel's Loading content instead of its Content while a request for it runs, and back.
function ob_post_loading(id, on) {
    var p = document.getElementById(id), c = document.getElementById(id + "_Content"), l = document.getElementById(id + "_Loading");
    if (!p || !c || !l || (on && p.getAttribute("ShowLoading") == "false")) return;
    c.style.display = on ? "none" : "";
    l.style.display = on ? "" : "none";
}

// content = [html with <span id="obpb_..."> placeholders, elements]: into id_Content (or the element id).
function ob_post_updatePanel(content, id, apply, finish, req_id) {
    var p = document.getElementById(id), target = document.getElementById(id + "_Content") || p;
    if (apply && target) {
        if (p && p.getAttribute("onunload")) new Function(p.getAttribute("onunload")).call(p);
        target.innerHTML = content[0];
        ob_post_addElements(content[1], target.querySelectorAll("span[id^=obpb_]"), null);
    }
    ob_post_loading(id, false);
}

function ob_post_addContentToPageSection(content, section, req_id) {
    var parent = document.getElementsByTagName(section)[0];
    if (/\S/.test(content[0])) parent.insertAdjacentHTML("beforeend", content[0]);
    ob_post_addElements(content[1], null, parent);
}

// Elements ["t",[language,src,code]], ["s",[type,media,title,css]], ["l",[type,rel,title,href]]
// put in place of their placeholders (or into parent) in order; a script file is loaded before the next runs.
function ob_post_addElements(list, placeholders, parent, from) {
    var names = { t: ["language", "src"], s: ["type", "media", "title"], l: ["type", "rel", "title", "href"] };
    for (var i = from || 0; i < list.length; i++) {
        var kind = list[i][0], a = list[i][1], tag = { t: "script", s: "style", l: "link" }[kind];
        var el = document.createElement(tag), wait = kind == "t" && a[1];
        for (var j = 0; j < names[kind].length; j++) if (a[j]) el.setAttribute(names[kind][j], a[j]);
        if (kind == "t" && !wait) el.text = a[2];
        if (kind == "s") el.appendChild(document.createTextNode(a[3]));
        if (wait) el.onload = el.onerror = function () { ob_post_addElements(list, placeholders, parent, i + 1); };
        if (placeholders && placeholders[i]) placeholders[i].parentNode.replaceChild(el, placeholders[i]);
        else (parent || document.getElementsByTagName("head")[0]).appendChild(el);
        if (wait) return;
    }
}

function ob_post_createHiddenField(name, value) {
    var f = document.createElement("input");
    f.type = "hidden";
    f.name = f.id = name;
    f.value = value;
    (document.forms[0] || document.body).appendChild(f);
}

function ob_post_setPageViewStateId(id) {
    var f = document.getElementById("__VIEWSTATE_ID");
    if (f) f.value = id;
    else ob_post_createHiddenField("__VIEWSTATE_ID", id);
}

function ob_post_setValue(id, value) {
    var el = document.getElementById(id);
    if (el) el.value = value;
}

// seconds "" = a cookie for the browser session.
function ob_post_createCookie(name, value, seconds) {
    document.cookie = name + "=" + value + "; path=/" + (seconds === "" ? "" : "; expires=" + new Date(new Date().getTime() + seconds * 1000).toUTCString());
}

var ob_post_timers = {};

// code is evaluated every interval ms; when it names a function, that function is called.
function ob_post_createTimer(id, code, interval) {
    ob_post_cancelTimer(id);
    ob_post_timers[id] = setInterval(function () {
        var f = (0, eval)(code);
        if (typeof f == "function") f();
    }, interval);
}

function ob_post_cancelTimer(id) {
    clearInterval(ob_post_timers[id]);
    delete ob_post_timers[id];
}
