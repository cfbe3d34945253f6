/*
 * Stand-in for the native signal-decoder library BosMonLib32.dll / BosMonLib64.dll that PelneNor imports
 * (GALSALIX_* functions; the original is not to be had). Built by the .NET build as libBosMonLib.so; Mono finds it
 * through the dllmap in PelneNor.dll.config. It decodes 16-bit PCM at 22050 Hz in the plainest way:
 *   module 1      ZVEI tones (kinds 0-9 digits, 10: 2800 Hz, 11: 810 Hz, 12: 2600 Hz repeat, 13: 970 Hz) and DTMF
 *                 keys # * A B C D (kinds 15-20), Goertzel over 10 ms blocks;
 *   module 2      FMS: FFSK 1200 Bd (1200 Hz = 1, 1800 Hz = 0), 12 one-bits and the sync bits 0001, then 48 bits
 *                 (40 data bits, 7 check bits, stop bit) handed on as 6 byte symbols, last byte first; the check
 *                 bits are the CRC of the data bits by x^7+x^6+x^5+x^2+1, a frame that fails it is dropped;
 *   module 4/8/16 POCSAG NRZ baseband at 512/1200/2400 Bd: sync codeword, batches of 16 codewords; an address gives
 *                 the symbols 0x80000000|RIC, function, check (0 = BCH and parity good), a message codeword its 20
 *                 data bits; a message's symbols are handed on when it is complete.
 * Symbol Duration is the symbol's time in ms from the start of the buffer just demodulated.
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SR 22050
#define MAXCH 16
#define QCAP 4096
#define NMOD 5
#define BLOCK 220 /* 10 ms */

typedef struct { uint32_t frequency, duration, amplitude; } Symbol;
typedef struct { Symbol s[QCAP]; int n; } Queue;

typedef struct {
	double phase, dc; int last, nbits; uint32_t reg, cw; int synced, cwcount, frame;
	Symbol pend[QCAP]; int npend;
} Pocsag;

typedef struct {
	int used; uint32_t id; uint32_t active; uint32_t param[NMOD][8]; Queue q[NMOD];
	long pos;                                     /* samples demodulated before this buffer */
	double blk[BLOCK]; int nblk, tone, toneBlocks, emitted, dtmf, dtmfBlocks, dtmfEmitted;
	double facc[4], fhist[4][18]; int hpos; double fphase; int fsym, fbits; uint32_t freg;
	int fsync; uint8_t fbytes[6];
	Pocsag p[3];
} Channel;

static Channel ch[MAXCH];
static const int modules[NMOD] = { 1, 2, 4, 8, 16 };
static const double zvei[14] = { 2400, 1060, 1160, 1270, 1400, 1530, 1670, 1830, 2000, 2200, 2800, 810, 2600, 970 };
static const double dtmfRow[4] = { 697, 770, 852, 941 }, dtmfCol[4] = { 1209, 1336, 1477, 1633 };
/* DTMF keys by row/column; 0 = not handed on (digits), else the symbol kind */
static const int dtmfKind[4][4] = { { 0, 0, 0, 17 }, { 0, 0, 0, 18 }, { 0, 0, 0, 19 }, { 16, 0, 15, 20 } };

static Channel *find(uint32_t id) { for (int i = 0; i < MAXCH; i++) if (ch[i].used && ch[i].id == id) return &ch[i]; return 0; }
static int modIndex(uint32_t m) { for (int i = 0; i < NMOD; i++) if (modules[i] == (int)m) return i; return -1; }
static uint32_t ms(Channel *c, long sample) { long v = (sample - c->pos) * 1000 / SR; return v < 0 ? 0 : (uint32_t)v; }
static void put(Queue *q, uint32_t f, uint32_t d, uint32_t a) { if (q->n < QCAP) { q->s[q->n].frequency = f; q->s[q->n].duration = d; q->s[q->n].amplitude = a; q->n++; } }

static double goertzel(const double *x, int n, double f) {
	double k = 2 * cos(2 * M_PI * f / SR), s1 = 0, s2 = 0;
	for (int i = 0; i < n; i++) { double s = x[i] + k * s1 - s2; s2 = s1; s1 = s; }
	return s1 * s1 + s2 * s2 - k * s1 * s2;
}

