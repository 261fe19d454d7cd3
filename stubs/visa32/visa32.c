/*
 * STAND-IN for the VISA C library (visa32) and the instruments behind it. It is not a driver:
 * it simulates the resources named by the environment variable VISA_STUB_RESOURCES (a ';'
 * separated list; the default covers GPIB, serial, TCPIP, USB and one register-based VXI
 * resource). Sessions keep VISA's attributes with their default values; a written query (text
 * with '?') makes the instrument answer (*IDN? gives an identity built from the resource name,
 * other queries answer with the query's text); a read with no answer pending ends in
 * VI_ERROR_TMO; register calls work on a per-resource memory block; enabled service-request
 * events are queued for viWaitOnEvent or passed to the installed handler. Every call sends one
 * trace line "<duration> <call text>" as a UDP datagram to 127.0.0.1 on the port given by
 * VISA_STUB_TRACE_PORT (default 47011), the call-monitor feed. Status codes and attribute ids
 * are the public values of the VISA specification.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <pthread.h>
#include <regex.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>
#include <arpa/inet.h>
#include <netinet/in.h>
#include <sys/socket.h>

typedef int32_t ViStatus;
typedef uint32_t ViSession;
typedef uint16_t ViUInt16;
typedef void (*ViHndlr)(ViSession vi, uint32_t type, ViSession ctx, uint32_t user);

#define VI_SUCCESS                0
#define VI_SUCCESS_EVENT_EN       0x3FFF0002
#define VI_SUCCESS_EVENT_DIS      0x3FFF0003
#define VI_SUCCESS_QUEUE_EMPTY    0x3FFF0004
#define VI_SUCCESS_TERM_CHAR      0x3FFF0005
#define VI_SUCCESS_MAX_CNT        0x3FFF0006
#define VI_SUCCESS_NESTED_EXCLUSIVE 0x3FFF009A
#define VI_SUCCESS_SYNC           0x3FFF009B
#define VI_WARN_UNKNOWN_STATUS    0x3FFF0085
#define VI_ERROR                  ((ViStatus)0xBFFF0000)
#define VI_ERROR_INV_OBJECT       ((ViStatus)0xBFFF000E)
#define VI_ERROR_RSRC_LOCKED      ((ViStatus)0xBFFF000F)
#define VI_ERROR_INV_EXPR         ((ViStatus)0xBFFF0010)
#define VI_ERROR_RSRC_NFOUND      ((ViStatus)0xBFFF0011)
#define VI_ERROR_INV_RSRC_NAME    ((ViStatus)0xBFFF0012)
#define VI_ERROR_TMO              ((ViStatus)0xBFFF0015)
#define VI_ERROR_INV_JOB_ID       ((ViStatus)0xBFFF001C)
#define VI_ERROR_NSUP_ATTR        ((ViStatus)0xBFFF001D)
#define VI_ERROR_NSUP_ATTR_STATE  ((ViStatus)0xBFFF001E)
#define VI_ERROR_ATTR_READONLY    ((ViStatus)0xBFFF001F)
#define VI_ERROR_INV_EVENT        ((ViStatus)0xBFFF0026)
#define VI_ERROR_INV_MECH         ((ViStatus)0xBFFF0027)
#define VI_ERROR_HNDLR_NINSTALLED ((ViStatus)0xBFFF0028)
#define VI_ERROR_INV_HNDLR_REF    ((ViStatus)0xBFFF0029)
#define VI_ERROR_NENABLED         ((ViStatus)0xBFFF002F)
#define VI_ERROR_ABORT            ((ViStatus)0xBFFF0030)
#define VI_ERROR_ALLOC            ((ViStatus)0xBFFF003C)
#define VI_ERROR_INV_SPACE        ((ViStatus)0xBFFF003E)
#define VI_ERROR_INV_OFFSET       ((ViStatus)0xBFFF0051)
#define VI_ERROR_NSUP_OPER        ((ViStatus)0xBFFF0067)
#define VI_ERROR_WINDOW_NMAPPED   ((ViStatus)0xBFFF0068)
#define VI_ERROR_TRIG_NMAPPED     ((ViStatus)0xBFFF007E)
#define VI_ERROR_SESN_NLOCKED     ((ViStatus)0xBFFF009C)
#define VI_ERROR_FILE_ACCESS      ((ViStatus)0xBFFF00A1)

#define VI_EVENT_IO_COMPLETION    0x3FFF2009u
#define VI_EVENT_SERVICE_REQ      0x3FFF200Bu
#define VI_ALL_ENABLED_EVENTS     0x3FFF7FFFu
#define VI_ATTR_EVENT_TYPE        0x3FFF4010u
#define VI_QUEUE 1
#define VI_HNDLR 2
#define VI_SUSPEND_HNDLR 4
#define VI_ALL_MECH 0xFFFF

enum { INTF_GPIB = 1, INTF_VXI = 2, INTF_ASRL = 4, INTF_TCPIP = 6, INTF_USB = 7 };
enum { K_FREE, K_RM, K_INSTR, K_FIND, K_EVENT };
#define MAXS 512
#define MAXR 32
#define MEMSZ 65536
#define NEV 2

/* One simulated instrument. */
typedef struct {
    char name[256];
    int intf, num;
    ViSession lock_owner; int lock_count;
    unsigned char mem[MEMSZ];               /* register / memory space */
    uint32_t alloc_off[16], alloc_len[16];
    unsigned char usb[256]; size_t usblen;  /* data of the last USB control-out */
} Rsrc;

