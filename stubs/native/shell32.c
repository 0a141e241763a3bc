/* Stand-in for Windows' shell32.dll: ShellExecute starts the file (a .exe through mono) with its
 * parameters, in its folder, and does not wait for it. */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

/* Windows paths from the program: backslashes become slashes and quotes around it go. */
static char *unixpath(const char *s)
{
	char *p, *q, *r = strdup(s != NULL ? s : "");
	for (p = q = r; *p; p++)
	{
		if (*p != '"')
			*q++ = *p == '\\' ? '/' : *p;
	}
	*q = 0;
	return r;
}

/* Splits a command line as Windows does in its plainest form: blanks part the words, and
 * double quotes (dropped) keep blanks inside a word. Returns the number of words added. */
static int split(const char *s, char **argv, int max)
{
	int n = 0;
	char *w, *buf = malloc(strlen(s) + 1);
	while (*s && n < max)
	{
		int quoted = 0;
		while (*s == ' ' || *s == '\t')
			s++;
		if (!*s)
			break;
		w = buf;
		for (; *s && (quoted || (*s != ' ' && *s != '\t')); s++)
		{
			if (*s == '"')
				quoted = !quoted;
			else
				*w++ = *s;
		}
		*w = 0;
		argv[n++] = strdup(buf);
	}
	free(buf);
	return n;
}

/* 33 when started; 2 when the file is missing, 5 when it cannot be started. */
int ShellExecute(void *hwnd, const char *op, const char *file, const char *params, const char *dir, int show)
{
	char *argv[64];
	char *path = unixpath(file), *wd = unixpath(dir), *full;
	size_t len;
	int i, first, n = 0, fd[2], err = 0;
	struct stat st;
	pid_t pid;

	if (path[0] != '/' && wd[0])
	{
		full = malloc(strlen(wd) + strlen(path) + 2);
		strcpy(full, wd);
		strcat(full, "/");
		strcat(full, path);
		free(path);
		path = full;
	}
	if (!path[0] || stat(path, &st) != 0 || S_ISDIR(st.st_mode))
	{
		free(path);
		free(wd);
		return 2;
	}
	full = realpath(path, NULL);
	free(path);
	path = full;
	len = strlen(path);
	if (len > 4 && strcasecmp(path + len - 4, ".exe") == 0)
		argv[n++] = "mono";
	argv[n++] = path;
	first = n;
	n += split(params != NULL ? params : "", argv + n, 62 - n);
	argv[n] = NULL;
	if (!wd[0])
	{
		char *slash;
		free(wd);
		wd = strdup(path);
		slash = strrchr(wd, '/');
		*(slash == wd ? slash + 1 : slash) = 0;
	}
	pid = pipe2(fd, O_CLOEXEC) == 0 ? fork() : -2;
	if (pid == 0)
	{
		close(fd[0]);
		if (chdir(wd) == 0)
			execvp(argv[0], argv);
		err = errno;
		write(fd[1], &err, sizeof err);
		_exit(127);
	}
	if (pid != -2)
	{
		close(fd[1]);
		if (pid < 0 || read(fd[0], &err, sizeof err) > 0)
			err = 1;
		close(fd[0]);
	}
	for (i = first; i < n; i++)
		free(argv[i]);
	free(path);
	free(wd);
	return pid < 0 || err ? 5 : 33;
}
