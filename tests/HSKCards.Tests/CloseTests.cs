/*
 * Checks what closing the form writes: one Progress row per day with each level's known count, and
 * the last level and script in Settings.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace HSKCards.Tests
{
	public class CloseTests : FormTest
	{
		/// <summary>
		/// Joins today's nine level counts, so two known at level 1 and one at level 3 read
		/// '201000000'.
		/// </summary>
		private const string known = "SELECT l1 || l2 || l3 || l4 || l5 || l6 || l7 || l8 || l9 FROM Progress WHERE date(Date) = date('now', 'localtime')";

		[Fact]
		public void SavesTodaysProgressOnceAndTheLevel()
		{
			Sql("UPDATE entries SET known = 1 WHERE ID IN (1, 2, 9)");
			Start();
			Get<TrackBar>("trackBar1").Value = 3;
			Get<Button>("tradbutton").PerformClick();
			form.Close();
			Assert.Equal("201000000", Sql(known));
			Assert.Equal("3", Sql("SELECT collection FROM Settings WHERE id = 0"));

			Start();
			Assert.Equal("#3 - 1/4", form.Text);
			Assert.Equal("繁體", Get<Button>("tradbutton").Text);
			Get<Button>("MarkKnown").PerformClick();
			form.Close();
			Assert.Equal("202000000", Sql(known));
			// The second close updates today's row rather than adding one.
			Assert.Equal("1", Sql("SELECT COUNT(*) FROM Progress"));
		}

		[Fact]
		public void ClosesTwiceWithNoKnownWords()
		{
			Start();
			form.Close();
			Start();
			form.Close();
			Assert.Equal("000000000", Sql(known));
		}
	}
}
