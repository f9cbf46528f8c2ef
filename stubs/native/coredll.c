/* Stand-in for coredll.dll (also Coredll.dll), the Windows CE system library: the window calls
 * that 004's Program makes. There are no CE windows here, so FindWindow finds none and the calls
 * on a window handle fail as they do for a window that does not exist. */
#include <stdint.h>

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
	return 0;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
	return 0;
}

int ShowWindowAsync(void *hWnd, int nCmdShow)
{
	return 0;
}

int SetForegroundWindow(void *hWnd)
{
	return 0;
}

void *SetActiveWindow(void *hWnd)
{
	return 0;
}

void *GetActiveWindow(void)
{
	return 0;
}
