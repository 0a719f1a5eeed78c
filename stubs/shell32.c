/*
 * Stand-in for Windows' shell32.dll, which does not exist outside Windows.
 * Mono loads this library (libshell32.so) for [DllImport("shell32.dll")].
 * Only SHGetFolderPath is here, and only for the folder id the code asks for:
 * CSIDL_FONTS (20) answers with this system's fonts folder.
 */
#include <string.h>

#define CSIDL_FONTS 20
#define S_OK 0
#define E_INVALIDARG 0x80070057

int SHGetFolderPath(void *hwndOwner, int nFolder, void *hToken, unsigned int dwFlags, char *pszPath)
{
    if (nFolder != CSIDL_FONTS) {
        pszPath[0] = '\0';
        return (int)E_INVALIDARG;
    }
    strcpy(pszPath, "/usr/share/fonts");
    return S_OK;
}
