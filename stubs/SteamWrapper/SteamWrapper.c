/* Stand-in for the game's native SteamWrapper library (the Steam client): user, achievements, cloud files and leaderboards as files in $STEAM_STANDIN_DIR. */
#include <pthread.h>
#include <pwd.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct { char name[300]; int score; int rank; } Entry;

static pthread_mutex_t sLock = PTHREAD_MUTEX_INITIALIZER;
static int sAchInitialized;
static char sBoard[256];
static Entry *sPage;
static int sPageSize;

/* out = <$STEAM_STANDIN_DIR or ~/.local/share/SteamWrapper>/<file>; the folder is created on demand */
static void path(char *out, size_t size, const char *file)
{
    char dir[4096];
    const char *d = getenv("STEAM_STANDIN_DIR"), *home = getenv("HOME");
    if (d && *d) snprintf(dir, sizeof dir, "%s", d);
    else snprintf(dir, sizeof dir, "%s/.local/share/SteamWrapper", home ? home : ".");
    for (char *p = dir + 1; *p; p++)
        if (*p == '/') { *p = 0; mkdir(dir, 0755); *p = '/'; }
    mkdir(dir, 0755);
    snprintf(out, size, "%s/%s", dir, file);
}

static const char *user(void)
{
    const char *u = getenv("USER");
    struct passwd *pw;
    if (u && *u) return u;
    pw = getpwuid(getuid());
    return pw ? pw->pw_name : "Player";
}

static int copyName(const char *name, unsigned char *buffer, int size)
{
    int n = (int)strlen(name);
    if (n > size) n = size;
    memcpy(buffer, name, n);
    return n;
}

unsigned char steam_restartAppIfNecessary(unsigned int appID) { return 0; }
unsigned char steam_init(void) { return 1; }
void steam_shutdown(void) {}
void steam_runCallbacks(void) {}
int steam_getPlayerName(unsigned char *buffer, int size) { return copyName(user(), buffer, size); }

int steam_getFileSize(const char *name)
{
    char p[4400];
    struct stat st;
    pthread_mutex_lock(&sLock);
    path(p, sizeof p, name);
    int size = stat(p, &st) == 0 ? (int)st.st_size : 0;
    pthread_mutex_unlock(&sLock);
    return size;
}

int steam_readFile(const char *name, unsigned char *buffer, int len)
{
    char p[4400];
    int n = 0;
    pthread_mutex_lock(&sLock);
    path(p, sizeof p, name);
    FILE *f = fopen(p, "rb");
    if (f) { n = (int)fread(buffer, 1, len, f); fclose(f); }
    pthread_mutex_unlock(&sLock);
    return n;
}

unsigned char steam_writeFile(const char *name, const unsigned char *data, int len)
{
    char p[4400];
    int ok = 0;
    pthread_mutex_lock(&sLock);
    path(p, sizeof p, name);
    FILE *f = fopen(p, "wb");
    if (f) { ok = fwrite(data, 1, len, f) == (size_t)len; ok = fclose(f) == 0 && ok; }
    pthread_mutex_unlock(&sLock);
    return ok;
}

/* Achievements: achievements.txt holds the index of each unlocked one, one a line. */
void ach_init(void) { pthread_mutex_lock(&sLock); sAchInitialized = 1; pthread_mutex_unlock(&sLock); }
void ach_cleanup(void) { pthread_mutex_lock(&sLock); sAchInitialized = 0; pthread_mutex_unlock(&sLock); }
unsigned char ach_isInitialized(void) { pthread_mutex_lock(&sLock); int r = sAchInitialized; pthread_mutex_unlock(&sLock); return r; }

static int achUnlocked(int index)
{
    char p[4400];
    int i, found = 0;
    path(p, sizeof p, "achievements.txt");
    FILE *f = fopen(p, "r");
    while (f && !found && fscanf(f, "%d", &i) == 1) found = i == index;
    if (f) fclose(f);
    return found;
}

unsigned char ach_isUnlocked(int index)
{
    pthread_mutex_lock(&sLock);
    int r = achUnlocked(index);
    pthread_mutex_unlock(&sLock);
    return r;
}

void ach_unlock(int index)
{
    char p[4400];
    pthread_mutex_lock(&sLock);
    if (!achUnlocked(index)) {
        path(p, sizeof p, "achievements.txt");
        FILE *f = fopen(p, "a");
        if (f) { fprintf(f, "%d\n", index); fclose(f); }
    }
    pthread_mutex_unlock(&sLock);
}

/* Leaderboards: "<board name>.txt" holds "name<TAB>best ms" lines; ranks are 1-based, ascending by score. */
void lead_init(void) {}
void lead_cleanup(void) { pthread_mutex_lock(&sLock); free(sPage); sPage = NULL; sPageSize = 0; pthread_mutex_unlock(&sLock); }

