// Stand-in for the game's server (not the real one): the axh*.php HTTP API and the socket.io table
// server in one process, state in memory, answers computed from the requests and a small seed (two
// accounts, zones of each game type with bots seated, banks, mails, history, emoticons, an event, a
// promo). Settings, all from the environment: ADUQ_SERVER_HOST and ADUQ_SERVER_PORT (where it
// listens and what the URLs it hands out point at), ADUQ_AES_KEY (the passphrase of the socket
// payloads' AES key, shared with the client), ADUQ_APP_VERSION (the allowed app version),
// ADUQ_BET_TIME (seconds of betting), ADUQ_REVEAL_DELAY (milliseconds between two cards shown),
// ADUQ_WIN_STAY_TIME (seconds the won chips stay) and ADUQ_PING_TIME_LIMIT (seconds a client waits for
// a keep-alive before it counts the server as lost).
'use strict';
const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');

const HOST = process.env.ADUQ_SERVER_HOST || 'localhost';
const PORT = Number(process.env.ADUQ_SERVER_PORT || 8080);
const BASE_URL = `http://${HOST}:${PORT}/`;
const KEY = crypto.createHash('sha256').update(process.env.ADUQ_AES_KEY || 'aduq-socket-payload-key').digest();
const APP_VERSION = process.env.ADUQ_APP_VERSION || '1.0.0';
const BET_TIME = Number(process.env.ADUQ_BET_TIME || 10);
const REVEAL_DELAY = Number(process.env.ADUQ_REVEAL_DELAY || 300);
const WIN_STAY_TIME = Number(process.env.ADUQ_WIN_STAY_TIME || 4);
const WAIT_TIME = 3;
const PING_TIME_LIMIT = Number(process.env.ADUQ_PING_TIME_LIMIT || 10);
const FEE_RATE = 0.05;
const BLANK_PNG = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII=', 'base64');

// ---------- helpers ----------
const md5 = text => crypto.createHash('md5').update(text).digest('hex');
const image = name => `${BASE_URL}images/${name}.png`;
const pad = n => String(n).padStart(2, '0');
const dateTime = d => `${d.getFullYear()}-${pad(d.getMonth() + 1)}-${pad(d.getDate())} ${pad(d.getHours())}:${pad(d.getMinutes())}:${pad(d.getSeconds())}`;
const randomId = () => crypto.randomBytes(8).toString('hex');

function encrypt(text) {
  const iv = crypto.randomBytes(16);
  const cipher = crypto.createCipheriv('aes-256-cbc', KEY, iv);
  return Buffer.concat([iv, cipher.update(text, 'utf8'), cipher.final()]).toString('base64');
}

function decrypt(text) {
  const data = Buffer.from(text, 'base64');
  const decipher = crypto.createDecipheriv('aes-256-cbc', KEY, data.subarray(0, 16));
  return Buffer.concat([decipher.update(data.subarray(16)), decipher.final()]).toString('utf8');
}

class Refused extends Error {}

// ---------- seed ----------
const banks = [{ bankId: '1', bankName: 'BCA' }, { bankId: '2', bankName: 'BNI' }, { bankId: '3', bankName: 'MANDIRI' }];
const gameAccount = { bankName: 'BCA', accountNumber: '8800112233', accountHolderName: 'ADUQ GAMES' };
const defaultAvatars = [1, 2, 3, 4].map(i => image(`avatar${i}`));
const agents = { agentone: { agentCode: 'agentone', agentLogo: image('agentone-logo') } };
const players = new Map();
let nextPlayerId = 1001;
let nextMailId = 1;
let nextHistoryId = 1;

function addPlayer(username, password, nickName, chip, extra = {}) {
  const p = Object.assign({ id: nextPlayerId++, username, password: md5(password), nickName, avatar: nickName ? defaultAvatars[0] : '',
    chip, bank: null, announcement: '', inbox: [], outbox: [], transactions: [], chipHistory: [], bot: false }, extra);
  players.set(p.id, p);
  return p;
}

function mail(title, message, isRead, date = new Date()) {
  return { mailId: String(nextMailId++), title, message, date: dateTime(date), isRead: isRead ? 1 : 0 };
}

function chipChange(p, category, change, extra = {}) {
  p.chipHistory.push(Object.assign({ transactionTime: dateTime(new Date()), category, gameCode: '', before: p.chip - change, change, after: p.chip,
    reference: 'TRX' + randomId().slice(0, 8).toUpperCase(), period: '', tableCode: '', seatPosition: '', card: '' }, extra));
}

