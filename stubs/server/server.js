// A plain stand-in of the game server and the chain, for running the client locally.
// It is NOT the real server: all state lives in memory, seeded from a JSON file, and nothing is
// persisted, mailed or mined. It follows what the client's code sends and reads, nothing more.
// Usage: node server.js <port> <seed.json>   (port 0 = a free port; binds 127.0.0.1)
'use strict';
const http = require('http');
const fs = require('fs');
const crypto = require('crypto');
const { Server } = require('socket.io');
const { ethers } = require('ethers');

const port = Number(process.argv[2] || 0);
const seedPath = process.argv[3] || require('path').join(__dirname, 'seed.json');
const seed = JSON.parse(fs.readFileSync(seedPath, 'utf8'));
const log = (...a) => console.log(...a);

// ---------------------------------------------------------------- state
const TYPES = ['ROCK', 'PAPER', 'SCISSOR'];
const users = (seed.users || []).map(u => ({
  username: u.username, email: String(u.email).toLowerCase(), password: String(u.password).toLowerCase(),
  wallet: u.wallet || '', stars: Number(u.stars || 0),
  cards: { ROCK: [...((u.cards || {}).ROCK || [])], PAPER: [...((u.cards || {}).PAPER || [])], SCISSOR: [...((u.cards || {}).SCISSOR || [])] },
  usedCards: [...(u.usedCards || [])],
}));
const listings = seed.listings || [];
const chainSeed = seed.chain || {};
const chain = {
  chainId: BigInt(chainSeed.chainId || 1337),
  supplyEachToken: BigInt(chainSeed.supplyEachToken || 0),
  season: Number(chainSeed.season || 1),
  minted: JSON.parse(JSON.stringify(chainSeed.minted || {})),
  balances: new Map(Object.entries(chainSeed.balances || {}).map(([a, v]) => [a.toLowerCase(), BigInt(v)])),
  nonces: new Map(), receipts: new Map(), txs: new Map(), block: 1,
};
const tokens = new Map();        // session token -> username
const resetCodes = new Map();    // email -> 6-digit code
const matches = [];              // match objects, as sent to clients
const matchSide = new Map();     // gameid -> {joined:Set, positions:[{player1,player2}]}
let waitingPublic = null;        // username waiting for a public match

const byName = n => users.find(u => u.username.toLowerCase() === String(n || '').toLowerCase());
const byEmail = e => users.find(u => u.email === String(e || '').toLowerCase());
const byWallet = w => w ? users.find(u => u.wallet && u.wallet.toLowerCase() === String(w).toLowerCase()) : undefined;
const userOfToken = t => (t && tokens.has(String(t))) ? byName(tokens.get(String(t))) : undefined;
const cardCount = u => TYPES.reduce((n, t) => n + u.cards[t].length, 0);
const cardTypeOf = (u, id) => TYPES.find(t => u.cards[t].some(c => Number(c) === Number(id)));
const maxCardId = () => Math.max(0, ...users.flatMap(u => TYPES.flatMap(t => u.cards[t].map(Number))), ...listings.map(l => Number(l.cardid) || 0));

// ---------------------------------------------------------------- HTTP
function readBody(req) {
  return new Promise(resolve => {
    const chunks = [];
    req.on('data', c => chunks.push(c));
    req.on('end', () => resolve(Buffer.concat(chunks).toString('utf8')));
  });
}

function send(res, status, body) {
  const isText = typeof body === 'string';
  res.writeHead(status, { 'Content-Type': isText ? 'text/plain; charset=utf-8' : 'application/json' });
  res.end(isText ? body : JSON.stringify(body));
}

