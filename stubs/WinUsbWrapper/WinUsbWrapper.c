/*
 * Stand-in for the native WinUsbWrapper library that RaltaLia.LorvaNo.AcqWrapped calls (cdecl, found by Mono as
 * libWinUsbWrapper.so). Instead of USB it simulates the modules on the bus: one 9063 (device class 0, the value of
 * LVEmsGlobal.Module.Module9063) and one 8960 (class 1), each as member 0 of its class.
 *
 * Each module answers a one-byte command written on pipe 1 by putting its reply on its reply pipe (0x81 for the
 * 9063, 0x83 for the 8960), emptied first of any reply left unread. What a module holds:
 *   device id  (9063: 4, 8960: 9)  six big-endian words in 64 bytes: product, member, board revision, then three
 *                                  companion words left blank (0), so the project's device-id check refuses them;
 *   firmware   (9063: 5, 8960: 3)  big-endian 16 bits;     revision (9063: 18, 8960: 11) big-endian 16 bits;
 *   form factor (9063: 17, 16 bytes; 8960: 21, 1 byte);   8960 calibration flags (17): calibrated, compensated,
 *                                  speed calibrated as 1/0 bytes;
 *   calibration (9063: 1)          two 64-byte pages of 32 big-endian words: even words 0x1000 + i (minimums),
 *                                  odd words 0xF000 - i (maximums);
 *   feature keys (9063: 2, 8960: 10) two 64-byte pages of 16 big-endian words: the 9063's page is erased (all
 *                                  0xFFFFFFFF), the 8960's holds 0x89600000 + i; none is a key for its serial number;
 *   language, units, scale, control (8960: 12, 4 bytes), set by the 8960's 5-byte command 0x01 l u s c on pipe 1;
 *   serial number                  "T" + product + member in two digits, as UTF-16LE owned by this library.
 * Command 15 (hard reset) empties the module's pipes; 170 (firmware update) and other commands get no reply.
 * Data pipes: what is written on pipe 2, 3 or 4 comes back on pipe 0x82, 0x83 or 0x84 (a loop-back), read as a
 * byte stream. A read of an empty pipe fails at once with the timeout error, as no data would come.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <pthread.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_PARAMETER 87
#define ERROR_SEM_TIMEOUT 121
#define PIPE_SIZE 65536

struct pipe
{
    uint8_t data[PIPE_SIZE];
    int length;
};

struct module
{
    int product;
    uint8_t replyPipe;
    uint16_t firmware;
    uint16_t revision;
    uint8_t formFactor;
    uint8_t calibrationFlags[3];
    uint8_t languageUnits[4];
    int open;
    uint8_t serial[2 * 16];
};

static struct module modules[2] =
{
    { 9063, 0x81, 0x0301, 0x0102, 1, { 0, 0, 0 }, { 0, 0, 0, 0 } },
    { 8960, 0x83, 0x0205, 0x0103, 1, { 1, 0, 1 }, { 0, 0, 0, 0 } },
};
static struct pipe pipes[2][4]; /* per module, pipes 0x81 to 0x84 */
static const uint8_t noSerial[2] = { 0, 0 };
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static struct module *find(int idIndex, int memberIndex)
{
    if (idIndex < 0 || idIndex > 1 || memberIndex != 0)
        return NULL;
    return &modules[idIndex];
}

static struct pipe *in(struct module *m, uint8_t pipeId)
{
    return &pipes[m - modules][(pipeId & 0x7F) - 1];
}

static int push(struct pipe *p, const uint8_t *data, int size)
{
    if (size < 0 || p->length + size > PIPE_SIZE)
        return ERROR_NOT_ENOUGH_MEMORY;
    memcpy(p->data + p->length, data, size);
    p->length += size;
    return 0;
}

static void putWord(uint8_t *at, uint32_t value, int bytes)
{
    for (int i = 0; i < bytes; i++)
        at[i] = (uint8_t)(value >> (8 * (bytes - 1 - i)));
}

