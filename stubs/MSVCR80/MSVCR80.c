/* Stand-in for the C runtime MSVCR80.dll: only the pointer encoding the module calls. */
#include <stdint.h>
#include <time.h>
#include <unistd.h>

static uintptr_t cookie;

/* The cookie is taken once per process, when the library is loaded. */
__attribute__((constructor)) static void take_cookie(void)
{
	cookie = ((uintptr_t)getpid() << 16) ^ (uintptr_t)time(NULL) ^ (uintptr_t)&cookie;
}

void *_encode_pointer(void *p)
{
	return (void *)((uintptr_t)p ^ cookie);
}

void *_decode_pointer(void *p)
{
	return (void *)((uintptr_t)p ^ cookie);
}
