/*
 * Stand-in for the LAN receipt printer itself. Listens on 127.0.0.1:<port> (environment variable
 * FTFPCP_PORT, default 9100, the same setting the ftfpcp stand-in connects to) and answers as the
 * service objects and the controller expect:
 *   1D 28 48 06 00 30 30 d1..d4 (job trailer)  -> 37 22 d1..d4 00 (process-ID echo)
 *   1D 61 n (automatic status back on/off)      -> 4-byte status 14|10 00 00 0F, again on every change
 *   00 00 00 1B 3D 02 "RESET3" 1B 3D 03         -> 3B 33 00; restarted 0.5 s later: 3B 33 00 and the status
 *   10 04 n (real-time status)                  -> one status byte
 *   10 14 08 ... (clear buffers)                -> 37 25 00
 *   1D 65 "READVARI" (serial number)            -> 37 61 <serial> 0D 00 (serial: PRINTER_SERIAL)
 *   1B 70 m t1 t2 (drawer kick)                 -> the drawer opens; an open one stays open (status bit 0x04 = closed)
 *   1D 65 "READFIX" (firmware version)          -> 37 60 "Firmware Version(" <version> ")" 00
 *                                                  (version: PRINTER_FIRMWARE, 6 digits)
 *   1D 28 4C 02 00 30 03 (free graphics memory)  -> 37 31 <bytes free, decimal> 00
 *   1D 28 45 pL pH fn .. (user settings)         -> taken; fn 2 (end of the setting mode) restarts the
 *                                                  printer as RESET3 does (power-on notice and status)
 *   "FWUPDATE" v1..v6 n1..n8 <n bytes> (a firmware image of this stand-in: 6-digit version, body
 *   length in 8 decimal digits)  -> the printer restarts: it drops its connections, answers no
 *   connection for 4 s and then reports the new version
 * Images and barcodes are written readably: 1D 76 30 (raster) as [image WxH] and rows of '#' (one a
 * 4x8-dot cell); 1D 38 4C (graphics) is stored under its key (30 43) or in the print buffer (30 70,
 * the colours laid over each other), printed likewise by 1D 28 4C .. 30 45 k1 k2 (a stored image) or
 * 1D 28 4C .. 30 32 (the print buffer); 1D 28 4C .. 30 42 (delete) drops a stored image;
 * 1D 6B (barcode) as [barcode <type>: data], 1D 28 6B (2D code) as [<type>: data] when printed.
 * Automatic status is on from the connection (as the printer's settings keep it) until 1D 61 00.
 * Signals stand for the operator: SIGUSR1 opens or closes the cover (status bit 0x20), SIGUSR2 ends
 * or refills the paper (0x0F in the third byte), SIGHUP pushes the drawer shut; each change goes out
 * as automatic status.
 * Everything else is what it prints: it is appended to the output file (argument 1, default
 * printer-output.txt), text as it is, LF as a new line, other control bytes as <XX>, NULs left out.
 * Usage: PrinterStandIn [output-file]
 */
#include <netinet/in.h>
#include <poll.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define MAXCL 16
#define ANY -1

typedef struct { int key, wbytes, h; unsigned char *bits; } image;
typedef struct { int fd, asb, len, codelen; long notice; image pending; unsigned char buf[1 << 20], code[8192]; } client;

static client cl[MAXCL];
static int drawer_closed = 1, cover_open, paper_end;
static volatile sig_atomic_t operator_signal;
static FILE *out;

static const int TRAILER[] = { 0x1D, 0x28, 0x48, 0x06, 0x00, 0x30, 0x30, ANY, ANY, ANY, ANY };
static const int ASB[] = { 0x1D, 0x61, ANY };
static const int RESET3[] = { 0x1B, 0x3D, 0x02, 'R', 'E', 'S', 'E', 'T', '3', 0x1B, 0x3D, 0x03 };
static const int DLEEOT[] = { 0x10, 0x04, ANY };
static const int CLEAR[] = { 0x10, 0x14, 0x08, ANY, ANY, ANY, ANY, ANY, ANY, ANY };
static const int READVARI[] = { 0x1D, 0x65, 'R', 'E', 'A', 'D', 'V', 'A', 'R', 'I' };
static const int KICK[] = { 0x1B, 0x70, ANY, ANY, ANY };
static const int READFIX[] = { 0x1D, 0x65, 'R', 'E', 'A', 'D', 'F', 'I', 'X' };
static const int RASTER[] = { 0x1D, 0x76, 0x30, ANY, ANY, ANY, ANY, ANY };
static const int GRAPHICS[] = { 0x1D, 0x38, 0x4C, ANY, ANY, ANY, ANY };
static const int GRAPHICSFN[] = { 0x1D, 0x28, 0x4C, ANY, ANY };
static const int CODE2D[] = { 0x1D, 0x28, 0x6B, ANY, ANY };
static const int BARCODE[] = { 0x1D, 0x6B, ANY, ANY };
static const int SETTING[] = { 0x1D, 0x28, 0x45, ANY, ANY };