const budi = addPlayer('player1', 'secret1', 'Budi', 1000000, {
  bank: { bankName: 'BCA', accountNumber: '1234567890', accountHolderName: 'BUDI SANTOSO' },
  announcement: 'DOUBLE BONUS THIS WEEKEND!<br>PLAY AT ANY TABLE.'
});
budi.inbox.push(mail('WELCOME', 'Welcome to AduQ, Budi!', true), mail('BONUS', 'Your weekly bonus has arrived.', false));
budi.transactions.push({ type: 1, transactionTime: dateTime(new Date(Date.now() - 86400000)), amount: 250000, status: 'APPROVED' });
for (let i = 1; i <= 7; i++) {
  budi.chip += 1000;
  chipChange(budi, 'BONUS', 1000, { reference: `BONUS-${i}` });
}
const newcomer = addPlayer('player2', 'secret2', '', 500000);
newcomer.inbox.push(mail('WELCOME', 'Welcome to AduQ! Create your avatar to start.', false));

// ---------- games ----------
const VARIANT = { QQ: 1, DICE: 2, SAKONG: 3 };
const STATE = { RESTART: 0, WAIT: 1, DEALING_CARD: 3, DEALING_CARD_END: 4 };
const DISPLAY = { POINT: 0, DOUBLE6: 1, TRIPLE_ACE: 2, TRIPLE_KONG: 3 };
const DEALER = { NOT: 0, ACTIVE: 2 };
const zones = [
  { zoneId: 1, zoneName: 'AduQ', zoneCode: 'aduq', variantId: VARIANT.QQ, isBandar: 0, seats: 9, cards: 2 },
  { zoneId: 2, zoneName: 'BandarQ', zoneCode: 'bandarq', variantId: VARIANT.QQ, isBandar: 1, seats: 9, cards: 2 },
  { zoneId: 3, zoneName: 'Adu Dadu', zoneCode: 'adudadu', variantId: VARIANT.DICE, isBandar: 0, seats: 8, cards: 2 },
  { zoneId: 4, zoneName: 'SaKong', zoneCode: 'sakong', variantId: VARIANT.SAKONG, isBandar: 0, seats: 6, cards: 3 },
  { zoneId: 5, zoneName: 'AduQ VIP', zoneCode: 'aduqvip', variantId: VARIANT.QQ, isBandar: 0, seats: 9, cards: 2 }
];
const tables = new Map();
let nextTableId = 1;
let nextBot = 1;

function addTable(zone, tableName, stakes, botCount, dealerBot = false) {
  const t = Object.assign({ tableId: nextTableId++, zone, tableName, maxBlind: stakes.blind, dealerRatio: 0, seats: new Array(zone.seats).fill(null),
    state: STATE.RESTART, gameId: '', period: '', hands: [], winners: [], pot: 0, fee: 0, history: [], timers: [], leaving: new Set() }, stakes);
  for (let i = 0; i < botCount; i++) {
    const bot = addPlayer(`bot${nextBot}`, randomId(), `Bot ${nextBot++}`, 5000000, { bot: true });
    sit(t, bot, i + 1, t.minBuyIn * 5, dealerBot && i === 0 ? DEALER.ACTIVE : DEALER.NOT);
  }
  tables.set(t.tableId, t);
  return t;
}

function sit(t, p, position, buyIn, dealerType) {
  p.chip -= buyIn;
  t.seats[position - 1] = { playerId: p.id, chip: buyIn, blind: 0, dealerType, status: 0 };
}

const seated = t => t.seats.filter(s => s);
const dealerOf = t => seated(t).find(s => s.dealerType === DEALER.ACTIVE);
const dealerBuyIn = t => t.maxBlind * t.dealerRatio;
const canStart = t => seated(t).length >= 2 && (!t.zone.isBandar || !!dealerOf(t));

// Cards: dominoes 0-27 (AduQ), dice faces 1-6 (Adu Dadu), a deck 1-52 (SaKong).
const dominoes = [];
for (let a = 0; a <= 6; a++) for (let b = a; b <= 6; b++) dominoes.push(a + b);

function shuffled(n, first) {
  const deck = Array.from({ length: n }, (_, i) => i + first);
  for (let i = deck.length - 1; i > 0; i--) {
    const j = crypto.randomInt(i + 1);
    [deck[i], deck[j]] = [deck[j], deck[i]];
  }
  return deck;
}

/** point, displayType and rank (higher wins) of a hand. */
function evaluate(variant, cards) {
  if (variant === VARIANT.QQ) {
    const point = (dominoes[cards[0]] + dominoes[cards[1]]) % 10;
    return { point, displayType: DISPLAY.POINT, rank: point };
  }
  if (variant === VARIANT.DICE) {
    const point = cards[0] + cards[1];
    const isDouble6 = cards[0] === 6 && cards[1] === 6;
    return { point, displayType: isDouble6 ? DISPLAY.DOUBLE6 : DISPLAY.POINT, rank: isDouble6 ? 100 : point };
  }
  const values = cards.map(c => ((c - 1) % 13) + 1);
  if (values.every(v => v === 1)) return { point: 3, displayType: DISPLAY.TRIPLE_ACE, rank: 200 };
  if (values.every(v => v > 10)) return { point: 0, displayType: DISPLAY.TRIPLE_KONG, rank: 100 };
  const point = values.reduce((sum, v) => sum + Math.min(v, 10), 0) % 10;
  return { point, displayType: DISPLAY.POINT, rank: point };
}

