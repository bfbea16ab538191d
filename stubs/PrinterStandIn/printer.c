/*
 * Stand-in for the LAN receipt printer itself. Listens on 127.0.0.1:<port> (environment variable
 * FTFPCP_PORT, default 9100, the same setting the ftfpcp stand-in connects to) and answers as the
 * service objects and the controller expect:
 *   1D 28 48 06 00 30 30 d1..d4 (job trailer)  -> 37 22 d1..d4 00 (process-ID echo)
 *   1D 61 n (automatic status back on/off)      -> 4-byte status 14|10 00 00 0F, again on every change
 *   00 00 00 1B 3D 02 "RESET3" 1B 3D 03         -> 3B 33 00, then as restarted 3B 33 00 and the automatic status
 *   10 04 n (real-time status)                  -> one status byte
 *   10 14 08 ... (clear buffers)                -> 37 25 00
 *   1D 65 "READVARI" (serial number)            -> 37 61 <serial> 0D 00 (serial: PRINTER_SERIAL)
 *   1B 70 m t1 t2 (drawer kick)                 -> the drawer changes state (status bit 0x04 = closed)
 * Automatic status is on from the connection (as the printer's settings keep it) until 1D 61 00.
 * Signals stand for the operator: SIGUSR1 opens or closes the cover (status bit 0x20), SIGUSR2 ends
 * or refills the paper (0x0F in the third byte); each change goes out as automatic status.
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
#include <unistd.h>

#define MAXCL 16
#define ANY -1

typedef struct { int fd, asb, len; unsigned char buf[65536]; } client;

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
            /* reset accepted; the printer restarts: power-on notice and automatic status */
            reply(c, "\x3B\x33\x00\x3B\x33\x00", 6);
            if (c->asb)
                status(c);
            pos += 12;
        } else if (r == 0 && (r = MATCH(c, DLEEOT)) == 1) {
            unsigned char s = (b[2] == 1 && drawer_closed) ? 0x16 : 0x12;
            reply(c, &s, 1);
            pos += 3;
        } else if (r == 0 && (r = MATCH(c, CLEAR)) == 1) {
            reply(c, "\x37\x25\x00", 3);
            pos += 10;
        } else if (r == 0 && (r = MATCH(c, READVARI)) == 1) {
            const char *serial = getenv("PRINTER_SERIAL");
            char msg[64];
            int n = snprintf(msg, sizeof msg, "\x37\x61%s\r", serial ? serial : "0000000001");
            reply(c, msg, n + 1);
            pos += 10;
        } else if (r == 0 && (r = MATCH(c, KICK)) == 1) {
            drawer_closed = !drawer_closed;
            status_all();
            pos += 5;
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
            else
                paper_end = !paper_end;
            operator_signal = 0;
            status_all();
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
    }
}
