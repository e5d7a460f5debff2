/*
 * Checks the marks a card can carry, known, study list and amend, each toggled by its button and
 * saved in entries. The title reads '#level - known/total', so '#1 - 3/4' is three of level 1's
 * four cards known. Two tests answer a confirmation dialog through Answer, and one checks that the
 * level bar keeps each level's shuffle, hide known and script options in its own Settings row.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace HSKCards.Tests
{
	public class MarkTests : FormTest
	{
		[Fact]
		public void KnownFollowsTheTitleAndHideKnownWhenAllAreKnown()
		{
			Sql("UPDATE entries SET known = 1 WHERE ID IN (1, 2, 3)");
			Start();
			Assert.Equal("#1 - 3/4", form.Text);
			// Only card 4 is unknown, so it is shown, and marking it known fills the level.
			Get<Button>("MarkKnown").PerformClick();
			Assert.Equal("True", Sql("SELECT known FROM entries WHERE ID = 4"));
			Assert.Equal("#1 - 4/4", form.Text);
			MenuItem hideKnown = Get<MenuItem>("hideKnownMenuItem");
			// With every card known, hide known is unchecked and disabled, and stays so after
			// reopening.
			Assert.False(hideKnown.Checked || hideKnown.Enabled);
			form.Close();

			Start();
			hideKnown = Get<MenuItem>("hideKnownMenuItem");
			Assert.False(hideKnown.Checked || hideKnown.Enabled);
			// Pressing known on a known card unmarks it, which enables hide known again.
			Get<Button>("MarkKnown").PerformClick();
			Assert.Equal("False", Sql("SELECT known FROM entries WHERE ID = " + ID));
			Assert.Equal("#1 - 3/4", form.Text);
			Assert.True(hideKnown.Enabled);
		}

		[Fact]
		public void ClearKnownListAsksFirst()
		{
			// The title counts four of four, so card 5 lies outside level 1; it is the one mark
			// left after clearing, as clearing covers only the current level.
			Sql("UPDATE entries SET known = 1 WHERE ID IN (1, 2, 3, 4, 5)");
			Start();
			MenuItem clear = Get<MenuItem>("clearKnownListMenuItem");
			// No leaves the known marks as they were; Yes clears them.
			Answer(clear.PerformClick, dialog => dialog.DialogResult = DialogResult.No);
			Assert.Equal("#1 - 4/4", form.Text);
			Answer(clear.PerformClick, dialog => dialog.DialogResult = DialogResult.Yes);
			Assert.Equal("#1 - 0/4", form.Text);
			Assert.Equal("1", Sql("SELECT COUNT(*) FROM entries WHERE known = 1"));
			Assert.True(Get<MenuItem>("hideKnownMenuItem").Enabled);
		}

		[Fact]
		public void StudyListAndStudyMode()
		{
			Start();
			int word = ID;
			Button plistbutton = Get<Button>("plistbutton");
			// The study list button is disabled while the list is empty and shows the number of
			// listed words.
			Assert.False(plistbutton.Enabled);
			Get<Button>("addToList").PerformClick();
			Assert.Equal("True", Sql("SELECT studylist FROM entries WHERE ID = " + word));
			Assert.Equal("1", plistbutton.Text);
			plistbutton.PerformClick();
			// Highlight marks study mode; there, with shuffle off, two Right presses come back to
			// the one listed word.
			Assert.Equal(SystemColors.Highlight, plistbutton.BackColor);
			Get<MenuItem>("shuffleMenuItem").PerformClick();
			Key(Keys.Right);
			Key(Keys.Right);
			Assert.Equal(word, ID);
			Get<Button>("addToList").PerformClick();
			Assert.Equal("False", Sql("SELECT studylist FROM entries WHERE ID = " + word));
			Assert.Equal("0", plistbutton.Text);
			// Removing the last word empties the list, which disables the button and ends study
			// mode.
			Assert.False(plistbutton.Enabled);
			Assert.Equal(SystemColors.Control, plistbutton.BackColor);
		}

		[Fact]
		public void AmendMarksAndUnmarks()
		{
			Start();
			Get<Button>("amendButton").PerformClick();
			Assert.Equal("True", Sql("SELECT amend FROM entries WHERE ID = " + ID));
			Get<Button>("amendButton").PerformClick();
			Assert.Equal("False", Sql("SELECT amend FROM entries WHERE ID = " + ID));
		}

		[Fact]
		public void LevelBarKeepsEachLevelsOptions()
		{
			// Cards 5 and 6 are listed and 7 is known, and the title and button text after the
			// move show all three in level 2.
			Sql("UPDATE entries SET studylist = 1 WHERE ID IN (5, 6); UPDATE entries SET known = 1 WHERE ID = 7");
			Start();
			Get<MenuItem>("shuffleMenuItem").PerformClick();
			Get<MenuItem>("hideKnownMenuItem").PerformClick();
			Get<Button>("tradbutton").PerformClick();
			TrackBar trackBar1 = Get<TrackBar>("trackBar1");
			trackBar1.Value = 2;
			// Row 1 keeps level 1's options in the order trad, hide known, shuffle, hide known
			// enabled: the clicks turned shuffle and hide known off and traditional on.
			Assert.Equal("1001", Sql("SELECT trad || hideknown || shuffle || hideknownenabled FROM Settings WHERE id = 1"));
			Assert.Equal("#2 - 1/4", form.Text);
			Assert.Equal("2", Get<Button>("plistbutton").Text);
			Assert.Equal("2", Sql("SELECT collection FROM entries WHERE ID = " + ID));
			// Level 2 keeps its own options: shuffle and hide known on, simplified script.
			Assert.True(Get<MenuItem>("shuffleMenuItem").Checked && Get<MenuItem>("hideKnownMenuItem").Checked);
			Assert.Equal("简体", Get<Button>("tradbutton").Text);
			// Back at level 1, the options saved in row 1 return.
			trackBar1.Value = 1;
			Assert.False(Get<MenuItem>("shuffleMenuItem").Checked || Get<MenuItem>("hideKnownMenuItem").Checked);
			Assert.Equal("繁體", Get<Button>("tradbutton").Text);
			Assert.Equal("#1 - 0/4", form.Text);
		}

		[Fact]
		public void HideKnownToggleIsFollowedByTheNextCard()
		{
			Sql("UPDATE entries SET known = 1 WHERE ID IN (1, 2, 3)");
			Start();
			MenuItem hideKnown = Get<MenuItem>("hideKnownMenuItem");
			Get<MenuItem>("shuffleMenuItem").PerformClick();
			// Shuffle and hide known both start checked, so each click turns its item off.
			Assert.False(Get<MenuItem>("shuffleMenuItem").Checked);
			hideKnown.PerformClick();
			Assert.False(hideKnown.Checked);
			Key(Keys.Right);
			// With hide known off, known cards come through, so the card after 4 is one of 1 to 3.
			Assert.NotEqual(4, ID);
			hideKnown.PerformClick();
			// Hide known back on leaves only card 4 to show.
			Key(Keys.Right);
			Assert.Equal(4, ID);
		}

		[Fact]
		public void ClearStudyListAsksFirstAndLeavesStudyMode()
		{
			// Card 5 is listed but outside level 1, so the count reads 2 and it stays listed after
			// clearing.
			Sql("UPDATE entries SET studylist = 1 WHERE ID IN (1, 2, 5)");
			Start();
			Button plistbutton = Get<Button>("plistbutton");
			plistbutton.PerformClick();
			MenuItem clear = Get<MenuItem>("clearStudyListMenuItem");
			Answer(clear.PerformClick, dialog => dialog.DialogResult = DialogResult.No);
			Assert.Equal("2", plistbutton.Text);
			Assert.Equal(SystemColors.Highlight, plistbutton.BackColor);
			Answer(clear.PerformClick, dialog => dialog.DialogResult = DialogResult.Yes);
			Assert.Equal("0", plistbutton.Text);
			Assert.Equal(SystemColors.Control, plistbutton.BackColor);
			Assert.Equal("1", Sql("SELECT COUNT(*) FROM entries WHERE studylist = 1"));
		}
	}
}
