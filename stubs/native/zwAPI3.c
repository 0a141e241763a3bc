/* Stand-in for the licence library zwAPI3.dll: it always refuses. Every call returns a non-zero
   error code and leaves the caller's licence buffer (64 bytes) zeroed, so EP stays not licensed;
   the error-text call gives a text for the code. There is no key, file or setting that passes. */
#include <stdio.h>
#include <string.h>

#define ZW_REFUSED 5001	/* the library's own error: not licensed */
#define ZW_WIN_ERR 2	/* the Windows error behind it: the licence file is not found */
#define ZW_BUF 64

static int refuse(signed char *buf)
{
	if (buf)
		memset(buf, 0, ZW_BUF);
	return ZW_REFUSED;
}

int GetPageList(const char *projectEntry, signed char *pPageList)
{
	return refuse(pPageList);
}

int GetPageList2(const char *projectEntry, signed char *pPageList)
{
	return refuse(pPageList);
}

int SetTaskAction(const char *taskName, unsigned int actionID)
{
	return ZW_REFUSED;
}

int SetComponentVale(const char *propertyName, const char *propertyValue)
{
	return ZW_REFUSED;
}

int GetTaskName(const char *task, const char *name)
{
	return ZW_REFUSED;
}

int AddTask(const char *taskName)
{
	return ZW_REFUSED;
}

int fnGetLastWinError(void)
{
	return ZW_WIN_ERR;
}

int fnGetLastError(void)
{
	return ZW_REFUSED;
}

void fnGetWinErrString(unsigned int dwErr, char *lpszBuf, int nSize)
{
	const char *s;
	if (!lpszBuf || nSize <= 0)
		return;
	if (dwErr == ZW_REFUSED)
		s = "This copy is not licensed: the licence library refuses the request.";
	else if (dwErr == ZW_WIN_ERR)
		s = "The licence file was not found.";
	else
	{
		snprintf(lpszBuf, nSize, "Unknown error %u.", dwErr);
		return;
	}
	snprintf(lpszBuf, nSize, "%s", s);
}