#define NVSIZE 262144
static image stored[64];
static const int FIRMWARE[] = { 'F', 'W', 'U', 'P', 'D', 'A', 'T', 'E', ANY, ANY, ANY, ANY, ANY, ANY, ANY, ANY, ANY, ANY, ANY, ANY, ANY, ANY };
static char firmware[7];
static int restart;

/* 1: buf starts with the command, -1: buf is a cut-off start of it, 0: neither. */
static int match(const unsigned char *buf, int len, const int *cmd, int clen)
{
    for (int i = 0; i < clen; i++) {
        if (i == len)
            return -1;
        if (cmd[i] != ANY && cmd[i] != buf[i])
            return 0;
    }
    return 1;
}
#define MATCH(c, cmd) match(c->buf + pos, c->len - pos, cmd, (int)(sizeof cmd / sizeof cmd[0]))

static void reply(client *c, const void *data, int n) { send(c->fd, data, n, MSG_NOSIGNAL); }

/* Writes a 1-bit raster (rows of wbytes, leftmost dot in the high bit) as rows of 4x8-dot cells. */
static void draw(const unsigned char *bits, int wbytes, int h)
{
    fprintf(out, "[image %dx%d]\n", wbytes * 8, h);
    for (int y = 0; y < h; y += 8) {
        for (int x = 0; x < wbytes * 8; x += 4) {
            int ink = 0;
            for (int dy = y; dy < y + 8 && dy < h; dy++)
                ink |= bits[dy * wbytes + x / 8] & (0xF0 >> (x % 8));
            fputc(ink ? '#' : ' ', out);
        }
        fputc('\n', out);
    }
}

static image *find(int key)
{
    for (int i = 0; i < 64; i++)
        if (stored[i].bits && stored[i].key == key)
            return &stored[i];
    return NULL;
}

static void status(client *c)
{
    unsigned char s[4] = { (drawer_closed ? 0x14 : 0x10) | (cover_open ? 0x20 : 0), 0x00, paper_end ? 0x0F : 0x00, 0x0F };
    reply(c, s, 4);
}

/* Sends the status to every client that has automatic status on. */
static void status_all(void)
{
    for (int i = 0; i < MAXCL; i++)
        if (cl[i].fd > 0 && cl[i].asb)
            status(&cl[i]);
}

static void on_operator(int sig) { operator_signal = sig; }

static long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000L + t.tv_nsec / 1000000;
}