/* Attribute table: id, size in bytes (0 = string), read-only, interface (0 = all), default. */
typedef struct { uint32_t id; int size; int ro; int intf; uint32_t def; char kind; } Attr;
static const Attr attrs[] = {
    {0xBFFF0001u, 0, 1, 0, 0, 's'}, {0xBFFF0002u, 0, 1, 0, 0, 's'},        /* RSRC_CLASS, RSRC_NAME */
    {0x3FFF0003u, 4, 1, 0, 0x00010000u, 'u'}, {0x3FFF0170u, 4, 1, 0, 0x00500800u, 'u'}, /* IMPL, SPEC */
    {0x3FFF0175u, 2, 1, 0, 0x0FFFu, 'u'}, {0xBFFF0174u, 0, 1, 0, 0, 's'},  /* RSRC_MANF_ID, NAME */
    {0x3FFF0171u, 2, 1, 0, 0, 'u'}, {0x3FFF0176u, 2, 1, 0, 0, 'u'},        /* INTF_TYPE, INTF_NUM */
    {0xBFFF00E9u, 0, 1, 0, 0, 's'}, {0x3FFF0004u, 4, 1, 0, 0, 'u'},        /* INTF_INST_NAME, LOCK_STATE */
    {0x3FFF001Au, 4, 0, 0, 2000, 'u'}, {0x3FFF0018u, 1, 0, 0, 0x0A, 'u'},  /* TMO_VALUE, TERMCHAR */
    {0x3FFF0038u, 2, 0, 0, 0, 'b'}, {0x3FFF0016u, 2, 0, 0, 1, 'b'},        /* TERMCHAR_EN, SEND_END_EN */
    {0x3FFF0036u, 2, 0, 0, 0, 'b'}, {0x3FFF0005u, 4, 0, 0, 50, 'u'},       /* SUPPRESS_END_EN, MAX_QUEUE */
    {0x3FFF001Cu, 2, 0, 0, 1, 'u'}, {0x3FFF0192u, 2, 0, 0, 0, 'b'},        /* IO_PROT, FILE_APPEND_EN */
    {0x3FFF0021u, 4, 0, INTF_ASRL, 9600, 'u'}, {0x3FFF0022u, 2, 0, INTF_ASRL, 8, 'u'},  /* BAUD, DATA_BITS */
    {0x3FFF0023u, 2, 0, INTF_ASRL, 0, 'u'}, {0x3FFF0024u, 2, 0, INTF_ASRL, 10, 'u'},   /* PARITY, STOP */
    {0x3FFF0025u, 2, 0, INTF_ASRL, 0, 'u'}, {0x3FFF00B3u, 2, 0, INTF_ASRL, 2, 'u'},    /* FLOW, END_IN */
    {0x3FFF00B4u, 2, 0, INTF_ASRL, 0, 'u'}, {0x3FFF00ACu, 4, 1, INTF_ASRL, 0, 'u'},    /* END_OUT, AVAIL */
    {0x3FFF0172u, 2, 1, INTF_GPIB, 0, 'u'}, {0x3FFF0173u, 2, 1, INTF_GPIB, 0xFFFF, 'u'}, /* PRIM, SEC */
    {0x3FFF001Bu, 2, 0, INTF_GPIB, 1, 'b'}, {0x3FFF0184u, 2, 0, INTF_GPIB, 0, 'b'},    /* READDR, UNADDR */
    {0x3FFF0181u, 2, 1, INTF_GPIB, 0, 'u'}, {0x3FFF005Cu, 2, 1, INTF_GPIB, 0, 'u'},    /* REN, ADDR_STATE */
    {0x3FFF0057u, 2, 1, INTF_GPIB, 0, 'u'}, {0x3FFF005Eu, 2, 1, INTF_GPIB, 1, 'b'},    /* ATN, CIC */
    {0x3FFF0062u, 2, 1, INTF_GPIB, 0, 'u'}, {0x3FFF0067u, 2, 1, INTF_GPIB, 0, 'u'},    /* NDAC, SRQ */
    {0x3FFF0068u, 2, 1, INTF_GPIB, 1, 'b'}, {0x3FFF0069u, 2, 1, INTF_GPIB, 0xFFFE, 'u'}, /* SYS_CNTRL, HS488 */
    {0xBFFF0195u, 0, 1, INTF_TCPIP, 0, 's'}, {0xBFFF0196u, 0, 1, INTF_TCPIP, 0, 's'},  /* ADDR, HOSTNAME */
    {0xBFFF0199u, 0, 1, INTF_TCPIP, 0, 's'}, {0x3FFF0197u, 2, 1, INTF_TCPIP, 111, 'u'}, /* DEVICE, PORT */
    {0x3FFF019Au, 2, 0, INTF_TCPIP, 1, 'b'}, {0x3FFF019Bu, 2, 0, INTF_TCPIP, 0, 'b'},  /* NODELAY, KEEPALIVE */
    {0xBFFF01A0u, 0, 1, INTF_USB, 0, 's'}, {0x3FFF01A1u, 2, 1, INTF_USB, 0, 'u'},      /* SERIAL, INTFC */
    {0x3FFF01A7u, 2, 1, INTF_USB, 1, 'u'},                                             /* PROTOCOL */
    {0x3FFF00D5u, 2, 1, INTF_VXI, 0, 'u'}, {0x3FFF00C3u, 2, 1, INTF_VXI, 1, 'u'},      /* VXI_LA, WIN_ACCESS */
};
#define NATTR (sizeof attrs / sizeof attrs[0])

typedef struct { uint32_t type, ctx; } Ev;
typedef struct {
    int kind;
    int r;                                   /* resource index (INSTR, EVENT) */
    char out[8192]; size_t outlen;           /* the instrument's answers waiting for this session */
    ViSession parent;                        /* RM of an INSTR or FIND, session of an EVENT */
    uint32_t val[NATTR];
    int found[MAXR], nfound, next;           /* FIND list */
    uint32_t evtype;                         /* EVENT context */
    int mech[NEV];                           /* enabled mechanisms per event kind */
    Ev queue[64]; int qhead, qlen;
    ViHndlr hndlr[NEV]; uint32_t huser[NEV];
    uint32_t jobs[8]; int njobs;             /* pending asynchronous jobs */
    int mapped; uint32_t mapoff, mapsize;
    uint16_t trig[8][2]; int ntrig;
} Sesn;

static Rsrc rs[MAXR];
static int nrs = -1;
static Sesn ss[MAXS];
static uint32_t nextjob = 1;
static pthread_mutex_t mu;
static pthread_cond_t evcond = PTHREAD_COND_INITIALIZER;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static int tracefd = -1;
static struct sockaddr_in traceaddr;

static int intf_of(const char *s, int *len)
{
    static const struct { const char *p; int t; } k[] = {
        {"GPIB", INTF_GPIB}, {"VXI", INTF_VXI}, {"ASRL", INTF_ASRL}, {"TCPIP", INTF_TCPIP}, {"USB", INTF_USB}};
    for (size_t i = 0; i < sizeof k / sizeof k[0]; i++)
        if (strncasecmp(s, k[i].p, strlen(k[i].p)) == 0) { *len = (int)strlen(k[i].p); return k[i].t; }
    return 0;
}

/* Splits "GPIB0::1::INSTR" into interface, number, the middle part and the class; writes the
 * expanded name. Returns 0 when the name is not a resource name. */
static int parse_name(const char *name, int *intf, int *num, char *cls, char *expanded)
{
    int len;
    if (!name || !(*intf = intf_of(name, &len))) return 0;
    const char *p = name + len;
    *num = 0;
    while (isdigit((unsigned char)*p)) *num = *num * 10 + (*p++ - '0');
    if (*p && strncmp(p, "::", 2) != 0) return 0;
    char rest[256] = "";
    snprintf(rest, sizeof rest, "%s", p);
    const char *last = strrchr(rest, ':');
    const char *classes[] = {"INSTR", "INTFC", "SOCKET", "BACKPLANE", "MEMACC", "SERVANT", "RAW"};
    strcpy(cls, "INSTR");
    int has = 0;
    if (last) for (size_t i = 0; i < 7; i++) if (strcasecmp(last + 1, classes[i]) == 0) { strcpy(cls, classes[i]); has = 1; }
    if (has) rest[last - 1 - rest] = 0;
    if (*intf != INTF_ASRL && rest[0] == 0) return 0;
    static const char *names[] = {"", "GPIB", "VXI", "", "ASRL", "", "TCPIP", "USB"};
    sprintf(expanded, "%s%d%s::%s", names[*intf], *num, rest, cls);
    return 1;
}

static void init(void)
{
    pthread_mutexattr_t a;
    pthread_mutexattr_init(&a);
    pthread_mutexattr_settype(&a, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&mu, &a);
    const char *list = getenv("VISA_STUB_RESOURCES");
    if (!list || !*list)
        list = "GPIB0::1::INSTR;ASRL1::INSTR;TCPIP0::localhost::inst0::INSTR;USB0::0x1234::0x5678::SN0001::INSTR;VXI0::1::INSTR";
    char buf[4096], cls[32], exp[256];
    snprintf(buf, sizeof buf, "%s", list);
    nrs = 0;
    for (char *save, *t = strtok_r(buf, ";", &save); t && nrs < MAXR; t = strtok_r(NULL, ";", &save)) {
        Rsrc *r = &rs[nrs];
        if (!parse_name(t, &r->intf, &r->num, cls, exp)) continue;
        snprintf(r->name, sizeof r->name, "%s", exp);
        nrs++;
    }
    const char *port = getenv("VISA_STUB_TRACE_PORT");
    traceaddr.sin_family = AF_INET;
    traceaddr.sin_port = htons((uint16_t)(port && *port ? atoi(port) : 47011));
    traceaddr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    tracefd = socket(AF_INET, SOCK_DGRAM, 0);
}

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

