/* Stand-in for the Windows shell calls of GameLib/Util.cs: shell32 SHGetKnownFolderPath ($HOME/Saved Games for any folder) and ole32 CoTaskMemFree. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int SHGetKnownFolderPath(const void *folderId, int flags, int token, unsigned short **path)
{
    char dir[4096];
    const char *home = getenv("HOME");
    snprintf(dir, sizeof dir, "%s/Saved Games", home ? home : "");
    unsigned short *out = malloc((strlen(dir) + 1) * sizeof *out);
    int n = 0;
    /* UTF-8 to UTF-16LE, NUL-terminated */
    for (const unsigned char *s = (const unsigned char *)dir; *s; ) {
        unsigned int c = *s++;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= 0x7F >> (extra ? extra + 1 : 0);
        for (; extra && *s; extra--) c = c << 6 | (*s++ & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; out[n++] = 0xD800 | c >> 10; c = 0xDC00 | (c & 0x3FF); }
        out[n++] = c;
    }
    out[n] = 0;
    *path = out;
    return 0;
}

void CoTaskMemFree(void *p)
{
    free(p);
}
