/*
 * Stand-in for the native USB/IP client SDK that UsbipClientSdk.cs imports: no virtual USB host
 * controller and no remote server here. The devices each server shares are read from the text
 * file named by USBIP_STUB_DEVICES, one a line:
 *     <server IPv4> <bus id> <vendor id, hex> <product id, hex> <description: the rest>
 * Attached devices and their ports live in this process.
 */
#include <arpa/inet.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define BUS_ID_MAX_SIZE 32
#define DESC_MAX_SIZE 260
#define MAX_ATTACHED 64

#define SDK_NO_ERROR 0
#define SDK_ERROR -1
#define SDK_IPC_OPEN_FAIL -10
#define SDK_ATTACH_FAIL -20
#define SDK_DETACH_FAIL -21

#pragma pack(push, 1)
typedef struct
{
    char busId[BUS_ID_MAX_SIZE];
    char deviceDescription[DESC_MAX_SIZE];
    unsigned short vendorId;
    unsigned short productId;
} UOIP_DEVICE_INFO;

typedef struct
{
    UOIP_DEVICE_INFO deviceInfo;
} UOIP_REMOTE_DEVICE_INFO;

typedef struct
{
    UOIP_DEVICE_INFO deviceInfo;
    int portId;
} UOIP_IMPORT_DEVICE_INFO;
#pragma pack(pop)

typedef struct
{
    unsigned int ipAddr;
    UOIP_IMPORT_DEVICE_INFO info;
} ATTACHED_DEVICE;

static ATTACHED_DEVICE attached[MAX_ATTACHED];
static unsigned int attachedCount = 0;
static int nextPortId = 1;

static FILE *open_devices(void)
{
    const char *path = getenv("USBIP_STUB_DEVICES");
    return path == NULL ? NULL : fopen(path, "r");
}

/* Reads the next well-formed line; returns 0 at the end of the file. */
static int read_device(FILE *file, unsigned int *ipAddr, UOIP_DEVICE_INFO *device)
{
    char line[512];
    char address[64];
    unsigned int vendorId, productId;
    struct in_addr parsed;
    int descriptionAt = 0;

    while (fgets(line, sizeof line, file) != NULL)
    {
        line[strcspn(line, "\r\n")] = '\0';
        memset(device, 0, sizeof *device);
        if (sscanf(line, "%63s %31s %x %x %n", address, device->busId, &vendorId, &productId, &descriptionAt) < 4
            || inet_aton(address, &parsed) == 0)
        {
            continue;
        }
        strncpy(device->deviceDescription, line + descriptionAt, DESC_MAX_SIZE - 1);
        device->vendorId = (unsigned short)vendorId;
        device->productId = (unsigned short)productId;
        *ipAddr = ntohl(parsed.s_addr);
        return 1;
    }
    return 0;
}

int UoipClient_ListRemoteDevices(unsigned int ipAddr, UOIP_REMOTE_DEVICE_INFO *remoteDevicesInfo,
    unsigned int remoteDevicesInfoSize, unsigned int *actualRemoteDevicesInfoSize)
{
    FILE *file = open_devices();
    UOIP_DEVICE_INFO device;
    unsigned int deviceIp, count = 0;

    if (file == NULL)
    {
        return SDK_IPC_OPEN_FAIL;
    }
    while (read_device(file, &deviceIp, &device))
    {
        if (deviceIp != ipAddr)
        {
            continue;
        }
        if (count < remoteDevicesInfoSize)
        {
            remoteDevicesInfo[count].deviceInfo = device;
        }
        count++;
    }
    fclose(file);
    if (count == 0)
    {
        return SDK_ERROR;
    }
    *actualRemoteDevicesInfoSize = (remoteDevicesInfoSize == 0 || count < remoteDevicesInfoSize) ? count : remoteDevicesInfoSize;
    return SDK_NO_ERROR;
}

int UoipClient_Attach(unsigned int ipAddr, const char *busId, int busIdSize)
{
    FILE *file = open_devices();
    UOIP_DEVICE_INFO device;
    unsigned int deviceIp, i;
    int shared = 0;

    if (file == NULL)
    {
        return SDK_ATTACH_FAIL;
    }
    while (!shared && read_device(file, &deviceIp, &device))
    {
        shared = deviceIp == ipAddr && (int)strlen(device.busId) == busIdSize
            && strncmp(device.busId, busId, busIdSize) == 0;
    }
    fclose(file);
    for (i = 0; i < attachedCount; i++)
    {
        if (attached[i].ipAddr == ipAddr && strcmp(attached[i].info.deviceInfo.busId, device.busId) == 0)
        {
            shared = 0;
        }
    }
    if (!shared || attachedCount == MAX_ATTACHED)
    {
        return SDK_ATTACH_FAIL;
    }
    attached[attachedCount].ipAddr = ipAddr;
    attached[attachedCount].info.deviceInfo = device;
    attached[attachedCount].info.portId = nextPortId++;
    attachedCount++;
    return SDK_NO_ERROR;
}

int UoipClient_Detach(unsigned int portId)
{
    unsigned int i;

    for (i = 0; i < attachedCount; i++)
    {
        if (attached[i].info.portId == (int)portId)
        {
            attached[i] = attached[--attachedCount];
            return SDK_NO_ERROR;
        }
    }
    return SDK_DETACH_FAIL;
}

int UoipClient_ImportDevices(UOIP_IMPORT_DEVICE_INFO *importDevicesInfo, unsigned int importDevicesInfoSize,
    unsigned int *actualImportDevicesInfoSize)
{
    unsigned int i;

    for (i = 0; i < attachedCount && i < importDevicesInfoSize; i++)
    {
        importDevicesInfo[i] = attached[i].info;
    }
    *actualImportDevicesInfoSize = importDevicesInfoSize == 0 ? attachedCount : i;
    return SDK_NO_ERROR;
}
