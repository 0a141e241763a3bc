/* Stand-in for Windows' kernel32.dll: only the entry points EP calls. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

/* Copies s into buf (size n with its terminator); returns the length, or the size needed when it does not fit. */
static unsigned int put(const char *s, char *buf, unsigned int n)
{
	unsigned int len = strlen(s);
	if (buf == NULL || len + 1 > n)
		return len + 1;
	memcpy(buf, s, len + 1);
	return len;
}

static const char *windir(void)
{
	const char *s = getenv("EP_WINDIR");
	return s != NULL && *s ? s : "C:\\Windows";
}

unsigned int GetWindowsDirectory(char *buf, int n)
{
	return put(windir(), buf, n < 0 ? 0 : (unsigned int)n);
}

unsigned int GetSystemDirectory(char *buf, unsigned int n)
{
	char s[1024];
	snprintf(s, sizeof s, "%s\\System32", windir());
	return put(s, buf, n);
}

/* Milliseconds since boot. */
unsigned int GetTickCount(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return (unsigned int)(t.tv_sec * 1000ULL + t.tv_nsec / 1000000);
}

/* No volume information here: the call fails and leaves the serial number 0. */
long long GetVolumeInformation(const char *path, char *name, unsigned int nname, unsigned int *serial,
	unsigned int *maxlen, unsigned int *flags, char *fs, unsigned int nfs)
{
	return 0;
}

/* The host name; the size in and out counts characters. */
int GetComputerName(char *buf, unsigned int *n)
{
	char s[256];
	unsigned int r;
	if (gethostname(s, sizeof s) != 0)
		return 0;
	s[sizeof s - 1] = 0;
	r = put(s, buf, *n);
	if (r >= *n)
	{
		*n = r;
		return 0;
	}
	*n = r;
	return 1;
}
