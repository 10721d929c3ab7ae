/*
 * Stand-in for the Windows system functions (kernel32, shlwapi) that Spark.Utils declares and
 * that its jobs reach under Mono, done with POSIX calls: volume space (statvfs), directory scan,
 * console control handlers called on SIGINT/SIGTERM/SIGHUP, last error, memory copy/zero and the
 * performance counter frequency. Mono loads it in their place through the dllmap in
 * Spark.Utils.dll.config.
 */
#include <dirent.h>
#include <errno.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <string.h>
#include <sys/statvfs.h>
#include <unistd.h>

#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_GEN_FAILURE 31
#define ERROR_INVALID_PARAMETER 87
#define ERROR_DIRECTORY 267

#define CTRL_C_EVENT 0
#define CTRL_CLOSE_EVENT 2

typedef int (*console_ctrl_handler)(unsigned int ctrl_type);

static __thread unsigned int last_error;

static unsigned int win32_error(int error)
{
    switch (error) {
    case ENOENT: return ERROR_PATH_NOT_FOUND;
    case ENOTDIR: return ERROR_DIRECTORY;
    case EACCES:
    case EPERM: return ERROR_ACCESS_DENIED;
    case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
    case EINVAL: return ERROR_INVALID_PARAMETER;
    default: return ERROR_GEN_FAILURE;
    }
}

unsigned int GetLastError(void)
{
    return last_error;
}

int GetDiskFreeSpaceEx(const char *directory, uint64_t *free_bytes_available,
                       uint64_t *total_number_of_bytes, uint64_t *total_number_of_free_bytes)
{
    struct statvfs info;
    if (statvfs(directory != NULL ? directory : ".", &info) != 0) {
        last_error = win32_error(errno);
        return 0;
    }
    if (free_bytes_available != NULL)
        *free_bytes_available = (uint64_t) info.f_bavail * info.f_frsize;
    if (total_number_of_bytes != NULL)
        *total_number_of_bytes = (uint64_t) info.f_blocks * info.f_frsize;
    if (total_number_of_free_bytes != NULL)
        *total_number_of_free_bytes = (uint64_t) info.f_bfree * info.f_frsize;
    return 1;
}

int PathIsDirectoryEmpty(const char *path)
{
    DIR *dir = opendir(path);
    struct dirent *entry;
    int empty = 1;

    if (dir == NULL) {
        last_error = win32_error(errno);
        return 0;
    }
    while ((entry = readdir(dir)) != NULL) {
        if (strcmp(entry->d_name, ".") != 0 && strcmp(entry->d_name, "..") != 0) {
            empty = 0;
            break;
        }
    }
    closedir(dir);
    return empty;
}

void RtlMoveMemory(void *destination, const void *source, unsigned int length)
{
    memmove(destination, source, length);
}

void RtlZeroMemory(void *destination, unsigned int length)
{
    memset(destination, 0, length);
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    /* Stopwatch-like counters here are clock_gettime nanoseconds. */
    *frequency = 1000000000LL;
    return 1;
}

/* No console to attach to or create: the process keeps the terminal it has. */
int AttachConsole(int process_id) { (void) process_id; return 1; }
int AllocConsole(void) { return 1; }
int FreeConsole(void) { return 1; }

/*
 * Console control handlers. The signal handler only writes the signal number into a pipe; a
 * dispatcher thread reads it and has the handlers called, last added first, until one returns
 * TRUE.
 * When none does, the signal's default action ends the process, as Windows ends it.
 */
#define MAX_HANDLERS 32

static pthread_mutex_t handlers_lock = PTHREAD_MUTEX_INITIALIZER;
static console_ctrl_handler handlers[MAX_HANDLERS];
static int handlers_count;
static int signal_pipe[2] = { -1, -1 };

static void on_signal(int signal_number)
{
    unsigned char value = (unsigned char) signal_number;
    int saved_errno = errno;
    ssize_t written = write(signal_pipe[1], &value, 1);
    (void) written;
    errno = saved_errno;
}

/*
 * Calls the handlers for one event on a thread of its own, as Windows does; the thread ends after
 * it, so the runtime that took it in to run managed handlers lets it go again.
 */
static void *call_handlers(void *argument)
{
    int signal_number = (int) (intptr_t) argument;
    console_ctrl_handler current[MAX_HANDLERS];
    int count, i, handled = 0;

    pthread_mutex_lock(&handlers_lock);
    count = handlers_count;
    memcpy(current, handlers, sizeof(console_ctrl_handler) * count);
    pthread_mutex_unlock(&handlers_lock);

    for (i = count - 1; i >= 0 && !handled; i--)
        handled = current[i](signal_number == SIGINT ? CTRL_C_EVENT : CTRL_CLOSE_EVENT);

    if (!handled) {
        signal(signal_number, SIG_DFL);
        raise(signal_number);
    }
    return NULL;
}

static void *dispatch_signals(void *unused)
{
    (void) unused;
    for (;;) {
        unsigned char value;
        pthread_t thread;
        ssize_t got = read(signal_pipe[0], &value, 1);

        if (got != 1) {
            if (got < 0 && errno == EINTR)
                continue;
            return NULL;
        }
        if (pthread_create(&thread, NULL, call_handlers, (void *) (intptr_t) value) == 0)
            pthread_detach(thread);
    }
}

static int install_signal_dispatcher(void)
{
    static int installed;
    static const int signals[] = { SIGINT, SIGTERM, SIGHUP };
    struct sigaction action;
    pthread_t thread;
    size_t i;

    if (installed)
        return 1;
    if (pipe(signal_pipe) != 0) {
        last_error = win32_error(errno);
        return 0;
    }
    if (pthread_create(&thread, NULL, dispatch_signals, NULL) != 0) {
        last_error = ERROR_NOT_ENOUGH_MEMORY;
        return 0;
    }
    pthread_detach(thread);

    memset(&action, 0, sizeof(action));
    action.sa_handler = on_signal;
    sigemptyset(&action.sa_mask);
    action.sa_flags = SA_RESTART;
    for (i = 0; i < sizeof(signals) / sizeof(signals[0]); i++) {
        if (sigaction(signals[i], &action, NULL) != 0) {
            last_error = win32_error(errno);
            return 0;
        }
    }
    installed = 1;
    return 1;
}

int SetConsoleCtrlHandler(console_ctrl_handler handler, int add)
{
    int i, result = 1;

    if (handler == NULL) {
        /* NULL: Ctrl+C is ignored (add) or handled again (remove). */
        signal(SIGINT, add ? SIG_IGN : SIG_DFL);
        return 1;
    }

    pthread_mutex_lock(&handlers_lock);
    if (add) {
        if (handlers_count == MAX_HANDLERS) {
            last_error = ERROR_NOT_ENOUGH_MEMORY;
            result = 0;
        } else {
            handlers[handlers_count++] = handler;
        }
    } else {
        result = 0;
        for (i = handlers_count - 1; i >= 0; i--) {
            if (handlers[i] == handler) {
                memmove(&handlers[i], &handlers[i + 1], sizeof(console_ctrl_handler) * (handlers_count - i - 1));
                handlers_count--;
                result = 1;
                break;
            }
        }
        if (!result)
            last_error = ERROR_INVALID_PARAMETER;
    }
    pthread_mutex_unlock(&handlers_lock);

    if (result && add)
        result = install_signal_dispatcher();
    return result;
}