async function onRequest(req, res) {
  const url = new URL(req.url, 'http://127.0.0.1');
  const p = url.pathname.replace(/\/+$/, '') || '/';
  const body = await readBody(req);
  if (req.method === 'POST' && (p === '/' || p === '/rpc')) return rpcHttp(body, res);
  log(`http ${req.method} ${p}`);
  const f = req.method === 'POST' ? Object.fromEntries(new URLSearchParams(body)) : {};   // the client posts urlencoded forms

  if (req.method === 'POST' && p === '/app/signin') {
    const u = byEmail(f.email);
    if (!u || !f.password || String(f.password).toLowerCase() !== u.password) return send(res, 401, { message: 'Invalid email or password' });
    const token = crypto.randomBytes(24).toString('hex');
    tokens.set(token, u.username);
    return send(res, 201, token);
  }
  if (req.method === 'POST' && p === '/app/register/createUser') {
    if (!f.username || !f.email || !f.password) return send(res, 201, { status: 400, response: { message: 'Missing fields' } });
    if (byName(f.username)) return send(res, 201, { status: 400, response: { message: 'Username already taken' } });
    if (byEmail(f.email)) return send(res, 201, { status: 400, response: { message: 'Email already registered' } });
    users.push({ username: String(f.username), email: String(f.email).toLowerCase(), password: String(f.password).toLowerCase(),
      wallet: String(f.publickey || ''), stars: 0, cards: { ROCK: [], PAPER: [], SCISSOR: [] }, usedCards: [] });
    return send(res, 201, { message: 'Signup Successful' });
  }
  if (req.method === 'POST' && p === '/app/register/forgotPassword') {
    const u = byEmail(f.email);
    if (!u) return send(res, 404, { message: 'Email not registered' });
    const code = String(crypto.randomInt(0, 1000000)).padStart(6, '0');
    resetCodes.set(u.email, code);
    log(`reset code for ${u.email}: ${code}`);
    return send(res, 201, { message: 'Reset code sent' });
  }
  if (req.method === 'DELETE' && p === '/app/register/reset') {
    const email = String(req.headers.email || '').toLowerCase();
    const u = byEmail(email);
    const key = String(req.headers.key || '');
    const newPass = String(req.headers.newpass || '');
    if (!u || !newPass || !resetCodes.has(email) || resetCodes.get(email) !== key) return send(res, 400, { message: 'Invalid reset code' });
    resetCodes.delete(email);
    u.password = newPass.toLowerCase();
    return send(res, 201, { message: 'Password reset' });
  }
  if (req.method === 'GET' && p === '/app/bidding/getallItems') return send(res, 200, listings);
  if (req.method === 'GET' && p.startsWith('/app/register/')) {
    const u = byWallet(decodeURIComponent(p.slice('/app/register/'.length)));
    if (!u) return send(res, 404, { message: 'No user with that wallet' });
    return send(res, 200, { stars: u.stars, cards: cardCount(u) });
  }
  return send(res, 404, { message: 'Not found' });
}

// ---------------------------------------------------------------- socket.io /game
const httpServer = http.createServer((req, res) => {
  onRequest(req, res).catch(e => { log('http error', e.message); if (!res.headersSent) send(res, 500, { message: 'error' }); });
});
const io = new Server(httpServer);
const game = io.of('/game');
const socketsOf = new Map();     // username -> Set of sockets

function bind(socket, u) {
  if (socket.data.username && socket.data.username !== u.username) socketsOf.get(socket.data.username)?.delete(socket);
  socket.data.username = u.username;
  if (!socketsOf.has(u.username)) socketsOf.set(u.username, new Set());
  socketsOf.get(u.username).add(socket);
}
const toUser = (name, ev, data) => { for (const s of socketsOf.get(name) || []) s.emit(ev, data); };
const toPlayers = (m, ev, data) => { toUser(m.player1.username, ev, data); toUser(m.player2.username, ev, data); };
const argObj = a => {
  if (typeof a === 'string' && a.trim().startsWith('{')) { try { return JSON.parse(a); } catch (e) { /* keep */ } }
  return a && typeof a === 'object' ? a : {};
};
const findMatch = id => matches.find(m => m.gameid === String(id));
const playerKey = (m, u) => m.player1.username === u.username ? 'player1' : m.player2.username === u.username ? 'player2' : null;
const userView = u => ({ username: u.username, email: u.email, stars: u.stars,
  cards: { ROCK: u.cards.ROCK.map(Number), PAPER: u.cards.PAPER.map(Number), SCISSOR: u.cards.SCISSOR.map(Number) },
  usedCards: u.usedCards.map(Number) });