/* Sends "<duration> <call text> = <status>" to the call-monitor port and returns st. Control
 * characters in the text (data read or written) go out as escapes (\n, \r, \t, \xHH), as a call
 * trace shows them, so each call stays one line. */
static ViStatus trace(double t0, ViStatus st, const char *fmt, ...)
{
    char line[1024], out[4096];
    int n = snprintf(line, sizeof line, "%.6f ", now() - t0), m = 0;
    va_list ap;
    va_start(ap, fmt);
    n += vsnprintf(line + n, sizeof line - n, fmt, ap);
    va_end(ap);
    if (n < (int)sizeof line) snprintf(line + n, sizeof line - n, " = 0x%08X", (uint32_t)st);
    for (const unsigned char *p = (const unsigned char *)line; *p; p++) {
        if (*p == '\n') m += sprintf(out + m, "\\n");
        else if (*p == '\r') m += sprintf(out + m, "\\r");
        else if (*p == '\t') m += sprintf(out + m, "\\t");
        else if (*p < 32 || *p == 127) m += sprintf(out + m, "\\x%02X", *p);
        else out[m++] = (char)*p;
    }
    if (tracefd >= 0) sendto(tracefd, out, m, 0, (struct sockaddr *)&traceaddr, sizeof traceaddr);
    return st;
}

#define BEGIN double t0 = now(); pthread_once(&once, init); pthread_mutex_lock(&mu); ViStatus st = VI_SUCCESS
#define END(...) pthread_mutex_unlock(&mu); return trace(t0, st, __VA_ARGS__)

static ViSession new_sesn(int kind)
{
    for (ViSession i = 1; i < MAXS; i++)
        if (ss[i].kind == K_FREE) { memset(&ss[i], 0, sizeof ss[i]); ss[i].kind = kind; return i; }
    return 0;
}

static Sesn *get(ViSession vi, int kind)
{
    return (vi > 0 && vi < MAXS && ss[vi].kind == kind) ? &ss[vi] : NULL;
}

/* An INSTR session that may act on its resource now; sets *st otherwise. */
static Sesn *instr(ViSession vi, ViStatus *st)
{
    Sesn *s = get(vi, K_INSTR);
    if (!s) { *st = VI_ERROR_INV_OBJECT; return NULL; }
    Rsrc *r = &rs[s->r];
    if (r->lock_owner && r->lock_owner != vi) { *st = VI_ERROR_RSRC_LOCKED; return NULL; }
    return s;
}

/* Same, but only on the interface types given as a bit mask (1 << intf). */
static Sesn *on_intf(ViSession vi, int mask, ViStatus *st)
{
    Sesn *s = instr(vi, st);
    if (s && !(mask & (1 << rs[s->r].intf))) { *st = VI_ERROR_NSUP_OPER; return NULL; }
    return s;
}

static int attr_index(Sesn *s, uint32_t id)
{
    for (size_t i = 0; i < NATTR; i++)
        if (attrs[i].id == id && (!attrs[i].intf || attrs[i].intf == rs[s->r].intf)) return (int)i;
    return -1;
}

static int evidx(uint32_t type) { return type == VI_EVENT_SERVICE_REQ ? 0 : type == VI_EVENT_IO_COMPLETION ? 1 : -1; }

/* Delivers an event on session vi: to its queue, or to its handler. */
static void post_event(ViSession vi, uint32_t type)
{
    Sesn *s = &ss[vi];
    int e = evidx(type);
    if (e < 0 || !s->mech[e]) return;
    ViSession ctx = new_sesn(K_EVENT);
    if (!ctx) return;
    ss[ctx].r = s->r; ss[ctx].parent = vi; ss[ctx].evtype = type;
    if ((s->mech[e] & VI_HNDLR) && s->hndlr[e]) {
        s->hndlr[e](vi, type, ctx, s->huser[e]);
        if (ss[ctx].kind == K_EVENT) ss[ctx].kind = K_FREE;
    } else if (s->qlen < 64) {
        s->queue[(s->qhead + s->qlen++) % 64] = (Ev){type, ctx};
        pthread_cond_broadcast(&evcond);
    } else ss[ctx].kind = K_FREE;
}

/* The instrument takes a command; a query leaves its answer in the output buffer. */
static void device_write(Sesn *s, const char *buf, size_t cnt)
{
    Rsrc *r = &rs[s->r];
    char cmd[1024];
    size_t n = cnt < sizeof cmd - 1 ? cnt : sizeof cmd - 1;
    memcpy(cmd, buf, n);
    cmd[n] = 0;
    while (n && (cmd[n - 1] == '\n' || cmd[n - 1] == '\r' || cmd[n - 1] == ' ')) cmd[--n] = 0;
    if (!strchr(cmd, '?')) return;
    char ans[1200];
    if (strcasestr(cmd, "*IDN?")) snprintf(ans, sizeof ans, "VISA STAND-IN,%s,%d,1.0\n", r->name, r->num);
    else snprintf(ans, sizeof ans, "%s\n", cmd);
    size_t len = strlen(ans);
    if (s->outlen + len > sizeof s->out) return;
    memcpy(s->out + s->outlen, ans, len);
    s->outlen += len;
    post_event((ViSession)(s - ss), VI_EVENT_SERVICE_REQ);
}

/* Takes up to cnt bytes of the next answer; the status tells why the read stopped. */
static ViStatus device_read(Sesn *s, unsigned char *buf, uint32_t cnt, uint32_t *ret)
{
    Sesn *r = s;
    *ret = 0;
    if (r->outlen == 0) return VI_ERROR_TMO;
    int ti = attr_index(s, 0x3FFF0018u), te = attr_index(s, 0x3FFF0038u);
    unsigned char term = (unsigned char)s->val[ti];
    ViStatus st = VI_SUCCESS_MAX_CNT;
    size_t i = 0;
    while (i < cnt && i < r->outlen) {
        unsigned char c = (unsigned char)r->out[i++];
        if (buf) buf[i - 1] = c;
        if (s->val[te] && c == term) { st = VI_SUCCESS_TERM_CHAR; break; }
        if (c == '\n') { st = VI_SUCCESS; break; }
    }
    memmove(r->out, r->out + i, r->outlen - i);
    r->outlen -= i;
    *ret = (uint32_t)i;
    return st;
}

ViStatus viOpenDefaultRM(ViSession *vi)
{
    BEGIN;
    *vi = new_sesn(K_RM);
    if (!*vi) st = VI_ERROR;
    END("viOpenDefaultRM (0x%08X)", *vi);
}

static int find_rsrc(const char *name)
{
    int intf, num;
    char cls[32], exp[256];
    if (!parse_name(name, &intf, &num, cls, exp)) return -2;
    for (int i = 0; i < nrs; i++) if (strcasecmp(rs[i].name, exp) == 0) return i;
    return -1;
}

ViStatus viOpen(ViSession rm, const char *name, uint32_t mode, uint32_t tmo, ViSession *vi)
{
    BEGIN;
    int r = -1;
    *vi = 0;
    if (!get(rm, K_RM)) st = VI_ERROR_INV_OBJECT;
    else if ((r = find_rsrc(name)) == -2) st = VI_ERROR_INV_RSRC_NAME;
    else if (r < 0) st = VI_ERROR_RSRC_NFOUND;
    else if ((mode & 1) && rs[r].lock_owner) st = VI_ERROR_RSRC_LOCKED;
    else if (!(*vi = new_sesn(K_INSTR))) st = VI_ERROR;
    else {
        Sesn *s = &ss[*vi];
        s->r = r; s->parent = rm;
        for (size_t i = 0; i < NATTR; i++) s->val[i] = attrs[i].def;
        if (mode & 1) { rs[r].lock_owner = *vi; rs[r].lock_count = 1; }
    }
    END("viOpen (0x%08X, \"%s\", %u, %u, 0x%08X)", rm, name ? name : "", mode, tmo, *vi);
}

