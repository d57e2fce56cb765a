// Stand-in for the type library of the DSO Framer ActiveX control (dsoframer.ocx), which can't be had here:
// the control's interface, its event interface and its enums, with only the members that AxFramerControl uses.
// Hosting a real document needs Windows with the control registered and its own interop assembly.
using System.Runtime.InteropServices;

namespace DSOFramer
{
	/// <summary>
	/// These enums are empty in this stub, whereas the control's type library gives them named
	/// values.
	/// </summary>
	public enum dsoBorderStyle
	{
	}

	public enum dsoActivationPolicy
	{
	}

	public enum dsoFrameHookPolicy
	{
	}

	public enum dsoShowDialogType
	{
	}

	public enum dsoFileCommandType
	{
	}

	/// <summary>
	/// This interface lacks the ComImport and Guid attributes that a real interop interface
	/// carries, so it cannot bind to the ActiveX control.
	/// </summary>
	public interface _FramerControl
	{
		object ActiveDocument { get; }
		string Caption { get; set; }
		bool Titlebar { get; set; }
		bool Toolbars { get; set; }
		bool ModalState { get; set; }
		dsoBorderStyle BorderStyle { get; set; }
		uint BorderColor { get; set; }
		uint BackColor { get; set; }
		uint ForeColor { get; set; }
		uint TitlebarColor { get; set; }
		uint TitlebarTextColor { get; set; }
		bool Menubar { get; set; }
		string HostName { get; set; }
		string DocumentFullName { get; }
		bool IsReadOnly { get; }
		bool IsDirty { get; }
		bool LockServer { get; set; }
		dsoActivationPolicy ActivationPolicy { get; set; }
		dsoFrameHookPolicy FrameHookPolicy { get; set; }
		bool MenuAccelerators { get; set; }
		bool EventsEnabled { get; set; }
		string DocumentName { get; }

		void PrintOut([Optional] object promptUser, [Optional] object printerName, [Optional] object copies, [Optional] object fromPage, [Optional] object toPage, [Optional] object outputFile);
		void PrintPreview();
		void PrintPreviewExit();
		object GetDataObjectContent(object clipFormatNameOrNumber);
		void SetDataObjectContent(object clipFormatNameOrNumber, object dataByteArray);
		void Activate();
		void CreateNew(string progIdOrTemplate);
		void Open(object document, [Optional] object readOnly, [Optional] object progId, [Optional] object webUsername, [Optional] object webPassword);
		void Save([Optional] object saveAsDocument, [Optional] object overwriteExisting, [Optional] object webUsername, [Optional] object webPassword);
		void _PrintOutOld([Optional] object promptToSelectPrinter);
		void Close();
		void ShowDialog(dsoShowDialogType dlgType);
		void set_EnableFileCommand(dsoFileCommandType item, bool pbool);
		bool get_EnableFileCommand(dsoFileCommandType item);
		void ExecOleCommand(int oLECMDID, [Optional] object options, [Optional] ref object vInParam, [Optional] ref object vInOutParam);
	}

	public interface _DFramerCtlEvents
	{
		void OnFileCommand(dsoFileCommandType item, ref bool cancel);
		void OnDocumentOpened(string file, object document);
		void OnDocumentClosed();
		void OnActivationChange(bool fGoingActive);
		void BeforeDocumentClosed(object document, ref bool cancel);
		void BeforeDocumentSaved(object document, string location, ref bool cancel);
		void OnPrintPreviewExit();
		void OnSaveCompleted(object document, string docName, string fullName);
	}
}
