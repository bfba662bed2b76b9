/*
 * Stand-in for the two Windows API calls that the program makes and that Mono on Linux lacks:
 * shell32's SHGetFileInfo and kernel32's GetVolumeInformation. src/App.config maps them here with
 * dllmap; src/Security.csproj builds this file with gcc into the program's folder.
 */
#include <stdint.h>
#include <stddef.h>
#include <sys/statvfs.h>

/* No shell icons here: 0 tells the caller that no icon was found, so it keeps its default. */
intptr_t SHGetFileInfo(const char *path, uint32_t attributes, void *info, uint32_t info_size, uint32_t flags)
{
    (void)path; (void)attributes; (void)info; (void)info_size; (void)flags;
    return 0;
}

/* Reports the file-system id of the volume that holds root_path as its serial number. */
int GetVolumeInformation(const char *root_path, void *name_buffer, uint32_t name_size, uint32_t *serial_number,
                         uint32_t *max_component_length, uint32_t *file_system_flags, void *file_system_name,
                         uint32_t file_system_name_size)
{
    struct statvfs volume;
    (void)name_buffer; (void)name_size; (void)max_component_length; (void)file_system_flags;
    (void)file_system_name; (void)file_system_name_size;
    if (root_path == NULL || serial_number == NULL || statvfs(root_path, &volume) != 0)
        return 0;
    *serial_number = (uint32_t)volume.f_fsid;
    return 1;
}