static void close_sesn(ViSession vi)
{
    Sesn *s = &ss[vi];
    if (s->kind == K_INSTR && rs[s->r].lock_owner == vi) rs[s->r].lock_owner = 0;
    for (int i = 0; i < s->qlen; i++) ss[s->queue[(s->qhead + i) % 64].ctx].kind = K_FREE;
    s->kind = K_FREE;
    for (ViSession i = 1; i < MAXS; i++)
        if (ss[i].kind != K_FREE && ss[i].parent == vi) close_sesn(i);
}

ViStatus viClose(ViSession vi)
{
    BEGIN;
    if (vi == 0 || vi >= MAXS || ss[vi].kind == K_FREE) st = VI_ERROR_INV_OBJECT;
    else close_sesn(vi);
    END("viClose (0x%08X)", vi);
}

ViStatus viWrite(ViSession vi, const char *buf, uint32_t cnt, uint32_t *ret)
{
    BEGIN;
    *ret = 0;
    Sesn *s = instr(vi, &st);
    if (s) { device_write(s, buf, cnt); *ret = cnt; }
    END("viWrite (0x%08X, \"%.*s\", %u, %u)", vi, (int)(cnt > 200 ? 200 : cnt), buf ? buf : "", cnt, *ret);
}

ViStatus viRead(ViSession vi, unsigned char *buf, uint32_t cnt, uint32_t *ret)
{
    BEGIN;
    *ret = 0;
    Sesn *s = instr(vi, &st);
    if (s) st = device_read(s, buf, cnt, ret);
    END("viRead (0x%08X, \"%.*s\", %u, %u)", vi, (int)*ret, buf ? (char *)buf : "", cnt, *ret);
}

ViStatus viGetAttribute(ViSession vi, uint32_t id, void *out)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    Sesn *e = get(vi, K_EVENT);
    int i = s ? attr_index(s, id) : -1;
    if (e && id == VI_ATTR_EVENT_TYPE) *(uint32_t *)out = e->evtype;
    else if (!s) st = e ? VI_ERROR_NSUP_ATTR : VI_ERROR_INV_OBJECT;
    else if (i < 0) st = VI_ERROR_NSUP_ATTR;
    else {
        Rsrc *r = &rs[s->r];
        uint32_t v = s->val[i];
        char str[256] = "", *p;
        switch (id) {
        case 0xBFFF0001u: strcpy(str, strrchr(r->name, ':') + 1); break;
        case 0xBFFF0002u: strcpy(str, r->name); break;
        case 0xBFFF0174u: strcpy(str, "VISA Stand-in"); break;
        case 0xBFFF00E9u: strcpy(str, r->name); *strstr(str, "::") = 0; break;
        case 0xBFFF0195u: case 0xBFFF0196u: p = strcpy(str, strstr(r->name, "::") + 2); *strstr(p, "::") = 0; break;
        case 0xBFFF0199u: strcpy(str, strstr(strstr(r->name, "::") + 2, "::") + 2); *strstr(str, "::") = 0; break;
        case 0xBFFF01A0u: strcpy(str, strstr(strstr(strstr(r->name, "::") + 2, "::") + 2, "::") + 2); *strstr(str, "::") = 0; break;
        case 0x3FFF0171u: v = (uint32_t)r->intf; break;
        case 0x3FFF0176u: v = (uint32_t)r->num; break;
        case 0x3FFF0004u: v = r->lock_owner ? 1 : 0; break;
        case 0x3FFF00ACu: v = (uint32_t)s->outlen; break;
        case 0x3FFF0172u: case 0x3FFF00D5u: v = (uint32_t)atoi(strstr(r->name, "::") + 2); break;
        }
        if (attrs[i].size == 0) strcpy((char *)out, str);
        else memcpy(out, &v, (size_t)attrs[i].size);
    }
    END("viGetAttribute (0x%08X, 0x%08X)", vi, id);
}

ViStatus viSetAttribute(ViSession vi, uint32_t id, uint64_t value)
{
    BEGIN;
    Sesn *s = instr(vi, &st);
    int i = s ? attr_index(s, id) : -1;
    uint32_t v = (uint32_t)value;
    if (!s) ;
    else if (i < 0) st = VI_ERROR_NSUP_ATTR;
    else if (attrs[i].ro) st = VI_ERROR_ATTR_READONLY;
    else {
        if (attrs[i].size < 4) v &= (1u << (8 * attrs[i].size)) - 1;
        if (attrs[i].kind == 'b' && v > 1) st = VI_ERROR_NSUP_ATTR_STATE;
        else s->val[i] = v;
    }
    END("viSetAttribute (0x%08X, 0x%08X, %u)", vi, id, v);
}

static const struct { ViStatus code; const char *text; } descs[] = {
    {VI_SUCCESS, "VI_SUCCESS: Operation completed successfully."},
    {VI_SUCCESS_EVENT_EN, "VI_SUCCESS_EVENT_EN: Specified event is already enabled for at least one of the specified mechanisms."},
    {VI_SUCCESS_EVENT_DIS, "VI_SUCCESS_EVENT_DIS: Specified event is already disabled for at least one of the specified mechanisms."},
    {VI_SUCCESS_QUEUE_EMPTY, "VI_SUCCESS_QUEUE_EMPTY: Operation completed successfully, but queue was already empty."},
    {VI_SUCCESS_TERM_CHAR, "VI_SUCCESS_TERM_CHAR: The specified termination character was read."},
    {VI_SUCCESS_MAX_CNT, "VI_SUCCESS_MAX_CNT: The number of bytes read is equal to the input count."},
    {VI_SUCCESS_NESTED_EXCLUSIVE, "VI_SUCCESS_NESTED_EXCLUSIVE: Operation completed successfully, and this session has nested exclusive locks."},
    {VI_SUCCESS_SYNC, "VI_SUCCESS_SYNC: Asynchronous operation request was actually performed synchronously."},
    {VI_ERROR, "VI_ERROR_SYSTEM_ERROR: Unknown system error (miscellaneous error)."},
    {VI_ERROR_INV_OBJECT, "VI_ERROR_INV_OBJECT: The given session or object reference is invalid."},
    {VI_ERROR_RSRC_LOCKED, "VI_ERROR_RSRC_LOCKED: Specified type of lock cannot be obtained, or specified operation cannot be performed, because the resource is locked."},
    {VI_ERROR_INV_EXPR, "VI_ERROR_INV_EXPR: Invalid expression specified for search."},
    {VI_ERROR_RSRC_NFOUND, "VI_ERROR_RSRC_NFOUND: Insufficient location information or the requested device or resource is not present in the system."},
    {VI_ERROR_INV_RSRC_NAME, "VI_ERROR_INV_RSRC_NAME: Invalid resource reference specified. Parsing error."},
    {VI_ERROR_TMO, "VI_ERROR_TMO: Timeout expired before operation completed."},
    {VI_ERROR_INV_JOB_ID, "VI_ERROR_INV_JOB_ID: Specified job identifier is invalid."},
    {VI_ERROR_NSUP_ATTR, "VI_ERROR_NSUP_ATTR: The specified attribute is not defined or supported by the referenced session, event, or find list."},
    {VI_ERROR_NSUP_ATTR_STATE, "VI_ERROR_NSUP_ATTR_STATE: The specified state of the attribute is not valid, or is not supported as defined by the session, event, or find list."},
    {VI_ERROR_ATTR_READONLY, "VI_ERROR_ATTR_READONLY: The specified attribute is Read Only."},
    {VI_ERROR_INV_EVENT, "VI_ERROR_INV_EVENT: Specified event type is not supported by the resource."},
    {VI_ERROR_INV_MECH, "VI_ERROR_INV_MECH: Invalid mechanism specified."},
    {VI_ERROR_HNDLR_NINSTALLED, "VI_ERROR_HNDLR_NINSTALLED: A handler is not currently installed for the specified event."},
    {VI_ERROR_INV_HNDLR_REF, "VI_ERROR_INV_HNDLR_REF: The given handler reference is invalid."},
    {VI_ERROR_NENABLED, "VI_ERROR_NENABLED: You must be enabled for events of the specified type in order to receive them."},
    {VI_ERROR_ABORT, "VI_ERROR_ABORT: User abort occurred during transfer."},
    {VI_ERROR_ALLOC, "VI_ERROR_ALLOC: Insufficient system resources to perform necessary memory allocation."},
    {VI_ERROR_INV_SPACE, "VI_ERROR_INV_SPACE: Invalid address space specified."},
    {VI_ERROR_INV_OFFSET, "VI_ERROR_INV_OFFSET: Invalid offset specified."},
    {VI_ERROR_NSUP_OPER, "VI_ERROR_NSUP_OPER: The given session or object reference does not support this operation."},
    {VI_ERROR_WINDOW_NMAPPED, "VI_ERROR_WINDOW_NMAPPED: The specified session is not currently mapped."},
    {VI_ERROR_TRIG_NMAPPED, "VI_ERROR_TRIG_NMAPPED: The path from trigSrc to trigDest is not currently mapped."},
    {VI_ERROR_SESN_NLOCKED, "VI_ERROR_SESN_NLOCKED: The current session did not have any lock on the resource."},
    {VI_ERROR_FILE_ACCESS, "VI_ERROR_FILE_ACCESS: An error occurred while trying to open the specified file."},
};

