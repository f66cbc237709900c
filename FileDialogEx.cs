/*
 * Shows the Win32 open or save file dialog through GetOpenFileName or GetSaveFileName, with a hook
 * that adds a WinForms control under the dialog and reports dialog events. ShowDialog builds an
 * OPENFILENAME from the properties and passes HookProc as the hook. On WM_INITDIALOG, HookProc
 * finds the dialog frame, moves the sub-control into it, enlarges and centres the frame, and
 * replaces the frame's dialog procedure with DlgProc. On WM_DESTROY it restores the old procedure.
 * While the dialog runs, HookProc and DlgProc share parent, TopProcAddress and subcontrol, and
 * FileName is both the starting name and the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace PzlPaint
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FileDialogEx
	{
		/// <summary>
		/// Signature shared by the hook and by the replacement frame procedure.
		/// </summary>
		private delegate int DialogProcDelegate(IntPtr hdlg, int msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Receives nFilterIndex, which counts filters from 1.
		/// </summary>
		public delegate void FilterIndexChangedHandler(int index);

		private const int OFN_ENABLEHOOK		= 0x00000020;
		private const int OFN_EXPLORER			= 0x00080000;
		private const int OFN_FILEMUSTEXIST		= 0x00001000;
		private const int OFN_HIDEREADONLY		= 0x00000004;
		private const int OFN_CREATEPROMPT		= 0x00002000;
		private const int OFN_NOTESTFILECREATE	= 0x00010000;
		private const int OFN_OVERWRITEPROMPT	= 0x00000002;
		private const int OFN_PATHMUSTEXIST		= 0x00000800;
		private const int OFN_ENABLESIZING		= 0x00800000;

		private const int WM_INITDIALOG			= 0x0110;
		private const int WM_DESTROY			= 0x0002;
		private const int WM_NOTIFY				= 0x004E;
		private const int WM_SIZE				= 0x0005;

		// Follows the pointer-sized message result at index 0: 4 in a 32-bit process, 8 in a 64-bit one.
		private static readonly int DWL_DLGPROC	= IntPtr.Size;

		private const int CDN_FILEOK			= -606;
		private const int CDN_HELP				= -605;
		private const int CDN_TYPECHANGE		= -607;

		private const uint CB_GETCURSEL			= 327;

		/// <summary>
		/// Header at the start of every WM_NOTIFY lParam; OFNOTIFY begins with it, so Code can be
		/// read through either.
		/// </summary>
		private struct NMHDR
		{
			public IntPtr HwndFrom;
			public UIntPtr IdFrom;
			public int Code;
		}
		private struct OFNOTIFY
		{
			public NMHDR hdr;
			public IntPtr lpOFN;
			public IntPtr pszFile;
		}
		/// <summary>
		/// Marshalled by value into the dialog call; ShowDialog sets lStructSize from
		/// Marshal.SizeOf, so the size matches this layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		private struct OPENFILENAME 
		{
			public int				lStructSize;
			public IntPtr			hwndOwner;
			public IntPtr			hInstance;
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpstrFilter;
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpstrCustomFilter;
			public int				nMaxCustFilter;
			public int				nFilterIndex;
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpstrFile;
			public int				nMaxFile;
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpstrFileTitle;
			public int				nMaxFileTitle;
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpstrInitialDir;
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpstrTitle;
			public int				Flags;
			public short			nFileOffset;
			public short			nFileExtension;
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpstrDefExt;
			public int				lCustData;
			public DialogProcDelegate	lpfnHook;   
			[MarshalAs(UnmanagedType.LPTStr)] 
			public string			lpTemplateName;
			public int				pvReserved;
			public int				dwReserved;
			public int				FlagsEx;
		}

		[DllImport("Comdlg32", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern bool GetSaveFileName(ref OPENFILENAME lpofn);

		[DllImport("Comdlg32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern bool GetOpenFileName(ref OPENFILENAME lpofn);

		[DllImport("Comdlg32.dll")]
		private static extern int CommDlgExtendedError();

		[DllImport("user32.dll", EntryPoint="SetWindowLong")] 
		private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", EntryPoint="SetWindowLongPtr")]
		private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
		/// <summary>
		/// Picks the export by process bitness, because user32 exports SetWindowLongPtr only in
		/// 64-bit builds. The 32-bit path passes the value as an int, which is wide enough for a
		/// pointer there.
		/// </summary>
		private static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong) {
			if (IntPtr.Size == 8) {
				return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
			} else {
				return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
			}
		}

		[DllImport("user32.dll")] 
		private static extern IntPtr CallWindowProc (IntPtr lpPrevWndFunc, 
			IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		private static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

		[DllImport("user32.dll")]
		private static extern bool GetClientRect(IntPtr hWnd, ref RECT lpRect);

		[DllImport("user32.dll")]
		private static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

		[DllImport("user32.dll")]
		private static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		private struct RECT 
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// Frame window of the dialog, which is the parent of the hooked child dialog; set on
		/// WM_INITDIALOG.
		/// </summary>
		private IntPtr				parent = IntPtr.Zero;
		private bool				openfile;
		/// <summary>
		/// Owner form used to centre the dialog; null centres it on the screen.
		/// </summary>
		private Form				parentform;
		private Control				subcontrol = null;
		/// <summary>
		/// Frame procedure that DlgProc replaced; DlgProc forwards to it and WM_DESTROY puts it
		/// back. Zero means nothing was replaced.
		/// </summary>
		private IntPtr				TopProcAddress = IntPtr.Zero;

		/// <summary>
		/// Held in a field so the delegate stays alive while native code holds its function
		/// pointer.
		/// </summary>
		private DialogProcDelegate	dlgproc;

		private String				defaultext = String.Empty;
		private string				filter = String.Empty;
		private string				filename = String.Empty;
		private string				initdir = String.Empty;
		private string				title = String.Empty;
		private bool				mustexist = true;
		private bool				overwriteprompt = true;
		private bool				resizable = true;

		public  Control SubControl {
			get {return subcontrol;}
			set {subcontrol = value;}
		}

		/// <summary>
		/// Zero until the dialog has received WM_INITDIALOG.
		/// </summary>
		public IntPtr DialogHandle {
			get{ return parent; }
		}

		/// <summary>
		/// On WM_SIZE, stretches the sub-control to the frame's new client width. Every message
		/// then goes on to the previous procedure.
		/// </summary>
		private int DlgProc(IntPtr hdlg, int msg, IntPtr wParam, IntPtr lParam) {
			switch(msg) {
				case WM_SIZE:
					if (subcontrol != null) {
						RECT	rect = new RECT();
						GetClientRect(parent, ref rect);
						subcontrol.Left = 0;
						subcontrol.Width = rect.right - rect.left;
					}
					break;
			}
			return CallWindowProc(TopProcAddress, hdlg, msg, wParam, lParam).ToInt32();
		}

		/// <summary>
		/// Returning 0 leaves each message to the dialog's default handling; only a cancelled
		/// CDN_FILEOK returns nonzero.
		/// </summary>
		private int HookProc(IntPtr hdlg, int msg, IntPtr wParam, IntPtr lParam) {
			switch(msg) {
				case WM_INITDIALOG: {
					RECT	rect = new RECT(), crect = new RECT();
					parent = GetParent(hdlg);
					GetWindowRect(parent, ref rect);
					GetClientRect(parent, ref crect);
					if (subcontrol != null) {
						// The control's top goes at the old client bottom, and the frame grows by
						// its height, so it fills a new strip below the dialog's own controls.
						subcontrol.Top = crect.bottom - crect.top;
						rect.bottom += subcontrol.Height;
						// Parented to the frame, so it moves and closes with the dialog.
						SetParent(subcontrol.Handle, parent);
						subcontrol.Show();
					}
					Rectangle bounds = parentform != null ? parentform.Bounds : Screen.PrimaryScreen.WorkingArea;
					// Centres the dialog on the owner form, or on the screen without one. For
					// example, an owner spanning 100..900 and a 500-wide dialog give
					// left = (900 + 100 - 500) / 2 = 250.
					int left = (bounds.Right + bounds.Left - (rect.right - rect.left)) / 2;
					int top = (bounds.Bottom + bounds.Top - (rect.bottom - rect.top)) / 2;
					MoveWindow(parent, left, top, rect.right - rect.left, rect.bottom - rect.top, true);
					// The client width is read again after the move, since the frame has changed
					// size.
					if (subcontrol != null) {
						GetClientRect(parent, ref crect);
						subcontrol.Left = 0;
						subcontrol.Width = crect.right - crect.left;
					}
					// Replaces the procedure only after the layout is done; the field keeps the
					// delegate alive.
					dlgproc = new DialogProcDelegate(DlgProc);
					TopProcAddress = SetWindowLongPtr(parent, DWL_DLGPROC, Marshal.GetFunctionPointerForDelegate(dlgproc));
					break;
				}
				case WM_DESTROY:
					if (TopProcAddress != IntPtr.Zero) {
						SetWindowLongPtr(parent, DWL_DLGPROC, TopProcAddress);
					}
					break;
				case WM_NOTIFY: {
					// For WM_NOTIFY, lParam points to an OFNOTIFY, whose hdr.Code tells which
					// dialog event occurred.
					OFNOTIFY ofnotify = (OFNOTIFY) Marshal.PtrToStructure(lParam, typeof(OFNOTIFY));
					if (ofnotify.hdr.Code == CDN_FILEOK) {
						if (fileOkHandler != null) {
							// A handler sets Cancel to reject the chosen file.
							CancelEventArgs	e = new CancelEventArgs(false);
							fileOkHandler(this, e);
							if (e.Cancel) {
								// Slot 0 holds the dialog's message result; writing 1 there and
								// returning 1 keeps the dialog open.
								SetWindowLongPtr(hdlg, 0, (IntPtr)1);
								return 1;
							}
						}
					} else if (ofnotify.hdr.Code == CDN_TYPECHANGE) {
						if (filterIndexChangedHandler != null) {
							// Reads the dialog's current filter index out of its own OPENFILENAME.
							OPENFILENAME	ofn = (OPENFILENAME) Marshal.PtrToStructure(ofnotify.lpOFN, typeof(OPENFILENAME));
							filterIndexChangedHandler(ofn.nFilterIndex);
						}
					} else if (ofnotify.hdr.Code == CDN_HELP) {
						if (helpRequestHandler != null) {
							helpRequestHandler(this, new EventArgs());
						}
					}
					break;
				}
			}

			return 0;
		}

		private FilterIndexChangedHandler filterIndexChangedHandler = null;
		public event FilterIndexChangedHandler OnFilterIndexChanged{
			// Adding and removing lock on this instance.
			add { lock(this) {filterIndexChangedHandler += value;}}
			remove { lock(this) {filterIndexChangedHandler -= value;}}
		}

		private CancelEventHandler fileOkHandler = null;
		public event CancelEventHandler FileOk {
			add { lock(this) {fileOkHandler += value;}}
			remove { lock(this) {fileOkHandler -= value;}}
		}

		private EventHandler helpRequestHandler = null;
		public event EventHandler HelpRequest {
			add { lock(this) {helpRequestHandler += value;}}
			remove { lock(this) {helpRequestHandler -= value;}}
		}

		public String DefaultExt {
			get {return defaultext;}
			set {defaultext = value;}
		}

		public string Filter{
			get {return filter;}
			set {filter = value;}
		}
		
		public string FileName {
			get {return filename;}
			set {filename = value;}
		}

		public string InitialDirectory {
			get {return initdir;}
			set {initdir = value;}
		}

		public string Title {
			get {return title;}
			set {title = value;}
		}

		public bool FileMustExist {
			get {return mustexist;}
			set {mustexist = value;}
		}

		public bool OverWritePrompt {
			get {return overwriteprompt;}
			set {overwriteprompt = value;}
		}

		public bool Resizable {
			get {return resizable;}
			set {resizable = value;}
		}

		/// <summary>
		/// True gives an open dialog, false a save dialog.
		/// </summary>
		public FileDialogEx(bool openfile) {
			this.openfile = openfile;
		}

		/// <summary>
		/// Form.ActiveForm is null when no form of the application is active; the dialog then has
		/// no owner and is centred on the screen.
		/// </summary>
		public DialogResult ShowDialog() {
			return ShowDialog(Form.ActiveForm);
		}

		/// <summary>
		/// Blocks until the dialog closes; FileName changes only on OK.
		/// </summary>
		public DialogResult ShowDialog(Form parent) {
			OPENFILENAME	opfn = new OPENFILENAME();

			opfn.lStructSize			= Marshal.SizeOf(opfn);
			// The dialog wants pairs separated by NULs and a double NUL at the end. For example,
			// "Text|*.txt" becomes "Text\0*.txt\0", and marshalling adds the last NUL.
			opfn.lpstrFilter			= filter.Replace('|', '\0') + "\0";

			// A 260-character buffer the dialog writes into, starting with the current name; a
			// name longer than 260 makes CopyTo throw.
			char[] temp = new char[260];
			filename.CopyTo(0, temp, 0, filename.Length);
			opfn.lpstrFile				= new string(temp);
			opfn.nMaxFile				= 260;
			opfn.lpstrFileTitle			= null;
			opfn.nMaxFileTitle			= 0;
			opfn.lpstrDefExt			= defaultext;
			opfn.hwndOwner				= parent != null ? parent.Handle : IntPtr.Zero;
			// Every call uses the explorer style with the hook; the read-only box is hidden and no
			// test file is created.
			opfn.Flags					= OFN_EXPLORER | OFN_HIDEREADONLY | OFN_ENABLEHOOK | OFN_NOTESTFILECREATE;
			if (mustexist) {
				// For a save dialog only the folder must exist; the file is the one to create.
				opfn.Flags |= openfile ? OFN_FILEMUSTEXIST : OFN_PATHMUSTEXIST;
			}
			if (overwriteprompt) {
				opfn.Flags |= OFN_OVERWRITEPROMPT;
			}
			if (resizable) {
				opfn.Flags |= OFN_ENABLESIZING;
			}
			opfn.lpfnHook				= new DialogProcDelegate(HookProc);
			opfn.lpstrTitle				= title;
			opfn.lpstrInitialDir		= initdir;
			// Read by HookProc on WM_INITDIALOG to centre the dialog.
			parentform					= parent;

			bool ret;
			if (openfile) {
				ret = GetOpenFileName(ref opfn);
			} else {
				ret = GetSaveFileName(ref opfn);
			}
			// False with an extended error of 0 means the user cancelled; any other error is
			// thrown.
			if (!ret) {
				int		dlgerror = CommDlgExtendedError();
				if (dlgerror != 0) {
					throw new ApplicationException("Couldn't show file open dialog - " + dlgerror.ToString());
				}
				return DialogResult.Cancel;
			}
			// The marshalled string ends at the first NUL, so it holds just the chosen path.
			filename = opfn.lpstrFile;
			return DialogResult.OK;
		} 
	}
}
