/* Stand-in for Windows CE's coredll.dll: the three calls that NativeResourceManager makes.
   In place of a native resource library, LoadLibraryExW reads a resource script's string
   table (lines `ID "text"`, UTF-8), which LoadStringW then hands out as UTF-16. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct entry {
    uint32_t id;
    uint16_t *text; /* count of units with the null, then the text and its null */
    struct entry *next;
} entry;

typedef struct library {
    entry *strings;
} library;

void *LoadLibraryExW(const char *name, void *hFile, uint32_t dwFlags)
{
    FILE *f = fopen(name, "r");
    if (f == NULL)
        return NULL;
    library *lib = calloc(1, sizeof *lib);
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    char line[4096];
    while (fgets(line, sizeof line, f)) {
        unsigned id;
        int start = -1;
        char *end;
        if (sscanf(line, " %u \"%n", &id, &start) != 1 || start < 0
            || (end = strrchr(line + start, '"')) == NULL)
            continue; /* STRINGTABLE, BEGIN, END, comments */
        size_t inleft = end - (line + start), outleft = inleft * 2;
        entry *e = malloc(sizeof *e);
        e->id = id;
        e->text = malloc(outleft + 2 * sizeof(uint16_t));
        char *in = line + start, *out = (char *)(e->text + 1);
        iconv(cd, &in, &inleft, &out, &outleft);
        size_t units = (out - (char *)(e->text + 1)) / 2;
        e->text[units + 1] = 0;
        e->text[0] = units + 1;
        e->next = lib->strings;
        lib->strings = e;
    }
    iconv_close(cd);
    fclose(f);
    return lib;
}

/* Only the form with a null buffer: a pointer to the read-only string, its length before it. */
uint16_t *LoadStringW(void *hInstance, uint32_t uID, uint16_t *lpBuffer, intptr_t cchBufferMax)
{
    for (entry *e = ((library *)hInstance)->strings; e != NULL; e = e->next)
        if (e->id == uID)
            return e->text + 1;
    return NULL;
}

int FreeLibrary(void *hLibModule)
{
    library *lib = hLibModule;
    while (lib->strings != NULL) {
        entry *e = lib->strings;
        lib->strings = e->next;
        free(e->text);
        free(e);
    }
    free(lib);
    return 1;
}
