using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

// Every test uses the one HSK.sdf beside HSKCards.exe.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HSKCards.Tests
{
	/// <summary>
	/// Each test starts from a fresh HSK.sdf, made from HSK.sql, and drives the form as the entry
	/// point creates it.
	/// </summary>
	public abstract class FormTest : IDisposable
	{
		private static readonly string folder = AppDomain.CurrentDomain.BaseDirectory;
		protected HSKCards form;

		protected FormTest()
		{
			File.Delete(Path.Combine(folder, "HSK.sdf"));
			Sql(File.ReadAllText(Path.Combine(folder, "HSK.sql")));
		}

		protected void Start()
		{
			form = new HSKCards();
			form.Show();
		}

		public void Dispose()
		{
			if (form != null && form.Visible)
				form.Close();
		}

		protected static string Sql(string sql)
		{
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, "HSK.sdf")))
			{
				conn.Open();
				using (SqliteCommand comm = new SqliteCommand(sql, conn))
					return Convert.ToString(comm.ExecuteScalar());
			}
		}

		protected T Get<T>(string name)
		{
			return (T) typeof(HSKCards).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		protected int ID { get { return Get<int>("ID"); } }

		// A key as KeyPreview hands it to the form first.
		protected void Key(Keys key)
		{
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(key) });
		}

		// Runs click, and answers the dialog that it opens.
		protected void Answer(Action click, Action<Form> answer)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
				if (dialog != form)
				{
					timer.Stop();
					answer(dialog);
				}
			};
			timer.Start();
			click();
			timer.Dispose();
		}
	}
}
