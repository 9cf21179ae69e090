using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace BarrierFrame.Tests
{
	// Answers the message boxes a program shows while a test drives it, from any thread, and keeps their texts.
	// Under Mono a MessageBox is a Form in Application.OpenForms; its text is the field msgbox_text.
	public sealed class MessageBoxes : IDisposable
	{
		readonly Func<string, DialogResult> answer;
		readonly List<string> texts = new List<string>();
		readonly Thread thread;
		volatile bool stop;

		public MessageBoxes(Func<string, DialogResult> answer)
		{
			this.answer = answer;
			thread = new Thread(Watch) { IsBackground = true };
			thread.Start();
		}

		public List<string> Texts
		{
			get { lock (texts) return new List<string>(texts); }
		}

		void Watch()
		{
			var seen = new HashSet<Form>();
			while (!stop)
			{
				var forms = new List<Form>();
				try
				{
					foreach (Form form in Application.OpenForms)
						forms.Add(form);
				}
				catch (InvalidOperationException)
				{
					// changed while being read: look again next time
				}
				foreach (Form form in forms)
				{
					if (form == null || form.GetType().Name != "MessageBoxForm" || !form.IsHandleCreated || !seen.Add(form))
						continue;
					string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
					lock (texts) texts.Add(text);
					DialogResult result = answer(text);
					form.BeginInvoke((MethodInvoker)delegate { form.DialogResult = result; });
				}
				Thread.Sleep(100);
			}
		}

		// Runs the calling thread's message loop until done() holds.
		public static void PumpUntil(Func<bool> done, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.Now > end)
					throw new TimeoutException("still waiting after " + seconds + " s");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public void Dispose()
		{
			stop = true;
			thread.Join();
		}
	}
}
