using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Answer = System.Collections.Generic.KeyValuePair<System.Func<System.Windows.Forms.Form, bool>, System.Action<System.Windows.Forms.Form>>;

namespace Browser.Net.Tests
{
	// Each test runs in a working folder of its own that holds the favorites folder. Modal dialogs
	// and message boxes are answered from a timer, in the order the test queued the answers; any
	// other modal form is closed and counted as unexpected.
	public abstract class UiTest : IDisposable
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		protected readonly string Dir, FavoritesDir;
		protected readonly List<string> Messages = new List<string>();
		protected readonly List<string> Unexpected = new List<string>();
		protected MainBrowser Main;
		private readonly Queue<Answer> answers = new Queue<Answer>();
		private readonly Dictionary<Form, DateTime> answered = new Dictionary<Form, DateTime>();
		private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		protected UiTest()
		{
			Dir = Path.Combine(Path.GetTempPath(), "browser-test-" + Guid.NewGuid().ToString("N"));
			FavoritesDir = Path.Combine(Dir, "Documents and Settings", Environment.UserName, "Favorites");
			Directory.CreateDirectory(FavoritesDir);
			Environment.CurrentDirectory = Dir;
			timer.Interval = 50;
			timer.Tick += Tick;
			timer.Start();
		}

		public void Dispose()
		{
			timer.Dispose();
			if (Main != null)
				Main.Dispose();
			Environment.CurrentDirectory = Path.GetTempPath();
			Directory.Delete(Dir, true);
		}

		protected void Start()
		{
			Main = new MainBrowser();
			Main.Show();
			Pump();
		}

		private void Tick(object sender, EventArgs e)
		{
			Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
			if (top == null)
				return;
			if (answered.ContainsKey(top))
			{
				// A dialog still open well after its answer is stuck: it is closed, and counted.
				if (DateTime.Now - answered[top] > TimeSpan.FromSeconds(5))
				{
					Unexpected.Add("left open: " + Text(top));
					top.Close();
				}
				return;
			}
			answered[top] = DateTime.Now;
			top.VisibleChanged += delegate { answered.Remove(top); };
			if (answers.Count == 0 || !answers.Peek().Key(top))
			{
				Unexpected.Add(top.GetType().Name + ": " + Text(top));
				top.Close();
				return;
			}
			Action<Form> act = answers.Dequeue().Value;
			top.BeginInvoke((MethodInvoker)delegate
			{
				try
				{
					act(top);
				}
				catch (Exception ex)
				{
					Unexpected.Add(ex.ToString());
					top.Close();
				}
			});
		}

		protected void Answer<T>(Action<T> act) where T : Form
		{
			answers.Enqueue(new Answer(f => f is T, f => act((T)f)));
		}

		// The message is kept in Messages; the box is answered with the button of that text.
		protected void AnswerMessage(string button)
		{
			answers.Enqueue(new Answer(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				Messages.Add(Text(f));
				Press(f, button);
			}));
		}

		// Types the path into the dialog, which opens in the path's folder, and confirms it with the
		// button of that text.
		protected void AnswerFile(object dialog, string path, string button)
		{
			((FileDialog)dialog).InitialDirectory = Path.GetDirectoryName(path);
			answers.Enqueue(new Answer(f => f.Text == "Open" || f.Text == "Save As", f =>
			{
				foreach (ComboBox box in f.Controls.OfType<ComboBox>().Where(c => c.DropDownStyle == ComboBoxStyle.DropDown))
					box.Text = path;
				foreach (ListView files in All(f).OfType<ListView>())
					files.SelectedItems.Clear();
				Press(f, button);
			}));
		}

		private static string Text(Form form)
		{
			FieldInfo text = form.GetType().GetField("msgbox_text", Members);
			return text == null ? form.Text : (string)text.GetValue(form);
		}

		protected static IEnumerable<Control> All(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}

		protected static void Press(Control form, string button)
		{
			All(form).OfType<Button>().First(b => b.Text == button).PerformClick();
		}

		protected static object Get(object target, string field)
		{
			return target.GetType().GetField(field, Members).GetValue(target);
		}

		protected static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, Members).Invoke(target, args);
		}

		// Runs an event handler of the program, as the control it is wired to does.
		protected static void Handle(object target, string handler)
		{
			Call(target, handler, null, EventArgs.Empty);
		}

		protected static void Pump()
		{
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		protected static void Until(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		protected string Page(string name, string title, string body)
		{
			string path = Path.Combine(Dir, name);
			File.WriteAllText(path, "<html><head><title>" + title + "</title></head><body>" + body + "</body></html>");
			return path;
		}

		// Types the address into the address box and presses Enter; waits for the new tab's page.
		protected IEWindow Type(string address)
		{
			Main.fc_url.Text = address;
			Call(Main, "fc_url_KeyPress", Main.fc_url, new KeyPressEventArgs('\r'));
			IEWindow ie = (IEWindow)Main.dp_main.ActiveDocument;
			Until(() => ie.Tag != null);
			return ie;
		}

		protected static LinkLabel Link(IEWindow ie, string text)
		{
			return All(ie.b_oa).OfType<LinkLabel>().Single(l => l.Text == text);
		}

		protected static void Follow(LinkLabel link)
		{
			Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
		}

		protected IEnumerable<T> Contents<T>()
		{
			return ((IEnumerable)Main.dp_main.Contents).OfType<T>();
		}

		protected static string[] Texts(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
		}
	}
}
