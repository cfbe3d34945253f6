/*
 * Stand-in for the wave-in functions of winmm.dll (the Windows sound-card input API) that WaveInput imports
 * (WaveInInterop). There is no sound card here: the one input device, "WAV file", plays the WAV file named by the
 * environment variable WAVEIN_FILE (16-bit PCM) as if captured, in real time, through the same buffer protocol:
 * open (callback function), prepare, add buffers, start, one MM_WIM_DATA callback per filled buffer, stop, reset
 * (queued buffers come back empty), unprepare, close. The file is converted to the format opened (channels, rate);
 * after its end, and without a file, the device delivers silence. Built by 020's project as libwinmm.so; Mono finds
 * it through the dllmap in WaveInput.dll.config.
 * It also stands in for the MCI string commands that 028's play-sound action sends (mciSendString: open, status
 * length/position, play, stop, close; mciGetErrorString), for 16-bit PCM WAV files: there is no sound device, so a
 * play only runs its time (the position follows the clock from "from" to "to"). 028 imports kernel32's
 * GetShortPathName for the open command: it is here too and answers the path as given.
 * TelegramsEvents.dll.config points Mono at this library for those functions.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct { void *data; int length, recorded; void *user; int flags, loops; void *next; int reserved; } WAVEHDR;
#pragma pack(push, 2)
typedef struct { unsigned short tag; short channels; int rate, bytesPerSecond; short blockAlign, bits, extra; } WAVEFORMATEX;
#pragma pack(pop)
typedef void (*Callback)(void *device, unsigned message, int instance, WAVEHDR *header, int reserved);

enum { WIM_OPEN = 0x3BE, WIM_CLOSE = 0x3BF, WIM_DATA = 0x3C0, DONE = 1, PREPARED = 2, INQUEUE = 16,
	CALLBACK_TYPEMASK = 0x70000, CALLBACK_FUNCTION = 0x30000, QUERY = 1 };
enum { OK = 0, ERROR = 1, BADDEVICEID = 2, INVALHANDLE = 5, INVALPARAM = 11, BADFORMAT = 32, STILLPLAYING = 33 };
#define QUEUE 64

typedef struct {
	Callback callback; int instance; WAVEFORMATEX format;
	short *pcm; long frames, position; int fileChannels, fileRate;
	WAVEHDR queue[QUEUE]; int head, count;
	pthread_mutex_t lock; pthread_cond_t wake; pthread_t thread; int started;
} Device;

static void notify(Device *d, unsigned message, WAVEHDR *h) { if (d->callback) d->callback(d, message, d->instance, h, 0); }

/* Reads a 16-bit PCM WAV file; 0 when it cannot. */
static int load(Device *d, const char *path) {
	FILE *f = fopen(path, "rb");
	unsigned char head[12], chunk[8];
	int ok = 0;
	if (!f) return 0;
	if (fread(head, 1, 12, f) == 12 && !memcmp(head, "RIFF", 4) && !memcmp(head + 8, "WAVE", 4)) {
		int bits = 0, tag = 0;
		while (fread(chunk, 1, 8, f) == 8) {
			long size = chunk[4] | chunk[5] << 8 | chunk[6] << 16 | (long)chunk[7] << 24;
			if (!memcmp(chunk, "fmt ", 4)) {
				unsigned char fmt[16];
				if (size < 16 || fread(fmt, 1, 16, f) != 16) break;
				tag = fmt[0] | fmt[1] << 8; d->fileChannels = fmt[2] | fmt[3] << 8;
				d->fileRate = fmt[4] | fmt[5] << 8 | fmt[6] << 16 | fmt[7] << 24; bits = fmt[14] | fmt[15] << 8;
				fseek(f, size - 16 + (size & 1), SEEK_CUR);
			} else if (!memcmp(chunk, "data", 4)) {
				if (tag != 1 || bits != 16 || d->fileChannels < 1 || d->fileRate < 1) break;
				d->pcm = malloc(size + 2);
				d->frames = (long)fread(d->pcm, 1, size, f) / 2 / d->fileChannels;
				ok = 1;
				break;
			} else fseek(f, size + (size & 1), SEEK_CUR);
		}
	}
	fclose(f);
	return ok;
}

/* Fills `frames` frames of the opened format from the file at the device's position (nearest sample). */
static void fill(Device *d, short *out, int frames) {
	for (int i = 0; i < frames; i++, d->position++) {
		long src = (long)(d->position * (double)d->fileRate / d->format.rate);
		for (int c = 0; c < d->format.channels; c++) {
			short v = 0;
			if (d->pcm && src < d->frames) {
				short *frame = d->pcm + src * d->fileChannels;
				v = d->format.channels == 1 && d->fileChannels > 1 ? (short)((frame[0] + frame[1]) / 2) : frame[c < d->fileChannels ? c : 0];
			}
			out[i * d->format.channels + c] = v;
		}
	}
}