static int byScore(const void *a, const void *b)
{
    int x = ((const Entry *)a)->score, y = ((const Entry *)b)->score;
    return (x > y) - (x < y);
}

static void boardPath(char *out, size_t size)
{
    char file[300];
    snprintf(file, sizeof file, "%s.txt", sBoard);
    path(out, size, file);
}

static int loadBoard(Entry **out)
{
    char p[4400], line[300];
    int n = 0, cap = 0;
    Entry *e = NULL;
    boardPath(p, sizeof p);
    FILE *f = fopen(p, "r");
    while (f && fgets(line, sizeof line, f)) {
        char *tab = strrchr(line, '\t');
        if (!tab) continue;
        if (n == cap) e = realloc(e, (cap = cap * 2 + 16) * sizeof *e);
        *tab = 0;
        snprintf(e[n].name, sizeof e[n].name, "%s", line);
        e[n++].score = atoi(tab + 1);
    }
    if (f) fclose(f);
    if (n) qsort(e, n, sizeof *e, byScore);
    for (int i = 0; i < n; i++) e[i].rank = i + 1;
    *out = e;
    return n;
}

static int findPlayer(const Entry *e, int n)
{
    for (int i = 0; i < n; i++)
        if (strcmp(e[i].name, user()) == 0) return i;
    return -1;
}

void lead_selectLeaderboard(const char *name)
{
    pthread_mutex_lock(&sLock);
    snprintf(sBoard, sizeof sBoard, "%s", name);
    pthread_mutex_unlock(&sLock);
}

void lead_uploadScore(int score)
{
    char p[4400];
    Entry *e;
    pthread_mutex_lock(&sLock);
    int n = loadBoard(&e), i = findPlayer(e, n);
    if (i < 0 || score < e[i].score) {
        if (i < 0) {
            e = realloc(e, (n + 1) * sizeof *e);
            i = n++;
            snprintf(e[i].name, sizeof e[i].name, "%s", user());
        }
        e[i].score = score;
        boardPath(p, sizeof p);
        FILE *f = fopen(p, "w");
        for (int j = 0; f && j < n; j++) fprintf(f, "%s\t%d\n", e[j].name, e[j].score);
        if (f) fclose(f);
    }
    free(e);
    pthread_mutex_unlock(&sLock);
}

int lead_getListSize(void)
{
    Entry *e;
    pthread_mutex_lock(&sLock);
    int n = loadBoard(&e);
    free(e);
    pthread_mutex_unlock(&sLock);
    return n;
}

int lead_getRankOfPlayer(void)
{
    Entry *e;
    pthread_mutex_lock(&sLock);
    int n = loadBoard(&e), i = findPlayer(e, n);
    free(e);
    pthread_mutex_unlock(&sLock);
    return i < 0 ? -1 : i + 1;
}

void lead_loadGlobalPage(int from, int to)
{
    pthread_mutex_lock(&sLock);
    free(sPage);
    int n = loadBoard(&sPage);
    if (from < 1) from = 1;
    if (to > n) to = n;
    sPageSize = to >= from ? to - from + 1 : 0;
    if (sPageSize) memmove(sPage, sPage + from - 1, sPageSize * sizeof *sPage);
    pthread_mutex_unlock(&sLock);
}

void lead_loadFriendsPage(void)
{
    pthread_mutex_lock(&sLock);
    free(sPage);
    int n = loadBoard(&sPage), i = findPlayer(sPage, n);
    sPageSize = i >= 0;
    if (i > 0) sPage[0] = sPage[i];
    pthread_mutex_unlock(&sLock);
}

int lead_getPageSize(void) { pthread_mutex_lock(&sLock); int n = sPageSize; pthread_mutex_unlock(&sLock); return n; }

int lead_findPlayerIndexInPage(void)
{
    pthread_mutex_lock(&sLock);
    int i = findPlayer(sPage, sPageSize);
    pthread_mutex_unlock(&sLock);
    return i;
}

int lead_getRank(int i)
{
    pthread_mutex_lock(&sLock);
    int r = i >= 0 && i < sPageSize ? sPage[i].rank : 0;
    pthread_mutex_unlock(&sLock);
    return r;
}

int lead_getScore(int i)
{
    pthread_mutex_lock(&sLock);
    int r = i >= 0 && i < sPageSize ? sPage[i].score : 0;
    pthread_mutex_unlock(&sLock);
    return r;
}

int lead_getName(int i, unsigned char *buffer, int size)
{
    pthread_mutex_lock(&sLock);
    int n = i >= 0 && i < sPageSize ? copyName(sPage[i].name, buffer, size) : 0;
    pthread_mutex_unlock(&sLock);
    return n;
}
