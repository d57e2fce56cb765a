using System.Collections.Generic;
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
			Assert.Contains("Open", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Open("a.docx")).ToString());
			Assert.Contains("Caption", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Caption = "x").ToString());
			Assert.Contains("IsDirty", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.IsDirty).ToString());
			Assert.Contains("get_EnableFileCommand", Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.get_EnableFileCommand(0)).ToString());
		}
	}
}