ViStatus viStatusDesc(ViSession vi, ViStatus code, char *desc)
{
    BEGIN;
    size_t i;
    for (i = 0; i < sizeof descs / sizeof descs[0]; i++)
        if (descs[i].code == code) { strcpy(desc, descs[i].text); break; }
    if (i == sizeof descs / sizeof descs[0]) {
        sprintf(desc, "Unknown status code 0x%08X.", (uint32_t)code);
        st = VI_WARN_UNKNOWN_STATUS;
    }
    END("viStatusDesc (0x%08X, 0x%08X, \"%s\")", vi, (uint32_t)code, desc);
}

/* Converts a VISA regular expression ('?' is any character) into an anchored POSIX one. */
static int visa_regex(const char *expr, regex_t *re)
{
    char pat[600] = "^(";
    size_t n = 2;
    for (const char *p = expr; *p && n < sizeof pat - 8; p++) {
        if (*p == '?') pat[n++] = '.';
        else if (*p == '.') { pat[n++] = '\\'; pat[n++] = '.'; }
        else if (*p == '\\' && p[1]) { pat[n++] = '\\'; pat[n++] = *++p; }
        else pat[n++] = *p;
    }
    strcpy(pat + n, ")$");
    return regcomp(re, pat, REG_EXTENDED | REG_ICASE | REG_NOSUB);
}

ViStatus viFindRsrc(ViSession rm, const char *expr, ViSession *list, uint32_t *count, char *first)
{
    BEGIN;
    regex_t re;
    *list = 0; *count = 0;
    if (first) first[0] = 0;
    if (!get(rm, K_RM)) st = VI_ERROR_INV_OBJECT;
    else if (!expr || visa_regex(expr, &re) != 0) st = VI_ERROR_INV_EXPR;
    else {
        ViSession f = new_sesn(K_FIND);
        Sesn *s = &ss[f];
        s->parent = rm;
        for (int i = 0; i < nrs; i++) if (regexec(&re, rs[i].name, 0, NULL, 0) == 0) s->found[s->nfound++] = i;
        regfree(&re);
        if (s->nfound == 0) { s->kind = K_FREE; st = VI_ERROR_RSRC_NFOUND; }
        else {
            *list = f; *count = (uint32_t)s->nfound; s->next = 1;
            if (first) strcpy(first, rs[s->found[0]].name);
        }
    }
    END("viFindRsrc (0x%08X, \"%s\", 0x%08X, %u, \"%s\")", rm, expr ? expr : "", *list, *count, first ? first : "");
}

ViStatus viFindNext(ViSession list, char *desc)
{
    BEGIN;
    Sesn *s = get(list, K_FIND);
    desc[0] = 0;
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (s->next >= s->nfound) st = VI_ERROR_RSRC_NFOUND;
    else strcpy(desc, rs[s->found[s->next++]].name);
    END("viFindNext (0x%08X, \"%s\")", list, desc);
}

static ViStatus parse_rsrc(ViSession rm, const char *name, ViUInt16 *type, ViUInt16 *num, char *cls, char *exp, char *alias)
{
    int t = 0, n = 0;
    char c[32], e[256];
    if (!get(rm, K_RM)) return VI_ERROR_INV_OBJECT;
    if (!parse_name(name, &t, &n, c, e)) return VI_ERROR_INV_RSRC_NAME;
    *type = (ViUInt16)t; *num = (ViUInt16)n;
    if (cls) strcpy(cls, c);
    if (exp) strcpy(exp, e);
    if (alias) alias[0] = 0;
    return VI_SUCCESS;
}

ViStatus viParseRsrcEx(ViSession rm, const char *name, ViUInt16 *type, ViUInt16 *num, char *cls, char *exp, char *alias)
{
    BEGIN;
    st = parse_rsrc(rm, name, type, num, cls, exp, alias);
    END("viParseRsrcEx (0x%08X, \"%s\", %u, %u)", rm, name ? name : "", *type, *num);
}

ViStatus viParseRsrc(ViSession rm, const char *name, ViUInt16 *type, ViUInt16 *num)
{
    BEGIN;
    st = parse_rsrc(rm, name, type, num, NULL, NULL, NULL);
    END("viParseRsrc (0x%08X, \"%s\", %u, %u)", rm, name ? name : "", *type, *num);
}

/* ---- device control and locks ---- */

ViStatus viClear(ViSession vi)
{
    BEGIN;
    Sesn *s = instr(vi, &st);
    if (s) s->outlen = 0;
    END("viClear (0x%08X)", vi);
}

ViStatus viReadSTB(ViSession vi, ViUInt16 *stb)
{
    BEGIN;
    Sesn *s = instr(vi, &st);
    *stb = 0;
    if (s) *stb = s->outlen ? 0x10 : 0;   /* MAV: message available */
    END("viReadSTB (0x%08X, %u)", vi, *stb);
}

ViStatus viFlush(ViSession vi, ViUInt16 mask)
{
    BEGIN;
    Sesn *s = instr(vi, &st);
    if (s && (mask & (0x04 | 0x40))) s->outlen = 0;   /* read / io-in buffer discard */
    END("viFlush (0x%08X, 0x%04X)", vi, mask);
}

ViStatus viAssertTrigger(ViSession vi, ViUInt16 protocol)
{
    BEGIN;
    instr(vi, &st);
    END("viAssertTrigger (0x%08X, %u)", vi, protocol);
}

