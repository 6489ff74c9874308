/*
 * Stand-in for IndicatorWorker.dll, Forex Tester's own native library that loads a Windows indicator DLL and asks it
 * for its name, parameters and buffer names. That can't run here: the name is the file's name without folder and
 * extension (...\Indicators\MACD.dll gives MACD), and the parameters and buffer names are empty.
 * Built by src/FtSettingsConverter.csproj as libIndicatorWorker.so, which Mono loads for DllImport("IndicatorWorker.dll").
 * Each answer is a UTF-16 string (CharSet.Unicode) that stays valid until the next call.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

static uint16_t *answer;

static uint16_t *keep(const uint16_t *start, size_t length)
{
    free(answer);
    answer = malloc((length + 1) * sizeof(uint16_t));
    memcpy(answer, start, length * sizeof(uint16_t));
    answer[length] = 0;
    return answer;
}

uint16_t *GetIndicatorName(const uint16_t *indicatorFilePath)
{
    const uint16_t *name = indicatorFilePath, *p, *dot = NULL;
    for (p = indicatorFilePath; *p; p++)
        if (*p == '\\' || *p == '/')
            name = p + 1;
    for (p = name; *p; p++)
        if (*p == '.')
            dot = p;
    return keep(name, (size_t)((dot ? dot : p) - name));
}

uint16_t *GetIndicatorParameters(const uint16_t *indicatorFilePath)
{
    return keep(indicatorFilePath, 0);
}

uint16_t *GetIndicatorBufferNames(const uint16_t *indicatorFilePath)
{
    return keep(indicatorFilePath, 0);
}
