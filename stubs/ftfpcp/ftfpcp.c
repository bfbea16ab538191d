/*
 * Stand-in for the printer maker's LAN library ftfpcp.dll (64-bit), which 005's
 * App/ftfpcpWrapper.cs imports as ".\ftfpcp\Win64\ftfpcp.dll". Built as libftfpcp.so and mapped
 * with a <dllmap> in PrintController.exe.config.
 * The printer is reached by TCP at <host>:<port>; the port is taken from the environment
 * variable FTFPCP_PORT (default 9100). BOOL results are C ints (1 = TRUE).
 * The search (FtOpenSearch/FtSendSearch/FtCloseSearch, imported by 003's frmLan) finds the printers
 * that answer on that port at this machine's own IPv4 addresses.
 */
#include <errno.h>
#include <fcntl.h>
#include <ifaddrs.h>
#include <linux/if_packet.h>
#include <netdb.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef struct { int fd; int err; } ft_port;

static int last_error;

static const char *ft_service(void)
{
    const char *p = getenv("FTFPCP_PORT");
    return (p && *p) ? p : "9100";
}

/* TCP connection to host within timeout_ms; -1 (errno in last_error) on failure. */
static int ft_connect(const char *host, int timeout_ms)
{
    struct addrinfo hints = { 0 }, *res = NULL;
    hints.ai_family = AF_INET;
    hints.ai_socktype = SOCK_STREAM;
    if (host == NULL || getaddrinfo(host, ft_service(), &hints, &res) != 0) {
        last_error = EHOSTUNREACH;
        return -1;
    }
    int fd = socket(res->ai_family, SOCK_STREAM, 0);
    if (fd >= 0) {
        fcntl(fd, F_SETFL, O_NONBLOCK);
        int rc = connect(fd, res->ai_addr, res->ai_addrlen);
        if (rc != 0 && errno == EINPROGRESS) {
            struct pollfd p = { fd, POLLOUT, 0 };
            int err = 0;
            socklen_t len = sizeof err;
            if (poll(&p, 1, timeout_ms) == 1 && getsockopt(fd, SOL_SOCKET, SO_ERROR, &err, &len) == 0 && err == 0)
                rc = 0;
            else
                errno = err ? err : ETIMEDOUT;
        }
        if (rc != 0) {
            last_error = errno;
            close(fd);
            fd = -1;
        } else {
            fcntl(fd, F_SETFL, 0);
        }
    } else {
        last_error = errno;
    }
    freeaddrinfo(res);
    return fd;
}

int FtStartup(void *hInstance) { (void)hInstance; last_error = 0; return 1; }

int FtCleanup(void) { return 1; }

void *FtOpenPort(const char *hostName)
{
    int fd = ft_connect(hostName, 3000);
    if (fd < 0)
        return NULL;
    ft_port *port = calloc(1, sizeof *port);
    port->fd = fd;
    return port;
}

int FtClosePort(void *hPort)
{
    ft_port *port = hPort;
    if (port == NULL)
        return 0;
    close(port->fd);
    free(port);
    return 1;
}

/* Writes all cbBuf bytes (blocking). */
int FtWritePort(void *hPort, const unsigned char *data, int cbBuf, int *written)
{
    ft_port *port = hPort;
    *written = 0;
    if (port == NULL)
        return 0;
    while (*written < cbBuf) {
        ssize_t n = send(port->fd, data + *written, cbBuf - *written, MSG_NOSIGNAL);
        if (n < 0 && errno == EINTR)
            continue;
        if (n <= 0) {
            port->err = last_error = errno;
            return 0;
        }
        *written += n;
    }
    return 1;
}

/* Takes what has arrived, up to cbBuf bytes, without waiting; *read is 0 when nothing has. */
int FtRecvPort(void *hPort, unsigned char *data, int cbBuf, int *read)
{
    ft_port *port = hPort;
    *read = 0;
    if (port == NULL)
        return 0;
    ssize_t n = recv(port->fd, data, cbBuf, MSG_DONTWAIT);
    if (n > 0) {
        *read = n;
        return 1;
    }
    if (n < 0 && (errno == EAGAIN || errno == EWOULDBLOCK || errno == EINTR))
        return 1;
    port->err = last_error = n == 0 ? ECONNRESET : errno;
    return 0;
}

