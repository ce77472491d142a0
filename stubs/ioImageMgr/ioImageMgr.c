/*
 * Stand-in for the host image manager ioImageMgr.dll: only what the plug-in, its tests and the
 * example call. Memory is handed out below 2 GiB, as a 32-bit host does, since the plug-in keeps
 * addresses in 32-bit ints.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdint.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

#define HEADER 16
#define LIMIT 0x80000000u

static uintptr_t cursor = 0x10000000u;

/* Each block is its own mapping at a moving cursor, its length in a header before it. */
void *new(uint32_t size)
{
	size_t page = (size_t)sysconf(_SC_PAGESIZE);
	size_t length = (HEADER + (size_t)size + page - 1) & ~(page - 1);
	for (;;) {
		/* The cursor moves only for a block that fits, so a refused request uses up nothing. */
		uintptr_t at = __atomic_load_n(&cursor, __ATOMIC_SEQ_CST);
		do
			if (at + length > LIMIT)
				return NULL;
		while (!__atomic_compare_exchange_n(&cursor, &at, at + length, 0, __ATOMIC_SEQ_CST, __ATOMIC_SEQ_CST));
		void *p = mmap((void *)at, length, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, 0);
		if (p == (void *)at) {
			*(size_t *)p = length;
			return (char *)p + HEADER;
		}
		if (p != MAP_FAILED)
			munmap(p, length);
		else if (errno != EEXIST)
			return NULL;
	}
}

void delete(void *p)
{
	if (p != NULL)
		munmap((char *)p - HEADER, *(size_t *)((char *)p - HEADER));
}

/* Mappings come zeroed. */
void *calloc(uint32_t count, uint32_t size)
{
	return new(count * size);
}

void free(void *p)
{
	delete(p);
}

int memmove_s(void *dest, uint32_t destSize, const void *src, uint32_t count)
{
	if (count > destSize)
		return ERANGE;
	memmove(dest, src, count);
	return 0;
}

/* A string object: +0 a tag, +4 the buffer (from new), +20 the length, +24 the capacity. */
#define TAG 0x53747247u

static void *buffer(void *s)
{
	return (void *)(uintptr_t)*(uint32_t *)((char *)s + 4);
}

static void *assign(void *s, const void *text, uint32_t length, uint32_t unit)
{
	if (*(uint32_t *)s != TAG || *(uint32_t *)((char *)s + 24) < length) {
		void *old = *(uint32_t *)s == TAG ? buffer(s) : NULL;
		char *p = new((length + 1) * unit);
		memcpy(p, text, length * unit);
		delete(old);
		*(uint32_t *)s = TAG;
		*(uint32_t *)((char *)s + 4) = (uint32_t)(uintptr_t)p;
		*(uint32_t *)((char *)s + 24) = length;
	} else {
		memmove(buffer(s), text, length * unit);
	}
	memset((char *)buffer(s) + length * unit, 0, unit);
	*(uint32_t *)((char *)s + 20) = length;
	return s;
}

static void *build(void *s, const void *src, uint32_t unit)
{
	uint32_t length = 0;
	*(uint32_t *)s = 0;
	if (*(uint32_t *)src == TAG)
		return assign(s, buffer((void *)src), *(uint32_t *)((char *)src + 20), unit);
	if (unit == 2)
		while (((const uint16_t *)src)[length] != 0)
			length++;
	else
		length = strlen(src);
	return assign(s, src, length, unit);
}

/*
 * wf is declared three times under this one name; the plug-in calls the copy form
 * wf(wstring*, wstring*), tests and the example the form from UTF-16 text wf(wstring*, char*). A source
 * that starts with the tag word is a string object, anything else is text.
 */
void *wf(void *s, const void *src)
{
	return build(s, src, 2);
}

void *we(void *s, void *src)
{
	return assign(s, buffer(src), *(uint32_t *)((char *)src + 20), 2);
}

void wg(void *s)
{
	if (*(uint32_t *)s == TAG)
		delete(buffer(s));
	memset(s, 0, 28);
}

uint16_t *wm(void *s)
{
	return buffer(s);
}

void *wd(void *s, const void *src)
{
	return build(s, src, 1);
}

char *wc(void *s)
{
	return buffer(s);
}

/* The handler keeps its last result in its first word. */
int iohSetLastError(int *handler, int result, int unused)
{
	return *handler = result;
}

int iohGetLastError(int *handler)
{
	return *handler;
}
