/*
 * Stand-in for the Windows API (user32.dll, kernel32.dll) on Linux, where Mono has neither.
 * It does no window management: each function that the project's DllImports name gives a
 * plain answer, so that the code around it runs. Built by gcc into libuser32.dll.so and
 * libkernel32.dll.so, the names under which Mono looks for "user32.dll" and "kernel32.dll".
 */
#define _GNU_SOURCE
#include <unistd.h>
#include <sys/syscall.h>

typedef void *HANDLE;

/* ZendeTro.InteropServices.win32 */
int GetWindowRect(HANDLE hwnd, void *rect) { return 0; }
HANDLE GetWindowDC(HANDLE hwnd) { return 0; } /* no window DC under X11 */
int ReleaseDC(HANDLE hwnd, HANDLE hdc) { return 0; }
int SetWindowPos(HANDLE hwnd, HANDLE after, int x, int y, int cx, int cy, unsigned flags) { return 1; }
int RedrawWindow(HANDLE hwnd, void *rect, HANDLE region, unsigned flags) { return 1; }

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