ViStatus viLock(ViSession vi, uint32_t type, uint32_t tmo, const char *key, char *accessKey)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    if (!s) st = VI_ERROR_INV_OBJECT;
    else {
        Rsrc *r = &rs[s->r];
        if (r->lock_owner && r->lock_owner != vi) st = VI_ERROR_RSRC_LOCKED;
        else {
            r->lock_owner = vi;
            if (r->lock_count++) st = VI_SUCCESS_NESTED_EXCLUSIVE;
            if (accessKey) accessKey[0] = 0;
        }
    }
    END("viLock (0x%08X, %u, %u, \"%s\")", vi, type, tmo, key ? key : "");
}

ViStatus viUnlock(ViSession vi)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (rs[s->r].lock_owner != vi) st = VI_ERROR_SESN_NLOCKED;
    else if (--rs[s->r].lock_count == 0) rs[s->r].lock_owner = 0;
    END("viUnlock (0x%08X)", vi);
}

/* ---- events ---- */

ViStatus viEnableEvent(ViSession vi, uint32_t type, ViUInt16 mech, uint32_t ctx)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    int e = evidx(type);
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (e < 0) st = VI_ERROR_INV_EVENT;
    else if (mech != VI_QUEUE && mech != VI_HNDLR && mech != VI_SUSPEND_HNDLR) st = VI_ERROR_INV_MECH;
    else if (mech == VI_HNDLR && !s->hndlr[e]) st = VI_ERROR_HNDLR_NINSTALLED;
    else if (s->mech[e] & mech) st = VI_SUCCESS_EVENT_EN;
    else s->mech[e] = (s->mech[e] & VI_QUEUE) | mech;
    END("viEnableEvent (0x%08X, 0x%08X, %u, %u)", vi, type, mech, ctx);
}

ViStatus viDisableEvent(ViSession vi, uint32_t type, ViUInt16 mech)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    int e = evidx(type);
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (e < 0 && type != VI_ALL_ENABLED_EVENTS) st = VI_ERROR_INV_EVENT;
    else for (int i = 0; i < NEV; i++) {
        if (e >= 0 && i != e) continue;
        if (!(s->mech[i] & mech)) st = VI_SUCCESS_EVENT_DIS;
        s->mech[i] &= ~mech;
    }
    END("viDisableEvent (0x%08X, 0x%08X, %u)", vi, type, mech);
}

ViStatus viDiscardEvents(ViSession vi, uint32_t type, ViUInt16 mech)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (evidx(type) < 0 && type != VI_ALL_ENABLED_EVENTS) st = VI_ERROR_INV_EVENT;
    else {
        int kept = 0, dropped = 0;
        for (int i = 0; i < s->qlen; i++) {
            Ev ev = s->queue[(s->qhead + i) % 64];
            if (type == VI_ALL_ENABLED_EVENTS || ev.type == type) { ss[ev.ctx].kind = K_FREE; dropped++; }
            else s->queue[(s->qhead + kept++) % 64] = ev;
        }
        s->qlen = kept;
        if (!dropped) st = VI_SUCCESS_QUEUE_EMPTY;
    }
    END("viDiscardEvents (0x%08X, 0x%08X, %u)", vi, type, mech);
}

ViStatus viWaitOnEvent(ViSession vi, uint32_t type, uint32_t tmo, uint32_t *outType, ViSession *outCtx)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    int e = evidx(type);
    *outType = 0; *outCtx = 0;
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (e < 0 && type != VI_ALL_ENABLED_EVENTS) st = VI_ERROR_INV_EVENT;
    else if (e >= 0 ? !(s->mech[e] & VI_QUEUE) : !((s->mech[0] | s->mech[1]) & VI_QUEUE)) st = VI_ERROR_NENABLED;
    else {
        struct timespec until;
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += tmo / 1000;
        until.tv_nsec += (long)(tmo % 1000) * 1000000L;
        if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; }
        st = VI_ERROR_TMO;
        for (;;) {
            int i;
            for (i = 0; i < s->qlen; i++) if (type == VI_ALL_ENABLED_EVENTS || s->queue[(s->qhead + i) % 64].type == type) break;
            if (i < s->qlen) {
                Ev ev = s->queue[(s->qhead + i) % 64];
                for (; i > 0; i--) s->queue[(s->qhead + i) % 64] = s->queue[(s->qhead + i - 1) % 64];
                s->qhead = (s->qhead + 1) % 64; s->qlen--;
                *outType = ev.type; *outCtx = ev.ctx; st = VI_SUCCESS;
                break;
            }
            if (tmo == 0 || pthread_cond_timedwait(&evcond, &mu, &until) != 0) break;
        }
    }
    END("viWaitOnEvent (0x%08X, 0x%08X, %u, 0x%08X, 0x%08X)", vi, type, tmo, *outType, *outCtx);
}

ViStatus viInstallHandler(ViSession vi, uint32_t type, ViHndlr h, uint32_t user)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    int e = evidx(type);
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (e < 0) st = VI_ERROR_INV_EVENT;
    else if (!h) st = VI_ERROR_INV_HNDLR_REF;
    else { s->hndlr[e] = h; s->huser[e] = user; }
    END("viInstallHandler (0x%08X, 0x%08X, %u)", vi, type, user);
}

ViStatus viUninstallHandler(ViSession vi, uint32_t type, ViHndlr h, uint32_t user)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    int e = evidx(type);
    if (!s) st = VI_ERROR_INV_OBJECT;
    else if (e < 0) st = VI_ERROR_INV_EVENT;
    else if (!s->hndlr[e] || s->hndlr[e] != h || s->huser[e] != user) st = VI_ERROR_INV_HNDLR_REF;
    else { s->hndlr[e] = NULL; s->mech[e] &= ~VI_HNDLR; }
    END("viUninstallHandler (0x%08X, 0x%08X, %u)", vi, type, user);
}

/* ---- asynchronous and file I/O ---- */

/* A job that could complete now did so (VI_SUCCESS_SYNC); one that could not stays pending until
 * viTerminate or the session closes. Either way completion is posted as VI_EVENT_IO_COMPLETION. */
static uint32_t new_job(Sesn *s, ViSession vi, int done)
{
    uint32_t id = nextjob++;
    if (done) post_event(vi, VI_EVENT_IO_COMPLETION);
    else if (s->njobs < 8) s->jobs[s->njobs++] = id;
    return id;
}

ViStatus viReadAsync(ViSession vi, unsigned char *buf, uint32_t cnt, uint32_t *job)
{
    BEGIN;
    uint32_t ret = 0;
    Sesn *s = instr(vi, &st);
    *job = 0;
    if (s) {
        int ready = s->outlen > 0;
        if (ready) device_read(s, buf, cnt, &ret);
        *job = new_job(s, vi, ready);
        st = ready ? VI_SUCCESS_SYNC : VI_SUCCESS;
    }
    END("viReadAsync (0x%08X, \"%.*s\", %u, %u)", vi, (int)ret, buf ? (char *)buf : "", cnt, *job);
}

ViStatus viWriteAsync(ViSession vi, const char *buf, uint32_t cnt, uint32_t *job)
{
    BEGIN;
    Sesn *s = instr(vi, &st);
    *job = 0;
    if (s) { device_write(s, buf, cnt); *job = new_job(s, vi, 1); st = VI_SUCCESS_SYNC; }
    END("viWriteAsync (0x%08X, \"%.*s\", %u, %u)", vi, (int)(cnt > 200 ? 200 : cnt), buf ? buf : "", cnt, *job);
}

ViStatus viTerminate(ViSession vi, ViUInt16 degree, uint32_t job)
{
    BEGIN;
    Sesn *s = get(vi, K_INSTR);
    int i = 0;
    if (!s) st = VI_ERROR_INV_OBJECT;
    else {
        while (i < s->njobs && s->jobs[i] != job) i++;
        if (i == s->njobs) st = VI_ERROR_INV_JOB_ID;
        else { s->jobs[i] = s->jobs[--s->njobs]; post_event(vi, VI_EVENT_IO_COMPLETION); }
    }
    END("viTerminate (0x%08X, %u, %u)", vi, degree, job);
}