/* Handles the whole commands in c->buf; keeps a cut-off one for the next data. */
static void handle(client *c)
{
    int pos = 0, r;
    while (pos < c->len) {
        unsigned char *b = c->buf + pos;
        if ((r = MATCH(c, TRAILER)) == 1) {
            unsigned char echo[7] = { 0x37, 0x22, b[7], b[8], b[9], b[10], 0x00 };
            reply(c, echo, 7);
            pos += 11;
        } else if (r == 0 && (r = MATCH(c, ASB)) == 1) {
            c->asb = b[2] != 0;
            if (c->asb)
                status(c);
            pos += 3;
        } else if (r == 0 && (r = MATCH(c, RESET3)) == 1) {
            /* reset accepted; the printer restarts and then sends its power-on notice (main loop) */
            reply(c, "\x3B\x33\x00", 3);
            c->notice = now_ms() + 500;
            pos += 12;
        } else if (r == 0 && (r = MATCH(c, DLEEOT)) == 1) {
            unsigned char s = (b[2] == 1 && drawer_closed) ? 0x16 : 0x12;
            reply(c, &s, 1);
            pos += 3;
        } else if (r == 0 && (r = MATCH(c, CLEAR)) == 1) {
            reply(c, "\x37\x25\x00", 3);
            pos += 10;
        } else if (r == 0 && (r = MATCH(c, SETTING)) == 1) {
            int n = b[3] | b[4] << 8;
            if (c->len - pos < 5 + n) { r = -1; break; }
            for (int i = 0; n >= 1 && b[5] == 2 && i < MAXCL; i++)
                if (cl[i].fd > 0)
                    cl[i].notice = now_ms() + 500;
            pos += 5 + n;
        } else if (r == 0 && (r = MATCH(c, READVARI)) == 1) {
            const char *serial = getenv("PRINTER_SERIAL");
            char msg[64];
            int n = snprintf(msg, sizeof msg, "\x37\x61%s\r", serial ? serial : "0000000001");
            reply(c, msg, n + 1);
            pos += 10;
        } else if (r == 0 && (r = MATCH(c, KICK)) == 1) {
            drawer_closed = 0;
            status_all();
            pos += 5;
        } else if (r == 0 && (r = MATCH(c, READFIX)) == 1) {
            const char *fw = getenv("PRINTER_FIRMWARE");
            char msg[64];
            int n = snprintf(msg, sizeof msg, "\x37\x60" "Firmware Version(%s)", firmware[0] ? firmware : fw ? fw : "100000");
            reply(c, msg, n + 1);
            pos += 9;
        } else if (r == 0 && (r = MATCH(c, FIRMWARE)) == 1) {
            long n = 0;
            for (int i = 14; i < 22; i++) n = n * 10 + (b[i] - '0');
            if (c->len - pos < 22 + n) { r = -1; break; }
            memcpy(firmware, b + 8, 6);
            fprintf(out, "[firmware %s, %ld bytes]\n", firmware, n);
            restart = 1;
            pos += 22 + n;
        } else if (r == 0 && (r = MATCH(c, RASTER)) == 1) {
            int wbytes = b[4] | b[5] << 8, h = b[6] | b[7] << 8;
            if (c->len - pos < 8 + wbytes * h) { r = -1; break; }
            draw(b + 8, wbytes, h);
            pos += 8 + wbytes * h;
        } else if (r == 0 && (r = MATCH(c, GRAPHICS)) == 1) {
            long n = b[3] | b[4] << 8 | (long)b[5] << 16 | (long)b[6] << 24;
            if (c->len - pos < 7 + n) { r = -1; break; }
            if (b[8] == 0x43 && n >= 11) {          /* store under key b[10] b[11] */
                int key = b[10] << 8 | b[11], wbytes = ((b[13] | b[14] << 8) + 7) / 8, h = b[15] | b[16] << 8;
                image *im = find(key);
                for (int i = 0; im == NULL && i < 64; i++)
                    if (stored[i].bits == NULL) im = &stored[i];
                if (im != NULL && (long)wbytes * h <= n - 11) {
                    free(im->bits);
                    im->key = key; im->wbytes = wbytes; im->h = h;
                    im->bits = malloc((size_t)wbytes * h);
                    memcpy(im->bits, b + 18, (size_t)wbytes * h);
                }
            } else if (b[8] == 0x70 && n >= 10) {   /* into the print buffer, over what is there */
                image *im = &c->pending;
                int wbytes = ((b[13] | b[14] << 8) + 7) / 8, h = b[15] | b[16] << 8;
                if ((long)wbytes * h <= n - 10) {
                    if (im->bits == NULL || im->wbytes != wbytes || im->h != h) {
                        free(im->bits);
                        im->wbytes = wbytes; im->h = h;
                        im->bits = calloc((size_t)wbytes * h, 1);
                    }
                    for (long i = 0; i < (long)wbytes * h; i++) im->bits[i] |= b[17 + i];
                }
            }
            pos += 7 + n;
        } else if (r == 0 && (r = MATCH(c, GRAPHICSFN)) == 1) {
            int n = b[3] | b[4] << 8, used = 0;
            if (c->len - pos < 5 + n) { r = -1; break; }
            image *im = n >= 4 ? find(b[7] << 8 | b[8]) : NULL;
            if (n == 2 && b[6] == 0x03) {
                char msg[32];
                for (int i = 0; i < 64; i++) used += stored[i].bits ? stored[i].wbytes * stored[i].h + 24 : 0;
                reply(c, msg, snprintf(msg, sizeof msg, "\x37\x31%d", NVSIZE - used) + 1);
            } else if (n == 2 && b[6] == 0x32 && c->pending.bits) {
                draw(c->pending.bits, c->pending.wbytes, c->pending.h);
                free(c->pending.bits);
                c->pending.bits = NULL;
            } else if (b[6] == 0x45 && im) {
                draw(im->bits, im->wbytes, im->h);
            } else if (b[6] == 0x42 && im) {
                free(im->bits);
                im->bits = NULL;
            }
            pos += 5 + n;
        } else if (r == 0 && (r = MATCH(c, CODE2D)) == 1) {
            int n = b[3] | b[4] << 8;
            if (c->len - pos < 5 + n) { r = -1; break; }
            if (n >= 3 && b[6] == 0x50 && n - 3 <= (int)sizeof c->code) {
                c->codelen = n - 3;
                memcpy(c->code, b + 8, n - 3);
            } else if (n >= 3 && b[6] == 0x51) {
                fprintf(out, "[%s: %.*s]\n", b[5] == 0x30 ? "PDF417" : b[5] == 0x31 ? "QR Code" : b[5] == 0x39 ? "DataMatrix" : "2D code", c->codelen, c->code);
            }
            pos += 5 + n;
        } else if (r == 0 && (r = MATCH(c, BARCODE)) == 1) {
            static const char *type[] = { "UPC-A", "UPC-E", "JAN13", "JAN8", "CODE39", "ITF", "CODABAR", "CODE93", "CODE128" };
            int m = b[2], start = m >= 65 ? 4 : 3, n = m >= 65 ? b[3] : 0;
            if (m < 65)
                while (start + n < c->len - pos && b[start + n] != 0) n++;
            if (c->len - pos < start + n + (m < 65)) { r = -1; break; }
            fprintf(out, "[barcode %s: %.*s]\n", m % 65 < 9 ? type[m % 65] : "?", n, b + start);
            pos += start + n + (m < 65);
        } else if (r == -1) {
            break;
        } else {
            if (*b == '\n' || *b >= 0x20)
                fputc(*b, out);
            else if (*b != 0)
                fprintf(out, "<%02X>", *b);
            pos++;
        }
    }
    fflush(out);
    c->len -= pos;
    memmove(c->buf, c->buf + pos, c->len);
}

