/*
 * Serves one fixed HTML page at /Editor; the designer's web view loads it, calls its script
 * functions to show a panel and its selection, and receives the user's clicks as posted messages.
 * TryHandleAsync is one link in a chain of request handlers. It claims only the /Editor path, and
 * for that path it always answers, either with the page or with 401, and closes the response
 * itself. Whether the page is served depends on the server's current session, not on anything the
 * request carries.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DorroFen;

namespace BOSServer.Web
{
    /// <summary>
    /// The theme designer's editor page (038 ThemeEditorWeb loads `&lt;server&gt;/Editor` in its web view),
    /// for a session of an enabled administrator (else 401). The designer hands the page a panel
    /// (EditPanel: the panel serialized, its node path) and a control again (RepaintControl); the page
    /// draws each control as a box at its location and size, outlines the selected ones and sends the
    /// designer the user's clicks (SelectedControl, RightClick, DoubleClick) through the web view.
    /// </summary>
    public class EditorService
    {
        private const string Address = "/Editor";

        /// <summary>
        /// The page is the same for every request. Its script walks every nested object and array
        /// of the panel JSON. Any object with a string ID, Location and Size counts as a control,
        /// except ID '0', which RepaintControl treats as the whole panel. Each control becomes an
        /// absolute box on one canvas. A click sends the control's ID. A Ctrl+click sends the
        /// current selection plus that ID, comma-joined. A click on empty page sends an empty
        /// string. Outlines change only when the designer calls RefreshOverlaySelectedObjects.
        /// Messages are JSON {Function, Data}, and nothing is sent outside a WebView2 host.
        /// </summary>
        private const string Page = @"<!DOCTYPE html>
<html>
<head>
<meta charset=""utf-8"">
<title>bOS theme editor</title>
<style>
body { margin: 0; font-family: sans-serif; }
#canvas { position: relative; }
.control { position: absolute; box-sizing: border-box; border: 1px solid #888; background: #eee; overflow: hidden; font-size: 12px; }
.selected { outline: 2px solid #06c; }
.holder { outline: 2px dashed #c60; }
</style>
<script>
var panel = null, panelPath = '', selected = [];
function send(name, data) {
  if (window.chrome && window.chrome.webview) window.chrome.webview.postMessage(JSON.stringify({ Function: name, Data: data }));
}
function isControl(o) { return o && typeof o === 'object' && typeof o.ID === 'string' && o.Location && o.Size; }
function controlsOf(o, list) {
  if (Array.isArray(o)) { o.forEach(function (x) { controlsOf(x, list); }); }
  else if (o && typeof o === 'object') {
    if (isControl(o) && o.ID !== '0') list.push(o);
    Object.keys(o).forEach(function (k) { controlsOf(o[k], list); });
  }
  return list;
}
function draw() {
  var canvas = document.getElementById('canvas');
  canvas.innerHTML = '';
  if (!panel) return;
  controlsOf(panel, []).forEach(function (c) {
    var box = document.createElement('div');
    box.className = 'control';
    box.id = 'c' + c.ID;
    box.style.left = c.Location.X + 'px';
    box.style.top = c.Location.Y + 'px';
    box.style.width = c.Size.Width + 'px';
    box.style.height = c.Size.Height + 'px';
    box.textContent = c.Text || c.Name || '';
    box.onclick = function (e) { e.stopPropagation(); send('SelectedControl', e.ctrlKey ? selected.concat([c.ID]).join(',') : c.ID); };
    box.ondblclick = function (e) { e.stopPropagation(); send('DoubleClick', c.ID); };
    box.oncontextmenu = function (e) { e.preventDefault(); send('RightClick', c.ID); };
    canvas.appendChild(box);
  });
  RefreshOverlaySelectedObjects(selected);
}
function EditPanel(json, path) { panel = JSON.parse(json); panelPath = path; selected = []; draw(); }
function replace(o, id, control) {
  if (Array.isArray(o)) { for (var i = 0; i < o.length; i++) { if (isControl(o[i]) && o[i].ID === id) { o[i] = control; return true; } if (replace(o[i], id, control)) return true; } }
  else if (o && typeof o === 'object') { for (var k in o) { if (replace(o[k], id, control)) return true; } }
  return false;
}
function RepaintControl(id, json) { if (panel) { var c = JSON.parse(json); if (id === '0') panel = c; else replace(panel, id, c); draw(); } }
function RefreshOverlaySelectedObjects(ids) {
  selected = ids || [];
  Array.prototype.forEach.call(document.querySelectorAll('.control'), function (b) { b.classList.toggle('selected', selected.indexOf(b.id.substring(1)) >= 0); });
}
function RefreshOverlaySelectedObjects2(ids, direction) { RefreshOverlaySelectedObjects(ids); }
function DeleteSelected() { RefreshOverlaySelectedObjects([]); DrawHolderFrame(null); }
function DrawHolderFrame(id) { Array.prototype.forEach.call(document.querySelectorAll('.control'), function (b) { b.classList.toggle('holder', b.id === 'c' + id); }); }
function GetPageScroll() { return JSON.stringify({ Scrollable: false, MoveCount: 0, NumOfColumns: 0, CtrlCountOnePanel: 0 }); }
function GetCanvasProjection() { return JSON.stringify({ X: 0, Y: 0, Scale: 1, DevicePixelRatio: window.devicePixelRatio || 1 }); }
function ScrollLeft() { window.scrollBy(-100, 0); }
function ScrollRight() { window.scrollBy(100, 0); }
function ScrollFrameUp(id) { scrollFrame(id, 0, -100); }
function ScrollFrameDown(id) { scrollFrame(id, 0, 100); }
function ScrollFrameLeft(id) { scrollFrame(id, -100, 0); }
function ScrollFrameRight(id) { scrollFrame(id, 100, 0); }
function scrollFrame(id, x, y) { var b = document.getElementById('c' + id); if (b) b.scrollBy(x, y); }
</script>
</head>
<body onclick=""send('SelectedControl', '')"">
<div id=""canvas""></div>
</body>
</html>
";

        private readonly Server mServer;

        /// <summary>
        /// Keeps the server only to read its current session on each request.
        /// </summary>
        public EditorService(Server server)
        {
            mServer = server;
        }

        /// <summary>Answers the request when it is this service's; false leaves it to others.</summary>
        public async Task<bool> TryHandleAsync(HttpListenerContext context)
        {
            // The path is compared without its trailing slash and ignoring case. So /Editor,
            // /editor/ and /Editor?x=1 all match, since AbsolutePath leaves out the query, while
            // /Editor/x does not.
            if (!string.Equals(context.Request.Url.AbsolutePath.TrimEnd('/'), Address, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            HttpListenerResponse response = context.Response;
            // This reads the server's current session rather than anything in this request. A
            // missing session, a disabled user or any privilege other than Administrator all fall
            // through to 401.
            if (mServer.CurrentSession?.User is User user && user.Enabled && user.Privileges == BOSCommon.Data.UserType.Administrator)
            {
                // ContentLength64 is set from the encoded byte count, not the string length, and
                // before the body is written.
                byte[] body = Encoding.UTF8.GetBytes(Page);
                response.ContentType = "text/html; charset=utf-8";
                response.ContentLength64 = body.Length;
                await response.OutputStream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
            }
            else
            {
                // The 401 goes out with an empty body.
                response.StatusCode = 401;
            }

            // Closing sends the response on both branches, so the context is finished once this
            // method returns.
            response.Close();
            // Returns true even after a 401, so no later handler sees an /Editor request.
            return true;
        }
    }
}