const TOTAL = 3;
function newMatch(p1, p2) {
  const m = { gameid: crypto.randomUUID(), match_type: 'short', status: 'waiting', player1: { username: p1 }, player2: { username: p2 },
    stars_of_player1: TOTAL, stars_of_player2: TOTAL, Rounds: [], winner: '', TotalRounds: TOTAL, round: 0, start_date: null };
  matches.push(m);
  matchSide.set(m.gameid, { joined: new Set(), positions: [] });
  return m;
}

const BEATS = { ROCK: 'SCISSOR', PAPER: 'ROCK', SCISSOR: 'PAPER' };
function decide(a, b) {                       // 1: a wins, 2: b wins, 0: draw
  if (a === b) return 0;
  if (a === 'NONE') return 2;
  if (b === 'NONE') return 1;
  return BEATS[a] === b ? 1 : BEATS[b] === a ? 2 : 0;
}

game.on('connection', socket => {
  const q = socket.handshake.query || {};
  const u0 = userOfToken(q.token || (socket.handshake.auth || {}).token);
  if (u0) bind(socket, u0);
  log(`socket connect ${u0 ? u0.username : '(no valid token)'}`);
  socket.on('disconnect', () => { if (socket.data.username) socketsOf.get(socket.data.username)?.delete(socket); });

  socket.onAny((ev, ...args) => {
    const a = args[0];
    const o = argObj(a);
    const u = userOfToken(typeof a === 'string' && ev === 'handler' ? a : (o.jwt_token || q.token)) || byName(socket.data.username);
    log(`socket ${ev} ${u ? u.username : '-'}${o.gameid ? ' ' + o.gameid : ''}`);
    try { handle(socket, ev, a, o, u); } catch (e) { log(`socket ${ev} failed: ${e.message}`); }
  });
});

