// Stand-in for a Delta 5 race timer (the FPV lap timer's socket.io 2 server) that the Delta5
// decoder dials at http://ip:5000. It answers get_version, get_timestamp and get_settings through
// the client's acknowledgement, acknowledges the set_* requests with their *_set events, sends a
// heartbeat with each node's RSSI every second, and emits pass_record for every line given on
// standard input: {"node": 0, "timestamp": 1234600} (timestamp in milliseconds of the timer's clock).
// Usage: node delta5-timer.js [port] [frequency ...]   (defaults: 5000, 5658 5695 5732 5769)
'use strict';

const http = require('http');
const readline = require('readline');
const socketio = require('socket.io');

const port = parseInt(process.argv[2] || '5000', 10);
const frequencies = process.argv.length > 3 ? process.argv.slice(3).map(Number) : [5658, 5695, 5732, 5769];
const started = Date.now();

const settings = {
  calibration_threshold: 95,
  calibration_offset: 8,
  trigger_threshold: 40,
  nodes: frequencies.map(frequency => ({ frequency: frequency, current_rssi: 0, trigger_rssi: 0 }))
};

// The decoder sends its requests as JSON text.
function parse(data) {
  return typeof data === 'string' ? JSON.parse(data) : data;
}

function now() {
  return Date.now() - started;
}

const server = http.createServer();
const io = socketio(server, { transports: ['websocket'] });

io.on('connection', socket => {
  socket.on('get_version', ack => ack && ack({ major: 1, minor: 0 }));
  socket.on('get_timestamp', ack => ack && ack({ timestamp: now() }));
  socket.on('get_settings', ack => ack && ack(settings));

  socket.on('set_frequency', data => {
    const request = parse(data);
    settings.nodes[request.node].frequency = request.frequency;
    io.emit('frequency_set', { node: request.node, frequency: request.frequency });
  });
  socket.on('set_calibration_threshold', data => {
    settings.calibration_threshold = parse(data).calibration_threshold;
    io.emit('calibration_threshold_set', { calibration_threshold: settings.calibration_threshold });
  });
  socket.on('set_calibration_offset', data => {
    settings.calibration_offset = parse(data).calibration_offset;
    io.emit('calibration_offset_set', { calibration_offset: settings.calibration_offset });
  });
  socket.on('set_trigger_threshold', data => {
    settings.trigger_threshold = parse(data).trigger_threshold;
    io.emit('trigger_threshold_set', { trigger_threshold: settings.trigger_threshold });
  });
  socket.on('set_trigger_rssi', data => {
    const request = parse(data);
    settings.nodes[request.node].trigger_rssi = request.trigger_rssi;
    io.emit('trigger_rssi_set', { node: request.node, trigger_rssi: request.trigger_rssi });
  });
  socket.on('capture_trigger_rssi', data => {
    const node = settings.nodes[parse(data).node];
    node.trigger_rssi = node.current_rssi;
    io.emit('trigger_rssi_set', { node: parse(data).node, trigger_rssi: node.trigger_rssi });
  });
  socket.on('reset_auto_calibration', () => {});

  console.log('connected');
});

setInterval(() => {
  io.emit('heartbeat', { current_rssi: settings.nodes.map(node => node.current_rssi) });
}, 1000);

readline.createInterface({ input: process.stdin }).on('line', line => {
  if (!line.trim()) {
    return;
  }
  const pass = JSON.parse(line);
  io.emit('pass_record', { node: pass.node, frequency: settings.nodes[pass.node].frequency, timestamp: pass.timestamp });
}).on('close', () => process.exit(0));

server.listen(port, '127.0.0.1', () => console.log('listening ' + port));
