// Client half of the SlideMenu control: the server writes the menu's divs, then calls
// new SlideMenu(...) and f_<id>(), which hooks the items' events to the methods below.
// Markup: #<id> holds parent divs, each followed by a box __<parentId> holding its child divs.
function SlideMenu(id, selectedId, speed, keepExpanded, cssParent, cssParentOver, cssParentSelected,
    cssChild, cssChildOver, cssChildSelected, cssMenu, cssChildrenBox, imgParent, imgParentOver,
    imgParentSelected, imgChild, imgChildOver, imgChildSelected, cssImgParent, cssImgChild, height,
    minChildrenHeight, scrollPosition, allExpanded) {
    this.id = id;
    this.selected = selectedId; // selected child
    this.parent = null;         // selected parent
    this.speed = speed;
    this.keepExpanded = keepExpanded;
    // by mode: 0 parent, 1 parent over, 2 parent selected, 3 child, 4 child over, 5 child selected
    this.css = [cssParent, cssParentOver, cssParentSelected, cssChild, cssChildOver, cssChildSelected];
    this.img = [imgParent, imgParentOver, imgParentSelected, imgChild, imgChildOver, imgChildSelected];
    this.cssImg = [cssImgParent, cssImgChild];
    this.cssMenu = cssMenu;
    this.cssBox = cssChildrenBox;
    this.height = height;
    this.minHeight = minChildrenHeight;
    this.allExpanded = allExpanded;
    this.functions = {};
}

// Gives an item the class and image of its mode; with flag, a selected item keeps its selected look.
SlideMenu.prototype.mouseOverOutSelected = function (itemId, mode, flag) {
    var o = document.getElementById(itemId), i = document.getElementById("__i" + itemId);
    if (!o) return;
    if (flag && (itemId == this.selected || itemId == this.parent)) mode = mode < 3 ? 2 : 5;
    if (this.css[mode] != null) o.className = this.css[mode];
    if (i) {
        if (this.cssImg[mode < 3 ? 0 : 1] != null) i.className = this.cssImg[mode < 3 ? 0 : 1];
        if (this.img[mode] != null) i.src = this.img[mode];
    }
};

// Keeps an item's own onclick (OnClientClick, postback) to run after the menu's handling.
SlideMenu.prototype.addFunction = function (fn, itemId) {
    this.functions[itemId] = fn;
};

SlideMenu.prototype.getFunction = function (itemId) {
    var fn = this.functions[itemId], o = document.getElementById(itemId);
    return function () { return fn.call(o); };
};

SlideMenu.prototype.boxes = function () {
    var m = document.getElementById(this.id), r = [], i;
    for (i = 0; i < m.childNodes.length; i++)
        if (m.childNodes[i].id.substring(0, 2) == "__") r.push(m.childNodes[i]);
    return r;
};

// Slides a children box open (to its children's height, at most Height when set, at least
// MinimumChildrenHeight) or closed, Speed pixels a step; at once when now is set or Speed is 0.
SlideMenu.prototype.slide = function (box, open, now) {
    var me = this, h = box.offsetHeight, to = 0, step = (now || this.speed <= 0) ? 1e6 : this.speed;
    if (open) {
        to = box.scrollHeight;
        if (this.height > 0 && to > this.height) to = this.height;
        if (to < this.minHeight) to = this.minHeight;
    }
    box.open = open;
    box.style.overflow = "hidden";
    clearInterval(box.timer);
    function move() {
        h = open ? Math.min(h + step, to) : Math.max(h - step, to);
        box.style.height = h + "px";
        if (h != to) return;
        clearInterval(box.timer);
        if (open) box.style.overflow = "auto";
    }
    move();
    if (h != to) box.timer = setInterval(move, 10);
};

SlideMenu.prototype.parentClick = function (parentId) {
    var box = document.getElementById("__" + parentId), old = this.parent, b = this.boxes(), i;
    this.parent = parentId;
    if (old && old != parentId) this.mouseOverOutSelected(old, 0, true);
    this.mouseOverOutSelected(parentId, 2, false);
    for (i = 0; i < b.length; i++) {
        if (b[i] == box) this.slide(box, !box.open);
        else if (!this.keepExpanded && b[i].open) this.slide(b[i], false);
    }
};

// Selects a child and writes it into the hidden field the server reads (SelectedId).
SlideMenu.prototype.saveHidden = function (childId) {
    var old = this.selected, h = document.getElementById("h_" + this.id);
    this.selected = childId;
    if (old && old != childId) this.mouseOverOutSelected(old, 3, true);
    this.mouseOverOutSelected(childId, 5, false);
    if (h) h.value = childId;
};

SlideMenu.prototype.buildMenu = function () {
    var m = document.getElementById(this.id), i, j, o, a;
    if (this.cssMenu != null) m.className = this.cssMenu;
    for (i = 0; i < m.childNodes.length; i++) {
        o = m.childNodes[i];
        if (o.id.substring(0, 2) == "__") {
            if (this.cssBox != null) o.className = this.cssBox;
            for (j = 0; j < o.childNodes.length; j++)
                if (o.childNodes[j].id == this.selected) this.parent = o.id.substring(2);
        } else {
            // a click on the parent's link reaches the parent's own handler anyway; a link without URL does nothing
            a = o.firstChild;
            a.onclick = null;
            if (!a.getAttribute("href")) a.removeAttribute("href");
            if (o.id == this.selected) { this.parent = o.id; this.selected = null; }
        }
    }
    for (i = 0; i < m.childNodes.length; i++) {
        o = m.childNodes[i];
        if (o.id.substring(0, 2) == "__") {
            for (j = 0; j < o.childNodes.length; j++) this.mouseOverOutSelected(o.childNodes[j].id, 3, true);
            this.slide(o, this.allExpanded || o.id == "__" + this.parent, true);
        } else this.mouseOverOutSelected(o.id, 0, true);
    }
    m.style.visibility = "visible";
};

SlideMenu.prototype.collapseAll = function () {
    var b = this.boxes(), i;
    for (i = 0; i < b.length; i++) this.slide(b[i], false, true);
};

SlideMenu.prototype.SafeAddOnload = function (fn, obj) {
    if (document.readyState == "complete") fn.call(obj);
    else window.addEventListener("load", function () { fn.call(obj); }, false);
};
