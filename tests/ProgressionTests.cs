using Xunit;

public class ProgressionTests
{
    [Fact]
    public void Coin_xp_crosses_the_first_level_and_pays_the_walls_bonus()
    {
        var game = new Game();
        game.Run("tap 160 100");
        game.Set("Progression", "current_xp", 39f);
        string output = game.Run("fall 1", "wait 2");
        Assert.Equal(2, game.Get("Progression", "current_level"));
        Assert.Contains("~ Text_Level: \"1\" -> \"2\"", output);
        Assert.Contains("log: sound: barriers", output);
        Assert.Contains("+ Bonus_Coin_Shower: \"Next bonus: Coin Shower\"", output);
    }
}
