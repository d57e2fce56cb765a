using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using AxDSOFramer;

namespace FramerExample
{
	// A form with the framer control docked, which opens the document named on the command line once shown.
	internal class FramerForm : Form
	{
		private readonly AxFramerControl framer = new AxFramerControl();
		private readonly string document;

		private FramerForm(string document)
		{
			this.document = document;
			Text = "Framer";
			((ISupportInitialize)framer).BeginInit();
			framer.Dock = DockStyle.Fill;
			framer.OnDocumentOpened += (sender, e) => Text = Path.GetFileName(e.file);
			Controls.Add(framer);
			((ISupportInitialize)framer).EndInit();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			framer.Open(document);
		}

		[STAThread]
		private static void Main(string[] args)
		{
			Application.Run(new FramerForm(args[0]));
		}
	}
}
