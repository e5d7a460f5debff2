using Xunit;

namespace HSKCards.Tests
{
	public class StartTest : FormTest
	{
		[Fact]
		public void OpensAtTheLastLevelWithACardOfIt()
		{
			Start();
			Assert.Equal("#1 - 0/4", form.Text);
			Assert.Equal("1", Sql("SELECT collection FROM entries WHERE simplified = '" + Get<System.Windows.Forms.Button>("front").Text + "'"));
			form.Close();

			Sql("UPDATE Settings SET collection = 3 WHERE id = 0");
			Start();
			Assert.Equal("#3 - 0/4", form.Text);
			Assert.Equal("3", Sql("SELECT collection FROM entries WHERE ID = " + ID));
		}
	}
}
