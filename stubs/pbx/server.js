// Stands in for the phone server (PBX) the dialer talks to over socket.io.
const fs = require('fs');
const path = require('path');
const http = require('http');
const readline = require('readline');
const { Server } = require('socket.io');

const port = Number(process.env.PBX_PORT || 3031);

// extension -> { name, password, status, peer, sockets }
const extensions = new Map();
for (const e of JSON.parse(fs.readFileSync(path.join(__dirname, 'extensions.json'), 'utf8'))) {
  extensions.set(String(e.Extension), { name: e.Name, password: e.Password, status: 'NotInUse', peer: null, sockets: new Set() });
}

const httpServer = http.createServer();
const io = new Server(httpServer, { allowEIO3: true });
let channelCount = 0;

// The client reads every message with data.ToString(): objects go out as a string of JSON.
function send(target, event, payload) {
  const data = typeof payload === 'string' ? payload : JSON.stringify(payload);
  console.log(`send ${event} ${data}`);
  target.emit(event, data);
}

function sendToExtension(ext, event, payload) {
  const e = extensions.get(ext);
  if (!e || e.sockets.size === 0) return;
  send(io.to([...e.sockets]), event, payload);
}

function setStatus(ext, status) {
  const e = extensions.get(ext);
  if (e) e.status = status;
  send(io, 'Phone_ExtensionStatus', { ObjectName: ext, Status: status, ExtensionName: e ? e.name : null });
}

function ring(ext, number, name) {
  sendToExtension(ext, 'Phone_CallStatus', { Event: 'Dial', SubEvent: 'Begin', DialString: ext, CallerIdNum: number, CallerIdName: name || number });
  const e = extensions.get(ext);
  if (e) e.peer = number;
  setStatus(ext, 'Ringing');
}

io.on('connection', (socket) => {
  let me = null;
  console.log(`connection ${socket.id}`);

  socket.on('Phone_Login', (data) => {
    console.log(`recv Phone_Login ${data}`);
    let credentials;
    try {
      credentials = typeof data === 'string' ? JSON.parse(data) : data;
    } catch (err) {
      send(socket, 'Phone_LoginResult', 'Bad login message');
      return;
    }
    const ext = String(credentials.Username);
    const e = extensions.get(ext);
    if (!e) {
      send(socket, 'Phone_LoginResult', `Unknown extension ${ext}`);
    } else if (e.password !== credentials.Password) {
      send(socket, 'Phone_LoginResult', `Wrong password for extension ${ext}`);
    } else {
      if (me) extensions.get(me).sockets.delete(socket.id);
      me = ext;
      e.sockets.add(socket.id);
      send(socket, 'Phone_LoginResult', 'OK');
    }
  });

  socket.on('Phone_Dial', (data) => {
    console.log(`recv Phone_Dial ${data}`);
    if (!me || !data) return;
    const called = String(data);
    extensions.get(me).peer = called;
    setStatus(me, 'InUse');
    const e = extensions.get(called);
    if (e && e.sockets.size > 0) ring(called, me, extensions.get(me).name);
  });

  socket.on('Phone_ExtensionChecking', () => {
    console.log('recv Phone_ExtensionChecking');
    for (const [ext, e] of extensions) {
      send(socket, 'Phone_ExtensionStatus', { ObjectName: ext, Status: e.status, ExtensionName: e.name });
    }
  });

  socket.on('Phone_ExtensionStatusChecking', () => {
    console.log('recv Phone_ExtensionStatusChecking');
    for (const [ext, e] of extensions) {
      send(socket, 'Phone_CallStatus', { Event: 'ExtensionStatus', Exten: ext, Status: e.status });
    }
  });

  socket.on('disconnect', () => {
    if (me) extensions.get(me).sockets.delete(socket.id);
  });
});

// Commands on standard input, one per line.
readline.createInterface({ input: process.stdin }).on('line', (line) => {
  const [command, ext, ...rest] = line.trim().split(/\s+/);
  const e = extensions.get(ext);
  if (command === 'ring' && rest.length > 0) {
    ring(ext, rest[0], rest.slice(1).join(' '));
  } else if (command === 'answer') {
    send(io, 'Phone_CallStatus', { Event: 'Link', ConnectedLineNum: ext, CallerIdNum: e ? e.peer : null });
    setStatus(ext, 'InUse');
    if (e && extensions.has(e.peer)) setStatus(e.peer, 'InUse');
  } else if (command === 'hangup') {
    const peer = e ? e.peer : null;
    if (e) e.peer = null;
    setStatus(ext, 'NotInUse');
    if (extensions.has(peer)) {
      extensions.get(peer).peer = null;
      setStatus(peer, 'NotInUse');
    }
  } else if (command === 'status' && rest.length > 0) {
    setStatus(ext, rest[0]);
  } else if (command === 'meetme' && ext) {
    channelCount++;
    send(io, 'Phone_CallStatus', { Event: 'MeetMeJoin', BridgedChannel: `PJSIP/${ext}-${String(channelCount).padStart(8, '0')}` });
    setStatus(ext, 'InUse');
  } else if (command) {
    console.error(`unknown command: ${line}`);
  }
});

httpServer.listen(port, '127.0.0.1', () => console.log(`listening ${port}`));
