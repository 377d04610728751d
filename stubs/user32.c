/*
 * Stand-in for user32.dll under Mono on Linux: only the two calls that Form1 makes,
 * RegisterHotKey and UnregisterHotKey, done on X11. A registered key is grabbed on the root
 * window; when it is pressed, WM_HOTKEY is posted to the form through the client message that
 * Mono's X11 driver turns into a window message (_SWF_PostMessageAtom). Built as libuser32.so
 * by src/Emoji_Master.csproj.
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <poll.h>
#include <pthread.h>

#define WM_HOTKEY 0x0312
#define MAX_KEYS 16

static Display *dpy;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct { Window hwnd; int id; unsigned mods, vk; KeyCode code; } keys[MAX_KEYS];
static int count;
/* NumLock and CapsLock must not stop a hotkey, so each key is grabbed with them too. */
static const unsigned locks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };
static const unsigned used = ShiftMask | ControlMask | Mod1Mask | Mod4Mask;

/* MOD_ALT 1, MOD_CONTROL 2, MOD_SHIFT 4, MOD_WIN 8 */
static unsigned x_mods(unsigned m)
{
    return (m & 1 ? Mod1Mask : 0) | (m & 2 ? ControlMask : 0) | (m & 4 ? ShiftMask : 0) | (m & 8 ? Mod4Mask : 0);
}

/* Virtual keys F1..F24, letters and digits. */
static KeySym x_keysym(unsigned vk)
{
    if (vk >= 0x70 && vk <= 0x87) return XK_F1 + (vk - 0x70);
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    return vk;
}

static void post_hotkey(int i)
{
    XEvent m = { 0 };
    m.xclient.type = ClientMessage;
    m.xclient.window = keys[i].hwnd;
    m.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    m.xclient.format = 32;
    m.xclient.data.l[0] = keys[i].hwnd;
    m.xclient.data.l[1] = WM_HOTKEY;
    m.xclient.data.l[2] = keys[i].id;
    m.xclient.data.l[3] = (keys[i].vk << 16) | keys[i].mods;
    XSendEvent(dpy, keys[i].hwnd, False, NoEventMask, &m);
    XFlush(dpy);
}

/* Every Xlib call on this connection is made under the lock, from here or from the calls below. */
static void *listen_keys(void *arg)
{
    struct pollfd fd = { ConnectionNumber(dpy), POLLIN, 0 };
    for (;;)
    {
        pthread_mutex_lock(&lock);
        while (XPending(dpy))
        {
            XEvent ev;
            XNextEvent(dpy, &ev);
            for (int i = 0; ev.type == KeyPress && i < count; i++)
                if (ev.xkey.keycode == keys[i].code && (ev.xkey.state & used) == x_mods(keys[i].mods))
                    post_hotkey(i);
        }
        pthread_mutex_unlock(&lock);
        poll(&fd, 1, 200);
    }
    return arg;
}

static void grab(int i, int on)
{
    for (int l = 0; l < 4; l++)
    {
        unsigned m = x_mods(keys[i].mods) | locks[l];
        if (on)
            XGrabKey(dpy, keys[i].code, m, DefaultRootWindow(dpy), False, GrabModeAsync, GrabModeAsync);
        else
            XUngrabKey(dpy, keys[i].code, m, DefaultRootWindow(dpy));
    }
    XFlush(dpy);
}

int RegisterHotKey(Window hwnd, int id, unsigned mods, unsigned vk)
{
    pthread_t thread;
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (!dpy && (dpy = XOpenDisplay(NULL)))
        pthread_create(&thread, NULL, listen_keys, NULL);
    if (dpy && count < MAX_KEYS && (keys[count].code = XKeysymToKeycode(dpy, x_keysym(vk))))
    {
        keys[count].hwnd = hwnd;
        keys[count].id = id;
        keys[count].mods = mods;
        keys[count].vk = vk;
        grab(count++, 1);
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int UnregisterHotKey(Window hwnd, int id)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < count; i++)
        if (keys[i].hwnd == hwnd && keys[i].id == id)
        {
            grab(i, 0);
            keys[i--] = keys[--count];
            ok = 1;
        }
    pthread_mutex_unlock(&lock);
    return ok;
}
