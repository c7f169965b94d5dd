/*
 * Stand-in for mcHID.dll, the Windows USB HID library, and for the temperature/humidity
 * sensors behind it. Mono resolves DllImport("mcHID.dll") to libmcHID.so beside the exe.
 * Only the calls the program makes are here (see src/hidInterface.cs).
 *
 * Sensors come from the text file named by the environment variable MCHID_DEVICES, read at
 * each Connect (what was loaded before is cleared first). Unset or unreadable: no sensors.
 * File format, one entry per line; blank lines and lines starting with '#' are ignored:
 *   device <serial> <vendor id> <product id>   starts a sensor (ids decimal or 0x hex)
 *   version <text>                             a version line ('V' reply), in order;
 *                                              cut at 127 characters
 *   reading <temperature>,<humidity>           a reading ('2' reply), in order, repeating;
 *                                              at most 13 characters, longer ones are skipped
 * version and reading lines belong to the last device line above them.
 *
 * Reports are 17 bytes: [0] report id 0, [1] reply code, text from [2] ended by CR LF, rest 0.
 * Write(handle, data) takes data[1] as the command:
 *   '2'  queues one '2' (ack) report with the next reading (a sensor without readings: nak)
 *   'V'  queues the version lines as 'V' reports; a line longer than 13 characters is split
 *        into 14-character parts, the last part (0..13 characters) carries CR LF
 *   else queues one '1' (nak) report
 * Write returns false for an unknown handle or when the reply does not fit the queue
 * (QUEUE_MAX reports; nothing is queued then). Read(handle, buffer) moves the oldest queued
 * report into the buffer and returns true, else zero-fills it and returns false.
 * Handles are item index + 1. A mutex guards everything (timers may call from pool threads).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

#define REPORT_SIZE 17
#define MAX_DEVICES 16
#define MAX_VERSIONS 16
#define MAX_READINGS 64
#define TEXT_SIZE 128
#define READING_MAX 13  /* text that fits one report with CR LF (bytes 2..16) */
#define PART_SIZE 14    /* text bytes the program reads from a report without CR LF (2..15) */
#define QUEUE_MAX 256

typedef struct {
    char serial[TEXT_SIZE];
    unsigned vendor_id, product_id;
    char versions[MAX_VERSIONS][TEXT_SIZE];
    int version_count;
    char readings[MAX_READINGS][READING_MAX + 1];
    int reading_count, next_reading;
    unsigned char queue[QUEUE_MAX][REPORT_SIZE];
    int queue_head, queue_count;
} device_t;

static device_t devices[MAX_DEVICES];
static int device_count;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Strips trailing whitespace (including CR LF) in place. */
static void trim_end(char *s)
{
    size_t n = strlen(s);
    while (n > 0 && (s[n - 1] == '\n' || s[n - 1] == '\r' || s[n - 1] == ' ' || s[n - 1] == '\t'))
        s[--n] = '\0';
}

/* Text after "word " at the start of line (empty if the line is just the word), or NULL. */
static const char *keyword(const char *line, const char *word)
{
    size_t n = strlen(word);
    if (strncmp(line, word, n) != 0 || (line[n] != ' ' && line[n] != '\t' && line[n] != '\0'))
        return NULL;
    return line[n] == '\0' ? line + n : line + n + 1;
}

static void load_devices(void)
{
    const char *path = getenv("MCHID_DEVICES"), *rest;
    char line[512];
    FILE *f;
    device_t *d = NULL;

    memset(devices, 0, sizeof devices);
    device_count = 0;
    if (path == NULL || (f = fopen(path, "r")) == NULL)
        return;
    while (fgets(line, sizeof line, f) != NULL) {
        char *p = line;
        trim_end(line);
        while (*p == ' ' || *p == '\t')
            p++;
        if (*p == '\0' || *p == '#')
            continue;
        if ((rest = keyword(p, "device")) != NULL) {
            char serial[TEXT_SIZE], vid[32], pid[32];
            d = NULL;
            if (device_count >= MAX_DEVICES
                || sscanf(rest, "%127s %31s %31s", serial, vid, pid) != 3)
                continue;
            d = &devices[device_count++];
            strcpy(d->serial, serial);
            d->vendor_id = (unsigned)strtoul(vid, NULL, 0);
            d->product_id = (unsigned)strtoul(pid, NULL, 0);
        } else if ((rest = keyword(p, "version")) != NULL) {
            if (d != NULL && d->version_count < MAX_VERSIONS)
                snprintf(d->versions[d->version_count++], TEXT_SIZE, "%s", rest);
        } else if ((rest = keyword(p, "reading")) != NULL) {
            while (*rest == ' ' || *rest == '\t')
                rest++;
            if (d != NULL && d->reading_count < MAX_READINGS && *rest && strlen(rest) <= READING_MAX)
                strcpy(d->readings[d->reading_count++], rest);
        }
    }
    fclose(f);
}

