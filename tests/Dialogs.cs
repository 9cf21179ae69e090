using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BarrierFrame.Tests
{
	// Answers the message boxes that the code under test shows. Under Mono a MessageBox is a Form in
	// Application.OpenForms on whichever thread showed it; a WinForms timer on the test's thread, which ticks while
	// that thread runs a modal loop, records each box's text and answers it on the box's own thread.
	public static class Dialogs
	{
		// Runs run() and answers every box with result; each is called on every tick with every other open form (e.g.
		// to close the test's own dialog when its work is done). After a minute every open form is cancelled, so a
		// stuck test fails instead of hanging. Returns the texts of the boxes in the order they came.
		public static List<string> Answer(DialogResult result, Action run, Action<Form> each = null)
		{
			List<string> texts = new List<string>();
			List<Form> answered = new List<Form>();
			DateTime end = DateTime.Now.AddMinutes(1);
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// Copied with room to spare: the other thread may open a form meanwhile.
				Form[] forms = new Form[Application.OpenForms.Count + 8];
				((ICollection)Application.OpenForms).CopyTo(forms, 0);
				foreach (Form f in forms)
				{
					if (f == null)
						continue;
					if (f.GetType().Name == "MessageBoxForm" && !answered.Contains(f))
					{
						answered.Add(f);
						texts.Add((string)Priv.Get(f, "msgbox_text"));
						f.BeginInvoke((MethodInvoker)delegate { f.DialogResult = result; });
					}
					else if (DateTime.Now > end)
						f.BeginInvoke((MethodInvoker)delegate { f.DialogResult = DialogResult.Cancel; });
					else if (f.GetType().Name != "MessageBoxForm" && each != null)
						each(f);
				}
			};
			timer.Start();
			try
			{
				run();
			}
			finally
			{
				timer.Dispose();
			}
			return texts;
		}
	}
}
