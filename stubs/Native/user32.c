/*
 * Stand-in for user32.dll's GetKeyState and GetAsyncKeyState on Linux (mono maps user32.dll here through the dllmap in
 * ZALNERO.ABControlPanel.exe.config). It reads the key's physical state from the X server with
 * XQueryKeymap; toggle states are not reported.
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>

static KeySym VirtualKeyToKeySym(int virtualKey)
{
    if (virtualKey >= '0' && virtualKey <= '9')
        return (KeySym)virtualKey;
    if (virtualKey >= 'A' && virtualKey <= 'Z')
        return (KeySym)(virtualKey - 'A' + 'a');
    switch (virtualKey)
    {
        case 0x10: case 0xA0: return XK_Shift_L;    /* VK_SHIFT, VK_LSHIFT */
        case 0xA1: return XK_Shift_R;               /* VK_RSHIFT */
        case 0x11: case 0xA2: return XK_Control_L;  /* VK_CONTROL, VK_LCONTROL */
        case 0xA3: return XK_Control_R;             /* VK_RCONTROL */
        case 0x12: case 0xA4: return XK_Alt_L;      /* VK_MENU, VK_LMENU */
        case 0xA5: return XK_Alt_R;                 /* VK_RMENU */
        case 0x20: return XK_space;                 /* VK_SPACE */
        case 0x0D: return XK_Return;                /* VK_RETURN */
        default: return NoSymbol;
    }
}

/*
 * High-order bit set (0x8000) while the key is down, as GetKeyState reports it. Each call opens its
 * own display connection, because the callers include timer threads.
 */
short GetKeyState(int virtualKey)
{
    char keys[32];
    KeySym keySym = VirtualKeyToKeySym(virtualKey);
    Display *display;
    KeyCode keyCode;
    short state = 0;

    if (keySym == NoSymbol)
        return 0;
    display = XOpenDisplay(0);
    if (display == 0)
        return 0;
    keyCode = XKeysymToKeycode(display, keySym);
    if (keyCode != 0)
    {
        XQueryKeymap(display, keys);
        if (keys[keyCode / 8] & (1 << (keyCode % 8)))
            state = (short)0x8000;
    }
    XCloseDisplay(display);
    return state;
}

/*
 * The same physical state as GetKeyState, which here is read from the X server on any thread; the
 * "pressed since the last call" bit is not reported.
 */
short GetAsyncKeyState(int virtualKey)
{
    return GetKeyState(virtualKey);
}