/** A hand for every seat, empty ones too, as the client lays cards out on all seats. */
function deal(t) {
  const variant = t.zone.variantId;
  const deck = variant === VARIANT.QQ ? shuffled(28, 0) : variant === VARIANT.SAKONG ? shuffled(52, 1) : null;
  t.hands = t.seats.map((s, i) => {
    const cards = [];
    for (let c = 0; c < t.zone.cards; c++) cards.push(deck ? deck.pop() : 1 + crypto.randomInt(6));
    return Object.assign({ playerId: s && s.status === 1 ? s.playerId : 0, seatPosition: i + 1, cards }, evaluate(variant, cards));
  });
}

/** Winners and each seat's net change; bets are the seats' blinds. */
function result(t) {
  const active = t.hands.filter(h => h.playerId);
  const seatOf = h => t.seats[h.seatPosition - 1];
  const net = new Map(active.map(h => [h.playerId, -seatOf(h).blind]));
  const winners = [];
  let pot = 0, fee = 0;
  if (t.zone.isBandar) {
    const dealerHand = active.find(h => seatOf(h).dealerType === DEALER.ACTIVE);
    let dealerTake = 0, dealerNet = 0;
    for (const h of active) {
      if (h === dealerHand) continue;
      const bet = seatOf(h).blind;
      pot += bet;
      if (h.rank > dealerHand.rank) {
        const cut = Math.floor(bet * FEE_RATE);
        fee += cut;
        net.set(h.playerId, bet - cut);
        dealerNet -= bet;
        winners.push({ winnerId: h.playerId, pot: 2 * bet - cut, rawPot: 2 * bet });
      } else {
        dealerTake += bet;
        dealerNet += bet;
      }
    }
    net.set(dealerHand.playerId, dealerNet);
    if (dealerTake > 0) winners.push({ winnerId: dealerHand.playerId, pot: dealerTake, rawPot: dealerTake });
  } else {
    pot = active.reduce((sum, h) => sum + seatOf(h).blind, 0);
    fee = Math.floor(pot * FEE_RATE);
    const best = Math.max(...active.map(h => h.rank));
    const top = active.filter(h => h.rank === best);
    const share = Math.floor((pot - fee) / top.length);
    for (const h of top) {
      net.set(h.playerId, share - seatOf(h).blind);
      winners.push({ winnerId: h.playerId, pot: share, rawPot: Math.floor(pot / top.length) });
    }
  }
  t.winners = winners;
  t.pot = pot;
  t.fee = fee;
  return net;
}

function settle(t, net) {
  const detail = t.hands.map(h => {
    const s = t.seats[h.seatPosition - 1];
    const p = h.playerId && players.get(h.playerId);
    const change = p ? net.get(p.id) : 0;
    if (p) {
      s.chip += change;
      if (!p.bot) chipChange(p, 'GAME', change, { gameCode: t.zone.zoneCode.toUpperCase(), period: t.period, tableCode: t.tableName,
        seatPosition: String(h.seatPosition), card: h.cards.join(',') });
    }
    return { seatPosition: h.seatPosition, nickName: p ? p.nickName : '', chip: change, point: h.point,
      isDealer: s && p && s.dealerType === DEALER.ACTIVE ? 1 : 0, displayType: h.displayType, card: h.cards };
  });
  t.history.push({ historyId: nextHistoryId++, round: t.period, message: '', detail });
  if (t.history.length > 15) t.history.shift();
  for (const s of seated(t)) {
    s.blind = 0;
    s.status = 0;
  }
}

// ---------- HTTP API ----------
function tableInfo(t) {
  const seats = seated(t);
  return { tableId: t.tableId, tableName: t.tableName, buyin: t.minBuyIn, blind: t.blind, maxBlind: t.maxBlind, maxPlayer: t.zone.seats,
    crowdLevel: 0, dealerCount: dealerOf(t) ? 1 : 0, dealerRatio: t.dealerRatio, tableState: t.state, streamUrl: '', streamSwf: '',
    socketUrl: `${HOST}:${PORT}`,
    arrPlayer: seats.map(s => {
      const p = players.get(s.playerId);
      return { playerId: p.id, seatPosition: t.seats.indexOf(s) + 1, avatar: p.avatar, nickName: p.nickName, chips: s.chip };
    }) };
}