ViStatus viReadToFile(ViSession vi, const char *file, uint32_t cnt, uint32_t *ret)
{
    BEGIN;
    Sesn *s = instr(vi, &st);
    *ret = 0;
    if (s) {
        FILE *f = fopen(file, s->val[attr_index(s, 0x3FFF0192u)] ? "ab" : "wb");
        unsigned char *buf = malloc(cnt ? cnt : 1);
        if (!f) st = VI_ERROR_FILE_ACCESS;
        else {
            st = device_read(s, buf, cnt, ret);
            fwrite(buf, 1, *ret, f);
            fclose(f);
        }
        free(buf);
    }
    END("viReadToFile (0x%08X, \"%s\", %u, %u)", vi, file ? file : "", cnt, *ret);
}

ViStatus viWriteFromFile(ViSession vi, const char *file, uint32_t cnt, uint32_t *ret)
{
    BEGIN;
    Sesn *s = instr(vi, &st);
    *ret = 0;
    if (s) {
        FILE *f = fopen(file, "rb");
        char *buf = malloc(cnt ? cnt : 1);
        if (!f) st = VI_ERROR_FILE_ACCESS;
        else {
            *ret = (uint32_t)fread(buf, 1, cnt, f);
            fclose(f);
            device_write(s, buf, *ret);
        }
        free(buf);
    }
    END("viWriteFromFile (0x%08X, \"%s\", %u, %u)", vi, file ? file : "", cnt, *ret);
}

/* ---- register-based I/O on the resource's memory block ---- */

static unsigned char *reg(ViSession vi, ViUInt16 space, uint32_t off, uint32_t len, ViStatus *st)
{
    Sesn *s = on_intf(vi, 1 << INTF_VXI, st);
    if (!s) return NULL;
    if (space < 1 || space > 3) { *st = VI_ERROR_INV_SPACE; return NULL; }
    if ((uint64_t)off + len > MEMSZ) { *st = VI_ERROR_INV_OFFSET; return NULL; }
    return rs[s->r].mem + off;
}