function handle(socket, ev, a, o, u) {
  if (ev === 'server_time') return socket.emit('server_time_response', { date: new Date().toISOString() });
  if (ev === 'handler') {
    const t = typeof a === 'string' && a ? a : (o.token || o.jwt_token || socket.handshake.query.token);
    const hu = userOfToken(t);
    if (!hu) return socket.emit('auth_error', { message: 'Invalid session token' });
    bind(socket, hu);
    return socket.emit('Connection', userView(hu));
  }
  if (!u) return socket.emit('auth_error', { message: 'Invalid session token' });
  bind(socket, u);

  if (ev === 'fetch_match_details') return socket.emit('match_details', matches.filter(m => playerKey(m, u)));
  if (ev === 'logoff') return socket.emit('Disconnect_response', { message: 'Logged off' });
  if (ev === 'Public') {
    if (!waitingPublic || waitingPublic === u.username || !byName(waitingPublic)) { waitingPublic = u.username; return; }
    const m = newMatch(waitingPublic, u.username);
    waitingPublic = null;
    return toPlayers(m, 'new_match_response', m);
  }
  const m = findMatch(o.gameid);
  if (ev === 'leave_match') return socket.emit('leave_match_response', { gameid: o.gameid });
  if (!m) return socket.emit('match_error', { message: 'No such match', gameid: o.gameid });
  const key = playerKey(m, u);
  if (!key) return socket.emit('match_error', { message: 'Not a player of this match', gameid: m.gameid });
  const side = matchSide.get(m.gameid);

  if (ev === 'start_match') {
    // The start that completes the join tells each player the other's name (each starts); any other
    // start answers the sender alone with its own name (it waits, or enters a match both have joined).
    if (side.joined.has(key) || side.joined.add(key).size < 2) return socket.emit('start_match_response', { username: u.username });
    if (m.status === 'waiting') { m.player_joined = true; m.status = 'active'; m.start_date = new Date().toISOString(); }
    const other = m[key === 'player1' ? 'player2' : 'player1'].username;
    socket.emit('start_match_response', { username: other });
    return toUser(other, 'start_match_response', { username: u.username });
  }
  if (ev === 'End_Game') {
    if (m.status !== 'COMPLETED') { m.status = 'aborted'; m.winner = key === 'player1' ? '2' : '1'; }
    return socket.emit('End_Game_response', { gameid: m.gameid });
  }
  if (ev === 'roundetails') {
    const r = m.Rounds[m.round] || {};
    const pos = side.positions[m.round] || {};
    return socket.emit('roundetails_response', { player1: !!r.player1, player2: !!r.player2,
      P1_position: r.player1 ? pos.player1 : -1, P2_position: r.player2 ? pos.player2 : -1 });
  }
  if (ev === 'move') {
    if (m.status !== 'active') return socket.emit('match_error', { message: 'Match is not active', gameid: m.gameid });
    const ri = m.round;
    if (!m.Rounds[ri]) m.Rounds[ri] = {};
    const round = m.Rounds[ri];
    if (round[key]) return socket.emit('move_response', 'You already made your move');
    const none = o.card_number === 'NONE' || o.card_number === undefined || o.card_number === null || Number(o.card_position) === -1;
    const cardNo = none ? -1 : Number(o.card_number);
    round[key] = { card_type: none ? 'NONE' : (cardTypeOf(u, cardNo) || 'NONE'), card_number: cardNo, timestamp: new Date().toISOString() };
    if (!none && !u.usedCards.some(c => Number(c) === cardNo)) u.usedCards.push(cardNo);
    if (!side.positions[ri]) side.positions[ri] = {};
    side.positions[ri][key] = none ? -1 : Number(o.card_position);

    const complete = round.player1 && round.player2;
    if (complete) {
      const w = decide(round.player1.card_type, round.player2.card_type);
      if (w === 1 && m.stars_of_player2 > 0) { m.stars_of_player1++; m.stars_of_player2--; }
      if (w === 2 && m.stars_of_player1 > 0) { m.stars_of_player2++; m.stars_of_player1--; }
      m.round += 1;
      if (m.round >= m.TotalRounds) {
        let w1 = 0, w2 = 0;
        m.Rounds.forEach(r => { const d = decide(r.player1.card_type, r.player2.card_type); if (d === 1) w1++; if (d === 2) w2++; });
        m.winner = w1 > w2 ? '1' : w2 > w1 ? '2' : '0';
        m.status = 'COMPLETED';
        const p1 = byName(m.player1.username), p2 = byName(m.player2.username);
        if (p1) p1.stars += m.stars_of_player1;
        if (p2) p2.stars += m.stars_of_player2;
      }
    }
    const resp = { username: u.username, card_position: none ? -1 : Number(o.card_position) };
    if (none) socket.emit('move_response', resp); else toPlayers(m, 'move_response', resp);
    // A round of two cards ends on the clients through move_response; one with a no-move ends for both through round_results.
    if (complete && (round.player1.card_number === -1 || round.player2.card_number === -1)) toPlayers(m, 'round_results', m);
    return;
  }
  socket.emit('unknown_event', { event: ev });
}

// ---------------------------------------------------------------- chain JSON-RPC
const iface = new ethers.Interface([
  'function transfer(address to, uint256 amount) returns (bool)',
  'function buyCardFromAdmin(uint256 token_type) payable',
  'function supply_of_each_token() view returns (uint256)',
  'function minted_supply_token(uint256 season, uint256 token_type) view returns (uint256)',
  'function available_token_count() view returns (uint256)',
  'event Transfer(address indexed from, address indexed to, uint256 value)',
  'event CardBought(address indexed buyer, uint256 tokenType, uint256 tokenId)',
]);
const hex = v => ethers.toQuantity(BigInt(v));
const GWEI = 1000000000n;
const BASE_FEE = GWEI;
const ZERO_BLOOM = '0x' + '0'.repeat(512);
const blockHash = n => ethers.keccak256(ethers.toBeHex(BigInt(n), 32));
const balanceOf = a => chain.balances.get(String(a).toLowerCase()) || 0n;
const setBalance = (a, v) => chain.balances.set(String(a).toLowerCase(), v);
const selectorOf = data => (data && data.length >= 10 ? data.slice(0, 10).toLowerCase() : null);
const sel = name => iface.getFunction(name).selector;

