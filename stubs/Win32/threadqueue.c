/*
 * Stand-in for the thread message queues of the Windows API (user32's PostThreadMessage,
 * PeekMessage, GetMessage, DispatchMessage; kernel32's GetCurrentThreadId, GetLastError), which
 * 017's WmQueuePump uses to run its work on one thread. Each thread gets a queue the first time it
 * peeks or gets a message (as on Windows); PostThreadMessage to a thread without a queue fails with
 * ERROR_INVALID_THREAD_ID (1444). A thread message has no window, so DispatchMessage does nothing.
 * The queue is dropped when its thread ends.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define WM_QUIT 0x0012
#define PM_REMOVE 0x0001
#define ERROR_INVALID_THREAD_ID 1444

typedef struct { int32_t x, y; } point_t;

/* The MSG structure of the caller: hwnd, message, wParam, lParam, time, pt. */
typedef struct
{
    intptr_t hwnd;
    int32_t message;
    intptr_t wparam;
    intptr_t lparam;
    int32_t time;
    point_t pt;
} msg_t;

typedef struct node { msg_t msg; struct node *next; } node_t;

typedef struct queue
{
    int tid;
    node_t *head, *tail;
    pthread_cond_t cond;
    struct queue *next;
} queue_t;

static pthread_mutex_t queues_lock = PTHREAD_MUTEX_INITIALIZER;
static queue_t *queues;
static pthread_key_t queue_key;
static pthread_once_t queue_key_once = PTHREAD_ONCE_INIT;
static __thread int last_error;

int GetCurrentThreadId(void)
{
    return (int)syscall(SYS_gettid);
}

int GetLastError(void)
{
    return last_error;
}

static queue_t *find_queue(int tid)
{
    for (queue_t *q = queues; q; q = q->next)
        if (q->tid == tid)
            return q;
    return NULL;
}

/* Drops the queue of an ending thread with the messages still in it. */
static void drop_queue(void *value)
{
    queue_t *queue = value;
    pthread_mutex_lock(&queues_lock);
    for (queue_t **q = &queues; *q; q = &(*q)->next)
        if (*q == queue)
        {
            *q = queue->next;
            break;
        }
    pthread_mutex_unlock(&queues_lock);
    while (queue->head)
    {
        node_t *n = queue->head;
        queue->head = n->next;
        free(n);
    }
    pthread_cond_destroy(&queue->cond);
    free(queue);
}

static void make_key(void)
{
    pthread_key_create(&queue_key, drop_queue);
}

/* The calling thread's queue, created on first use; called with queues_lock held. */
static queue_t *own_queue(void)
{
    pthread_once(&queue_key_once, make_key);
    queue_t *queue = pthread_getspecific(queue_key);
    if (queue)
        return queue;
    queue = calloc(1, sizeof(queue_t));
    queue->tid = GetCurrentThreadId();
    pthread_cond_init(&queue->cond, NULL);
    queue->next = queues;
    queues = queue;
    pthread_setspecific(queue_key, queue);
    return queue;
}

static void take(queue_t *queue, msg_t *msg)
{
    node_t *n = queue->head;
    *msg = n->msg;
    queue->head = n->next;
    if (!queue->head)
        queue->tail = NULL;
    free(n);
}

int PostThreadMessage(int tid, int message, intptr_t wparam, intptr_t lparam)
{
    pthread_mutex_lock(&queues_lock);
    queue_t *queue = find_queue(tid);
    if (!queue)
    {
        pthread_mutex_unlock(&queues_lock);
        last_error = ERROR_INVALID_THREAD_ID;
        return 0;
    }
    node_t *n = calloc(1, sizeof(node_t));
    n->msg.message = message;
    n->msg.wparam = wparam;
    n->msg.lparam = lparam;
    n->msg.time = (int32_t)(clock() / (CLOCKS_PER_SEC / 1000));
    if (queue->tail)
        queue->tail->next = n;
    else
        queue->head = n;
    queue->tail = n;
    pthread_cond_signal(&queue->cond);
    pthread_mutex_unlock(&queues_lock);
    return 1;
}

int PeekMessage(msg_t *msg, intptr_t hwnd, int filter_min, int filter_max, int remove)
{
    pthread_mutex_lock(&queues_lock);
    queue_t *queue = own_queue();
    int found = queue->head != NULL;
    if (found)
    {
        if (remove & PM_REMOVE)
            take(queue, msg);
        else
            *msg = queue->head->msg;
    }
    pthread_mutex_unlock(&queues_lock);
    return found;
}

int GetMessage(msg_t *msg, intptr_t hwnd, int filter_min, int filter_max)
{
    pthread_mutex_lock(&queues_lock);
    queue_t *queue = own_queue();
    while (!queue->head)
        pthread_cond_wait(&queue->cond, &queues_lock);
    take(queue, msg);
    pthread_mutex_unlock(&queues_lock);
    return msg->message == WM_QUIT ? 0 : 1;
}

intptr_t DispatchMessage(const msg_t *msg)
{
    return 0;
}

#include <sys/sysinfo.h>

/* The MEMORYSTATUSEX structure of the caller. */
typedef struct
{
    uint32_t length;
    uint32_t memory_load;
    int64_t total_phys, avail_phys, total_page_file, avail_page_file, total_virtual, avail_virtual, avail_extended_virtual;
} memory_status_t;

/* kernel32's GlobalMemoryStatusEx: the machine's memory from sysinfo. */
int GlobalMemoryStatusEx(memory_status_t *status)
{
    struct sysinfo info;
    if (sysinfo(&info) != 0)
        return 0;
    int64_t unit = info.mem_unit ? info.mem_unit : 1;
    status->total_phys = (int64_t)info.totalram * unit;
    status->avail_phys = (int64_t)(info.freeram + info.bufferram) * unit;
    status->total_page_file = (int64_t)(info.totalram + info.totalswap) * unit;
    status->avail_page_file = (int64_t)(info.freeram + info.bufferram + info.freeswap) * unit;
    status->total_virtual = (int64_t)1 << 47;
    status->avail_virtual = status->total_virtual;
    status->avail_extended_virtual = 0;
    status->memory_load = status->total_phys ? (uint32_t)(100 - status->avail_phys * 100 / status->total_phys) : 0;
    return 1;
}