/* Capture thread: returns each queued buffer filled once its time has passed. */
static void *run(void *arg) {
	Device *d = arg;
	struct timespec next;
	clock_gettime(CLOCK_REALTIME, &next);
	pthread_mutex_lock(&d->lock);
	while (d->started) {
		if (d->count == 0) { pthread_cond_wait(&d->wake, &d->lock); continue; }
		WAVEHDR h = d->queue[d->head];
		int frames = h.length / d->format.blockAlign;
		long ns = next.tv_nsec + (long)(frames * 1e9 / d->format.rate);
		next.tv_sec += ns / 1000000000; next.tv_nsec = ns % 1000000000;
		while (d->started && pthread_cond_timedwait(&d->wake, &d->lock, &next) == 0) { }
		if (!d->started) break;
		d->head = (d->head + 1) % QUEUE; d->count--;
		fill(d, h.data, frames);
		h.recorded = frames * d->format.blockAlign; h.flags = (h.flags | DONE) & ~INQUEUE;
		pthread_mutex_unlock(&d->lock);
		notify(d, WIM_DATA, &h);
		pthread_mutex_lock(&d->lock);
	}
	pthread_mutex_unlock(&d->lock);
	return NULL;
}

int waveInGetNumDevs(void) { return 1; }

int mmioStringToFOURCC(const char *s, int flags) {
	int v = 0;
	for (int i = 0; i < 4 && s[i]; i++) v |= (unsigned char)s[i] << (8 * i);
	return v;
}

/* WAVEINCAPS; with a size of 80 bytes or more the name is written as UTF-16 (the wide layout). */
int waveInGetDevCaps(int id, unsigned char *caps, int size) {
	static const char name[] = "WAV file";
	int wide = size >= 80, at = 8 + (wide ? 64 : 32), formats = 0xFFF;
	short channels = 2;
	if (id != 0 && id != -1) return BADDEVICEID;
	if (size < 48) return INVALPARAM;
	memset(caps, 0, size);
	caps[0] = caps[2] = caps[4] = 1;
	for (int i = 0; name[i]; i++) caps[8 + (wide ? 2 * i : i)] = name[i];
	memcpy(caps + at, &formats, 4);
	memcpy(caps + at + 4, &channels, 2);
	return OK;
}

int waveInOpen(Device **handle, int id, const WAVEFORMATEX *format, Callback callback, int instance, int flags) {
	const char *path = getenv("WAVEIN_FILE");
	Device *d;
	if (id != 0 && id != -1) return BADDEVICEID;
	if (format->tag != 1 || format->bits != 16 || format->channels < 1 || format->channels > 2 || format->rate < 1) return BADFORMAT;
	if ((flags & CALLBACK_TYPEMASK) != CALLBACK_FUNCTION && (flags & CALLBACK_TYPEMASK) != 0) return INVALPARAM;
	if (flags & QUERY) return OK;
	d = calloc(1, sizeof *d);
	if (path && *path && !load(d, path)) { free(d); return ERROR; }
	d->callback = (flags & CALLBACK_TYPEMASK) ? callback : NULL; d->instance = instance; d->format = *format;
	d->format.blockAlign = (short)(format->channels * 2);
	pthread_mutex_init(&d->lock, NULL); pthread_cond_init(&d->wake, NULL);
	*handle = d;
	notify(d, WIM_OPEN, NULL);
	return OK;
}

int waveInPrepareHeader(Device *d, WAVEHDR *h, int size) { if (!d) return INVALHANDLE; h->flags |= PREPARED; return OK; }
int waveInUnprepareHeader(Device *d, WAVEHDR *h, int size) { if (!d) return INVALHANDLE; h->flags &= ~PREPARED; return OK; }

/* The header is queued by value: the buffer it points at is filled, the callback gets a copy with the count set. */
int waveInAddBuffer(Device *d, WAVEHDR *h, int size) {
	int result = OK;
	if (!d) return INVALHANDLE;
	if (!h->data || h->length < d->format.blockAlign) return INVALPARAM;
	pthread_mutex_lock(&d->lock);
	if (d->count == QUEUE) result = ERROR;
	else { d->queue[(d->head + d->count++) % QUEUE] = *h; d->queue[(d->head + d->count - 1) % QUEUE].flags |= INQUEUE; }
	pthread_cond_signal(&d->wake);
	pthread_mutex_unlock(&d->lock);
	return result;
}

int waveInStart(Device *d) {
	if (!d) return INVALHANDLE;
	pthread_mutex_lock(&d->lock);
	if (!d->started) { d->started = 1; pthread_create(&d->thread, NULL, run, d); }
	pthread_mutex_unlock(&d->lock);
	return OK;
}

int waveInStop(Device *d) {
	int was;
	if (!d) return INVALHANDLE;
	pthread_mutex_lock(&d->lock);
	was = d->started; d->started = 0;
	pthread_cond_signal(&d->wake);
	pthread_mutex_unlock(&d->lock);
	if (was) pthread_join(d->thread, NULL);
	return OK;
}

