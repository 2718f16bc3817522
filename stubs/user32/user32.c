/*
 * Stand-in for the Windows DLLs the program calls through P/Invoke: user32.dll (GetSystemMenu, InsertMenu,
 * GetParent, SetForegroundWindow) and hhctrl.ocx (HtmlHelpW, the CHM help viewer). Mono maps both names to this
 * library (dllmap in QuickSync's .config). The answers are plain: there is no system menu, no window parent a
 * handle leads to, the foreground is the form's own business, and a help topic asked for is written to stderr.
 * Built by the project file: gcc -shared -fPIC -o libquicksync_user32.so user32.c
 */
#include <stdint.h>
#include <stdio.h>

/* A menu handle to hand out: the system menu is not there, items put into it are dropped. */
static int system_menu;

void *GetSystemMenu(void *hwnd, int revert)
{
    (void)hwnd;
    (void)revert;
    return &system_menu;
}

int InsertMenu(void *menu, int position, int flags, int id, const char *item)
{
    (void)menu;
    (void)position;
    (void)flags;
    (void)id;
    (void)item;
    return 1;
}

/* No parent: the caller's walk up the window chain ends here. */
void *GetParent(void *hwnd)
{
    (void)hwnd;
    return NULL;
}

int SetForegroundWindow(void *hwnd)
{
    (void)hwnd;
    return 1;
}

/* Writes a UTF-16 string as UTF-8 (enough for help file names and topics). */
static void put_utf16(const uint16_t *s)
{
    for (; s && *s; s++) {
        unsigned c = *s;
        if (c < 0x80)
            fputc((int)c, stderr);
        else if (c < 0x800)
            fprintf(stderr, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else
            fprintf(stderr, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
}

#define HH_DISPLAY_TOPIC 0

/* The CHM viewer: logs the file and the topic asked for (data is the topic for HH_DISPLAY_TOPIC). */
int HtmlHelpW(void *caller, const uint16_t *file, unsigned command, intptr_t data)
{
    (void)caller;
    fputs("[hhctrl] HtmlHelp ", stderr);
    put_utf16(file);
    if (command == HH_DISPLAY_TOPIC && data) {
        fputs(" topic ", stderr);
        put_utf16((const uint16_t *)data);
    } else {
        fprintf(stderr, " command %u", command);
    }
    fputc('\n', stderr);
    fflush(stderr);
    return 0;
}