const sessions = new Map();
function auth(form) {
  const p = sessions.get(form.sessionId);
  if (!p) throw new Refused('YOUR SESSION HAS EXPIRED. PLEASE LOGIN AGAIN');
  return p;
}

function seatedAnywhere(p) {
  for (const t of tables.values()) if (t.seats.some(s => s && s.playerId === p.id)) return true;
  return false;
}

const uploads = new Map();
function saveUpload(p, form) {
  if (!form.fileImage) return null;
  const name = `upload/${p.id}-${randomId()}.jpg`;
  uploads.set('/' + name, form.fileImage);
  return BASE_URL + name;
}

function money(form) {
  const amount = Number(form.amount);
  if (!Number.isInteger(amount) || amount <= 0) throw new Refused('PLEASE FILL THE AMOUNT');
  if (amount > 100000000) throw new Refused('AMOUNT IS TOO LARGE');
  return amount;
}

const emot = (id, name, price) => ({ emotId: id, emotName: name, keywordPrefab: `emot_${name}`, keywordIcon: `icon_${name}`, price, showTime: 2 });
const gift = (id, name, price) => ({ giftId: id, giftName: name, keywordPrefab: `gift_${name}`, keywordIcon: `icon_${name}`, price, showTime: 2 });
const emotAll = ['smile', 'laugh', 'angry', 'cry', 'cool', 'love'].map((n, i) => emot(i + 1, n, 0));
const giftAll = ['rose', 'beer', 'cake', 'car', 'ring', 'yacht'].map((n, i) => gift(i + 1, n, (i + 1) * 1000));
const catalogue = { emotList: { emotTop: emotAll.slice(0, 4), emotAll }, giftList: { giftTop: giftAll.slice(0, 4), giftAll } };

let captchaSeq = 0;
const captchas = new Map();

