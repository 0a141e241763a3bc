/* Stand-in for Windows' user32.dll: only the entry points EP calls. There are no other windows
 * to find or send messages to, and hot keys are accepted but never delivered. */
#include <stdio.h>
#include <string.h>

/* Prints the caption and the text to stderr and answers IDOK. */
int MessageBox(int hwnd, const char *text, const char *caption, unsigned int type)
{
	fprintf(stderr, "%s: %s\n", caption != NULL ? caption : "", text != NULL ? text : "");
	fflush(stderr);
	return 1;
}

void *FindWindow(const char *cls, const char *name)
{
	return NULL;
}

int PostMessage(void *hwnd, unsigned int msg, int wparam, int lparam)
{
	return 0;
}

int SendMessage(void *hwnd, unsigned int msg, int wparam, int lparam)
{
	return 0;
}

/* Keeps the display count as Windows does (shown while it is 0 or more) and returns it. */
static int cursor = 0;
int ShowCursor(int show)
{
	return show ? ++cursor : --cursor;
}

int IsWindow(int hwnd)
{
	return 0;
}

/* No window has a text here. */
int GetWindowText(void *hwnd, char *buf, int n)
{
	if (buf != NULL && n > 0)
		memset(buf, 0, 2);
	return 0;
}

int RegisterHotKey(void *hwnd, int id, unsigned int mod, unsigned int vk)
{
	return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
	return 1;
}