/* Device for a handle (index + 1), or NULL. Call with the lock held. */
static device_t *find_device(intptr_t handle)
{
    if (handle < 1 || handle > device_count)
        return NULL;
    return &devices[handle - 1];
}

/* Appends one report: code, then len bytes of text, then CR LF if end_line. */
static void queue_report(device_t *d, char code, const char *text, size_t len, int end_line)
{
    unsigned char *r = d->queue[(d->queue_head + d->queue_count++) % QUEUE_MAX];
    memset(r, 0, REPORT_SIZE);
    r[1] = (unsigned char)code;
    memcpy(r + 2, text, len);
    if (end_line) {
        r[2 + len] = '\r';
        r[3 + len] = '\n';
    }
}

/* Reports for one version line: PART_SIZE parts while more than READING_MAX characters are
 * left, then the rest (0..READING_MAX) with CR LF. */
static int line_reports(const char *text)
{
    return (int)(strlen(text) / PART_SIZE) + 1;
}

int Connect(void *winHandle)
{
    (void)winHandle;
    pthread_mutex_lock(&lock);
    load_devices();
    pthread_mutex_unlock(&lock);
    return 1;
}

int Disconnect(void)
{
    pthread_mutex_lock(&lock);
    memset(devices, 0, sizeof devices);
    device_count = 0;
    pthread_mutex_unlock(&lock);
    return 1;
}

unsigned int GetItemCount(void)
{
    unsigned int n;
    pthread_mutex_lock(&lock);
    n = (unsigned int)device_count;
    pthread_mutex_unlock(&lock);
    return n;
}

unsigned int GetItem(unsigned int index)
{
    unsigned int h;
    pthread_mutex_lock(&lock);
    h = index < (unsigned int)device_count ? index + 1 : 0;
    pthread_mutex_unlock(&lock);
    return h;
}

unsigned int GetVendorID(intptr_t handle)
{
    unsigned int v = 0;
    device_t *d;
    pthread_mutex_lock(&lock);
    if ((d = find_device(handle)) != NULL)
        v = d->vendor_id;
    pthread_mutex_unlock(&lock);
    return v;
}

unsigned int GetProductID(intptr_t handle)
{
    unsigned int v = 0;
    device_t *d;
    pthread_mutex_lock(&lock);
    if ((d = find_device(handle)) != NULL)
        v = d->product_id;
    pthread_mutex_unlock(&lock);
    return v;
}

int GetSerialNumber(intptr_t handle, char *text, unsigned int len)
{
    int ok = 0;
    device_t *d;
    if (text == NULL || len == 0)
        return 0;
    text[0] = '\0';
    pthread_mutex_lock(&lock);
    if ((d = find_device(handle)) != NULL) {
        snprintf(text, len, "%s", d->serial);
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int Write(intptr_t handle, unsigned char *data)
{
    int ok = 0, i, need = 0;
    device_t *d;
    if (data == NULL)
        return 0;
    pthread_mutex_lock(&lock);
    if ((d = find_device(handle)) != NULL) {
        if (data[1] == '2' && d->reading_count > 0) {
            const char *text = d->readings[d->next_reading];
            if ((ok = d->queue_count < QUEUE_MAX)) {
                queue_report(d, '2', text, strlen(text), 1);
                d->next_reading = (d->next_reading + 1) % d->reading_count;
            }
        } else if (data[1] == 'V') {
            for (i = 0; i < d->version_count; i++)
                need += line_reports(d->versions[i]);
            if ((ok = d->queue_count + need <= QUEUE_MAX)) {
                for (i = 0; i < d->version_count; i++) {
                    const char *p = d->versions[i];
                    size_t left = strlen(p);
                    for (; left > READING_MAX; p += PART_SIZE, left -= PART_SIZE)
                        queue_report(d, 'V', p, PART_SIZE, 0);
                    queue_report(d, 'V', p, left, 1);
                }
            }
        } else if ((ok = d->queue_count < QUEUE_MAX)) {
            queue_report(d, '1', "", 0, 1);
        }
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int Read(intptr_t handle, unsigned char *data)
{
    int ok = 0;
    device_t *d;
    if (data == NULL)
        return 0;
    memset(data, 0, REPORT_SIZE);
    pthread_mutex_lock(&lock);
    if ((d = find_device(handle)) != NULL && d->queue_count > 0) {
        memcpy(data, d->queue[d->queue_head], REPORT_SIZE);
        d->queue_head = (d->queue_head + 1) % QUEUE_MAX;
        d->queue_count--;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}