const api = {
  axhLogin(form) {
    const p = [...players.values()].find(x => !x.bot && x.username === form.userId && x.password === form.password);
    if (!p) throw new Refused('WRONG USERNAME OR PASSWORD');
    for (const [id, q] of sessions) if (q === p) sessions.delete(id);
    const sessionId = randomId();
    sessions.set(sessionId, p);
    return { sessionId, playerId: String(p.id), nickName: p.nickName, avatar: p.avatar, chip: p.chip, username: p.username, announcement: p.announcement,
      servertList: [{ serverID: 1, serverName: 'Server 1', serverPrefix: 'S1', status: 1 }] };
  },
  axhLogout(form) {
    auth(form);
    sessions.delete(form.sessionId);
    return {};
  },
  axhCheckSession(form) {
    const p = auth(form);
    return { chips: p.chip, isActive: seatedAnywhere(p) ? 1 : 0, unreadMails: p.inbox.filter(m => !m.isRead).length };
  },
  axhDefaultData: () => ({ bankList: banks, pingTimeLimit: PING_TIME_LIMIT, revealCardDelay: REVEAL_DELAY / 1000, winChipStayTime: WIN_STAY_TIME,
    roundTime: BET_TIME, tnc: 'DEPOSITS AND WITHDRAWALS ARE PROCESSED WITHIN 24 HOURS.', help: 'THE HAND WITH THE HIGHEST POINT WINS.',
    allowedAppVersion: APP_VERSION, googlePlayUrl: BASE_URL + 'update', isHistoryTransactionEnabled: 1, isEmoticonEnabled: 1,
    isRegisterDisabled: 0, isWDDisabled: 0 }),
  axhOpenGame: () => ({ arrData: [{ zoneStatus: 1, zoneDetail: zones.map(z => ({ variantId: z.variantId, zoneId: z.zoneId, zoneName: z.zoneName,
    zoneCode: z.zoneCode, isBandar: z.isBandar, isLive: 0, keyword: z.zoneCode, zoneStatus: 1 })) }] }),
  axhOpenTable(form) {
    auth(form);
    return { arrData: [...tables.values()].filter(t => String(t.zone.zoneId) === form.zoneId).map(tableInfo) };
  },
  axhDefaultAvatar: () => ({ avatarList: defaultAvatars.map(avatarUrl => ({ avatarUrl })) }),
  axhCreateAvatar(form) {
    const p = auth(form);
    if (!/^[a-zA-Z0-9]{5,}$/.test(form.nickName || '')) throw new Refused('NICKNAME MUST BE AT LEAST 5 LETTERS OR DIGITS');
    if ([...players.values()].some(x => x !== p && x.nickName.toLowerCase() === form.nickName.toLowerCase())) throw new Refused('NICKNAME IS ALREADY TAKEN');
    p.nickName = form.nickName;
    p.avatar = saveUpload(p, form) || defaultAvatars[form.isMale === '1' ? 0 : 1];
    return { nickName: p.nickName, avatar: p.avatar };
  },
  axhUpdateAvatar(form) {
    const p = auth(form);
    const url = saveUpload(p, form);
    if (!url) throw new Refused('NO PICTURE SENT');
    p.avatar = url;
    return { avatar: url };
  },
  axhVerifyAgentCode(form) {
    const agent = agents[form.keyword];
    if (!agent) throw new Refused('AGENT CODE NOT FOUND');
    return agent;
  },
  axhPromo: () => ({ promoUrl: image('promo') }),
  axhRequestCaptcha() {
    const captchaId = String(++captchaSeq);
    const captcha = String(crypto.randomInt(10000, 100000));
    captchas.set(captchaId, captcha);
    return { captchaId, captcha };
  },
  axhRegister(form) {
    if (!form.username || !form.password || !form.email || !form.phoneNumber) throw new Refused('PLEASE FILL ALL FIELDS');
    if (captchas.get(form.captchaId) !== form.captcha) throw new Refused('WRONG CAPTCHA');
    captchas.delete(form.captchaId);
    if ([...players.values()].some(x => x.username === form.username)) throw new Refused('USERNAME IS ALREADY TAKEN');
    const p = addPlayer(form.username, '', '', 100000);
    p.password = form.password;
    p.inbox.push(mail('WELCOME', 'Welcome to AduQ! Create your avatar to start.', false));
    return {};
  },
  axhRegisterBankAccount(form) {
    const p = auth(form);
    if (!banks.some(b => b.bankId === form.bankId) || !form.accountNumber || !form.accountHolderName) throw new Refused('PLEASE FILL ALL FIELDS');
    p.bank = { bankName: form.bankName, accountNumber: form.accountNumber, accountHolderName: form.accountHolderName };
    return {};
  },
  axhBankInfo(form) {
    const p = auth(form);
    return { bankList: banks, playerAccount: p.bank, gameAccount };
  },
  axhChangePassword(form) {
    const p = auth(form);
    if (form.oldPassword !== p.password) throw new Refused('YOUR OLD PASSWORD IS WRONG');
    if (form.newPassword !== form.cNewPassword) throw new Refused('PASSWORD CONFIRMATION MISMATCH');
    p.password = form.newPassword;
    return {};
  },
  axhMail(form) {
    const p = auth(form);
    return { mail: p.inbox, outbox: p.outbox };
  },
  axhMailSend(form) {
    const p = auth(form);
    if (!form.title || !form.message) throw new Refused('ALL FIELDS MUST BE FILLED');
    p.outbox.push(mail(form.title, form.message, true));
    return {};
  },
  axhMailAction(form) {
    const p = auth(form);
    if (form.messageId === '0' && form.actionType === '2') {
      p.inbox = [];
      p.outbox = [];
      return {};
    }
    const box = p.inbox.some(m => m.mailId === form.messageId) ? 'inbox' : 'outbox';
    const m = p[box].find(x => x.mailId === form.messageId);
    if (!m) throw new Refused('MAIL NOT FOUND');
    if (form.actionType === '1') m.isRead = 1;
    else p[box] = p[box].filter(x => x !== m);
    return {};
  },
  axhGameHistory(form) {
    auth(form);
    const t = tables.get(Number(form.tableId));
    if (!t) throw new Refused('TABLE NOT FOUND');
    return { history: t.history };
  },
  axhHistoryTransaction(form) {
    const p = auth(form);
    const pageSize = 5;
    const list = p.chipHistory.filter(h => h.transactionTime.startsWith(form.transactionDate)).reverse();
    const page = Math.max(1, Number(form.page) || 1);
    return { data: list.slice((page - 1) * pageSize, page * pageSize), page, total: list.length, maxPage: list.length / pageSize };
  },
  axhTransaction(form) {
    return { arrData: auth(form).transactions };
  },
  // A deposit waits for the transfer to be checked; a withdraw takes the chips at once.
  axhTransactionDeposit(form) {
    const p = auth(form);
    p.transactions.push({ type: 1, transactionTime: form.transactionTime || dateTime(new Date()), amount: money(form), status: 'PENDING' });
    return {};
  },
  axhTransactionWithdraw(form) {
    const p = auth(form);
    const amount = money(form);
    if (amount > p.chip) throw new Refused('YOUR CHIPS ARE NOT ENOUGH');
    p.chip -= amount;
    p.transactions.push({ type: 2, transactionTime: dateTime(new Date()), amount, status: 'PENDING' });
    chipChange(p, 'WITHDRAW', -amount);
    return {};
  },
  emotGift: () => catalogue,
  event: () => ({ eventList: [
    { eventId: 1, eventThumb: image('event1-thumb'), eventImage: image('event1'), eventUrl: BASE_URL + 'event/1', eventDesc: 'WEEKEND DOUBLE BONUS' },
    { eventId: 2, eventThumb: image('event2-thumb'), eventImage: image('event2'), eventUrl: BASE_URL + 'event/2', eventDesc: 'INVITE A FRIEND, GET 50.000 CHIPS' }
  ] })
};
api.logout = api.axhLogout;