#define IN_OUT(bits, T) \
ViStatus viIn##bits(ViSession vi, ViUInt16 space, uint32_t off, T *val) \
{ \
    BEGIN; \
    unsigned char *p = reg(vi, space, off, sizeof(T), &st); \
    if (p) memcpy(val, p, sizeof(T)); \
    END("viIn" #bits " (0x%08X, %u, 0x%08X, 0x%X)", vi, space, off, p ? (unsigned)*val : 0u); \
} \
ViStatus viOut##bits(ViSession vi, ViUInt16 space, uint32_t off, T val) \
{ \
    BEGIN; \
    unsigned char *p = reg(vi, space, off, sizeof(T), &st); \
    if (p) memcpy(p, &val, sizeof(T)); \
    END("viOut" #bits " (0x%08X, %u, 0x%08X, 0x%X)", vi, space, off, (unsigned)val); \
} \
ViStatus viMoveIn##bits(ViSession vi, ViUInt16 space, uint32_t off, uint32_t len, T *buf) \
{ \
    BEGIN; \
    unsigned char *p = reg(vi, space, off, len * (uint32_t)sizeof(T), &st); \
    if (p) memcpy(buf, p, len * sizeof(T)); \
    END("viMoveIn" #bits " (0x%08X, %u, 0x%08X, %u)", vi, space, off, len); \
} \
ViStatus viMoveOut##bits(ViSession vi, ViUInt16 space, uint32_t off, uint32_t len, T *buf) \
{ \
    BEGIN; \
    unsigned char *p = reg(vi, space, off, len * (uint32_t)sizeof(T), &st); \
    if (p) memcpy(p, buf, len * sizeof(T)); \
    END("viMoveOut" #bits " (0x%08X, %u, 0x%08X, %u)", vi, space, off, len); \
} \
ViStatus viPeek##bits(ViSession vi, void *addr, T *val) \
{ \
    BEGIN; \
    Sesn *s = on_intf(vi, 1 << INTF_VXI, &st); \
    unsigned char *base = s ? rs[s->r].mem + s->mapoff : NULL; \
    if (s && (!s->mapped || (unsigned char *)addr < base || (unsigned char *)addr + sizeof(T) > base + s->mapsize)) st = VI_ERROR_WINDOW_NMAPPED; \
    else if (s) memcpy(val, addr, sizeof(T)); \
    END("viPeek" #bits " (0x%08X, %p)", vi, addr); \
} \
ViStatus viPoke##bits(ViSession vi, void *addr, T val) \
{ \
    BEGIN; \
    Sesn *s = on_intf(vi, 1 << INTF_VXI, &st); \
    unsigned char *base = s ? rs[s->r].mem + s->mapoff : NULL; \
    if (s && (!s->mapped || (unsigned char *)addr < base || (unsigned char *)addr + sizeof(T) > base + s->mapsize)) st = VI_ERROR_WINDOW_NMAPPED; \
    else if (s) memcpy(addr, &val, sizeof(T)); \
    END("viPoke" #bits " (0x%08X, %p, 0x%X)", vi, addr, (unsigned)val); \
}
IN_OUT(8, uint8_t)
IN_OUT(16, uint16_t)
IN_OUT(32, uint32_t)

static ViStatus do_move(ViSession vi, ViUInt16 ss_, uint32_t so, ViUInt16 sw, ViUInt16 ds, uint32_t dof, ViUInt16 dw, uint32_t len)
{
    ViStatus st = VI_SUCCESS;
    if (sw != 1 && sw != 2 && sw != 4) return VI_ERROR_NSUP_OPER;
    unsigned char *src = reg(vi, ss_, so, len * sw, &st);
    unsigned char *dst = src ? reg(vi, ds, dof, len * sw, &st) : NULL;
    (void)dw;
    if (dst) memmove(dst, src, (size_t)len * sw);
    return st;
}

ViStatus viMove(ViSession vi, ViUInt16 ss_, uint32_t so, ViUInt16 sw, ViUInt16 ds, uint32_t dof, ViUInt16 dw, uint32_t len)
{
    BEGIN;
    st = do_move(vi, ss_, so, sw, ds, dof, dw, len);
    END("viMove (0x%08X, %u, 0x%08X, %u, %u, 0x%08X, %u, %u)", vi, ss_, so, sw, ds, dof, dw, len);
}

ViStatus viMoveAsync(ViSession vi, ViUInt16 ss_, uint32_t so, ViUInt16 sw, ViUInt16 ds, uint32_t dof, ViUInt16 dw, uint32_t len, uint32_t *job)
{
    BEGIN;
    *job = 0;
    st = do_move(vi, ss_, so, sw, ds, dof, dw, len);
    if (st == VI_SUCCESS) { *job = new_job(&ss[vi], vi, 1); st = VI_SUCCESS_SYNC; }
    END("viMoveAsync (0x%08X, %u, 0x%08X, %u, %u, 0x%08X, %u, %u, %u)", vi, ss_, so, sw, ds, dof, dw, len, *job);
}

ViStatus viMapAddress(ViSession vi, ViUInt16 space, uint32_t off, uint32_t size, ViUInt16 access, void *suggested, void **addr)
{
    BEGIN;
    unsigned char *p = reg(vi, space, off, size, &st);
    *addr = p;
    if (p) { ss[vi].mapped = 1; ss[vi].mapoff = off; ss[vi].mapsize = size; }
    END("viMapAddress (0x%08X, %u, 0x%08X, %u, %u, %p, %p)", vi, space, off, size, access, suggested, *addr);
}

ViStatus viUnmapAddress(ViSession vi)
{
    BEGIN;
    Sesn *s = on_intf(vi, 1 << INTF_VXI, &st);
    if (s && !s->mapped) st = VI_ERROR_WINDOW_NMAPPED;
    else if (s) s->mapped = 0;
    END("viUnmapAddress (0x%08X)", vi);
}

/* Allocations come from the top half of the memory block, first fit. */
ViStatus viMemAlloc(ViSession vi, uint32_t size, uint32_t *off)
{
    BEGIN;
    Sesn *s = on_intf(vi, 1 << INTF_VXI, &st);
    *off = 0;
    if (s) {
        Rsrc *r = &rs[s->r];
        uint32_t at = MEMSZ / 2;
        int slot = -1;
        for (int moved = 1; moved;) {
            moved = 0;
            for (int i = 0; i < 16; i++)
                if (r->alloc_len[i] && at < r->alloc_off[i] + r->alloc_len[i] && r->alloc_off[i] < at + size) { at = r->alloc_off[i] + r->alloc_len[i]; moved = 1; }
        }
        for (int i = 0; i < 16 && slot < 0; i++) if (!r->alloc_len[i]) slot = i;
        if (size == 0 || slot < 0 || at + size > MEMSZ) st = VI_ERROR_ALLOC;
        else { r->alloc_off[slot] = at; r->alloc_len[slot] = size; *off = at; }
    }
    END("viMemAlloc (0x%08X, %u, 0x%08X)", vi, size, *off);
}

ViStatus viMemFree(ViSession vi, uint32_t off)
{
    BEGIN;
    Sesn *s = on_intf(vi, 1 << INTF_VXI, &st);
    if (s) {
        Rsrc *r = &rs[s->r];
        int i = 0;
        while (i < 16 && !(r->alloc_len[i] && r->alloc_off[i] == off)) i++;
        if (i == 16) st = VI_ERROR_INV_OFFSET;
        else r->alloc_len[i] = 0;
    }
    END("viMemFree (0x%08X, 0x%08X)", vi, off);
}

/* ---- bus control: accepted on the interface types they belong to ---- */

#define GPIB (1 << INTF_GPIB)
#define VXI (1 << INTF_VXI)
#define USB (1 << INTF_USB)

ViStatus viGpibControlREN(ViSession vi, ViUInt16 mode)
{
    BEGIN;
    Sesn *s = on_intf(vi, GPIB, &st);
    if (s) s->val[attr_index(s, 0x3FFF0181u)] = (mode == 1 || mode == 2 || mode == 5) ? 1 : (mode == 0 ? 0 : s->val[attr_index(s, 0x3FFF0181u)]);
    END("viGpibControlREN (0x%08X, %u)", vi, mode);
}

ViStatus viGpibControlATN(ViSession vi, ViUInt16 mode)
{
    BEGIN;
    Sesn *s = on_intf(vi, GPIB, &st);
    if (s) s->val[attr_index(s, 0x3FFF0057u)] = mode == 0 ? 0 : 1;
    END("viGpibControlATN (0x%08X, %u)", vi, mode);
}

ViStatus viGpibSendIFC(ViSession vi)
{
    BEGIN;
    on_intf(vi, GPIB, &st);
    END("viGpibSendIFC (0x%08X)", vi);
}

ViStatus viGpibCommand(ViSession vi, const char *cmd, uint32_t cnt, uint32_t *ret)
{
    BEGIN;
    *ret = on_intf(vi, GPIB, &st) ? cnt : 0;
    END("viGpibCommand (0x%08X, \"%.*s\", %u, %u)", vi, (int)(cnt > 200 ? 200 : cnt), cmd ? cmd : "", cnt, *ret);
}

ViStatus viGpibPassControl(ViSession vi, ViUInt16 prim, ViUInt16 sec)
{
    BEGIN;
    Sesn *s = on_intf(vi, GPIB, &st);
    if (s) s->val[attr_index(s, 0x3FFF005Eu)] = 0;   /* no longer controller in charge */
    END("viGpibPassControl (0x%08X, %u, %u)", vi, prim, sec);
}

ViStatus viVxiCommandQuery(ViSession vi, ViUInt16 mode, uint32_t cmd, uint32_t *resp)
{
    BEGIN;
    *resp = 0;
    if (on_intf(vi, VXI, &st)) *resp = (mode & 4) ? cmd : (mode & 2) ? (cmd & 0xFFFF) : 0;
    END("viVxiCommandQuery (0x%08X, 0x%04X, 0x%08X, 0x%08X)", vi, mode, cmd, *resp);
}

ViStatus viAssertUtilSignal(ViSession vi, ViUInt16 line)
{
    BEGIN;
    on_intf(vi, VXI, &st);
    END("viAssertUtilSignal (0x%08X, %u)", vi, line);
}

ViStatus viAssertIntrSignal(ViSession vi, int16_t mode, uint32_t id)
{
    BEGIN;
    on_intf(vi, VXI, &st);
    END("viAssertIntrSignal (0x%08X, %d, 0x%08X)", vi, mode, id);
}

ViStatus viMapTrigger(ViSession vi, int16_t src, int16_t dst, ViUInt16 mode)
{
    BEGIN;
    Sesn *s = on_intf(vi, VXI, &st);
    if (s && s->ntrig < 8) { s->trig[s->ntrig][0] = (uint16_t)src; s->trig[s->ntrig++][1] = (uint16_t)dst; }
    END("viMapTrigger (0x%08X, %d, %d, %u)", vi, src, dst, mode);
}

ViStatus viUnmapTrigger(ViSession vi, int16_t src, int16_t dst)
{
    BEGIN;
    Sesn *s = on_intf(vi, VXI, &st);
    if (s) {
        int i = 0;
        while (i < s->ntrig && !(s->trig[i][0] == (uint16_t)src && s->trig[i][1] == (uint16_t)dst)) i++;
        if (i == s->ntrig) st = VI_ERROR_TRIG_NMAPPED;
        else { s->trig[i][0] = s->trig[--s->ntrig][0]; s->trig[i][1] = s->trig[s->ntrig][1]; }
    }
    END("viUnmapTrigger (0x%08X, %d, %d)", vi, src, dst);
}

ViStatus viUsbControlOut(ViSession vi, int16_t reqType, int16_t req, ViUInt16 val, ViUInt16 idx, ViUInt16 len, const unsigned char *buf)
{
    BEGIN;
    Sesn *s = on_intf(vi, USB, &st);
    if (s) {
        Rsrc *r = &rs[s->r];
        r->usblen = len < sizeof r->usb ? len : sizeof r->usb;
        if (buf) memcpy(r->usb, buf, r->usblen); else r->usblen = 0;
    }
    END("viUsbControlOut (0x%08X, 0x%02X, 0x%02X, %u, %u, %u)", vi, reqType, req, val, idx, len);
}

ViStatus viUsbControlIn(ViSession vi, int16_t reqType, int16_t req, ViUInt16 val, ViUInt16 idx, ViUInt16 len, unsigned char *buf, ViUInt16 *ret)
{
    BEGIN;
    Sesn *s = on_intf(vi, USB, &st);
    *ret = 0;
    if (s) {
        Rsrc *r = &rs[s->r];
        *ret = (ViUInt16)(len < r->usblen ? len : r->usblen);
        memcpy(buf, r->usb, *ret);
    }
    END("viUsbControlIn (0x%08X, 0x%02X, 0x%02X, %u, %u, %u, %u)", vi, reqType, req, val, idx, len, *ret);
}
