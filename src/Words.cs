using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace HSKCards
{
	/// <summary>
	/// Lists the related words of a card: every other entry whose simplified or traditional form
	/// shares a character with it, in the script the card is shown in, with pinyin and English.
	/// </summary>
	public class Words : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox listBoxWords;
		private System.Windows.Forms.Button okButton;
		private SqlCeCommand comm;
		private SqlCeDataReader result;

		public Words(int ID, SqlCeConnection conn, bool trad)
		{
			InitializeComponent();

			// the card's own characters, both forms
			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "SELECT traditional, simplified FROM entries WHERE ID = @id";
			comm.Parameters.AddWithValue("@id", ID);
			result = comm.ExecuteReader();
			result.Read();
			string characters = result.GetString(0) + result.GetString(1);
			comm.Dispose();
			result.Close();

			// For example, 学生 lists 学习 and 医生.
			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "SELECT traditional, simplified, pinyin, english FROM entries WHERE ID <> @id AND (1 = 0";
			comm.Parameters.AddWithValue("@id", ID);
			for (int i = 0; i < characters.Length; i++)
			{
				// a character that both forms share is asked for once
				if (characters.IndexOf(characters[i]) < i)
					continue;
				comm.CommandText += " OR simplified LIKE @c" + i + " OR traditional LIKE @c" + i;
				comm.Parameters.AddWithValue("@c" + i, "%" + characters[i] + "%");
			}
			comm.CommandText += ") ORDER BY ID";
			result = comm.ExecuteReader();
			while (result.Read())
				listBoxWords.Items.Add((trad ? result.GetString(0) : result.GetString(1)) + "  " + result.GetString(2) + "  " + result.GetString(3));
			comm.Dispose();
			result.Close();
		}

		private void InitializeComponent()
		{
			this.listBoxWords = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxWords
			// 
			this.listBoxWords.Location = new System.Drawing.Point(0, 0);
			this.listBoxWords.Name = "listBoxWords";
			this.listBoxWords.Size = new System.Drawing.Size(240, 236);
			this.listBoxWords.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(160, 240);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 24);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			// 
			// Words
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.listBoxWords);
			this.Name = "Words";
			this.Text = "Related Words";
			this.ResumeLayout(false);
		}
	}
}