/** Fields of a url-encoded or multipart form; a file part is kept as a Buffer. */
function parseForm(req, body) {
  const type = req.headers['content-type'] || '';
  const boundary = /boundary="?([^";]+)"?/.exec(type);
  if (!boundary) return Object.fromEntries(new URLSearchParams(body.toString('utf8')));
  const form = {};
  const delimiter = Buffer.from('--' + boundary[1]);
  let start = body.indexOf(delimiter);
  while (start >= 0) {
    const next = body.indexOf(delimiter, start + delimiter.length);
    if (next < 0) break;
    const part = body.subarray(start + delimiter.length + 2, next - 2);
    const split = part.indexOf('\r\n\r\n');
    const headers = part.subarray(0, split).toString('utf8');
    const name = /name="?([^";\r\n]+)"?/.exec(headers);
    const content = part.subarray(split + 4);
    if (name) form[name[1]] = /filename/.test(headers) ? content : content.toString('utf8');
    start = next;
  }
  return form;
}

function handleHttp(req, res) {
  const chunks = [];
  req.on('data', c => chunks.push(c));
  req.on('end', () => {
    const path = req.url.split('?')[0];
    if (path.startsWith('/images/')) {
      res.writeHead(200, { 'Content-Type': 'image/png' });
      return res.end(BLANK_PNG);
    }
    if (uploads.has(path)) {
      res.writeHead(200, { 'Content-Type': 'image/jpeg' });
      return res.end(uploads.get(path));
    }
    const handler = /^\/(\w+)\.php$/.exec(path) && api[path.slice(1, -4)];
    if (!handler) {
      res.writeHead(404, { 'Content-Type': 'application/json' });
      return res.end(JSON.stringify({ errorMessage: 'NOT FOUND' }));
    }
    let reply;
    try {
      reply = handler(parseForm(req, Buffer.concat(chunks)));
    } catch (e) {
      if (!(e instanceof Refused)) {
        console.error(e);
        res.writeHead(500, { 'Content-Type': 'application/json' });
        return res.end(JSON.stringify({ errorMessage: 'SERVER ERROR' }));
      }
      reply = { errorMessage: e.message };
    }
    res.writeHead(200, { 'Content-Type': 'application/json' });
    res.end(JSON.stringify(reply));
  });
}

// ---------- socket table server ----------
const server = http.createServer(handleHttp);
const io = new Server(server, { cors: { origin: '*' } });
const room = t => `table:${t.tableId}`;

function gameDetail(t) {
  return seated(t).map(s => {
    const p = players.get(s.playerId);
    return { playerId: p.id, nickName: p.nickName, avatar: p.avatar, chip: s.chip, totalChip: p.chip, blind: s.blind,
      seatPosition: t.seats.indexOf(s) + 1, dealerType: s.dealerType, playerStatus: s.status };
  });
}

/** The table as the client's game data and game state parsers read it. */
function tableData(t, tableState = t.state) {
  return { gameId: t.gameId, gamePeriod: t.period, gameStatus: t.state === STATE.RESTART ? 0 : 1, tableState, blind: t.blind,
    gameDetail: gameDetail(t), pot: t.pot, gameFee: t.fee, winner: t.winners, waitTime: WAIT_TIME, betTime: BET_TIME, minBetTimeToJoin: 3,
    arrPlayer: t.hands.map(h => ({ player: { playerId: h.playerId, point: h.point, seatPosition: h.seatPosition, displayType: h.displayType, card: h.cards } })) };
}

const emitPlain = (t, event, data) => io.to(room(t)).emit(event, JSON.stringify(data));
const emitSecret = (target, event, data) => target.emit(event, encrypt(JSON.stringify(data)));
const later = (t, seconds, fn) => t.timers.push(setTimeout(fn, seconds * 1000));
const clearTimers = t => { t.timers.forEach(clearTimeout); t.timers = []; };
const history = t => emitPlain(t, 'qq history success', { history: t.history });

