/*
 * Drives the card form through keys, buttons and menu items and checks the card it shows, its
 * answer fields and mark buttons, and the views it records. Tests may change rows with Sql before
 * Start, then read private fields through Get and ID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace HSKCards.Tests
{
	public class CardTests : FormTest
	{
		[Fact]
		public void NextCardCyclesTheLevelSkippingKnownWordsAndShowsTheMarks()
		{
			// Card 4 is known, leaving three of level 1's four cards; card 2 also carries the
			// study and amend marks.
			Sql("UPDATE entries SET known = 1 WHERE ID = 4; UPDATE entries SET studylist = 1, amend = 1 WHERE ID = 2");
			Start();
			Get<MenuItem>("shuffleMenuItem").PerformClick();
			HashSet<int> shown = new HashSet<int>();
			// Each check records the card, expects the pinyin still hidden and mark labels only on
			// card 2, then reveals the answer with Return.
			Action check = delegate
			{
				shown.Add(ID);
				Assert.Equal("", Get<TextBox>("textBoxPinyin").Text);
				Assert.Equal(ID == 2 ? "Study" : "", Get<Button>("addToList").Text);
				Assert.Equal(ID == 2 ? "Amend" : "", Get<Button>("amendButton").Text);
				Key(Keys.Return);
			};
			check();
			Get<Button>("front").PerformClick();
			check();
			Key(Keys.Right);
			check();
			// With shuffle clicked off, three moves reach cards 1 to 3 once each, skipping known
			// card 4.
			Assert.Equal(new HashSet<int> { 1, 2, 3 }, shown);
			Assert.Equal("3", Sql("SELECT SUM(viewcount) FROM entries WHERE lastview > '2001'"));
		}

		[Fact]
		public void RevealShowsPinyinAndPosWithEnglish()
		{
			Sql("UPDATE entries SET known = 1 WHERE ID IN (1, 2)");
			Start();
			Dictionary<int, string> english = new Dictionary<int, string> { { 3, "v: to study" }, { 4, "eight" } };
			Key(Keys.Return);
			Assert.Equal(english[ID], Get<TextBox>("textBoxEnglish").Text);
			Get<Button>("front").PerformClick();
			// Focusing the English box on the next card reveals it with its pinyin, as Return did.
			Get<TextBox>("textBoxEnglish").Focus();
			Assert.Equal(english[ID], Get<TextBox>("textBoxEnglish").Text);
			Assert.Equal(Sql("SELECT pinyin FROM entries WHERE ID = " + ID), Get<TextBox>("textBoxPinyin").Text);
		}

		[Fact]
		public void PreviousGoesBackThroughTheCardsShown()
		{
			Start();
			int first = ID;
			Get<Button>("front").PerformClick();
			int second = ID;
			Get<Button>("front").PerformClick();
			Key(Keys.Left);
			Assert.Equal(second, ID);
			Get<MenuItem>("previous").PerformClick();
			Assert.Equal(first, ID);
			// History ends at card 1: there previous is disabled and Left leaves the card where it
			// is.
			Key(Keys.Left);
			Assert.Equal(1, ID);
			Assert.False(Get<MenuItem>("previous").Enabled);
			Key(Keys.Left);
			Assert.Equal(1, ID);
		}

		[Fact]
		public void PreviousAfterStartingAtAnotherLevelEndsAtTheSeed()
		{
			Sql("UPDATE Settings SET collection = 2 WHERE id = 0");
			Start();
			// The first step back stays in level 2; the next one reaches card 1.
			Get<MenuItem>("previous").PerformClick();
			Assert.Equal("2", Sql("SELECT collection FROM entries WHERE ID = " + ID));
			Get<MenuItem>("previous").PerformClick();
			Assert.Equal(1, ID);
			Assert.False(Get<MenuItem>("previous").Enabled);
		}

		[Fact]
		public void ScriptButtonSwitchesTheFront()
		{
			Start();
			Button tradbutton = Get<Button>("tradbutton");
			Assert.Equal("简体", tradbutton.Text);
			tradbutton.PerformClick();
			Assert.Equal("繁體", tradbutton.Text);
			Assert.Equal(Sql("SELECT traditional FROM entries WHERE ID = " + ID), Get<Button>("front").Text);
			tradbutton.PerformClick();
			Assert.Equal(Sql("SELECT simplified FROM entries WHERE ID = " + ID), Get<Button>("front").Text);
		}
	}
}
