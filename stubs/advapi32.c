/* Stand-in for Windows' Service Control Manager (advapi32.dll), built into stubs/bin/libadvapi32.so
   for runs and tests on Linux. Its service database is a text file named by SCM_DATABASE (default
   services.db in the working directory): one service a line, its fields split by tabs: name, display
   name, type, start type, error control, binary path, state. Every call reads the file again and
   every change writes it. It launches no binary: a running service is only a state in the file. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { NAME, DISPLAY, TYPE, START, ERROR_CONTROL, PATH, STATE, FIELDS };
typedef struct { char field[FIELDS][512]; } Service;
static Service services[256];
static int count;
static char handles[64][512]; /* handle N names the service in slot N - 1; "" is the manager */
static int handlesUsed;
static const char marked[] = "running, marked for deletion";

static const char *database(void)
{
    const char *path = getenv("SCM_DATABASE");
    return path ? path : "services.db";
}

static void load(void)
{
    char line[4096];
    FILE *file = fopen(database(), "r");
    for (count = 0; file && count < 256 && fgets(line, sizeof line, file); count++) {
        char *rest = line;
        line[strcspn(line, "\n")] = 0;
        for (int i = 0; i < FIELDS; i++) {
            size_t length = strcspn(rest, "\t");
            snprintf(services[count].field[i], 512, "%.*s", (int)length, rest);
            rest += length + (rest[length] != 0);
        }
    }
    if (file)
        fclose(file);
}

static int save(void)
{
    FILE *file = fopen(database(), "w");
    if (!file)
        return 0;
    for (int i = 0; i < count; i++)
        for (int j = 0; j < FIELDS; j++)
            fprintf(file, "%s%c", services[i].field[j], j < STATE ? '\t' : '\n');
    return fclose(file) == 0;
}

static Service *find(const char *name)
{
    for (int i = 0; i < count; i++)
        if (strcmp(services[i].field[NAME], name) == 0)
            return &services[i];
    return NULL;
}

static intptr_t newHandle(const char *name)
{
    if (handlesUsed == 64)
        return 0;
    snprintf(handles[handlesUsed], 512, "%s", name);
    return ++handlesUsed;
}

/* The service that a handle names, from a fresh read of the database; NULL for a bad handle. */
static Service *byHandle(intptr_t handle)
{
    load();
    return handle > 0 && handle <= handlesUsed && handles[handle - 1][0] ? find(handles[handle - 1]) : NULL;
}

static int running(Service *service)
{
    return strncmp(service->field[STATE], "running", 7) == 0;
}

static void removeService(Service *service)
{
    memmove(service, service + 1, (services + --count - service) * sizeof *service);
}

intptr_t OpenSCManager(const char *machine, const char *databaseName, int access)
{
    FILE *file = fopen(database(), "a");
    if (!file)
        return 0;
    fclose(file);
    return newHandle("");
}

intptr_t CreateService(intptr_t manager, const char *name, const char *display, int access, int type,
                       int start, int errorControl, const char *path, const char *group, int tag,
                       const char *dependencies, const char *user, const char *password)
{
    load();
    if (manager <= 0 || manager > handlesUsed || find(name) || count == 256)
        return 0;
    Service *service = &services[count++];
    snprintf(service->field[NAME], 512, "%s", name);
    snprintf(service->field[DISPLAY], 512, "%s", display ? display : name);
    snprintf(service->field[TYPE], 512, "%d", type);
    snprintf(service->field[START], 512, "%d", start);
    snprintf(service->field[ERROR_CONTROL], 512, "%d", errorControl);
    snprintf(service->field[PATH], 512, "%s", path);
    strcpy(service->field[STATE], "stopped");
    return save() ? newHandle(name) : 0;
}

intptr_t OpenService(intptr_t manager, const char *name, int access)
{
    load();
    return manager > 0 && manager <= handlesUsed && find(name) ? newHandle(name) : 0;
}

int StartService(intptr_t handle, int argumentCount, const char *arguments)
{
    Service *service = byHandle(handle);
    if (!service || strcmp(service->field[STATE], "stopped") != 0)
        return 0;
    strcpy(service->field[STATE], "running");
    return save();
}

/* A running service is only marked for deletion; it goes when it is stopped. */
int DeleteService(intptr_t handle)
{
    Service *service = byHandle(handle);
    if (!service || strcmp(service->field[STATE], marked) == 0)
        return 0;
    if (running(service))
        strcpy(service->field[STATE], marked);
    else
        removeService(service);
    return save();
}

/* SERVICE_STATUS: seven 32-bit fields, the service type first and the current state second. */
int QueryServiceStatus(intptr_t handle, int32_t *status)
{
    Service *service = byHandle(handle);
    if (!service)
        return 0;
    memset(status, 0, 7 * sizeof *status);
    status[0] = atoi(service->field[TYPE]);
    status[1] = running(service) ? 4 : 1;
    return 1;
}

/* Takes SERVICE_CONTROL_STOP (1) alone, for a running service. */
int ControlService(intptr_t handle, int control, int32_t *status)
{
    Service *service = byHandle(handle);
    if (!service || control != 1 || !running(service))
        return 0;
    if (strcmp(service->field[STATE], marked) == 0)
        removeService(service);
    else
        strcpy(service->field[STATE], "stopped");
    memset(status, 0, 7 * sizeof *status);
    status[1] = 1;
    return save();
}

/* Handles live as long as the process: closing one frees nothing. */
void CloseServiceHandle(intptr_t handle)
{
}
