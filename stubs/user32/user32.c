/* STAND-IN for the two user32.dll functions that ControlChart's mouse-wheel message filter calls.
 * user32 is the Windows host and does not exist under Mono; X11 already gives the wheel to the
 * window under the pointer, so WindowFromPoint answers "no window" and the filter lets the
 * message pass. Mapped from user32.dll by the dllmap in the program's App.config. */
#include <stddef.h>
#include <stdint.h>

typedef struct { int32_t x; int32_t y; } POINT;

void *WindowFromPoint(POINT pt)
{
    (void)pt;
    return NULL;
}

intptr_t SendMessage(void *hWnd, int32_t msg, intptr_t wParam, intptr_t lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}