/* Puts the module's answer to a one-byte command on its reply pipe. */
static void answer(struct module *m, int command)
{
    uint8_t reply[128];
    int size = 0;
    int is9063 = m->product == 9063;

    memset(reply, 0, sizeof reply);
    if (command == (is9063 ? 4 : 9))
    {
        uint32_t id[3] = { (uint32_t)m->product, 0, m->revision };
        for (int i = 0; i < 3; i++)
            putWord(reply + 4 * i, id[i], 4);
        size = 64;
    }
    else if (command == (is9063 ? 5 : 3))
    {
        putWord(reply, m->firmware, 2);
        size = 2;
    }
    else if (command == (is9063 ? 18 : 11))
    {
        putWord(reply, m->revision, 2);
        size = 2;
    }
    else if (command == (is9063 ? 2 : 10))
    {
        for (int i = 0; i < 32; i++)
            putWord(reply + 4 * i, is9063 ? 0xFFFFFFFFu : 0x89600000u + i, 4);
        size = 128;
    }
    else if (is9063 && command == 1)
    {
        for (int i = 0; i < 64; i++)
            putWord(reply + 2 * i, (i & 1) ? 0xF000 - i : 0x1000 + i, 2);
        size = 128;
    }
    else if (is9063 && command == 17)
    {
        reply[0] = m->formFactor;
        size = 16;
    }
    else if (!is9063 && command == 21)
    {
        reply[0] = m->formFactor;
        size = 1;
    }
    else if (!is9063 && command == 17)
    {
        memcpy(reply, m->calibrationFlags, 3);
        size = 3;
    }
    else if (!is9063 && command == 12)
    {
        memcpy(reply, m->languageUnits, 4);
        size = 4;
    }
    else if (command == 15)
    {
        for (int i = 0; i < 4; i++)
            pipes[m - modules][i].length = 0;
    }
    push(in(m, m->replyPipe), reply, size);
}

int OpenSpecificDevice(int idIndex, int memberIndex)
{
    struct module *m = find(idIndex, memberIndex);
    char text[16];
    if (m == NULL)
        return ERROR_FILE_NOT_FOUND;
    snprintf(text, sizeof text, "T%d%02d", m->product, memberIndex);
    pthread_mutex_lock(&lock);
    m->open++;
    memset(m->serial, 0, sizeof m->serial);
    for (int i = 0; text[i] != 0; i++)
        m->serial[2 * i] = (uint8_t)text[i];
    pthread_mutex_unlock(&lock);
    return 0;
}

const uint8_t *GetSerialNumber(int idIndex, int memberIndex)
{
    struct module *m = find(idIndex, memberIndex);
    return m != NULL && m->open ? m->serial : noSerial;
}

int SetPipePolicy2(int idIndex, int memberIndex, int timeout, uint8_t pipeId)
{
    struct module *m = find(idIndex, memberIndex);
    if (m == NULL || !m->open)
        return ERROR_FILE_NOT_FOUND;
    if ((pipeId < 1 || pipeId > 4) && (pipeId < 0x81 || pipeId > 0x84))
        return ERROR_INVALID_PARAMETER;
    return 0;
}

int WriteToDevice2(int idIndex, int memberIndex, const uint8_t *buffer, int size, int *written, uint8_t pipeId)
{
    struct module *m = find(idIndex, memberIndex);
    int ret = 0;
    *written = 0;
    if (m == NULL || !m->open)
        return ERROR_FILE_NOT_FOUND;
    if (pipeId < 1 || pipeId > 4 || size < 1)
        return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    if (pipeId == 1)
    {
        in(m, m->replyPipe)->length = 0;
        if (size == 1)
            answer(m, buffer[0]);
        else if (m->product == 8960 && size == 5 && buffer[0] == 0x01)
            memcpy(m->languageUnits, buffer + 1, 4);
    }
    else
        ret = push(in(m, pipeId), buffer, size);
    pthread_mutex_unlock(&lock);
    if (ret == 0)
        *written = size;
    return ret;
}

int ReadFromDevice2(int idIndex, int memberIndex, uint8_t *buffer, int size, int *read, uint8_t pipeId)
{
    struct module *m = find(idIndex, memberIndex);
    struct pipe *p;
    int count;
    *read = 0;
    if (m == NULL || !m->open)
        return ERROR_FILE_NOT_FOUND;
    if (pipeId < 0x81 || pipeId > 0x84 || size < 0)
        return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    p = in(m, pipeId);
    count = p->length < size ? p->length : size;
    memcpy(buffer, p->data, count);
    memmove(p->data, p->data + count, p->length - count);
    p->length -= count;
    pthread_mutex_unlock(&lock);
    *read = count;
    return count > 0 ? 0 : ERROR_SEM_TIMEOUT;
}

int CloseDevice2(int idIndex, int memberIndex)
{
    struct module *m = find(idIndex, memberIndex);
    if (m == NULL || !m->open)
        return ERROR_FILE_NOT_FOUND;
    pthread_mutex_lock(&lock);
    if (--m->open == 0)
        for (int i = 0; i < 4; i++)
            pipes[m - modules][i].length = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}
