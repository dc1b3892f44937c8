/*
 * Stand-in for the host's native path finder PFDll.dll, which 045's ZallabexPathFinder calls
 * through P/Invoke to learn where the client's folders are. Built as libquarevia_pathfinder.so
 * into bin/; 045's QUAREVIA.ICSupportTools.Common.dll.config maps PFDll.dll to it. Own code,
 * written from the calls of ZallabexPathFinder:
 *
 *  - PFSetModuleLocation(location) remembers the client's bin folder (the folder that holds
 *    quarevia.exe); it fails for an empty location or one that is not a folder.
 *  - PFFindPath(name, result, size) finds a named path value of that installation. The host's
 *    finder reads the installation's registry values and, for a name it does not find there, the
 *    [Alias] and then the [General] section of roaming.ini. This machine has no such registry, so
 *    the stand-in reads roaming.ini in the module location only: [Alias] first, then [General];
 *    names match without regard to case, a relative value is taken from the module location.
 *    It fails with no location set, no file, an unknown name or a result longer than size - 1.
 *  - PFSetPath(name, value) writes the value into roaming.ini: over the name where it is found,
 *    else as a new line of [General] (the section is added when missing).
 * It answers only where the installation's folders are; it checks nothing about the installation.
 * Strings are UTF-8 (LPStr under Mono). PFGetPath, which no caller uses, is not provided.
 * Build: gcc -O2 -shared -fPIC -o bin/libquarevia_pathfinder.so stubs/PathFinder/pathfinder.c
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define INI_FILE_NAME "roaming.ini"

static char *module_location;

/* Reads the whole file into a NUL-terminated buffer (NULL when it cannot be read). */
static char *read_file(const char *path)
{
    FILE *file = fopen(path, "rb");
    if (!file)
        return NULL;
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    fseek(file, 0, SEEK_SET);
    char *text = size >= 0 ? malloc((size_t)size + 1) : NULL;
    if (text && fread(text, 1, (size_t)size, file) != (size_t)size) {
        free(text);
        text = NULL;
    }
    if (text)
        text[size] = '\0';
    fclose(file);
    return text;
}

static void ini_path(char *path, size_t size)
{
    snprintf(path, size, "%s/%s", module_location, INI_FILE_NAME);
}

/* Cuts spaces and tabs (and a trailing CR) from both ends of [*start, *end). */
static void trim(const char **start, const char **end)
{
    while (*start < *end && (**start == ' ' || **start == '\t'))
        (*start)++;
    while (*end > *start && ((*end)[-1] == ' ' || (*end)[-1] == '\t' || (*end)[-1] == '\r'))
        (*end)--;
}

/*
 * Finds the line "name=value" of the section in the text. Returns the start of that line and
 * sets the value's bounds; with no such line, returns NULL and sets *section_end to the end of the
 * section's last line (NULL when the section is missing).
 */
static const char *find_key(const char *text, const char *section, const char *name,
                            const char **value, const char **value_end, const char **section_end)
{
    int in_section = 0;
    *section_end = NULL;
    for (const char *line = text; *line; ) {
        const char *next = strchr(line, '\n');
        const char *line_end = next ? next : line + strlen(line);
        const char *start = line, *end = line_end;
        trim(&start, &end);
        if (start < end && *start == '[') {
            const char *close = memchr(start, ']', (size_t)(end - start));
            in_section = close && (size_t)(close - start - 1) == strlen(section)
                         && strncasecmp(start + 1, section, strlen(section)) == 0;
        } else if (in_section && start < end && *start != ';') {
            const char *equals = memchr(start, '=', (size_t)(end - start));
            if (equals) {
                const char *key_end = equals;
                trim(&start, &key_end);
                if ((size_t)(key_end - start) == strlen(name) && strncasecmp(start, name, strlen(name)) == 0) {
                    *value = equals + 1;
                    *value_end = end;
                    trim(value, value_end);
                    return line;
                }
            }
        }
        if (in_section)
            *section_end = next ? next + 1 : line_end;
        line = next ? next + 1 : line_end;
    }
    return NULL;
}

int PFSetModuleLocation(const char *location)
{
    struct stat info;
    if (!location || !*location || stat(location, &info) != 0 || !S_ISDIR(info.st_mode))
        return 0;
    char *copy = strdup(location);
    if (!copy)
        return 0;
    free(module_location);
    module_location = copy;
    return 1;
}

int PFFindPath(const char *name, char *result, uint32_t size)
{
    char path[4096];
    const char *value = NULL, *value_end = NULL, *section_end;
    int found = 0;
    if (!module_location || !name || !*name || !result || size == 0)
        return 0;
    ini_path(path, sizeof path);
    char *text = read_file(path);
    if (!text)
        return 0;
    if (find_key(text, "Alias", name, &value, &value_end, &section_end)
        || find_key(text, "General", name, &value, &value_end, &section_end)) {
        size_t length = (size_t)(value_end - value);
        /* A value that is not absolute (no leading '/', no drive letter) is under the module location. */
        int absolute = length > 0 && (value[0] == '/' || value[0] == '\\' || (length > 1 && value[1] == ':'));
        int written = absolute
            ? snprintf(result, size, "%.*s", (int)length, value)
            : snprintf(result, size, "%s%s%.*s", module_location,
                       module_location[strlen(module_location) - 1] == '/' ? "" : "/", (int)length, value);
        found = written >= 0 && (uint32_t)written < size;
    }
    free(text);
    return found;
}

int PFSetPath(const char *name, const char *value)
{
    char path[4096];
    const char *old_value, *old_value_end, *section_end;
    if (!module_location || !name || !*name || !value)
        return 0;
    ini_path(path, sizeof path);
    char *text = read_file(path);
    if (!text && !(text = strdup("")))
        return 0;

    /* The text before the new value, the new text, and the text after it. */
    const char *head_end, *tail;
    const char *insert = "";
    char line[4096];
    if (find_key(text, "Alias", name, &old_value, &old_value_end, &section_end)
        || find_key(text, "General", name, &old_value, &old_value_end, &section_end)) {
        head_end = old_value;
        tail = old_value_end;
        snprintf(line, sizeof line, "%s", value);
    } else if (section_end) {
        head_end = tail = section_end;
        snprintf(line, sizeof line, "%s%s=%s\n", section_end > text && section_end[-1] != '\n' ? "\n" : "", name, value);
    } else {
        head_end = tail = text + strlen(text);
        insert = head_end > text && head_end[-1] != '\n' ? "\n[General]\n" : "[General]\n";
        snprintf(line, sizeof line, "%s=%s\n", name, value);
    }

    FILE *file = fopen(path, "wb");
    int ok = file != NULL;
    if (file) {
        ok = fwrite(text, 1, (size_t)(head_end - text), file) == (size_t)(head_end - text)
             && fputs(insert, file) >= 0 && fputs(line, file) >= 0 && fputs(tail, file) >= 0;
        ok = fclose(file) == 0 && ok;
    }
    free(text);
    return ok;
}
