/* Stand-in for the Windows libraries comdlg32, user32 and shlwapi, which the program calls
   through DllImport and which don't exist under Mono on Linux. PzlPaint.exe.config maps those
   names to libwinstub.so, built from this file by the build. Strings arrive as UTF-8.
   - GetOpenFileName/GetSaveFileName show nothing: they answer with the file named by the
     environment variable PZLPAINT_OPEN_FILE, or cancel when it is unset. PZLPAINT_OPEN_TYPE,
     when set, is the 1-based file type the user switches to (CDN_TYPECHANGE through the hook);
     the marshalled lpstrFilter ends at its first NUL, so the types can't be read from it.
   - PathCompactPathEx shortens a path to cchMax characters (UTF-8 bytes) with "..." in its
     middle.
   - SendMessage and the window calls do nothing and return 0: there is no Win32 window. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int (*HOOKPROC)(void *hdlg, int msg, intptr_t wParam, intptr_t lParam);

/* Mirrors FileDialogEx.OPENFILENAME as the managed side marshals it. */
typedef struct {
	int lStructSize; void *hwndOwner; void *hInstance;
	const char *lpstrFilter; char *lpstrCustomFilter; int nMaxCustFilter; int nFilterIndex;
	char *lpstrFile; int nMaxFile; char *lpstrFileTitle; int nMaxFileTitle;
	const char *lpstrInitialDir; const char *lpstrTitle; int Flags;
	short nFileOffset; short nFileExtension; const char *lpstrDefExt; int lCustData;
	HOOKPROC lpfnHook; const char *lpTemplateName; int pvReserved; int dwReserved; int FlagsEx;
} OPENFILENAME;

typedef struct { void *hwndFrom; uintptr_t idFrom; int code; } NMHDR;
typedef struct { NMHDR hdr; OPENFILENAME *lpOFN; char *pszFile; } OFNOTIFY;

#define OFN_ENABLEHOOK 0x20
#define WM_INITDIALOG 0x0110
#define WM_NOTIFY 0x004E
#define CDN_TYPECHANGE (-607)

static int file_dialog(OPENFILENAME *ofn)
{
	const char *file = getenv("PZLPAINT_OPEN_FILE");
	if (!file || !*file || (int)strlen(file) >= ofn->nMaxFile)
		return 0;
	strcpy(ofn->lpstrFile, file);
	if (!(ofn->Flags & OFN_ENABLEHOOK))
		return 1;
	ofn->lpfnHook(0, WM_INITDIALOG, 0, 0);
	const char *type = getenv("PZLPAINT_OPEN_TYPE");
	if (type && *type) {
		/* The user picks the file type. As in Windows, lParam is pointer-sized and points to
		   the notification wherever it lies, here on the stack. */
		OFNOTIFY nt = { { 0, 0, CDN_TYPECHANGE }, ofn, 0 };
		ofn->nFilterIndex = atoi(type);
		ofn->lpfnHook(0, WM_NOTIFY, 0, (intptr_t)&nt);
	}
	return 1;
}

int GetOpenFileName(OPENFILENAME *ofn) { return file_dialog(ofn); }
int GetSaveFileName(OPENFILENAME *ofn) { return file_dialog(ofn); }
int CommDlgExtendedError(void) { return 0; }

/* cchMax counts the terminating NUL. Strings are UTF-8 here, so it counts bytes, and no
   character is cut. The last path component is kept whole when it fits. */
int PathCompactPathEx(char *out, const char *path, int cchMax, int flags)
{
	int len = strlen(path), n = cchMax - 1;
	if (len <= n) {
		strcpy(out, path);
		return 1;
	}
	const char *name = strrchr(path, '/'), *bs = strrchr(path, '\\');
	if (!name || (bs && bs > name))
		name = bs;
	int tail = name ? strlen(name) : 0;
	if (tail > n - 3)
		tail = n - 3;
	int head = n - 3 - tail;
	const char *t = path + len - tail;
	while ((path[head] & 0xC0) == 0x80)
		head--;
	while ((*t & 0xC0) == 0x80)
		t++;
	memcpy(out, path, head);
	strcpy(out + head, "...");
	strcat(out, t);
	return 1;
}

intptr_t SendMessage(void *hwnd, unsigned msg, intptr_t wParam, intptr_t lParam) { return 0; }
int SetWindowLong(void *hwnd, int index, int value) { return 0; }
intptr_t SetWindowLongPtr(void *hwnd, int index, intptr_t value) { return 0; }
intptr_t CallWindowProc(void *proc, void *hwnd, int msg, intptr_t wParam, intptr_t lParam) { return 0; }
int GetWindowRect(void *hwnd, void *rect) { return 0; }
int GetClientRect(void *hwnd, void *rect) { return 0; }
int MoveWindow(void *hwnd, int x, int y, int w, int h, int repaint) { return 0; }
void *GetParent(void *hwnd) { return 0; }
void *SetParent(void *child, void *parent) { return 0; }
