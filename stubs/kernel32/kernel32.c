/* Stand-in for the Windows kernel32 profile (INI file) functions GetPrivateProfileString and
 * WritePrivateProfileString, which CalvaRia.Del.Ini (002, CharSet.Unicode: Mono calls the W names,
 * UTF-16 strings) and ContectSQL.Class.Ini (003, default charset: plain/A names, UTF-8 under Mono)
 * import with [DllImport("kernel32")]. Built by Directory.Build.targets as libkernel32.so and copied
 * beside every built assembly, where Mono finds it. Files are read and written as UTF-8 text.
 * Section and key names match case-insensitively; a missing key gives the default; the result is
 * truncated to size-1 characters; writing creates the file, section and key; a NULL value deletes
 * the key, a NULL key the whole section. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t wch; /* Mono's UTF-16 code unit (not wchar_t, which is 32 bits here) */

static char *read_all(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    size_t cap = 4096, n = 0, r;
    char *buf = malloc(cap + 1);
    while ((r = fread(buf + n, 1, cap - n, f)) > 0) {
        n += r;
        if (n == cap) buf = realloc(buf, (cap *= 2) + 1);
    }
    fclose(f);
    buf[n] = 0;
    *len = n;
    return buf;
}

typedef struct { const char *s; size_t n, full; } line_t; /* text without / with its line ending */

static size_t split_lines(const char *buf, size_t len, line_t **out)
{
    size_t cnt = 0, cap = 16, pos = 0;
    line_t *ls = malloc(cap * sizeof *ls);
    while (pos < len) {
        const char *s = buf + pos, *nl = memchr(s, '\n', len - pos);
        size_t full = nl ? (size_t)(nl - s) + 1 : len - pos, n = full;
        while (n > 0 && (s[n - 1] == '\n' || s[n - 1] == '\r')) n--;
        if (cnt == cap) ls = realloc(ls, (cap *= 2) * sizeof *ls);
        ls[cnt++] = (line_t){ s, n, full };
        pos += full;
    }
    *out = ls;
    return cnt;
}

static void trim(const char **s, size_t *n)
{
    while (*n > 0 && (**s == ' ' || **s == '\t')) { (*s)++; (*n)--; }
    while (*n > 0 && ((*s)[*n - 1] == ' ' || (*s)[*n - 1] == '\t')) (*n)--;
}

static int same(const char *a, size_t an, const char *b)
{
    size_t bn = strlen(b);
    trim(&b, &bn);
    return an == bn && strncasecmp(a, b, an) == 0;
}

/* "[name]" -> name */
static int section_of(line_t l, const char **name, size_t *nn)
{
    const char *s = l.s; size_t n = l.n;
    trim(&s, &n);
    if (n < 2 || s[0] != '[') return 0;
    const char *e = memchr(s, ']', n);
    if (!e) return 0;
    *name = s + 1; *nn = (size_t)(e - s) - 1;
    trim(name, nn);
    return 1;
}

/* "key = value" -> key, value; ';' starts a comment line */
static int key_of(line_t l, const char **k, size_t *kn, const char **v, size_t *vn)
{
    const char *s = l.s; size_t n = l.n;
    trim(&s, &n);
    const char *eq = n ? memchr(s, '=', n) : NULL;
    if (!eq || s[0] == ';' || s[0] == '[') return 0;
    *k = s; *kn = (size_t)(eq - s); trim(k, kn);
    *v = eq + 1; *vn = n - (size_t)(eq - s) - 1; trim(v, vn);
    return 1;
}

/* Index of the section header line, or -1; *end = index after the section's last line. */
static long find_section(line_t *ls, size_t cnt, const char *sec, size_t *end)
{
    long found = -1;
    for (size_t i = 0; i < cnt; i++) {
        const char *nm; size_t nn;
        if (!section_of(ls[i], &nm, &nn)) continue;
        if (found >= 0) { *end = i; return found; }
        if (same(nm, nn, sec)) found = (long)i;
    }
    *end = cnt;
    return found;
}

static long find_key(line_t *ls, size_t from, size_t to, const char *key, const char **v, size_t *vn)
{
    for (size_t i = from; i < to; i++) {
        const char *k; size_t kn;
        if (key_of(ls[i], &k, &kn, v, vn) && same(k, kn, key)) return (long)i;
    }
    return -1;
}

/* The value of [sec] key in the file, or the default (trailing blanks dropped); malloc'd UTF-8. */
static char *get_value(const char *sec, const char *key, const char *def, const char *path)
{
    char *res = NULL;
    size_t len, end, vn;
    char *buf = (sec && key && path) ? read_all(path, &len) : NULL;
    if (buf) {
        line_t *ls;
        size_t cnt = split_lines(buf, len, &ls);
        long s = find_section(ls, cnt, sec, &end);
        const char *v;
        if (s >= 0 && find_key(ls, (size_t)s + 1, end, key, &v, &vn) >= 0) {
            if (vn >= 2 && (v[0] == '"' || v[0] == '\'') && v[vn - 1] == v[0]) { v++; vn -= 2; }
            res = strndup(v, vn);
        }
        free(ls);
        free(buf);
    }
    if (!res) {
        res = strdup(def ? def : "");
        for (vn = strlen(res); vn > 0 && res[vn - 1] == ' '; ) res[--vn] = 0;
    }
    return res;
}