/* Stops and hands every queued buffer back as done and empty. */
int waveInReset(Device *d) {
	if (!d) return INVALHANDLE;
	waveInStop(d);
	pthread_mutex_lock(&d->lock);
	while (d->count > 0) {
		WAVEHDR h = d->queue[d->head];
		d->head = (d->head + 1) % QUEUE; d->count--;
		h.recorded = 0; h.flags = (h.flags | DONE) & ~INQUEUE;
		pthread_mutex_unlock(&d->lock);
		notify(d, WIM_DATA, &h);
		pthread_mutex_lock(&d->lock);
	}
	pthread_mutex_unlock(&d->lock);
	return OK;
}

int waveInClose(Device *d) {
	if (!d) return INVALHANDLE;
	if (d->count > 0) return STILLPLAYING;
	waveInStop(d);
	notify(d, WIM_CLOSE, NULL);
	pthread_mutex_destroy(&d->lock); pthread_cond_destroy(&d->wake);
	free(d->pcm); free(d);
	return OK;
}

/* ---- MCI string commands: one entry per alias ---- */
enum { MCI_BADCOMMAND = 261, MCI_BADALIAS = 263, MCI_NOFILE = 275, MCI_BADPARAM = 274 };
#define ALIASES 32
typedef struct { char alias[128]; long length, from, to, stoppedAt; struct timespec started; int used, playing; } Media;
static Media media[ALIASES];
static pthread_mutex_t mciLock = PTHREAD_MUTEX_INITIALIZER;

static long nowMs(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return t.tv_sec * 1000L + t.tv_nsec / 1000000; }

static Media *find(const char *alias) {
	for (int i = 0; i < ALIASES; i++) if (media[i].used && !strcmp(media[i].alias, alias)) return &media[i];
	return NULL;
}

static long position(Media *m) {
	long at;
	if (!m->playing) return m->stoppedAt;
	at = m->from + nowMs() - (m->started.tv_sec * 1000L + m->started.tv_nsec / 1000000);
	if (at >= m->to) { m->playing = 0; m->stoppedAt = at = m->to; }
	return at;
}

/* "open <file> [type <t>] alias <a>": the file's length in ms from its WAV header. */
static int mciOpen(const char *args) {
	char path[1024], alias[128];
	const char *end = strstr(args, " type "), *as = strstr(args, " alias ");
	Device d;
	if (!as || sscanf(as + 7, "%127s", alias) != 1) return MCI_BADPARAM;
	if (!end || end > as) end = as;
	snprintf(path, sizeof path, "%.*s", (int)(end - args), args);
	memset(&d, 0, sizeof d);
	if (!load(&d, path)) return MCI_NOFILE;
	for (int i = 0; i < ALIASES; i++)
		if (!media[i].used) {
			memset(&media[i], 0, sizeof media[i]);
			media[i].used = 1; strcpy(media[i].alias, alias);
			media[i].length = (long)(d.frames * 1000.0 / d.fileRate);
			free(d.pcm);
			return OK;
		}
	free(d.pcm);
	return ERROR;
}

int mciSendString(const char *command, char *ret, int retLength, void *window) {
	char verb[16], alias[128], what[32];
	int result = OK, n = 0;
	Media *m;
	if (ret && retLength > 0) *ret = 0;
	if (!command || sscanf(command, "%15s %n", verb, &n) != 1) return MCI_BADCOMMAND;
	pthread_mutex_lock(&mciLock);
	if (!strcmp(verb, "open")) result = mciOpen(command + n);
	else if (sscanf(command + n, "%127s", alias) != 1 || !(m = find(alias))) result = MCI_BADALIAS;
	else if (!strcmp(verb, "status")) {
		if (sscanf(command + n, "%*s %31s", what) != 1) result = MCI_BADPARAM;
		else if (ret && retLength > 0) snprintf(ret, retLength, "%ld", !strcmp(what, "length") ? m->length : position(m));
	} else if (!strcmp(verb, "play")) {
		const char *from = strstr(command, " from "), *to = strstr(command, " to ");
		m->from = from ? atol(from + 6) : position(m);
		m->to = to ? atol(to + 4) : m->length;
		if (m->to > m->length) m->to = m->length;
		clock_gettime(CLOCK_MONOTONIC, &m->started);
		m->playing = 1;
	} else if (!strcmp(verb, "stop")) { m->stoppedAt = position(m); m->playing = 0; }
	else if (!strcmp(verb, "close")) m->used = 0;
	else result = MCI_BADCOMMAND;
	pthread_mutex_unlock(&mciLock);
	return result;
}

int mciGetErrorString(int error, char *text, int length) {
	const char *message = error == MCI_BADCOMMAND ? "unknown command" : error == MCI_BADALIAS ? "no such device (alias)"
		: error == MCI_NOFILE ? "file not found or not a 16-bit PCM WAV file" : error == MCI_BADPARAM ? "missing parameter" : "error";
	if (!text || length <= 0) return 0;
	snprintf(text, length, "%s", message);
	return 1;
}

/* kernel32 GetShortPathName: paths have no short form here, the path is answered as it is. */
int GetShortPathName(const char *longPath, char *shortPath, int length) {
	int needed = (int)strlen(longPath);
	if (needed >= length) return needed + 1;
	strcpy(shortPath, longPath);
	return needed;
}