/* one 10 ms block of the tone module */
static void toneBlock(Channel *c, long end) {
	double e = 0; for (int i = 0; i < BLOCK; i++) e += c->blk[i] * c->blk[i];
	double norm = e * BLOCK / 2; int kind = -1, key = 0;
	if (e > BLOCK * 1e4) {
		double best = 0, r[4], k[4]; int bi = 0, ri = 0, ci = 0;
		for (int i = 0; i < 14; i++) { double g = goertzel(c->blk, BLOCK, zvei[i]); if (g > best) { best = g; bi = i; } }
		if (best > 0.6 * norm) kind = bi;
		for (int i = 0; i < 4; i++) { r[i] = goertzel(c->blk, BLOCK, dtmfRow[i]); k[i] = goertzel(c->blk, BLOCK, dtmfCol[i]); }
		for (int i = 1; i < 4; i++) { if (r[i] > r[ri]) ri = i; if (k[i] > k[ci]) ci = i; }
		if (kind < 0 && r[ri] + k[ci] > 0.6 * norm && r[ri] > 0.2 * norm && k[ci] > 0.2 * norm) key = dtmfKind[ri][ci];
	}
	c->toneBlocks = (kind >= 0 && kind == c->tone) ? c->toneBlocks + 1 : 1;
	c->tone = kind;
	if (kind < 0) c->emitted = -1;
	else if (c->toneBlocks >= 2 && c->emitted != kind) { put(&c->q[0], kind, ms(c, end), 2); c->emitted = kind; }
	c->dtmfBlocks = (key && key == c->dtmf) ? c->dtmfBlocks + 1 : 1;
	c->dtmf = key;
	if (key && c->dtmfBlocks >= 2 && !c->dtmfEmitted) { put(&c->q[0], key, ms(c, end), 2); c->dtmfEmitted = 1; }
}

/* the 40 data bits and 7 check bits of an FMS frame (first bit first) divide by the generator without remainder */
static int fmsCheckOk(const uint8_t *b) {
	unsigned r = 0;
	for (int k = 0; k < 47; k++) { r = (r << 1) | ((b[k / 8] >> (7 - k % 8)) & 1); if (r & 0x80) r ^= 0xE5; }
	return r == 0;
}

/* FFSK: energy of 1200 and 1800 Hz over the last bit (18 samples), bit clock resynchronised on every change */
static void fmsSample(Channel *c, double x, long at) {
	double w = 2 * M_PI * at / SR, v[4] = { x * cos(w * 1200), x * sin(w * 1200), x * cos(w * 1800), x * sin(w * 1800) };
	for (int k = 0; k < 4; k++) { c->facc[k] += v[k] - c->fhist[k][c->hpos]; c->fhist[k][c->hpos] = v[k]; }
	c->hpos = (c->hpos + 1) % 18;
	int sym = c->facc[0] * c->facc[0] + c->facc[1] * c->facc[1] > c->facc[2] * c->facc[2] + c->facc[3] * c->facc[3];
	if (sym != c->fsym) { c->fsym = sym; c->fphase = 0.5; }
	c->fphase += 1200.0 / SR;
	if (c->fphase < 1) return;
	c->fphase -= 1;
	c->freg = (c->freg << 1) | sym;
	if (!c->fsync) { if ((c->freg & 0xFFFF) == 0xFFF1) { c->fsync = 1; c->fbits = 0; memset(c->fbytes, 0, 6); } return; }
	if (sym) c->fbytes[c->fbits / 8] |= 0x80 >> (c->fbits % 8);
	if (++c->fbits == 48) {
		if (fmsCheckOk(c->fbytes)) for (int i = 5; i >= 0; i--) put(&c->q[1], c->fbytes[i], ms(c, at), i == 5 ? 1 : 0);
		c->fsync = 0; c->freg = 0;
	}
}

static int bchOk(uint32_t cw) {
	uint32_t r = cw >> 1; /* 31 bits: 21 data + 10 check */
	for (int i = 30; i >= 10; i--) if (r & (1u << i)) r ^= 0x769u << (i - 10);
	int parity = __builtin_popcount(cw) & 1;
	return r == 0 && parity == 0;
}

static void pocsagFlush(Channel *c, int m) {
	Pocsag *p = &c->p[m - 2];
	for (int i = 0; i < p->npend; i++) put(&c->q[m], p->pend[i].frequency, p->pend[i].duration, p->pend[i].amplitude);
	p->npend = 0;
}

static void pocsagCodeword(Channel *c, int m, uint32_t cw, long at) {
	Pocsag *p = &c->p[m - 2]; Symbol s = { 0, ms(c, at), 2 };
	if (cw == 0x7A89C197u) { pocsagFlush(c, m); return; }
	if (!(cw & 0x80000000u)) {
		pocsagFlush(c, m);
		if (p->npend + 3 > QCAP) return;
		uint32_t ric = (((cw >> 13) & 0x3FFFFu) << 3) | (uint32_t)p->frame;
		s.frequency = 0x80000000u | ric; p->pend[p->npend++] = s;
		s.frequency = (cw >> 11) & 3; p->pend[p->npend++] = s;
		s.frequency = bchOk(cw) ? 0 : 1; p->pend[p->npend++] = s;
	} else if (p->npend > 0 && p->npend < QCAP - 3) {
		s.frequency = (cw >> 11) & 0xFFFFFu; p->pend[p->npend++] = s;
	}
}

