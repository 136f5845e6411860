/*
 * Stands in for user32's PostMessage, which Patch P/Invokes to ask a running host window
 * to close (WM_CLOSE). There are no Windows windows here, so every handle is invalid: like
 * Windows for an invalid handle, the call fails (returns 0) with ERROR_INVALID_WINDOW_HANDLE.
 */
#include <errno.h>

#define EXPORT __attribute__((visibility("default")))
#define ERROR_INVALID_WINDOW_HANDLE 1400

EXPORT long PostMessage(void *hwnd, unsigned int msg, void *wparam, void *lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    errno = ERROR_INVALID_WINDOW_HANDLE;
    return 0;
}
