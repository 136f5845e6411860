/*
 * Stands in for the Windows kernel32 profile (INI file) functions that the console programs
 * P/Invoke: GetPrivateProfileString, WritePrivateProfileString, GetPrivateProfileInt.
 * Mono maps the programs' DllImport("kernel32") here (see each program's App.config).
 *
 * Windows rules kept: paths may use backslashes and any letter case for folders and file;
 * section and key names match case-insensitively and without surrounding blanks; a missing
 * file, section or key gives the default; a quoted value is read without its quotes;
 * writing a NULL key removes the section, a NULL value removes the key; a missing file is
 * created (its folder is not).
 */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))

/* Maps a Windows path onto the file system: '\' becomes '/', and every part that does not
 * exist as written is matched case-insensitively against its folder's entries. */
static char *map_path(const char *win)
{
    size_t n = strlen(win);
    char *in = strdup(win), *out = calloc(1, n + 2), *part, *save = NULL;
    struct stat st;
    for (char *c = in; *c; c++)
        if (*c == '\\') *c = '/';
    if (in[0] == '/') strcpy(out, "/");
    for (part = strtok_r(in, "/", &save); part; part = strtok_r(NULL, "/", &save)) {
        size_t base = strlen(out);
        if (base > 0 && out[base - 1] != '/') { strcat(out, "/"); base++; }
        strcat(out, part);
        if (stat(out, &st) == 0) continue;
        out[base] = '\0';
        DIR *d = opendir(base ? out : ".");
        struct dirent *e;
        const char *found = part;
        while (d && (e = readdir(d)))
            if (strcasecmp(e->d_name, part) == 0) { found = e->d_name; break; }
        strcat(out, found);
        if (d) closedir(d);
    }
    free(in);
    return out;
}

static char *read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(n + 1);
    *len = fread(text, 1, n, f);
    text[*len] = '\0';
    fclose(f);
    return text;
}

/* Trims blanks from both ends of [*s, *s + *n). */
static void trim(const char **s, size_t *n)
{
    while (*n && isspace((unsigned char)**s)) { (*s)++; (*n)--; }
    while (*n && isspace((unsigned char)(*s)[*n - 1])) (*n)--;
}

static int same_name(const char *a, size_t an, const char *b)
{
    size_t bn = strlen(b);
    trim(&b, &bn);
    return an == bn && strncasecmp(a, b, an) == 0;
}

/* One line of the file: where it starts, its length without the line end, where the next begins. */
typedef struct { const char *start; size_t len; const char *next; } line_t;

static int next_line(const char *end, const char **pos, line_t *line)
{
    if (*pos >= end) return 0;
    const char *nl = memchr(*pos, '\n', end - *pos);
    line->start = *pos;
    line->next = nl ? nl + 1 : end;
    line->len = (nl ? nl : end) - *pos;
    if (line->len && line->start[line->len - 1] == '\r') line->len--;
    *pos = line->next;
    return 1;
}

/* A "[name]" line: gives the trimmed name. */
static int section_line(const line_t *l, const char **name, size_t *n)
{
    const char *s = l->start;
    size_t len = l->len;
    trim(&s, &len);
    if (len == 0 || s[0] != '[') return 0;
    const char *close = memchr(s, ']', len);
    *name = s + 1;
    *n = (close ? close : s + len) - *name;
    trim(name, n);
    return 1;
}

/* A "key=value" line (or a bare "key"): gives the trimmed key and value. Comments are not keys. */
static int key_line(const line_t *l, const char **key, size_t *kn, const char **val, size_t *vn)
{
    const char *s = l->start;
    size_t len = l->len;
    trim(&s, &len);
    if (len == 0 || s[0] == ';' || s[0] == '[') return 0;
    const char *eq = memchr(s, '=', len);
    *key = s;
    *kn = (eq ? eq : s + len) - s;
    trim(key, kn);
    *val = eq ? eq + 1 : s + len;
    *vn = eq ? (size_t)(s + len - (eq + 1)) : 0;
    trim(val, vn);
    return 1;
}

/* Finds the section: its header line, and where its last line ends (before the next header). */
static int find_section(const char *text, size_t len, const char *section,
                        line_t *header, const char **body_end)
{
    const char *pos = text, *end = text + len, *name;
    size_t n;
    line_t l;
    int in = 0;
    while (next_line(end, &pos, &l)) {
        if (section_line(&l, &name, &n)) {
            if (in) { *body_end = l.start; return 1; }
            if (same_name(name, n, section)) { *header = l; in = 1; }
        }
    }
    if (in) *body_end = end;
    return in;
}