function blockNumberOf(tag) {
  if (tag === undefined || tag === null || ['latest', 'pending', 'safe', 'finalized'].includes(tag)) return chain.block;
  if (tag === 'earliest') return 0;
  return Math.min(Number(BigInt(tag)), chain.block);
}

// Applies a decoded tx; returns {ok, logs:[{address, topics, data}]}.
function applyTx(tx) {
  const from = tx.from, data = tx.data || '0x', value = tx.value || 0n;
  const s = selectorOf(data);
  if (!s) {
    if (value > balanceOf(from)) return { ok: false };
    setBalance(from, balanceOf(from) - value);
    if (tx.to) setBalance(tx.to, balanceOf(tx.to) + value);
    return { ok: true, logs: [] };
  }
  if (s === sel('transfer')) {
    const [to, amount] = iface.decodeFunctionData('transfer', data);
    const sender = byWallet(from);
    if (!sender || BigInt(sender.stars) < amount) return { ok: false };
    sender.stars -= Number(amount);
    const rcv = byWallet(to);
    if (rcv) rcv.stars += Number(amount);
    const ev = iface.encodeEventLog('Transfer', [from, to, amount]);
    return { ok: true, logs: [{ address: tx.to, ...ev }] };
  }
  if (s === sel('buyCardFromAdmin')) {
    const [tokenType] = iface.decodeFunctionData('buyCardFromAdmin', data);
    const type = TYPES[Number(tokenType) - 1];
    if (!type || value > balanceOf(from)) return { ok: false };
    setBalance(from, balanceOf(from) - value);
    const season = String(chain.season);
    chain.minted[season] = chain.minted[season] || {};
    chain.minted[season][String(tokenType)] = Number(chain.minted[season][String(tokenType)] || 0) + 1;
    const id = maxCardId() + 1;
    const buyer = byWallet(from);
    if (buyer) buyer.cards[type].push(id);
    const ev = iface.encodeEventLog('CardBought', [from, tokenType, id]);
    return { ok: true, logs: [{ address: tx.to, ...ev }] };
  }
  return { ok: false };                       // a call that the stand-in does not carry out fails
}

const gasOf = data => 21000n + BigInt(Math.max(0, ((data || '0x').length - 2) / 2)) * 16n;

function sendRaw(raw) {
  const tx = ethers.Transaction.from(raw);
  if (!tx.from) throw rpcError(-32000, 'transaction is not signed');
  const hash = tx.hash;
  if (chain.receipts.has(hash)) return hash;
  const key = tx.from.toLowerCase();
  chain.nonces.set(key, Math.max((chain.nonces.get(key) || 0) + 1, Number(tx.nonce) + 1));
  const r = applyTx(tx);
  chain.block += 1;
  const n = chain.block, bh = blockHash(n);
  const gasPrice = tx.type === 2 ? (tx.maxFeePerGas < BASE_FEE + tx.maxPriorityFeePerGas ? tx.maxFeePerGas : BASE_FEE + tx.maxPriorityFeePerGas) : (tx.gasPrice || 0n);
  const logs = r.ok ? r.logs.map((l, i) => ({ address: l.address, topics: l.topics, data: l.data, blockNumber: hex(n),
    transactionHash: hash, transactionIndex: '0x0', blockHash: bh, logIndex: hex(i), removed: false })) : [];
  const gasUsed = gasOf(tx.data);
  chain.receipts.set(hash, { transactionHash: hash, transactionIndex: '0x0', blockHash: bh, blockNumber: hex(n), from: tx.from,
    to: tx.to, cumulativeGasUsed: hex(gasUsed), gasUsed: hex(gasUsed), effectiveGasPrice: hex(gasPrice), contractAddress: null,
    logs, logsBloom: ZERO_BLOOM, status: r.ok ? '0x1' : '0x0', type: hex(tx.type || 0) });
  chain.txs.set(hash, { hash, nonce: hex(tx.nonce), blockHash: bh, blockNumber: hex(n), transactionIndex: '0x0', from: tx.from,
    to: tx.to, value: hex(tx.value), gas: hex(tx.gasLimit), gasPrice: hex(gasPrice), input: tx.data, type: hex(tx.type || 0),
    chainId: hex(tx.chainId || chain.chainId), v: hex(tx.signature.v), r: tx.signature.r, s: tx.signature.s });
  log(`chain tx ${hash} from ${tx.from} to ${tx.to} ${r.ok ? 'ok' : 'FAILED'} logs=${logs.length}`);
  return hash;
}

