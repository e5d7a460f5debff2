/*
 * Opens the related words dialog from the card form and checks its list: other entries sharing a
 * character with the card, in the card's script with pinyin and English, and none when nothing
 * shares one.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace HSKCards.Tests
{
	public class WordsTest : FormTest
	{
		// Opens Show Related, reads its list and closes it with OK.
		private string[] ShowRelated()
		{
			string[] words = null;
			// The list is read from the dialog's private field before OK closes it.
			Answer(Get<MenuItem>("menuItemShowRelated").PerformClick, delegate(Form dialog)
			{
				FieldInfo list = dialog.GetType().GetField("listBoxWords", BindingFlags.NonPublic | BindingFlags.Instance);
				words = ((ListBox) list.GetValue(dialog)).Items.Cast<string>().ToArray();
				((Button) dialog.AcceptButton).PerformClick();
			});
			return words;
		}

		[Fact]
		public void ListsTheWordsSharingACharacterInTheCardsScript()
		{
			Sql("UPDATE entries SET known = 1 WHERE ID IN (1, 3, 4)");
			Start();
			// With 1, 3 and 4 known, card 2 comes first.
			Assert.Equal(2, ID);
			Assert.Equal(new[] { "学习  xuéxí  to study", "大学  dàxué  university", "生气  shēngqì  to get angry", "医生  yīshēng  doctor" }, ShowRelated());
			Get<Button>("tradbutton").PerformClick();
			Assert.Equal(new[] { "學習", "大學", "生氣", "醫生" }, ShowRelated().Select(word => word.Split(' ')[0]));
			Sql("UPDATE entries SET known = 0 WHERE ID = 4; UPDATE entries SET known = 1 WHERE ID = 2");
			Key(Keys.Right);
			Assert.Empty(ShowRelated());
		}
	}
}