static int find_key(const line_t *header, const char *body_end, const char *key,
                    line_t *found, const char **val, size_t *vn)
{
    const char *pos = header->next, *k;
    size_t kn;
    line_t l;
    while (next_line(body_end, &pos, &l))
        if (key_line(&l, &k, &kn, val, vn) && same_name(k, kn, key)) { *found = l; return 1; }
    return 0;
}

static int copy_out(char *buf, int size, const char *s, size_t n)
{
    if (!buf || size <= 0) return 0;
    if (n > (size_t)size - 1) n = size - 1;
    memcpy(buf, s, n);
    buf[n] = '\0';
    return (int)n;
}

EXPORT int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                   char *buf, int size, const char *file)
{
    const char *val = NULL, *body_end;
    size_t vn = 0, len = 0;
    line_t header, line;
    char *path = map_path(file ? file : "");
    char *text = read_file(path, &len);
    free(path);
    /* The listing forms (NULL section or key) are not used by the programs. */
    int found = text && section && key && find_section(text, len, section, &header, &body_end)
                && find_key(&header, body_end, key, &line, &val, &vn);
    int copied;
    if (found) {
        if (vn >= 2 && (val[0] == '"' || val[0] == '\'') && val[vn - 1] == val[0]) { val++; vn -= 2; }
        copied = copy_out(buf, size, val, vn);
    } else {
        /* Trailing blanks of the default are dropped, as Windows does. */
        const char *d = def ? def : "";
        size_t dn = strlen(d);
        while (dn && d[dn - 1] == ' ') dn--;
        copied = copy_out(buf, size, d, dn);
    }
    free(text);
    return copied;
}

EXPORT unsigned int GetPrivateProfileInt(const char *section, const char *key, int def, const char *file)
{
    char buf[64];
    if (GetPrivateProfileString(section, key, "", buf, sizeof buf, file) == 0) return (unsigned int)def;
    return (unsigned int)strtol(buf, NULL, 10);
}

/* Rewrites the file as: text before `cut`, the inserted text, text from `resume` on. */
static int save(const char *path, const char *text, size_t len, const char *cut,
                const char *insert, const char *resume)
{
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    fwrite(text, 1, cut - text, f);
    fputs(insert, f);
    fwrite(resume, 1, text + len - resume, f);
    return fclose(f) == 0;
}

EXPORT long WritePrivateProfileString(const char *section, const char *key, const char *value,
                                      const char *file)
{
    if (!section || !file) return 0;
    size_t len = 0;
    char *path = map_path(file);
    char *text = read_file(path, &len);
    if (!text) { text = strdup(""); len = 0; }
    /* New lines follow the file's own line ends; a new file gets Windows ones. */
    const char *eol = (len == 0 || strstr(text, "\r\n")) ? "\r\n" : "\n";
    const char *body_end, *val;
    size_t vn;
    line_t header, line;
    long ok = 1;
    int has_section = find_section(text, len, section, &header, &body_end);

    if (!key) {
        if (has_section) ok = save(path, text, len, header.start, "", body_end);
    } else if (!value) {
        if (has_section && find_key(&header, body_end, key, &line, &val, &vn))
            ok = save(path, text, len, line.start, "", line.next);
    } else {
        size_t kn = strlen(key);
        const char *k = key;
        trim(&k, &kn);
        char *entry = malloc(kn + strlen(value) + strlen(section) + 16);
        if (has_section && find_key(&header, body_end, key, &line, &val, &vn)) {
            /* The key keeps its place and its spelling in the file. */
            const char *fk;
            size_t fkn;
            key_line(&line, &fk, &fkn, &val, &vn);
            sprintf(entry, "%.*s=%s", (int)fkn, fk, value);
            ok = save(path, text, len, line.start, entry, line.start + line.len);
        } else if (has_section) {
            /* A new key goes after the section's last non-blank line. */
            const char *pos = header.next, *after = header.next;
            line_t l;
            while (next_line(body_end, &pos, &l)) {
                const char *s = l.start;
                size_t n = l.len;
                trim(&s, &n);
                if (n) after = l.next;
            }
            int needs_eol = after > text && after[-1] != '\n';
            sprintf(entry, "%s%.*s=%s%s", needs_eol ? eol : "", (int)kn, k, value, eol);
            ok = save(path, text, len, after, entry, after);
        } else {
            int needs_eol = len > 0 && text[len - 1] != '\n';
            sprintf(entry, "%s[%s]%s%.*s=%s%s", needs_eol ? eol : "", section, eol, (int)kn, k, value, eol);
            ok = save(path, text, len, text + len, entry, text + len);
        }
        free(entry);
    }
    free(text);
    free(path);
    return ok;
}
