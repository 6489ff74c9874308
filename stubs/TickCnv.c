/*
 * Stand-in for TickCnv.dll, Forex Tester's own native library that converts FT2 tick files into FT3's format.
 * That conversion can't be had here: this copies the FT2 tick file's bytes to the FT3 file and reports 100%.
 * Built by src/FtSettingsConverter.csproj as libTickCnv.so, which Mono loads for DllImport("TickCnv.dll").
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef void (*ProgressCallback)(int progress);

/* UTF-16 path (CharSet.Unicode) to a UTF-8 one with '/' for each '\'; the caller frees it. */
static char *to_path(const uint16_t *s)
{
    size_t n = 0, i = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (; i < n; i++)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c == '\\')
            *p++ = '/';
        else if (c < 0x80)
            *p++ = (char)c;
        else if (c < 0x800)
        {
            *p++ = (char)(0xC0 | c >> 6);
            *p++ = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            *p++ = (char)(0xE0 | c >> 12);
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            *p++ = (char)(0xF0 | c >> 18);
            *p++ = (char)(0x80 | (c >> 12 & 0x3F));
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return out;
}

void Convert(const uint16_t *ft2TickFile, const uint16_t *ft3TickFile, ProgressCallback progressCallback)
{
    char *from = to_path(ft2TickFile), *to = to_path(ft3TickFile);
    FILE *in = fopen(from, "rb");
    if (in)
    {
        FILE *out = fopen(to, "wb");
        if (out)
        {
            char buffer[65536];
            size_t read;
            while ((read = fread(buffer, 1, sizeof buffer, in)) > 0)
                fwrite(buffer, 1, read, out);
            fclose(out);
        }
        fclose(in);
    }
    free(from);
    free(to);
    if (progressCallback)
        progressCallback(100);
}