/* Sends the printer's clear-buffer command (DLE DC4 8) on a connection of its own and waits
   for its answer 37 25 00. */
int FtSendCancel(const char *hostName)
{
    static const unsigned char clear[] = { 0x10, 0x14, 0x08, 0x01, 0x03, 0x14, 0x01, 0x06, 0x02, 0x08 };
    unsigned char reply[3];
    int got = 0, fd = ft_connect(hostName, 1000);
    if (fd < 0)
        return 0;
    if (send(fd, clear, sizeof clear, MSG_NOSIGNAL) == (ssize_t)sizeof clear) {
        struct pollfd p = { fd, POLLIN, 0 };
        while (got < 3 && poll(&p, 1, 1000) == 1) {
            ssize_t n = recv(fd, reply + got, 3 - got, 0);
            if (n <= 0)
                break;
            got += n;
        }
    }
    close(fd);
    if (got == 3 && reply[0] == 0x37 && reply[1] == 0x25 && reply[2] == 0x00)
        return 1;
    last_error = ETIMEDOUT;
    return 0;
}

/* The stand-in always checks the printer by connecting (FtSendICMP), so there is nothing to switch. */
int FtSetUseICMP(int turnOn) { (void)turnOn; return 1; }

int FtGetError(void *hPort) { return hPort ? ((ft_port *)hPort)->err : last_error; }

/* Whether the printer answers: a TCP connection to it succeeds within 500 ms. */
int FtSendICMP(const char *hostName)
{
    int fd = ft_connect(hostName, 500);
    if (fd < 0)
        return 0;
    close(fd);
    return 1;
}

/* Search results as 003 marshals them (FTFPCPINFO, CharSet.Unicode, ByValTStr 16): three 32-byte
   fields, which the tool decodes back from UTF-16 to ASCII, so they hold ASCII text. */
typedef struct { char ip[32], mac[32], name[32]; } ft_info;

void *FtOpenSearch(void) { return calloc(1, sizeof(int)); }

int FtCloseSearch(void *hSearch) { free(hSearch); return hSearch != NULL; }

/* Tries each IPv4 address of this machine's interfaces, cbRetry + 1 times within cbTimeout seconds
   in all; every address where the printer port answers is one result, with its interface's MAC. */
int FtSendSearch(void *hSearch, ft_info *info, unsigned cbBuf, unsigned cbTimeout, unsigned cbRetry, unsigned *searched)
{
    struct ifaddrs *list, *a, *b;
    *searched = 0;
    if (hSearch == NULL || getifaddrs(&list) != 0)
        return 0;
    for (a = list; a != NULL && *searched < cbBuf; a = a->ifa_next) {
        if (a->ifa_addr == NULL || a->ifa_addr->sa_family != AF_INET)
            continue;
        ft_info *r = &info[*searched];
        memset(r, 0, sizeof *r);
        getnameinfo(a->ifa_addr, sizeof(struct sockaddr_in), r->ip, sizeof r->ip, NULL, 0, NI_NUMERICHOST);
        int fd = -1;
        for (unsigned t = 0; t <= cbRetry && fd < 0; t++)
            fd = ft_connect(r->ip, cbTimeout * 1000 / (cbRetry + 1));
        if (fd < 0)
            continue;
        close(fd);
        for (b = list; b != NULL; b = b->ifa_next) {
            if (b->ifa_addr != NULL && b->ifa_addr->sa_family == AF_PACKET && strcmp(a->ifa_name, b->ifa_name) == 0) {
                unsigned char *m = ((struct sockaddr_ll *)b->ifa_addr)->sll_addr;
                snprintf(r->mac, sizeof r->mac, "%02X:%02X:%02X:%02X:%02X:%02X", m[0], m[1], m[2], m[3], m[4], m[5]);
            }
        }
        gethostname(r->name, sizeof r->name - 1);
        (*searched)++;
    }
    freeifaddrs(list);
    return 1;
}
