/*
 * Stand-in for the Windows API (user32.dll, kernel32.dll) on Linux, where Mono has neither.
 * It manages no windows: each function that the project's DllImports name gives a plain answer,
 * so that the code around it runs, except the four that draw a window's non-client area, which
 * do it through X11 and libgdiplus. Under Mono a control's handle is its X client window, whose
 * parent is the "whole" window holding the non-client area, and an HDC is a libgdiplus graphics.
 * Where there is no display, or a call fails, they give the plain answers (NULL DC, 0).
 * Built by gcc into libuser32.dll.so and libkernel32.dll.so, the names under which Mono looks
 * for "user32.dll" and "kernel32.dll".
 */
#define _GNU_SOURCE
#include <unistd.h>
#include <sys/syscall.h>
#include <X11/Xlib.h>

typedef void *HANDLE;

int GdipCreateFromXDrawable_linux(Drawable drawable, Display *display, void **graphics);
int GdipDeleteGraphics(void *graphics);

static Display *display;

/* The X window that holds hwnd's non-client area, or 0. */
static Window WholeWindow(HANDLE hwnd)
{
	Window root, parent = 0, *children = NULL;
	unsigned int count;
	if (!display && !(display = XOpenDisplay(NULL)))
		return 0;
	if (!XQueryTree(display, (Window)hwnd, &root, &parent, &children, &count))
		return 0;
	if (children)
		XFree(children);
	return parent;
}

/* ZendeTro.InteropServices.win32 */
int GetWindowRect(HANDLE hwnd, void *rect) { return 0; }

HANDLE GetWindowDC(HANDLE hwnd)
{
	void *graphics = NULL;
	Window whole = WholeWindow(hwnd);
	if (!whole || GdipCreateFromXDrawable_linux(whole, display, &graphics) != 0)
		return 0;
	return graphics;
}

int ReleaseDC(HANDLE hwnd, HANDLE hdc)
{
	if (!hdc || GdipDeleteGraphics(hdc) != 0)
		return 0;
	XFlush(display);
	return 1;
}

/* With SWP_FRAMECHANGED, a ConfigureNotify with the window's own geometry makes Mono send WM_NCCALCSIZE again. */
int SetWindowPos(HANDLE hwnd, HANDLE after, int x, int y, int cx, int cy, unsigned flags)
{
	XEvent event = { 0 };
	Window whole, root;
	unsigned int depth;
	if (!(flags & 0x0020) || !(whole = WholeWindow(hwnd)))
		return 1;
	if (!XGetGeometry(display, whole, &root, &event.xconfigure.x, &event.xconfigure.y, (unsigned int *)&event.xconfigure.width,
			(unsigned int *)&event.xconfigure.height, (unsigned int *)&event.xconfigure.border_width, &depth))
		return 0;
	event.xconfigure.type = ConfigureNotify;
	event.xconfigure.event = event.xconfigure.window = whole;
	if (!XSendEvent(display, whole, False, StructureNotifyMask, &event))
		return 0;
	XFlush(display);
	return 1;
}

/* An Expose of the whole window makes Mono send WM_NCPAINT. */
int RedrawWindow(HANDLE hwnd, void *rect, HANDLE region, unsigned flags)
{
	Window whole = WholeWindow(hwnd);
	if (!whole)
		return 0;
	XClearArea(display, whole, 0, 0, 0, 0, True);
	XFlush(display);
	return 1;
}

/* Xceed.SmartUI.Win32: hooks never fire under X11 */
HANDLE SetWindowsHookEx(int id, void *proc, HANDLE instance, int thread) { return (HANDLE)1; }
HANDLE CallNextHookEx(HANDLE hook, int code, HANDLE wparam, HANDLE lparam) { return 0; }
int UnhookWindowsHookEx(HANDLE hook) { return 1; }
HANDLE GetParent(HANDLE hwnd) { return 0; }
int DrawTextA(HANDLE hdc, const char *text, int count, void *rect, unsigned format) { return 0; }
int DrawTextW(HANDLE hdc, const void *text, int count, void *rect, unsigned format) { return 0; }

/* Xceed.SmartUI.Forms.OverlapForm */
int ShowWindow(HANDLE hwnd, int show) { return 1; }

/* kernel32 */
int GetCurrentThreadId(void) { return (int)syscall(SYS_gettid); }