static int write_value(const char *sec, const char *key, const char *val, const char *path)
{
    if (!sec || !path) return 0;
    size_t len = 0, end, vn;
    char *buf = read_all(path, &len);
    line_t *ls;
    size_t cnt = split_lines(buf ? buf : "", len, &ls);
    long s = find_section(ls, cnt, sec, &end);
    long del_from = -1, del_to = -1, ins_at = -1;
    const char *v;
    if (s < 0) {
        if (!key || !val) { free(ls); free(buf); return 1; }
        ins_at = (long)cnt;
    } else if (!key) {
        del_from = s; del_to = (long)end;
    } else {
        long k = find_key(ls, (size_t)s + 1, end, key, &v, &vn);
        if (k >= 0) { del_from = k; del_to = k + 1; if (val) ins_at = k; }
        else if (val) {
            ins_at = s + 1;
            for (size_t i = (size_t)s + 1; i < end; i++) if (ls[i].n) ins_at = (long)i + 1;
        }
    }
    FILE *f = fopen(path, "wb");
    if (!f) { free(ls); free(buf); return 0; }
    for (long i = 0; i <= (long)cnt; i++) {
        if (i == ins_at) {
            if (i > 0 && ls[i - 1].full == ls[i - 1].n) fputs("\r\n", f);
            if (s < 0) fprintf(f, "[%s]\r\n", sec);
            fprintf(f, "%s=%s\r\n", key, val);
        }
        if (i < (long)cnt && !(i >= del_from && i < del_to)) fwrite(ls[i].s, 1, ls[i].full, f);
    }
    int ok = fclose(f) == 0;
    free(ls);
    free(buf);
    return ok;
}

/* UTF-16 <-> UTF-8 */
static char *to_utf8(const wch *w)
{
    if (!w) return NULL;
    size_t n = 0;
    while (w[n]) n++;
    char *o = malloc(n * 3 + 1), *p = o;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | ((c >> 6) & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
        else { *p++ = (char)(0xF0 | c >> 18); *p++ = (char)(0x80 | ((c >> 12) & 0x3F)); *p++ = (char)(0x80 | ((c >> 6) & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    }
    *p = 0;
    return o;
}

static size_t to_utf16(const char *s, wch *o)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t n = 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- > 0 && (*p & 0xC0) == 0x80) c = (c << 6) | (*p++ & 0x3F);
        if (c >= 0x10000) { o[n++] = (wch)(0xD800 + ((c - 0x10000) >> 10)); o[n++] = (wch)(0xDC00 + ((c - 0x10000) & 0x3FF)); }
        else o[n++] = (wch)c;
    }
    return n;
}

unsigned int GetPrivateProfileStringA(const char *sec, const char *key, const char *def,
                                      char *ret, unsigned int size, const char *path)
{
    if (!ret || size == 0) return 0;
    char *v = get_value(sec, key, def, path);
    size_t n = strlen(v);
    if (n > size - 1) {
        n = size - 1;
        while (n > 0 && ((unsigned char)v[n] & 0xC0) == 0x80) n--; /* keep whole UTF-8 characters */
    }
    memcpy(ret, v, n);
    ret[n] = 0;
    free(v);
    return (unsigned int)n;
}

unsigned int GetPrivateProfileStringW(const wch *sec, const wch *key, const wch *def,
                                      wch *ret, unsigned int size, const wch *path)
{
    if (!ret || size == 0) return 0;
    char *s = to_utf8(sec), *k = to_utf8(key), *d = to_utf8(def), *p = to_utf8(path);
    char *v = get_value(s, k, d, p);
    wch *w = malloc((strlen(v) + 1) * sizeof(wch));
    size_t n = to_utf16(v, w);
    if (n > size - 1) {
        n = size - 1;
        if (n > 0 && w[n - 1] >= 0xD800 && w[n - 1] < 0xDC00) n--; /* no half surrogate pair */
    }
    memcpy(ret, w, n * sizeof(wch));
    ret[n] = 0;
    free(w); free(v); free(s); free(k); free(d); free(p);
    return (unsigned int)n;
}

unsigned int GetPrivateProfileString(const char *sec, const char *key, const char *def,
                                     char *ret, unsigned int size, const char *path)
{
    return GetPrivateProfileStringA(sec, key, def, ret, size, path);
}

/* The callers declare the result as a 64-bit long. */
long WritePrivateProfileStringA(const char *sec, const char *key, const char *val, const char *path)
{
    return write_value(sec, key, val, path);
}

long WritePrivateProfileStringW(const wch *sec, const wch *key, const wch *val, const wch *path)
{
    char *s = to_utf8(sec), *k = to_utf8(key), *v = to_utf8(val), *p = to_utf8(path);
    long r = write_value(s, k, v, p);
    free(s); free(k); free(v); free(p);
    return r;
}

long WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *path)
{
    return write_value(sec, key, val, path);
}