/** A round: bets, then the cards dealt to every seat, shown one by one, then the result. */
function startRound(t, how) {
  clearTimers(t);
  standUpLeavers(t);
  if (!canStart(t)) {
    t.state = STATE.RESTART;
    return;
  }
  const oldGameId = t.gameId;
  t.gameId = randomId();
  t.period = String(Date.now()).slice(-8);
  t.state = STATE.WAIT;
  t.pot = t.fee = 0;
  t.winners = [];
  for (const s of seated(t)) {
    s.status = 1;
    s.blind = t.zone.isBandar ? 0 : Math.min(t.blind, s.chip);
  }
  deal(t);
  const data = Object.assign(tableData(t), { oldGameId, token: randomId() });
  if (how === 'qq restart') emitSecret(io.to(room(t)), 'qq restart success', data);
  else if (how === 'qq restart bandar bet') emitSecret(io.to(room(t)), 'qq restart bandar success', data);
  else emitPlain(t, 'qq open game', data);
  for (const s of seated(t)) {
    if (t.zone.isBandar && s.dealerType !== DEALER.ACTIVE && players.get(s.playerId).bot) s.blind = t.blind;
    if (s.blind > 0) emitSecret(io.to(room(t)), 'qq place bet success', { gameId: t.gameId, playerId: s.playerId, blind: s.blind });
  }
  for (let i = 0; i < BET_TIME; i++) later(t, i, () => emitPlain(t, 'qq bet counter', { gameId: t.gameId, timeCounter: BET_TIME - i }));
  later(t, BET_TIME, () => closeBets(t));
}

function closeBets(t) {
  for (const s of seated(t)) if (s.status === 1 && s.dealerType !== DEALER.ACTIVE && s.blind === 0) s.blind = Math.min(t.blind, s.chip);
  const net = result(t);
  t.state = STATE.DEALING_CARD;
  emitSecret(io.to(room(t)), t.zone.isBandar ? 'qq calculate bandar success' : 'qq bet close', Object.assign(tableData(t), { token: randomId() }));
  let step = 1;
  t.hands.forEach((h, seatIndex) => {
    if (t.zone.variantId === VARIANT.DICE) {
      later(t, step++ * REVEAL_DELAY / 1000, () => emitSecret(io.to(room(t)), 'qq reveal card success',
        { gameId: t.gameId, seatPosition: seatIndex, cardId1: h.cards[0], cardId2: h.cards[1] }));
    } else {
      h.cards.forEach((cardId, cardIndex) => later(t, step++ * REVEAL_DELAY / 1000, () => emitSecret(io.to(room(t)), 'qq reveal card success',
        { gameId: t.gameId, seatPosition: seatIndex, cardIndex, cardId })));
    }
  });
  later(t, step * REVEAL_DELAY / 1000, () => {
    settle(t, net);
    standUpLeavers(t);
    t.state = STATE.DEALING_CARD_END;
    emitSecret(io.to(room(t)), 'qq reveal card ended', tableData(t));
    history(t);
    // The clients ask for the next round once they have shown this one; with none asking, it starts anyway.
    later(t, WIN_STAY_TIME + WAIT_TIME + 10, () => startRound(t, 'qq open game'));
  });
}

function standUp(t, s) {
  const p = players.get(s.playerId);
  p.chip += s.chip;
  t.seats[t.seats.indexOf(s)] = null;
  t.leaving.delete(p.id);
  return p;
}

function standUpLeavers(t) {
  for (const s of seated(t)) if (t.leaving.has(s.playerId)) standUp(t, s);
}

const roundRunning = t => t.state === STATE.WAIT || t.state === STATE.DEALING_CARD;

function maybeStart(t) {
  if (!roundRunning(t) && t.state !== STATE.DEALING_CARD_END && canStart(t)) {
    clearTimers(t);
    later(t, 2, () => startRound(t, 'qq open game'));
  }
}

