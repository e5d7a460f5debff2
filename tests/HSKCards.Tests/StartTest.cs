/*
 * Checks that the form opens at the level saved in Settings row 0, in that level's script, with a
 * card from it.
 */
using Xunit;

namespace HSKCards.Tests
{
	public class StartTest : FormTest
	{
		[Fact]
		public void OpensAtTheLastLevelWithACardOfIt()
		{
			// Row 1 holds level 1's options.
			Sql("UPDATE Settings SET trad = 1 WHERE id = 1");
			Start();
			Assert.Equal("#1 - 0/4", form.Text);
			Assert.Equal("繁體", Get<System.Windows.Forms.Button>("tradbutton").Text);
			Assert.Equal("1", Sql("SELECT collection FROM entries WHERE traditional = '" + Get<System.Windows.Forms.Button>("front").Text + "'"));
			form.Close();

			Sql("UPDATE Settings SET collection = 3 WHERE id = 0");
			Start();
			Assert.Equal("#3 - 0/4", form.Text);
			Assert.Equal("3", Sql("SELECT collection FROM entries WHERE ID = " + ID));
		}
	}
}
