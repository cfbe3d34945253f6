// Client of the WebSocket multiplexer: several child channels over one socket.
// Sends {cmd, chan, data}; the server answers a child's messages as "chan>message" and its close as "!chan code reason".
function ChannelSocket(url, openCommand) {
  var ws = new WebSocket(url), channels = {}, queue = [];
  ws.onopen = function () { queue.forEach(function (m) { ws.send(m); }); queue = null; };
  ws.onmessage = function (e) {
    var m = /^(\d+)>([\s\S]*)$/.exec(e.data), c = /^!(\d+) /.exec(e.data);
    if (m && channels[m[1]]) channels[m[1]].onmessage(m[2]);
    else if (c && channels[c[1]]) { var ch = channels[c[1]]; delete channels[c[1]]; if (ch.onclose) ch.onclose(); }
  };
  function send(o) { var s = JSON.stringify(o); if (queue) queue.push(s); else ws.send(s); }
  return {
    open: function (chan, path, onmessage, onclose) { channels[chan] = { onmessage: onmessage, onclose: onclose }; send({ cmd: openCommand, chan: chan, data: path }); },
    send: function (chan, data) { send({ chan: chan, data: data }); },
    close: function (chan) { send({ cmd: "CloseChildWebSocket", chan: chan }); }
  };
}
