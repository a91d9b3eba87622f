/* Stand-in for the User32 calls of MainForm, ExitForm, ErrorOverdraftForm and BSFormsWorkspace,
 * which have no host under Linux. MelraVan.exe.config maps User32.dll here (Mono's dllmap).
 * There is no window to lock, flash or take a system icon from: each call answers as User32 does
 * for a null window. */
#include <stdint.h>

int LockWindowUpdate(void *hwnd) { return 1; }

void *GetActiveWindow(void) { return 0; }

uint32_t GetWindowThreadProcessId(void *hwnd, uint32_t *processId)
{
	if (processId)
		*processId = 0;
	return 0;
}

int FlashWindowEx(void *flashInfo) { return 0; }

void *LoadIcon(void *instance, int iconName) { return 0; }
