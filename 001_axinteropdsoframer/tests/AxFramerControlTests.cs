/*
 * Checks the ActiveX wrapper for the framer control in three ways. Calls on
 * AxFramerControlEventMulticaster must raise the control's matching events with their arguments,
 * and must copy cancel flags back through ref. Members used before any ActiveX control exists must
 * throw AxHost.InvalidActiveXStateException naming the member. Once a RealProxy recorder sits in
 * the private ocx field, calls must reach it, with Missing.Value for each optional parameter left
 * out. xUnit makes a new instance per test, so each test has its own control.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using AxDSOFramer;
using DSOFramer;
using Xunit;

namespace AxInterop.DSOFramer.Tests
{
	public class AxFramerControlTests
	{
		private readonly AxFramerControl control = new AxFramerControl();

		[Fact]
		public void Multicaster_RelaysEveryEventWithItsArgumentsAndCancelGoesBack()
		{
			// The multicaster is built on the control itself, so calling its methods plays the
			// part of the ActiveX side firing events, with no live control.
			AxFramerControlEventMulticaster multicaster = new AxFramerControlEventMulticaster(control);
			object document = new object();
			List<string> seen = new List<string>();
			control.OnFileCommand += (sender, e) => { seen.Add("command " + (int)e.item); e.cancel = true; };
			control.OnDocumentOpened += (sender, e) => seen.Add("opened " + e.file + " " + (e.document == document));
			control.OnDocumentClosed += (sender, e) => seen.Add("closed " + (sender == control));
			control.OnActivationChange += (sender, e) => seen.Add("active " + e.fGoingActive);
			control.BeforeDocumentClosed += (sender, e) => { seen.Add("closing " + (e.document == document)); e.cancel = true; };
			control.BeforeDocumentSaved += (sender, e) => { seen.Add("saving " + e.location + " " + (e.document == document)); e.cancel = true; };
			control.OnPrintPreviewExit += (sender, e) => seen.Add("preview exit " + (sender == control));
			control.OnSaveCompleted += (sender, e) => seen.Add("saved " + e.docName + " " + e.fullName + " " + (e.document == document));

			// All three start false. The handlers set e.cancel, and the last assert proves that
			// the multicaster writes it back into these ref locals.
			bool commandCancel = false, closeCancel = false, saveCancel = false;
			multicaster.OnFileCommand((dsoFileCommandType)3, ref commandCancel);
			multicaster.OnDocumentOpened("a.docx", document);
			multicaster.OnDocumentClosed();
			multicaster.OnActivationChange(true);
			multicaster.BeforeDocumentClosed(document, ref closeCancel);
			multicaster.BeforeDocumentSaved(document, "/tmp/b.docx", ref saveCancel);
			multicaster.OnPrintPreviewExit();
			multicaster.OnSaveCompleted(document, "b.docx", "/tmp/b.docx");

			Assert.Equal(new[] { "command 3", "opened a.docx True", "closed True", "active True", "closing True",
				"saving /tmp/b.docx True", "preview exit True", "saved b.docx /tmp/b.docx True" }, seen);
			Assert.True(commandCancel && closeCancel && saveCancel);
		}

		[Fact]
		public void Members_WithoutActiveXControl_ThrowInvalidActiveXStateWithTheirName()
		{
			// ToString carries the exception message, which must hold the member's name.
			// get_EnableFileCommand shows that an indexed property surfaces as a method.
			Assert.Contains("Open", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Open("a.docx")).ToString());
			Assert.Contains("Caption", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Caption = "x").ToString());
			Assert.Contains("IsDirty", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.IsDirty).ToString());
			Assert.Contains("get_EnableFileCommand", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.get_EnableFileCommand(0)).ToString());
		}

		[Fact]
		public void Members_WithActiveXControl_ReachItWithMissingForOmittedOptionalParameters()
		{
			RecordingControl recorder = new RecordingControl();
			// Writing the private ocx field by reflection makes the wrapper treat the transparent
			// proxy as its created control, so later members go to RecordingControl.Invoke.
			typeof(AxFramerControl).GetField("ocx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, recorder.GetTransparentProxy());

			control.Open("a.docx");
			control.Save();
			control.Caption = "Report";

			Assert.True(control.IsDirty);
			object missing = Missing.Value;
			Assert.Equal(new[] { "Open", "Save", "set_Caption", "get_IsDirty" }, recorder.Calls.ConvertAll(call => call.MethodName));
			// Open was given only the path, yet the interface call carries five arguments, with
			// the four omitted ones as Missing.Value. Save likewise sends four.
			Assert.Equal(new[] { "a.docx", missing, missing, missing, missing }, recorder.Calls[0].Args);
			Assert.Equal(new[] { missing, missing, missing, missing }, recorder.Calls[1].Args);
			Assert.Equal(new object[] { "Report" }, recorder.Calls[2].Args);
		}

		private class RecordingControl : RealProxy
		{
			public readonly List<IMethodCallMessage> Calls = new List<IMethodCallMessage>();

			public RecordingControl() : base(typeof(_FramerControl))
			{
			}

			public override IMessage Invoke(IMessage msg)
			{
				IMethodCallMessage call = (IMethodCallMessage)msg;
				Calls.Add(call);
				// Only get_IsDirty returns a value, which is true. Every other call returns null,
				// which serves the void methods and the Caption setter.
				return new ReturnMessage(call.MethodName == "get_IsDirty" ? (object)true : null, null, 0, call.LogicalCallContext, call);
			}
		}
	}
}