io.on('connection', socket => {
  const keepAlive = setInterval(() => socket.emit('tek', encrypt(JSON.stringify({ socketId: socket.id }))), 2000);
  let joined = null;
  let playerId = 0;

  const on = (event, handler) => socket.on(event, raw => {
    const payload = typeof raw === 'string' ? JSON.parse(raw) : raw || {};
    const data = {};
    try {
      for (const k of Object.keys(payload)) data[k] = decrypt(payload[k]);
    } catch (e) {
      return;
    }
    const p = sessions.get(data.sessionId);
    if (!p || String(p.id) !== data.playerId) return;
    playerId = p.id;
    handler(data, p, tables.get(Number(data.tableId)));
  });
  const seatOf = t => t && t.seats.find(s => s && s.playerId === playerId);
  const reply = (t, event) => emitSecret(socket, event, Object.assign(tableData(t), { token: randomId() }));

  socket.on('tok', () => {});
  on('register', () => socket.emit('register success', '{}'));
  on('qq join game', (data, p, t) => {
    if (!t) return emitSecret(socket, 'qq join game fail', { message: 'TABLE NOT FOUND' });
    joined = t;
    socket.join(room(t));
    reply(t, 'qq join game success');
    history(t);
    maybeStart(t);
  });
  on('qq refresh', (data, p, t) => t && reply(t, 'qq refresh'));
  const seat = bandar => (data, p, t) => {
    const position = Number(data.position);
    const buyIn = Number(data.buyIn);
    if (!t || seatOf(t) || t.seats[position - 1] !== null || buyIn < t.minBuyIn || buyIn > p.chip) return emitSecret(socket, 'qq seat fail', {});
    const asDealer = bandar && !dealerOf(t) && buyIn >= dealerBuyIn(t);
    sit(t, p, position, buyIn, asDealer ? DEALER.ACTIVE : DEALER.NOT);
    reply(t, 'qq seat success');
    maybeStart(t);
  };
  on('qq seat', seat(false));
  on('qq seat bandar', seat(true));
  on('qq add buyin', (data, p, t) => {
    const s = seatOf(t);
    const buyIn = Number(data.buyin);
    if (!s || !(buyIn > 0) || buyIn > p.chip) return emitSecret(socket, 'qq add buyin fail', {});
    p.chip -= buyIn;
    s.chip += buyIn;
    emitSecret(socket, 'qq add buyin success', {});
  });
  on('qq place bet', (data, p, t) => {
    const s = seatOf(t);
    const blind = Number(data.blind);
    if (!s || t.state !== STATE.WAIT || s.status !== 1 || s.dealerType === DEALER.ACTIVE || blind < t.blind || blind > t.maxBlind || blind > s.chip) {
      return emitSecret(socket, 'qq place bet fail', {});
    }
    s.blind = blind;
    emitSecret(io.to(room(t)), 'qq place bet success', { gameId: t.gameId, playerId, blind });
  });
  const restart = event => (data, p, t) => {
    if (t && t.state === STATE.DEALING_CARD_END) startRound(t, event);
  };
  on('qq restart', restart('qq restart'));
  on('qq restart bandar bet', restart('qq restart bandar bet'));
  on('qq standup', (data, p, t) => {
    const s = seatOf(t);
    if (!s) return emitSecret(socket, 'qq standup fail', {});
    if (roundRunning(t) && s.status === 1) return t.leaving.add(playerId);
    standUp(t, s);
    emitSecret(io.to(room(t)), 'qq standup success', Object.assign(tableData(t), { playerLeft: playerId }));
  });
  on('qq exit table', (data, p, t) => {
    if (t) socket.leave(room(t));
    joined = null;
  });
  on('qq send chat', (data, p, t) => t && emitSecret(io.to(room(t)), 'qq send chat success',
    { gameId: t.gameId, playerIndex: Number(data.playerIndex), chatMessage: data.chatMessage }));
  on('qq send emoticon', (data, p, t) => {
    const item = data.emoticonType === '2' ? giftAll.find(g => String(g.giftId) === data.emoticonId) : emotAll.find(e => String(e.emotId) === data.emoticonId);
    if (!t || !item || item.price > p.chip) return;
    p.chip -= item.price;
    emitSecret(io.to(room(t)), 'qq send emoticon success', { gameId: t.gameId, fromPlayerId: Number(data.fromPlayerId),
      toPlayerId: Number(data.toPlayerId), emoticonId: Number(data.emoticonId), emoticonType: Number(data.emoticonType) });
  });
  socket.on('disconnect', () => {
    clearInterval(keepAlive);
    // A player who drops out keeps the seat to the end of a running round.
    const s = seatOf(joined);
    if (s && roundRunning(joined) && s.status === 1) joined.leaving.add(playerId);
    else if (s) standUp(joined, s);
  });
});

// ---------- tables ----------
const [aduq, bandarq, dadu, sakong] = zones;
addTable(aduq, 'AQ-01', { blind: 1000, minBuyIn: 20000 }, 2);
addTable(aduq, 'AQ-02', { blind: 5000, minBuyIn: 100000 }, 3);
addTable(bandarq, 'BQ-01', { blind: 1000, maxBlind: 10000, minBuyIn: 20000, dealerRatio: 20 }, 3, true);
addTable(bandarq, 'BQ-02', { blind: 10000, maxBlind: 100000, minBuyIn: 200000, dealerRatio: 20 }, 8);
addTable(dadu, 'AD-01', { blind: 1000, minBuyIn: 20000 }, 2);
addTable(sakong, 'SK-01', { blind: 1000, minBuyIn: 20000 }, 2);
addTable(bandarq, 'BQ-03', { blind: 1000, minBuyIn: 20000, dealerRatio: 20 }, 3, true);
// A few past rounds for every table that can play.
for (const t of tables.values()) {
  for (let i = 0; i < 3 && canStart(t); i++) {
    t.period = `SEED${i + 1}`;
    for (const s of seated(t)) {
      s.status = 1;
      s.blind = t.blind;
    }
    deal(t);
    settle(t, result(t));
  }
  Object.assign(t, { period: '', hands: [], winners: [], pot: 0, fee: 0 });
}

server.listen(PORT, HOST, () => console.log(`AduQ stand-in server on ${BASE_URL}`));
