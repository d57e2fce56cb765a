/*
 * Hosts a COM ActiveX control inside a Windows Forms AxHost so a form can place it, call its
 * members and handle its events. AxFramerControl holds the COM interface in ocx after AxHost calls
 * AttachInterfaces. Every property and method then forwards to ocx and throws
 * InvalidActiveXStateException while ocx is null, except BackColor and ForeColor, which fall back
 * to the base control. CreateSink connects an AxFramerControlEventMulticaster to the control's
 * event interface. The COM side calls the multicaster, which wraps the arguments in the small
 * event classes and calls the parent's Raise methods to fire the public .NET events. For events
 * that carry a ref cancel flag, the value a handler leaves is copied back to the COM caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
namespace AxDSOFramer {
	/// <summary>
	/// DefaultEvent makes OnFileCommand the event the designer wires up by default. ClsidAttribute
	/// and the constructor's string both give AxHost the class id it uses to create the COM object.
	/// </summary>
	[DefaultEvent("OnFileCommand")]
	[DesignTimeVisible(true)]
	[System.Windows.Forms.AxHost.ClsidAttribute("{00460182-9E5E-11D5-B7C8-B8269041DD57}")]
	public class AxFramerControl : System.Windows.Forms.AxHost {
		/// <summary>
		/// Stays null until AttachInterfaces casts GetOcx() successfully, and every forwarding
		/// member checks it before use.
		/// </summary>
		DSOFramer._FramerControl ocx = null;
		/// <summary>
		/// Created in CreateSink and handed to the connection point as the COM event sink, so it
		/// must exist before cookie is made.
		/// </summary>
		private AxFramerControlEventMulticaster eventMulticaster;
		/// <summary>
		/// Set only when CreateSink connects successfully, and used by DetachSink to disconnect the
		/// sink again.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie;
		/// <summary>
		/// These events fire only through the internal Raise methods below, which the multicaster
		/// calls with this control as sender.
		/// </summary>
		public event _DFramerCtlEvents_OnFileCommandEventHandler OnFileCommand;
		public event _DFramerCtlEvents_OnDocumentOpenedEventHandler OnDocumentOpened;
		public event System.EventHandler OnDocumentClosed;
		public event _DFramerCtlEvents_OnActivationChangeEventHandler OnActivationChange;
		public event _DFramerCtlEvents_BeforeDocumentClosedEventHandler BeforeDocumentClosed;
		public event _DFramerCtlEvents_BeforeDocumentSavedEventHandler BeforeDocumentSaved;
		public event System.EventHandler OnPrintPreviewExit;
		public event _DFramerCtlEvents_OnSaveCompletedEventHandler OnSaveCompleted;

		/// <summary>
		/// AxHost uses this class id string to create the underlying COM object when the control is
		/// set up.
		/// </summary>
		public AxFramerControl() : base("00460182-9E5E-11d5-B7C8-B8269041DD57") {
		}
	
		/// <summary>
		/// Hidden keeps the designer from writing this value into generated form code. A null ocx
		/// throws with PropertyGet, so the exception names both the member and the kind of access.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65538)]
		public virtual object ActiveDocument 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ActiveDocument", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.ActiveDocument;
			}
		}

		/// <summary>
		/// Same forwarding pattern as the properties below: each accessor checks ocx first and
		/// reports its own name and PropertyGet or PropertySet in the exception.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65546)]
		public virtual string Caption 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Caption", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.Caption;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Caption", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.Caption = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65547)]
		public virtual bool Titlebar 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Titlebar", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.Titlebar;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Titlebar", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.Titlebar = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65548)]
		public virtual bool Toolbars 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Toolbars", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.Toolbars;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Toolbars", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.Toolbars = value;
			}
		}

		/// <summary>
		/// Browsable(false) hides ModalState from the property grid, but code can still read and
		/// set it.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DispId(65549)]
		public virtual bool ModalState 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ModalState", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.ModalState;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ModalState", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.ModalState = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(-504)]
		public virtual DSOFramer.dsoBorderStyle BorderStyle 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("BorderStyle", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.BorderStyle;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("BorderStyle", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.BorderStyle = value;
			}
		}

		/// <summary>
		/// The COM side stores the colour as a uint OLE colour. The getter converts with
		/// GetColorFromOleColor, and the setter casts the int from GetOleColorFromColor to uint.
		/// For example, Color.Red becomes 255 (0x000000FF), because OLE colours keep red in the low
		/// byte.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ComAliasName("System.UInt32")]
		[DispId(-503)]
		public virtual Color BorderColor 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("BorderColor", AxHost.ActiveXInvokeKind.PropertyGet);
				return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.BorderColor);
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("BorderColor", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.BorderColor = (uint)System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}

		/// <summary>
		/// Unlike the other properties, BackColor never throws when ocx is null; it answers from
		/// the base control, so designer and layout code can use it before the COM object exists.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ComAliasName("System.UInt32")]
		[DispId(-501)]
		public override Color BackColor 
		{
			get
			{
				// The COM value is used only when ocx exists and PropsValid() is true; otherwise
				// the getter returns the base control's stored colour.
				if (ocx != null && PropsValid()) 
					return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.BackColor);
				return base.BackColor;
			}
			set
			{
				// The base control is always updated first, so the colour is stored even while ocx
				// is null, and it is pushed to COM only when ocx exists.
				base.BackColor = value;
				if (ocx != null)
					ocx.BackColor = (uint)System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}

		/// <summary>
		/// Follows the same fallback rules as BackColor: the getter reads from COM only when ocx is
		/// set and PropsValid() is true, and the setter always stores on the base control first.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[ComAliasName("System.UInt32")]
		[DispId(-513)]
		public override Color ForeColor 
		{
			get
			{
				if (ocx != null && PropsValid()) 
					return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.ForeColor);
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				if (ocx != null)
					ocx.ForeColor = (uint)System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}

		/// <summary>
		/// Unlike BackColor, this colour property has no base fallback and throws while ocx is
		/// null.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65552)]
		[ComAliasName("System.UInt32")]
		public virtual Color TitlebarColor 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("TitlebarColor", AxHost.ActiveXInvokeKind.PropertyGet);
				return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.TitlebarColor);
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("TitlebarColor", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.TitlebarColor = (uint)System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65553)]
		[ComAliasName("System.UInt32")]
		public virtual Color TitlebarTextColor 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("TitlebarTextColor", AxHost.ActiveXInvokeKind.PropertyGet);
				return System.Windows.Forms.AxHost.GetColorFromOleColor(ocx.TitlebarTextColor);
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("TitlebarTextColor", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.TitlebarTextColor = (uint)System.Windows.Forms.AxHost.GetOleColorFromColor(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65555)]
		public virtual bool Menubar 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Menubar", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.Menubar;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("Menubar", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.Menubar = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65556)]
		public virtual string HostName 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("HostName", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.HostName;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("HostName", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.HostName = value;
			}
		}

		/// <summary>
		/// Read-only; there is no setter on this wrapper.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65557)]
		public virtual string DocumentFullName 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("DocumentFullName", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.DocumentFullName;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65561)]
		public virtual bool IsReadOnly 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("IsReadOnly", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.IsReadOnly;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65562)]
		public virtual bool IsDirty 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("IsDirty", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.IsDirty;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65563)]
		public virtual bool LockServer 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("LockServer", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.LockServer;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("LockServer", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.LockServer = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65566)]
		public virtual DSOFramer.dsoActivationPolicy ActivationPolicy 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ActivationPolicy", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.ActivationPolicy;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("ActivationPolicy", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.ActivationPolicy = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65567)]
		public virtual DSOFramer.dsoFrameHookPolicy FrameHookPolicy 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("FrameHookPolicy", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.FrameHookPolicy;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("FrameHookPolicy", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.FrameHookPolicy = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65568)]
		public virtual bool MenuAccelerators 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("MenuAccelerators", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.MenuAccelerators;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("MenuAccelerators", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.MenuAccelerators = value;
			}
		}

		/// <summary>
		/// Hidden from the property grid like ModalState; it reads and writes the COM value
		/// directly.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65569)]
		public virtual bool EventsEnabled 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("EventsEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.EventsEnabled;
			}
			set
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("EventsEnabled", AxHost.ActiveXInvokeKind.PropertySet);
				ocx.EventsEnabled = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(65570)]
		public virtual string DocumentName 
		{
			get
			{
				if (ocx == null) throw new AxHost.InvalidActiveXStateException("DocumentName", AxHost.ActiveXInvokeKind.PropertyGet);
				return ocx.DocumentName;
			}
		}

		/// <summary>
		/// Calls the interface method through reflection with six Missing.Value arguments, so COM
		/// treats every optional parameter as omitted rather than given a .NET default. Exceptions
		/// thrown by the COM call arrive wrapped in TargetInvocationException, as usual for
		/// MethodInfo.Invoke.
		/// </summary>
		public virtual void PrintOut()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("PrintOut", AxHost.ActiveXInvokeKind.MethodInvoke);
			// The array length must match the interface method's parameter count (six here), or
			// Invoke throws TargetParameterCountException.
			object[] aParams = new object[6]{System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value};
			Type retObj = typeof(DSOFramer._FramerControl);
			System.Reflection.MethodInfo mi = retObj.GetMethod("PrintOut");
			mi.Invoke(ocx, aParams);
		}

		/// <summary>
		/// Passes all six arguments straight through; a caller can still pass Missing.Value for any
		/// one it wants omitted.
		/// </summary>
		public virtual void PrintOut(object promptUser, object printerName, object copies, object fromPage, object toPage, object outputFile)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("PrintOut", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.PrintOut(promptUser, printerName, copies, fromPage, toPage, outputFile);
		}

		public virtual void PrintPreview()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("PrintPreview", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.PrintPreview();
		}

		public virtual void PrintPreviewExit()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("PrintPreviewExit", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.PrintPreviewExit();
		}

		/// <summary>
		/// Returns whatever object the COM call produces, without conversion.
		/// </summary>
		public virtual object GetDataObjectContent(object clipFormatNameOrNumber)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("GetDataObjectContent", AxHost.ActiveXInvokeKind.MethodInvoke);
			object dataByteArray = ocx.GetDataObjectContent(clipFormatNameOrNumber);
			return dataByteArray;
		}

		public virtual void SetDataObjectContent(object clipFormatNameOrNumber, object dataByteArray)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("SetDataObjectContent", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.SetDataObjectContent(clipFormatNameOrNumber, dataByteArray);
		}

		public virtual void Activate()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Activate", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.Activate();
		}

		public virtual void CreateNew(string progIdOrTemplate)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("CreateNew", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.CreateNew(progIdOrTemplate);
		}

		/// <summary>
		/// Puts document in the first slot and Missing.Value in the other four, so only the
		/// document argument is supplied to the five-parameter Open.
		/// </summary>
		public virtual void Open(object document)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Open", AxHost.ActiveXInvokeKind.MethodInvoke);
			object[] aParams = new object[5]{document, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value};
			Type retObj = typeof(DSOFramer._FramerControl);
			System.Reflection.MethodInfo mi = retObj.GetMethod("Open");
			mi.Invoke(ocx, aParams);
		}

		/// <summary>
		/// Every argument is passed as given; Missing.Value here has the same effect as in the
		/// one-argument overload.
		/// </summary>
		public virtual void Open(object document, object readOnly, object progId, object webUsername, object webPassword)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Open", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.Open(document, readOnly, progId, webUsername, webPassword);
		}

		/// <summary>
		/// All four optional Save parameters are passed as Missing.Value through reflection.
		/// </summary>
		public virtual void Save()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Save", AxHost.ActiveXInvokeKind.MethodInvoke);
			object[] aParams = new object[4]{System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value};
			Type retObj = typeof(DSOFramer._FramerControl);
			System.Reflection.MethodInfo mi = retObj.GetMethod("Save");
			mi.Invoke(ocx, aParams);
		}

		public virtual void Save(object saveAsDocument, object overwriteExisting, object webUsername, object webPassword)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Save", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.Save(saveAsDocument, overwriteExisting, webUsername, webPassword);
		}

		/// <summary>
		/// Invokes the one-parameter method with its single argument marked missing.
		/// </summary>
		public virtual void _PrintOutOld()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("_PrintOutOld", AxHost.ActiveXInvokeKind.MethodInvoke);
			object[] aParams = new object[1]{System.Reflection.Missing.Value};
			Type retObj = typeof(DSOFramer._FramerControl);
			System.Reflection.MethodInfo mi = retObj.GetMethod("_PrintOutOld");
			mi.Invoke(ocx, aParams);
		}

		public virtual void _PrintOutOld(object promptToSelectPrinter)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("_PrintOutOld", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx._PrintOutOld(promptToSelectPrinter);
		}

		public virtual void Close()
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("Close", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.Close();
		}

		public virtual void ShowDialog(DSOFramer.dsoShowDialogType dlgType)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("ShowDialog", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.ShowDialog(dlgType);
		}

		/// <summary>
		/// Reads or writes one entry of an indexed COM property through a method pair, with item
		/// choosing which file command is addressed.
		/// </summary>
		public virtual void set_EnableFileCommand(DSOFramer.dsoFileCommandType item, bool pbool)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("set_EnableFileCommand", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.set_EnableFileCommand(item, pbool);
		}

		public virtual bool get_EnableFileCommand(DSOFramer.dsoFileCommandType item)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("get_EnableFileCommand", AxHost.ActiveXInvokeKind.MethodInvoke);
			bool pbool = ocx.get_EnableFileCommand(item);
			return pbool;
		}

		/// <summary>
		/// The command id is boxed into slot 0 and the other three slots are Missing.Value. Values
		/// COM writes back into the two ref slots land in aParams and are not returned to the
		/// caller.
		/// </summary>
		public virtual void ExecOleCommand(int oLECMDID)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("ExecOleCommand", AxHost.ActiveXInvokeKind.MethodInvoke);
			object[] aParams = new object[4]{oLECMDID, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value};
			Type retObj = typeof(DSOFramer._FramerControl);
			System.Reflection.MethodInfo mi = retObj.GetMethod("ExecOleCommand");
			mi.Invoke(ocx, aParams);
		}

		/// <summary>
		/// Use this overload to receive output; COM results come back through vInParam and
		/// vInOutParam.
		/// </summary>
		public virtual void ExecOleCommand(int oLECMDID, object options, ref object vInParam, ref object vInOutParam)
		{
			if (ocx == null) throw new AxHost.InvalidActiveXStateException("ExecOleCommand", AxHost.ActiveXInvokeKind.MethodInvoke);
			ocx.ExecOleCommand(oLECMDID, options, ref vInParam, ref vInOutParam);
		}

		/// <summary>
		/// AxHost calls this after AttachInterfaces, and it depends on ocx being set as the event
		/// source. ConnectionPointCookie attaches the multicaster to the _DFramerCtlEvents
		/// connection point. If that throws, cookie keeps its previous value and no COM events
		/// reach the .NET events.
		/// </summary>
		protected override void CreateSink()
		{
			try
			{
				eventMulticaster = new AxFramerControlEventMulticaster(this);
				cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(DSOFramer._DFramerCtlEvents));
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Disconnects the sink registered by CreateSink. If cookie is null because CreateSink
		/// never connected, the resulting exception is caught.
		/// </summary>
		protected override void DetachSink()
		{
			try
			{
				cookie.Disconnect();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// GetOcx returns the created COM object. If the cast throws, ocx stays null and every
		/// forwarding member throws InvalidActiveXStateException.
		/// </summary>
		protected override void AttachInterfaces()
		{
			try
			{
				ocx = (DSOFramer._FramerControl)GetOcx();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Called only by the multicaster, because these methods are internal. With no subscribers
		/// nothing happens. Handlers run synchronously, so changes they make to e are visible when
		/// this returns, and the multicaster's copy-back relies on that.
		/// </summary>
		internal void RaiseOnOnFileCommand(object sender, _DFramerCtlEvents_OnFileCommandEvent e)
		{
			if (OnFileCommand != null) OnFileCommand(sender, e);
		}

		internal void RaiseOnOnDocumentOpened(object sender, _DFramerCtlEvents_OnDocumentOpenedEvent e)
		{
			if (OnDocumentOpened != null) OnDocumentOpened(sender, e);
		}

		/// <summary>
		/// Events without data pass EventArgs.Empty.
		/// </summary>
		internal void RaiseOnOnDocumentClosed(object sender, System.EventArgs e)
		{
			if (OnDocumentClosed != null) OnDocumentClosed(sender, e);
		}

		internal void RaiseOnOnActivationChange(object sender, _DFramerCtlEvents_OnActivationChangeEvent e)
		{
			if (OnActivationChange != null) OnActivationChange(sender, e);
		}

		internal void RaiseOnBeforeDocumentClosed(object sender, _DFramerCtlEvents_BeforeDocumentClosedEvent e)
		{
			if (BeforeDocumentClosed != null) BeforeDocumentClosed(sender, e);
		}

		internal void RaiseOnBeforeDocumentSaved(object sender, _DFramerCtlEvents_BeforeDocumentSavedEvent e)
		{
			if (BeforeDocumentSaved != null) BeforeDocumentSaved(sender, e);
		}

		internal void RaiseOnOnPrintPreviewExit(object sender, System.EventArgs e)
		{
			if (OnPrintPreviewExit != null) OnPrintPreviewExit(sender, e);
		}

		internal void RaiseOnOnSaveCompleted(object sender, _DFramerCtlEvents_OnSaveCompletedEvent e)
		{
			if (OnSaveCompleted != null) OnSaveCompleted(sender, e);
		}

	}

	/// <summary>
	/// Each delegate pairs with an argument class whose fields are public and writable, so handlers
	/// can change them in place.
	/// </summary>
	public delegate void _DFramerCtlEvents_OnFileCommandEventHandler(object sender, _DFramerCtlEvents_OnFileCommandEvent e);

	/// <summary>
	/// item is the command the COM side reported. cancel starts with the COM caller's value and is
	/// copied back to it after handlers run.
	/// </summary>
	public class _DFramerCtlEvents_OnFileCommandEvent {
		public DSOFramer.dsoFileCommandType item;
		public bool cancel;

		public _DFramerCtlEvents_OnFileCommandEvent(DSOFramer.dsoFileCommandType item, bool cancel)
		{
			this.item = item;
			this.cancel = cancel;
		}
	}

	public delegate void _DFramerCtlEvents_OnDocumentOpenedEventHandler(object sender, _DFramerCtlEvents_OnDocumentOpenedEvent e);

	/// <summary>
	/// Carries the file and document values exactly as the COM event supplied them; nothing is
	/// copied back.
	/// </summary>
	public class _DFramerCtlEvents_OnDocumentOpenedEvent {
		public string file;
		public object document;

		public _DFramerCtlEvents_OnDocumentOpenedEvent(string file, object document)
		{
			this.file = file;
			this.document = document;
		}
	}

	public delegate void _DFramerCtlEvents_OnActivationChangeEventHandler(object sender, _DFramerCtlEvents_OnActivationChangeEvent e);

	/// <summary>
	/// Holds the single flag passed with the activation-change event.
	/// </summary>
	public class _DFramerCtlEvents_OnActivationChangeEvent {
		public bool fGoingActive;

		public _DFramerCtlEvents_OnActivationChangeEvent(bool fGoingActive)
		{
			this.fGoingActive = fGoingActive;
		}
	}

	public delegate void _DFramerCtlEvents_BeforeDocumentClosedEventHandler(object sender, _DFramerCtlEvents_BeforeDocumentClosedEvent e);

	/// <summary>
	/// Only cancel is written back to COM; a change to document has no effect on the caller.
	/// </summary>
	public class _DFramerCtlEvents_BeforeDocumentClosedEvent {
		public object document;
		public bool cancel;

		public _DFramerCtlEvents_BeforeDocumentClosedEvent(object document, bool cancel)
		{
			this.document = document;
			this.cancel = cancel;
		}
	}

	public delegate void _DFramerCtlEvents_BeforeDocumentSavedEventHandler(object sender, _DFramerCtlEvents_BeforeDocumentSavedEvent e);

	/// <summary>
	/// Only cancel is returned to COM. Handlers can read location, but changing it does not change
	/// the save target COM sees.
	/// </summary>
	public class _DFramerCtlEvents_BeforeDocumentSavedEvent {
		public object document;
		public string location;
		public bool cancel;

		public _DFramerCtlEvents_BeforeDocumentSavedEvent(object document, string location, bool cancel)
		{
			this.document = document;
			this.location = location;
			this.cancel = cancel;
		}
	}

	public delegate void _DFramerCtlEvents_OnSaveCompletedEventHandler(object sender, _DFramerCtlEvents_OnSaveCompletedEvent e);

	/// <summary>
	/// Purely informational; none of these fields reach COM again.
	/// </summary>
	public class _DFramerCtlEvents_OnSaveCompletedEvent {
		public object document;
		public string docName;
		public string fullName;

		public _DFramerCtlEvents_OnSaveCompletedEvent(object document, string docName, string fullName)
		{
			this.document = document;
			this.docName = docName;
			this.fullName = fullName;
		}
	}

	/// <summary>
	/// Implements the COM event interface, and COM calls these methods through the connection point
	/// set up in CreateSink. Each one builds the matching argument object and calls the parent's
	/// Raise method, with parent as sender.
	/// </summary>
	public class AxFramerControlEventMulticaster : DSOFramer._DFramerCtlEvents {
		private AxFramerControl parent;

		public AxFramerControlEventMulticaster(AxFramerControl parent)
		{
			this.parent = parent;
		}

		public virtual void OnFileCommand(DSOFramer.dsoFileCommandType item, ref bool cancel)
		{
			_DFramerCtlEvents_OnFileCommandEvent onfilecommandEvent = new _DFramerCtlEvents_OnFileCommandEvent(item, cancel);
			parent.RaiseOnOnFileCommand(parent, onfilecommandEvent);
			// This must run after the Raise call, or handler changes would not reach COM.
			cancel = onfilecommandEvent.cancel;
		}

		/// <summary>
		/// No ref parameters here, so nothing is returned to the COM caller.
		/// </summary>
		public virtual void OnDocumentOpened(string file, object document)
		{
			parent.RaiseOnOnDocumentOpened(parent, new _DFramerCtlEvents_OnDocumentOpenedEvent(file, document));
		}

		public virtual void OnDocumentClosed()
		{
			parent.RaiseOnOnDocumentClosed(parent, System.EventArgs.Empty);
		}

		public virtual void OnActivationChange(bool fGoingActive)
		{
			parent.RaiseOnOnActivationChange(parent, new _DFramerCtlEvents_OnActivationChangeEvent(fGoingActive));
		}

		/// <summary>
		/// Uses the same copy-in, raise, copy-back sequence as OnFileCommand, so a handler's cancel
		/// value reaches COM.
		/// </summary>
		public virtual void BeforeDocumentClosed(object document, ref bool cancel)
		{
			_DFramerCtlEvents_BeforeDocumentClosedEvent beforedocumentclosedEvent = new _DFramerCtlEvents_BeforeDocumentClosedEvent(document, cancel);
			parent.RaiseOnBeforeDocumentClosed(parent, beforedocumentclosedEvent);
			cancel = beforedocumentclosedEvent.cancel;
		}

		/// <summary>
		/// Only cancel is written back; location and document are passed in by value.
		/// </summary>
		public virtual void BeforeDocumentSaved(object document, string location, ref bool cancel)
		{
			_DFramerCtlEvents_BeforeDocumentSavedEvent beforedocumentsavedEvent = new _DFramerCtlEvents_BeforeDocumentSavedEvent(document, location, cancel);
			parent.RaiseOnBeforeDocumentSaved(parent, beforedocumentsavedEvent);
			cancel = beforedocumentsavedEvent.cancel;
		}

		/// <summary>
		/// Raised with EventArgs.Empty because the COM event carries no data.
		/// </summary>
		public virtual void OnPrintPreviewExit()
		{
			parent.RaiseOnOnPrintPreviewExit(parent, System.EventArgs.Empty);
		}

		/// <summary>
		/// All three values are passed to handlers, and none are returned to COM.
		/// </summary>
		public virtual void OnSaveCompleted(object document, string docName, string fullName)
		{
			parent.RaiseOnOnSaveCompleted(parent, new _DFramerCtlEvents_OnSaveCompletedEvent(document, docName, fullName));
		}
	}
}
