/* Stand-in for Windows' Advapi32.dll: only the entry points EP calls. */
#include <pwd.h>
#include <string.h>
#include <unistd.h>

/* The name of the user running the program; the size in and out counts the terminator too. */
int GetUserName(char *buf, unsigned int *n)
{
	struct passwd *pw = getpwuid(getuid());
	const char *s = pw != NULL ? pw->pw_name : "";
	unsigned int len = strlen(s);
	if (buf == NULL || len + 1 > *n)
	{
		*n = len + 1;
		return 0;
	}
	memcpy(buf, s, len + 1);
	*n = len + 1;
	return 1;
}