int main(int argc, char **argv)
{
    const char *port = getenv("FTFPCP_PORT");
    struct sockaddr_in addr = { 0 };
    int one = 1, lfd = socket(AF_INET, SOCK_STREAM, 0);
    out = fopen(argc > 1 ? argv[1] : "printer-output.txt", "a");
    addr.sin_family = AF_INET;
    addr.sin_port = htons(port && *port ? atoi(port) : 9100);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    setsockopt(lfd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    if (out == NULL || bind(lfd, (struct sockaddr *)&addr, sizeof addr) != 0 || listen(lfd, 8) != 0) {
        perror("PrinterStandIn");
        return 1;
    }
    signal(SIGPIPE, SIG_IGN);
    signal(SIGUSR1, on_operator);
    signal(SIGUSR2, on_operator);
    signal(SIGHUP, on_operator);
    printf("PrinterStandIn listening on 127.0.0.1:%d\n", ntohs(addr.sin_port));
    fflush(stdout);
    for (;;) {
        struct pollfd p[MAXCL + 1];
        p[0].fd = lfd;
        p[0].events = POLLIN;
        for (int i = 0; i < MAXCL; i++) {
            p[i + 1].fd = cl[i].fd > 0 ? cl[i].fd : -1;
            p[i + 1].events = POLLIN;
        }
        if (operator_signal) {
            if (operator_signal == SIGUSR1)
                cover_open = !cover_open;
            else if (operator_signal == SIGHUP)
                drawer_closed = 1;
            else
                paper_end = !paper_end;
            operator_signal = 0;
            status_all();
        }
        for (int i = 0; i < MAXCL; i++)
            if (cl[i].fd > 0 && cl[i].notice && now_ms() >= cl[i].notice) {
                cl[i].notice = 0;
                reply(&cl[i], "\x3B\x33\x00", 3);
                if (cl[i].asb)
                    status(&cl[i]);
            }
        /* a signal interrupts the wait or is seen within 100 ms */
        if (poll(p, MAXCL + 1, 100) <= 0)
            continue;
        if (p[0].revents & POLLIN) {
            int fd = accept(lfd, NULL, NULL);
            for (int i = 0; fd >= 0 && i < MAXCL; i++)
                if (cl[i].fd <= 0) {
                    memset(&cl[i], 0, sizeof cl[i]);
                    cl[i].fd = fd;
                    cl[i].asb = 1;
                    fd = -1;
                }
            if (fd >= 0)
                close(fd);
        }
        for (int i = 0; i < MAXCL; i++) {
            if (cl[i].fd <= 0 || !(p[i + 1].revents & (POLLIN | POLLHUP | POLLERR)))
                continue;
            ssize_t n = recv(cl[i].fd, cl[i].buf + cl[i].len, sizeof cl[i].buf - cl[i].len, 0);
            if (n <= 0) {
                close(cl[i].fd);
                cl[i].fd = 0;
                continue;
            }
            cl[i].len += n;
            handle(&cl[i]);
        }
        if (restart) {
            restart = 0;
            for (int i = 0; i < MAXCL; i++)
                if (cl[i].fd > 0) { close(cl[i].fd); cl[i].fd = 0; }
            close(lfd);
            sleep(4);
            lfd = socket(AF_INET, SOCK_STREAM, 0);
            setsockopt(lfd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
            if (bind(lfd, (struct sockaddr *)&addr, sizeof addr) != 0 || listen(lfd, 8) != 0)
                perror("PrinterStandIn");
        }
    }
}