static void pocsagSample(Channel *c, int m, double x, long at) {
	Pocsag *p = &c->p[m - 2]; double rate = m == 2 ? 512 : m == 3 ? 1200 : 2400;
	p->dc += (x - p->dc) / 4096;
	int bit = (x - p->dc) > 0; if (c->param[m][3]) bit = !bit;
	if (bit != p->last) { p->last = bit; p->phase = 0.5; }
	p->phase += rate / SR;
	if (p->phase < 1) return;
	p->phase -= 1;
	p->reg = (p->reg << 1) | bit;
	if (!p->synced) { if (p->reg == 0x7CD215D8u) { p->synced = 1; p->nbits = 0; p->cwcount = 0; } return; }
	if (++p->nbits < 32) return;
	p->nbits = 0;
	if (p->cwcount == 16) { /* a sync codeword must follow each batch */
		if (p->reg == 0x7CD215D8u) { p->cwcount = 0; return; }
		pocsagFlush(c, m); p->synced = 0; return;
	}
	p->frame = p->cwcount / 2; p->cwcount++;
	pocsagCodeword(c, m, p->reg, at);
}

static int demod(uint32_t id, const uint8_t *buf, uint32_t len, int stride, int offset) {
	Channel *c = find(id); if (!c) return -1;
	int mask = 0;
	for (uint32_t i = offset; i + 1 < len; i += stride) {
		double x = (int16_t)(buf[i] | (buf[i + 1] << 8));
		long at = c->pos + (i - offset) / stride;
		if (c->active & 1) { c->blk[c->nblk++] = x; if (c->nblk == BLOCK) { toneBlock(c, at); c->nblk = 0; } }
		if (c->active & 2) fmsSample(c, x, at);
		for (int m = 2; m < NMOD; m++) if (c->active & modules[m]) pocsagSample(c, m, x, at);
	}
	c->pos += (len - offset) / stride;
	c->dtmfEmitted = 0; /* a held key is handed on once per buffer */
	for (int m = 0; m < NMOD; m++) if (c->q[m].n > 0) mask |= modules[m];
	return mask;
}

int GALSALIX_Init(void) { memset(ch, 0, sizeof ch); return 0; }
int GALSALIX_Close(void) { memset(ch, 0, sizeof ch); return 0; }
int GALSALIX_SetDebug(uint32_t channel, const char *debug) { return 0; }
int GALSALIX_GetLibVersion(uint8_t *version) { version[0] = 1; version[1] = 2; version[2] = 2; return 0; }

int GALSALIX_AddChannel(uint32_t channel) {
	if (find(channel)) return 0;
	for (int i = 0; i < MAXCH; i++) if (!ch[i].used) { memset(&ch[i], 0, sizeof ch[i]); ch[i].used = 1; ch[i].id = channel; ch[i].emitted = -1; return 0; }
	return -2;
}

int GALSALIX_DelChannel(uint32_t channel) { Channel *c = find(channel); if (!c) return -1; c->used = 0; return 0; }

int GALSALIX_ActivateDemodModule(uint32_t channel, uint32_t module) {
	Channel *c = find(channel); int m = modIndex(module); if (!c) return -1; if (m < 0) return -2;
	c->active |= module; return 0;
}

int GALSALIX_DeactivateDemodModule(uint32_t channel, uint32_t module) {
	Channel *c = find(channel); int m = modIndex(module); if (!c) return -1; if (m < 0) return -2;
	c->active &= ~module; c->q[m].n = 0; return 0;
}

int GALSALIX_SetActiveDemodModuleParam(uint32_t channel, uint32_t module, uint32_t param, uint32_t value) {
	Channel *c = find(channel); int m = modIndex(module); if (!c) return -1; if (m < 0 || !(c->active & module) || param >= 8) return -2;
	c->param[m][param] = value; return 0;
}

/* parameter 6 of a POCSAG module: the correlation level in hundredths (100 while in sync, else 0) */
int GALSALIX_GetActiveDemodModuleParam(uint32_t channel, uint32_t module, uint32_t param, uint32_t *value) {
	Channel *c = find(channel); int m = modIndex(module); if (!c) return -1; if (m < 0 || !(c->active & module) || param >= 8) return -2;
	*value = (m >= 2 && param == 6) ? (c->p[m - 2].synced ? 100 : 0) : c->param[m][param]; return 0;
}

int GALSALIX_DemodBuf16Bit1Channel(uint32_t channel, const uint8_t *buf, uint32_t len) { return demod(channel, buf, len, 2, 0); }
int GALSALIX_DemodBuf16Bit1of2Channels(uint32_t channel, const uint8_t *buf, uint32_t len, uint32_t offset) { return demod(channel, buf, len, 4, (int)offset); }

/* at most 100 symbols per call, the rest stay for the next */
int GALSALIX_GetSymbolsCount(uint32_t channel, uint32_t module, uint32_t *count) {
	Channel *c = find(channel); int m = modIndex(module); if (!c) return -1; if (m < 0) return -2;
	*count = c->q[m].n > 100 ? 100 : c->q[m].n; return 0;
}

int GALSALIX_GetSymbols(uint32_t channel, uint32_t module, Symbol *out, uint32_t count) {
	Channel *c = find(channel); int m = modIndex(module); if (!c) return -1; if (m < 0) return -2;
	Queue *q = &c->q[m]; int n = (int)count < q->n ? (int)count : q->n;
	memcpy(out, q->s, n * sizeof(Symbol)); memmove(q->s, q->s + n, (q->n - n) * sizeof(Symbol)); q->n -= n;
	return n;
}
