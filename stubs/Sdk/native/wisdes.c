/*
 * Stand-in for the native plug-ins wisdes (MyADD, WISEncode, WISDecode; src/WSDes.cs) and wsplugin
 * (Encode_Text, Decode_Text; src/DranenexUser.cs). The device builds carry their own ciphers, which
 * are not to be had; here the encoded form of a text is its UTF-8 bytes unchanged, so encoding and
 * decoding round-trip and WSDes hands out the hex of those bytes. Each coder returns 1 and sets the
 * size to the bytes written, or returns 0 with size 0 when the output buffer is too small.
 */
#include <string.h>

static int copy_bytes(const unsigned char *src, int len, unsigned char *dst, int *size)
{
	if (size == 0)
		return 0;
	if (src == 0 || dst == 0 || len < 0 || len > *size) {
		*size = 0;
		return 0;
	}
	memcpy(dst, src, (size_t)len);
	*size = len;
	return 1;
}

int MyADD(int x, int y)
{
	return x + y;
}

int WISEncode(const char *text, unsigned char *buf, int *size)
{
	return copy_bytes((const unsigned char *)text, text ? (int)strlen(text) : 0, buf, size);
}

int WISDecode(const unsigned char *buf, int len, unsigned char *text, int *size)
{
	return copy_bytes(buf, len, text, size);
}

int Encode_Text(const char *text, const char *device, const char *key, unsigned char *buf, int *size)
{
	(void)device;
	(void)key;
	return copy_bytes((const unsigned char *)text, text ? (int)strlen(text) : 0, buf, size);
}

int Decode_Text(const unsigned char *buf, int len, const char *device, const char *key, unsigned char *text, int *size)
{
	(void)device;
	(void)key;
	return copy_bytes(buf, len, text, size);
}
