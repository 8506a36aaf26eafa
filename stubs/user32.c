/* Stand-in for Windows' user32.dll: no window is in the foreground here. */
#include <stddef.h>

void *GetForegroundWindow(void)
{
	return NULL;
}