function ethCall(c) {
  const data = (c && (c.data || c.input)) || '0x';
  const s = selectorOf(data);
  if (s === sel('supply_of_each_token')) return iface.encodeFunctionResult('supply_of_each_token', [chain.supplyEachToken]);
  if (s === sel('minted_supply_token')) {
    const [season, type] = iface.decodeFunctionData('minted_supply_token', data);
    const n = (chain.minted[String(season)] || {})[String(type)] || 0;
    return iface.encodeFunctionResult('minted_supply_token', [BigInt(n)]);
  }
  if (s === sel('available_token_count')) return iface.encodeFunctionResult('available_token_count', [BigInt(listings.filter(l => !l.sold).length)]);
  throw rpcError(3, 'execution reverted', '0x');
}

function rpcError(code, message, data) { const e = new Error(message); e.rpc = { code, message, ...(data !== undefined ? { data } : {}) }; return e; }

function rpcMethod(method, params) {
  params = params || [];
  switch (method) {
    case 'eth_chainId': return hex(chain.chainId);
    case 'eth_feeHistory': {
      const count = Math.max(1, Math.min(Number(BigInt(params[0] || 1)), 1024));
      const newest = blockNumberOf(params[1]);
      const pct = params[2] || [];
      return { oldestBlock: hex(Math.max(0, newest - count + 1)), baseFeePerGas: Array(count + 1).fill(hex(BASE_FEE)),
        gasUsedRatio: Array(count).fill(0.5), reward: Array(count).fill(pct.map(() => hex(GWEI))) };
    }
    case 'eth_estimateGas': return hex(gasOf(params[0] && (params[0].data || params[0].input)));
    case 'eth_getTransactionCount': return hex(chain.nonces.get(String(params[0]).toLowerCase()) || 0);
    case 'eth_getBalance': return hex(balanceOf(params[0]));
    case 'eth_call': return ethCall(params[0]);
    case 'eth_sendRawTransaction': return sendRaw(params[0]);
    case 'eth_getTransactionReceipt': return chain.receipts.get(params[0]) || null;
    case 'eth_getTransactionByHash': return chain.txs.get(params[0]) || null;
    default: throw rpcError(-32601, `method ${method} not supported by the stand-in`);
  }
}

function rpcOne(msg) {
  const id = msg && msg.id !== undefined ? msg.id : null;
  log(`rpc ${msg && msg.method}`);
  try { return { jsonrpc: '2.0', id, result: rpcMethod(msg.method, msg.params) }; }
  catch (e) { return { jsonrpc: '2.0', id, error: e.rpc || { code: -32000, message: e.message } }; }
}

function rpcHttp(body, res) {
  let msg;
  try { msg = JSON.parse(body); } catch (e) { return send(res, 200, { jsonrpc: '2.0', id: null, error: { code: -32700, message: 'Parse error' } }); }
  return send(res, 200, Array.isArray(msg) ? msg.map(rpcOne) : rpcOne(msg));
}

// ---------------------------------------------------------------- start
httpServer.listen(port, '127.0.0.1', () => log(`listening on ${httpServer.address().port}`));
