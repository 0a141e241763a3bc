/* Stand-in for the product's InstallLib.dll: only the entry points EP calls. Kiosk set-up and
 * mouse clicks change nothing, there is no screen capture, the strings are enciphered with a
 * cipher of this stand-in's own, and the file checksum is a real CRC-32. */
#include <errno.h>
#include <stdio.h>
#include <string.h>

/* What DecryptString's callers give it: a StringBuilder of 30 characters. */
#define DEC_MAX 30

/* Each byte of the text is XORed with the key's bytes in turn and written as two hex digits. */
void EncryptString(const char *key, const char *src, char *enc)
{
	size_t i, k = strlen(key);
	for (i = 0; src[i]; i++)
		sprintf(enc + 2 * i, "%02X", (unsigned char)(src[i] ^ (k ? key[i % k] : 0)));
	enc[2 * i] = 0;
}

/* The reverse of EncryptString; what is not such hex text gives an empty string. */
void DecryptString(const char *key, const char *src, char *dec)
{
	size_t i, k = strlen(key), n = strlen(src) / 2;
	unsigned int b;
	if (n >= DEC_MAX)
		n = DEC_MAX - 1;
	for (i = 0; i < n; i++)
	{
		if (sscanf(src + 2 * i, "%2X", &b) != 1)
			break;
		dec[i] = (char)(b ^ (unsigned char)(k ? key[i % k] : 0));
	}
	dec[i] = 0;
}

void DLLClickMouse2(int x, int y)
{
}

void DLLClickMouse3(int x, int y)
{
}

int fnSetupKiosk(int *err)
{
	*err = 0;
	return 0;
}

int fnExitKiosk(int *err)
{
	*err = 0;
	return 0;
}

/* The text of a system error code. */
void fnGetInstWinErrString(unsigned int code, char *buf, int n)
{
	if (n > 0)
		snprintf(buf, n, "Error %u: %s", code, strerror((int)code));
}

static unsigned int crc_table[256];

void Init_CRC32_Table(void)
{
	unsigned int i, j, c;
	for (i = 0; i < 256; i++)
	{
		c = i;
		for (j = 0; j < 8; j++)
			c = c & 1 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
		crc_table[i] = c;
	}
}

/* The CRC-32 of the file; nError 1 when it cannot be opened, 2 when it cannot be read, with
 * the system error in dwError. */
unsigned int GetFileCRC(const char *name, int *nError, unsigned int *dwError)
{
	unsigned char buf[65536];
	unsigned int crc = 0xFFFFFFFFu;
	size_t i, n;
	FILE *f = fopen(name, "rb");
	*nError = 0;
	*dwError = 0;
	if (f == NULL)
	{
		*nError = 1;
		*dwError = errno;
		return 0;
	}
	while ((n = fread(buf, 1, sizeof buf, f)) > 0)
		for (i = 0; i < n; i++)
			crc = crc_table[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
	if (ferror(f))
	{
		*nError = 2;
		*dwError = errno;
	}
	fclose(f);
	return crc ^ 0xFFFFFFFFu;
}

/* No screen capture here: always error 1. */
int DLLSaveScreenToJpeg(int width, int height, const char *sign, const char *file)
{
	return 1;
}

void DLLGetDibError(int code, char *buf, int n)
{
	if (n > 0)
		snprintf(buf, n, code == 1 ? "Screen capture is not available" : "Error %d", code);
}
