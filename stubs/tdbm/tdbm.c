/*
 * Stand-in for the QR library tdbm.dll that the printer service object (004, QRHeader.cs) imports
 * only to learn which symbol version the printer will draw, so that it can size the code.
 * Built as libtdbm.so and mapped for Mono by a <dllmap> in DorteTorPointOfServicePosPrinter.dll.config.
 *
 * QRmain(data, length, mode, level): mode 10 is QR Code (versions 1..40, levels 0..3 = L, M, Q, H),
 * mode 11 Micro QR (M1..M4, levels 0..2 = L, M, Q; M1 has error detection only and counts as L).
 * The data is encoded in one mode (numeric, alphanumeric or byte, the smallest that holds every
 * character) and the smallest version whose data capacity (the standard's table) holds it is kept.
 * GetCver returns it 0-based, as the tables in RJDevice.EscBuilding.cs are indexed (0 = version 1 / M1).
 */
#include <stdint.h>
#include <string.h>

#define ERR_none 0
#define ERR_nerr (-1)       /* the data does not fit any version */
#define ERR_param (-7)

/* data codewords of QR Code versions 1..40 at levels L, M, Q, H */
static const short qr_data[40][4] = {
    {19, 16, 13, 9}, {34, 28, 22, 16}, {55, 44, 34, 26}, {80, 64, 48, 36}, {108, 86, 62, 46},
    {136, 108, 76, 60}, {156, 124, 88, 66}, {194, 154, 110, 86}, {232, 182, 132, 100}, {274, 216, 154, 122},
    {324, 254, 180, 140}, {370, 290, 206, 158}, {428, 334, 244, 180}, {461, 365, 261, 197}, {523, 415, 295, 223},
    {589, 453, 325, 253}, {647, 507, 367, 283}, {721, 563, 397, 313}, {795, 627, 445, 341}, {861, 669, 485, 385},
    {932, 714, 512, 406}, {1006, 782, 568, 442}, {1094, 860, 614, 464}, {1174, 914, 664, 514}, {1276, 1000, 718, 538},
    {1370, 1062, 754, 596}, {1468, 1128, 808, 628}, {1531, 1193, 871, 661}, {1631, 1267, 911, 701}, {1735, 1373, 985, 745},
    {1843, 1455, 1033, 793}, {1955, 1541, 1115, 845}, {2071, 1631, 1171, 901}, {2191, 1725, 1231, 961}, {2306, 1812, 1286, 986},
    {2434, 1914, 1354, 1054}, {2566, 1992, 1426, 1096}, {2702, 2102, 1502, 1142}, {2812, 2216, 1582, 1222}, {2956, 2334, 1666, 1276},
};

/* data bits of Micro QR M1..M4 at levels L, M, Q (0: level not offered) */
static const short mqr_bits[4][3] = { {20, 0, 0}, {40, 32, 0}, {84, 68, 0}, {128, 112, 80} };

static int version = 0;

static long data_bits(int kind, long n)
{
    if (kind == 0) return n / 3 * 10 + (n % 3 == 2 ? 7 : n % 3 == 1 ? 4 : 0);
    if (kind == 1) return n / 2 * 11 + (n % 2) * 6;
    return n * 8;
}

int QRmain(const char *fdata, int64_t dataLen, int mode, int64_t error)
{
    static const char alnum[] = " $%*+-./:";
    int kind = 0, v;
    int64_t i;

    if (dataLen < 1 || error < 0 || error > (mode == 10 ? 3 : 2) || (mode != 10 && mode != 11))
        return ERR_param;
    for (i = 0; i < dataLen; i++) {
        unsigned char c = (unsigned char)fdata[i];
        int digit = c >= '0' && c <= '9';
        if (!digit && !(c >= 'A' && c <= 'Z') && !(c && strchr(alnum, c))) kind = 2;
        else if (!digit && kind == 0) kind = 1;
    }
    if (mode == 10) {
        for (v = 0; v < 40; v++) {
            /* character count bits: versions 1-9, 10-26, 27-40 */
            static const int cci[3][3] = { {10, 12, 14}, {9, 11, 13}, {8, 16, 16} };
            int g = v < 9 ? 0 : v < 26 ? 1 : 2;
            if (4 + cci[kind][g] + data_bits(kind, dataLen) <= qr_data[v][error] * 8L) {
                version = v;
                return ERR_none;
            }
        }
    } else {
        for (v = kind; v < 4; v++) {        /* M1 numeric only, M2 no byte mode */
            /* mode indicator v bits, character count bits by version and mode */
            static const int cci[4][3] = { {3, 0, 0}, {4, 3, 0}, {5, 4, 4}, {6, 5, 5} };
            if (mqr_bits[v][error] && v + cci[v][kind] + data_bits(kind, dataLen) <= mqr_bits[v][error]) {
                version = v;
                return ERR_none;
            }
        }
    }
    return ERR_nerr;
}

int GetCver(void)
{
    return version;
}
