/*
 * Runs a flash-card form over a SQL Server Compact database kept beside the program. It draws one
 * entry at a time from the entries table for the level chosen on trackBar1 and shows its
 * characters on the front button. Pinyin and English appear when either text box is tapped or
 * Return is pressed. Each level setup calls SetTitleBarCounter, saveSettings, restoreSettings and
 * generate_New_Entry in that order, saving the options of the level being left and loading those
 * of the new one from the Settings table. The known, study and amend buttons toggle flags in the
 * database, and each button's empty or non-empty Text is its current state. All methods share one
 * open connection and the comm and result fields; on closing, the form records known counts per
 * level in Progress and stores the current level for the next start.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Text;

namespace HSKCards
{
	public class HSKCards : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Button front;
		private System.Windows.Forms.Button tradbutton;
		private System.Windows.Forms.MenuItem previous;
		private System.Windows.Forms.Button plistbutton;
		private System.Windows.Forms.TextBox textBoxPinyin;
		private System.Windows.Forms.TextBox textBoxEnglish;
		private System.Windows.Forms.Button MarkKnown;
		private System.Windows.Forms.Button addToList;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Button amendButton;
		private System.Windows.Forms.MenuItem clearStudyListMenuItem;
		private System.Windows.Forms.MenuItem menuItemShowRelated;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.MenuItem hideKnownMenuItem;
		private System.Windows.Forms.MenuItem shuffleMenuItem;
		private System.Windows.Forms.MenuItem clearKnownListMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		/// <summary>
		/// One command field and one reader field are reused across methods; a method must be done
		/// with result before it calls another that queries.
		/// </summary>
		private SqlCeConnection conn;
		private SqlCeCommand comm;
		private SqlCeDataReader result;
		/// <summary>
		/// Key of the entry on the card; generateID pushes it onto previousstack before replacing
		/// it, and the Previous handlers pop it back.
		/// </summary>
		private int ID;
		/// <summary>
		/// Columns of the current entry as read by getandDisplayEntry; the back text and the script
		/// toggle use them without querying again.
		/// </summary>
		private string traditional,simplified,pinyin,english,pos;
		private int level;
		private bool studylist,known,amend;
		private short viewcount;
		private DateTime lastview; 
		/// <summary>
		/// Loaded by SetTitleBarCounter, then kept in step by MarkKnown_Click so the title changes
		/// without another query.
		/// </summary>
		private int knownwordcount,totalwordcount;
		/// <summary>
		/// p follows the highlight of plistbutton and is what saveSettings stores, while generateID
		/// tests the button colour itself; trad picks traditional over simplified characters for
		/// the front.
		/// </summary>
		private bool p,trad;
		/// <summary>
		/// Level whose Settings row saveSettings writes; it lags one change behind trackBar1.Value
		/// so the options of the level being left are the ones saved.
		/// </summary>
		private int previousTrackBar;
		private Stack previousstack;
		/// <summary>
		/// Study-list entries in the current level, shown as plistbutton's label; at zero,
		/// study-list mode is turned off.
		/// </summary>
		private int studylistcount;
		private IContainer components;
		private string programpath;

		[DllImport("coredll.dll")]
		private static extern int AddFontResource(string lpszFilename);
		[DllImport("coredll.dll")]
		static extern bool RemoveFontResource(string lpFileName);
	
		
		public HSKCards()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// CodeBase gives the executable's location, so the fonts and the database file are
			// looked up in the program's own folder.
			programpath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);

			// load font
			AddFontResource(programpath + "\\mingliu.ttf");
			AddFontResource(programpath + "\\arial.ttf");
			// The font files are registered above before any control is given these families.
			front.Font = new Font("PMingLiUCustom", 36, FontStyle.Regular);
			textBoxPinyin.Font = new System.Drawing.Font("Arial", 20, FontStyle.Regular);
			textBoxEnglish.Font = new System.Drawing.Font("Tahoma", 12, FontStyle.Regular);
			tradbutton.Font = new System.Drawing.Font("PMingLiUCustom", 12, FontStyle.Regular);
			
			// database connection
			conn=new SqlCeConnection("Data Source='" + programpath + @"\HSK.sdf'; Max Buffer Size=2048;");
			// The connection stays open for the form's lifetime and is closed at the end of
			// HSKCards_Closing.
			conn.Open();

			// 10 is only the initial capacity; the stack grows as cards are drawn and shrinks only
			// when Previous pops.
			previousstack = new Stack(10);
			// ID = 1 seeds the first push onto previousstack, which the trackBar1.Value
			// assignment below makes when it raises ValueChanged.
            ID = 1;

			// Restore Settings
			comm = new SqlCeCommand();
			comm.Connection=conn;
			// Settings row 0 holds the level in use at the last close, written by
			// HSKCards_Closing.
			comm.CommandText = "SELECT collection FROM Settings where id = 0";
			result = comm.ExecuteReader();
			result.Read();
			// No Settings row has ID -1, so the first level setup saves nothing over the
			// restored level's options before restoreSettings reads them.
			previousTrackBar = -1;
			// Raises ValueChanged whenever the stored level differs from the designer default of
			// 1.
			trackBar1.Value = result.GetInt16(0);
			comm.Dispose();
			result.Close();

			// Runs the level setup even when the restored level is 1 and ValueChanged did not
			// fire.
			trackBar1_ValueChanged(new object(), new EventArgs());
			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		// set the title bar counter
		private void SetTitleBarCounter()
		{
			comm = new SqlCeCommand();
			comm.Connection=conn;
			// COUNT(known) counts rows whose known value is not null, limited here to known words
			// of the current level.
			comm.CommandText = "SELECT COUNT(known) FROM entries WHERE (known = 1 and collection = "+trackBar1.Value+")";
			result = comm.ExecuteReader();
			result.Read();
			knownwordcount = result.GetInt32(0);
			comm.Dispose();
			result.Close();

			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "SELECT COUNT(known) FROM entries WHERE (collection = "+trackBar1.Value+")";
			result = comm.ExecuteReader();
			result.Read();
			totalwordcount = result.GetInt32(0);
			comm.Dispose();
			result.Close();

			// Title format is #level - known/total, e.g. "#3 - 12/150"; MarkKnown_Click rebuilds
			// the same string.
			Text = "#" + trackBar1.Value + " - " + knownwordcount + "/" + totalwordcount;
		}
		
		private void generate_New_Entry()
		{ 
			// The outgoing ID reaches previousstack inside generateID, before the new ID is
			// chosen.
			generateID();
			getandDisplayEntry();
		}
	
		private void generateID()
		{
			// Pushed before ID is replaced, so Previous returns to the card being left.
			previousstack.Push(ID);
			if(previous.Enabled==false)
				previous.Enabled=true;
			// A highlighted plistbutton means study-list mode: only entries of this level flagged
			// for study are drawn.
			if(plistbutton.BackColor == System.Drawing.SystemColors.Highlight )
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "SELECT  TOP (1) ID from entries where studylist = 1 ";
				comm.CommandText = comm.CommandText + " and collection = "+trackBar1.Value;
				// NEWID() orders rows randomly; otherwise the least recently viewed entry wins,
				// and because getandDisplayEntry stamps lastview with the current time, repeated
				// picks cycle through the whole set.
				if(shuffleMenuItem.Checked)
					comm.CommandText +=	" ORDER BY NEWID()";
				else
					comm.CommandText +=	" Order By lastview asc ";
				result = comm.ExecuteReader();
				result.Read();
				ID = result.GetInt32(0);
				comm.Dispose();
				result.Close();

			}
			else
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				StringBuilder cmd = new StringBuilder("SELECT  TOP (1) ID FROM entries WHERE ");
				cmd.Append(" collection = " + trackBar1.Value);
				// MarkKnown_Click and restoreSettings uncheck this once every word of the level is
				// known, because the known = 0 filter would then match no row.
				if (hideKnownMenuItem.Checked)
				{
					cmd.Append(" and known = 0 ");
				}
				if (shuffleMenuItem.Checked)
				{
					cmd.Append(" ORDER BY NEWID()");
				}
				else
				{
					cmd.Append(" Order By lastview asc ");
				}
				comm.CommandText = cmd.ToString();
				result = comm.ExecuteReader();
				result.Read();
				ID = result.GetInt32(0);
				comm.Dispose();
				result.Close();
			}
		}
		
		/// <summary>
		/// Loads the row for ID, stamps it as viewed and redraws the flags and the front; the back
		/// stays blank until setText runs.
		/// </summary>
		private void getandDisplayEntry()
		{
			// get entry
			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "Select * from entries where ID = "+ID;
			result = comm.ExecuteReader();
			result.Read();
			// Columns are read by position: ordinals 1 to 11 are traditional, simplified, pinyin,
			// english, pos, level, studylist, known, amend, viewcount and lastview.
			traditional = result.GetString(1);
			simplified = result.GetString(2);
			pinyin = result.GetString(3);
			english = result.GetString(4);
			pos = result.GetString(5);
			level = result.GetInt32(6);
			studylist = result.GetBoolean(7);
			known = result.GetBoolean(8); 
			amend = result.GetBoolean(9);
			viewcount = result.GetInt16(10);
			lastview = result.GetDateTime(11);
			result.Close();
			comm.Dispose();
			
			// update viewcount and lastview
			comm = new SqlCeCommand();
			comm.Connection=conn;
			// viewcount is incremented before it is written; the new lastview moves this entry to
			// the back of the lastview ordering in generateID.
			comm.CommandText = "UPDATE entries SET viewcount =" + (++viewcount) + ", lastview ='"+DateTime.Now.ToShortDateString()+" "+DateTime.Now.ToShortTimeString()+"' WHERE (ID = "+ID+")";
			comm.ExecuteNonQuery();
			comm.Dispose();

			// studylist    
			if(! studylist)
			{
				// The button's Text doubles as its state: empty means not flagged, which is what
				// addToList_Click tests.
				addToList.Text="";
				addToList.BackColor=System.Drawing.SystemColors.Control;
			}
			else
			{
				addToList.Text="Study";
				addToList.BackColor=System.Drawing.SystemColors.Highlight;
			}
			// known
			if( ! known)
			{
				MarkKnown.Text="";
				MarkKnown.BackColor=System.Drawing.SystemColors.Control; 
			}
			else
			{
				MarkKnown.Text="Known";
				MarkKnown.BackColor=System.Drawing.SystemColors.Highlight;
			}
			// amend
			if( ! amend)
			{
				amendButton.Text="";
				amendButton.BackColor=System.Drawing.SystemColors.Control; 
			}
			else
			{
				amendButton.Text="Amend";
				amendButton.BackColor=System.Drawing.SystemColors.Highlight;
			}
			// simplified or traditional?
			if (trad)
				front.Text = traditional;
			else 
				front.Text = simplified;
			// clear text boxes
			clearText();

		}
		
		private void front_Click(object sender, System.EventArgs e) //front.click
		{
			generate_New_Entry();
		}
		
		/// <summary>
		/// Runs when either back text box gains focus: it fills in the back and hands focus to
		/// front, so a tap reveals the answer and the text boxes do not keep the cursor.
		/// </summary>
		private void back_GetFocus(object sender, System.EventArgs e) // back.get focus
		{
			setText();
			front.Focus();
		}

		private void clearText() // clear back
		{
			textBoxEnglish.Text="";
			textBoxPinyin.Text="";
		}

		private void setText() // set back
		{
			textBoxPinyin.Text = pinyin;
			textBoxEnglish.Text ="";
			// Part of speech, when present, prefixes the English: pos "n" and english "book" give
			// "n: book".
			if(pos.Length > 0)
				textBoxEnglish.Text += pos + ": ";
			textBoxEnglish.Text += english;
		}
		
		/// <summary>
		/// Swaps only the front of the current card; the choice lives on in trad, which
		/// saveSettings stores per level.
		/// </summary>
		private void tradbutton_Click(object sender, System.EventArgs e) // tradbutton.click
		{
			if(trad)
			{
				tradbutton.Text="简体";
				front.Text = simplified;
				trad = false;
			}
			else
			{
				tradbutton.Text="繁體";
				front.Text = traditional;
				trad = true; 
			}
		}
		
		private void previous_Click(object sender, System.EventArgs e) // previous.click
		{ 
			// getandDisplayEntry does not push, so stepping back uses up history; Previous is
			// disabled once the stack is empty, as Stack.Pop throws on an empty stack.
			ID = (int) previousstack.Pop();
			getandDisplayEntry();
			if(previousstack.Count == 0)
				previous.Enabled = false;
		}
		
		/// <summary>
		/// Toggles study-list mode; the colour is the flag generateID reads and p mirrors it for
		/// saving. The next card drawn follows the new mode.
		/// </summary>
		private void plistbutton_Click(object sender, System.EventArgs e) // plistbutton.click
		{
			if(plistbutton.BackColor == System.Drawing.SystemColors.Control)
			{
				plistbutton.BackColor = System.Drawing.SystemColors.Highlight;
				p=true;
			}
			else
			{
				plistbutton.BackColor = System.Drawing.SystemColors.Control;
				p=false;
			}
		}
		
		/// <summary>
		/// Empty Text means not yet known. Example: at 49/50, marking the last word gives 50/50 and
		/// disables hide known; unmarking any word enables it again.
		/// </summary>
		private void MarkKnown_Click(object sender, System.EventArgs e) // Known.click
		{
			if (MarkKnown.Text=="") 
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "UPDATE entries SET known = 1 WHERE (ID = "+ID+")";
				comm.ExecuteNonQuery();
				comm.Dispose();
				MarkKnown.Text="Known";
				MarkKnown.BackColor=System.Drawing.SystemColors.Highlight;
				knownwordcount++;

				// if all known, no further need for hide known option.
				if(knownwordcount == totalwordcount)
				{
					hideKnownMenuItem.Checked = false;
					hideKnownMenuItem.Enabled = false;
				}
				Text = "#" + trackBar1.Value + " - " + knownwordcount + "/" + totalwordcount; 
			}
			else
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "UPDATE entries SET known = 0 WHERE (ID = "+ID+")";
				comm.ExecuteNonQuery();
				comm.Dispose();
				MarkKnown.Text="";
				MarkKnown.BackColor=System.Drawing.SystemColors.Control;
				knownwordcount --;
				hideKnownMenuItem.Enabled = true;
				Text="#" + trackBar1.Value + " - " + knownwordcount + "/"+ totalwordcount;
			}
		}
		
		/// <summary>
		/// Keeps studylistcount in step with the database instead of recounting; dropping to zero
		/// leaves study-list mode, since the study query would then match no row.
		/// </summary>
		private void addToList_Click(object sender, System.EventArgs e)
		{
			if(addToList.Text == "")
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "UPDATE entries SET studylist = 1 WHERE (ID = "+ID+")";
				comm.ExecuteNonQuery();
				comm.Dispose();
				addToList.Text="Study";
				addToList.BackColor=System.Drawing.SystemColors.Highlight;
				studylistcount++;
				plistbutton.Text=studylistcount.ToString();
				plistbutton.Enabled=true;
			}
			else
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "UPDATE entries SET studylist = 0 WHERE (ID = "+ID+")";
				comm.ExecuteNonQuery();
				comm.Dispose();
				addToList.Text="";
				addToList.BackColor=System.Drawing.SystemColors.Control;
				studylistcount --;
				plistbutton.Text=studylistcount.ToString();
				if (studylistcount == 0)
				{
					plistbutton.Enabled=false;
					plistbutton.BackColor =System.Drawing.SystemColors.Control;
					p=false;
				}

			}
		}
		
		/// <summary>
		/// Toggles the amend flag for this entry; no counter or mode depends on it in this form.
		/// </summary>
		private void amendButton_Click(object sender, System.EventArgs e) // Amend.click
		{
			if(amendButton.Text == "")
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "UPDATE entries SET amend = 1 WHERE (ID = "+ID+")";
				comm.ExecuteNonQuery();
				comm.Dispose();
				amendButton.Text="Amend";
				amendButton.BackColor=System.Drawing.SystemColors.Highlight;
			}
			else
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "UPDATE entries SET amend = 0 WHERE (ID = "+ID+")";
				comm.ExecuteNonQuery();
				comm.Dispose();
				amendButton.Text="";
				amendButton.BackColor=System.Drawing.SystemColors.Control;
			}
		}
		
		private void clearStudyListMenuItem_Click(object sender, System.EventArgs e) // clear studylist
		{
			// Button2 makes No the default answer.
			DialogResult dr = MessageBox.Show("Delete all items from Study List?","Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (dr == DialogResult.Yes)
			{
				Cursor.Current = Cursors.WaitCursor;
				// p is cleared before the level setup below, because saveSettings writes it to
				// this level's row and restoreSettings reads it straight back.
				plistbutton.BackColor = System.Drawing.SystemColors.Control;
				p=false;
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "update entries set studylist = 0 where collection = "+trackBar1.Value;
				comm.ExecuteNonQuery();
				comm.Dispose();
				// Re-running the level setup recounts the study list, reloads the options and
				// draws a new card.
				trackBar1_ValueChanged(new Object(), new EventArgs());
				Cursor.Current = Cursors.Default;
			}     
		}
		
		private void clearKnownListMenuItem_Click(object sender, System.EventArgs e) // clear known words
		{
			DialogResult dr = MessageBox.Show("Delete all items from Known Words List?","Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (dr == DialogResult.Yes)
			{
				Cursor.Current = Cursors.WaitCursor;
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "update entries set known = 0 where collection = "+trackBar1.Value;
				comm.ExecuteNonQuery();
				comm.Dispose();
				// As when a word is unmarked, hide known is of use again.
				hideKnownMenuItem.Enabled = true;
				// Runs after the flag change for the same reason as in
				// clearStudyListMenuItem_Click; SetTitleBarCounter comes first, so the all-known
				// check sees zero known words.
				trackBar1_ValueChanged(new Object(), new EventArgs());
				Cursor.Current = Cursors.Default;
			}     
		}
		
		/// <summary>
		/// KeyPreview lets the form see keys first. Left repeats previous_Click only while Previous
		/// is enabled, Right draws a new card and Return reveals the back; Up and Down do nothing.
		/// </summary>
		private void HSKCards_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) // keyboard input
		{
			switch (e.KeyCode)
			{
				case Keys.Up:
					break;
				case Keys.Down:
					break;
				case Keys.Left:
					if(previous.Enabled)
					{
						ID = (int) previousstack.Pop();
						getandDisplayEntry();
						if(previousstack.Count == 0)
							previous.Enabled = false;
					}
					break;
				case Keys.Right:
					generate_New_Entry();
					break;
				case Keys.Return:
					setText();
					break;
				default:
					break;
			}
		}
		
		private void menuItemShowRelated_Click(object sender, System.EventArgs e) // show related words
		{
			// Passes the current entry's key, the shared open connection and the script choice;
			// ShowDialog blocks until the dialog closes, and the dialog is then released.
			Words words = new Words(ID, conn, trad);
			words.ShowDialog();
			words.Close();
			words.Dispose();
		}

        /// <summary>
        /// Counts come first so restoreSettings can check all-known; then the level being left is
        /// saved before the new level's options overwrite the controls. Moving from 3 to 5,
        /// saveSettings updates Settings row 3 and sets previousTrackBar to 5, and restoreSettings
        /// reads row 5.
        /// </summary>
        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            SetTitleBarCounter();
            saveSettings();
            restoreSettings();
            generate_New_Entry();
        }

		/// <summary>
		/// Reads the row for the current level by position, in the order saveSettings names them:
		/// p, trad, hide known, shuffle and whether hide known is enabled.
		/// </summary>
		private void restoreSettings()
		{
			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "SELECT * FROM Settings where id = " + trackBar1.Value;
			result = comm.ExecuteReader();
			result.Read();
			p = result.GetBoolean(1);
			trad = result.GetBoolean(2);
			hideKnownMenuItem.Checked = result.GetBoolean(4);
			shuffleMenuItem.Checked = result.GetBoolean(5);
			hideKnownMenuItem.Enabled = result.GetBoolean(6);
			comm.Dispose();
			result.Close();
			// if all known, no further need for hide known option, as in MarkKnown_Click. The row
			// may have been saved before the last word of the level was marked.
			if(knownwordcount == totalwordcount)
			{
				hideKnownMenuItem.Checked = false;
				hideKnownMenuItem.Enabled = false;
			}

			trackBar1.Enabled = true;

			// Redraws the controls from the loaded flags; above, only the fields were set.
			if(p)
				plistbutton.BackColor = System.Drawing.SystemColors.Highlight;
			else
				plistbutton.BackColor = System.Drawing.SystemColors.Control;
			if(trad)
				tradbutton.Text = "繁體";
			else
				tradbutton.Text = "简体";
			comm = new SqlCeCommand();
			comm.Connection=conn;
			// Recounted from the database so plistbutton's label and enabled state match the new
			// level.
			comm.CommandText = "SELECT COUNT(ID) FROM Entries where studylist = 1 and collection = " + trackBar1.Value;
			result = comm.ExecuteReader();
			result.Read();
			studylistcount = result.GetInt32(0);
			comm.Dispose();
			result.Close();
			plistbutton.Text = studylistcount.ToString();
			if (studylistcount == 0 )
				plistbutton.Enabled = false;
			else
				plistbutton.Enabled = true;
		}

		/// <summary>
		/// Convert.ToInt32 turns each bool into 1 or 0. With previousTrackBar at -1, as on the
		/// first setup, no row matches and nothing is written.
		/// </summary>
		private void saveSettings()
		{
			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "UPDATE Settings SET p  = " + Convert.ToInt32(p) + ", trad = " + Convert.ToInt32(trad) +  ", hideknown = "+ Convert.ToInt32(hideKnownMenuItem.Checked) + ", shuffle = " + Convert.ToInt32(shuffleMenuItem.Checked) + ", hideknownenabled = " + Convert.ToInt32(hideKnownMenuItem.Enabled) + " WHERE (ID = "+previousTrackBar+")";
			comm.ExecuteNonQuery();
			comm.Dispose();
			result.Close();
			// From here on the current level is the one the next call saves.
			previousTrackBar = trackBar1.Value; 
		}

		/// <summary>
		/// Shared by the hide-known and shuffle items; it flips whichever item was clicked, and the
		/// change applies from the next card drawn.
		/// </summary>
		private void hideKnownMenuItem_Click(object sender, System.EventArgs e)
		{
			if (((System.Windows.Forms.MenuItem)sender).Checked)
			{
				((System.Windows.Forms.MenuItem)sender).Checked = false;		
			}
			else
			{
				((System.Windows.Forms.MenuItem)sender).Checked = true;
			}
		}
		
		/// <summary>
		/// Snapshots progress, releases the fonts, saves options and the level, then closes the
		/// connection.
		/// </summary>
		private void HSKCards_Closing(object sender, System.ComponentModel.CancelEventArgs e) // Cleanup on exit
		{        
			// save progress
			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "SELECT collection, COUNT(known) FROM entries WHERE (known = 1) GROUP BY collection";
			result = comm.ExecuteReader();
			comm.Dispose();
			// known words by collection, 0 where a collection has none
			int[] knownbycollection = new int[10];
			// Each row gives a collection number and its known count, stored at that index.
			while (result.Read())
				knownbycollection[result.GetInt16(0)] = result.GetInt32(1);
			
			comm = new SqlCeCommand();
			comm.Connection=conn;
			// One Progress row per day, matched on the short date string; the lookup and the
			// insert build the date the same way, so a second close on the same day updates that
			// row.
			comm.CommandText = "SELECT COUNT(l1) FROM Progress WHERE (Date = '" + DateTime.Now.ToShortDateString() + "')";
			SqlCeDataReader result2 = comm.ExecuteReader();
			comm.Dispose();
			result2.Read();
			if (result2.GetInt32(0)==0)
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				// One value per collection, 1 to 9, in the order of l1 to l9.
				comm.CommandText = "INSERT INTO Progress (Date, l1, l2, l3, l4, l5, l6, l7, l8, l9) VALUES ('" + DateTime.Now.ToShortDateString()+"'";
				for (int l = 1; l <= 9; l++)
				{ 
					// Example: 120 known in level 1 and 40 in level 3 give VALUES ('date', 120, 0,
					// 40, 0, 0, 0, 0, 0, 0).
					comm.CommandText +=  ", " + knownbycollection[l];
				}
				comm.CommandText += ")";
				comm.ExecuteNonQuery();
				comm.Dispose();
			}
			else
			{
				comm = new SqlCeCommand();
				comm.Connection=conn;
				comm.CommandText = "UPDATE Progress SET ";
				for (int l = 1; l <= 9; l++)
				{
					comm.CommandText += "l" + l ;
					comm.CommandText += " = " + knownbycollection[l]+",";
				}
				// Strips the trailing comma the loop leaves after the l9 value.
				comm.CommandText = comm.CommandText.Remove(comm.CommandText.Length - 1, 1);
				comm.CommandText += " WHERE (Date = '" + DateTime.Now.ToShortDateString() + "')";
				comm.ExecuteNonQuery();
				comm.Dispose();
			}
			// result stays open during the Progress queries and is closed only here.
			result2.Close();
			result.Close();

			// unload font
			RemoveFontResource(programpath + "\\mingliu.ttf");
            // Releases the fonts registered in the constructor.
            RemoveFontResource(programpath + "\\arial.ttf");

			// save settings
			saveSettings();
			// saveSettings above stores the current level's options, since previousTrackBar equals
			// the current level; row 0 then records the level itself for the next start.
			comm = new SqlCeCommand();
			comm.Connection=conn;
			comm.CommandText = "UPDATE Settings SET collection = " + trackBar1.Value + " WHERE (ID = 0)";
			comm.ExecuteNonQuery();
			comm.Dispose();    

			// close database connection
			conn.Close();
		}

		/// <summary>
		/// Designer layout: shuffleMenuItem shares hideKnownMenuItem_Click, both text boxes share
		/// back_GetFocus, and trackBar1 runs from 1 to 9 starting at 1, which is why the
		/// constructor calls the level setup itself.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.previous = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.clearKnownListMenuItem = new System.Windows.Forms.MenuItem();
            this.clearStudyListMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.hideKnownMenuItem = new System.Windows.Forms.MenuItem();
            this.shuffleMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemShowRelated = new System.Windows.Forms.MenuItem();
            this.front = new System.Windows.Forms.Button();
            this.tradbutton = new System.Windows.Forms.Button();
            this.plistbutton = new System.Windows.Forms.Button();
            this.textBoxPinyin = new System.Windows.Forms.TextBox();
            this.textBoxEnglish = new System.Windows.Forms.TextBox();
            this.MarkKnown = new System.Windows.Forms.Button();
            this.addToList = new System.Windows.Forms.Button();
            this.amendButton = new System.Windows.Forms.Button();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.previous);
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // previous
            // 
            this.previous.Text = "Previous";
            this.previous.Click += new System.EventHandler(this.previous_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.clearKnownListMenuItem);
            this.menuItem1.MenuItems.Add(this.clearStudyListMenuItem);
            this.menuItem1.MenuItems.Add(this.menuItem2);
            this.menuItem1.MenuItems.Add(this.hideKnownMenuItem);
            this.menuItem1.MenuItems.Add(this.shuffleMenuItem);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.MenuItems.Add(this.menuItemShowRelated);
            this.menuItem1.Text = "Menu";
            // 
            // clearKnownListMenuItem
            // 
            this.clearKnownListMenuItem.Text = "Clear Known List";
            this.clearKnownListMenuItem.Click += new System.EventHandler(this.clearKnownListMenuItem_Click);
            // 
            // clearStudyListMenuItem
            // 
            this.clearStudyListMenuItem.Text = "Clear Study List";
            this.clearStudyListMenuItem.Click += new System.EventHandler(this.clearStudyListMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = false;
            this.menuItem2.Text = " ";
            // 
            // hideKnownMenuItem
            // 
            this.hideKnownMenuItem.Checked = true;
            this.hideKnownMenuItem.Text = "Hide Known Words";
            this.hideKnownMenuItem.Click += new System.EventHandler(this.hideKnownMenuItem_Click);
            // 
            // shuffleMenuItem
            // 
            this.shuffleMenuItem.Checked = true;
            this.shuffleMenuItem.Text = "Shuffle Cards";
            this.shuffleMenuItem.Click += new System.EventHandler(this.hideKnownMenuItem_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Enabled = false;
            this.menuItem3.Text = " ";
            // 
            // menuItemShowRelated
            // 
            this.menuItemShowRelated.Text = "Show Related";
            this.menuItemShowRelated.Click += new System.EventHandler(this.menuItemShowRelated_Click);
            // 
            // front
            // 
            this.front.Location = new System.Drawing.Point(3, 3);
            this.front.Name = "front";
            this.front.Size = new System.Drawing.Size(234, 93);
            this.front.TabIndex = 1;
            this.front.Click += new System.EventHandler(this.front_Click);
            // 
            // tradbutton
            // 
            this.tradbutton.Location = new System.Drawing.Point(192, 100);
            this.tradbutton.Name = "tradbutton";
            this.tradbutton.Size = new System.Drawing.Size(45, 30);
            this.tradbutton.TabIndex = 7;
            this.tradbutton.Text = "繁體";
            this.tradbutton.Click += new System.EventHandler(this.tradbutton_Click);
            // 
            // plistbutton
            // 
            this.plistbutton.Location = new System.Drawing.Point(154, 100);
            this.plistbutton.Name = "plistbutton";
            this.plistbutton.Size = new System.Drawing.Size(32, 30);
            this.plistbutton.TabIndex = 8;
            this.plistbutton.Text = "P";
            this.plistbutton.Click += new System.EventHandler(this.plistbutton_Click);
            // 
            // textBoxPinyin
            // 
            this.textBoxPinyin.Location = new System.Drawing.Point(0, 134);
            this.textBoxPinyin.Multiline = true;
            this.textBoxPinyin.Name = "textBoxPinyin";
            this.textBoxPinyin.Size = new System.Drawing.Size(240, 64);
            this.textBoxPinyin.TabIndex = 10;
            this.textBoxPinyin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxPinyin.GotFocus += new System.EventHandler(this.back_GetFocus);
            // 
            // textBoxEnglish
            // 
            this.textBoxEnglish.Location = new System.Drawing.Point(0, 219);
            this.textBoxEnglish.Multiline = true;
            this.textBoxEnglish.Name = "textBoxEnglish";
            this.textBoxEnglish.Size = new System.Drawing.Size(240, 48);
            this.textBoxEnglish.TabIndex = 11;
            this.textBoxEnglish.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxEnglish.GotFocus += new System.EventHandler(this.back_GetFocus);
            // 
            // MarkKnown
            // 
            this.MarkKnown.Location = new System.Drawing.Point(160, 196);
            this.MarkKnown.Name = "MarkKnown";
            this.MarkKnown.Size = new System.Drawing.Size(80, 24);
            this.MarkKnown.TabIndex = 14;
            this.MarkKnown.Click += new System.EventHandler(this.MarkKnown_Click);
            // 
            // addToList
            // 
            this.addToList.Location = new System.Drawing.Point(0, 196);
            this.addToList.Name = "addToList";
            this.addToList.Size = new System.Drawing.Size(81, 24);
            this.addToList.TabIndex = 16;
            this.addToList.Click += new System.EventHandler(this.addToList_Click);
            // 
            // amendButton
            // 
            this.amendButton.Location = new System.Drawing.Point(80, 196);
            this.amendButton.Name = "amendButton";
            this.amendButton.Size = new System.Drawing.Size(81, 24);
            this.amendButton.TabIndex = 18;
            this.amendButton.Click += new System.EventHandler(this.amendButton_Click);
            // 
            // trackBar1
            // 
            this.trackBar1.LargeChange = 1;
            this.trackBar1.Location = new System.Drawing.Point(3, 100);
            this.trackBar1.Maximum = 9;
            this.trackBar1.Minimum = 1;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(145, 30);
            this.trackBar1.TabIndex = 19;
            this.trackBar1.Value = 1;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // HSKCards
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.amendButton);
            this.Controls.Add(this.addToList);
            this.Controls.Add(this.MarkKnown);
            this.Controls.Add(this.textBoxEnglish);
            this.Controls.Add(this.textBoxPinyin);
            this.Controls.Add(this.plistbutton);
            this.Controls.Add(this.tradbutton);
            this.Controls.Add(this.front);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "HSKCards";
            this.Text = "HSK FlashCards";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.HSKCards_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HSKCards_KeyDown);
            this.ResumeLayout(false);

        }
	}
}
